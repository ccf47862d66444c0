namespace PELTELOR.ElreVia.VisualStyles
{
    partial class VersionSelectionControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _noteLabel;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.Label label1;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VersionSelectionControl));
            this._noteLabel = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _noteLabel
            // 
            resources.ApplyResources(this._noteLabel, "_noteLabel");
            this._noteLabel.BackColor = System.Drawing.SystemColors.Info;
            this._noteLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._noteLabel.ForeColor = System.Drawing.Color.Blue;
            this._noteLabel.Name = "_noteLabel";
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
            // VersionSelectionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._noteLabel);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this.label1);
            this.MinimumSize = new System.Drawing.Size(580, 486);
            this.Name = "VersionSelectionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
