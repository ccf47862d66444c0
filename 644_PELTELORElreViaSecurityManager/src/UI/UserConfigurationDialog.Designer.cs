using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    public partial class UserConfigurationDialog
    {
        private static readonly System.Drawing.Image _imageWarning = Resources.PasswordCheckAttention.ToBitmap();
        private static readonly System.Drawing.Image _imageEye = Resources.Eye.ToBitmap();
        private static readonly System.Drawing.Image _imageEyeOff = Resources.EyeOff.ToBitmap();
        private IContainer components;
        private TextBox _nameTextBox;
        private Button _cancelButton;
        private Button _okButton;
        private TextBox _passwordTextBox;
        private Panel _panPasswordStrength;
        private Label _passwordStrengthLabel;
        private Label _confirmPasswordLabel;
        private TextBox _confirmPasswordTextBox;
        private ComboBox _comboGroup;
        private CheckBox _cbPwdCanBeChanged;
        private CheckBox _cbPwdMustBeChanged;
        private Label _lbDefaultGroup;
        private TextBox _oldPasswordTextBox;
        private Label _labelOldPW;
        private CheckBox _cbKeepPassword;
        private PictureBox _pictureEye;
        private Label labelInfoActivePasswordPolicyViolation;
        private TextBox infoActivePasswordPolicyViolation;
        private PictureBox _picturePasswordInfo;
        private ErrorProvider _error;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows-Forms-Designer

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserConfigurationDialog));
            Label label1 = new Label();
            Label label2 = new Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._passwordTextBox = new System.Windows.Forms.TextBox();
            this._panPasswordStrength = new System.Windows.Forms.Panel();
            this._passwordStrengthLabel = new System.Windows.Forms.Label();
            this._confirmPasswordLabel = new System.Windows.Forms.Label();
            this._confirmPasswordTextBox = new System.Windows.Forms.TextBox();
            this._comboGroup = new System.Windows.Forms.ComboBox();
            this._lbDefaultGroup = new System.Windows.Forms.Label();
            this._cbPwdCanBeChanged = new System.Windows.Forms.CheckBox();
            this._cbPwdMustBeChanged = new System.Windows.Forms.CheckBox();
            this._oldPasswordTextBox = new System.Windows.Forms.TextBox();
            this._labelOldPW = new System.Windows.Forms.Label();
            this._cbKeepPassword = new System.Windows.Forms.CheckBox();
            this._pictureEye = new System.Windows.Forms.PictureBox();
            this.labelInfoActivePasswordPolicyViolation = new System.Windows.Forms.Label();
            this.infoActivePasswordPolicyViolation = new System.Windows.Forms.TextBox();
            this._picturePasswordInfo = new System.Windows.Forms.PictureBox();
            this._error = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._pictureEye)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picturePasswordInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._error)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.TextChanged += new System.EventHandler(this._nameTextBox_TextChanged);
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _passwordTextBox
            // 
            resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
            this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.UseSystemPasswordChar = true;
            this._passwordTextBox.TextChanged += new System.EventHandler(this._passwordTextBox_TextChanged);
            // 
            // _panPasswordStrength
            // 
            resources.ApplyResources(this._panPasswordStrength, "_panPasswordStrength");
            this._panPasswordStrength.Name = "_panPasswordStrength";
            // 
            // _passwordStrengthLabel
            // 
            resources.ApplyResources(this._passwordStrengthLabel, "_passwordStrengthLabel");
            this._passwordStrengthLabel.Name = "_passwordStrengthLabel";
            // 
            // _confirmPasswordLabel
            // 
            resources.ApplyResources(this._confirmPasswordLabel, "_confirmPasswordLabel");
            this._confirmPasswordLabel.Name = "_confirmPasswordLabel";
            // 
            // _confirmPasswordTextBox
            // 
            resources.ApplyResources(this._confirmPasswordTextBox, "_confirmPasswordTextBox");
            this._confirmPasswordTextBox.Name = "_confirmPasswordTextBox";
            this._confirmPasswordTextBox.UseSystemPasswordChar = true;
            this._confirmPasswordTextBox.TextChanged += new System.EventHandler(this._confirmPasswordTextBox_TextChanged);
            this._confirmPasswordTextBox.Enter += new System.EventHandler(this._confirmPasswordTextBox_Enter);
            // 
            // _comboGroup
            // 
            resources.ApplyResources(this._comboGroup, "_comboGroup");
            this._comboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboGroup.FormattingEnabled = true;
            this._comboGroup.Name = "_comboGroup";
            // 
            // _lbDefaultGroup
            // 
            resources.ApplyResources(this._lbDefaultGroup, "_lbDefaultGroup");
            this._lbDefaultGroup.Name = "_lbDefaultGroup";
            // 
            // _cbPwdCanBeChanged
            // 
            resources.ApplyResources(this._cbPwdCanBeChanged, "_cbPwdCanBeChanged");
            this._cbPwdCanBeChanged.Name = "_cbPwdCanBeChanged";
            this._cbPwdCanBeChanged.UseVisualStyleBackColor = true;
            this._cbPwdCanBeChanged.CheckedChanged += new System.EventHandler(this._cbPwdCanBeChanged_CheckedChanged);
            // 
            // _cbPwdMustBeChanged
            // 
            resources.ApplyResources(this._cbPwdMustBeChanged, "_cbPwdMustBeChanged");
            this._cbPwdMustBeChanged.Name = "_cbPwdMustBeChanged";
            this._cbPwdMustBeChanged.UseVisualStyleBackColor = true;
            // 
            // _oldPasswordTextBox
            // 
            resources.ApplyResources(this._oldPasswordTextBox, "_oldPasswordTextBox");
            this._oldPasswordTextBox.Name = "_oldPasswordTextBox";
            this._oldPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // _labelOldPW
            // 
            resources.ApplyResources(this._labelOldPW, "_labelOldPW");
            this._labelOldPW.Name = "_labelOldPW";
            // 
            // _cbKeepPassword
            // 
            resources.ApplyResources(this._cbKeepPassword, "_cbKeepPassword");
            this._cbKeepPassword.Name = "_cbKeepPassword";
            this._cbKeepPassword.UseVisualStyleBackColor = true;
            this._cbKeepPassword.CheckedChanged += new System.EventHandler(this._cbKeepPassword_CheckedChanged);
            // 
            // _pictureEye
            //
            resources.ApplyResources(this._pictureEye, "_pictureEye");
            this._pictureEye.BackColor = _passwordTextBox.BackColor;
            this._pictureEye.Name = "_pictureEye";
            this._pictureEye.TabStop = false;
            this._pictureEye.MouseDown += new System.Windows.Forms.MouseEventHandler(this._pictureEye_MouseDown);
            this._pictureEye.MouseUp += new System.Windows.Forms.MouseEventHandler(this._pictureEye_MouseUp);
            // 
            // labelInfoActivePasswordPolicyViolation
            // 
            resources.ApplyResources(this.labelInfoActivePasswordPolicyViolation, "labelInfoActivePasswordPolicyViolation");
            this.labelInfoActivePasswordPolicyViolation.Name = "labelInfoActivePasswordPolicyViolation";
            // 
            // infoActivePasswordPolicyViolation
            // 
            resources.ApplyResources(this.infoActivePasswordPolicyViolation, "infoActivePasswordPolicyViolation");
            this.infoActivePasswordPolicyViolation.BackColor = System.Drawing.SystemColors.Control;
            this.infoActivePasswordPolicyViolation.Name = "infoActivePasswordPolicyViolation";
            this.infoActivePasswordPolicyViolation.TabStop = false;
            // 
            // _picturePasswordInfo
            //
            resources.ApplyResources(this._picturePasswordInfo, "_picturePasswordInfo");
            this._picturePasswordInfo.Name = "_picturePasswordInfo";
            this._picturePasswordInfo.TabStop = false;
            // 
            // _error
            // 
            this._error.ContainerControl = this;
            // 
            // UserConfigurationDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._picturePasswordInfo);
            this.Controls.Add(this.infoActivePasswordPolicyViolation);
            this.Controls.Add(this.labelInfoActivePasswordPolicyViolation);
            this.Controls.Add(this._pictureEye);
            this.Controls.Add(this._panPasswordStrength);
            this.Controls.Add(this._cbKeepPassword);
            this.Controls.Add(this._labelOldPW);
            this.Controls.Add(this._oldPasswordTextBox);
            this.Controls.Add(this._cbPwdMustBeChanged);
            this.Controls.Add(this._cbPwdCanBeChanged);
            this.Controls.Add(this._lbDefaultGroup);
            this.Controls.Add(this._comboGroup);
            this.Controls.Add(this._confirmPasswordLabel);
            this.Controls.Add(this._passwordStrengthLabel);
            this.Controls.Add(this._confirmPasswordTextBox);
            this.Controls.Add(label2);
            this.Controls.Add(this._passwordTextBox);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(label1);
            this.Controls.Add(this._nameTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UserConfigurationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._pictureEye)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picturePasswordInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._error)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        # endregion
    }
}
