// In no part; written from the package export command, its caller.
namespace Lanrovel.PackageManager
{
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    /// <summary>
    /// Asks whether an existing export file is overwritten: yes or no for this file, for all
    /// remaining files, or cancel the export. Closing the window cancels.
    /// </summary>
    internal class PackageOverwriteForm : Form
    {
        public PackageOverwriteForm(string fileName)
        {
            this.Text = "Export";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MinimizeBox = this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(460, 110);
            this.DialogResult = OverwriteResult.Cancel;
            this.Controls.Add(new Label
            {
                Text = string.Format(CultureInfo.CurrentCulture, "The file {0} already exists. Overwrite it?", fileName),
                Location = new Point(12, 12),
                Size = new Size(436, 44),
            });
            this.AddButton("Yes", OverwriteResult.Yes, 0);
            this.AddButton("Yes to all", OverwriteResult.YesAll, 1);
            this.AddButton("No", OverwriteResult.No, 2);
            this.AddButton("No to all", OverwriteResult.NoAll, 3);
            this.CancelButton = this.AddButton("Cancel", OverwriteResult.Cancel, 4);
        }

        /// <summary>The answer chosen, Cancel until a button is clicked.</summary>
        public new OverwriteResult DialogResult { get; private set; }

        private Button AddButton(string text, OverwriteResult result, int index)
        {
            var button = new Button { Text = text, Location = new Point(12 + index * 88, 72), Size = new Size(82, 26), Name = "button" + result };
            button.Click += (s, e) =>
            {
                this.DialogResult = result;
                base.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            };
            this.Controls.Add(button);
            return button;
        }
    }
}
