namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
    partial class PortSubmoduleControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortSubmoduleControl));
            this._IPParameterPanel = new System.Windows.Forms.Panel();
            this.portControl = new PortConfigControl();
            this._IPParameterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _IPParameterPanel
            // 
            resources.ApplyResources(this._IPParameterPanel, "_IPParameterPanel");
            this._IPParameterPanel.Controls.Add(this.portControl);
            this._IPParameterPanel.Name = "_IPParameterPanel";
            // 
            // portControl
            // 
            resources.ApplyResources(this.portControl, "portControl");
            this.portControl.Name = "portControl";
            // 
            // PortSubmoduleControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._IPParameterPanel);
            this.Name = "PortSubmoduleControl";
            this._IPParameterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel _IPParameterPanel;
        private PortConfigControl portControl;
    }
}
