using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views.Print
{
    /// <summary>
    /// The printer settings chosen last, kept for the next print of the session, and the printer's own
    /// properties dialog.
    /// </summary>
    internal static class PrinterDetails
    {
        public static PrinterSettings DefaultPrinterSetting { get; set; }

        /// <summary>
        /// Shows the properties of the settings' printer, owned by the given window; true if they were confirmed
        /// (the settings then hold them).
        /// </summary>
        public static bool OpenPrinterPropertiesDialog(PrinterSettings settings, IntPtr ownerHandle)
        {
            using (var dialog = new PrintDialog { PrinterSettings = settings, UseEXDialog = true })
            {
                return dialog.ShowDialog(Control.FromHandle(ownerHandle)) == DialogResult.OK;
            }
        }
    }
}
