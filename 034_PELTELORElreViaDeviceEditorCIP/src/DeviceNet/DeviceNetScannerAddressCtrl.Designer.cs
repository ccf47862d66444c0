namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    partial class DeviceNetScannerAddressCtrl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox _grpAdressSettings;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown _numNodeID;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceNetScannerAddressCtrl));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._grpAdressSettings = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this._numNodeID = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this._grpAdressSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeID)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = Strings.DeviceNetNewLogo;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // _grpAdressSettings
            // 
            this._grpAdressSettings.Controls.Add(this.label1);
            this._grpAdressSettings.Controls.Add(this._numNodeID);
            resources.ApplyResources(this._grpAdressSettings, "_grpAdressSettings");
            this._grpAdressSettings.Name = "_grpAdressSettings";
            this._grpAdressSettings.TabStop = false;
            this._grpAdressSettings.Tag = "";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _numNodeID
            // 
            resources.ApplyResources(this._numNodeID, "_numNodeID");
            this._numNodeID.Maximum = new decimal(new int[] {
            63,
            0,
            0,
            0});
            this._numNodeID.Name = "_numNodeID";
            this._numNodeID.ValueChanged += new System.EventHandler(this._numNodeAddress_ValueChanged);
            // 
            // DeviceNetScannerAddressCtrl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._grpAdressSettings);
            this.Controls.Add(this.pictureBox1);
            this.Name = "DeviceNetScannerAddressCtrl";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this._grpAdressSettings.ResumeLayout(false);
            this._grpAdressSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numNodeID)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
