namespace PELTELOR.ElreVia.LibManEditor
{
	partial class RebrandedLibVersionSelectionControl
	{
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Releases the used resources.
		/// </summary>
		/// <param name="disposing">true, if managed resources should be disposed.</param>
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RebrandedLibVersionSelectionControl));
			this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.label1 = new System.Windows.Forms.Label();
			this._noteLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _treeTableView
			// 
			this._treeTableView.AllowColumnReorder = false;
			resources.ApplyResources(this._treeTableView, "_treeTableView");
			this._treeTableView.AutoRestoreSelection = false;
			this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._treeTableView.DoNotShrinkColumnsAutomatically = false;
			this._treeTableView.ForceFocusOnClick = false;
			this._treeTableView.GridLines = false;
			this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._treeTableView.HideSelection = false;
			this._treeTableView.ImmediateEdit = false;
			this._treeTableView.Indent = 20;
			this._treeTableView.KeepColumnWidthsAdjusted = true;
			this._treeTableView.Model = null;
			this._treeTableView.MultiSelect = false;
			this._treeTableView.Name = "_treeTableView";
			this._treeTableView.NoSearchStrings = false;
			this._treeTableView.OnlyWhenFocused = false;
			this._treeTableView.OpenEditOnDblClk = true;
			this._treeTableView.ReadOnly = false;
			this._treeTableView.Scrollable = true;
			this._treeTableView.ShowLines = false;
			this._treeTableView.ShowPlusMinus = false;
			this._treeTableView.ShowRootLines = false;
			this._treeTableView.ToggleOnDblClk = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _noteLabel
			// 
			resources.ApplyResources(this._noteLabel, "_noteLabel");
			this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
			this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._noteLabel.ForeColor = System.Drawing.Color.Blue;
			this._noteLabel.Name = "_noteLabel";
			// 
			// RebrandedLibVersionSelectionControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._noteLabel);
			this.Controls.Add(this._treeTableView);
			this.Controls.Add(this.label1);
			this.Name = "RebrandedLibVersionSelectionControl";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label _noteLabel;
	}
}
