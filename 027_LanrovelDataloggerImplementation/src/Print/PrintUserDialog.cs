/*
 * A small form whose single Print button opens the standard print dialog and prints one page
 * holding the form title and the print data's graph.
 */
namespace Lanrovel.Datalogger.Implementations.Adapters.Print
{
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;

    /// <summary>
    /// The print dialog of the datalogger: the title and the recorded graph, sent to the printer
    /// the user picks.
    /// </summary>
    public class PrintUserDialog : Form
    {
        private readonly IPrintData printContent;

        public PrintUserDialog(string title, IPrintData printContent)
        {
            this.printContent = printContent;
            this.Text = title;
            // The button is docked to the bottom and is the form's only control; clicking it runs
            // Print.
            Button print = new Button { Text = "Print", Dock = DockStyle.Bottom };
            print.Click += (sender, e) => this.Print();
            this.Controls.Add(print);
        }

        private void Print()
        {
            using (PrintDocument document = new PrintDocument { DocumentName = this.Text })
            using (PrintDialog dialog = new PrintDialog { Document = document })
            {
                // HasMorePages is never set, so the job is one page: the title at the top-left
                // margin and, if there is one, the graph 30 units below it.
                document.PrintPage += (sender, e) =>
                {
                    e.Graphics.DrawString(this.Text, this.Font, System.Drawing.Brushes.Black, e.MarginBounds.Location);
                    if (this.printContent.Graph != null)
                    {
                        e.Graphics.DrawImage(this.printContent.Graph, e.MarginBounds.Left, e.MarginBounds.Top + 30);
                    }
                };
                // On cancel nothing prints and the form stays open.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    document.Print();
                    // Setting DialogResult closes the form when it was shown modally.
                    this.DialogResult = DialogResult.OK;
                }
            }
        }
    }
}
