namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    partial class StatusPageControlDevice
    {
        private System.ComponentModel.IContainer components;
        public PELTELOR.ElreVia.Controls.Controls.TreeTableView diagView;
        private System.Windows.Forms.Label _DiagnosisDataLabel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusPageControlDevice));
            this.diagView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._DiagnosisDataLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // diagView
            // 
            this.diagView.AllowColumnReorder = false;
            resources.ApplyResources(this.diagView, "diagView");
            this.diagView.AutoRestoreSelection = false;
            this.diagView.BackColor = System.Drawing.SystemColors.Window;
            this.diagView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.diagView.DoNotShrinkColumnsAutomatically = false;
            this.diagView.ForceFocusOnClick = false;
            this.diagView.GridLines = true;
            this.diagView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.diagView.HideSelection = false;
            this.diagView.ImmediateEdit = true;
            this.diagView.Indent = 20;
            this.diagView.KeepColumnWidthsAdjusted = false;
            this.diagView.Model = null;
            this.diagView.MultiSelect = true;
            this.diagView.Name = "diagView";
            this.diagView.NoSearchStrings = false;
            this.diagView.OnlyWhenFocused = false;
            this.diagView.OpenEditOnDblClk = true;
            this.diagView.ReadOnly = false;
            this.diagView.Scrollable = true;
            this.diagView.ShowLines = true;
            this.diagView.ShowPlusMinus = true;
            this.diagView.ShowRootLines = true;
            this.diagView.ToggleOnDblClk = false;
            // 
            // _DiagnosisDataLabel
            // 
            resources.ApplyResources(this._DiagnosisDataLabel, "_DiagnosisDataLabel");
            this._DiagnosisDataLabel.Name = "_DiagnosisDataLabel";
            // 
            // StatusPageControlDevice
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.diagView);
            this.Controls.Add(this._DiagnosisDataLabel);
            this.Name = "StatusPageControlDevice";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
