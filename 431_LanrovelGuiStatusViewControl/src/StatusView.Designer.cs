namespace Lanrovel.Gui.StatusViewControl
{
    partial class StatusView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusView));
            this.StatusStripControl = new System.Windows.Forms.StatusStrip();
            this.DriveFaultStateLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ConnectionStateLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.STOStateLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ControllerStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.ApplicationStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.paramSavedStateLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.offlineDataChanged = new System.Windows.Forms.ToolStripStatusLabel();
            this.ActiveProtectionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelWriteAccessProtection = new System.Windows.Forms.ToolStripStatusLabel();
            this.ProductCodeLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.icons = new System.Windows.Forms.ImageList(this.components);
            this.StatusStripControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // StatusStripControl
            // 
            this.StatusStripControl.AllowMerge = false;
            resources.ApplyResources(this.StatusStripControl, "StatusStripControl");
            this.StatusStripControl.BackColor = System.Drawing.SystemColors.Control;
            this.StatusStripControl.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DriveFaultStateLabel,
            this.ConnectionStateLabel,
            this.STOStateLabel,
            this.ControllerStatusLabel,
            this.ApplicationStatusLabel,
            this.paramSavedStateLabel,
            this.offlineDataChanged,
            this.ActiveProtectionLabel,
            this.toolStripStatusLabelWriteAccessProtection,
            this.ProductCodeLabel});
            this.StatusStripControl.Name = "StatusStripControl";
            this.StatusStripControl.SizingGrip = false;
            // 
            // DriveFaultStateLabel
            // 
            resources.ApplyResources(this.DriveFaultStateLabel, "DriveFaultStateLabel");
            this.DriveFaultStateLabel.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
            this.DriveFaultStateLabel.Name = "DriveFaultStateLabel";
            // 
            // ConnectionStateLabel
            // 
            resources.ApplyResources(this.ConnectionStateLabel, "ConnectionStateLabel");
            this.ConnectionStateLabel.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
            this.ConnectionStateLabel.Name = "ConnectionStateLabel";
            // 
            // STOStateLabel
            // 
            resources.ApplyResources(this.STOStateLabel, "STOStateLabel");
            this.STOStateLabel.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
            this.STOStateLabel.Name = "STOStateLabel";
            // 
            // ControllerStatusLabel
            // 
            this.ControllerStatusLabel.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.ControllerStatusLabel, "ControllerStatusLabel");
            this.ControllerStatusLabel.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
            this.ControllerStatusLabel.Name = "ControllerStatusLabel";
            // 
            // ApplicationStatusLabel
            // 
            this.ApplicationStatusLabel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ApplicationStatusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            resources.ApplyResources(this.ApplicationStatusLabel, "ApplicationStatusLabel");
            this.ApplicationStatusLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.ApplicationStatusLabel.Name = "ApplicationStatusLabel";
            // 
            // paramSavedStateLabel
            // 
            this.paramSavedStateLabel.BackColor = System.Drawing.Color.DarkOrange;
            this.paramSavedStateLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            resources.ApplyResources(this.paramSavedStateLabel, "paramSavedStateLabel");
            this.paramSavedStateLabel.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
            this.paramSavedStateLabel.Name = "paramSavedStateLabel";
            // 
            // offlineDataChanged
            // 
            resources.ApplyResources(this.offlineDataChanged, "offlineDataChanged");
            this.offlineDataChanged.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.offlineDataChanged.Name = "offlineDataChanged";
            // 
            // ActiveProtectionLabel
            // 
            this.ActiveProtectionLabel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.ActiveProtectionLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            resources.ApplyResources(this.ActiveProtectionLabel, "ActiveProtectionLabel");
            this.ActiveProtectionLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.ActiveProtectionLabel.Name = "ActiveProtectionLabel";
            // 
            // toolStripStatusLabelWriteAccessProtection
            // 
            this.toolStripStatusLabelWriteAccessProtection.BackColor = System.Drawing.SystemColors.ControlDark;
            this.toolStripStatusLabelWriteAccessProtection.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            resources.ApplyResources(this.toolStripStatusLabelWriteAccessProtection, "toolStripStatusLabelWriteAccessProtection");
            this.toolStripStatusLabelWriteAccessProtection.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.toolStripStatusLabelWriteAccessProtection.Name = "toolStripStatusLabelWriteAccessProtection";
            // 
            // ProductCodeLabel
            // 
            this.ProductCodeLabel.BackColor = System.Drawing.SystemColors.ControlDark;
            resources.ApplyResources(this.ProductCodeLabel, "ProductCodeLabel");
            this.ProductCodeLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
            this.ProductCodeLabel.Name = "ProductCodeLabel";
            // 
            // icons
            // 
            this.icons.ColorDepth = System.Windows.Forms.ColorDepth.Depth16Bit;
            resources.ApplyResources(this.icons, "icons");
            this.icons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // StatusView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.StatusStripControl);
            this.Name = "StatusView";
            resources.ApplyResources(this, "$this");
            this.StatusStripControl.ResumeLayout(false);
            this.StatusStripControl.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.StatusStrip StatusStripControl;
        private System.Windows.Forms.ToolStripStatusLabel ControllerStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel ApplicationStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel ConnectionStateLabel;
        private System.Windows.Forms.ToolStripStatusLabel paramSavedStateLabel;
        private System.Windows.Forms.ToolStripStatusLabel ActiveProtectionLabel;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelWriteAccessProtection;
        private System.Windows.Forms.ToolStripStatusLabel STOStateLabel;
        private System.Windows.Forms.ToolStripStatusLabel ProductCodeLabel;
        private System.Windows.Forms.ToolStripStatusLabel offlineDataChanged;
        private System.Windows.Forms.ToolStripStatusLabel DriveFaultStateLabel;
        private System.Windows.Forms.ImageList icons;
    }
}
