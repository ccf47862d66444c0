/*
 * Provides a dialog that asks for an extension name, version and company and rejects any
 * combination already in the list given to the constructor. The properties return the trimmed box
 * contents. Checking happens in the OK click handler. Because the OK button carries
 * DialogResult.OK, the handler sets DialogResult to None on any error so that the form stays open.
 * The version box also shows a live parse error through the error provider while the user types.
 */
#define CODE_ANALYSIS

using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;

using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002",
                    Justification = "No F1 help available")]
    [AssociatedOnlineHelpTopic("core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
    public class EnterExtensionNameDialog : Form
    {
        private static readonly Guid GUID_VERSION = new Guid("{78562AE7-5A2E-4542-9033-C5C093009235}");
        private Button _cancelButton;
        private Button _okButton;
        private Label _label;
        private Label label1;
        private Label label2;
        private System.ComponentModel.IContainer components = null;
        private TextBox _textBoxCompany;
        private TextBox _textBoxExtension;
        private TextBox _textBoxVersion;
        private ErrorProvider _errorProvider;
        private string[] _stsExistingExtensions;

        public EnterExtensionNameDialog(string[] stsExistingExtensions)
        {
            // A null list is treated as empty, so the duplicate loop in OnOkButtonClick needs no
            // null check.
            if (stsExistingExtensions == null)
                stsExistingExtensions = new string[0];

            _stsExistingExtensions = stsExistingExtensions;

            InitializeComponent();
        }

        public string Company
        {
            get { return _textBoxCompany.Text.Trim(); }
            set { _textBoxCompany.Text = value; }
        }

        public string Extension
        {
            get { return _textBoxExtension.Text.Trim(); }
            set
            {
                _textBoxExtension.Text = value;
                // Selecting the whole text lets the user's first keystroke replace the preset
                // value.
                _textBoxExtension.SelectAll();
            }
        }

        public string Version
        {
            get { return _textBoxVersion.Text.Trim(); }
            set { _textBoxVersion.Text = value; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(typeof(EnterExtensionNameDialog));
            this._label = new Label();
            this._textBoxCompany = new TextBox();
            this._cancelButton = new Button();
            this._okButton = new Button();
            this._textBoxExtension = new TextBox();
            this.label1 = new Label();
            this._textBoxVersion = new TextBox();
            this.label2 = new Label();
            this._errorProvider = new ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";

            resources.ApplyResources(this._textBoxCompany, "_textBoxCompany");
            this._textBoxCompany.Name = "_textBoxCompany";

            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";

            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(OnOkButtonClick);

            resources.ApplyResources(this._textBoxExtension, "_textBoxExtension");
            this._textBoxExtension.Name = "_textBoxExtension";

            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            this._errorProvider.SetIconPadding(this._textBoxVersion, ((int)(resources.GetObject("_textBoxVersion.IconPadding"))));
            resources.ApplyResources(this._textBoxVersion, "_textBoxVersion");
            this._textBoxVersion.Name = "_textBoxVersion";
            this._textBoxVersion.TextChanged += new System.EventHandler(_textBoxVersion_TextChanged);

            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";

            this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");

            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._textBoxVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._textBoxExtension);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._textBoxCompany);
            this.Controls.Add(this._label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterExtensionNameDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Runs the checks in order (name, version format and version text, company, duplicate,
        /// allowed characters) and reports only the first failure as an error message.
        /// </summary>
        private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            string stExtensionName = _textBoxExtension.Text.Trim();
            string stVersion = _textBoxVersion.Text.Trim();
            string stCompany = _textBoxCompany.Text.Trim();

            string stErr = null;

            Exception exc = Utilities.CheckProfileName(stExtensionName, true, 1);
            if (exc == null)
            {
                try
                {
                    // Used only to prove the text parses as a System.Version; for example "1.0"
                    // passes while "1" throws, and the exception message becomes the error shown.
                    System.Version vers = new System.Version(_textBoxVersion.Text);
                    exc = Utilities.CheckProfileName(stVersion, true, 2);
                }
                catch (Exception ex)
                {
                    exc = ex;
                }
            }

            if (exc == null)
                exc = Utilities.CheckProfileName(stCompany, true, 0);

            // Builds the key compared against existing entries, for example name "Ext", version
            // "1.0" and company "Comp" give "Ext, 1.0 (Comp)", matched ignoring case.
            string stExtension = stExtensionName + ", " + stVersion + " (" + stCompany + ")";
            if (exc == null)
            {
                foreach (string stExistingExtension in _stsExistingExtensions)
                {
                    if (stExistingExtension.Equals(stExtension, StringComparison.OrdinalIgnoreCase))
                    {
                        stErr = string.Format(Strings.ExtensionAlreadyExisting, stExtension);
                        break;
                    }
                }
            }
            else
                stErr = exc.Message;

            // Only letters, digits and underscores are allowed in the extension name
            if (stErr == null)
            {
                // Each character must be a letter, digit or underscore, so "My_Ext2" passes and
                // "My-Ext" fails at the hyphen.
                foreach (char character in stExtensionName)
                    if (!char.IsLetterOrDigit(character) && character != '_')
                    {
                        stErr = new InvalidProfileNameException(stExtensionName, true, 1).Message;
                        break;
                    }
            }

            if (stErr != null)
            {
                APEnvironment.MessageService.Error(stErr, "VisualElemRepository_EnterExtensionName_Error");
                // Overrides the OK result set by the button so the form stays open, and puts focus
                // back on the extension box.
                DialogResult = DialogResult.None;
                _textBoxExtension.Focus();
            }
        }

        private void _textBoxVersion_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The parsed value is discarded; a successful parse clears the error icon and a
                // failure shows the exception message next to the box.
                Version version = new Version(_textBoxVersion.Text);
                _errorProvider.SetError(_textBoxVersion, null);
            }
            catch (Exception exc)
            {
                _errorProvider.SetError(_textBoxVersion, exc.Message);
            }
        }
    }
}
