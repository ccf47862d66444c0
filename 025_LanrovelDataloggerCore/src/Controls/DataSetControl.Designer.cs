namespace Lanrovel.Datalogger.Core.Controls
{
    partial class DataSetControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSetControl));
            this.cmbBxDataSets = new System.Windows.Forms.ComboBox();
            this.lblDataSet = new System.Windows.Forms.Label();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbBxDataSets
            // 
            resources.ApplyResources(this.cmbBxDataSets, "cmbBxDataSets");
            this.cmbBxDataSets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBxDataSets.FormattingEnabled = true;
            this.cmbBxDataSets.Name = "cmbBxDataSets";
            this.cmbBxDataSets.SelectedIndexChanged += new System.EventHandler(this.cmbBxDataSets_SelectedIndexChanged);
            // 
            // lblDataSet
            // 
            resources.ApplyResources(this.lblDataSet, "lblDataSet");
            this.lblDataSet.ForeColor = System.Drawing.Color.Black;
            this.lblDataSet.Name = "lblDataSet";
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.cmbBxDataSets);
            this.pnlMain.Controls.Add(this.lblDataSet);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // DataSetControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pnlMain);
            this.Name = "DataSetControl";
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox cmbBxDataSets;
        private System.Windows.Forms.Label lblDataSet;
        private System.Windows.Forms.Panel pnlMain;
    }
}
