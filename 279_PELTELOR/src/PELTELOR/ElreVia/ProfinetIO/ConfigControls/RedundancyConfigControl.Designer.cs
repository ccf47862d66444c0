namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    partial class RedundancyConfigControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyConfigControl));
            this.RedundancyPanel = new System.Windows.Forms.Panel();
            this._tbStationName = new System.Windows.Forms.TextBox();
            this.labelStationname2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._PortFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._PortDataLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.RedundancyPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // RedundancyPanel
            // 
            this.RedundancyPanel.Controls.Add(this._tbStationName);
            this.RedundancyPanel.Controls.Add(this.labelStationname2);
            this.RedundancyPanel.Controls.Add(this.label6);
            this.RedundancyPanel.Controls.Add(this._PortFlowLayoutPanel);
            this.RedundancyPanel.Controls.Add(this._PortDataLabel);
            resources.ApplyResources(this.RedundancyPanel, "RedundancyPanel");
            this.RedundancyPanel.Name = "RedundancyPanel";
            // 
            // _tbStationName
            // 
            resources.ApplyResources(this._tbStationName, "_tbStationName");
            this._tbStationName.Name = "_tbStationName";
            // 
            // labelStationname2
            // 
            resources.ApplyResources(this.labelStationname2, "labelStationname2");
            this.labelStationname2.Name = "labelStationname2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _PortFlowLayoutPanel
            // 
            resources.ApplyResources(this._PortFlowLayoutPanel, "_PortFlowLayoutPanel");
            this._PortFlowLayoutPanel.Name = "_PortFlowLayoutPanel";
            // 
            // _PortDataLabel
            // 
            resources.ApplyResources(this._PortDataLabel, "_PortDataLabel");
            this._PortDataLabel.Name = "_PortDataLabel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // RedundancyConfigControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.RedundancyPanel);
            this.Name = "RedundancyConfigControl";
            this.RedundancyPanel.ResumeLayout(false);
            this.RedundancyPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel RedundancyPanel;
        private System.Windows.Forms.TextBox _tbStationName;
        private System.Windows.Forms.Label labelStationname2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.FlowLayoutPanel _PortFlowLayoutPanel;
        private System.Windows.Forms.Label _PortDataLabel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
