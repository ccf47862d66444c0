/*
 * Dialog for adding a project group or editing one, with its name, description and a checked list
 * of member groups and users. Initialize must run before the dialog is shown: a null group means
 * add mode, otherwise the fields and check marks come from the group. On OK the handler checks the
 * name, creates the group if needed, renames it, sets the description and then syncs membership
 * item by item. Any failure shows the error and sets DialogResult to None, which keeps the modal
 * dialog open. Group returns the group afterwards.
 */
#region Using directives

using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.UserManagementUIWin;

#endregion

namespace PELTELOR.ElreVia.UserManagementUI
{
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_struct_project_protection_storage.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/core_usermanagementui_overview_home.htm")]
	[AssociatedOnlineHelpTopic("core.UserManagementUI.Overview.chm::/home.htm")]
	public class GroupDialog : Form
	{
		#region Fields (private)

		/// <summary>
		/// Handle that selects the project whose user and group collections are read and changed.
		/// </summary>
		private int _nProjectHandle;
		private IGroup _group;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.GroupBox _propertiesGroupBox;
		private System.Windows.Forms.Label _descriptionLabel;
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _descriptionTextBox;
		private System.Windows.Forms.TextBox _nameTextBox;
		private System.Windows.Forms.GroupBox _membersGroupBox;
		private System.Windows.Forms.CheckedListBox _membersListBox;
		private System.ComponentModel.Container components;

		#endregion


		#region Constructors (public)

		public GroupDialog()
		{
			InitializeComponent();
		}


		#endregion



		#region Methods (public)

		/// <summary>
		/// Appends to the member list without clearing it, so it should be called once per dialog
		/// instance.
		/// </summary>
		public void Initialize(int nProjectHandle, IGroup group)
		{
			_nProjectHandle = nProjectHandle;
			_group = group;

			if (_group != null)
			{
				Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "EditGroup");
				_nameTextBox.Text = _group.Name;
				_descriptionTextBox.Text = _group.Description;
			}
			else
			{
				Text = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "AddGroup");
			}

            IUser[] users = APEnvironment.UserManagement.GetUsers(_nProjectHandle).GetAll();
            IGroup[] groups = APEnvironment.UserManagement.GetGroups(_nProjectHandle).GetAll();

			Debug.Assert(users != null);
			Debug.Assert(groups != null);

