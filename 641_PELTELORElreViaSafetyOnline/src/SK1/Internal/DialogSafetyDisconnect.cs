/*
 * Shows a read-only summary of a safety application and the current node, and lets the caller read
 * which of three buttons closed the form. The caller constructs the form, calls Initialize to fill
 * the labels and store the auto-close flag, then shows it. OnShown then either closes the form at
 * once or leaves it open. The result is in DialogResult: button1 gives Yes, _okButton gives No,
 * and _cancelButton or Escape gives Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.SafetyOnline.SK1.Internal
{
    [ConditionalActivateMessages("AP.Safety")]
    public class DialogSafetyDisconnect : Form, IHasAssociatedOnlineHelpTopic
    {
        private Button _okButton;
        private Button _cancelButton;
        private TextBox _tbCurrNodeName;
        private Label _lbDevice;
        private Label _lbAppDescr;
        private GroupBox _grpBox;
        private Label _lbCreated;
        private Label _lbCreatedDescr;
        private Label _lbChecksum;
        private Label _lbChecksumDescr;
        private Label _lbRevision;
        private Label _lbRevisionDescr;
        private Label _lbPinName;
        private Label _lbPinNameDescr;
        private Button button1;
        private Label _lbAppValue;
        private Label _lbInfoText;
        /// <summary>
        /// Set by Initialize and read only in OnShown; when true the dialog closes as soon as it
        /// appears.
        /// </summary>
        private bool _bAutoClose = false;
        private IContainer components = null;

        public DialogSafetyDisconnect()
        {
            // The controls must exist before the coloring below touches them, so this call comes
            // first.
            InitializeComponent();

                        this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _grpBox.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _cancelButton.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbAppDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbAppValue.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbChecksum.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbChecksumDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbCreated.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbCreatedDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbDevice.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbInfoText.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbPinName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbPinNameDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbRevision.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _lbRevisionDescr.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _okButton.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
                        _tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
        }


        /// <summary>
        /// Must run before the form is shown, since OnShown reads the flag stored here. A null
        /// stCurrNodeName or appInfo, or a null pin name or app name value, throws at the Length
        /// checks. The caption labels take their wording from appInfo, not from the form's
        /// resources.
        /// </summary>
        public void Initialize(string stCurrNodeName, IAppInfo appInfo, bool bAutoClose)
        {
            _bAutoClose = bAutoClose;
            Text = ResourcesSK1.DialogLogoutAppTitle;       
            _lbDevice.Text = ResourcesSK1.GenericNodeName + ":";     
            _lbInfoText.Text = ResourcesSK1.DialogLogoutLabelActivateBA;     
            _lbAppDescr.Text = appInfo.LabelAppName;
            _lbChecksumDescr.Text = appInfo.LabelPinCrc;
            _lbCreatedDescr.Text = appInfo.LabelLastChange;
            _lbPinNameDescr.Text = appInfo.LabelPinName;
            _lbRevisionDescr.Text = appInfo.LabelPinRevision;
            _lbChecksum.Text = appInfo.ValuePinCrc;
            _lbCreated.Text = appInfo.ValueLastChange;
            _lbRevision.Text = appInfo.ValuePinRevision;

            // Values over 42 characters are cut to their first 40 plus "(...)". A 50-character
            // name shows as 45 characters, while a 42-character name is shown whole.
            if (42 < appInfo.ValuePinName.Length)
            {
                _lbPinName.Text = appInfo.ValuePinName.Substring(0, 40) + "(...)";
            }
            else
            {
                _lbPinName.Text = appInfo.ValuePinName;
            }

            if (42 < appInfo.ValueAppName.Length)
            {
                _lbAppValue.Text = appInfo.ValueAppName.Substring(0, 40) + "(...)";
            }
            else
            {
                _lbAppValue.Text = appInfo.ValueAppName;
            }

            if (42 < stCurrNodeName.Length)
            {
                _tbCurrNodeName.Text = stCurrNodeName.Substring(0, 40) + "(...)";
            }
            else
            {
                _tbCurrNodeName.Text = stCurrNodeName;
            }
        }


        /// <summary>
        /// Runs after the first display. With auto-close set, the form closes right after it
        /// appears, so the user presses no button.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            if (_bAutoClose)
            {
                Close();
            }
            else
            {
                InternalHelper.DoNothingButRespectCodingRules();
            }
        }


        /// <summary>
        /// No keyword is given; the help link comes from GetOnlineHelpUrl.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            return null;
        }


        public string GetOnlineHelpUrl()
        {
            return SrtsOnlineHelpTopics.DIALOG_DISCONNECT;
        }


        /// <summary>
        /// Disposes the designer container when disposing explicitly, then lets the base form
        /// release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Creates the controls and lets the resource manager apply each one's stored layout and
        /// text by its name. The created, checksum, revision and pin labels go inside the group
        /// box, while the app and node fields sit on the form. Enter maps to _okButton (No). Layout
        /// is suspended during setup and resumed at the end.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogSafetyDisconnect));
            _lbDevice = new Label();
            _lbAppDescr = new Label();
            _tbCurrNodeName = new TextBox();
            _okButton = new Button();
            _cancelButton = new Button();
            _grpBox = new GroupBox();
            _lbCreated = new Label();
            _lbCreatedDescr = new Label();
            _lbChecksum = new Label();
            _lbChecksumDescr = new Label();
            _lbRevision = new Label();
            _lbRevisionDescr = new Label();
            _lbPinName = new Label();
            _lbPinNameDescr = new Label();
            button1 = new Button();
            _lbAppValue = new Label();
            _lbInfoText = new Label();
            _grpBox.SuspendLayout();
            SuspendLayout();

            resources.ApplyResources(_lbDevice, "_lbDevice");
            _lbDevice.Name = "_lbDevice";

            resources.ApplyResources(_lbAppDescr, "_lbAppDescr");
            _lbAppDescr.Name = "_lbAppDescr";

            resources.ApplyResources(_tbCurrNodeName, "_tbCurrNodeName");
            _tbCurrNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _tbCurrNodeName.Name = "_tbCurrNodeName";
            _tbCurrNodeName.ReadOnly = true;
            _tbCurrNodeName.TabStop = false;

            resources.ApplyResources(_okButton, "_okButton");
            _okButton.DialogResult = DialogResult.No;
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(_grpBox, "_grpBox");
            _grpBox.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            _grpBox.Controls.Add(_lbCreated);
            _grpBox.Controls.Add(_lbCreatedDescr);
            _grpBox.Controls.Add(_lbChecksum);
            _grpBox.Controls.Add(_lbChecksumDescr);
            _grpBox.Controls.Add(_lbRevision);
            _grpBox.Controls.Add(_lbRevisionDescr);
            _grpBox.Controls.Add(_lbPinName);
            _grpBox.Controls.Add(_lbPinNameDescr);
            _grpBox.Name = "_grpBox";
            _grpBox.TabStop = false;

            resources.ApplyResources(_lbCreated, "_lbCreated");
            _lbCreated.Name = "_lbCreated";

            resources.ApplyResources(_lbCreatedDescr, "_lbCreatedDescr");
            _lbCreatedDescr.Name = "_lbCreatedDescr";

            resources.ApplyResources(_lbChecksum, "_lbChecksum");
            _lbChecksum.Name = "_lbChecksum";

            resources.ApplyResources(_lbChecksumDescr, "_lbChecksumDescr");
            _lbChecksumDescr.Name = "_lbChecksumDescr";

            resources.ApplyResources(_lbRevision, "_lbRevision");
            _lbRevision.Name = "_lbRevision";

            resources.ApplyResources(_lbRevisionDescr, "_lbRevisionDescr");
            _lbRevisionDescr.Name = "_lbRevisionDescr";

            resources.ApplyResources(_lbPinName, "_lbPinName");
            _lbPinName.Name = "_lbPinName";

            resources.ApplyResources(_lbPinNameDescr, "_lbPinNameDescr");
            _lbPinNameDescr.Name = "_lbPinNameDescr";

            resources.ApplyResources(button1, "button1");
            button1.DialogResult = DialogResult.Yes;
            button1.Name = "button1";
            button1.UseVisualStyleBackColor = true;

            resources.ApplyResources(_lbAppValue, "_lbAppValue");
            _lbAppValue.Name = "_lbAppValue";

            resources.ApplyResources(_lbInfoText, "_lbInfoText");
            _lbInfoText.Name = "_lbInfoText";

            AcceptButton = _okButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            CancelButton = _cancelButton;
            Controls.Add(_lbInfoText);
            Controls.Add(button1);
            Controls.Add(_grpBox);
            Controls.Add(_tbCurrNodeName);
            Controls.Add(_lbAppValue);
            Controls.Add(_lbAppDescr);
            Controls.Add(_lbDevice);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DialogSafetyDisconnectByID";
            ShowIcon = false;
            ShowInTaskbar = false;
            _grpBox.ResumeLayout(false);
            _grpBox.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
