/*
 * A Windows Forms dialog that collects a user's name, a new password with confirmation, an
 * optional old password, two password-change flags and a default group. Initialize must be called
 * after construction. It fills the controls from the parameter object, puts a password-strength
 * control into the panel and finally sets _bInitialized, which the checkbox handlers wait for.
 * Every name, password or group change calls AreDialogInputsOkay, which runs AreErrorsInPasswords,
 * refreshes the policy info box and the name error icon, and decides whether OK is enabled. The
 * caller reads the results through the internal properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Security;

using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SecurityManager.UI
{

    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
    public partial class UserConfigurationDialog : Form
    {
        #region ctors
        public UserConfigurationDialog()
        {
            InitializeComponent();

            // Captured after InitializeComponent has applied the resource text, so Password can
            // tell an untouched box from typed input.
            _stInitialPasswordText = _passwordTextBox.Text;
        }
        #endregion

        #region methods

        /// <summary>
        /// Richte den Dialog ein.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "This method is quite old and has just been improved for its many parameters, Cognitive Complexity can be improved on future issues.")]
        internal void Initialize(X509UiServiceUserConfigurationDialogParameters dlgParams)
        {
            // Kept because every validation pass consults it; null means no runtime policy, and
            // the not-available text is shown instead.
            _runtimePasswordPolicy = dlgParams.RuntimePasswordPolicy;

            infoActivePasswordPolicyViolation.ForeColor = _colorInfo;
            if (_runtimePasswordPolicy != null)
            {
                infoActivePasswordPolicyViolation.Text = (_runtimePasswordPolicy.GetFormattedPasswordPolicy(considerCustomDescription: false) ?? String.Empty).Trim();
            }
            else
            {
                infoActivePasswordPolicyViolation.Text = Resources.InfoPasswordPolicyNotAvailable;
            }

            if (APEnvironment.PasswordPolicyUIControlFactory != null)
            {
                // Empties the panel so the new control is the only child, at index 0, which is
                // where AreErrorsInPasswords looks for it; with no factory the panel keeps its
                // designer contents.
                while (null != _panPasswordStrength.Controls && _panPasswordStrength.Controls.Count > 0)
                    _panPasswordStrength.Controls.Remove(_panPasswordStrength.Controls[0]);

                ELREVIA.SecurityWin.IPasswordPolicyUIControl ctl = APEnvironment.PasswordPolicyUIControlFactory.Create();
                _panPasswordStrength.Controls.Add(ctl.Control);
                // Feeds the fresh control the empty password so it starts in the state for an
                // empty box.
                ctl.IsValidPasswordAndUpdateControl(String.Empty);
            }

            this.Text = dlgParams.Caption;
            _nameTextBox.Text = dlgParams.ExistingUsername;
            _bNameEditable = dlgParams.IsAddingNewUser;
            _nameTextBox.ReadOnly = !_bNameEditable;
            _nameTextBox.Enabled = _bNameEditable; //keep TextBoy disabled because it isn't connected with the name of the element in the treeview
            // Setting the name above already fired _nameTextBox_TextChanged, so OK is forced off
            // here and only re-evaluated once setup is complete.
            _okButton.Enabled = false;

            // This fires _cbPwdCanBeChanged_CheckedChanged, but _bInitialized is still false, so
            // the handler returns and the must-change box is enabled explicitly further down.
            _cbPwdCanBeChanged.Checked = dlgParams.UserCanChangePassword;

            // UserMustChangePassword can only be initialized on first activation in Professional Device Configuration
            // Because updating X509UiServiceUserConfigurationDialogParameters from the view in case of cancel processing will be too much work.
            // On later update activations the control just is enabled as far as it is configured so.
            _cbPwdMustBeChanged.Checked = dlgParams.UserMustChangePassword;

            // The old-password field is offered only when both flags are set, e.g.
            // RequiresOldPassword true with UserMustEnterPassword false keeps it hidden.
            _oldPasswordTextBox.Visible = dlgParams.RequiresOldPassword && dlgParams.UserMustEnterPassword;
            _oldPasswordTextBox.Enabled = dlgParams.RequiresOldPassword && dlgParams.UserMustEnterPassword;
            _labelOldPW.Visible = dlgParams.RequiresOldPassword && dlgParams.UserMustEnterPassword;

            // When false, the OK click accepts the dialog even if the password is empty or the
            // confirmation differs.
            _mustEnterPassword = dlgParams.UserMustEnterPassword;

            // Keeping the current password is only an option when entering one is not mandatory.
            _cbKeepPassword.Visible = !dlgParams.UserMustEnterPassword;
            _cbKeepPassword.Enabled = !dlgParams.UserMustEnterPassword;

            if (!dlgParams.IsAddingNewUser)
            {
                //  Im Falle Editierung: Focus nicht auf Name
                if (dlgParams.RequiresOldPassword)
                {
                    _oldPasswordTextBox.Focus();
                }
                else
                {
                    _passwordTextBox.Focus();
                }

                // in Professional Device Configration change of core user must be prohibited
                _lbDefaultGroup.Visible = false;
                _comboGroup.Visible = false;
                _comboGroup.Enabled = false;
                _cbPwdCanBeChanged.Enabled = dlgParams.UserCanChangeFlags;
                // Needs both flags: UserCanChangeFlags true but UserCanChangePassword false leaves
                // the must-change box disabled.
                _cbPwdMustBeChanged.Enabled = dlgParams.UserCanChangeFlags && dlgParams.UserCanChangePassword;
            }
            else
            {
                _cbPwdMustBeChanged.Enabled = dlgParams.UserCanChangePassword;
                // A new user who may not change the password cannot be forced to change it, so the
                // flag from the parameters is cleared.
                if (!dlgParams.UserCanChangePassword) { _cbPwdMustBeChanged.Checked = false; }
            }

            //  ComboBox
            if (dlgParams.Groups != null && dlgParams.Groups.Length > 0)
            {
                _comboGroup.Enabled = true;
                // The prompt entry is added only when there is a real choice; Groups {"A","B"}
                // gives items {prompt,"A","B"}, while {"A"} gives just {"A"}.
                if (dlgParams.Groups.Length > 1)
                {
                    _comboGroup.Items.Add(_defaultGroupSelectionText);
                }

                _comboGroup.Items.AddRange(dlgParams.Groups);

                // With the prompt present it is preselected, and AreDialogInputsOkay keeps OK
                // disabled until a real group is picked; otherwise the single group at index 0 is
                // selected.
                int iIndex = _comboGroup.Items.IndexOf(_defaultGroupSelectionText);
                if (iIndex != -1)
                {
                    _comboGroup.SelectedIndex = iIndex;
                }
                else
                {
                    _comboGroup.SelectedIndex = 0;
                }
            }
            else
            {
                //  no group due to missing right
                _comboGroup.Items.Add("-");
                // A disabled combo makes SelectedGroup return null.
                _comboGroup.Enabled = false;
            }
            //  SelectedIndexChanged abonnieren, sonst funktioniert 'Ok' eventuell falsch
            this._comboGroup.SelectedIndexChanged += new EventHandler(_comboGroup_SelectedIndexChanged);

            _bInitialized = true;
            // The first full validation, now that every control holds its initial value.
            _okButton.Enabled = AreDialogInputsOkay();
            _error.SetIconAlignment(_nameTextBox, ErrorIconAlignment.MiddleLeft);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            //  SelectedIndexChanged löschen
            this._comboGroup.SelectedIndexChanged -= new EventHandler(_comboGroup_SelectedIndexChanged);
        }
        #endregion

        #region properties
        internal string UserName
        {
            // Trimmed for the caller, whereas the illegal-character check runs on the untrimmed
            // text.
            get { return _nameTextBox.Text.Trim(); }
        }
        internal string Password
        {
            get
            {
                // Returns "" when the box still holds its initial text, so the caller cannot tell
                // an untouched box from the same text typed back in.
                return _passwordTextBox.Text != _stInitialPasswordText ? _passwordTextBox.Text : "";
            }
        }
        internal string OldPassword
        {
            get { return _oldPasswordTextBox.Text; }
        }
        internal bool KeepPassword
        {
            get { return _cbKeepPassword.Checked; }
        }
        internal bool UserCanChangePwd
        {
            get { return _cbPwdCanBeChanged.Checked; }
        }
        internal bool UserMustChangePwd
        {
            get { return _cbPwdMustBeChanged.Checked; }
        }
        internal string SelectedGroup
        {
            get
            {
                // Null when the combo is disabled or nothing is selected; otherwise the item text,
                // which can still be the prompt entry.
                return _comboGroup.Enabled && _comboGroup.SelectedItem != null ? _comboGroup.SelectedItem.ToString() : null;
            }
        }
        #endregion

        #region event-handlers
        private void _nameTextBox_TextChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = AreDialogInputsOkay();
        }

        private void _passwordTextBox_TextChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = AreDialogInputsOkay();
        }

        private void _confirmPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = AreDialogInputsOkay();
        }

        /// <summary>
        /// If the clipboard holds exactly the password, probably copied to paste into this box, it
        /// is cleared; clipboard failures are swallowed so focusing the box never throws.
        /// </summary>
        private void _confirmPasswordTextBox_Enter(object sender, EventArgs e)
        {
            // Check for data left in the clipboard, and clear if it's a password

            try
            {
                String stClipboard = Clipboard.GetData(DataFormats.StringFormat) as String;
                if (null != stClipboard && stClipboard == _passwordTextBox.Text)
                {
                    Clipboard.Clear();
                }
            }
            catch { /* ignore clipboard access failures */ }
        }

        /// <summary>
        /// DialogResult.None keeps the form open although the button's own DialogResult is OK; this
        /// check applies only while _mustEnterPassword is true.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            //
            // If a password is given, it has to be verified, or empty passwords aren't allowed
            //
            if ((_passwordTextBox.Text != _confirmPasswordTextBox.Text || _passwordTextBox.Text == String.Empty) &&
                _mustEnterPassword)
            {
                DialogResult = DialogResult.None;
            }
            else
            {
                DialogResult = DialogResult.OK;
            }
        }

        //
        //  canBeChanged is disabled, changeRequired also :-(.
        //  canBeChanged is enabled, changeRequired can be set to.
        //
        private void _cbPwdCanBeChanged_CheckedChanged(object sender, EventArgs e)
        {
            // Ignores changes made during Initialize, where the enabled states are set directly.
            if (!_bInitialized) { return; }

            _cbPwdMustBeChanged.Enabled = _cbPwdCanBeChanged.Checked;
            if (!_cbPwdCanBeChanged.Checked) { _cbPwdMustBeChanged.Checked = false; }
        }

        private void _cbKeepPassword_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bInitialized) { return; }

            _passwordTextBox.Enabled = !_cbKeepPassword.Checked;
            _confirmPasswordTextBox.Enabled = !_cbKeepPassword.Checked;

            // Keeping the password skips all password checks, and OK is then enabled unless the
            // prompt entry is selected; a disabled combo yields null, which differs from the
            // prompt, so OK is enabled. Unchecking runs the full validation again.
            if (_cbKeepPassword.Checked && SelectedGroup != _defaultGroupSelectionText)
            {
                _okButton.Enabled = true;
            }
            else
            {
                _okButton.Enabled = AreDialogInputsOkay();
            }
        }

        private void _comboGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            _okButton.Enabled = AreDialogInputsOkay();
        }
        #endregion

        #region helpers
        /// <summary>
        /// True when OK may be enabled. It also updates the info box as a side effect, showing the
        /// violation list when there are errors and the policy text otherwise.
        /// </summary>
        private bool AreDialogInputsOkay()
        {
            string msgCurrentPwPolViolations;
            bool errorsInPasswords = AreErrorsInPasswords(out msgCurrentPwPolViolations);

            string policyInfo = Resources.InfoPasswordPolicyNotAvailable;
            if (_runtimePasswordPolicy != null)
                policyInfo = _runtimePasswordPolicy.GetFormattedPasswordPolicy(considerCustomDescription: false) ?? String.Empty;

            RefreshPasswordInfo(errorsInPasswords, errorsInPasswords ? msgCurrentPwPolViolations : policyInfo.Trim());


            // The name is invalid when blank after trimming or containing any listed character,
            // e.g. "a;b".
            var userNameEmptyOrInvalidCharInName = (_nameTextBox.Text ?? String.Empty).Trim() == String.Empty
                || _illegalNameChars.Any(c => _nameTextBox.Text.Contains(c));

            bool result = errorsInPasswords || userNameEmptyOrInvalidCharInName;

            // The icon is shown only for an editable, non-empty name; a whitespace-only name such
            // as "  " gets the invalid-character warning, while an empty one just disables OK.
            if (userNameEmptyOrInvalidCharInName && _nameTextBox.Enabled && !String.IsNullOrEmpty(_nameTextBox.Text))
            {
                _error.SetError(_nameTextBox, Resources.Warning_InvalidCharacterInUsername);

            }
            else
            {
                _error.SetError(_nameTextBox, String.Empty);
            }

            // The prompt entry blocks OK only while the combo is visible; for edits it is hidden.
            if (_comboGroup.Visible)
            {
                return !result && !(SelectedGroup == _defaultGroupSelectionText);
            }
            return !result;
        }


        /// <summary>
        /// Collects the violations as lines each preceded by a newline, and the final Trim drops
        /// the leading one. Example: password "a b" with confirmation "a" yields the no-spaces and
        /// mismatch lines and returns true.
        /// </summary>
        private bool AreErrorsInPasswords(out string msgCurrentPwPolViolations)
        {
            ELREVIA.SecurityWin.IPasswordPolicyUIControl ctlPasswordStrength = _panPasswordStrength.Controls.Count > 0 ? _panPasswordStrength.Controls[0] as ELREVIA.SecurityWin.IPasswordPolicyUIControl : null;
            // A missing strength control counts as an error, so OK cannot be enabled without one.
            bool errorsInPasswords = (null == ctlPasswordStrength) || !ctlPasswordStrength.IsValidPasswordAndUpdateControl(_passwordTextBox.Text);

            msgCurrentPwPolViolations = string.Empty;

            if (_passwordTextBox.Text.Trim().Length <= 0)
            {
                msgCurrentPwPolViolations += Environment.NewLine + Resources.InfoImplicitRuleNotEmpty;
            }
            if (_passwordTextBox.Text.Contains(" "))
            {
                msgCurrentPwPolViolations += Environment.NewLine + Resources.InfoImplicitRuleNoSpaces;
            }

            bool violatesNotEqualPolicy = false;
            if (!String.IsNullOrEmpty(_passwordTextBox.Text) && _passwordTextBox.Text == _oldPasswordTextBox.Text)
            {
                msgCurrentPwPolViolations += Environment.NewLine + Resources.InfoImplicitRuleMustDifferFromPrevious;
                violatesNotEqualPolicy = true;
            }

            // An empty password only adds its message here; it is counted as an error in the last
            // combination below.
            errorsInPasswords = errorsInPasswords || _passwordTextBox.Text.Contains(" ") || violatesNotEqualPolicy;

            if (_runtimePasswordPolicy != null)
            {
                string msgRuntimeViolations;
                int nRequired, nCurrentLowerCase;
                // The runtime policy is checked against both password and user name, and its own
                // violation text is appended to the built-in messages.
                errorsInPasswords = !_runtimePasswordPolicy.IsPasswordConformToPolicy(_passwordTextBox.Text, _nameTextBox.Text,
                    out msgRuntimeViolations, out nRequired, out nCurrentLowerCase) || errorsInPasswords;
                msgCurrentPwPolViolations += msgRuntimeViolations;
            }

            if (_passwordTextBox.Text != _confirmPasswordTextBox.Text)
            {
                msgCurrentPwPolViolations += Environment.NewLine + Resources.InfoPasswordsDonotMatch;
            }

            errorsInPasswords = errorsInPasswords || _passwordTextBox.Text.Trim().Length <= 0 || (_passwordTextBox.Text != _confirmPasswordTextBox.Text);

            msgCurrentPwPolViolations = msgCurrentPwPolViolations.Trim();

            return errorsInPasswords;
        }

        /// <summary>
        /// The colour and icon are reset first, so a pass without errors shows the info style
        /// again.
        /// </summary>
        private void RefreshPasswordInfo(bool errorsInPasswords, string policyInfo)
        {
            infoActivePasswordPolicyViolation.ReadOnly = false;
            infoActivePasswordPolicyViolation.Text = policyInfo;
            infoActivePasswordPolicyViolation.ForeColor = _colorInfo;
            _picturePasswordInfo.Image = null;
            if (errorsInPasswords)
            {
                infoActivePasswordPolicyViolation.ForeColor = _colorWarning;
                _picturePasswordInfo.Image = _imageWarning;
            }
            infoActivePasswordPolicyViolation.ReadOnly = true;
        }
        #endregion

        private readonly Color _colorInfo = SystemColors.ControlDark;
        private readonly Color _colorWarning = Color.Red;
        /// <summary>
        /// False until the end of Initialize; the checkbox handlers do nothing while it is false.
        /// </summary>
        private bool _bInitialized;
        private bool _bNameEditable = true;
        private bool _mustEnterPassword = true; // When user shall be forced to enter a password, we must verify that it isn't empty on OK-click
        private String _stInitialPasswordText;
        /// <summary>
        /// The prompt entry, compared by value with SelectedGroup during validation.
        /// </summary>
        private String _defaultGroupSelectionText = Resources.OnlineUser_SelectDefaultGroup;
        private IRuntimePasswordPolicy _runtimePasswordPolicy;

        /// <summary>
        /// Holding the mouse on the eye shows the password box in plain text ('\0' means no mask
        /// character); the confirmation box stays masked.
        /// </summary>
        private void _pictureEye_MouseDown(object sender, MouseEventArgs e)
        {
            this._pictureEye.Image = _imageEyeOff;
            this._passwordTextBox.UseSystemPasswordChar = false;
            this._passwordTextBox.PasswordChar = '\0';
        }

        private void _pictureEye_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing restores the system mask, which takes over from PasswordChar.
            this._pictureEye.Image = _imageEye;
            this._passwordTextBox.UseSystemPasswordChar = true;
        }

        /// <summary>
        /// Matched as substrings anywhere in the untrimmed name.
        /// </summary>
        private static readonly string[] _illegalNameChars = new string[] { ",", "<", ">", "\"", ";" };
    }

}
