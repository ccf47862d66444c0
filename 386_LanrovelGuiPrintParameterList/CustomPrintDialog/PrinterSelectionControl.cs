using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Lanrovel.Gui.CustomPrintDialog
{
    /// <summary>
    /// The printer choice of a print dialog: the installed printers, the default one selected.
    /// ValidateAndCommit hands the choice to the document.
    /// </summary>
    public class PrinterSelectionControl : UserControl
    {
        private readonly ComboBox comboPrinter = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDownList };

        public PrinterSelectionControl()
        {
            Controls.Add(comboPrinter);
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                comboPrinter.Items.Add(printer);
            }

            if (comboPrinter.Items.Count > 0)
            {
                comboPrinter.SelectedItem = new PrinterSettings().PrinterName;
            }
        }

        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrintDocument Document { get; set; }

        /// <summary>
        /// Sets the selected printer on the document; with nothing selected the document keeps its
        /// printer. Always true.
        /// </summary>
        public bool ValidateAndCommit()
        {
            if (Document != null && comboPrinter.SelectedItem != null)
            {
                Document.PrinterSettings.PrinterName = (string)comboPrinter.SelectedItem;
            }

            return true;
        }
    }
}
