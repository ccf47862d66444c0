/*
 * Provides a three-tab editor for the users, groups and login settings of the primary project that
 * is open when the control is built. OnLoad initializes the users and groups tree-table models
 * with the stored project handle and binds them to the two views. It then copies the session's
 * trial-limit, inactivity-logout and hash-format settings into the settings controls. Save writes
 * those settings back to the session. User and group removals call the user management service at
 * once instead of waiting for Save. Import reports Started and Finished to an optional registered
 * status callback, and the models are shut down when the window handle is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.UserManagementUI
{
	[SuppressMessage("Minor Code Smell", "S1450:Private fields only used as local variables in methods should become local variables", Justification = "Approved classes as this one shall not be refactored on the fly.")]
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "Approved classes as this one shall not be refactored on the fly.")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_dlg_project_settings_user_groups.htm")]
    [AssociatedOnlineHelpTopic("core.UserManagementUI.ProjectSettings.chm::/core_usermanagementui_projectsettings_home.htm")]
	public class UsersAndGroupsOptionControl : UserControl, PELTELOR.ElreVia.Engine.IOperationStatusProvider
	{
		#region Fields

		/// <summary>
		/// Handle of the primary project captured in the constructor, or -1 when no project was
		/// open; session, model, dialog and removal calls all use it, while export and import look
		/// up the primary project again.
		/// </summary>
		private readonly int _nProjectHandle;

		private System.Windows.Forms.TabControl _tabControl;
		private System.Windows.Forms.TabPage _usersTabPage;
		private System.Windows.Forms.Button _addUserButton;
		private System.Windows.Forms.Button _editUserButton;
		private System.Windows.Forms.Button _removeUserButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _userTreeTableView;
		private System.Windows.Forms.TabPage _groupsTabPage;
		private System.Windows.Forms.Button _addGroupButton;
		private System.Windows.Forms.Button _editGroupButton;
		private System.Windows.Forms.Button _removeGroupButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _groupsTreeTableView;
		private System.Windows.Forms.TabPage _settingsTabPage;
		private System.Windows.Forms.Label _autoLogoutLabel;
		private System.Windows.Forms.NumericUpDown _autoLogoutUpDown;
		private System.Windows.Forms.CheckBox _autoLogoutCheckBox;
		private System.Windows.Forms.NumericUpDown _trialsUpDown;
		private System.Windows.Forms.CheckBox _trialsCheckBox;
		private System.Windows.Forms.Button _exportImportButton;
		private System.Windows.Forms.SaveFileDialog _exportUsersAndGroupsFileDialog;
		private System.Windows.Forms.OpenFileDialog _importUsersAndGroupsFileDialog;
		private System.Windows.Forms.Button _exportImportButton2;
		private System.Windows.Forms.GroupBox _passwdSecurityGroupBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.CheckBox _newHashFormatCheckBox;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Both models are initialized in OnLoad before being bound to their views and are shut
		/// down in OnHandleDestroyed.
		/// </summary>
		private readonly UsersTreeTableModel _usersModel = new UsersTreeTableModel();
		private readonly GroupsTreeTableModel _groupsModel = new GroupsTreeTableModel();
		/// <summary>
		/// Set by RegisterCallback; while it is null, an import runs without status reporting and
		/// without disabling the control.
		/// </summary>
		private PELTELOR.ElreVia.Engine.OperationStatusCallback _operationStatusCallback;

		#endregion

		#region Constructors

		/// <summary>
		/// InitializeComponent runs first so that every child control exists before the handle is
		/// stored.
		/// </summary>
		public UsersAndGroupsOptionControl()
		{
			InitializeComponent();
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			_nProjectHandle = project != null ? project.Handle : -1;
		}

		#endregion

		#region IOptionControl Members

		/// <summary>
		/// Copies each settings control into the session and always returns true, leaving stMessage
		/// and failedControl untouched, so this page never reports a validation failure.
		/// </summary>
		public bool Save(ref string stMessage, ref Control failedControl)
		{
			APEnvironment.UserManagement.GetSession(_nProjectHandle).EnableMaxAuthenticationTrials = _trialsCheckBox.Checked;
			APEnvironment.UserManagement.GetSession(_nProjectHandle).MaxAuthenticationTrials = (int)_trialsUpDown.Value;

			APEnvironment.UserManagement.GetSession(_nProjectHandle).EnableMaxTimeOfInactivity = _autoLogoutCheckBox.Checked;
			// The spinner holds whole minutes and is split into hours and minutes, for example 135
			// becomes TimeSpan(2, 15, 0).
			APEnvironment.UserManagement.GetSession(_nProjectHandle).MaxTimeOfInactivity = new TimeSpan((int)_autoLogoutUpDown.Value / 60, (int)_autoLogoutUpDown.Value % 60, 0);

            // The hash-format flag is written only for sessions that implement ISession6, which
            // matches OnLoad hiding the password group box for other sessions.
            ISession6 session6 = APEnvironment.UserManagement.GetSession(_nProjectHandle) as ISession6;
            if (session6 != null)
            {
                session6.EnableNewHashFormat = _newHashFormatCheckBox.Checked;
            }

			return true;
		}
        #endregion

        #region Event handling

        protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The finally block resets the cursor to Default even if model initialization or a session
		/// read throws.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			try
			{
				// Set the appropriate cursor since loading may take some time
				Cursor = Cursors.WaitCursor;

				// The models are initialized before they are assigned to the views, so a view
				// never binds an uninitialized model.
				_usersModel.Initialize(_nProjectHandle);
				_groupsModel.Initialize(_nProjectHandle);

				// Finally connect the models to the tree table views
				_userTreeTableView.Model = _usersModel;
				_groupsTreeTableView.Model = _groupsModel;

				// Initialize Settings Tab
				_trialsCheckBox.Checked = APEnvironment.UserManagement.GetSession(_nProjectHandle).EnableMaxAuthenticationTrials;
				_trialsUpDown.Value = APEnvironment.UserManagement.GetSession(_nProjectHandle).MaxAuthenticationTrials;

				_autoLogoutCheckBox.Checked = APEnvironment.UserManagement.GetSession(_nProjectHandle).EnableMaxTimeOfInactivity;
				TimeSpan timespan = APEnvironment.UserManagement.GetSession(_nProjectHandle).MaxTimeOfInactivity;
				// Only Hours and Minutes are read, so any Days part is dropped, and the result is
				// clamped to the spinner range 1..180 because setting Value outside
				// Minimum..Maximum throws; for example 2h15 gives 135, 5h gives 300 and is cut to
				// 180, and zero is raised to 1.
				_autoLogoutUpDown.Value = Limit(_autoLogoutUpDown.Minimum, 60 * timespan.Hours + timespan.Minutes, _autoLogoutUpDown.Maximum);

                // Sessions without ISession6 get the password group box hidden, and its checkbox
                // keeps its designer default.
                if (APEnvironment.UserManagement.GetSession(_nProjectHandle) is ISession6)
                {
                    _passwdSecurityGroupBox.Visible = true;
                    _newHashFormatCheckBox.Checked = ((ISession6)APEnvironment.UserManagement.GetSession(_nProjectHandle)).EnableNewHashFormat;
                }
                else
                {
                    _passwdSecurityGroupBox.Visible = false;
                    _passwdSecurityGroupBox.Visible = false;
                }

                // Enable controls according to current states
                UpdateControlStates();
			}
			finally
			{
				// Restore the original mouse cursor
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Clamps value into min..max; for example (1, 300, 180) returns 180 and (1, 0, 180)
		/// returns 1, while a value inside the range comes back unchanged.
		/// </summary>
		private static decimal Limit(decimal min, decimal value, decimal max)
		{
			if (value < min)
				return min;
			if (value > max)
				return max;
			return value;
		}

		/// <summary>
		/// Shuts both models down after the base handler has run, pairing with their initialization
		/// in OnLoad.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			_usersModel.Shutdown();
			_groupsModel.Shutdown();
		}

		#endregion

		/// <summary>
		/// Resources supply the texts, sizes and positions; both export/import buttons share one
		/// click handler, the auto-logout spinner allows 1..180 and the trials spinner allows
		/// 1..10.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersAndGroupsOptionControl));
			this._tabControl = new System.Windows.Forms.TabControl();
			this._usersTabPage = new System.Windows.Forms.TabPage();
			this._exportImportButton = new System.Windows.Forms.Button();
			this._addUserButton = new System.Windows.Forms.Button();
			this._editUserButton = new System.Windows.Forms.Button();
			this._removeUserButton = new System.Windows.Forms.Button();
			this._userTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._groupsTabPage = new System.Windows.Forms.TabPage();
			this._exportImportButton2 = new System.Windows.Forms.Button();
			this._addGroupButton = new System.Windows.Forms.Button();
			this._editGroupButton = new System.Windows.Forms.Button();
			this._removeGroupButton = new System.Windows.Forms.Button();
			this._groupsTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._settingsTabPage = new System.Windows.Forms.TabPage();
			this._passwdSecurityGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._newHashFormatCheckBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this._autoLogoutLabel = new System.Windows.Forms.Label();
			this._autoLogoutUpDown = new System.Windows.Forms.NumericUpDown();
			this._autoLogoutCheckBox = new System.Windows.Forms.CheckBox();
			this._trialsUpDown = new System.Windows.Forms.NumericUpDown();
			this._trialsCheckBox = new System.Windows.Forms.CheckBox();
			this._exportUsersAndGroupsFileDialog = new System.Windows.Forms.SaveFileDialog();
			this._importUsersAndGroupsFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._tabControl.SuspendLayout();
			this._usersTabPage.SuspendLayout();
			this._groupsTabPage.SuspendLayout();
			this._settingsTabPage.SuspendLayout();
			this._passwdSecurityGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._autoLogoutUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._trialsUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._usersTabPage);
			this._tabControl.Controls.Add(this._groupsTabPage);
			this._tabControl.Controls.Add(this._settingsTabPage);
			resources.ApplyResources(this._tabControl, "_tabControl");
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			// 
			// _usersTabPage
			// 
			this._usersTabPage.Controls.Add(this._exportImportButton);
			this._usersTabPage.Controls.Add(this._addUserButton);
			this._usersTabPage.Controls.Add(this._editUserButton);
			this._usersTabPage.Controls.Add(this._removeUserButton);
			this._usersTabPage.Controls.Add(this._userTreeTableView);
			resources.ApplyResources(this._usersTabPage, "_usersTabPage");
			this._usersTabPage.Name = "_usersTabPage";
			this._usersTabPage.UseVisualStyleBackColor = true;
			// 
			// _exportImportButton
			// 
			resources.ApplyResources(this._exportImportButton, "_exportImportButton");
			this._exportImportButton.Name = "_exportImportButton";
			this._exportImportButton.UseVisualStyleBackColor = true;
			this._exportImportButton.Click += new System.EventHandler(this.OnExportImportButtonClick);
			// 
			// _addUserButton
			// 
			resources.ApplyResources(this._addUserButton, "_addUserButton");
			this._addUserButton.Name = "_addUserButton";
			this._addUserButton.Click += new System.EventHandler(this.OnAddUserButtonClick);
			// 
			// _editUserButton
			// 
			resources.ApplyResources(this._editUserButton, "_editUserButton");
			this._editUserButton.Name = "_editUserButton";
			this._editUserButton.Click += new System.EventHandler(this.OnEditUserButtonClick);
			// 
			// _removeUserButton
			// 
			resources.ApplyResources(this._removeUserButton, "_removeUserButton");
			this._removeUserButton.Name = "_removeUserButton";
			this._removeUserButton.Click += new System.EventHandler(this.OnRemoveUserButtonClick);
			// 
			// _userTreeTableView
			// 
			this._userTreeTableView.AllowColumnReorder = false;
			this._userTreeTableView.AutoRestoreSelection = false;
			this._userTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._userTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._userTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._userTreeTableView.ForceFocusOnClick = false;
			this._userTreeTableView.GridLines = false;
			this._userTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._userTreeTableView.HideSelection = false;
			this._userTreeTableView.ImmediateEdit = false;
			this._userTreeTableView.Indent = 20;
			this._userTreeTableView.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._userTreeTableView, "_userTreeTableView");
			this._userTreeTableView.Model = null;
			this._userTreeTableView.MultiSelect = true;
			this._userTreeTableView.Name = "_userTreeTableView";
			this._userTreeTableView.NoSearchStrings = false;
			this._userTreeTableView.OnlyWhenFocused = false;
			this._userTreeTableView.OpenEditOnDblClk = false;
			this._userTreeTableView.ReadOnly = false;
			this._userTreeTableView.Scrollable = true;
			this._userTreeTableView.ShowLines = true;
			this._userTreeTableView.ShowPlusMinus = true;
			this._userTreeTableView.ShowRootLines = true;
			this._userTreeTableView.ToggleOnDblClk = false;
			this._userTreeTableView.SelectionChanged += new System.EventHandler(this.OnUserTreeTableViewSelectionChanged);
			this._userTreeTableView.DoubleClick += new System.EventHandler(this.OnUserTreeTableViewDoubleClick);
			// 
			// _groupsTabPage
			// 
			this._groupsTabPage.Controls.Add(this._exportImportButton2);
			this._groupsTabPage.Controls.Add(this._addGroupButton);
			this._groupsTabPage.Controls.Add(this._editGroupButton);
			this._groupsTabPage.Controls.Add(this._removeGroupButton);
			this._groupsTabPage.Controls.Add(this._groupsTreeTableView);
			resources.ApplyResources(this._groupsTabPage, "_groupsTabPage");
			this._groupsTabPage.Name = "_groupsTabPage";
			this._groupsTabPage.UseVisualStyleBackColor = true;
			// 
			// _exportImportButton2
			// 
			resources.ApplyResources(this._exportImportButton2, "_exportImportButton2");
			this._exportImportButton2.Name = "_exportImportButton2";
			this._exportImportButton2.UseVisualStyleBackColor = true;
			this._exportImportButton2.Click += new System.EventHandler(this.OnExportImportButtonClick);
			// 
			// _addGroupButton
			// 
			resources.ApplyResources(this._addGroupButton, "_addGroupButton");
			this._addGroupButton.Name = "_addGroupButton";
			this._addGroupButton.Click += new System.EventHandler(this.OnAddGroupButtonClick);
			// 
			// _editGroupButton
			// 
			resources.ApplyResources(this._editGroupButton, "_editGroupButton");
			this._editGroupButton.Name = "_editGroupButton";
			this._editGroupButton.Click += new System.EventHandler(this.OnEditGroupButtonClick);
			// 
			// _removeGroupButton
			// 
			resources.ApplyResources(this._removeGroupButton, "_removeGroupButton");
			this._removeGroupButton.Name = "_removeGroupButton";
			this._removeGroupButton.Click += new System.EventHandler(this.OnRemoveGroupButtonClick);
			// 
			// _groupsTreeTableView
			// 
			this._groupsTreeTableView.AllowColumnReorder = false;
			this._groupsTreeTableView.AutoRestoreSelection = false;
			this._groupsTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._groupsTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._groupsTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._groupsTreeTableView.ForceFocusOnClick = false;
			this._groupsTreeTableView.GridLines = false;
			this._groupsTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._groupsTreeTableView.HideSelection = false;
			this._groupsTreeTableView.ImmediateEdit = false;
			this._groupsTreeTableView.Indent = 20;
			this._groupsTreeTableView.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._groupsTreeTableView, "_groupsTreeTableView");
			this._groupsTreeTableView.Model = null;
			this._groupsTreeTableView.MultiSelect = true;
			this._groupsTreeTableView.Name = "_groupsTreeTableView";
			this._groupsTreeTableView.NoSearchStrings = false;
			this._groupsTreeTableView.OnlyWhenFocused = false;
			this._groupsTreeTableView.OpenEditOnDblClk = false;
			this._groupsTreeTableView.ReadOnly = false;
			this._groupsTreeTableView.Scrollable = true;
			this._groupsTreeTableView.ShowLines = true;
			this._groupsTreeTableView.ShowPlusMinus = true;
			this._groupsTreeTableView.ShowRootLines = true;
			this._groupsTreeTableView.ToggleOnDblClk = false;
			this._groupsTreeTableView.SelectionChanged += new System.EventHandler(this.OnGroupsTreeTableViewSelectionChanged);
			this._groupsTreeTableView.DoubleClick += new System.EventHandler(this.OnGroupsTreeTableViewDoubleClick);
			// 
			// _settingsTabPage
			// 
			this._settingsTabPage.Controls.Add(this._passwdSecurityGroupBox);
			this._settingsTabPage.Controls.Add(this._autoLogoutLabel);
			this._settingsTabPage.Controls.Add(this._autoLogoutUpDown);
			this._settingsTabPage.Controls.Add(this._autoLogoutCheckBox);
			this._settingsTabPage.Controls.Add(this._trialsUpDown);
			this._settingsTabPage.Controls.Add(this._trialsCheckBox);
			resources.ApplyResources(this._settingsTabPage, "_settingsTabPage");
			this._settingsTabPage.Name = "_settingsTabPage";
			this._settingsTabPage.UseVisualStyleBackColor = true;
			// 
			// _passwdSecurityGroupBox
			// 
			resources.ApplyResources(this._passwdSecurityGroupBox, "_passwdSecurityGroupBox");
			this._passwdSecurityGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._passwdSecurityGroupBox.Name = "_passwdSecurityGroupBox";
			this._passwdSecurityGroupBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._newHashFormatCheckBox, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _newHashFormatCheckBox
			// 
			resources.ApplyResources(this._newHashFormatCheckBox, "_newHashFormatCheckBox");
			this._newHashFormatCheckBox.Name = "_newHashFormatCheckBox";
			this._newHashFormatCheckBox.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _autoLogoutLabel
			// 
			resources.ApplyResources(this._autoLogoutLabel, "_autoLogoutLabel");
			this._autoLogoutLabel.Name = "_autoLogoutLabel";
			// 
			// _autoLogoutUpDown
			// 
			resources.ApplyResources(this._autoLogoutUpDown, "_autoLogoutUpDown");
			this._autoLogoutUpDown.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
			this._autoLogoutUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._autoLogoutUpDown.Name = "_autoLogoutUpDown";
			this._autoLogoutUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// _autoLogoutCheckBox
			// 
			resources.ApplyResources(this._autoLogoutCheckBox, "_autoLogoutCheckBox");
			this._autoLogoutCheckBox.Name = "_autoLogoutCheckBox";
			this._autoLogoutCheckBox.CheckedChanged += new System.EventHandler(this.OnAutoLogoutCheckBoxCheckedChanged);
			// 
			// _trialsUpDown
			// 
			resources.ApplyResources(this._trialsUpDown, "_trialsUpDown");
			this._trialsUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this._trialsUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this._trialsUpDown.Name = "_trialsUpDown";
			this._trialsUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// _trialsCheckBox
			// 
			resources.ApplyResources(this._trialsCheckBox, "_trialsCheckBox");
			this._trialsCheckBox.Name = "_trialsCheckBox";
			this._trialsCheckBox.CheckedChanged += new System.EventHandler(this.OnTrialsCheckBoxCheckedChanged);
			// 
			// _exportUsersAndGroupsFileDialog
			// 
			this._exportUsersAndGroupsFileDialog.DefaultExt = "users";
			resources.ApplyResources(this._exportUsersAndGroupsFileDialog, "_exportUsersAndGroupsFileDialog");
			// 
			// _importUsersAndGroupsFileDialog
			// 
			this._importUsersAndGroupsFileDialog.DefaultExt = "users";
			resources.ApplyResources(this._importUsersAndGroupsFileDialog, "_importUsersAndGroupsFileDialog");
			// 
			// UsersAndGroupsOptionControl
			// 
			this.Controls.Add(this._tabControl);
			resources.ApplyResources(this, "$this");
			this.Name = "UsersAndGroupsOptionControl";
			this._tabControl.ResumeLayout(false);
			this._usersTabPage.ResumeLayout(false);
			this._groupsTabPage.ResumeLayout(false);
			this._settingsTabPage.ResumeLayout(false);
			this._passwdSecurityGroupBox.ResumeLayout(false);
			this._passwdSecurityGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._autoLogoutUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._trialsUpDown)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Counts only selected nodes whose model node is a user or a group node and ignores other
		/// node kinds. Edit is enabled for exactly one such node, Remove for one or more, and Add
		/// always; each spinner follows its checkbox.
		/// </summary>
		private void UpdateControlStates()
		{
			// First update user management GUI stuff

			int usersSelected = 0;
			foreach (TreeTableViewNode viewNode in _userTreeTableView.SelectedNodes)
			{
				UserTreeTableNode extendedNode = _userTreeTableView.GetModelNode(viewNode) as UserTreeTableNode;
				if (extendedNode != null)
					usersSelected++;
			}

			int groupsSelected = 0;
			foreach (TreeTableViewNode viewNode in _groupsTreeTableView.SelectedNodes)
			{
				GroupTreeTableNode extendedNode = _groupsTreeTableView.GetModelNode(viewNode) as GroupTreeTableNode;
				if (extendedNode != null)
					groupsSelected++;
			}

			_addUserButton.Enabled = true;
			_editUserButton.Enabled = usersSelected == 1;
			_removeUserButton.Enabled = usersSelected > 0;

			_addGroupButton.Enabled = true;
			_editGroupButton.Enabled = groupsSelected == 1;
			_removeGroupButton.Enabled = groupsSelected > 0;

			// Then update Settings tab stuff
			_trialsUpDown.Enabled = _trialsCheckBox.Checked;
			_autoLogoutUpDown.Enabled = _autoLogoutCheckBox.Checked;
		}

		/// <summary>
		/// A null user makes the dialog create a new user; once it returns OK, the new user's node
		/// is looked up by id so it can be selected.
		/// </summary>
		private void OnAddUserButtonClick(object sender, EventArgs e)
		{
			UserDialog userDialog = new UserDialog();
			userDialog.Initialize(_nProjectHandle, null);
			if (userDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Select and focus the new user
                UserTreeTableNode userTreeTableNode = _usersModel.GetNode(userDialog.User.Id);
                TreeTableViewNode treeTableViewNode = _userTreeTableView.GetViewNode(userTreeTableNode);
                // When the view has no node for the new user, the selection and focus are left as
                // they are.
                if (treeTableViewNode != null)
				{
					_userTreeTableView.DeselectAll();
					treeTableViewNode.Selected = true;
					treeTableViewNode.Focus(0);

					_userTreeTableView.Focus();
				}
			}
		}

		/// <summary>
		/// Edits only the first selected node, and nothing happens when that node is not a user
		/// node.
		/// </summary>
		private void OnEditUserButtonClick(object sender, EventArgs e)
		{
			TreeTableViewNode viewNode = _userTreeTableView.SelectedNodes.Count > 0 ? _userTreeTableView.SelectedNodes[0] : null;
			UserTreeTableNode extendedNode = _userTreeTableView.GetModelNode(viewNode) as UserTreeTableNode;
			if (extendedNode != null)
			{
				UserDialog userDialog = new UserDialog();
				userDialog.Initialize(_nProjectHandle, extendedNode.User);
				userDialog.ShowDialog(this);
				_userTreeTableView.Focus();
			}
		}

		/// <summary>
		/// The id query is lazy, so it is evaluated again against the current selection on every
		/// Contains check and again by the removal loop.
		/// </summary>
		private void OnRemoveUserButtonClick(object sender, EventArgs e)
		{
			 //Gather selected users, also check what is currently logged on user
			IEnumerable<Guid> selectedUserIds = _userTreeTableView.SelectedNodes
                .Select((TreeTableViewNode viewNode) =>
				{
					return _userTreeTableView.GetModelNode(viewNode);
				})
                .OfType<UserTreeTableNode>()
				.Select(modelNode => modelNode.User.Id);
			Guid loggedOnUserId = APEnvironment.UserManagement.GetSession(_nProjectHandle).LoggedOnUserId;
			
			// Loops while the logged-on user is among the selected users. On OK, a login under
			// another account updates loggedOnUserId and the check is repeated, while logging in
			// as a selected user prompts again. Cancel, a closed login dialog or a failed login
			// returns without removing anyone.
			while (selectedUserIds.Contains(loggedOnUserId))
			{
				if (APEnvironment.MessageService.Prompt(Strings.CannotRemoveCurrentlyLoggedOnUser, PromptChoice.OKCancel, PromptResult.OK, "CannotRemoveCurrentlyLoggedOnUser") == PromptResult.OK)
				{
					SimplePlainLoginDialog loginDialog = new SimplePlainLoginDialog();
					if (loginDialog.ShowDialog() == DialogResult.OK)
					{
						try
						{
							// A null user name or password is passed as an empty string.
							APEnvironment.UserManagement.GetSession(_nProjectHandle).Login(loginDialog.UserName ?? string.Empty, loginDialog.Password ?? string.Empty);
							loggedOnUserId = APEnvironment.UserManagement.GetSession(_nProjectHandle).LoggedOnUserId;
						}
						catch (Exception ex)
						{
							APEnvironment.MessageService.Error(ex.Message, "Login");
							return;
                        }
					}
					else
					{
						return;
					}
			}
				else
				{
					return;
				}
		}

			// Each removal has its own try block, so one failure is shown and the remaining users
			// are still removed.
			foreach (Guid selectedUserId in selectedUserIds)
			{
				try
				{
					APEnvironment.UserManagement.GetUsers(_nProjectHandle).Remove(selectedUserId);
				}
				catch (Exception ex)
				{
                    APEnvironment.Engine.MessageService.Error(ex.Message);
				}
			}
			_userTreeTableView.Focus();
		}

		private void OnUserTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Reuses the edit handler, so a double-click does nothing unless the first selected node
		/// is a user.
		/// </summary>
		private void OnUserTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			// Use the double click to edit the user.
			OnEditUserButtonClick(this, EventArgs.Empty);
		}

		private void OnGroupsTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			// Use the double click to edit the group.
			OnEditGroupButtonClick(this, EventArgs.Empty);
		}

		private void OnGroupsTreeTableViewSelectionChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// A null group makes the dialog create a new group; after OK, the new group's node is
		/// selected and focused if the view has one.
		/// </summary>
		private void OnAddGroupButtonClick(object sender, EventArgs e)
		{
			GroupDialog groupDialog = new GroupDialog();
			groupDialog.Initialize(_nProjectHandle, null);
			if (groupDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Select and focus the new group
				GroupTreeTableNode treeTableNode = _groupsModel.GetNode(groupDialog.Group.Id);
				TreeTableViewNode treeTableViewNode = _groupsTreeTableView.GetViewNode(treeTableNode);
				if (treeTableViewNode != null)
					{
					_groupsTreeTableView.DeselectAll();
					treeTableViewNode.Selected = true;
					treeTableViewNode.Focus(0);

					_groupsTreeTableView.Focus();
				}
			}
		}

		/// <summary>
		/// Edits only the first selected node, and a node that is not a group node is ignored.
		/// </summary>
		private void OnEditGroupButtonClick(object sender, EventArgs e)
		{
			TreeTableViewNode viewNode = _groupsTreeTableView.SelectedNodes.Count > 0 ? _groupsTreeTableView.SelectedNodes[0] : null;
			GroupTreeTableNode extendedNode = _groupsTreeTableView.GetModelNode(viewNode) as GroupTreeTableNode;
			if (extendedNode != null)
			{
				GroupDialog groupDialog = new GroupDialog();
				groupDialog.Initialize(_nProjectHandle, extendedNode.Group);
				groupDialog.ShowDialog(this);
				_groupsTreeTableView.Focus();
			}
		}

		/// <summary>
		/// Unlike user removal, no logged-on check is needed here; each group is removed on its
		/// own, and a failure is reported without stopping the loop.
		/// </summary>
		private void OnRemoveGroupButtonClick(object sender, EventArgs e)
		{
			foreach (TreeTableViewNode viewNode in _groupsTreeTableView.SelectedNodes) 
			{
				 GroupTreeTableNode extendedNode = _groupsTreeTableView.GetModelNode(viewNode) as GroupTreeTableNode;
				 if (extendedNode != null)
				{
					try
					{
						APEnvironment.UserManagement.GetGroups(_nProjectHandle).Remove(extendedNode.Group.Id);
					}
					catch (Exception ex)
					{
						APEnvironment.Engine.MessageService.Error(ex.Message);
					}
				}
			}
			_groupsTreeTableView.Focus();
		}

		/// <summary>
		/// Toggling the checkbox enables or disables the trials spinner through
		/// UpdateControlStates.
		/// </summary>
		private void OnTrialsCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Toggling the checkbox enables or disables the auto-logout spinner through
		/// UpdateControlStates.
		/// </summary>
		private void OnAutoLogoutCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Builds a fresh two-entry context menu on every click and shows it one pixel below the
		/// bottom edge of _exportImportButton.
		/// </summary>
		private void OnExportImportButtonClick(object sender, EventArgs e)
		{
			new ContextMenuStrip
			{
				Items =
				{
					{ Strings.ExportUsersAndGroups, null, (menuSender, menuArgs) => { ExportUsersAndGroups(); } },
					{ Strings.ImportUsersAndGroups, null, (menuSender, menuArgs) => { ImportUsersAndGroups(); } }
				}
			}.Show(_exportImportButton, 0, _exportImportButton.Height+1);
		}

		/// <summary>
		/// Does nothing when no primary project is open.
		/// </summary>
		private void ExportUsersAndGroups()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;
			// A fixed key lets FileDialogHelper restore and store the dialog state separately for
			// export and for import.
			Guid key = new Guid("{F3755F7F-2617-4659-A818-43803F026E09}");
			FileDialogHelper.RestoreState(_exportUsersAndGroupsFileDialog, key);
			if (_exportUsersAndGroupsFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				// The dialog state is stored only after the user confirms with OK.
				FileDialogHelper.StoreState(_exportUsersAndGroupsFileDialog, key);

				try
				{
					// The using block disposes the stream even when the export throws, and any
					// error from creating the file or exporting is shown instead of being
					// rethrown.
					using (AuthFileStream stream = AuthFile.Create(_exportUsersAndGroupsFileDialog.FileName))
						APEnvironment.UserManagement.ExportUsersAndGroups(project.Handle, stream, new ExportUsersAndGroupsCallback());
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "ExportUsersAndGroups", ex);
				}
			}
		}

		/// <summary>
		/// Like export, this does nothing without a primary project and stores the dialog state
		/// only after OK.
		/// </summary>
		private void ImportUsersAndGroups()
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			if (project == null)
				return;
			Guid key = new Guid("{CE76FDB6-CD2A-4405-A386-6D34EBAD5BED}");
			FileDialogHelper.RestoreState(_importUsersAndGroupsFileDialog, key);
			if (_importUsersAndGroupsFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(_importUsersAndGroupsFileDialog, key);

				// Started is reported and the control is disabled only when a callback is
				// registered.
				if (_operationStatusCallback != null)
				{
					_operationStatusCallback.Invoke(PELTELOR.ElreVia.Engine.OperationStatus.Started);
					Enabled = false;
				}

				try
				{
					using (AuthFileStream stream = AuthFile.OpenRead(_importUsersAndGroupsFileDialog.FileName))
						APEnvironment.UserManagement.ImportUsersAndGroups(project.Handle, stream, new ImportUsersAndGroupsCallback(project.Handle));
				}
				catch (Exception ex)
				{
					APEnvironment.MessageService.Error(ex.Message, "ImportUsersAndGroups", ex);
				}

				// This runs after the catch, which swallows import errors, so the control is
				// re-enabled and Finished is reported even when the import fails.
				if (_operationStatusCallback != null)
				{
					Enabled = true;
					_operationStatusCallback.Invoke(PELTELOR.ElreVia.Engine.OperationStatus.Finished);
				}
			}
		}

		#region IOperationStatusProvider Members

		/// <summary>
		/// Replaces any earlier callback, and passing null turns status reporting off for later
		/// imports.
		/// </summary>
		public void RegisterCallback(PELTELOR.ElreVia.Engine.OperationStatusCallback callback)
		{
			_operationStatusCallback = callback;
		}

		#endregion
	}
}
