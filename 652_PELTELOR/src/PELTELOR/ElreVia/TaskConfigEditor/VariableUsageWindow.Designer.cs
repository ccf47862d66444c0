namespace PELTELOR.ElreVia.TaskConfigEditor
{
	partial class VariableUsageWindow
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableUsageWindow));
			this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._incompleteLabel = new System.Windows.Forms.Label();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._buttonShowCrossReferences = new System.Windows.Forms.ToolStripButton();
			this._buttonCopy = new System.Windows.Forms.ToolStripButton();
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
			this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._ttv.HideSelection = false;
			this._ttv.ImmediateEdit = true;
			this._ttv.Indent = 30;
			this._ttv.KeepColumnWidthsAdjusted = false;
			this._ttv.Model = null;
			this._ttv.MultiSelect = true;
			this._ttv.Name = "_ttv";
			this._ttv.NoSearchStrings = false;
			this._ttv.OnlyWhenFocused = false;
			this._ttv.OpenEditOnDblClk = true;
			this._ttv.ReadOnly = false;
			this._ttv.Scrollable = true;
			this._ttv.ShowLines = true;
			this._ttv.ShowPlusMinus = false;
			this._ttv.ShowRootLines = false;
			this._ttv.SmallImageList = null;
			this._ttv.ToggleOnDblClk = false;
			this._ttv.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
			this._ttv.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
			this._ttv.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnTreeTableViewKeyDown);
			this._ttv.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// _incompleteLabel
			// 
			this._incompleteLabel.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this._incompleteLabel, "_incompleteLabel");
			this._incompleteLabel.Name = "_incompleteLabel";
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._buttonShowCrossReferences,
			this._buttonCopy});
			this._toolStrip.Name = "_toolStrip";
			// 
			// _buttonShowCrossReferences
			// 
			this._buttonShowCrossReferences.Image = Resources.CrossRefSmall;
			this._buttonShowCrossReferences.Name = "_buttonShowCrossReferences";
			resources.ApplyResources(this._buttonShowCrossReferences, "_buttonShowCrossReferences");
			this._buttonShowCrossReferences.Click += new System.EventHandler(this._buttonShowCrossReferences_Click);
			// 
			// _buttonCopy
			// 
			this._buttonCopy.Image = Resources.Copy;
			this._buttonCopy.Name = "_buttonCopy";
			resources.ApplyResources(this._buttonCopy, "_buttonCopy");
			this._buttonCopy.Click += new System.EventHandler(this._buttonCopy_Click);
			// 
			// VariableUsageWindow
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._incompleteLabel);
			this.Controls.Add(this._ttv);
			this.Name = "VariableUsageWindow";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttv;
		private System.Windows.Forms.Label _incompleteLabel;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _buttonShowCrossReferences;
		private System.Windows.Forms.ToolStripButton _buttonCopy;
	}
}
