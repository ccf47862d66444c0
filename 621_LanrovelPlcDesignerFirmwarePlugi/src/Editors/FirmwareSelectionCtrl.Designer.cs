namespace Lanrovel.PlcDesigner.Firmware.Plugin.Editors
{
    partial class FirmwareSelectionCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FirmwareSelectionCtrl));
            this.label1 = new System.Windows.Forms.Label();
            this.cbFirmware = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOriginalVersion = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbBaseSafetyFirmware = new System.Windows.Forms.TextBox();
            this.tbUsedSafetyFirmware = new System.Windows.Forms.TextBox();
            this.lbBaseFirmware = new System.Windows.Forms.Label();
            this.lbSafetyFirmware = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbFirmware
            // 
            this.cbFirmware.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFirmware.FormattingEnabled = true;
            resources.ApplyResources(this.cbFirmware, "cbFirmware");
            this.cbFirmware.Name = "cbFirmware";
            this.cbFirmware.SelectedIndexChanged += new System.EventHandler(this.cbFirmware_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbOriginalVersion
            // 
            resources.ApplyResources(this.tbOriginalVersion, "tbOriginalVersion");
            this.tbOriginalVersion.Name = "tbOriginalVersion";
            this.tbOriginalVersion.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Lanrovel.PlcDesigner.Firmware.Plugin.Properties.Resources.ImageWarning;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tbBaseSafetyFirmware
            // 
            resources.ApplyResources(this.tbBaseSafetyFirmware, "tbBaseSafetyFirmware");
            this.tbBaseSafetyFirmware.Name = "tbBaseSafetyFirmware";
            this.tbBaseSafetyFirmware.ReadOnly = true;
            // 
            // tbUsedSafetyFirmware
            // 
            resources.ApplyResources(this.tbUsedSafetyFirmware, "tbUsedSafetyFirmware");
            this.tbUsedSafetyFirmware.Name = "tbUsedSafetyFirmware";
            this.tbUsedSafetyFirmware.ReadOnly = true;
            // 
            // lbBaseFirmware
            // 
            resources.ApplyResources(this.lbBaseFirmware, "lbBaseFirmware");
            this.lbBaseFirmware.Name = "lbBaseFirmware";
            // 
            // lbSafetyFirmware
            // 
            resources.ApplyResources(this.lbSafetyFirmware, "lbSafetyFirmware");
            this.lbSafetyFirmware.Name = "lbSafetyFirmware";
            // 
            // FirmwareSelectionCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbSafetyFirmware);
            this.Controls.Add(this.lbBaseFirmware);
            this.Controls.Add(this.tbUsedSafetyFirmware);
            this.Controls.Add(this.tbBaseSafetyFirmware);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbOriginalVersion);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbFirmware);
            this.Controls.Add(this.label1);
            this.Name = "FirmwareSelectionCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbFirmware;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbOriginalVersion;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbBaseSafetyFirmware;
        private System.Windows.Forms.TextBox tbUsedSafetyFirmware;
        private System.Windows.Forms.Label lbBaseFirmware;
        private System.Windows.Forms.Label lbSafetyFirmware;
    }
}
