namespace Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard
{
    partial class CamTrackSegmentControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamTrackSegmentControl));
            this.txtMaxSegments = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtMaxSegments
            // 
            resources.ApplyResources(this.txtMaxSegments, "txtMaxSegments");
            this.txtMaxSegments.Name = "txtMaxSegments";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // CamTrackSegmentControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtMaxSegments);
            this.Controls.Add(this.label3);
            this.Name = "CamTrackSegmentControl";
            this.Load += new System.EventHandler(this.MotionTrackFileSegmentControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox txtMaxSegments;
        private System.Windows.Forms.Label label3;
    }
}
