namespace PELTELOR.ElreVia.DeviceEditorCIP.EthernetIP
{
    partial class EthernetIPTargetBootPCtrl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPTargetBootPCtrl));
            this._grbBootP = new System.Windows.Forms.GroupBox();
            this._pnBootP = new System.Windows.Forms.Panel();
            this._lblMACAdress = new System.Windows.Forms.Label();
            this._macAddressCtrl = new MACAddressControlLib.MACAddressControl();
            this._ckBootP = new System.Windows.Forms.CheckBox();
            this._grbBootP.SuspendLayout();
            this._pnBootP.SuspendLayout();
            this.SuspendLayout();
            this._grbBootP.Controls.Add(this._pnBootP);
            this._grbBootP.Controls.Add(this._ckBootP);
            resources.ApplyResources(this._grbBootP, "_grbBootP");
            this._grbBootP.Name = "_grbBootP";
            this._grbBootP.TabStop = false;
            this._pnBootP.Controls.Add(this._lblMACAdress);
            this._pnBootP.Controls.Add(this._macAddressCtrl);
            resources.ApplyResources(this._pnBootP, "_pnBootP");
            this._pnBootP.Name = "_pnBootP";
            resources.ApplyResources(this._lblMACAdress, "_lblMACAdress");
            this._lblMACAdress.Name = "_lblMACAdress";
            this._macAddressCtrl.AllowInternalTab = false;
            this._macAddressCtrl.AutoHeight = true;
            this._macAddressCtrl.BackColor = System.Drawing.SystemColors.Window;
            this._macAddressCtrl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._macAddressCtrl.Cursor = System.Windows.Forms.Cursors.IBeam;
            this._macAddressCtrl.FieldCount = 6;
            resources.ApplyResources(this._macAddressCtrl, "_macAddressCtrl");
            this._macAddressCtrl.Name = "_macAddressCtrl";
            this._macAddressCtrl.ReadOnly = false;
            this._macAddressCtrl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.ControlsContrib.Controls.FieldChangedEventArgs>(this._macAddressCtrl_FieldChangedEvent);
            resources.ApplyResources(this._ckBootP, "_ckBootP");
            this._ckBootP.Name = "_ckBootP";
            this._ckBootP.UseVisualStyleBackColor = true;
            this._ckBootP.CheckedChanged += new System.EventHandler(this._ckBootP_CheckedChanged);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._grbBootP);
            this.Name = "EthernetIPTargetBootPCtrl";
            resources.ApplyResources(this, "$this");
            this._grbBootP.ResumeLayout(false);
            this._grbBootP.PerformLayout();
            this._pnBootP.ResumeLayout(false);
            this._pnBootP.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox _grbBootP;
        private System.Windows.Forms.Panel _pnBootP;
        private System.Windows.Forms.Label _lblMACAdress;
        public MACAddressControlLib.MACAddressControl _macAddressCtrl;
        private System.Windows.Forms.CheckBox _ckBootP;
    }
}
