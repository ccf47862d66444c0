namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
    partial class RouterForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RouterForm));
            this.routerPage1 = new PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig.RouterPage();
            this.SuspendLayout();
            // 
            // routerPage1
            // 
            resources.ApplyResources(this.routerPage1, "routerPage1");
            this.routerPage1.Name = "routerPage1";
            // 
            // RouterForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.routerPage1);
            this.Name = "RouterForm";
            this.ResumeLayout(false);
        }

        #endregion

        private RouterPage routerPage1;
    }
}
