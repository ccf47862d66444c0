/*
 * Modal print dialog that gathers copies, collation, range and print-to-file choices and drives an
 * OscillogramPrinter. The constructor creates the printer and hands its PrintDocument to
 * printerSelectionControl, so later settings land on that document. OK and Preview each run
 * ValidateAndCommit first, which writes the form's choices into the document's PrinterSettings;
 * the chosen operation then passes those settings to the printer with AssignPrinterSetting before
 * printing or previewing.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View.Views.Print
{
    public partial class PrintUserDialog : Form, IPopupDialog
    {
        private PrintPreviewDialog previewReportDialog;

        /// <summary>
        /// Created once per dialog; preview and print both reuse it with the settings last
        /// committed.
        /// </summary>
        private readonly OscillogramPrinter _oscillogramPrinter;

        public IToolBase ToolBase { get; private set; }
        
        #region GUI Events

        /// <summary>
        /// toolBase is dereferenced at once, so it must be non-null and supply a frame environment
        /// adapter whose window provides the icon and the parent for child dialogs.
        /// </summary>
        public PrintUserDialog(IToolBase toolBase)
        {
            InitializeComponent();
            
            ToolBase = toolBase;

            //set application icon
            Icon = (ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as Form)?.Icon;

            _oscillogramPrinter = new OscillogramPrinter(toolBase);

            //the print document needs to be created already to copy it's settings to the printer selection control
            printerSelectionControl.Document = _oscillogramPrinter.GetPrintDocument();
        }

        #endregion

        #region Communication

        /// <summary>
        /// A validation failure stops here without printing.
        /// </summary>
        private void ButtonOkOnClick(object sender, EventArgs eventArgs)
        {
            if (ValidateAndCommit())
            {
                OkButtonOperation();
            }
        }

        private void buttonPreview_Click(object sender, EventArgs e)
        {
            if (ValidateAndCommit())
            {
                PreviewButtonOperation();
            }
        }

        #endregion

        #region GUIEvents

        private void PrintUserDialog_Load(object sender, EventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Collation only matters for several copies, so it is enabled from 2 upward and disabled
        /// at 1.
        /// </summary>
        private void upDown_ValueChanged(object sender, EventArgs e)
        {
            cbCollate.Enabled = updownCopies.Value > 1 ? true : false;
        }

        /// <summary>
        /// Only the checked state is handled: selecting All clears and disables the page fields,
        /// and nothing here re-enables them when it is cleared.
        /// </summary>
        private void rbAll_CheckedChanged(object sender, EventArgs e)
        {
            if (rbAll.Checked)
            {
                txtFrom.Text = string.Empty;
                txtTo.Text = string.Empty;
                txtFrom.Enabled = false;
                txtTo.Enabled = false;
                lblFrom.Enabled = false;
                lblTo.Enabled = false;
            }
        }

        #endregion

        #region Private Methods

        private void PreviewButtonOperation()
        {
            _oscillogramPrinter.AssignPrinterSetting(printerSelectionControl.Document.PrinterSettings);

            _oscillogramPrinter.ShowPreview();
        }

        /// <summary>
        /// Returns false only when the copies box is empty, before any settings change; otherwise
        /// it applies the printer choice, then range, copies and collation, to the document's
        /// settings and returns the control's result.
        /// </summary>
        private bool ValidateAndCommit()
        {
            if (updownCopies.Text.Length < 1)
            {
                ShowErrorMessage(ViewResources.PrintDialogCopiesInvalid, updownCopies);
                return false;
            }

            bool commit = printerSelectionControl.ValidateAndCommit();

            if (rbAll.Checked)
            {
                printerSelectionControl.Document.PrinterSettings.PrintRange = System.Drawing.Printing.PrintRange.AllPages;
            }
            else
            {
                // Any choice other than All is sent as Selection.
                printerSelectionControl.Document.PrinterSettings.PrintRange = System.Drawing.Printing.PrintRange.Selection;
            }

            printerSelectionControl.Document.PrinterSettings.Copies = (short) updownCopies.Value;
            printerSelectionControl.Document.PrinterSettings.Collate = cbCollate.Checked;
            // Cleared on every commit so a print-to-file choice from an earlier attempt does not
            // carry over; OkButtonOperation turns it back on when asked.
            printerSelectionControl.Document.PrinterSettings.PrintToFile = false;
            return commit;
        }

        private void OkButtonOperation()
        {
            if (cbPrintToFile.Checked)
            {
                printerSelectionControl.Document.PrinterSettings.PrintToFile = true;

                SaveFileDialog saveDialog = new SaveFileDialog
                {
                    AddExtension = true,
                    DefaultExt = ViewResources.PrintFileDefaultExt,
                    Filter = ViewResources.PrintFileFilter,
                    OverwritePrompt = true,
                    ValidateNames = true
                };

                var result =
                    saveDialog.ShowDialog(ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                                                  .FrameApplicationWindow as Form);

                if (result == DialogResult.OK)
                {
                    printerSelectionControl.Document.PrinterSettings.PrintToFile = true;
                    printerSelectionControl.Document.PrinterSettings.PrintFileName = saveDialog.FileName;
                }
                else
                {
                    // Cancelling the file dialog returns without printing; the flag set above
                    // stays true until the next ValidateAndCommit clears it.
                    return;
                }
            }

            // Settings are copied to the printer only after the file name, if any, has been set.
            _oscillogramPrinter.AssignPrinterSetting(printerSelectionControl.Document.PrinterSettings);

            _oscillogramPrinter.Print();
        }

        private void UpdateControls()
        {
            cbCollate.Checked = false;
            updownCopies.Value = 1;
            cbPrintToFile.Checked = false;
            rbPages.Enabled = false;
            rbSelection.Enabled = false;
            printerSelectionControl.Document.PrinterSettings.MinimumPage = 1;
            printerSelectionControl.Document.PrinterSettings.FromPage = 1;
            printerSelectionControl.Document.PrinterSettings.MaximumPage = 2;
            printerSelectionControl.Document.PrinterSettings.ToPage = 2;
            rbAll.Checked = true;
            // Checked may already be true from the designer, in which case no CheckedChanged
            // fires, so the handler is called directly to clear and disable the page fields.
            rbAll_CheckedChanged(this, null);
        }

        private void ShowErrorMessage(string message, Control controlToFocus)
        {
            MessageBox.Show(   ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                                      .FrameApplicationWindow as Form,
                                      message,
                                      ViewResources.Oscilloscope,
                                      MessageBoxButtons.OK,
                                      MessageBoxIcon.Hand);
            // Focus is skipped when no control is given.
            controlToFocus?.Focus();
        }

        /// <summary>
        /// Dialog Title
        /// </summary>
        public string Title { get; set; }

        public void ShowPopupDialog()
        {
            // Blocks until the dialog closes, owned by the application's main window.
            ShowDialog(ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().FrameApplicationWindow as Form);
        }

        /// <summary>Signals whether the dialog has been confirmed.</summary>
        public bool IsCommitted
        {
            // True once DialogResult is OK, whether set by the OK button or by Commit.
            get { return DialogResult == DialogResult.OK; }
        }

        /// <summary>Confirms dialog input and closes the dialog.</summary>
        public void Commit()
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>Rejects dialog input and closes the dialog.</summary>
        public void Dismiss()
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion
    }
}
