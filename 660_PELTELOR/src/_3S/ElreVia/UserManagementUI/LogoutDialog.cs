/*
 * A modal dialog that chooses which open project to log out of. On load it lists each project with
 * a logged-on user. It preselects the primary project, or else the first entry, and disables OK
 * when no project qualifies. The selection handler copies the chosen item's handle into
 * ProjectHandle and shows its user name.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Diagnostics;
using _3S.ElreVia.UserManagementUI;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;

namespace _3S.ElreVia.UserManagementUI
{
	[AssociatedOnlineHelpTopicAttribute ("elrevia.chm::/_fenvavel_cmd_usermanagement_logoff.htm")]
    [AssociatedOnlineHelpTopicAttribute ("core.UserManagementUI.UserManagement.chm::/Logoff.htm")]
    public class LogoutDialog : Form
	{
		private PictureBox _pictureBox;
		private Label label1;
		private ComboBox _projectComboBox;
		private Label _projectLabel;
		private TextBox _userNameTextBox;
		private Label _userNameLabel;
		private Button _okButton;
		private Button _cancelButton;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Stays -1 until a ProjectItem is selected, and returns to -1 if the selection is not a
		/// ProjectItem.
		/// </summary>
		private int _nProjectHandle = -1;

		public LogoutDialog ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad(e);

			int index = -1;

			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				Guid userGuid = APEnvironment.UserManagement.GetSession (project.Handle).LoggedOnUserId;
				// An empty Guid means nobody is logged on in that project, so the project is not
				// offered.
				if (userGuid != Guid.Empty)
				{	
					IUser user = APEnvironment.UserManagement.GetUsers (project.Handle)[userGuid];
					Debug.Assert (user != null);
					int nComboIndex = _projectComboBox.Items.Add (new ProjectItem (project.Handle, user.Name));

					// If several projects report Primary, the last one listed wins, because index
					// is overwritten.
					if (project.Primary)
					{
						index = nComboIndex;
					}
				}
			}

			if (_projectComboBox.Items.Count > 0)
			{
				_okButton.Enabled = true;

				if (index >= 0)
				{
					// Setting SelectedIndex raises SelectedIndexChanged, which fills ProjectHandle
					// and the user name box. Without this call ProjectHandle would stay -1.
					_projectComboBox.SelectedIndex = index;
				}
				else
				{
					_projectComboBox.SelectedIndex = 0;
				}
			}
			else
			{
				// No project has a logged-on user, so OK cannot be pressed and ProjectHandle stays
				// -1.
				_okButton.Enabled = false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogoutDialog));
			this._pictureBox = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this._projectComboBox = new System.Windows.Forms.ComboBox();
			this._projectLabel = new System.Windows.Forms.Label();
			this._userNameTextBox = new System.Windows.Forms.TextBox();
			this._userNameLabel = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _pictureBox
			// 
			this._pictureBox.AccessibleDescription = null;
			this._pictureBox.AccessibleName = null;
			resources.ApplyResources(this._pictureBox, "_pictureBox");
			this._pictureBox.BackgroundImage = null;
			this._pictureBox.Font = null;
			this._pictureBox.ImageLocation = null;
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.TabStop = false;
			// 
			// label1
			// 
			this.label1.AccessibleDescription = null;
			this.label1.AccessibleName = null;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Font = null;
			this.label1.Name = "label1";
			// 
			// _projectComboBox
			// 
			this._projectComboBox.AccessibleDescription = null;
			this._projectComboBox.AccessibleName = null;
			resources.ApplyResources(this._projectComboBox, "_projectComboBox");
			this._projectComboBox.BackgroundImage = null;
			this._projectComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._projectComboBox.Font = null;
			this._projectComboBox.Name = "_projectComboBox";
			this._projectComboBox.SelectedIndexChanged += new System.EventHandler(this.OnProjectComboBoxSelectedIndexChanged);
			// 
			// _projectLabel
			// 
			this._projectLabel.AccessibleDescription = null;
			this._projectLabel.AccessibleName = null;
			resources.ApplyResources(this._projectLabel, "_projectLabel");
			this._projectLabel.Font = null;
			this._projectLabel.Name = "_projectLabel";
			// 
			// _userNameTextBox
			// 
			this._userNameTextBox.AccessibleDescription = null;
			this._userNameTextBox.AccessibleName = null;
			resources.ApplyResources(this._userNameTextBox, "_userNameTextBox");
			this._userNameTextBox.BackgroundImage = null;
			this._userNameTextBox.Font = null;
			this._userNameTextBox.Name = "_userNameTextBox";
			this._userNameTextBox.ReadOnly = true;
			// 
			// _userNameLabel
			// 
			this._userNameLabel.AccessibleDescription = null;
			this._userNameLabel.AccessibleName = null;
			resources.ApplyResources(this._userNameLabel, "_userNameLabel");
			this._userNameLabel.Font = null;
			this._userNameLabel.Name = "_userNameLabel";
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
			// LogoutDialog
			// 
			this.AcceptButton = this._okButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.CancelButton = this._cancelButton;
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._projectComboBox);
			this.Controls.Add(this._projectLabel);
			this.Controls.Add(this._userNameTextBox);
			this.Controls.Add(this._userNameLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._pictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = null;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LogoutDialog";
			this.ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void OnProjectComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			ProjectItem item = _projectComboBox.SelectedItem as ProjectItem;

			if (null != item)
			{
				_nProjectHandle = item.ProjectHandle;
				_userNameTextBox.Text = item.User;
				_okButton.Enabled = true;
			}
			else
			{
				_nProjectHandle = -1;
				_userNameTextBox.Text = string.Empty;
				_okButton.Enabled = false;
			}
		}
	}
}
