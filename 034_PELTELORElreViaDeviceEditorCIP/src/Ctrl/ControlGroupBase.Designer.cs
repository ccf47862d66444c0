namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    partial class ControlGroupBase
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ControlGroupBase));
            this.SuspendLayout();
            // 
            // ControlGroupBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Name = "ControlGroupBase";
            this.ResumeLayout(false);
        }
    }
}
