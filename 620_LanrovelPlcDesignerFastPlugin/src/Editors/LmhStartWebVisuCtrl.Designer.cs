namespace Lanrovel.PlcDesigner.Fast.Plugin.Editors
{
    partial class LmhStartWebVisuCtrl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LmhStartWebVisuCtrl));
            this.lbTcpIp = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btStartApplView = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbTcpIp
            // 
            resources.ApplyResources(this.lbTcpIp, "lbTcpIp");
            this.lbTcpIp.Name = "lbTcpIp";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btStartApplView
            // 
            resources.ApplyResources(this.btStartApplView, "btStartApplView");
            this.btStartApplView.Image = global::Lanrovel.PlcDesigner.Fast.Plugin.Properties.Resources.DiagnosticStartButton;
            this.btStartApplView.Name = "btStartApplView";
            this.btStartApplView.UseVisualStyleBackColor = true;
            this.btStartApplView.Click += new System.EventHandler(this.btStartApplView_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // LmhStartWebVisuCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbTcpIp);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btStartApplView);
            this.Controls.Add(this.label1);
            this.Name = "LmhStartWebVisuCtrl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lbTcpIp;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btStartApplView;
        private System.Windows.Forms.Label label1;
    }
}
