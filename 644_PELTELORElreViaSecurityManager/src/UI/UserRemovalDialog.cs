/*
 * A modal dialog that lists user names in a drop-down, can take a password, and exposes the choice
 * through UserName and Password. Initialize must be called after construction and before showing:
 * it fills the list, selects the first entry and decides whether the password fields are usable.
 * UpdateControlStates keeps OK disabled while an enabled password box is empty, and it runs again
 * on every password change.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;

#endregion

namespace PELTELOR.ElreVia.SecurityManager.UI
{
    /// <summary>
    /// Modal form for selecting a user to be removed
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_users_and_groups.htm")]
    public class UserRemovalDialog : Form
    {

        /// <summary>
        /// Construction
        /// </summary>
        public UserRemovalDialog()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initialization
        /// </summary>
        internal void Initialize(string stCaption, string[] stUserNames, bool bEnablePassword)
            {
            // Checked hide matches the designer default of masked password characters.
            _hidePassword.Checked = true;
			this.Text = stCaption;
            _comboGroup.Items.AddRange(stUserNames);
			// Needs at least one name; with an empty array this assignment throws
			// ArgumentOutOfRangeException.
			_comboGroup.SelectedIndex = 0;
            _passwordTextBox.Enabled = bEnablePassword;
            _hidePassword.Enabled = bEnablePassword;
            // Runs once here because the TextChanged handler has not fired yet; with the password
            // disabled, OK becomes enabled at once.
            UpdateControlStates();
            }

        private void _hidePassword_CheckedChanged(object sender, EventArgs e)
            {
            // Unchecking shows the password in plain text, and checking masks it again.
            _passwordTextBox.UseSystemPasswordChar = _hidePassword.Checked;
            }
      
        /// <summary>
        /// Null when nothing is selected; the drop-down-list style lets the user pick a listed name
        /// but not type one.
        /// </summary>
        internal string UserName
            {
            get 
                {
                string stUser = null;
                if(_comboGroup.SelectedItem != null)
                    {
				    stUser = _comboGroup.SelectedItem.ToString();
                    }
                return stUser;
                }
            }
        internal string Password
            {
            get { return _passwordTextBox.Text;}
            }
        private void _passwordTextBox_TextChanged(object sender, EventArgs e)
            {
		    UpdateControlStates();
            }

        /// <summary>
        /// Example: with the password enabled and empty, OK is disabled and typing one character
        /// enables it; with the password disabled, OK stays enabled whatever the text.
        /// </summary>
        private void UpdateControlStates()
            {
            if (_passwordTextBox.Enabled)  
                this._okButton.Enabled = ((string.IsNullOrEmpty(_passwordTextBox.Text) == false));
            else
                this._okButton.Enabled = true;
            }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _lbDefaultGroup;
        private System.Windows.Forms.ComboBox _comboGroup;
        private System.Windows.Forms.TextBox _passwordTextBox;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.CheckBox _hidePassword;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
            {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserRemovalDialog));
            this._lbDefaultGroup = new System.Windows.Forms.Label();
            this._comboGroup = new System.Windows.Forms.ComboBox();
            this._passwordTextBox = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._hidePassword = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _lbDefaultGroup
            // 
			resources.ApplyResources(this._lbDefaultGroup, "_lbDefaultGroup");
			this._lbDefaultGroup.Name = "_lbDefaultGroup";
            // 
            // _comboGroup
            // 
			resources.ApplyResources(this._comboGroup, "_comboGroup");
			this._comboGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboGroup.FormattingEnabled = true;
			this._comboGroup.Name = "_comboGroup";
            // 
            // label2
            // 
			resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // _passwordTextBox
            // 
			resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
			this._passwordTextBox.Name = "_passwordTextBox";
            this._passwordTextBox.UseSystemPasswordChar = true;
            this._passwordTextBox.TextChanged += new System.EventHandler(this._passwordTextBox_TextChanged);
            // 
            // _okButton
            // 
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _hidePassword
            // 
			resources.ApplyResources(this._hidePassword, "_hidePassword");
			this._hidePassword.Name = "_hidePassword";
            this._hidePassword.UseVisualStyleBackColor = true;
            this._hidePassword.CheckedChanged += new System.EventHandler(this._hidePassword_CheckedChanged);
            // 
            // UserRemovalDialog
            // 
            this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._hidePassword);
            this.Controls.Add(this._lbDefaultGroup);
            this.Controls.Add(this._comboGroup);
            this.Controls.Add(label2);
            this.Controls.Add(this._passwordTextBox);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
			this.Name = "UserRemovalDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
            }
        #endregion
        }
    }
