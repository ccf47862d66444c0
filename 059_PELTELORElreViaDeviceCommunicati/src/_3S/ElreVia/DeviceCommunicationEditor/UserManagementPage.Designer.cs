namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    partial class UserManagementPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserManagementPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._usersGroupBox = new System.Windows.Forms.GroupBox();
            this._importUsersButton = new System.Windows.Forms.Button();
            this._usersView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._deleteUserButton = new System.Windows.Forms.Button();
            this._editUserButton = new System.Windows.Forms.Button();
            this._addUserButton = new System.Windows.Forms.Button();
            this._groupsGroupBox = new System.Windows.Forms.GroupBox();
            this._importGroupsButton = new System.Windows.Forms.Button();
            this._groupsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._deleteGroupButton = new System.Windows.Forms.Button();
            this._editGroupButton = new System.Windows.Forms.Button();
            this._addGroupButton = new System.Windows.Forms.Button();
            this._initTimer = new System.Windows.Forms.Timer(this.components);
            this._saveToDiskDialog = new System.Windows.Forms.SaveFileDialog();
            this._loadFromDiskDialog = new System.Windows.Forms.OpenFileDialog();
            this._updateTimer = new System.Windows.Forms.Timer(this.components);
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._refreshButton = new System.Windows.Forms.ToolStripButton();
            this._separator0 = new System.Windows.Forms.ToolStripSeparator();
            this._loadFromDiskButton = new System.Windows.Forms.ToolStripButton();
            this._saveToDiskButton = new System.Windows.Forms.ToolStripButton();
            this._separator1 = new System.Windows.Forms.ToolStripSeparator();
            this._label1 = new System.Windows.Forms.ToolStripLabel();
            this._labelOnlineUser = new System.Windows.Forms.ToolStripLabel();
            this._labelMode = new System.Windows.Forms.Label();
            this._saveBackupToDiskDialog = new System.Windows.Forms.SaveFileDialog();
            this._loadBackupFromDiskDialog = new System.Windows.Forms.OpenFileDialog();
            this._tableLayoutPanel.SuspendLayout();
            this._usersGroupBox.SuspendLayout();
            this._groupsGroupBox.SuspendLayout();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._usersGroupBox, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._groupsGroupBox, 0, 1);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _usersGroupBox
            // 
            this._usersGroupBox.Controls.Add(this._importUsersButton);
            this._usersGroupBox.Controls.Add(this._usersView);
            this._usersGroupBox.Controls.Add(this._deleteUserButton);
            this._usersGroupBox.Controls.Add(this._editUserButton);
            this._usersGroupBox.Controls.Add(this._addUserButton);
            resources.ApplyResources(this._usersGroupBox, "_usersGroupBox");
            this._usersGroupBox.Name = "_usersGroupBox";
            this._usersGroupBox.TabStop = false;
            // 
            // _importUsersButton
            // 
            resources.ApplyResources(this._importUsersButton, "_importUsersButton");
            this._importUsersButton.Name = "_importUsersButton";
            this._importUsersButton.UseVisualStyleBackColor = true;
            this._importUsersButton.Click += new System.EventHandler(this._importUsersButton_Click);
            // 
            // _usersView
            // 
            this._usersView.AllowColumnReorder = false;
            resources.ApplyResources(this._usersView, "_usersView");
            this._usersView.AutoRestoreSelection = false;
            this._usersView.BackColor = System.Drawing.SystemColors.Window;
            this._usersView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._usersView.DoNotShrinkColumnsAutomatically = false;
            this._usersView.ForceFocusOnClick = false;
            this._usersView.GridLines = false;
            this._usersView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._usersView.HideSelection = false;
            this._usersView.ImmediateEdit = false;
            this._usersView.Indent = 20;
            this._usersView.KeepColumnWidthsAdjusted = true;
            this._usersView.Model = null;
            this._usersView.MultiSelect = false;
            this._usersView.Name = "_usersView";
            this._usersView.NoSearchStrings = false;
            this._usersView.OnlyWhenFocused = false;
            this._usersView.OpenEditOnDblClk = false;
            this._usersView.ReadOnly = false;
            this._usersView.Scrollable = true;
            this._usersView.ShowLines = true;
            this._usersView.ShowPlusMinus = true;
            this._usersView.ShowRootLines = true;
            this._usersView.ToggleOnDblClk = false;
            this._usersView.SelectionChanged += new System.EventHandler(this._usersView_SelectionChanged);
            this._usersView.DoubleClick += new System.EventHandler(this._usersView_DoubleClick);
            // 
            // _deleteUserButton
            // 
            resources.ApplyResources(this._deleteUserButton, "_deleteUserButton");
            this._deleteUserButton.Name = "_deleteUserButton";
            this._deleteUserButton.UseVisualStyleBackColor = true;
            this._deleteUserButton.Click += new System.EventHandler(this._deleteUserButton_Click);
            // 
            // _editUserButton
            // 
            resources.ApplyResources(this._editUserButton, "_editUserButton");
            this._editUserButton.Name = "_editUserButton";
            this._editUserButton.UseVisualStyleBackColor = true;
            this._editUserButton.Click += new System.EventHandler(this._editUserButton_Click);
            // 
            // _addUserButton
            // 
            resources.ApplyResources(this._addUserButton, "_addUserButton");
            this._addUserButton.Name = "_addUserButton";
            this._addUserButton.UseVisualStyleBackColor = true;
            this._addUserButton.Click += new System.EventHandler(this._addUserButton_Click);
            // 
            // _groupsGroupBox
            // 
            this._groupsGroupBox.Controls.Add(this._importGroupsButton);
            this._groupsGroupBox.Controls.Add(this._groupsView);
            this._groupsGroupBox.Controls.Add(this._deleteGroupButton);
            this._groupsGroupBox.Controls.Add(this._editGroupButton);
            this._groupsGroupBox.Controls.Add(this._addGroupButton);
            resources.ApplyResources(this._groupsGroupBox, "_groupsGroupBox");
            this._groupsGroupBox.Name = "_groupsGroupBox";
            this._groupsGroupBox.TabStop = false;
            // 
            // _importGroupsButton
            // 
            resources.ApplyResources(this._importGroupsButton, "_importGroupsButton");
            this._importGroupsButton.Name = "_importGroupsButton";
            this._importGroupsButton.UseVisualStyleBackColor = true;
            this._importGroupsButton.Click += new System.EventHandler(this._importGroupsButton_Click);
            // 
            // _groupsView
            // 
            this._groupsView.AllowColumnReorder = false;
            resources.ApplyResources(this._groupsView, "_groupsView");
            this._groupsView.AutoRestoreSelection = false;
            this._groupsView.BackColor = System.Drawing.SystemColors.Window;
            this._groupsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._groupsView.DoNotShrinkColumnsAutomatically = false;
            this._groupsView.ForceFocusOnClick = false;
            this._groupsView.GridLines = false;
            this._groupsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._groupsView.HideSelection = false;
            this._groupsView.ImmediateEdit = false;
            this._groupsView.Indent = 20;
            this._groupsView.KeepColumnWidthsAdjusted = true;
            this._groupsView.Model = null;
            this._groupsView.MultiSelect = false;
            this._groupsView.Name = "_groupsView";
            this._groupsView.NoSearchStrings = false;
            this._groupsView.OnlyWhenFocused = false;
            this._groupsView.OpenEditOnDblClk = false;
            this._groupsView.ReadOnly = false;
            this._groupsView.Scrollable = true;
            this._groupsView.ShowLines = true;
            this._groupsView.ShowPlusMinus = true;
            this._groupsView.ShowRootLines = true;
            this._groupsView.ToggleOnDblClk = false;
            this._groupsView.SelectionChanged += new System.EventHandler(this._groupsView_SelectionChanged);
            this._groupsView.DoubleClick += new System.EventHandler(this._groupsView_DoubleClick);
            // 
            // _deleteGroupButton
            // 
            resources.ApplyResources(this._deleteGroupButton, "_deleteGroupButton");
            this._deleteGroupButton.Name = "_deleteGroupButton";
            this._deleteGroupButton.UseVisualStyleBackColor = true;
            this._deleteGroupButton.Click += new System.EventHandler(this._deleteGroupButton_Click);
            // 
            // _editGroupButton
            // 
            resources.ApplyResources(this._editGroupButton, "_editGroupButton");
            this._editGroupButton.Name = "_editGroupButton";
            this._editGroupButton.UseVisualStyleBackColor = true;
            this._editGroupButton.Click += new System.EventHandler(this._editGroupButton_Click);
            // 
            // _addGroupButton
            // 
            resources.ApplyResources(this._addGroupButton, "_addGroupButton");
            this._addGroupButton.Name = "_addGroupButton";
            this._addGroupButton.UseVisualStyleBackColor = true;
            this._addGroupButton.Click += new System.EventHandler(this._addGroupButton_Click);
            // 
            // _initTimer
            // 
            this._initTimer.Tick += new System.EventHandler(this._initTimer_Tick);
            // 
            // _saveToDiskDialog
            // 
            this._saveToDiskDialog.DefaultExt = "dum";
            resources.ApplyResources(this._saveToDiskDialog, "_saveToDiskDialog");
            // 
            // _loadFromDiskDialog
            // 
            this._loadFromDiskDialog.DefaultExt = "dum";
            resources.ApplyResources(this._loadFromDiskDialog, "_loadFromDiskDialog");
            // 
            // _updateTimer
            // 
            this._updateTimer.Enabled = true;
            this._updateTimer.Interval = 500;
            this._updateTimer.Tick += new System.EventHandler(this._updateTimer_Tick);
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._refreshButton,
            this._separator0,
            this._loadFromDiskButton,
            this._saveToDiskButton,
            this._separator1,
            this._label1,
            this._labelOnlineUser});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _refreshButton
            // 
            this._refreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._refreshButton.Image = Strings.IconRefresh;
            resources.ApplyResources(this._refreshButton, "_refreshButton");
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.Click += new System.EventHandler(this._refreshButton_Click);
            // 
            // _separator0
            // 
            this._separator0.Name = "_separator0";
            resources.ApplyResources(this._separator0, "_separator0");
            // 
            // _loadFromDiskButton
            // 
            this._loadFromDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._loadFromDiskButton, "_loadFromDiskButton");
            this._loadFromDiskButton.Name = "_loadFromDiskButton";
            this._loadFromDiskButton.Click += new System.EventHandler(this._loadFromDisk_Click);
            // 
            // _saveToDiskButton
            // 
            this._saveToDiskButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this._saveToDiskButton, "_saveToDiskButton");
            this._saveToDiskButton.Name = "_saveToDiskButton";
            this._saveToDiskButton.Click += new System.EventHandler(this._saveToDiskButton_Click);
            // 
            // _separator1
            // 
            this._separator1.Name = "_separator1";
            resources.ApplyResources(this._separator1, "_separator1");
            // 
            // _label1
            // 
            resources.ApplyResources(this._label1, "_label1");
            this._label1.Name = "_label1";
            // 
            // _labelOnlineUser
            // 
            resources.ApplyResources(this._labelOnlineUser, "_labelOnlineUser");
            this._labelOnlineUser.Name = "_labelOnlineUser";
            // 
            // _labelMode
            // 
            resources.ApplyResources(this._labelMode, "_labelMode");
            this._labelMode.Name = "_labelMode";
            // 
            // _saveBackupToDiskDialog
            // 
            this._saveBackupToDiskDialog.DefaultExt = "dum2";
            resources.ApplyResources(this._saveBackupToDiskDialog, "_saveBackupToDiskDialog");
            // 
            // _loadBackupFromDiskDialog
            // 
            this._loadBackupFromDiskDialog.DefaultExt = "dum2";
            resources.ApplyResources(this._loadBackupFromDiskDialog, "_loadBackupFromDiskDialog");
            // 
            // UserManagementPage
            // 
            this.Controls.Add(this._labelMode);
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._tableLayoutPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "UserManagementPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._usersGroupBox.ResumeLayout(false);
            this._groupsGroupBox.ResumeLayout(false);
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox _groupsGroupBox;
        private System.Windows.Forms.Button _editGroupButton;
        private System.Windows.Forms.Button _addGroupButton;
        private System.Windows.Forms.Button _deleteGroupButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _groupsView;
        private System.Windows.Forms.Timer _initTimer;
        private System.Windows.Forms.Button _importGroupsButton;
        private System.Windows.Forms.SaveFileDialog _saveToDiskDialog;
        private System.Windows.Forms.OpenFileDialog _loadFromDiskDialog;
        private System.Windows.Forms.GroupBox _usersGroupBox;
        private System.Windows.Forms.Button _importUsersButton;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _usersView;
        private System.Windows.Forms.Button _deleteUserButton;
        private System.Windows.Forms.Button _editUserButton;
        private System.Windows.Forms.Button _addUserButton;
        private System.Windows.Forms.Timer _updateTimer;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _refreshButton;
        private System.Windows.Forms.ToolStripButton _loadFromDiskButton;
        private System.Windows.Forms.ToolStripButton _saveToDiskButton;
        private System.Windows.Forms.ToolStripLabel _label1;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.ToolStripLabel _labelOnlineUser;
        private System.Windows.Forms.ToolStripSeparator _separator1;
        private System.Windows.Forms.ToolStripSeparator _separator0;
        private System.Windows.Forms.Label _labelMode;
        private System.Windows.Forms.SaveFileDialog _saveBackupToDiskDialog;
        private System.Windows.Forms.OpenFileDialog _loadBackupFromDiskDialog;
    }
}
