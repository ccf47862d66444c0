/*
 * Collects a new master password entered twice. The OK handler checks that it is non-empty and
 * that both entries match; on failure it shows an error and keeps the dialog open, otherwise it
 * publishes the text through MasterPassword.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.UserManagementUI
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_logon_via_user_account.htm")]
	public class PasswordManagerSetupDialog : Form
	{
		private System.ComponentModel.IContainer components = null;
		private TextBox _masterPasswordTextBox;
		private TextBox _confirmMasterPasswordTextBox;
		private Button _cancelButton;
		private Button _okButton;

		public string MasterPassword { get; private set; }

		public PasswordManagerSetupDialog()
		{
			InitializeComponent();
        }

		private void OnOkButtonClick(object sender, EventArgs e)
		{
			// Reset first so MasterPassword stays null unless this attempt passes both checks.
			this.MasterPassword = null;

			if (_masterPasswordTextBox.Text.Length == 0)
			{
				APEnvironment.Engine.MessageService.Error(Strings.PasswordMgr_MasterPasswordRequired);
				// None overrides the button's preset OK result, which keeps the form open after
				// the error.
				this.DialogResult = DialogResult.None;
			}
			else if (_masterPasswordTextBox.Text != _confirmMasterPasswordTextBox.Text)
			{
				APEnvironment.Engine.MessageService.Error(Strings.PasswordMismatch);
				this.DialogResult = DialogResult.None;
			}
			else
			{
				// Set only on success; callers read it after ShowDialog returns OK.
				this.MasterPassword = _masterPasswordTextBox.Text;
				this.DialogResult = DialogResult.OK;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordManagerSetupDialog));
			_masterPasswordTextBox = new TextBox();
			_confirmMasterPasswordTextBox = new TextBox();
			_cancelButton = new Button();
			_okButton = new Button();
			var label1 = new Label();
			var label2 = new Label();
			var label3 = new Label();
			var label4 = new Label();
			SuspendLayout();
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			resources.ApplyResources(label3, "label3");
			label3.Name = "label3";
			resources.ApplyResources(label4, "label4");
			label4.Name = "label4";
			resources.ApplyResources(_masterPasswordTextBox, "_masterPasswordTextBox");
			_masterPasswordTextBox.Name = "_masterPasswordTextBox";
			resources.ApplyResources(_confirmMasterPasswordTextBox, "_confirmMasterPasswordTextBox");
			_confirmMasterPasswordTextBox.Name = "_confirmMasterPasswordTextBox";
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			_okButton.Click += new EventHandler(OnOkButtonClick);
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(label4);
			Controls.Add(_confirmMasterPasswordTextBox);
			Controls.Add(label3);
			Controls.Add(_masterPasswordTextBox);
			Controls.Add(label2);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PasswordManagerSetupDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
