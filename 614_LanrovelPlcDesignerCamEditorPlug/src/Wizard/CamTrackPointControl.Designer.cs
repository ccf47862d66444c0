namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    partial class CamTrackPointControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamTrackPointControl));
            this.txtMaxPoints = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmbPointDistribution = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // txtMaxPoints
            // 
            resources.ApplyResources(this.txtMaxPoints, "txtMaxPoints");
            this.txtMaxPoints.Name = "txtMaxPoints";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cmbPointDistribution
            // 
            resources.ApplyResources(this.cmbPointDistribution, "cmbPointDistribution");
            this.cmbPointDistribution.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPointDistribution.FormattingEnabled = true;
            this.cmbPointDistribution.Items.AddRange(new object[] {
            resources.GetString("cmbPointDistribution.Items"),
            resources.GetString("cmbPointDistribution.Items1")});
            this.cmbPointDistribution.Name = "cmbPointDistribution";
            // 
            // CamTrackPointControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cmbPointDistribution);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtMaxPoints);
            this.Controls.Add(this.label3);
            this.Name = "CamTrackPointControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtMaxPoints;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbPointDistribution;
    }
}
