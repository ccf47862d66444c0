/*
 * User control that lists installed printers, shows the selected one's port, driver, status and
 * comment read through WMI, and writes the chosen printer into a PrinterSettings object. It shares
 * PrinterDetails.DefaultPrinterSetting with the rest of the program: Reset seeds it,
 * ValidateAndCommit replaces or refreshes it, and the properties button stores edited device
 * settings into it. The owner assigns Document and later calls ValidateAndCommit, which puts
 * currentSettings onto that document.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Globalization;
using System.Management;
using System.Windows.Forms;
// ReSharper disable All

namespace Lanrovel.Oscilloscope2.Implementations.View.Views.Print
{
    public partial class PrinterSelectionControl : UserControl
    {
        // Just to show a simple-user customized dialog. Nothing fancy.
        #region Declarations
        private PrintDocument document;
        /// <summary>
        /// Settings being edited; after Document is assigned it is the document's own
        /// PrinterSettings object, not a copy.
        /// </summary>
        private PrinterSettings currentSettings;
        private readonly PrinterSettings.StringCollection installedPrinters;

        [DefaultValue(null)]
        public PrintDocument Document
        {
            get
            {
                return document;
            }
            set
            {
                document = value;
                // A null document leaves a fresh, unattached PrinterSettings to edit.
                currentSettings = (value == null) ? new PrinterSettings() : value.PrinterSettings;
            }
        }

        [DefaultValue(null)]
        protected PrintPreviewDialog PreviewReportDialog
        {
            get;
            set;
        }

        #endregion

        #region Constructor
        public PrinterSelectionControl()
        {
            InitializeComponent();

            // Add a list of installed printers in combobox
            installedPrinters = PrinterSettings.InstalledPrinters;
            for (int i = 0; i < installedPrinters.Count; i++)
            {
                comboPrinter.Items.Add(installedPrinters[i]);
            }
            // Reset must run before the next line, which reads DefaultPrinterSetting.PrinterName
            // and would fail if the shared default were still null.
            Reset();
            // Selecting the default printer by name raises SelectedIndexChanged and fills the
            // detail labels; a name not in the list leaves the selection unchanged.
            comboPrinter.SelectedItem = PrinterDetails.DefaultPrinterSetting.PrinterName;
        }
        #endregion

        #region Communication
        private void UpdateControls()
        {
            SetPrinterDetails();
        }

        /// <summary>
        /// The first call makes a new PrinterSettings the shared default; later calls only copy the
        /// default's printer name into a new settings object.
        /// </summary>
        public void Reset()
        {
            currentSettings = new PrinterSettings();
            if (PrinterDetails.DefaultPrinterSetting == null)
            {
                PrinterDetails.DefaultPrinterSetting = currentSettings;
                return;
            }
            currentSettings.PrinterName = PrinterDetails.DefaultPrinterSetting.PrinterName;
        }

        /// <summary>Applies the selected printer to the current settings and the document.</summary>
        /// <returns>Always true.</returns>
        public bool ValidateAndCommit()
        {
            // With no selection, the printer name already held is kept.
            if (comboPrinter.SelectedItem != null)
            {
                currentSettings.PrinterName = (string) comboPrinter.SelectedItem;
            }
            // For the default printer, its saved device mode, possibly edited through Properties,
            // is copied in; choosing another printer makes this settings object the new shared
            // default by reference.
            if (PrinterDetails.DefaultPrinterSetting.PrinterName == currentSettings.PrinterName)
            {
                currentSettings.SetHdevmode(PrinterDetails.DefaultPrinterSetting.GetHdevmode());
            }
            else
            {
                PrinterDetails.DefaultPrinterSetting = currentSettings;
            }
            if (document != null)
            {
                document.PrinterSettings = currentSettings;
            }
            return true;
        }
        #endregion

        #region GUI

        private void comboPrinter_SelectedIndexChanged(Object sender, EventArgs e)
        {
            SetPrinterDetails();
        }

        private class PrinterInfo
        {
            public string Port = "";
            public string Type = "";
            public string Status = "";
            public string Comment = "";
        }

        /// <summary>
        /// Returns null for a null or empty name; otherwise the WMI lookup fills the info, and
        /// errors from it propagate to the caller.
        /// </summary>
        private PrinterInfo GetPrinterInfo(string printerDevice)
        {
            if (string.IsNullOrEmpty(printerDevice))
            {
                return null;
            }

            PrinterInfo printerInfo = new PrinterInfo();
            // Backslashes and single quotes are escaped for the quoted key, so a name like
            // \\srv\lab becomes \\\\srv\\lab.
            string escapedDevice = printerDevice.Replace("\\", "\\\\").Replace("'", "\\'");
            using (ManagementObject printer =
                new ManagementObject(@"win32_printer.DeviceId='" + escapedDevice + "'"))
            {
                // Get loads the properties before they are read.
                printer.Get();

                printerInfo.Port = Convert.ToString(printer.Properties["PortName"].Value, CultureInfo.InvariantCulture);
                printerInfo.Type = Convert.ToString(printer.Properties["DriverName"].Value, CultureInfo.InvariantCulture);
                printerInfo.Comment = Convert.ToString(printer.Properties["Comment"].Value, CultureInfo.InvariantCulture);
                int status = Convert.ToInt32(printer.Properties["PrinterStatus"].Value, CultureInfo.InvariantCulture);

                // Listed status codes map to resource strings; any other code shows Unknown.
                switch (status)
                {
                    case 3:
                        printerInfo.Status = ViewResources.Idle;
                        break;
                    case 4:
                    case 7:
                        printerInfo.Status = ViewResources.Printing;
                        break;
                    case 5:
                        printerInfo.Status = ViewResources.Warmup;
                        break;
                    case 6:
                        printerInfo.Status = ViewResources.Stopped;
                        break;
                    case 8:
                        printerInfo.Status = ViewResources.Offline;
                        break;
                    default:
                        printerInfo.Status = ViewResources.Unknown;
                        break;
                }
            }
            return printerInfo;
        }

        private void SetPrinterDetails()
        {
            // Any exception from the lookup or the label updates is swallowed, leaving the labels
            // with whatever text they had.
            try
            {
                string printerDevice = (string) comboPrinter.SelectedItem;
                PrinterInfo printerInfo = GetPrinterInfo(printerDevice);
                if (printerInfo != null)
                {
                    lblWhere.Text = printerInfo.Port;
                    lblType.Text = printerInfo.Type;
                    lblStatus.Text = printerInfo.Status;
                    lblComment.Text = printerInfo.Comment;
                }
                else
                {
                    // With nothing selected, all four labels are cleared.
                    lblWhere.Text = "";
                    lblType.Text = "";
                    lblStatus.Text = "";
                    lblComment.Text = "";
                }

                // Tooltips repeat the full text, since lblWhere truncates with an ellipsis.
                toolTip1.SetToolTip(lblWhere, lblWhere.Text);
                toolTip1.SetToolTip(lblType, lblType.Text);
                toolTip1.SetToolTip(lblStatus, lblStatus.Text);
                toolTip1.SetToolTip(lblComment, lblComment.Text);
            }
            catch(Exception)
            {
                
            }
        }

        /// <summary>
        /// Opens the driver's properties for the selected printer and, if confirmed, saves the
        /// edited device mode into the shared default, renaming it to this printer when needed.
        /// </summary>
        private void btnProperties_Click(Object sender, EventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            string printerDevice = (string) comboPrinter.SelectedItem;
            PrinterSettings devSettings = new PrinterSettings();
            devSettings.PrinterName = printerDevice;
            // Starting from the saved device mode keeps earlier edits for the same printer.
            if (PrinterDetails.DefaultPrinterSetting.PrinterName == printerDevice)
            {
                devSettings.SetHdevmode(PrinterDetails.DefaultPrinterSetting.GetHdevmode());
            }
            if (PrinterDetails.OpenPrinterPropertiesDialog(devSettings, Handle))
            {
                if (PrinterDetails.DefaultPrinterSetting.PrinterName != printerDevice)
                {
                    PrinterDetails.DefaultPrinterSetting.PrinterName = printerDevice;
                }
                PrinterDetails.DefaultPrinterSetting.SetHdevmode(devSettings.GetHdevmode());
            }
            Cursor.Current = Cursors.Default;
        }

        #endregion
    }
}
