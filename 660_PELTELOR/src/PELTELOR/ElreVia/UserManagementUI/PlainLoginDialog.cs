/*
 * Implements a fixed-size Windows Forms logon dialog that asks for user name, password and the
 * open project to log on to. OnLoad fills the project list, optionally narrowed to one handle
 * passed earlier through SetProjectFilter, preselects the primary project and then attaches a
 * password manager UI helper with this form as its IPasswordManagerUIHost. Selection changes keep
 * ProjectHandle in step with the list. ProjectItem wraps only a project handle and resolves
 * display text and password manager subject when asked, falling back to "?" or null if that fails.
 */
#define CODE_ANALYSIS
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.UserManagementUI;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.UserManagementUIWin;

namespace PELTELOR.ElreVia.UserManagementUI
{
	/// <summary>The login dialog</summary>
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"elrevia.chm::/_fenvavel_cmd_usermanagement_logon.htm")]
	[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopicAttribute(@"core.UserManagementUI.UserManagement.chm::/Logon.htm")]
	public class PlainLoginDialog : Form, IPasswordManagerUIHost
	{
		/// <summary>
		/// Created in OnLoad rather than in the constructor, so it stays null until the dialog has
		/// been loaded.
		/// </summary>
		IPasswordManagerUIHelper _passwordManagerUIHelper;
		PictureBox _pictureBox;
		Label _explanationLabel;
		TextBox _userNameTextBox;
		Label _userNameLabel;
		Label _passwordLabel;
		TextBox _passwordTextBox;
		Button _cancelButton;
		Button _okButton;
		Label _projectLabel;
		ComboBox _projectComboBox;
		Button _passwordManagerButton;
		Container components;

		/// <summary>Construct a new <c>PlainLoginDialog</c> instance</summary>
		public PlainLoginDialog()
		{
			InitializeComponent();
		}

		/// <summary>Clean up any resources being used.</summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region UI helpers

		/// <summary>
		/// OK is enabled only while the user name has non-blank text, e.g. "   " keeps it disabled
		/// while " bob" enables it; an empty password is allowed.
		/// </summary>
		void UpdateControlStates()
		{
			_okButton.Enabled = _userNameTextBox.Text.Trim().Length > 0;
		}

		#endregion

		#region Windows Form Designer generated code

		void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PlainLoginDialog));
			_pictureBox = new PictureBox();
			_explanationLabel = new Label();
			_userNameTextBox = new TextBox();
			_userNameLabel = new Label();
			_passwordLabel = new Label();
			_passwordTextBox = new TextBox();
			_cancelButton = new Button();
			_okButton = new Button();
			_projectLabel = new Label();
			_projectComboBox = new ComboBox();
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
			// _userNameTextBox
			// 
			resources.ApplyResources(_userNameTextBox, "_userNameTextBox");
			_userNameTextBox.Name = "_userNameTextBox";
			_userNameTextBox.TextChanged += new EventHandler(OnUserNameTextBoxTextChanged);
			// 
			// _userNameLabel
			// 
			resources.ApplyResources(_userNameLabel, "_userNameLabel");
			_userNameLabel.Name = "_userNameLabel";
			// 
			// _passwordLabel
			// 
			resources.ApplyResources(_passwordLabel, "_passwordLabel");
			_passwordLabel.Name = "_passwordLabel";
			// 
			// _passwordTextBox
			// 
			resources.ApplyResources(_passwordTextBox, "_passwordTextBox");
			_passwordTextBox.Name = "_passwordTextBox";
			_passwordTextBox.TextChanged += new EventHandler(OnPasswordTextBoxTextChanged);
			// 
			// _cancelButton
			// 
			_cancelButton.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(_cancelButton, "_cancelButton");
			_cancelButton.Name = "_cancelButton";
			// 
			// _okButton
			// 
			_okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(_okButton, "_okButton");
			_okButton.Name = "_okButton";
			// 
			// _projectLabel
			// 
			resources.ApplyResources(_projectLabel, "_projectLabel");
			_projectLabel.Name = "_projectLabel";
			// 
			// _projectComboBox
			// 
			_projectComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(_projectComboBox, "_projectComboBox");
			_projectComboBox.Name = "_projectComboBox";
			_projectComboBox.SelectedIndexChanged += new EventHandler(OnProjectComboBoxSelectedIndexChanged);
			// 
			// _passwordManagerButton
			// 
			resources.ApplyResources(_passwordManagerButton, "_passwordManagerButton");
			_passwordManagerButton.Name = "_passwordManagerButton";
			_passwordManagerButton.UseVisualStyleBackColor = true;
			// 
			// PlainLoginDialog
			// 
			AcceptButton = _okButton;
			resources.ApplyResources(this, "$this");
			CancelButton = _cancelButton;
			Controls.Add(_passwordManagerButton);
			Controls.Add(_projectComboBox);
			Controls.Add(_projectLabel);
			Controls.Add(_okButton);
			Controls.Add(_cancelButton);
			Controls.Add(_passwordTextBox);
			Controls.Add(_userNameTextBox);
			Controls.Add(_explanationLabel);
			Controls.Add(_passwordLabel);
			Controls.Add(_userNameLabel);
			Controls.Add(_pictureBox);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PlainLoginDialog";
			ShowInTaskbar = false;
			((ISupportInitialize)_pictureBox).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region UI systematics

		/// <summary>
		/// -1 means no filter; the value is read only in OnLoad, so SetProjectFilter must be called
		/// before the dialog is shown to have any effect.
		/// </summary>
		int _nFilterProjectHandle = -1;

		/// <summary>Filter the projects to those that are open and have the given
		/// project handle, or show all open projects if -1.</summary>
		/// <param name="nFilterProjectHandle">Project handle of the projects to filter for.</param>
		public void SetProjectFilter(int nFilterProjectHandle)
		{
			_nFilterProjectHandle = nFilterProjectHandle;
		}

		/// <summary>
		/// Stays -1 until a project gets selected, which OnLoad does only when at least one project
		/// passes the filter.
		/// </summary>
		int _nProjectHandle = -1;
		/// <summary>The handle of the selected project</summary>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>Add the open projects to the drop-down list of projects and
		/// pre-select the primary project</summary>
		/// <param name="e">The event data</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			int nPrimaryProjectComboBoxIndex = -1;
			foreach (IProject project in APEnvironment.Engine.Projects.Projects)
			{
				if (_nFilterProjectHandle < 0 || project.Handle == _nFilterProjectHandle)
				{
					
					// Items store only the handle; the text shown in the list comes from
					// ProjectItem.ToString.
					int nIndex = _projectComboBox.Items.Add(new ProjectItem(project.Handle, null));
					if (project.Primary)
					{
						nPrimaryProjectComboBoxIndex = nIndex;
					}
				}
			}
			// Setting SelectedIndex raises SelectedIndexChanged, which stores the handle in
			// _nProjectHandle; with an empty list nothing is selected and ProjectHandle stays -1.
			if (_projectComboBox.Items.Count > 0)
			{
				if (nPrimaryProjectComboBoxIndex >= 0)
				{
					_projectComboBox.SelectedIndex = nPrimaryProjectComboBoxIndex;
				}
				else
				{
					_projectComboBox.SelectedIndex = 0;
				}
			}
			UpdateControlStates();
			_passwordManagerUIHelper = APEnvironment.CreatePasswordManagerUIHelper();
			_passwordManagerUIHelper.InitHost(this);
		}

		void OnUserNameTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		void OnPasswordTextBoxTextChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		void OnProjectComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
			ProjectItem item = _projectComboBox.SelectedItem as ProjectItem;
			_nProjectHandle = item != null ? item.ProjectHandle : -1;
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
				// Blanks around the name are dropped, so "  alice " is returned as "alice"; the
				// setter stores the value as given.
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
				ProjectItem item = _projectComboBox.SelectedItem as ProjectItem;
				if (item == null)
					return null;
				return item.Subject;
			}
		}

		#endregion
	}

	/// <summary>The item for an entry in the project drop-down list</summary>
	class ProjectItem
	{
		/// <summary>
		/// Loaded once, when ProjectItem is first used, and used as format patterns whose first
		/// placeholder takes the library id or the project name.
		/// </summary>
		static readonly string PROJECT = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Project");
		static readonly string LIBRARY = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "Library");

		int _nProjectHandle;
		string _stUser;

		public ProjectItem(int nProjectHandle, string stUser)
		{
			_nProjectHandle = nProjectHandle;
			_stUser = stUser;
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		public string User
		{
			get
			{
				return _stUser;
			}
		}

		public override string ToString()
		{
			// Any exception while resolving or formatting the project shows "?" in the list
			// instead of failing the display.
			try
			{
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle);
				// A library is shown by its id, a project by its file name without folder and
				// extension, e.g. C:\Work\Line1.project gives Line1.
				if (project.Library)
				{ 
					return string.Format(LIBRARY, project.Id);
				}
				else
				{
					return string.Format(PROJECT, System.IO.Path.GetFileNameWithoutExtension(project.Path));
				}
			}
			catch
			{
				return "?";
			}
		}

		public string Subject
		{
			get
			{
				// Any exception yields null, the same value the dialog's Subject returns when
				// nothing is selected.
				try
				{
					return Common.GetPasswordManagerSubjectForProject(APEnvironment.Engine.Projects.GetProjectByHandle(_nProjectHandle));
				}
				catch
				{
					return null;
				}
			}
		}
	}
}
