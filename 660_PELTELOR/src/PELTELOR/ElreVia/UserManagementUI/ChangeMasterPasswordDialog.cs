/*
 * Modal form that asks for the current master password, a new one and a confirmation of the new
 * one, and passes them to the password manager. InitializeComponent gives the OK button
 * DialogResult.OK, so clicking OK would close the form. OnOkButtonClick runs on that click and
 * sets DialogResult back to None whenever a check fails, which keeps the form open behind the
 * error message. The checks run in a fixed order: the old password must be accepted, the new one
 * must not be empty, and the confirmation must match. ChangeMasterPassword is called only when all
 * three pass.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.UserManagement;

namespace PELTELOR.ElreVia.UserManagementUI
{
    /// <summary>
    /// Dialog for entering a new master password
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_struct_project_protection_storage.htm")]
    public class ChangeMasterPasswordDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox _oldMasterPasswordTextBox;
        private System.Windows.Forms.TextBox _newMasterPasswordTextBox;
        private System.Windows.Forms.TextBox _confirmNewMasterPasswordTextBox;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;

        /// <summary>
        /// Ctor.
        /// </summary>
        public ChangeMasterPasswordDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each failed check shows one error and returns at once, so the user sees only the first
        /// problem. For example, a wrong old password is reported even if the two new entries also
        /// differ.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            if (APEnvironment.PasswordMgrOrNull == null)
            {
                return; // this error situation must not be tested, because we are already in a modal message loop so that a message box would end the dialog
            }

            if (!APEnvironment.PasswordMgrOrNull.CheckMasterPassword(_oldMasterPasswordTextBox.Text))
            {
                APEnvironment.Engine.MessageService.Error(Strings.OldPasswordMismatch);
                DialogResult = DialogResult.None;
                return;
            }

            // An empty new password is refused here. Any other length is left to the password
            // manager.
            if (_newMasterPasswordTextBox.Text.Length == 0)
            {
                APEnvironment.Engine.MessageService.Error(Strings.PasswordMgr_MasterPasswordRequired);
                DialogResult = DialogResult.None;
                return;
            }

            if (_newMasterPasswordTextBox.Text != _confirmNewMasterPasswordTextBox.Text)
            {
                APEnvironment.Engine.MessageService.Error(Strings.PasswordMismatch);
                DialogResult = DialogResult.None;
                return;
            }

            // The old password is passed again with the new one, even though CheckMasterPassword
            // has already accepted it. DialogResult becomes OK only after this call returns
            // without throwing.
            APEnvironment.PasswordMgrOrNull.ChangeMasterPassword(_oldMasterPasswordTextBox.Text, _newMasterPasswordTextBox.Text);
            DialogResult = DialogResult.OK;
        }

#region Dispose / InitializeComponent

        /// <summary>
        /// Disposes this instance
        /// </summary>
        /// <param name="disposing">
        /// Specifies whether called from <see cref="Dispose"/> or from destructor
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeMasterPasswordDialog));
            this._oldMasterPasswordTextBox = new System.Windows.Forms.TextBox();
            this._newMasterPasswordTextBox = new System.Windows.Forms.TextBox();
            this._confirmNewMasterPasswordTextBox = new System.Windows.Forms.TextBox();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Label label1;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label3;
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // _oldMasterPasswordTextBox
            //
            resources.ApplyResources(this._oldMasterPasswordTextBox, "_oldMasterPasswordTextBox");
            this._oldMasterPasswordTextBox.Name = "_oldMasterPasswordTextBox";
            //
            // _newMasterPasswordTextBox
            //
            resources.ApplyResources(this._newMasterPasswordTextBox, "_newMasterPasswordTextBox");
            this._newMasterPasswordTextBox.Name = "_newMasterPasswordTextBox";
            //
            // _confirmNewMasterPasswordTextBox
            //
            resources.ApplyResources(this._confirmNewMasterPasswordTextBox, "_confirmNewMasterPasswordTextBox");
            this._confirmNewMasterPasswordTextBox.Name = "_confirmNewMasterPasswordTextBox";
            //
            // label1
            //
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            //
            // label2
            //
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            //
            // label3
            //
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            //
            // _okButton
            //
            this._okButton.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += OnOkButtonClick;
            //
            // _cancelButton
            //
            this._cancelButton.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            //
            // ChangeMasterPasswordDialog
            //
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(label3);
            this.Controls.Add(label2);
            this.Controls.Add(label1);
            this.Controls.Add(this._confirmNewMasterPasswordTextBox);
            this.Controls.Add(this._newMasterPasswordTextBox);
            this.Controls.Add(this._oldMasterPasswordTextBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChangeMasterPasswordDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

#endregion
    }
}
