namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{
    partial class EthernetIPTargetAddressCtrl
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

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPTargetAddressCtrl));
            this._grbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this._lblIPAddress = new System.Windows.Forms.Label();
            this._ipAddressCtrl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this._grbGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            resources.ApplyResources(this._grbGeneral, "_grbGeneral");
            this._grbGeneral.BackColor = System.Drawing.Color.Transparent;
            this._grbGeneral.Controls.Add(this._lblIPAddress);
            this._grbGeneral.Controls.Add(this._ipAddressCtrl);
            this._grbGeneral.ExpandedHeight = 82;
            this._grbGeneral.HeaderTooltip = null;
            this._grbGeneral.Name = "_grbGeneral";
            resources.ApplyResources(this._lblIPAddress, "_lblIPAddress");
            this._lblIPAddress.Name = "_lblIPAddress";
            this._ipAddressCtrl.AddressBytes = new byte[4];
            this._ipAddressCtrl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressCtrl, "_ipAddressCtrl");
            this._ipAddressCtrl.Name = "_ipAddressCtrl";
            this._ipAddressCtrl.ReadOnly = false;
            this._ipAddressCtrl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipAddressCtrl_FieldChangedEvent);
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = ((System.Drawing.Image)(Strings.EtherNetIPLogo));
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this._grbGeneral);
            this.Name = "EthernetIPTargetAddressCtrl";
            resources.ApplyResources(this, "$this");
            this._grbGeneral.ResumeLayout(false);
            this._grbGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label _lblIPAddress;
        public PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressCtrl;
        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbGeneral;
    }
}
