namespace PELTELOR.ElreVia.ProfinetIO.Options
{
    partial class ProfinetOptionControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox _ckbCreateLogicalDevices;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProfinetOptionControl));
            this._ckbCreateLogicalDevices = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _ckbCreateLogicalDevices
            // 
            resources.ApplyResources(this._ckbCreateLogicalDevices, "_ckbCreateLogicalDevices");
            this._ckbCreateLogicalDevices.Name = "_ckbCreateLogicalDevices";
            this._ckbCreateLogicalDevices.UseVisualStyleBackColor = true;
            // 
            // ProfinetOptionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ckbCreateLogicalDevices);
            this.Name = "ProfinetOptionControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
