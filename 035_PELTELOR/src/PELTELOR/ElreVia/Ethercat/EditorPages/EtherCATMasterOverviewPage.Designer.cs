#pragma warning disable 1591
namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	partial class EtherCATMasterOverviewPage
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATMasterOverviewPage));
			this._parametersTree = new global::PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btUpdateHistory = new System.Windows.Forms.ToolStripButton();
			this._btAutoUpdate = new System.Windows.Forms.ToolStripButton();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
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
			this._parametersTree.AfterEditAccepted += new global::PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this.ParametersTree_AfterEditAccepted);
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btUpdateHistory,
            this._btAutoUpdate});
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			// 
			// _btUpdateHistory
			// 
			this._btUpdateHistory.Name = "_btUpdateHistory";
			resources.ApplyResources(this._btUpdateHistory, "_btUpdateHistory");
			this._btUpdateHistory.Click += new System.EventHandler(this._btUpdateHistory_Click);
			// 
			// _btAutoUpdate
			// 
			this._btAutoUpdate.CheckOnClick = true;
			this._btAutoUpdate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btAutoUpdate, "_btAutoUpdate");
			this._btAutoUpdate.Name = "_btAutoUpdate";
			this._btAutoUpdate.Click += new System.EventHandler(this._btAutoUpdate_Click);
			// 
			// EtherCATMasterOverviewPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._parametersTree);
			this.Name = "EtherCATMasterOverviewPage";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private global::PELTELOR.ElreVia.Controls.Controls.TreeTableView _parametersTree;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btUpdateHistory;
		private System.Windows.Forms.ToolStripButton _btAutoUpdate;
	}
}
#pragma warning restore 1591
