/*
 * Lets the user choose which devices and which parameters go into a printed parameter list, checks
 * the From/To range input, gathers the parameter values and then prints or previews the report. OK
 * and Preview both run ValidateAndCommit and then CollectParameters. CollectParameters splits the
 * chosen devices by connection state, builds one DataTable per device from either a direct read
 * (offline devices) or a parameter set upload (online devices), and stores the tables and header
 * lines in PrintDialogProperties. Range text is parsed by GetLowerAndUpper, which also sets the
 * displayCodeSelected flag that the filtering code reads straight afterwards. An upload result is
 * kept in fields and reused while the device selection radio buttons stay on the selection it was
 * made for. Printing runs on a BackgroundWorker after the dialog is hidden, and the dialog closes
 * when the worker finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.CustomPrintDialog;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.PrintParameterList
{
    /// <summary>
    /// Provides a dialog to print parameter list.
    /// </summary>
    public class PrintParameterListDialog : Form
    {
        #region Private Fields

        /// <summary>
        /// List of parameters.
        /// </summary>
        private List<IParameter> Parameters { get; set; }

        /// <summary>
        /// Flag to specify whether the active element supports display code or not. Specifies whether Index Address is Chosen or Display Code is chosen.
        /// </summary>
        private bool displayCodeSelected;

        /// <summary>
        /// Deviice Manager Service.
        /// </summary>
        private IDeviceManager deviceManager;

        /// <summary>
        /// List of devices.
        /// </summary>
        private List<IDevice> devices;

        /// <summary>
        /// Connection Manager Service.
        /// </summary>
        private IConnectionManager connectionManager;

        /// <summary>
        /// Background Worker Service.
        /// </summary>
        private BackgroundWorker backGroundWorker = new BackgroundWorker();

        /// <summary>
        /// ParameterSetUpload Service.
        /// </summary>
        private IParameterSetUpload parameterSetUpload;

        /// <summary>
        /// Flag whether upload parameter set is running or not.
        /// </summary>
        private bool isParameterSetUploaded;

        /// <summary>
        /// Tracing service taken from SystemManager in the constructor; exceptions caught while
        /// building device data and while looking up device names are passed to it instead of being
        /// shown to the user.
        /// </summary>
        private ITracing tracing;

        /// <summary>
        /// Flag to specifiy whether selection device is changed.
        /// </summary>
        private DeviceSelection? deviceSelectionUploaded;

        /// <summary>
        /// Full RUN parameter set for the device
        /// </summary>
        private ReadOnlyCollection<ITransfer> latestUploadedData;

        /// <summary>
        /// Records when an upload fails.
        /// </summary>
        private TransferState latestUploadState;

        /// <summary>
        /// Font of the from and to textbox while in view mode.
        /// </summary>
        private readonly Font originalFont;

        /// <summary>
        /// Italic 8.25 point font put on a From or To box, together with red text, while its
        /// content fails ValidateTextForHexDigits; originalFont is put back once the text is valid
        /// again. Both fonts are created in the constructor and released in Dispose.
        /// </summary>
        private readonly Font editFont;

        /// <summary>
        /// Preview dialog
        /// </summary>
        private PrintPreviewDialog previewReportDialog;

        /// <summary>
        /// Set from the KeypadView configuration value. When true, plain numbers in the range boxes
        /// are read as decimal display codes instead of hex indexes, and GetLine3Text may add the
        /// visible keypad note for a dialog opened with keypad support.
        /// </summary>
        private bool settingValueForKeypadView;

        /// <summary>
        /// OK button returned by FormLayout.InitializeOkCancelDialog; its click starts printing,
        /// and the Validating and Validated handlers turn it off and on together with
        /// buttonPreview.
        /// </summary>
        private Button buttonOk;
        #endregion  Private Fields

        #region Designer Methods

        /// <summary>
        /// Besides the designer container, releases the two fonts this dialog created itself; the
        /// range boxes may still point at one of them, so they are released only when the form
        /// itself is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (originalFont != null)
                {
                    originalFont.Dispose();
                }
                if (editFont != null)
                {
                    editFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintParameterListDialog));
            rbAllParameters = new System.Windows.Forms.RadioButton();
            rbRange = new System.Windows.Forms.RadioButton();
            txtFrom = new System.Windows.Forms.TextBox();
            lblTo = new System.Windows.Forms.Label();
            txtTo = new System.Windows.Forms.TextBox();
            lblFrom = new System.Windows.Forms.Label();
            groupboxParameterSelection = new System.Windows.Forms.GroupBox();
            cbDifferntFactory = new System.Windows.Forms.CheckBox();
            cbSettings = new System.Windows.Forms.CheckBox();
            label6 = new System.Windows.Forms.Label();
            rbCurrentGroup = new System.Windows.Forms.RadioButton();
            rbAllDevices = new System.Windows.Forms.RadioButton();
            rbSelectedDevices = new System.Windows.Forms.RadioButton();
            groupboxDeviceSelection = new System.Windows.Forms.GroupBox();
            printerSelectionControl = new PrinterSelectionControl();
            buttonPreview = new System.Windows.Forms.Button();
            groupboxParameterSelection.SuspendLayout();
            groupboxDeviceSelection.SuspendLayout();
            SuspendLayout();
            // 
            // rbAllParameters
            // 
            resources.ApplyResources(rbAllParameters, "rbAllParameters");
            rbAllParameters.Name = "rbAllParameters";
            rbAllParameters.UseVisualStyleBackColor = true;
            // 
            // rbRange
            // 
            resources.ApplyResources(rbRange, "rbRange");
            rbRange.Name = "rbRange";
            rbRange.UseVisualStyleBackColor = true;
            rbRange.CheckedChanged += new System.EventHandler(rbRange_CheckedChanged);
            // 
            // txtFrom
            // 
            resources.ApplyResources(txtFrom, "txtFrom");
            txtFrom.Name = "txtFrom";
            txtFrom.Click += new System.EventHandler(rangeTextBox_Clicked);
            txtFrom.TextChanged += new System.EventHandler(txtFrom_TextChanged);
            txtFrom.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBoxRange_KeyPress);
            // 
            // lblTo
            // 
            resources.ApplyResources(lblTo, "lblTo");
            lblTo.Name = "lblTo";
            // 
            // txtTo
            // 
            resources.ApplyResources(txtTo, "txtTo");
            txtTo.Name = "txtTo";
            txtTo.Click += new System.EventHandler(rangeTextBox_Clicked);
            txtTo.TextChanged += new System.EventHandler(txtTo_TextChanged);
            txtTo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(textBoxRange_KeyPress);
            // 
            // lblFrom
            // 
            resources.ApplyResources(lblFrom, "lblFrom");
            lblFrom.Name = "lblFrom";
            // 
            // groupboxParameterSelection
            // 
            groupboxParameterSelection.Controls.Add(cbDifferntFactory);
            groupboxParameterSelection.Controls.Add(cbSettings);
            groupboxParameterSelection.Controls.Add(label6);
            groupboxParameterSelection.Controls.Add(rbCurrentGroup);
            groupboxParameterSelection.Controls.Add(lblFrom);
            groupboxParameterSelection.Controls.Add(txtTo);
            groupboxParameterSelection.Controls.Add(lblTo);
            groupboxParameterSelection.Controls.Add(txtFrom);
            groupboxParameterSelection.Controls.Add(rbRange);
            groupboxParameterSelection.Controls.Add(rbAllParameters);
            resources.ApplyResources(groupboxParameterSelection, "groupboxParameterSelection");
            groupboxParameterSelection.Name = "groupboxParameterSelection";
            groupboxParameterSelection.TabStop = false;
            // 
            // cbDifferntFactory
            // 
            resources.ApplyResources(cbDifferntFactory, "cbDifferntFactory");
            cbDifferntFactory.Name = "cbDifferntFactory";
            cbDifferntFactory.UseVisualStyleBackColor = true;
            // 
            // cbSettings
            // 
            resources.ApplyResources(cbSettings, "cbSettings");
            cbSettings.Name = "cbSettings";
            cbSettings.UseVisualStyleBackColor = true;
            // 
            // label6
            // 
            resources.ApplyResources(label6, "label6");
            label6.Name = "label6";
            // 
            // rbCurrentGroup
            // 
            resources.ApplyResources(rbCurrentGroup, "rbCurrentGroup");
            rbCurrentGroup.Checked = true;
            rbCurrentGroup.Name = "rbCurrentGroup";
            rbCurrentGroup.TabStop = true;
            rbCurrentGroup.UseVisualStyleBackColor = true;
            // 
            // rbAllDevices
            // 
            resources.ApplyResources(rbAllDevices, "rbAllDevices");
            rbAllDevices.Name = "rbAllDevices";
            rbAllDevices.UseVisualStyleBackColor = true;
            rbAllDevices.CheckedChanged += new System.EventHandler(rbDeviceSelection_CheckedChanged);
            // 
            // rbSelectedDevices
            // 
            resources.ApplyResources(rbSelectedDevices, "rbSelectedDevices");
            rbSelectedDevices.Checked = true;
            rbSelectedDevices.Name = "rbSelectedDevices";
            rbSelectedDevices.TabStop = true;
            rbSelectedDevices.UseVisualStyleBackColor = true;
            rbSelectedDevices.CheckedChanged += new System.EventHandler(rbDeviceSelection_CheckedChanged);
            // 
            // groupboxDeviceSelection
            // 
            groupboxDeviceSelection.Controls.Add(rbSelectedDevices);
            groupboxDeviceSelection.Controls.Add(rbAllDevices);
            resources.ApplyResources(groupboxDeviceSelection, "groupboxDeviceSelection");
            groupboxDeviceSelection.Name = "groupboxDeviceSelection";
            groupboxDeviceSelection.TabStop = false;
            // 
            // printerSelectionControl
            // 
            resources.ApplyResources(printerSelectionControl, "printerSelectionControl");
            printerSelectionControl.Name = "printerSelectionControl";
            // 
            // buttonPreview
            // 
            resources.ApplyResources(buttonPreview, "buttonPreview");
            buttonPreview.Name = "buttonPreview";
            buttonPreview.UseVisualStyleBackColor = true;
            buttonPreview.Click += new System.EventHandler(buttonPreview_Click);
            // 
            // PrintParameterListDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(buttonPreview);
            Controls.Add(printerSelectionControl);
            Controls.Add(groupboxDeviceSelection);
            Controls.Add(groupboxParameterSelection);
            Name = "PrintParameterListDialog";
            groupboxParameterSelection.ResumeLayout(false);
            groupboxParameterSelection.PerformLayout();
            groupboxDeviceSelection.ResumeLayout(false);
            groupboxDeviceSelection.PerformLayout();
            ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Designer container; Dispose tests it for null because InitializeComponent does not
        /// assign it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// rbAllParameters
        /// </summary>
        private System.Windows.Forms.RadioButton rbAllParameters;
        /// <summary>
        /// rbRange
        /// </summary>
        private System.Windows.Forms.RadioButton rbRange;
        /// <summary>
        /// txtFrom
        /// </summary>
        private System.Windows.Forms.TextBox txtFrom;
        /// <summary>
        /// lblTo
        /// </summary>
        private System.Windows.Forms.Label lblTo;
        /// <summary>
        /// txtTo
        /// </summary>
        private System.Windows.Forms.TextBox txtTo;
        /// <summary>
        /// lblFrom
        /// </summary>
        private System.Windows.Forms.Label lblFrom;
        /// <summary>
        /// groupboxParameterSelection
        /// </summary>
        private System.Windows.Forms.GroupBox groupboxParameterSelection;
        /// <summary>
        /// rbAllDevices
        /// </summary>
        private System.Windows.Forms.RadioButton rbAllDevices;
        /// <summary>
        /// rbSelectedDevices
        /// </summary>
        private System.Windows.Forms.RadioButton rbSelectedDevices;
        /// <summary>
        /// groupboxDeviceSelection
        /// </summary>
        private System.Windows.Forms.GroupBox groupboxDeviceSelection;
        /// <summary>
        /// rbCurrentGroup
        /// </summary>
        private System.Windows.Forms.RadioButton rbCurrentGroup;
        /// <summary>
        /// label6
        /// </summary>
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// printerSelectionControl
        /// </summary>
        private PrinterSelectionControl printerSelectionControl;
        /// <summary>
        /// buttonPreview
        /// </summary>
        private System.Windows.Forms.Button buttonPreview;
        /// <summary>
        /// checkBoxDifferentFactoryDefaultSetting
        /// </summary>
        private System.Windows.Forms.CheckBox cbDifferntFactory;
        /// <summary>
        /// checkBoxOnlySettingParameters
        /// </summary>
        private System.Windows.Forms.CheckBox cbSettings;
        #endregion Designer Methods

        #region Public Properties

        /// <summary>
        /// Gets or sets whether before printing Address and Code details need to be printed or not.
        /// </summary>
        public bool ShowAddressAndDisplayCode { get; set; }

        /// <summary>
        /// Gets or sets print Title.
        /// </summary>
        public string PrintTitle { get; set; }

        /// <summary>
        /// Gets or sets Additional information1 for the Dialog.
        /// </summary>
        public string Line1 { get; set; }

        /// <summary>
        /// Gets or sets Additional information2 for the Dialog.
        /// </summary>
        public string Line2 { get; set; }

        /// <summary>
        /// Gets or sets Additional information3 for the Dialog.
        /// </summary>
        public string Line3 { get; set; }

        /// <summary>
        /// Gets or sets device Device.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets or sets whether it is an Index Parameter or not.
        /// </summary>
        public bool IsIndexParameter { get; set; }

        /// <summary>
        /// Gets or sets whether all parameter is selected.
        /// </summary>
        public bool AllParamSelected { get; set; }

        /// <summary>
        /// Gets whether selected device support keypad.
        /// </summary>
        public bool SupportKeypad { get; }

        /// <summary>
        /// Gets or sets whether need to display Index Parameter or not
        /// </summary>
        public bool IndexPar { get; set; }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public PrintParameterListDialog(IEnumerable<IParameter> parameters, bool supportedKeypadView)
        {
            // InitializeComponent must run first, since every later step reads controls it
            // creates, such as printerSelectionControl, rbCurrentGroup and txtFrom.
            this.InitializeComponent();
            // This one document serves both the background Print call and OpenPreviewDialog, both
            // reaching it through printerSelectionControl.Document.
            var reportDocument = new ReportDocument { ReportMaker = new ParameterListReportMaker() };
            this.printerSelectionControl.Document = reportDocument;
            // The helper adds the OK/Cancel pair and returns the OK button; Preview is then moved
            // to the same vertical position so the buttons line up.
            this.buttonOk = FormLayout.InitializeOkCancelDialog(this);
            this.buttonOk.Click += ButtonOkOnClick;
            this.buttonPreview.Top = this.buttonOk.Top;
            this.tracing = SystemManager.GetTracing(this);
            // The worker is wired once here: DoWork prints and RunWorkerCompleted closes the form.
            // It is started only from ButtonOkOnClick.
            this.backGroundWorker.DoWork += backGroundWorker_DoWork;
            this.backGroundWorker.RunWorkerCompleted += backGroundWorker_RunWorkerCompleted;
            // Null means no upload has been made yet, so rbDeviceSelection_CheckedChanged leaves
            // isParameterSetUploaded alone until the first successful upload records a selection.
            this.deviceSelectionUploaded = null;
            SupportKeypad = supportedKeypadView;

            // Copy of the caller's parameters; the Current group option keeps only values whose
            // parameter is contained in this list.
            this.Parameters = new List<IParameter>(parameters);
            // Default title for the Current group option; GetReportTitle and GetReportTitleNew use
            // it unless the caller sets PrintTitle afterwards.
            this.PrintTitle = this.rbCurrentGroup.Text;
            // Besides enabling or disabling Current group, this call reads the DeviceManager
            // property, whose getter fills the deviceManager field through injection; the direct
            // field access at the end of the constructor depends on this call having run first.
            this.SetPrintCurrentGroupOption();
            // Copy of the box's initial font, so the normal style can be restored after the italic
            // edit font has been applied.
            this.originalFont = new Font(this.txtFrom.Font, this.txtFrom.Font.Style);
            this.editFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));

            // A missing configuration service or a false KeypadView value leaves
            // settingValueForKeypadView false, so unprefixed range text of index parameters is
            // read as hex.
            IConfiguration configuration = SystemManager.GetService<IConfiguration>();
            if (configuration != null)
            {
                if (configuration.GetValue("KeypadView",false))
                {
                    this.settingValueForKeypadView = true;
                }
            }
            // With a single device the All devices option is disabled and the designer default,
            // Selected devices, stays chosen.
            if (this.deviceManager.Devices.Count == 1)
            {
                this.rbAllDevices.Enabled = false;
            }
        }

        /// <summary>
        /// Set Print Current group option
        /// </summary>
        private void SetPrintCurrentGroupOption()
        {
            // The three conditions reduce to: the navigator has exactly one selected element, and
            // either there is exactly one device or Selected devices is checked. Example: three
            // devices, one selected element and All devices checked match none of them, so Current
            // group is disabled.
            var navigator = SystemManager.GetService<INavigator>();

            // Enabled when only one device is available and only one device is selected
            if ((DeviceManager.Devices.Count == 1 && navigator.SelectedElements.Count == 1 && !rbSelectedDevices.Checked)
                || (DeviceManager.Devices.Count == 1 && navigator.SelectedElements.Count == 1 && rbSelectedDevices.Checked)
                || (DeviceManager.Devices.Count > 1 && navigator.SelectedElements.Count == 1 && rbSelectedDevices.Checked))
            {
                rbCurrentGroup.Enabled = true;
                return;
            }

            // A disabled option must not stay chosen, so the choice moves to All parameters before
            // Current group is disabled below.
            if (rbCurrentGroup.Checked) // if another device was selected, this option should be enabled only for saved options
            {
                rbCurrentGroup.Checked = false;
                rbAllParameters.Checked = true;
            }

            rbCurrentGroup.Enabled = false;
        }
        #endregion Constructor

        #region Injected Properties

        /// <summary>
        /// Gets or sets IDeviceManager.
        /// </summary>
        [Dependency]
        public IDeviceManager DeviceManager
        {
            // On a read while the field is still null, asks SystemManager.InjectServices to fill
            // this form and then returns whatever the field holds; the setter is the path through
            // which the injected instance arrives. Once set, later reads return the stored
            // instance without injecting again.
            get
            {
                if (deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return deviceManager;
            }

            set
            {
                deviceManager = value;
            }
        }

        /// <summary>
        /// Gets or sets IConnectionManager.
        /// </summary>
        [Dependency]
        public IConnectionManager ConnectionManager
        {
            // Same lazy pattern as DeviceManager: injection is requested only while the
            // connectionManager field is still null.
            get
            {
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return connectionManager;
            }

            set
            {
                connectionManager = value;
            }
        }

        /// <summary>
        /// Unlike the other injected properties this one has no lazy fallback in its getter;
        /// GetType and GetVersion read it directly.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }


        /// <summary>
        /// Gets or Sets IParameterSetUpload.
        /// </summary>
        [Dependency]
        public IParameterSetUpload ParameterSetUpload
        {
            // Lazy like DeviceManager, filling parameterSetUpload through injection on the first
            // read that finds it null.
            get
            {
                if (parameterSetUpload == null)
                {
                    SystemManager.InjectServices(this);
                }

                return parameterSetUpload;
            }

            set
            {
                parameterSetUpload = value;
            }
        }

        #endregion Injected Properties

        #region Events

        /// <summary>
        /// Event raised on Clicking OK button.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="eventArgs">eventArgs</param>
        private void ButtonOkOnClick(object sender, EventArgs eventArgs)
        {
            // Both steps must succeed, in this order: ValidateAndCommit copies IsIndexParameter
            // into IndexPar and checks the range text, which CollectParameters then parses again
            // to filter values. A false from either leaves the dialog open and nothing is printed.
            if (ValidateAndCommit() && CollectParameters())
            {
                // Have to Hide the Dialog Before Printing
                // the Reason is due to the bug in Microsoft
                // Printing Infrastructure that doesn't display
                // the Print Dialog if it is invoked when another
                // Print Dialog is active.
                this.Visible = false;
                // A click while a print is still running does not start another one; the hidden
                // dialog just waits for the current worker to finish.
                if (!backGroundWorker.IsBusy)
                {
                    backGroundWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// ButtonPreview clicked
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void buttonPreview_Click(object sender, EventArgs e)
        {
            // Same validation and collection as OK, but the result is shown in a preview and the
            // dialog comes back afterwards instead of closing.
            if (ValidateAndCommit() && CollectParameters())
            {
                OpenPreviewDialog();
            }
        }

        /// <summary>
        /// Handles the Click Event of the Range TextBox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rangeTextBox_Clicked(object sender, EventArgs e)
        {
            // Clicking either range box selects the Range option, so the user can start typing a
            // range without clicking the radio button first.
            rbRange.Checked = true;
        }

        /// <summary>
        /// RbRange checkedChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void rbRange_CheckedChanged(object sender, EventArgs e)
        {
            // Leaving Range clears both boxes. Clearing raises TextChanged, which marks empty text
            // as invalid with red italics, so colour and font are reset after the text and not
            // before.
            if (!rbRange.Checked)
            {
                this.txtFrom.Text = this.txtTo.Text = string.Empty;
                this.txtFrom.ForeColor = this.txtTo.ForeColor = SystemColors.WindowText;
                this.txtFrom.Font = this.txtTo.Font = this.originalFont;
            }
        }

        /// <summary>
        /// TextBoxRange key press
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void textBoxRange_KeyPress(object sender, KeyPressEventArgs e)
        {
            // "p" for parameter prefix and "x"
            if (e.KeyChar == 'p' || e.KeyChar == 'P' || e.KeyChar == 'a' || e.KeyChar == 'A' || e.KeyChar == 'R' || e.KeyChar == 'r')
            {
                // Letting these letters through makes the 'p' and 'par' prefixes typeable; the
                // check below is skipped for them.
                e.Handled = false;
                return;
            }
            // Backspace, Enter (13), '.' and lowercase 'x' pass through; any other key is
            // swallowed unless Uri.IsHexDigit accepts it. Example: 'G' and uppercase 'X' are
            // blocked, while 'f' and '7' get through.
            if ((e.KeyChar != '\b') && (e.KeyChar != 13) && (e.KeyChar != '.') && (e.KeyChar != 'x'))
            {
                e.Handled = !Uri.IsHexDigit(e.KeyChar);
            } 
        }

        /// <summary>
        /// TxtFrom textChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void txtFrom_TextChanged(object sender, EventArgs e)
        {
            // Invalid text is only marked, in red italics, not rejected; ValidateAndCommit later
            // refuses a range while a box is red. Example: '0x1G' is marked, '0x1F' is shown
            // normally.
            if (!ValidateTextForHexDigits(this.txtFrom.Text))
            {
                this.txtFrom.Font = this.editFont;
                this.txtFrom.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.txtFrom.ForeColor = SystemColors.WindowText;
                this.txtFrom.Font = this.originalFont;
            }
        }

        /// <summary>
        /// TxtTo textChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void txtTo_TextChanged(object sender, EventArgs e)
        {
            // Same marking rule as txtFrom_TextChanged, applied to the To box.
            if (!ValidateTextForHexDigits(this.txtTo.Text))
            {
                this.txtTo.Font = this.editFont;
                this.txtTo.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.txtTo.ForeColor = SystemColors.WindowText;
                this.txtTo.Font = this.originalFont;
            }
        }

        /// <summary>
        /// PrintPreviewControl mousewheel
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void printPreview_MouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel up moves the preview back one page but never below page 0; wheel down moves
            // forward one page.
            if (e.Delta > 0)
            {
                if (this.previewReportDialog.PrintPreviewControl.StartPage > 0)
                {
                    this.previewReportDialog.PrintPreviewControl.StartPage--;
                }
            }
            else if (e.Delta < 0)
            {
                this.previewReportDialog.PrintPreviewControl.StartPage++;
            }
        }

        /// <summary>
        /// Event raised after printing has been completed we can close the dialog.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void backGroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork has finished, whether printing succeeded or threw, and closes the
            // dialog that ButtonOkOnClick hid.
            Close();
        }

        /// <summary>
        /// Running the Printing function in backGroundWorker.DoWork.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void backGroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Changing the CurrentUICulture to UserSelectedCulture
            // in order to report the errors in wright language
            System.Threading.Thread.CurrentThread.CurrentUICulture = CultureSettings.Language;

            // Print runs on the worker thread, so the culture set just above applies to messages
            // raised while printing, not to the UI thread.
            this.printerSelectionControl.Document.Print();
        }

        /// <summary>
        /// RbAllDevices, rbSelectedDevices check changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void rbDeviceSelection_CheckedChanged(object sender, EventArgs e)
        {
            // Current group availability depends on this radio pair, so it is recomputed first.
            // Once an upload exists, isParameterSetUploaded becomes true only when the selection
            // is back to the one recorded at upload time, letting UploadParameters reuse that
            // data; any other selection forces a new upload. Example: upload with Selected
            // devices, switch to All devices (false), switch back (true).
            SetPrintCurrentGroupOption();

            if (deviceSelectionUploaded == null)
            {
                return;
            }

            if (rbAllDevices.Checked && deviceSelectionUploaded == DeviceSelection.OneOrMoreDevices)
            {
                isParameterSetUploaded = true;
                return;
            }

            if (rbSelectedDevices.Checked && deviceSelectionUploaded == DeviceSelection.Selected)
            {
                isParameterSetUploaded = true;
                return;
            }

            isParameterSetUploaded = false;
        }

        #endregion Events

        #region Private Methods

        /// <summary>
        /// Get the list of IDevices to be considered for printing
        /// </summary>
        /// <returns>List of IDevice.</returns>
        private List<IDevice> GetListOfDevices()
        {
            // All devices takes every non-null device from DeviceManager. Selected devices uses
            // the Device property when the caller set one, otherwise the navigator's selected
            // devices, again skipping nulls. If neither option is checked the list is empty.
            List<IDevice> selectedDevice = new List<IDevice>();
            var navigator = SystemManager.GetService<INavigator>();
            if (rbAllDevices.Checked)
            {
                foreach (IDevice device in DeviceManager.Devices)
                {
                    if (device != null)
                    {
                        selectedDevice.Add(device);
                    }
                }
            }
            else if (rbSelectedDevices.Checked)
            {
                if (Device != null)
                {
                    selectedDevice.Add(Device);
                }
                else
                {
                    foreach (IDevice device in navigator.SelectedDevices)
                    {
                        if (device != null)
                        {
                            selectedDevice.Add(device);
                        }
                    }
                }
            }

            return selectedDevice;
        }

        /// <summary>
        /// To check if device supports keypad.
        /// </summary>
        /// <param name="device">Device is IDevice</param>
        /// <returns>True if device supports keypad else false.</returns>
        public bool DeviceSupportKeypad(IDevice device)
        {
            // True only when the device has an IParameterListExtension strategy that reports
            // IsSupportKeypad; a device without that strategy counts as not supporting the keypad.
            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterListExtension>(device);
            // IsSupportKeypad indicates that device support keypad or not can be utilized here
            if (functionStrategy != null && functionStrategy.IsSupportKeypad)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Get all the device data including Device Info and Parameters from a collection of Transfer objects.
        /// </summary>
        /// <param name="transfers">ReadOnlyCollection of ITransfer</param>
        /// <returns>Returns deviceData List</returns>
        private List<DeviceData> GetDeviceData(ReadOnlyCollection<ITransfer> transfers)
        {
            // Builds one DeviceData for each uploaded transfer whose filtered value list is not
            // empty. The values are first chosen by the radio option (all, range or current
            // group), then narrowed by the Settings box and then by the Different from factory
            // box.
            List<DeviceData> deviceDataList = new List<DeviceData>();
            // Stays true until some transfer yields at least one row; the method then returns null
            // instead of an empty list, which UploadParameters reports as no parameters.
            bool isParameterListEmpty = true;
            bool keypadSupport = false;
            try
            {
                foreach (ITransfer transfer in transfers)
                {
                    keypadSupport = false;
                    var transferDevice = transfer.Device;

                    // Decided per transfer, so one report can mix devices in the Address layout
                    // with devices in the Index or Code layout.
                    keypadSupport = this.DeviceSupportKeypad(transferDevice);

                    // Each transfer is read as a parameter set upload transfer; its
                    // ParameterValues is the source for every filter below.
                    IParameterSetUploadTransfer parameterSetUploadTransfer = transfer as IParameterSetUploadTransfer;
                    List<IParameterValue> parameterValues = new List<IParameterValue>();
                    if (this.rbAllParameters.Checked)
                    {
                        parameterValues = new List<IParameterValue>(parameterSetUploadTransfer.ParameterValues);
                    }
                    else if (this.rbRange.Checked)
                    {
                        int lower;
                        int upper;
                        // Parses the range boxes and also sets displayCodeSelected, which the
                        // IndexId branch below reads; calling it before the loop keeps that flag
                        // in step with the current text.
                        GetLowerAndUpper(out lower, out upper);
                        foreach (IParameterValue parameterValue in parameterSetUploadTransfer.ParameterValues)
                        {
                            // Code parameters are compared by Code, index parameters by Index,
                            // unless the range was typed as a display code, in which case their
                            // display code is compared instead.
                            if (parameterValue.Parameter.Id is CodeId)
                            {
                                if ((parameterValue.Parameter.Id as CodeId).Code >= lower
                                    && (parameterValue.Parameter.Id as CodeId).Code <= upper)
                                {
                                    parameterValues.Add(parameterValue);
                                }
                            }
                            else if (parameterValue.Parameter.Id is IndexId)
                            {
                                if (this.displayCodeSelected)
                                {
                                    // Display code filtering only happens when the dialog was
                                    // opened with keypad support; without it, index parameters add
                                    // nothing to a display code range.
                                    if (SupportKeypad)
                                    {
                                        string displayCode = string.Empty;
                                        var indexParam = parameterValue.Parameter as IIndexParameter;
                                        if (indexParam != null && indexParam.DisplayCode != null)
                                        {
                                            displayCode = indexParam.DisplayCode;
                                            // A display code starting with 'par' in any case loses
                                            // three characters, any other loses its first one.
                                            // Example: 'par12:3' becomes '12:3' and then, below,
                                            // the part before the first colon, '12', is compared
                                            // with the range; 'P7' becomes '7'.
                                            displayCode = displayCode.Substring(displayCode.StartsWith("par", StringComparison.OrdinalIgnoreCase) ? 3 : 1);
                                        }
                                        if (!string.IsNullOrEmpty(displayCode))
                                        {
                                            displayCode = displayCode.Split(new char[] { ':' }, 2)[0];
                                            // Convert.ToInt32 throws on text that is not a decimal
                                            // number; the outer catch then traces it and no
                                            // further transfers are processed, while entries
                                            // already added stay in the list.
                                            var code = System.Convert.ToInt32(displayCode);
                                            if (code >= lower && code <= upper)
                                            {
                                                parameterValues.Add(parameterValue);
                                            }
                                        }
                                    }
                                }
                                else if ((parameterValue.Parameter.Id as IndexId).Index >= lower
                                    && (parameterValue.Parameter.Id as IndexId).Index <= upper)
                                {
                                    parameterValues.Add(parameterValue);
                                }
                            }
                        }
                    }
                    else if (this.rbCurrentGroup.Checked)
                    {
                        // Keeps only values whose parameter is in the list passed to the
                        // constructor.
                        foreach (var parameterValue in parameterSetUploadTransfer.ParameterValues.Where(t => Parameters.Contains(t.Parameter)))
                        {
                            parameterValues.Add(parameterValue as IParameterValue);
                        }
                    }

                    if (this.cbSettings.Checked)
                    {
                        // With both boxes ticked, a value must be a setting and also differ from
                        // its default. The query still enumerates the old list object, so
                        // assigning a new list to parameterValues before the loop does not affect
                        // it.
                        var returnValues = parameterValues.Where(t => t.Parameter.Attributes.IsSetting());
                        parameterValues = new List<IParameterValue>();
                        foreach (var parameterValue in returnValues)
                        {
                            parameterValues.Add(parameterValue as IParameterValue);
                        }
                    }

                    if (this.cbDifferntFactory.Checked)
                    {
                        // A value stays when Compare against its parameter's DefaultValue is
                        // non-zero, meaning it differs from the factory value.
                        var returnValues = parameterValues.Where(t => t.Compare(t.Parameter.DefaultValue) != 0);
                        parameterValues = new List<IParameterValue>();
                        foreach (var parameterValue in returnValues)
                        {
                            parameterValues.Add(parameterValue as IParameterValue);
                        }
                    }

                    // The first two columns depend on the device: Address and DisplayCode when
                    // ShowAddressAndDisplayCode is set and this device supports the keypad; Index
                    // and SubIndex when the uploaded set has no code parameter at all; Code and
                    // SubCode otherwise. That test looks at the full uploaded set, not the
                    // filtered values. Name, Value and Unit always follow.
                    DataTable dataTable = new DataTable();
                    dataTable.Locale = CultureInfo.InvariantCulture;

                    // as per Ticket 14312, Column header for the parameters is Addr if the selected devices support keypad else Code
                    if (ShowAddressAndDisplayCode && keypadSupport)
                    {
                        dataTable.Columns.Add("Address", typeof(string));
                        dataTable.Columns.Add("DisplayCode", typeof(string));
                    }
                    else if (!parameterSetUploadTransfer.ParameterValues.OfType<IParameterValue>().Any(param => param.Parameter is ICodeParameter))
                    {
                        dataTable.Columns.Add("Index", typeof(string));
                        dataTable.Columns.Add("SubIndex", typeof(int));
                    }
                    else
                    {
                        dataTable.Columns.Add("Code", typeof(string));
                        dataTable.Columns.Add("SubCode", typeof(int));
                    }
                    dataTable.Columns.Add("Name", typeof(string));
                    dataTable.Columns.Add("Value", typeof(string));
                    dataTable.Columns.Add("Unit", typeof(string));

                    // A device whose filters leave nothing gets no DeviceData entry at all and so
                    // does not appear in the report.
                    if (parameterValues.Count != 0)
                    {
                        isParameterListEmpty = false;
                        foreach (IParameterValue parameterValue in parameterValues)
                        {
                            string id = string.Empty;
                            int subIndex = 0;
                            if (ShowAddressAndDisplayCode && keypadSupport)
                            {
                                // In the Address layout, index parameters show their full id
                                // string and display code, code parameters show the id up to its
                                // last colon plus the sub-code, and a parameter that is neither
                                // adds no row.
                                IIndexParameter indexParameter = parameterValue.Parameter as IIndexParameter;
                                if (indexParameter != null)
                                {
                                    dataTable.Rows.Add(indexParameter.Id.IdString, indexParameter.DisplayCode, parameterValue.Parameter.DisplayName, parameterValue.ValueText, parameterValue.Parameter.Unit);
                                }
                                else if (parameterValue.Parameter.Id is CodeId)
                                {
                                    id = (parameterValue.Parameter.Id as CodeId).IdString;
                                    subIndex = (parameterValue.Parameter.Id as CodeId).SubCode;
                                    //this is required as id.IdString = 2201:1, where as today's code have address as IP0002:1
                                    dataTable.Rows.Add(id.Substring(0, id.LastIndexOf(":", StringComparison.CurrentCulture)), subIndex,
                                        parameterValue.Parameter.DisplayName, parameterValue.ValueText, parameterValue.Parameter.Unit);
                                }
                            }
                            else
                            {
                                // Outside the Address layout the id string is cut before its last
                                // colon and the sub-index or sub-code fills its own column.
                                // Example: an id string '4100:2' with SubIndex 2 gives the row
                                // '4100', 2, name, value, unit.
                                if (parameterValue.Parameter.Id is CodeId)
                                {
                                    id = (parameterValue.Parameter.Id as CodeId).IdString;
                                    subIndex = (parameterValue.Parameter.Id as CodeId).SubCode;
                                }
                                else if (parameterValue.Parameter.Id is IndexId)
                                {
                                    id = (parameterValue.Parameter.Id as IndexId).IdString;
                                    subIndex = (parameterValue.Parameter.Id as IndexId).SubIndex;
                                }

                                //this is required as id.IdString = 2201:1, where as today's code have address as IP0002:1
                                dataTable.Rows.Add(id.Substring(0,id.LastIndexOf(":",StringComparison.CurrentCulture)), subIndex,
                                    parameterValue.Parameter.DisplayName, parameterValue.ValueText, parameterValue.Parameter.Unit);
                            }
                        }
                                                
                        // Name, type, version and address path come from the helper methods below;
                        // the table is wrapped in a DataView for the report.
                        deviceDataList.Add(new DeviceData() { Name = GetDeviceName(parameterSetUploadTransfer.Device), Type = GetType(parameterSetUploadTransfer.Device), Version = GetVersion(parameterSetUploadTransfer.Device), ParameterList = new DataView(dataTable), AddressPath = GetAddressPath(parameterSetUploadTransfer.Device) });
                   }
                }
            }
            catch (Exception e)
            {
                // An exception ends the loop over transfers; the return value then depends only on
                // whether a row was added before it.
                tracing.Exception(e);
            }

            if (isParameterListEmpty)
            {
                return null;
            }

            return deviceDataList;
        }

        /// <summary>
        /// Get all the device data including Device Info and Parameters from a collection of Devices.
        /// </summary>
        /// <param name="devices">list of IDevice</param>
        /// <returns>Returns deviceData List</returns>
        private List<DeviceData> GetDeviceData(ICollection<IDevice> devices)
        {
            // Does the same filtering and table building for devices that are not online, but
            // takes values from IParameterManager.Read instead of an upload and skips every result
            // whose HasError is set.
            List<DeviceData> deviceDataList = new List<DeviceData>();
            bool isParameterListEmpty = true;
            var parameterManager = SystemManager.GetService<IParameterManager>();
            try
            {
                foreach (IDevice device in devices)
                {
                    var parameters = parameterManager.GetParameters(device);
                    // Reads each device's full parameter set with the Online data source; the
                    // value list is sized to the result count since it can never hold more.
                    var parameterResults = parameterManager.Read(parameters, ParameterValueDataSource.Online);
                    var parameterValues = new List<IParameterValue>(parameterResults.Count);
                    if (this.rbAllParameters.Checked)
                    {
                        foreach (IParameterResult parameterResult in parameterResults)
                        {
                            if (!parameterResult.HasError)
                            {
                                parameterValues.Add(parameterResult.ParameterValue);
                            }
                        }
                    }
                    else if (this.rbRange.Checked)
                    {
                        int lower;
                        int upper;
                        GetLowerAndUpper(out lower, out upper);
                        foreach (IParameterResult parameterResult in parameterResults)
                        {
                            if (!parameterResult.HasError)
                            {
                                if (parameterResult.Parameter.Id is CodeId)
                                {
                                    if ((parameterResult.Parameter.Id as CodeId).Code >= lower
                                    && (parameterResult.Parameter.Id as CodeId).Code <= upper)
                                    {
                                        parameterValues.Add(parameterResult.ParameterValue);
                                    }
                                }
                                else if (parameterResult.Parameter.Id is IndexId)
                                {
                                    if (this.displayCodeSelected)
                                    {
                                        if (SupportKeypad)
                                        {
                                            string displayCode = string.Empty;
                                            var indexParam = parameterResult.Parameter as IIndexParameter;
                                            if (indexParam != null && indexParam.DisplayCode != null)
                                            {
                                                displayCode = indexParam.DisplayCode;
                                                displayCode = displayCode.Substring(displayCode.StartsWith("par", StringComparison.OrdinalIgnoreCase) ? 3 : 1);
                                            }
                                            else
                                            {
                                                // A parameter without a display code is left with
                                                // empty text here and so is skipped by the check
                                                // below.
                                                displayCode = string.Empty;
                                            }
                                            if (!string.IsNullOrEmpty(displayCode))
                                            {
                                                displayCode = displayCode.Split(new char[] { ':' }, 2)[0];
                                                var code = System.Convert.ToInt32(displayCode);
                                                if (code >= lower && code <= upper)
                                                {
                                                    parameterValues.Add(parameterResult.ParameterValue);
                                                }
                                            }
                                        }
                                    }
                                    else if ((parameterResult.Parameter.Id as IndexId).Index >= lower
                                        && (parameterResult.Parameter.Id as IndexId).Index <= upper)
                                    {
                                        parameterValues.Add(parameterResult.ParameterValue);
                                    }
                                }
                            }
                        }
                    }
                    else if (this.rbCurrentGroup.Checked)
                    {
                        foreach (IParameterResult parameterResult in parameterResults)
                        {
                            // Error results are dropped before the membership test against the
                            // constructor's parameter list.
                            if (!parameterResult.HasError && this.Parameters.Contains(parameterResult.Parameter))
                            {
                                parameterValues.Add(parameterResult.ParameterValue);
                            }
                        }
                    }

                    if (this.cbSettings.Checked)
                    {
                        var returnValues = parameterValues.Where(t => t.Parameter.Attributes.IsSetting());
                        parameterValues = new List<IParameterValue>();
                        foreach (var parameterValue in returnValues)
                        {
                            parameterValues.Add(parameterValue);
                        }
                    }

                    if (this.cbDifferntFactory.Checked)
                    {
                        var returnValues = parameterValues.Where(t => t.Compare(t.Parameter.DefaultValue) != 0);
                        parameterValues = new List<IParameterValue>();
                        foreach (var parameterValue in returnValues)
                        {
                            parameterValues.Add(parameterValue);
                        }
                    }

                    // Unlike the transfer overload, the Address layout here depends only on
                    // ShowAddressAndDisplayCode, not on keypad support, and the Index or Code
                    // choice looks at the filtered values rather than the full set.
                    DataTable dataTable = new DataTable() { Locale = CultureInfo.InvariantCulture };

                    // as per Ticket 14312, Column header for the parameters is Addr if the selected devices support keypad else Code
                    if (ShowAddressAndDisplayCode)
                    {
                        dataTable.Columns.Add("Address", typeof(string));
                        dataTable.Columns.Add("DisplayCode", typeof(string));
                    }
                    else if (!parameterValues.Any(param => param.Parameter is ICodeParameter))
                    {
                        dataTable.Columns.Add("Index", typeof(string));
                        dataTable.Columns.Add("SubIndex", typeof(int));
                    }
                    else
                    {
                        dataTable.Columns.Add("Code", typeof(string));
                        dataTable.Columns.Add("SubCode", typeof(int));
                    }
                    dataTable.Columns.Add("Name", typeof(string));
                    dataTable.Columns.Add("Value", typeof(string));
                    dataTable.Columns.Add("Unit", typeof(string));

                    if (parameterValues.Count != 0)
                    {
                        isParameterListEmpty = false;
                        foreach (IParameterValue parameterValue in parameterValues)
                        {
                            string id = string.Empty;
                            int subIndex = 0;

                            // Index parameters are printed with their address and display code
                            // when these are shown; code parameters always with their code and
                            // subcode.
                            IIndexParameter indexParameter = ShowAddressAndDisplayCode ? parameterValue.Parameter as IIndexParameter : null;
                            if (indexParameter != null)
                            {
                                // An index parameter in the Address layout puts its full IdString,
                                // not the cut form, into the first column.
                                dataTable.Rows.Add(indexParameter.Id.IdString, indexParameter.DisplayCode, parameterValue.Parameter.DisplayName, parameterValue.ValueText, parameterValue.Parameter.Unit);
                            }
                            else
                            {

                                if (parameterValue.Parameter.Id is CodeId)
                                {
                                    id = (parameterValue.Parameter.Id as CodeId).IdString;
                                    subIndex = (parameterValue.Parameter.Id as CodeId).SubCode;
                                }
                                else if (parameterValue.Parameter.Id is IndexId)
                                {
                                    id = (parameterValue.Parameter.Id as IndexId).IdString;
                                    subIndex = (parameterValue.Parameter.Id as IndexId).SubIndex;
                                }

                                //this is required as id.IdString = 2201:1, where as today's code have address as IP0002:1
                                dataTable.Rows.Add(id.Substring(0,id.LastIndexOf(":",StringComparison.CurrentCulture)), subIndex,
                                    parameterValue.Parameter.DisplayName, parameterValue.ValueText, parameterValue.Parameter.Unit);
                            }
                        }
                                                
                        // Offline devices get the Offline resource text as address path instead of
                        // a connection path.
                        deviceDataList.Add(new DeviceData() { Name = GetDeviceName(device), Type = GetType(device), Version = GetVersion(device), ParameterList = new DataView(dataTable), AddressPath = Resources.Offline });
                    }
                }
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }

            if (isParameterListEmpty)
            {
                return null;
            }

            return deviceDataList;
        }

        /// <summary>
        /// Gets the lower bound and the upper bound.
        /// </summary>
        /// <param name="lower">lower bound.</param>
        /// <param name="upper">upper bound.</param>
        private void GetLowerAndUpper(out int lower, out int upper)
        {
            // Turns the From and To text into an inclusive range and sets displayCodeSelected for
            // the filters. A prefix branch applies only when both boxes carry it; 'par' is tested
            // before 'p' because every 'par' text also starts with 'p'.
            string strLower = txtFrom.Text;
            string strUpper = txtTo.Text;

            displayCodeSelected = false;

            if (strLower.StartsWith("0x", StringComparison.Ordinal)
                && strUpper.StartsWith("0x", StringComparison.Ordinal))
            {
                strLower = strLower.Remove(0, 2);
                strUpper = strUpper.Remove(0, 2);
                var culture = CultureInfo.InvariantCulture;
                // Hex with '0x' on both sides: '0x10' to '0x1F' gives 16 to 31. An unparsable
                // lower falls back to 0 and an unparsable upper to 0xFFFF.
                lower = int.TryParse(strLower, NumberStyles.HexNumber, culture, out lower) ? lower : 0;
                upper = int.TryParse(strUpper, NumberStyles.HexNumber, culture, out upper) ? upper : 0xFFFF;
            }
            else if (strLower.StartsWith("par", StringComparison.OrdinalIgnoreCase)
                && strUpper.StartsWith("par", StringComparison.OrdinalIgnoreCase))
            {
                // Decimal display code range: 'par5' to 'par20' gives 5 to 20; an unparsable upper
                // falls back to Int32.MaxValue.
                this.displayCodeSelected = true;
                strLower = strLower.Remove(0, 3);
                strUpper = strUpper.Remove(0, 3);
                lower = int.TryParse(strLower, out lower) ? lower : 0;
                upper = int.TryParse(strUpper, out upper) ? upper : Int32.MaxValue;
            }
            else if (strLower.StartsWith("p", StringComparison.OrdinalIgnoreCase)
                && strUpper.StartsWith("p", StringComparison.OrdinalIgnoreCase))
            {
                // The 'p' prefix works the same with one character removed: 'P3' to 'p9' gives 3
                // to 9.
                this.displayCodeSelected = true;
                strLower = strLower.Remove(0, 1);
                strUpper = strUpper.Remove(0, 1);
                lower = int.TryParse(strLower, out lower) ? lower : 0;
                upper = int.TryParse(strUpper, out upper) ? upper : Int32.MaxValue;
            }
            else if (this.IndexPar && !settingValueForKeypadView)
            {
                // Index parameters without the keypad setting read unprefixed text as hex: '10' to
                // '20' gives 16 to 32, and unparsable text falls back to 0 and 0xFFFF.
                var culture = CultureInfo.InvariantCulture;
                lower = int.TryParse(strLower, NumberStyles.HexNumber, culture, out lower) ? lower : 0;
                upper = int.TryParse(strUpper, NumberStyles.HexNumber, culture, out upper) ? upper : 0xFFFF;
            }
            else
            {
                // Decimal otherwise; an empty or unparsable From means 0 and an empty or
                // unparsable To means Int32.MaxValue, so empty boxes cover every code. With the
                // keypad setting these numbers are treated as display codes.
                lower = string.IsNullOrEmpty(strLower) ? 0 : int.TryParse(strLower, out lower) ? lower : 0;
                upper = string.IsNullOrEmpty(strUpper) ? Int32.MaxValue :
                        int.TryParse(strUpper, out upper) ? upper : Int32.MaxValue;
                if (this.settingValueForKeypadView)
                {
                    this.displayCodeSelected = true;
                }
            }
        }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <param name="device">device as IDevice.</param>
        /// <returns>Name of the device.</returns>
        private string GetDeviceName(IDevice device)
        {
            // DisplayName is the fallback when DeviceManager.GetDeviceName throws; the exception
            // is traced, not shown.
            string deviceName = device.DisplayName;
            try
            {
                deviceName = DeviceManager.GetDeviceName(device);
            }
            catch (Exception e)
            {
                tracing.Exception(e);
            }
            return deviceName;
        }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <param name="device">device as IDevice.</param>
        /// <returns>Type of the device.</returns>
        private string GetType(IDevice device)
        {
            // Product name from the device description, or '?' when the description manager has
            // none for the device.
            var deviceDescription = DescriptionManager.GetDescription(device);
            string deviceType = "?";
            if (deviceDescription != null)
            {
                deviceType = deviceDescription.ProductName;
            }
            return deviceType;
        }

        /// <summary>
        /// Gets the version of the device.
        /// </summary>
        /// <param name="device">device as IDevice.</param>
        /// <returns>Version of the device.</returns>
        private string GetVersion(IDevice device)
        {
            // The version starts from the description identity. A software version reported online
            // by the connection's identification result replaces it outright; without one, the
            // firmware version read through the identification extension replaces it only when no
            // version is known yet or the read one is higher.
            var deviceDescription = DescriptionManager.GetDescription(device);
            System.Version deviceVersion = null;
            if (deviceDescription != null)
            {
                deviceVersion = deviceDescription.Identity.Version;
            }

            var identificationResult = this.ConnectionManager.GetIdentificationResult(device);
            if (identificationResult?.OnlineSoftwareVersion != null)
            {
                deviceVersion = identificationResult.OnlineSoftwareVersion;
            }
            else
            {
                var iIdentificationObjectsFunctionExtension = SystemManager.FunctionStrategyManager
                    .GetFunctionStrategy<IIdentificationObjectsFunctionExtension>(device);
                if (iIdentificationObjectsFunctionExtension != null)
                {
                    var readVersionResult = iIdentificationObjectsFunctionExtension
                        .ReadFirmwareVersion(ParameterValueDataSource.Online);
                    if (readVersionResult != null && !readVersionResult.HasError)
                    {
                        // Example: description version 2.1 and firmware read 2.3 give 2.3; a
                        // firmware read of 1.9 keeps 2.1.
                        if (deviceVersion == null || readVersionResult.ResultObject > deviceVersion)
                        {
                            deviceVersion = readVersionResult.ResultObject;
                        }
                    }
                }
            }
            
            // When a version exists, the device has a description whose identity has an encoded
            // type, and an info panel strategy is present, that strategy formats the text;
            // otherwise the version's own text is used, or an empty string when no version was
            // found.
            var funtionStrategy = SystemManager.FunctionStrategyManager
                    .GetFunctionStrategy<IGetVersionForInfoPanelExtension>(device);

            if (null != deviceVersion
                   && funtionStrategy != null
                   && deviceDescription != null)
            {
                if(deviceDescription.Identity?.EncodedType != null)
                return funtionStrategy.GetVersionForInfoPanel(deviceDescription.Identity.EncodedType, deviceVersion);
            }

            return deviceVersion != null ? deviceVersion.ToString() : string.Empty;
        }

        /// <summary>
        /// Gets the report title depending on the radio button selected
        /// </summary>
        /// <returns>report title</returns>
        private string GetReportTitle()
        {
            // Report title, chosen in this order: All parameters, Range, Settings box, Current
            // group, otherwise the factory box caption. Because Range comes first, the Settings
            // box only decides the title when neither All parameters nor Range is chosen.
            var reportTitle = string.Empty;
            if (this.rbAllParameters.Checked)
            {
                reportTitle = this.rbAllParameters.Text;
            }
            else if (this.rbRange.Checked)
            {
                int lower = 0, upper = 0;
                // Parsed again here so the title shows the bounds actually used. Example: '0x10'
                // to '0x1F' gives the Parameters text, the From label, 0x0010, the To label and
                // 0x001F.
                this.GetLowerAndUpper(out lower, out upper);
                if (txtFrom.Text.StartsWith("0x", StringComparison.Ordinal) && txtTo.Text.StartsWith("0x", StringComparison.Ordinal))
                {
                    reportTitle = string.Format(CultureInfo.InvariantCulture, Resources.Parameters + " {0} 0x{1:X4} {2} 0x{3:X4}", this.lblFrom.Text, lower.ToString("X4", CultureInfo.InvariantCulture), this.lblTo.Text, upper.ToString("X4", CultureInfo.InvariantCulture));
                }
                else if (this.IndexPar && !settingValueForKeypadView)
                {
                    // The typed text is shown unchanged, so '10' stays '10' instead of the parsed
                    // value 16.
                    reportTitle = string.Format(CultureInfo.InvariantCulture, Resources.Parameters + " {0} {1} {2} {3}", this.lblFrom.Text, this.txtFrom.Text, this.lblTo.Text, this.txtTo.Text);
                }
                else
                {
                    // The parsed decimal bounds are shown without any prefix: 'par5' to 'par20'
                    // appear as 5 and 20.
                    reportTitle = string.Format(CultureInfo.InvariantCulture, Resources.Parameters + " {0} {1} {2} {3}", this.lblFrom.Text, lower.ToString(CultureInfo.InvariantCulture), this.lblTo.Text, upper.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (this.cbSettings.Checked)
            {
                reportTitle = this.cbSettings.Text;
            }
            else if (this.rbCurrentGroup.Checked)
            {
                reportTitle = this.PrintTitle;
            }
            else
            {
                reportTitle = this.cbDifferntFactory.Text;
            }

            return reportTitle;
        }

        /// <summary>
        /// Gets the report title new.
        /// </summary>
        private string GetReportTitleNew()
        {
            // Second header line; it has no branch for the check boxes, so it stays empty when no
            // radio option is checked. Range text follows the same three forms as GetReportTitle.
            var reportTitle = string.Empty;

            if (this.rbAllParameters.Checked)
            {
                reportTitle = this.rbAllParameters.Text;
            }
            else if (this.rbRange.Checked)
            {
                int lower = 0, upper = 0;
                this.GetLowerAndUpper(out lower, out upper);
                if (txtFrom.Text.StartsWith("0x", StringComparison.Ordinal) && txtTo.Text.StartsWith("0x", StringComparison.Ordinal))
                {
                    reportTitle = string.Format(CultureInfo.InvariantCulture, Resources.Parameters + " {0} 0x{1:X4} {2} 0x{3:X4}", this.lblFrom.Text, lower.ToString("X4", CultureInfo.InvariantCulture), lblTo.Text, upper.ToString("X4", CultureInfo.InvariantCulture));
                }
                else if (this.IndexPar && !settingValueForKeypadView)
                {
                    reportTitle = string.Format(CultureInfo.InvariantCulture, Resources.Parameters + " {0} {1} {2} {3}", this.lblFrom.Text, this.txtFrom.Text, this.lblTo.Text, this.txtTo.Text);
                }
                else
                {
                    reportTitle = string.Format(CultureInfo.InvariantCulture, Resources.Parameters + " {0} {1} {2} {3}", this.lblFrom.Text, lower.ToString(CultureInfo.InvariantCulture), this.lblTo.Text, upper.ToString(CultureInfo.InvariantCulture));
                }
            }
            else if (this.rbCurrentGroup.Checked)
            {
                // When the current group title is the generic parameter list text, the All
                // parameters caption is shown instead.
                if (this.PrintTitle.Equals(Resources.ParameterList, StringComparison.CurrentCulture))
                {
                    reportTitle = this.rbAllParameters.Text;
                }
                else
                {
                    reportTitle = this.PrintTitle;
                }
            }

            return reportTitle;
        }

        /// <summary>
        /// Third header line describing the active filters. Both boxes ticked always give
        /// MultipleFilters. For All parameters or Range, one ticked box gives its own caption, and
        /// none gives the visible keypad note when keypadSupport is true or empty text otherwise.
        /// Current group depends on AllParamSelected as below, and any other case uses the caller's
        /// Line3.
        /// </summary>
        private string GetLine3Text(bool keypadSupport)
        {
            var line3 = string.Empty;
            if (this.cbDifferntFactory.Checked && this.cbSettings.Checked)
            {
                line3 = Lanrovel.Gui.PrintParameterList.Resources.MultipleFilters;
            }
            else
            {
                if (this.rbRange.Checked || this.rbAllParameters.Checked)
                {
                    if (this.cbSettings.Checked && !this.cbDifferntFactory.Checked)
                    {
                        line3 = this.cbSettings.Text;
                    }
                    else if (this.cbDifferntFactory.Checked && !this.cbSettings.Checked)
                    {
                        line3 = this.cbDifferntFactory.Text;
                    }
                    else if (!this.cbDifferntFactory.Checked && !this.cbSettings.Checked)
                    {
                        if (keypadSupport)
                            return Resources.VisibleKeypad;
                        else
                            return line3;
                    }
                }
                else if (this.rbCurrentGroup.Checked)
                {
                    // With only part of the parameters selected, the factory box alone still
                    // yields MultipleFilters, whereas the Settings box alone yields its own
                    // caption.
                    if (!this.AllParamSelected && this.cbDifferntFactory.Checked)
                    {
                        line3 = Lanrovel.Gui.PrintParameterList.Resources.MultipleFilters;
                    }
                    else if (!this.AllParamSelected && this.cbSettings.Checked)
                    {
                        line3 = cbSettings.Text;
                    }
                    else if (this.AllParamSelected)
                    {
                        if (this.cbSettings.Checked)
                        {
                            line3 = this.cbSettings.Text;
                        }
                        else if (this.cbDifferntFactory.Checked)
                        {
                            line3 = this.cbDifferntFactory.Text;
                        }
                        else
                        {
                            line3 = this.Line3;
                        }
                    }
                    else
                    {
                        line3 = this.Line3;
                    }
                }
                else
                {
                    line3 = this.Line3;
                }
            }

            return line3;
        }

        /// <summary>
        /// Gets the address path for the device.
        /// </summary>
        /// <param name="device">device as IDevice.</param>
        private string GetAddressPath(IDevice device)
        {
            // Empty when the connection manager has no connection for the device; otherwise the
            // manager's display form of that connection's address path.
            string addressPath = string.Empty;

            var connection = ConnectionManager.GetConnection(device);

            if (connection != null)
            {
                addressPath = ConnectionManager.GetDisplayAddressPath(connection);
            }

            return addressPath;
        }

        /// <summary>
        /// Collect Parameter
        /// </summary>
        /// <returns>True if no error occured otherwise false.</returns>
        private bool CollectParameters()
        {
            // Refreshes the devices field from the radio options, then sorts the devices by
            // connection state; a device that is neither Online nor Offline is left out of the
            // report.
            devices = GetListOfDevices();

            List<IDevice> onlineDevices = new List<IDevice>(devices.Count);
            List<IDevice> offlineDevices = new List<IDevice>(devices.Count);

            foreach (var device in devices)
            {
                if (ConnectionManager.GetConnectionState(device) == Engineering.ConnectionManager.Contracts.Model.ConnectionState.Online)
                {
                    onlineDevices.Add(device);
                }
                else if (ConnectionManager.GetConnectionState(device) == Engineering.ConnectionManager.Contracts.Model.ConnectionState.Offline)
                {
                    offlineDevices.Add(device);
                }
            }
            // A fresh DeviceData list and fresh header text are set on every run, so a previous
            // preview leaves no entries behind.
            PrintDialogProperties.DeviceData = new List<DeviceData>();
            PrintDialogProperties.ReportTitle = this.GetReportTitle();
            PrintDialogProperties.Line1Text = Lanrovel.Gui.PrintParameterList.Resources.ParameterList;

            PrintDialogProperties.Line2Text = GetReportTitleNew();
            // A Line3 that is null or already MultipleFilters is passed through; otherwise it is
            // recomputed from the filters, with the keypad note only when both SupportKeypad and
            // the KeypadView setting are on.
            if (this.Line3 != null && !this.Line3.Equals(Resources.MultipleFilters))
            {
                PrintDialogProperties.Line3Text = this.GetLine3Text(SupportKeypad && this.settingValueForKeypadView);
            }
            else
            {
                PrintDialogProperties.Line3Text = this.Line3;
            }
            // Offline devices are collected before online ones, so their entries come first; an
            // offline set with no rows is skipped without any message.
            if (offlineDevices.Count > 0)
            {
                List<DeviceData> deviceDataList = GetDeviceData(offlineDevices);
                if (deviceDataList != null)
                {
                    PrintDialogProperties.DeviceData.AddRange(deviceDataList);
                }
            }

            if (onlineDevices.Count > 0)
            {
                // Only the online path can make collection fail, for example when the upload is
                // cancelled or the user declines to continue after read errors.
                if (!UploadParameters(onlineDevices))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Upload Latest Parameter
        /// </summary>
        /// <param name="devices">device as ICollection of IDevice.</param>
        private bool UploadParameters(ICollection<IDevice> devices)
        {
            var success = false;
            // An empty or null list shows the stop message and returns false before any upload is
            // attempted.
            if (devices == null || devices.Count == 0)
            {
                MessageBox.Show(
                    Resources.PrintStop2,
                    Resources.Caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return false;
            }

            // The upload dialog is shown only when no reusable upload exists; otherwise the
            // transfers and state stored by the previous upload are used for this print or
            // preview.
            if (!this.isParameterSetUploaded)
            {
                var uploadParameterForm = new UploadParameterSetForm { IsPrintingParameterList = true };
                uploadParameterForm.InitializeParameterSetUpload(new ReadOnlyCollection<IDevice>(devices));
                (uploadParameterForm as Form).ShowDialog(this);
                this.latestUploadedData = uploadParameterForm.Transfers;
                this.latestUploadState = uploadParameterForm.UploadStatus;
            }

            // On Done, devices with parameter errors are gathered, the user may cancel (Cancel is
            // the default button), and the transfers are turned into report data. The upload is
            // marked reusable for the current device selection even when it produced no rows.
            if (this.latestUploadState == TransferState.Done)
            {
                List<string> deviceNames = new List<string>(); // Ticket #13952
                foreach (var transfer in latestUploadedData)
                {
                    var paramSetTransfer = transfer as IParameterSetUploadTransfer;
                    if (paramSetTransfer != null && paramSetTransfer.ParameterErrors.Count > 0)
                    {
                        deviceNames.Add(paramSetTransfer.Device.DisplayName);
                    }
                }
                if (deviceNames.Count > 0)
                {
                    string msgdlgText = Resources.ReadParameterWithError;

                    if (DialogResult.Cancel == MessageBox.Show(msgdlgText, Resources.Caption,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
                    {
                        return false;
                    }
                }

                List<DeviceData> deviceDataList = GetDeviceData(this.latestUploadedData);
                // Success needs at least one row; otherwise the no parameters message is shown and
                // false is returned.
                if (deviceDataList != null)
                {
                    PrintDialogProperties.DeviceData.AddRange(deviceDataList);
                    success = true;
                }
                else
                {
                    MessageBox.Show(Resources.NoParameters,
                                Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                this.isParameterSetUploaded = true;
                this.deviceSelectionUploaded = this.rbAllDevices.Checked
                    ? DeviceSelection.OneOrMoreDevices
                    : DeviceSelection.Selected;
            }
            else if (this.latestUploadState == TransferState.Cancel)
            {
                // Cancelled and failed uploads are not kept for reuse, so the next OK or Preview
                // shows the upload dialog again.
                MessageBox.Show(Resources.PrintStop,
                                Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                isParameterSetUploaded = false;
            }
            else if (this.latestUploadState == TransferState.Failed)
            {
                MessageBox.Show(Resources.PrintStop,
                               Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                isParameterSetUploaded = false;
            }
            // Any upload state other than Done, Cancel or Failed returns false without a message.
            return success;
        }

        /// <summary>
        /// Validate take only integer values.
        /// </summary>
        /// <param name="text">string</param>
        /// <returns>True if it is convert int or hex to int.</returns>
        private static bool ValidateTextForHexDigits(string text)
        {
            // Accepts text only if, after an optional '0x', 'par' or 'p' prefix, the rest parses
            // as a non-negative int (hex after '0x', decimal otherwise) and every remaining
            // character is a hex digit. Examples: '0x1F' and 'par12' pass; 'p', an empty text and
            // '-5' fail; '0xFFFFFFFF' parses to -1 and fails.
            int value = 0;

            if (text.StartsWith("0x", StringComparison.Ordinal))
            {
                text = text.Remove(0, 2);
                var culture = CultureInfo.InvariantCulture;
                if (!int.TryParse(text, NumberStyles.HexNumber, culture, out value))
                {
                    return false;
                }
            }
            else if (text.StartsWith("par", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Remove(0, 3);
                if (!int.TryParse(text, out value))
                {
                    return false;
                }
            }
            else if (text.StartsWith("p", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Remove(0, 1);
                if (!int.TryParse(text, out value))
                {
                    return false;
                }
            }
            else
            {
                if (!int.TryParse(text, out value))
                {
                    return false;
                }
            }

            if (value < 0 || value > Int32.MaxValue)
            {
                return false;
            }

            if (string.IsNullOrEmpty(text.Trim()))
            {
                return false;
            }

            // int.TryParse tolerates surrounding spaces and a sign, this loop does not: ' 12'
            // parses to 12 but the space makes the text invalid.
            foreach (char c in text)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Open Preview Dialog
        /// </summary>
        private void OpenPreviewDialog()
        {
            // A new preview dialog is made each time, on the same document the printer control
            // prints; this dialog is hidden while the maximized preview is open and shown again
            // when it closes.
            previewReportDialog = new PrintPreviewDialog();
            previewReportDialog.Document = this.printerSelectionControl.Document;
            this.Visible = false;
            previewReportDialog.MouseWheel += printPreview_MouseWheel;
            previewReportDialog.WindowState = FormWindowState.Maximized;
            previewReportDialog.ShowDialog(this);
            this.Visible = true;
        }

        /// <summary>
        /// To validate and commit changes done with the Controls.
        /// </summary>
        /// <returns>True if validated and committed properly otherwise false.</returns>
        private bool ValidateAndCommit()
        {
            // Checks the range input in a fixed order and stops at the first problem with an error
            // message; only when all checks pass are the bounds parsed and compared, and then the
            // printer control commits its own settings.
            bool valid = true;
            int lower = 0, upper = 0;
            // IndexPar is refreshed from IsIndexParameter before anything reads it, so
            // GetLowerAndUpper and the title methods see the caller's current setting.
            this.IndexPar = this.IsIndexParameter;
            try
            {
                // Empty boxes only matter for the Range option; with other options the checks go
                // on.
                if (string.IsNullOrEmpty(txtFrom.Text.Trim())
                    || string.IsNullOrEmpty(txtTo.Text.Trim()))
                {
                    if (rbRange.Checked)
                    {
                        valid = false;
                        MessageBox.Show(Resources.FromAndToCannotBeEmpty,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return valid;
                    }
                }

                // Red text is the marker left by the TextChanged handlers for input that failed
                // ValidateTextForHexDigits.
                if (this.txtFrom.ForeColor == System.Drawing.Color.Red
                    || this.txtTo.ForeColor == System.Drawing.Color.Red)
                {
                    if (rbRange.Checked)
                    {
                        valid = false;
                        MessageBox.Show(Resources.FromAndToInvalidInputs,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return valid;
                    }
                }

                // Both bounds must use the same form. A From with the prefix and a To without it
                // is refused for any option, the opposite mix only when Range is chosen; the same
                // rule follows for 'par' and for 'p'.
                if ((this.txtFrom.Text.StartsWith("0x", StringComparison.Ordinal) && !this.txtTo.Text.StartsWith("0x", StringComparison.Ordinal))
                    || (!this.txtFrom.Text.StartsWith("0x", StringComparison.Ordinal) && this.txtTo.Text.StartsWith("0x", StringComparison.Ordinal) && this.rbRange.Checked)) // Both hex or decimal
                {
                    valid = false;
                    MessageBox.Show(Resources.FromAndToDecimalOrHex,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return valid;
                }

                if ((this.txtFrom.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && !this.txtTo.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase))
                    || (!this.txtFrom.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && this.rbRange.Checked))
                {
                    valid = false;
                    MessageBox.Show(Resources.FromAndToInvalidInputs,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return valid;
                }

                // Display code ranges, typed with 'par' or 'p', need a dialog opened with keypad
                // support.
                if (this.txtFrom.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && !this.SupportKeypad)
                {
                    valid = false;
                    MessageBox.Show(Resources.FromAndToInvalidInputs,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return valid;
                }

                if ((this.txtFrom.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && !this.txtTo.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase))
                    || (!this.txtFrom.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && this.rbRange.Checked))
                {
                    valid = false;
                    MessageBox.Show(Resources.FromAndToInvalidInputs,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return valid;
                }

                if (this.txtFrom.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && !this.SupportKeypad)
                {
                    valid = false;
                    MessageBox.Show(Resources.FromAndToInvalidInputs,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return valid;
                }

                //hex is only for index parameters
                if (this.txtFrom.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) && !this.IndexPar)
                {
                    valid = false;
                    MessageBox.Show(Resources.FromAndToInvalidInputs,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return valid;
                }

                // Any exception from the checks or from parsing is reported as an out-of-range
                // message that includes Int32.MaxValue.
                this.GetLowerAndUpper(out lower, out upper);
            }
            catch (Exception)
            {
                MessageBox.Show(
                       string.Format(CultureInfo.InvariantCulture, Resources.FromAndToOutOfRange, Int32.MaxValue),
                       Resources.Caption,
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Error);
                valid = false;
                return valid;
            }

            // Negative bounds are reported first. Example: '20' to '10' in decimal gives lower 20
            // and upper 10, so the From greater than To message appears.
            if (lower < 0 || upper < 0)
            {
                MessageBox.Show(
                    Resources.FromAndToPositiveValue,
                    Resources.Caption,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);

                valid = false;
            }
            else if (lower > upper)
            {
                valid = false;
                MessageBox.Show(Resources.FromCannotBeGreaterThanTo,
                            Resources.Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // The printer control is asked only when the range is valid, because && stops at the
            // first false.
            return valid && printerSelectionControl.ValidateAndCommit();
        }

        /// <summary>
        /// Validate from and to text.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void txtFrom_Validating(object sender, CancelEventArgs e)
        {
            // When the silent check fails, OK and Preview are disabled and focus stays in the box;
            // txtTo_Validated turns both buttons back on.
            if (!this.ValidateFromTo())
            {
                this.buttonPreview.Enabled = false;
                this.buttonOk.Enabled = false;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// To validate and commit changes done with the Controls.
        /// </summary>
        /// <returns>True if validated and committed properly otherwise false.</returns>
        private bool ValidateFromTo()
        {
            // Silent counterpart of the first ValidateAndCommit checks: empty or red boxes under
            // Range and mixed '0x', 'par' or 'p' forms return false without a message. It does not
            // parse the bounds, then leaves the final word to the printer control.
            bool valid = true;
            int lower = 0, upper = 0;
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text.Trim())
                    || string.IsNullOrEmpty(txtTo.Text.Trim()))
                {
                    if (rbRange.Checked)
                    {
                        valid = false;
                        return valid;
                    }
                }

                if (this.txtFrom.ForeColor == System.Drawing.Color.Red
                    || this.txtTo.ForeColor == System.Drawing.Color.Red)
                {
                    if (rbRange.Checked)
                    {
                        valid = false;
                        return valid;
                    }
                }

                if ((this.txtFrom.Text.StartsWith("0x", StringComparison.Ordinal) && !this.txtTo.Text.StartsWith("0x", StringComparison.Ordinal))
                    || (!this.txtFrom.Text.StartsWith("0x", StringComparison.Ordinal) && this.txtTo.Text.StartsWith("0x", StringComparison.Ordinal) && this.rbRange.Checked)) // Both hex or decimal
                {
                    valid = false;
                    return valid;
                }

                if ((this.txtFrom.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && !this.txtTo.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase))
                    || (!this.txtFrom.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("par", StringComparison.OrdinalIgnoreCase) && this.rbRange.Checked))
                {
                    valid = false;
                    return valid;
                }

                if ((this.txtFrom.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && !this.txtTo.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase))
                    || (!this.txtFrom.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && this.txtTo.Text.StartsWith("p", StringComparison.OrdinalIgnoreCase) && this.rbRange.Checked))
                {
                    valid = false;
                    return valid;
                }
            }
            catch (Exception)
            {
                valid = false;
                return valid;
            }

            if (lower < 0 || upper < 0)
            {
                valid = false;
            }
            else if (lower > upper)
            {
                valid = false;
            }

            return valid && printerSelectionControl.ValidateAndCommit();
        }

        /// <summary>
        /// TxtTo validating.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void txtTo_Validated(object sender, EventArgs e)
        {
            // Turns back on the buttons that txtFrom_Validating may have disabled.
            this.buttonOk.Enabled = true;
            this.buttonPreview.Enabled = true;
        }
        #endregion  Private Methods
    }
}