			// Groups come first, then users, all in one list. Each item keeps the member's Id for
			// the sync in OnOkButtonClick.
			foreach (IGroup iGroup in groups)
			{
				// The Everyone group is never offered as a member.
				if (!iGroup.IsEveryoneGroup)
				{
					string stText = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "GroupMember"), iGroup.Name);
					// In add mode there is no group yet, so every item starts unchecked.
					bool bIsMember = (_group != null) && (_group.IsMember (iGroup.Id));
					_membersListBox.Items.Add(new MemberListBoxItem(iGroup.Id, stText), bIsMember);
				}
			}

			foreach (IUser iUser in users) 
			{
				string stText = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "UserMember"), iUser.Name);
				bool bIsMember = (_group != null) && (_group.IsMember (iUser.Id));
				_membersListBox.Items.Add (new MemberListBoxItem (iUser.Id, stText), bIsMember);
			}
		}

		/// <summary>
		/// After a successful OK this holds the created or edited group; in add mode it stays null
		/// until creation and sync succeed.
		/// </summary>
		public IGroup Group
		{
			get { return _group; }
		}

		#endregion


		#region Methods (protected)

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion


		#region Methods (private, UI event handling)

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupDialog));
			this._okButton = new System.Windows.Forms.Button();
			this._membersGroupBox = new System.Windows.Forms.GroupBox();
			this._membersListBox = new System.Windows.Forms.CheckedListBox();
			this._cancelButton = new System.Windows.Forms.Button();
			this._propertiesGroupBox = new System.Windows.Forms.GroupBox();
			this._descriptionLabel = new System.Windows.Forms.Label();
			this._nameLabel = new System.Windows.Forms.Label();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this._membersGroupBox.SuspendLayout();
			this._propertiesGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			this._okButton.AccessibleDescription = null;
			this._okButton.AccessibleName = null;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.BackgroundImage = null;
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.Font = null;
			this._okButton.Name = "_okButton";
			this._okButton.Click += new System.EventHandler(OnOkButtonClick);
			// 
			// _membersGroupBox
			// 
			this._membersGroupBox.AccessibleDescription = null;
			this._membersGroupBox.AccessibleName = null;
			resources.ApplyResources(this._membersGroupBox, "_membersGroupBox");
			this._membersGroupBox.BackgroundImage = null;
			this._membersGroupBox.Controls.Add(this._membersListBox);
			this._membersGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._membersGroupBox.Font = null;
			this._membersGroupBox.Name = "_membersGroupBox";
			this._membersGroupBox.TabStop = false;
			// 
			// _membersListBox
			// 
			this._membersListBox.AccessibleDescription = null;
			this._membersListBox.AccessibleName = null;
			resources.ApplyResources(this._membersListBox, "_membersListBox");
			this._membersListBox.BackgroundImage = null;
			this._membersListBox.Font = null;
			this._membersListBox.Name = "_membersListBox";
			// 
			// _cancelButton
			// 
			this._cancelButton.AccessibleDescription = null;
			this._cancelButton.AccessibleName = null;
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.BackgroundImage = null;
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Font = null;
			this._cancelButton.Name = "_cancelButton";
			// 
			// _propertiesGroupBox
			// 
			this._propertiesGroupBox.AccessibleDescription = null;
			this._propertiesGroupBox.AccessibleName = null;
			resources.ApplyResources(this._propertiesGroupBox, "_propertiesGroupBox");
			this._propertiesGroupBox.BackgroundImage = null;
			this._propertiesGroupBox.Controls.Add(this._descriptionLabel);
			this._propertiesGroupBox.Controls.Add(this._nameLabel);
			this._propertiesGroupBox.Controls.Add(this._descriptionTextBox);
			this._propertiesGroupBox.Controls.Add(this._nameTextBox);
			this._propertiesGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this._propertiesGroupBox.Font = null;
			this._propertiesGroupBox.Name = "_propertiesGroupBox";
			this._propertiesGroupBox.TabStop = false;
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AccessibleDescription = null;
			this._descriptionLabel.AccessibleName = null;
			resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
			this._descriptionLabel.Font = null;
			this._descriptionLabel.Name = "_descriptionLabel";
			// 
			// _nameLabel
			// 
			this._nameLabel.AccessibleDescription = null;
			this._nameLabel.AccessibleName = null;
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Font = null;
			this._nameLabel.Name = "_nameLabel";
			// 
			// _descriptionTextBox
			// 
			this._descriptionTextBox.AccessibleDescription = null;
			this._descriptionTextBox.AccessibleName = null;
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.BackgroundImage = null;
			this._descriptionTextBox.Font = null;
			this._descriptionTextBox.Name = "_descriptionTextBox";
			// 
			// _nameTextBox
			// 
			this._nameTextBox.AccessibleDescription = null;
			this._nameTextBox.AccessibleName = null;
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.BackgroundImage = null;
			this._nameTextBox.Font = null;
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// GroupDialog
			// 
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._membersGroupBox);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._propertiesGroupBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GroupDialog";
			this.ShowInTaskbar = false;
			this._membersGroupBox.ResumeLayout(false);
			this._propertiesGroupBox.ResumeLayout(false);
			this._propertiesGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		private void OnOkButtonClick(object sender, EventArgs e)
		{	

			// A name of only spaces counts as empty because it is trimmed first.
			if (_nameTextBox.Text.Trim().Length == 0)
			{
				APEnvironment.Engine.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "NameRequired"));
				_nameTextBox.SelectAll();
				_nameTextBox.Focus();

				// The OK button has DialogResult OK, which would close the form; None cancels that
				// and keeps the dialog open.
				DialogResult = DialogResult.None;
				return;
			}

			IGroup group = _group;
			if (group == null)
			{
				try
				{
					Cursor = Cursors.WaitCursor;
					// The wait cursor is set before the create call, and the finally block
					// restores the default cursor on both success and failure.
					group = APEnvironment.UserManagement.GetGroups(_nProjectHandle).Create(_nameTextBox.Text.Trim());
				}
				catch (Exception ex)
				{
					APEnvironment.Engine.MessageService.Error(ex.Message);
					_nameTextBox.SelectAll();
					_nameTextBox.Focus();
					DialogResult = DialogResult.None;
					return;
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}

			Debug.Assert(group != null);

			try
			{
				// Rename runs even for a group created just now under the same trimmed name, so
				// one path serves both add and edit.
				APEnvironment.UserManagement.GetGroups(_nProjectHandle).Rename(group.Id, _nameTextBox.Text.Trim());
				group.Description = _descriptionTextBox.Text;

				// Adjust changed members
				for (int i = 0; i < _membersListBox.Items.Count; i++)
				{
					// The cast holds because Initialize adds only MemberListBoxItem objects to the
					// list.
					Guid id = ((MemberListBoxItem) _membersListBox.Items[i]).UserOrGroupId;

					// Only differences are applied: a checked item that is already a member, or an
					// unchecked one that is not, causes no call.
					if (_membersListBox.GetItemChecked(i) && (!group.IsMember(id)))
					{
						group.AddMember(id);
					}
					else if ((!_membersListBox.GetItemChecked(i)) && (group.IsMember(id)))
					{
						group.RemoveMember(id);
					}
				}
					
			}
			catch (Exception ex)
			{
				APEnvironment.Engine.MessageService.Error(ex.Message);
				_nameTextBox.SelectAll();
				_nameTextBox.Focus();
				DialogResult = DialogResult.None;
				return;
			}

			// Stored only when every step succeeded, because each failure path above returns
			// early.
			_group = group;

		}

		#endregion


	}


	/// <summary>
	/// List entry that pairs a user or group Id with its display text.
	/// </summary>
	class MemberListBoxItem
	{
		#region Constructors (public)

		public MemberListBoxItem(Guid userOrGroupId, string stItem)
		{
			_userOrGroupId = userOrGroupId;
			_stItem = stItem;
		}


		#endregion



		#region Properties (public)

		public Guid UserOrGroupId
		{
			get { return _userOrGroupId; }
		}

		#endregion



		#region Methods (public)

		/// <summary>
		/// CheckedListBox shows this text for the item.
		/// </summary>
		public override string ToString()
		{
			return _stItem;
		}

		#endregion



		#region Fields (private)
		
		private Guid _userOrGroupId;
		private string _stItem;

		#endregion


	}

}
