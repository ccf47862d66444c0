/*
 * Asks for the password manager's master password. OK is enabled only while a password manager
 * exists and accepts the typed text, rechecked on load and on every text change, so a caller that
 * gets OK can use MasterPassword directly. The forgot button offers to clear the whole store and,
 * after a Yes, closes the dialog as Cancel.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.UserManagementUI
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_struct_project_protection_storage.htm")]
	public class PasswordManagerLoginDialog : Form
	{
		private System.ComponentModel.IContainer components = null;
		private TextBox _textBox;
		private Button _okButton;
		private Button _cancelButton;
		private Button _forgotThePasswordButton;

		public PasswordManagerLoginDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Read by the caller after ShowDialog returns; it is the raw text box content.
		/// </summary>
		public string MasterPassword { get { return _textBox.Text; } }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs after base.OnLoad so OK starts in the right state before the user types.
			UpdateControlStates();
		}

		private void UpdateControlStates()
		{
			_okButton.Enabled = APEnvironment.PasswordMgrOrNull != null && APEnvironment.PasswordMgrOrNull.CheckMasterPassword(_textBox.Text);
		}

		private void OnTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void OnForgotThePasswordButtonClick(object sender, EventArgs e)
		{
			if (APEnvironment.PasswordMgrOrNull != null)
			{
				// Defaults to No, so clearing needs an explicit Yes.
				var choice = APEnvironment.Engine.MessageService.Prompt(Strings.PromptClearPasswordManager, PromptChoice.YesNo, PromptResult.No);
				if (choice == PromptResult.Yes)
				{
					APEnvironment.PasswordMgrOrNull.Clear();
					// Closes as Cancel, so callers do not treat the cleared store as a successful
					// login.
					DialogResult = DialogResult.Cancel;
					Close();
				}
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
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordManagerLoginDialog));
			_textBox = new TextBox();
			_okButton = new Button();
			_cancelButton = new Button();
			_forgotThePasswordButton = new Button();
			var label1 = new Label();
			var label2 = new Label();
			SuspendLayout();
			resources.ApplyResources(label1, "label1");
			label1.Name = "label1";
			resources.ApplyResources(label2, "label2");
			label2.Name = "label2";
			resources.ApplyResources(_textBox, "_textBox");
			_textBox.Name = "_textBox";
			_textBox.TextChanged += new EventHandler(OnTextBoxTextChanged);
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			_okButton.UseVisualStyleBackColor = true;
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			_cancelButton.UseVisualStyleBackColor = true;
			resources.ApplyResources(_forgotThePasswordButton, "_forgotThePasswordButton");
			_forgotThePasswordButton.Name = "_forgotThePasswordButton";
			_forgotThePasswordButton.UseVisualStyleBackColor = true;
			_forgotThePasswordButton.Click += new EventHandler(OnForgotThePasswordButtonClick);
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_forgotThePasswordButton);
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(label2);
			Controls.Add(_textBox);
			Controls.Add(label1);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PasswordManagerLoginDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
