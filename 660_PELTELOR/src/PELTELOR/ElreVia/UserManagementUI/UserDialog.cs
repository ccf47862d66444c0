/*
 * Shows a form for adding a new user or editing an existing one, then writes the entered values
 * through the project's user management services when OK is pressed. Initialize must be called
 * before the form is shown: a null user selects add mode, otherwise the fields are filled from
 * that user. In both modes the group list is built from the project's groups. OnOkButtonClick
 * validates the input, creates the user when needed, then applies properties, name, password and
 * group memberships, and any failure shows an error and keeps the form open for another try. All
 * three password boxes set one shared flag that decides whether the old password is checked and a
 * new one is stored.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>
	/// Dialog for adding/editing users.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/core_usermanagementui_overview_home.htm")]
	[AssociatedOnlineHelpTopic("core.UserManagementUI.Overview.chm::/home.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_struct_project_protection_storage.htm")]
	public class UserDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Fields

		/// <summary>
		/// Current project handle
		/// </summary>
		private int _nProjectHandle;

		/// <summary>
		/// Wrapped user
		/// </summary>
		private IUser _user;

		/// <summary>
		/// User created by an earlier OK attempt whose later steps did not complete
		/// </summary>
		private IUser _createdUser;

		/// <summary>
		/// Password changed indicator
		/// </summary>
		private bool _bPasswordChanged;

		#endregion
		private System.Windows.Forms.GroupBox _propertiesGroupBox;
		private System.Windows.Forms.Label _confirmPasswordLabel;
		private System.Windows.Forms.Label _passwordLabel;
		private System.Windows.Forms.Label _descriptionLabel;
		private System.Windows.Forms.Label _fullNameLabel;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _confirmPasswordTextBox;
		private System.Windows.Forms.TextBox _passwordTextBox;
		private System.Windows.Forms.TextBox _descriptionTextBox;
		private System.Windows.Forms.TextBox _fullNameTextBox;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.GroupBox _membershipsGroupBox;
		private System.Windows.Forms.CheckedListBox _groupsListBox;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.CheckBox _activeCheckBox;
		private System.Windows.Forms.Label _activeLabel;
		private System.Windows.Forms.Label _alsoMemberLabel;
		private System.Windows.Forms.Label _oldPasswordLabel;
		private System.Windows.Forms.TextBox _oldPasswordTextBox;

		/// <summary>
		/// Constructor
		/// </summary>
		public UserDialog()
		{
			// This only builds the controls; Initialize must be called afterwards to load the user
			// and the groups.
			InitializeComponent();
		}

		/// <summary>
		/// Initialize dialog.
		/// </summary>
		public void Initialize(int nProjectHandle, IUser user)
		{
			_nProjectHandle = nProjectHandle;
			
			_user = user;
			
			if(_user != null)
			{
				this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"EditUser");

				_nameTextBox.Text = _user.Name;
				_fullNameTextBox.Text = _user.FullName;
				_descriptionTextBox.Text = _user.Description;
				_oldPasswordTextBox.Text = string.Empty;
				_passwordTextBox.Text = string.Empty;
				_confirmPasswordTextBox.Text = string.Empty;
				_activeCheckBox.Checked = _user.Active;
				// The flag is reset after the password boxes are cleared, so a TextChanged event
				// raised by clearing them cannot leave it set.
				_bPasswordChanged = false;
				_oldPasswordLabel.Enabled = true;
				_oldPasswordTextBox.Enabled = true;
			}
			else
			{
				this.Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"AddUser");

				// A new user starts active, and the old-password box is disabled because there is
				// no stored password to check against.
				_activeCheckBox.Checked = true;
				_oldPasswordLabel.Enabled = false;
				_oldPasswordTextBox.Enabled = false;
			}

			IGroup[] groups = ((IUserManagement)APEnvironment.UserManagement).GetGroups(_nProjectHandle).GetAll();
			
			Debug.Assert(groups != null);

			// The label is cleared first so that it stays empty when no group reports
			// IsEveryoneGroup.
			_alsoMemberLabel.Text = string.Empty;

			foreach(IGroup group in groups)
			{
				// The everyone group gets no check box; its name only appears in the label text.
				if(group.IsEveryoneGroup)
				{
					_alsoMemberLabel.Text = string.Format((string)APEnvironment.Engine.ResourceManager.GetString(typeof(Strings),"AlsoMemberOfTheEveryoneGroup"),group.Name);

				}
				else
				{
					// In add mode every group starts unchecked; in edit mode a box is checked when
					// the user is already a member.
					bool bIsMember = (_user != null && group.IsMember(_user.Id));

					// OnOkButtonClick reads these items back by index and looks up each group
					// again by the displayed name.
					_groupsListBox.Items.Add(group.Name,bIsMember);
				}
			}
		}

		/// <summary>
		/// Get user.
		/// </summary>
		public IUser User
		{
			get
			{
				// In add mode this stays null until an OK attempt completes, and after that it
				// returns the newly created user.
				return _user;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserDialog));
			this._propertiesGroupBox = new System.Windows.Forms.GroupBox();
			this._activeLabel = new System.Windows.Forms.Label();
			this._activeCheckBox = new System.Windows.Forms.CheckBox();
			this._confirmPasswordLabel = new System.Windows.Forms.Label();
			this._passwordLabel = new System.Windows.Forms.Label();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._fullNameLabel = new System.Windows.Forms.Label();
			this._nameLabel = new System.Windows.Forms.Label();
			this._confirmPasswordTextBox = new System.Windows.Forms.TextBox();
			this._passwordTextBox = new System.Windows.Forms.TextBox();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._fullNameTextBox = new System.Windows.Forms.TextBox();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._membershipsGroupBox = new System.Windows.Forms.GroupBox();
			this._alsoMemberLabel = new System.Windows.Forms.Label();
			this._groupsListBox = new System.Windows.Forms.CheckedListBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._oldPasswordLabel = new System.Windows.Forms.Label();
			this._oldPasswordTextBox = new System.Windows.Forms.TextBox();
			this._propertiesGroupBox.SuspendLayout();
			this._membershipsGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _propertiesGroupBox
			// 
			this._propertiesGroupBox.Controls.Add(this._oldPasswordLabel);
			this._propertiesGroupBox.Controls.Add(this._oldPasswordTextBox);
			this._propertiesGroupBox.Controls.Add(this._activeLabel);
			this._propertiesGroupBox.Controls.Add(this._activeCheckBox);
			this._propertiesGroupBox.Controls.Add(this._confirmPasswordLabel);
			this._propertiesGroupBox.Controls.Add(this._passwordLabel);
			this._propertiesGroupBox.Controls.Add(this._descriptionLabel);
			this._propertiesGroupBox.Controls.Add(this._fullNameLabel);
			this._propertiesGroupBox.Controls.Add(this._nameLabel);
			this._propertiesGroupBox.Controls.Add(this._confirmPasswordTextBox);
			this._propertiesGroupBox.Controls.Add(this._passwordTextBox);
			this._propertiesGroupBox.Controls.Add(this._descriptionTextBox);
			this._propertiesGroupBox.Controls.Add(this._fullNameTextBox);
			this._propertiesGroupBox.Controls.Add(this._nameTextBox);
			resources.ApplyResources(this._propertiesGroupBox, "_propertiesGroupBox");
			this._propertiesGroupBox.Name = "_propertiesGroupBox";
			this._propertiesGroupBox.TabStop = false;
			// 
			// _activeLabel
			// 
			resources.ApplyResources(this._activeLabel, "_activeLabel");
			this._activeLabel.Name = "_activeLabel";
			// 
			// _activeCheckBox
			// 
			resources.ApplyResources(this._activeCheckBox, "_activeCheckBox");
			this._activeCheckBox.Name = "_activeCheckBox";
			// 
			// _confirmPasswordLabel
			// 
			resources.ApplyResources(this._confirmPasswordLabel, "_confirmPasswordLabel");
			this._confirmPasswordLabel.Name = "_confirmPasswordLabel";
			// 
			// _passwordLabel
			// 
			resources.ApplyResources(this._passwordLabel, "_passwordLabel");
			this._passwordLabel.Name = "_passwordLabel";
			// 
			// _descriptionLabel
			// 
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _fullNameLabel
			// 
			resources.ApplyResources(this._fullNameLabel, "_fullNameLabel");
			this._fullNameLabel.Name = "_fullNameLabel";
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _confirmPasswordTextBox
			// 
			resources.ApplyResources(this._confirmPasswordTextBox, "_confirmPasswordTextBox");
			this._confirmPasswordTextBox.Name = "_confirmPasswordTextBox";
			this._confirmPasswordTextBox.TextChanged += new System.EventHandler(this.OnConfirmPasswordTextBoxTextChanged);
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(this._passwordTextBox, "_passwordTextBox");
			this._passwordTextBox.Name = "_passwordTextBox";
			this._passwordTextBox.TextChanged += new System.EventHandler(this.OnPasswordTextBoxTextChanged);
			// 
			// _descriptionTextBox
			// 
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.Name = "_descriptionTextBox";
			// 
			// _fullNameTextBox
			// 
			resources.ApplyResources(this._fullNameTextBox, "_fullNameTextBox");
			this._fullNameTextBox.Name = "_fullNameTextBox";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// _membershipsGroupBox
			// 
			this._membershipsGroupBox.Controls.Add(this._alsoMemberLabel);
			this._membershipsGroupBox.Controls.Add(this._groupsListBox);
			resources.ApplyResources(this._membershipsGroupBox, "_membershipsGroupBox");
			this._membershipsGroupBox.Name = "_membershipsGroupBox";
			this._membershipsGroupBox.TabStop = false;
			// 
			// _alsoMemberLabel
			// 
			resources.ApplyResources(this._alsoMemberLabel, "_alsoMemberLabel");
			this._alsoMemberLabel.Name = "_alsoMemberLabel";
			// 
			// _groupsListBox
			// 
			resources.ApplyResources(this._groupsListBox, "_groupsListBox");
			this._groupsListBox.Name = "_groupsListBox";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(this.OnOkButtonClick);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.Name = "_cancelButton";
			// 
			// _oldPasswordLabel
			// 
			resources.ApplyResources(this._oldPasswordLabel, "_oldPasswordLabel");
			this._oldPasswordLabel.Name = "_oldPasswordLabel";
			// 
			// _oldPasswordTextBox
			// 
			resources.ApplyResources(this._oldPasswordTextBox, "_oldPasswordTextBox");
			this._oldPasswordTextBox.Name = "_oldPasswordTextBox";
			this._oldPasswordTextBox.TextChanged += new System.EventHandler(this.OnOldPasswordTextBoxTextChanged);
			// 
			// UserDialog
			// 
			this.AcceptButton = this._okButton;
			resources.ApplyResources(this, "$this");
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._membershipsGroupBox);
			this.Controls.Add(this._propertiesGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserDialog";
			this.ShowInTaskbar = false;
			this._propertiesGroupBox.ResumeLayout(false);
			this._propertiesGroupBox.PerformLayout();
			this._membershipsGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Perform user renaming on project and clientside.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Fix is for a patch, splitting the method is too risky")]
		private void OnOkButtonClick(object sender, System.EventArgs e)
		{
			//at once, if given login name is empty the dialog cannot apply changes. 
			if (_nameTextBox.Text.Trim().Length == 0)
			{
				APEnvironment.Engine.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoginNameRequired"));
				_nameTextBox.SelectAll();
				_nameTextBox.Focus();
				// The OK button gives the form the OK result before Click runs; setting None here
				// overrides it so the form stays open.
				DialogResult = DialogResult.None;
				return;
			}

			// The raw texts are compared without trimming, so two empty boxes pass, but "abc" and
			// "abc " do not.
			if (_passwordTextBox.Text != _confirmPasswordTextBox.Text)
			{
				APEnvironment.Engine.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "PasswordMismatch"));
				_confirmPasswordTextBox.SelectAll();
				_confirmPasswordTextBox.Focus();
				DialogResult = DialogResult.None;
				return;
			}

			// The old password is checked only in edit mode and only after a password box was
			// edited. A wrong password either returns false or raises
			// UserOrPasswordIsWrongException, and both paths keep the form open.
			try
			{
                //only if user already exists, if not a new user will be created
                //therefore no old password is needed
				if (_user != null && _bPasswordChanged && 
					!((IUserManagement)APEnvironment.UserManagement).GetAuthentication(_nProjectHandle).CheckPassword(_user.Id,_oldPasswordTextBox.Text))
				{
					APEnvironment.Engine.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "OldPasswordMismatch"));
					_oldPasswordTextBox.SelectAll();
					_oldPasswordTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
			}
            catch (UserOrPasswordIsWrongException ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);

				_oldPasswordTextBox.SelectAll();
				_oldPasswordTextBox.Focus();
				DialogResult = DialogResult.None;
				return;
			}
			catch (UserNotActiveException ble)
			{
				APEnvironment.Engine.MessageService.Error(ble.Message);

				_oldPasswordTextBox.SelectAll();
				_oldPasswordTextBox.Focus();
				// Unlike the other failures, Cancel lets the click finish by closing the form with
				// a Cancel result.
				DialogResult = DialogResult.Cancel;
				return;
			}
            //Although this test is executed in the method 'OnUserDialog' in 'UserManagementCommands'
            //it is necessary to repeat it here. The reason is that 
            //during the authentification of the user by 'CheckPassword' (see above) it may happen that
            //the administrator disables someone while the 'UserDialog' is still open.
            //The user considers himself to be authentical, thinks that in the next moment the dialog will close and 
            //assumes that his changes will be lost.
            //Instead an exception creates the 'disabled' message and cancels the dialog.

			// First create the wrapped user if it doesn't exist yet.
			IUser user = _user != null ? _user : _createdUser;
			// The user is null only in add mode when no earlier attempt has created one. Reusing
			// _createdUser means a retry after a failed later step does not create a second user.
			if(user == null)
			{
				try
				{
					// The name is trimmed before use, so "  bob " creates "bob". If creation
					// fails, focus returns to the name box.
					user =((IUserManagement)APEnvironment.UserManagement).GetUsers(_nProjectHandle).Create(_nameTextBox.Text.Trim());
					_createdUser = user;
				}
				catch(Exception exc)
				{
					APEnvironment.Engine.MessageService.Error(exc.Message);

					_nameTextBox.SelectAll();
					_nameTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
			}
			Debug.Assert(user != null);

			// Update clientside cache.
			try
			{
				// When the object supports IUser2, all three properties are applied in one call;
				// otherwise each one is set separately.
				if(user is IUser2)
				{
					((IUser2)user).BulkChangeProperties(_fullNameTextBox.Text,_descriptionTextBox.Text,_activeCheckBox.Checked);
				}
				else
				{
					user.FullName = _fullNameTextBox.Text;
					user.Description = _descriptionTextBox.Text;
					user.Active = _activeCheckBox.Checked;
				}

				((IUserManagement)APEnvironment.UserManagement).GetUsers(_nProjectHandle).Rename(user.Id,_nameTextBox.Text.Trim());

				// In add mode, if no password box was touched, no password is set for the new
				// user.
				if(_bPasswordChanged)
				{
					((IUserManagement)APEnvironment.UserManagement).GetAuthentication(_nProjectHandle).SetPassword(user.Id,_passwordTextBox.Text);
				}

				// Index n links each item to its checked state. Membership changes only where the
				// two differ: a checked group that the user is not in gets AddMember, and an
				// unchecked group that the user is in gets RemoveMember.
				for(int n = 0;n < _groupsListBox.Items.Count;n++)
				{
					string strGroupName = (string)_groupsListBox.Items[n];
					IGroup group = ((IUserManagement)APEnvironment.UserManagement).GetGroups(_nProjectHandle)[strGroupName];
					Debug.Assert(group != null);

					if(_groupsListBox.GetItemChecked(n) && !group.IsMember(user.Id))
					{
						group.AddMember(user.Id);
					}
					else if(!_groupsListBox.GetItemChecked(n) && group.IsMember(user.Id))
					{
						group.RemoveMember(user.Id);
					}
				}
			}
			catch(Exception exp)
			{
				APEnvironment.Engine.MessageService.Error(exp.Message);

				_nameTextBox.SelectAll();
				_nameTextBox.Focus();
				// Steps already applied are not undone here, and _createdUser stays set, so the
				// next OK continues with the same user.
				DialogResult = DialogResult.None;
				return;
			}

			// This is reached only after every step succeeded, so User returns the edited or
			// created user.
			_user = user;
		}

		/// <summary>
		/// Set password changed indicator.
		/// </summary>
		private void OnPasswordTextBoxTextChanged(object sender, System.EventArgs e)
		{
			// Any edit, including clearing the box, marks the password as changed. Only Initialize
			// resets the flag.
			_bPasswordChanged = true;
		}

		/// <summary>
		/// Set password changed indicator.
		/// </summary>
		private void OnConfirmPasswordTextBoxTextChanged(object sender, System.EventArgs e)
		{
			_bPasswordChanged = true;
		}

		/// <summary>
		/// Set password changed indicator.
		/// </summary>
		private void OnOldPasswordTextBoxTextChanged(object sender, System.EventArgs e)
		{
			// Typing in the old-password box alone also counts as a password change.
			_bPasswordChanged = true;		
		}

	}
}
