namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
    partial class TaskGroupsWindow
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskGroupsWindow));
            this._ttv = new TaskGroupsTreeTableView();
            this._toolStrip = new System.Windows.Forms.ToolStrip();
            this._buttonAddGroup = new System.Windows.Forms.ToolStripButton();
            this._buttonRemoveGroup = new System.Windows.Forms.ToolStripButton();
            this._separatorAddRemove = new System.Windows.Forms.ToolStripSeparator();
            this._menuBar = new TD.SandBar.MenuBar();
            this._contextMenu = new TD.SandBar.MenuBarItem();
            this._toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttv
            // 
            this._ttv.AllowColumnReorder = false;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.AutoRestoreSelection = false;
            this._ttv.BackColor = System.Drawing.SystemColors.Window;
            this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttv.DoNotShrinkColumnsAutomatically = false;
            this._ttv.ForceFocusOnClick = true;
            this._ttv.GridLines = true;
            this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttv.ImmediateEdit = true;
            this._ttv.Indent = 30;
            this._ttv.KeepColumnWidthsAdjusted = false;
            this._ttv.Model = null;
            this._ttv.MultiSelect = false;
            this._ttv.Name = "_ttv";
            this._ttv.NoSearchStrings = false;
            this._ttv.OnlyWhenFocused = false;
            this._ttv.OpenEditOnDblClk = true;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = true;
            this._ttv.SmallImageList = null;
            this._ttv.ToggleOnDblClk = false;
            this._menuBar.SetSandBarMenu(this._ttv, this._contextMenu);
            this._ttv.SelectionChanged += new System.EventHandler(this.OnTaskGroupsSelectionChanged);
            // 
            // _toolStrip
            // 
            resources.ApplyResources(this._toolStrip, "_toolStrip");
            this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._buttonAddGroup,
            this._buttonRemoveGroup,
            this._separatorAddRemove});
            this._toolStrip.Name = "_toolStrip";
            // 
            // _buttonAddGroup
            // 
            this._buttonAddGroup.Image = Resources.Add;
            resources.ApplyResources(this._buttonAddGroup, "_buttonAddGroup");
            this._buttonAddGroup.Name = "_buttonAddGroup";
            this._buttonAddGroup.Click += new System.EventHandler(this.OnButtonAddGroupClick);
            // 
            // _buttonRemoveGroup
            // 
            this._buttonRemoveGroup.Image = Resources.Delete;
            resources.ApplyResources(this._buttonRemoveGroup, "_buttonRemoveGroup");
            this._buttonRemoveGroup.Name = "_buttonRemoveGroup";
            this._buttonRemoveGroup.Click += new System.EventHandler(this.OnButtonRemoveGroupClick);
            // 
            // _separatorAddRemove
            // 
            this._separatorAddRemove.Name = "_separatorAddRemove";
            resources.ApplyResources(this._separatorAddRemove, "_separatorAddRemove");
            // 
            // _menuBar
            // 
            this._menuBar.Guid = new System.Guid("8a7d958e-e8a9-4156-bb74-bd83b03ea2b3");
            this._menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
            this._contextMenu});
            resources.ApplyResources(this._menuBar, "_menuBar");
            this._menuBar.MdiButtonDisplay = default(TD.SandBar.MenuBar.MdiButtonDisplayMode);
            this._menuBar.Name = "_menuBar";
            this._menuBar.OwnerForm = null;
            this._menuBar.SetSandBarMenu(this._menuBar, this._contextMenu);
            this._menuBar.ShowMdiSystemMenu = false;
            // 
            // _contextMenu
            // 
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            // 
            // TaskGroupsWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._toolStrip);
            this.Controls.Add(this._ttv);
            this.Controls.Add(this._menuBar);
            this.Name = "TaskGroupsWindow";
            this._toolStrip.ResumeLayout(false);
            this._toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TaskGroupsTreeTableView _ttv;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _buttonAddGroup;
        private System.Windows.Forms.ToolStripButton _buttonRemoveGroup;
        private System.Windows.Forms.ToolStripSeparator _separatorAddRemove;
        private TD.SandBar.MenuBar _menuBar;
        private TD.SandBar.MenuBarItem _contextMenu;
        private TD.SandBar.MenuButtonItem _menuButtonItemAddEventHandler;
        private TD.SandBar.MenuButtonItem _menuButtonItemRemoveEventHandler;
    }
}
