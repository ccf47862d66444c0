namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	partial class OverviewControl
	{
		private System.ComponentModel.IContainer components;
		public PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTable;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton _DefaultIpButton;
		private System.Windows.Forms.ToolStripButton _IOUpdateIntervalButton;
		private System.Windows.Forms.ContextMenuStrip contextMenu;
		private System.Windows.Forms.ToolStripMenuItem DefaultIPMenuItem;
		private System.Windows.Forms.ToolStripMenuItem IOUpdateMenuItem;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OverviewControl));
			this._treeTable = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.DefaultIPMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.IOUpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this._DefaultIpButton = new System.Windows.Forms.ToolStripButton();
			this._IOUpdateIntervalButton = new System.Windows.Forms.ToolStripButton();
			this.contextMenu.SuspendLayout();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _treeTable
			// 
			this._treeTable.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTable, "_treeTable");
			this._treeTable.AutoRestoreSelection = false;
			this._treeTable.BackColor = System.Drawing.SystemColors.Window;
			this._treeTable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTable.ContextMenuStrip = this.contextMenu;
			this._treeTable.DoNotShrinkColumnsAutomatically = false;
			this._treeTable.ForceFocusOnClick = false;
			this._treeTable.GridLines = true;
			this._treeTable.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTable.HideSelection = false;
			this._treeTable.ImmediateEdit = true;
			this._treeTable.Indent = 20;
			this._treeTable.KeepColumnWidthsAdjusted = false;
			this._treeTable.Model = null;
			this._treeTable.MultiSelect = false;
			this._treeTable.Name = "_treeTable";
			this._treeTable.NoSearchStrings = false;
			this._treeTable.OnlyWhenFocused = false;
			this._treeTable.OpenEditOnDblClk = true;
			this._treeTable.ReadOnly = false;
			this._treeTable.Scrollable = true;
			this._treeTable.ShowLines = true;
			this._treeTable.ShowPlusMinus = true;
			this._treeTable.ShowRootLines = true;
			this._treeTable.ToggleOnDblClk = false;
			// 
			// contextMenu
			// 
			this.contextMenu.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.DefaultIPMenuItem,
			this.IOUpdateMenuItem});
			this.contextMenu.Name = "contextMenuStrip";
			resources.ApplyResources(this.contextMenu, "contextMenu");
			// 
			// DefaultIPMenuItem
			// 
			resources.ApplyResources(this.DefaultIPMenuItem, "DefaultIPMenuItem");
			this.DefaultIPMenuItem.Name = "DefaultIPMenuItem";
			this.DefaultIPMenuItem.Click += new System.EventHandler(this.DefaultIPMenuItem_Click);
			// 
			// IOUpdateMenuItem
			// 
			resources.ApplyResources(this.IOUpdateMenuItem, "IOUpdateMenuItem");
			this.IOUpdateMenuItem.Name = "IOUpdateMenuItem";
			this.IOUpdateMenuItem.Click += new System.EventHandler(this.IOUpdateMenuItem_Click);
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._DefaultIpButton,
			this._IOUpdateIntervalButton});
			this.toolStrip.Name = "toolStrip";
			// 
			// _DefaultIpButton
			// 
			this._DefaultIpButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._DefaultIpButton, "_DefaultIpButton");
			this._DefaultIpButton.Name = "_DefaultIpButton";
			this._DefaultIpButton.Click += new System.EventHandler(this._DefaultIpButton_Click);
			// 
			// _IOUpdateIntervalButton
			// 
			this._IOUpdateIntervalButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._IOUpdateIntervalButton, "_IOUpdateIntervalButton");
			this._IOUpdateIntervalButton.Name = "_IOUpdateIntervalButton";
			this._IOUpdateIntervalButton.Click += new System.EventHandler(this._IOUpdateIntervalButton_Click);
			// 
			// OverviewControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this._treeTable);
			this.Name = "OverviewControl";
			this.contextMenu.ResumeLayout(false);
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
