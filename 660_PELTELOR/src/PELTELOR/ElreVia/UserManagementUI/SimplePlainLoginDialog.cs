/*
 * Implements a fixed-size Windows Forms logon dialog that asks only for user name and password,
 * with no project choice. The password manager subject is taken from the primary project at the
 * moment it is read. OnLoad sets the OK button state, then creates the password manager UI helper
 * and gives it this form as its IPasswordManagerUIHost. The host members expose the name,
 * password, subject and password manager button.
 */
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.UserManagementUIWin;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>A simple login dialog</summary>
	[AssociatedOnlineHelpTopicAttribute(@"elrevia.chm::/_fenvavel_logon_via_user_account.htm")]
	public class SimplePlainLoginDialog : Form, IPasswordManagerUIHost
	{
		/// <summary>
		/// Null until OnLoad runs; each load creates a new helper.
		/// </summary>
		IPasswordManagerUIHelper _passwordManagerUIHelper;
		IContainer components;
		PictureBox _pictureBox;
		Label _explanationLabel;
		Button _okButton;
		Button _cancelButton;
		TextBox _passwordTextBox;
		TextBox _userNameTextBox;
		Label _passwordLabel;
		Label _userNameLabel;
		Button _passwordManagerButton;

		/// <summary>Construct a new <c>SimplePlainLoginDialog</c> instance</summary>
		public SimplePlainLoginDialog()
		{
			InitializeComponent();
		}

		#region UI systematics

		/// <summary>Init the dialog</summary>
		/// <param name="e">The event data</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Runs before the helper is attached, so OK starts disabled when the name box is empty
			// or blank.
			UpdateControlStates();
			_passwordManagerUIHelper = APEnvironment.CreatePasswordManagerUIHelper();
			_passwordManagerUIHelper.InitHost(this);
		}

		#endregion

		#region UI helpers

		/// <summary>
		/// Only the trimmed user name decides the OK state; entering just a password leaves OK
		/// disabled.
		/// </summary>
		void UpdateControlStates()
		{
			_okButton.Enabled = _userNameTextBox.Text.Trim().Length > 0;
		}

		#endregion

		#region UI events

		void OnUserNameTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		void OnPasswordTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		#endregion

		#region IPasswordManagerUIHost Members
	
		/// <summary>Returns the dialog for this IPasswordManagerUIHost instance</summary>
		public Form Dialog
		{
			get { return this; }
		}

		/// <summary>Returns the button that opens the password manage</summary>
		public Button PasswordManagerButton
		{
			get { return _passwordManagerButton; }
		}

		/// <summary>Username to fill into dialog or read from dialog.</summary>
		public string UserName
		{
			get
			{
				// Blanks around the name are removed, e.g. " bob " yields "bob".
				return _userNameTextBox.Text.Trim();
			}
			set
			{
				_userNameTextBox.Text = value;
			}
		}

		/// <summary>Password to fill into dialog or read from dialog.</summary>
		public string Password
		{
			get
			{
				// Unlike the user name, the password is passed on exactly as entered.
				return _passwordTextBox.Text;
			}
			set
			{
				_passwordTextBox.Text = value;
			}
		}

		/// <summary>Get the subject for the currently selected project or null if no project has been selected.</summary>
		public string Subject
		{
			get
			{
				// Depends on no selection and follows whichever project is primary each time the
				// property is read.
				return Common.GetPasswordManagerSubjectForProject(APEnvironment.Engine.Projects.PrimaryProject);
			}
		}

		#endregion

		/// <summary>Clean up any resources being used.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only when disposing is true and it exists; the base call then
			// releases the form and its child controls.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SimplePlainLoginDialog));
			_pictureBox = new PictureBox();
			_explanationLabel = new Label();
			_okButton = new Button();
			_cancelButton = new Button();
			_passwordTextBox = new TextBox();
			_userNameTextBox = new TextBox();
			_passwordLabel = new Label();
			_userNameLabel = new Label();
			_passwordManagerButton = new Button();
			((ISupportInitialize)_pictureBox).BeginInit();
			SuspendLayout();
			// 
			// _pictureBox
			// 
			resources.ApplyResources(_pictureBox, "_pictureBox");
			_pictureBox.Name = "_pictureBox";
			_pictureBox.TabStop = false;
			// 
			// _explanationLabel
			// 
			resources.ApplyResources(_explanationLabel, "_explanationLabel");
			_explanationLabel.Name = "_explanationLabel";
			// 
			// _okButton
			// 
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			// 
			// _cancelButton
			// 
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(_passwordTextBox, "_passwordTextBox");
			_passwordTextBox.Name = "_passwordTextBox";
			_passwordTextBox.TextChanged += new EventHandler(OnPasswordTextBoxTextChanged);
			// 
			// _userNameTextBox
			// 
			resources.ApplyResources(_userNameTextBox, "_userNameTextBox");
			_userNameTextBox.Name = "_userNameTextBox";
			_userNameTextBox.TextChanged += new EventHandler(OnUserNameTextBoxTextChanged);
			// 
			// _passwordLabel
			// 
			resources.ApplyResources(_passwordLabel, "_passwordLabel");
			_passwordLabel.Name = "_passwordLabel";
			// 
			// _userNameLabel
			// 
			resources.ApplyResources(_userNameLabel, "_userNameLabel");
			_userNameLabel.Name = "_userNameLabel";
			// 
			// _passwordManagerButton
			// 
			resources.ApplyResources(_passwordManagerButton, "_passwordManagerButton");
			_passwordManagerButton.Name = "_passwordManagerButton";
			_passwordManagerButton.UseVisualStyleBackColor = true;
			// 
			// SimplePlainLoginDialog
			// 
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = _cancelButton;
			Controls.Add(_passwordManagerButton);
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(_passwordTextBox);
			Controls.Add(_userNameTextBox);
			Controls.Add(_passwordLabel);
			Controls.Add(_userNameLabel);
			Controls.Add(_explanationLabel);
			Controls.Add(_pictureBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "SimplePlainLoginDialog";
			ShowIcon = false;
			ShowInTaskbar = false;
			((ISupportInitialize)_pictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
