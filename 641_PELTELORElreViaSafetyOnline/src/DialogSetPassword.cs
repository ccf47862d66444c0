/*
 * Collects a current password and a new password typed twice for a named node, in one of two modes
 * chosen by the DialogSetPasswordType argument. The TextChanged handlers copy the typed text into
 * private fields. The handlers for the new and confirm boxes also rerun UpdateControlState, which
 * keeps OK disabled and an error icon shown while those two texts differ. Callers read the result
 * as MD5 hashes of the stored fields through GetCurrAdminPasswordHash and GetNewPasswordHash. The
 * DialogResult tells them which button closed the dialog: OK, Cancel, or the delete button, which
 * returns Ignore.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.UIUtilities;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.SafetyOnline.SK1;

using System.Security.Cryptography;

namespace PELTELOR.ElreVia.SafetyOnline
{
    [ConditionalActivateMessages("AP.Safety")]
    public class DialogSetPassword : Form, IHasAssociatedOnlineHelpTopic
    {
        #region Data / Constructors

        private String _stCurrAdminPassword;
        private String _stNewPassword;

        private Label _lbNodeName;
        private TextBox _tbNodeName;
        private Label _lbAdminPw;
        private TextBox _tbAdminPw;
        private Label _lbNewPw;
        private TextBox _tbNewPw;
        private Label _lbConfNewPw;
        private TextBox _tbConfNewPw;
        private TextBox _tbInfoText;
        private Button _okButton;
        private Button _cancelButton;
        private ErrorProvider _errorProvider;
        private Button _buttonDelete;
        private String _stPasswordsComparisonMessage;
        private bool _bPasswordsAreEqual;

        /// <summary>
        /// Hashes the last text copied from the admin box. Encoding.Default turns the string into
        /// bytes, so for non-ASCII characters the 16-byte MD5 result depends on the platform's
        /// default encoding.
        /// </summary>
        internal byte[] GetCurrAdminPasswordHash()
        {
            MD5 md5 = MD5.Create();
            return md5.ComputeHash(Encoding.Default.GetBytes(_stCurrAdminPassword));
        }

        /// <summary>
        /// Uses the same scheme for the new password; the confirm box is never hashed, only
        /// compared.
        /// </summary>
        internal byte[] GetNewPasswordHash()
        {
            MD5 md5 = MD5.Create();
            return md5.ComputeHash(Encoding.Default.GetBytes(_stNewPassword));
        }

        private Guid _guidUnqiueID = Guid.Empty;
        private System.ComponentModel.IContainer components=null;
 
        public DialogSetPassword(String stNodeName, DialogSetPasswordType pwtype)
        {
            InitializeComponent();
            // Admin mode hides the delete button. The other mode shows that button with its own
            // caption and uses tele-access labels and a tele-access title.
            if (pwtype == DialogSetPasswordType.SETPW_ADMINPASSWORD)
            {
                _lbNodeName.Text = ResourcesSK1.GenericNodeName + ":";
                _lbAdminPw.Text = ResourcesSK1.GenericBootAppCurrentPassword + ":";
                _lbNewPw.Text = ResourcesSK1.GenericBootAppNewPassword + ":";
                _lbConfNewPw.Text = ResourcesSK1.GenericBootAppPasswordConfirm + ":";
                _tbInfoText.Text = ResourcesSK1.DialogPasswordAdminDescription;
                _buttonDelete.Visible = false;
                Text = ResourcesSK1.DialogBootAppPasswordTitle;
            }
            else
            {
                _lbNodeName.Text = ResourcesSK1.GenericNodeName + ":";
                _lbAdminPw.Text = ResourcesSK1.GenericTeleAccAdminPassword + ":";
                _lbNewPw.Text = ResourcesSK1.GenericTeleAccPassword + ":";
                _lbConfNewPw.Text = ResourcesSK1.GenericTeleAccPasswordConfirm + ":";
                _tbInfoText.Text = ResourcesSK1.DialogPasswordTeleAccDescription;
                _buttonDelete.Text = ResourcesSK1.DialogTeleAccDelete;
                _buttonDelete.Visible = true;
                Text = ResourcesSK1.DialogTeleAccPasswordTitle;
            }
            _errorProvider.SetIconAlignment(_tbConfNewPw, ErrorIconAlignment.MiddleLeft);

            // Both fields are reset after InitializeComponent so that the hash methods have a
            // string to encode even if the user never types into a box.
            _stCurrAdminPassword = string.Empty;
            _stNewPassword = string.Empty;
            _tbAdminPw.Select();
            // Both new-password boxes are empty at this point, so their texts are equal and OK
            // starts enabled.
            UpdateControlState();

            // A name longer than 42 characters is cut to its first 40 characters plus "(...)". For
            // example, a 50-character name is shown as 45 characters, while a 42-character name is
            // shown whole.
            if (stNodeName.Length > 42)
            {
                _tbNodeName.Text = stNodeName.Substring(0, 40) + "(...)";
            }
            else
            {
                _tbNodeName.Text = stNodeName;
            }
        }

        #endregion

        #region Methods

        private void UpdateControlState()
        {
            // The == operator on strings is an ordinal comparison, and an empty new password with
            // an empty confirmation counts as equal.
            _bPasswordsAreEqual = (_tbNewPw.Text == _tbConfNewPw.Text);
            _stPasswordsComparisonMessage = (_bPasswordsAreEqual ? string.Empty : ResourcesSK1.GenericBootAppPassword + " != " + ResourcesSK1.GenericBootAppPasswordConfirm);
            // An empty message clears the error icon. A non-empty message shows the icon to the
            // left of the confirm box, as the constructor set.
            _errorProvider.SetError(_tbConfNewPw, _stPasswordsComparisonMessage);
            _okButton.Enabled = _bPasswordsAreEqual;
        }

        private void OnTextBoxAdminPasswordChanged(object sender, EventArgs e)
        {
            // This handler only copies the text. The admin password takes no part in the equality
            // check, so it does not call UpdateControlState.
            _stCurrAdminPassword = _tbAdminPw.Text;
        }

        private void OnTextBoxNewPasswordTextChanged(object sender, EventArgs e)
        {
            // The field is stored before the check, so the value GetNewPasswordHash encodes is the
            // text that was just compared.
            _stNewPassword = _tbNewPw.Text;
            UpdateControlState();
        }

        private void OnTextBoxConfirmNewPasswordTextChanged(object sender, EventArgs e)
        {
            UpdateControlState();
        }

        #endregion

        #region IHasAssociatedOnlineHelpTopic Members

        public string GetOnlineHelpKeyword()
        {
            // Always returns null; the help topic is supplied only through GetOnlineHelpUrl.
            string keyword = null;
            return keyword;
        }

        public string GetOnlineHelpUrl()
        {
            string url = SrtsOnlineHelpTopics.DIALOG_CREATE_PASSWORD;
            return url;
        }

        #endregion



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form-Designer-generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSetPassword));
            this._lbNodeName = new Label();
            this._tbNodeName = new TextBox();
            this._lbAdminPw = new Label();
            this._tbAdminPw = new TextBox();
            this._lbNewPw = new Label();
            this._tbNewPw = new TextBox();
            this._lbConfNewPw = new Label();
            this._tbConfNewPw = new TextBox();
            this._tbInfoText = new TextBox();
            this._buttonDelete = new Button();
            this._okButton = new Button();
            this._cancelButton = new Button();
            this._errorProvider = new ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _lbNodeName
            // 
            resources.ApplyResources(this._lbNodeName, "_lbNodeName");
            this._lbNodeName.Name = "_lbNodeName";
            // 
            // _tbNodeName
            // 
            resources.ApplyResources(this._tbNodeName, "_tbNodeName");
            this._tbNodeName.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbNodeName.Name = "_tbNodeName";
            this._tbNodeName.ReadOnly = true;
            this._tbNodeName.TabStop = false;
            // 
            // _lbAdminPw
            // 
            resources.ApplyResources(this._lbAdminPw, "_lbAdminPw");
            this._lbAdminPw.Name = "_lbAdminPw";
            // 
            // _tbAdminPw
            // 
            this._tbAdminPw.AcceptsReturn = true;
            resources.ApplyResources(this._tbAdminPw, "_tbAdminPw");
            this._tbAdminPw.Name = "_tbAdminPw";
            this._tbAdminPw.UseSystemPasswordChar = true;
            this._tbAdminPw.TextChanged += new EventHandler(this.OnTextBoxAdminPasswordChanged);
            // 
            // _lbNewPw
            // 
            resources.ApplyResources(this._lbNewPw, "_lbNewPw");
            this._lbNewPw.Name = "_lbNewPw";
            // 
            // _tbNewPw
            // 
            this._tbNewPw.AcceptsReturn = true;
            resources.ApplyResources(this._tbNewPw, "_tbNewPw");
            this._tbNewPw.Name = "_tbNewPw";
            this._tbNewPw.UseSystemPasswordChar = true;
            this._tbNewPw.TextChanged += new EventHandler(this.OnTextBoxNewPasswordTextChanged);
            // 
            // _lbConfNewPw
            // 
            resources.ApplyResources(this._lbConfNewPw, "_lbConfNewPw");
            this._lbConfNewPw.Name = "_lbConfNewPw";
            // 
            // _tbConfNewPw
            // 
            this._tbConfNewPw.AcceptsReturn = true;
            resources.ApplyResources(this._tbConfNewPw, "_tbConfNewPw");
            this._tbConfNewPw.Name = "_tbConfNewPw";
            this._tbConfNewPw.UseSystemPasswordChar = true;
            this._tbConfNewPw.TextChanged += new EventHandler(this.OnTextBoxConfirmNewPasswordTextChanged);
            // 
            // _tbInfoText
            // 
            resources.ApplyResources(this._tbInfoText, "_tbInfoText");
            this._tbInfoText.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this._tbInfoText.BorderStyle = BorderStyle.None;
            this._tbInfoText.Name = "_tbInfoText";
            this._tbInfoText.ReadOnly = true;
            this._tbInfoText.TabStop = false;
            // 
            // _buttonDelete
            // 
            resources.ApplyResources(this._buttonDelete, "_buttonDelete");
            this._buttonDelete.DialogResult = DialogResult.Ignore;
            this._buttonDelete.Name = "_buttonDelete";
            this._buttonDelete.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            resources.ApplyResources(this._errorProvider, "_errorProvider");
            // 
            // DialogSetPassword
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._lbNodeName);
            this.Controls.Add(this._tbNodeName);
            this.Controls.Add(this._lbAdminPw);
            this.Controls.Add(this._tbAdminPw);
            this.Controls.Add(this._lbNewPw);
            this.Controls.Add(this._tbNewPw);
            this.Controls.Add(this._lbConfNewPw);
            this.Controls.Add(this._tbConfNewPw);
            this.Controls.Add(this._tbInfoText);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._buttonDelete);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogSetPassword";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
