namespace PELTELOR.ElreVia.LibManEditor.AddManagedLibrary.BrowserControl
{
	partial class AddManagedLibraryBrowserControl
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddManagedLibraryBrowserControl));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._categoryViewButton = new System.Windows.Forms.ToolStripButton();
			this._listViewButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this._resultView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._timer = new System.Windows.Forms.Timer(this.components);
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this._categoryViewButton,
				this._listViewButton,
				this.toolStripSeparator1});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _categoryViewButton
			// 
			this._categoryViewButton.Checked = true;
			this._categoryViewButton.CheckState = System.Windows.Forms.CheckState.Checked;
			this._categoryViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._categoryViewButton, "_categoryViewButton");
			this._categoryViewButton.Name = "_categoryViewButton";
			this._categoryViewButton.Click += new System.EventHandler(this.OnCategoryViewButtonClick);
			// 
			// _listViewButton
			// 
			this._listViewButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this._listViewButton, "_listViewButton");
			this._listViewButton.Name = "_listViewButton";
			this._listViewButton.Click += new System.EventHandler(this.OnListViewButtonClick);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// _resultView
			// 
			this._resultView.AllowColumnReorder = false;
			this._resultView.AutoRestoreSelection = false;
			this._resultView.BackColor = System.Drawing.SystemColors.Window;
			this._resultView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this._resultView, "_resultView");
			this._resultView.DoNotShrinkColumnsAutomatically = false;
			this._resultView.ForceFocusOnClick = false;
			this._resultView.GridLines = false;
			this._resultView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._resultView.ImmediateEdit = false;
			this._resultView.Indent = 20;
			this._resultView.KeepColumnWidthsAdjusted = false;
			this._resultView.Model = null;
			this._resultView.MultiSelect = true;
			this._resultView.Name = "_resultView";
			this._resultView.NoSearchStrings = false;
			this._resultView.OnlyWhenFocused = false;
			this._resultView.OpenEditOnDblClk = false;
			this._resultView.ReadOnly = false;
			this._resultView.Scrollable = true;
			this._resultView.ShowLines = true;
			this._resultView.ShowPlusMinus = true;
			this._resultView.ShowRootLines = true;
			this._resultView.ToggleOnDblClk = false;
			this._resultView.SelectionChanged += new System.EventHandler(this.OnResultViewSelectionChanged);
			this._resultView.DoubleClick += new System.EventHandler(this.OnResultViewDoubleClick);
			// 
			// _timer
			// 
			this._timer.Enabled = true;
			this._timer.Tick += new System.EventHandler(this.OnTimerTick);
			// 
			// AddManagedLibraryBrowserControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._resultView);
			this.Controls.Add(this._toolStrip);
			this.Name = "LibraryBrowserControl2";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _categoryViewButton;
		private System.Windows.Forms.ToolStripButton _listViewButton;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _resultView;
		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
	}
}
