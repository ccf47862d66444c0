using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.FileCommands
{
    public partial class PasswordEncryptionControl : UserControl
    {
        // override needed to make sure that the Password Strength launchs only after this UserControl is open
        // and after all its components where created with the InitializeComponent(); otherwise it will lanch before the InitializeComponent is finished
        // creating everything (like the label for instance) => controls will not be centered as the InitializeComponent will override the ScaleSize function 
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            ELREVIA.SecurityWin.IPasswordPolicyUIControl passwordPolicy = null;
            //Create the password policy control
            if (APEnvironment.PasswordPolicyUIControlFactoryOrNull != null)
            {
                while (_panelPasswordScoreDisplay.Controls != null && _panelPasswordScoreDisplay.Controls.Count > 0)
                {
                    _panelPasswordScoreDisplay.Controls.Remove(_panelPasswordScoreDisplay.Controls[0]);
                }
                passwordPolicy = APEnvironment.PasswordPolicyUIControlFactoryOrNull.Create();
                _panelPasswordScoreDisplay.Controls.Add(passwordPolicy.Control);
            }
            _lbPasswordStrength.Visible = passwordPolicy != null;
            // end password policy control

            try
            {
                string stPassword = ((IObjectManager2)APEnvironment.ObjectMgr).GetEncryptionPassword(APEnvironment.Engine.Projects.PrimaryProject.Handle);
                if (stPassword == null)
                {
                    _currentPasswordLabel.Visible = false;
                    _currentPasswordTextBox.Visible = false;
                    // Hide () is not enough to hide the label/textbox containing the current password
                    // the indentation will remain as it is; restore the indentation of the password strength because there is no current password
                    if (passwordPolicy != null)
                        passwordPolicy.IsValidPasswordAndUpdateControl(string.Empty);
                }
            }
            catch { }
        }

        public PasswordEncryptionControl()
        {
            InitializeComponent();
        }

        internal bool Save(ref string stMessage, ref Control failedControl)
        {
            string stPassword = ((IObjectManager2) APEnvironment.ObjectMgr).GetEncryptionPassword(APEnvironment.Engine.Projects.PrimaryProject.Handle);
            if ((stPassword != null) && (_currentPasswordTextBox.Text != stPassword))
            {
                stMessage = Properties.Resources.CurrentPasswordNotCorrect;
                failedControl = _currentPasswordTextBox;
                return false;
            }
            if (_newPasswordTextBox.Text == string.Empty)
            {
                stMessage = Properties.Resources.EmptyPasswordNotAllowed;
                failedControl = _newPasswordTextBox;
                return false;
            }
            if (_newPasswordTextBox.Text == _confirmNewPasswordTextBox.Text)
            {
                ((IObjectManager2) APEnvironment.ObjectMgr).EnableEncryption(APEnvironment.Engine.Projects.PrimaryProject.Handle, _newPasswordTextBox.Text);
                APEnvironment.Engine.Projects.PrimaryProject.SetDirty();
                return true;
            }
            else
            {
                stMessage = Properties.Resources.PasswordConfirmationMismatch;
                failedControl = _confirmNewPasswordTextBox;
                return false;
            }
        }

        private void _newPasswordTextBox_TextChanged(object sender, EventArgs e)
        {
            ELREVIA.SecurityWin.IPasswordPolicyUIControl passwordPolicy = _panelPasswordScoreDisplay.Controls.Count > 0 ? _panelPasswordScoreDisplay.Controls[0] as ELREVIA.SecurityWin.IPasswordPolicyUIControl : null;
            if (passwordPolicy != null)
                passwordPolicy.IsValidPasswordAndUpdateControl(_newPasswordTextBox.Text);
        }

        private void _pictureEye_MouseDown(object sender, MouseEventArgs e)
        {
            _pictureEye.Image = Properties.Resources.EyeOff.ToBitmap();
            _newPasswordTextBox.UseSystemPasswordChar = false;
            _newPasswordTextBox.PasswordChar = '\0';
        }

        private void _pictureEye_MouseUp(object sender, MouseEventArgs e)
        {
            _pictureEye.Image = Properties.Resources.Eye.ToBitmap();
            _newPasswordTextBox.UseSystemPasswordChar = true;
        }
    }
}
