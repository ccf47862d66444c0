namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	partial class EtherCATDCStatPage
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATDCStatPage));
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btZeroValue = new System.Windows.Forms.ToolStripButton();
			this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._btZeroValue});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			// 
			// _btZeroValue
			// 
			this._btZeroValue.Name = "_btZeroValue";
			resources.ApplyResources(this._btZeroValue, "_btZeroValue");
			this._btZeroValue.Click += new System.EventHandler(this.btZeroValue_Click);
			// 
			// _parametersTree
			// 
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.DoNotShrinkColumnsAutomatically = true;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = true;
			this._parametersTree.Name = "_parametersTree";
			this._parametersTree.NoSearchStrings = false;
			this._parametersTree.OnlyWhenFocused = false;
			this._parametersTree.OpenEditOnDblClk = true;
			this._parametersTree.ReadOnly = false;
			this._parametersTree.Scrollable = true;
			this._parametersTree.ShowLines = true;
			this._parametersTree.ShowPlusMinus = true;
			this._parametersTree.ShowRootLines = true;
			this._parametersTree.ToggleOnDblClk = false;
			// 
			// EtherCATDCStatPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._parametersTree);
			this.Controls.Add(this._toolStrip);
			this.Name = "EtherCATDCStatPage";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btZeroValue;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
	}
}
