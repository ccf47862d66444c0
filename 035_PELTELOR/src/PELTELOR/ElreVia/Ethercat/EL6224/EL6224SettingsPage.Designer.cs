namespace PELTELOR.ElreVia.Ethercat.EL6224
{
    partial class EL6224SettingsPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EL6224SettingsPage));
            this._groupboxSettings = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
            this.ckbDeviceIdent = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._ckbDeviceID = new System.Windows.Forms.CheckBox();
            this._ckbCheckVendor = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._panelVendor = new System.Windows.Forms.Panel();
            this._panelIdentification = new System.Windows.Forms.Panel();
            this._numCycleTime = new PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning();
            this._groupboxSettings.SuspendLayout();
            this.panel1.SuspendLayout();
            this._panelVendor.SuspendLayout();
            this._panelIdentification.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).BeginInit();
            this.SuspendLayout();
            // 
            // _groupboxSettings
            // 
            this._groupboxSettings.BackColor = System.Drawing.Color.Transparent;
            this._groupboxSettings.Controls.Add(this.panel1);
            this._groupboxSettings.Controls.Add(this.label2);
            this._groupboxSettings.Controls.Add(this.label1);
            this._groupboxSettings.Controls.Add(this._numCycleTime);
            this._groupboxSettings.ExpandedHeight = 159;
            resources.ApplyResources(this._groupboxSettings, "_groupboxSettings");
            this._groupboxSettings.HeaderTooltip = null;
            this._groupboxSettings.Name = "_groupboxSettings";
            // 
            // ckbDeviceIdent
            // 
            resources.ApplyResources(this.ckbDeviceIdent, "ckbDeviceIdent");
            this.ckbDeviceIdent.Name = "ckbDeviceIdent";
            this.ckbDeviceIdent.UseVisualStyleBackColor = true;
            this.ckbDeviceIdent.CheckedChanged += new System.EventHandler(this.ckbDeviceIdent_CheckedChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _ckbDeviceID
            // 
            resources.ApplyResources(this._ckbDeviceID, "_ckbDeviceID");
            this._ckbDeviceID.Name = "_ckbDeviceID";
            this._ckbDeviceID.UseVisualStyleBackColor = true;
            this._ckbDeviceID.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // _ckbCheckVendor
            // 
            resources.ApplyResources(this._ckbCheckVendor, "_ckbCheckVendor");
            this._ckbCheckVendor.Name = "_ckbCheckVendor";
            this._ckbCheckVendor.UseVisualStyleBackColor = true;
            this._ckbCheckVendor.CheckedChanged += new System.EventHandler(this._ckbCheckVendor_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._panelIdentification);
            this.panel1.Controls.Add(this._panelVendor);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // _panelVendor
            // 
            this._panelVendor.Controls.Add(this._ckbCheckVendor);
            this._panelVendor.Controls.Add(this._ckbDeviceID);
            resources.ApplyResources(this._panelVendor, "_panelVendor");
            this._panelVendor.Name = "_panelVendor";
            // 
            // _panelIdentification
            // 
            this._panelIdentification.Controls.Add(this.ckbDeviceIdent);
            resources.ApplyResources(this._panelIdentification, "_panelIdentification");
            this._panelIdentification.Name = "_panelIdentification";
            // 
            // _numCycleTime
            // 
            this._numCycleTime.DecimalPlaces = 1;
            resources.ApplyResources(this._numCycleTime, "_numCycleTime");
            this._numCycleTime.Name = "_numCycleTime";
            this._numCycleTime.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this._numCycleTime.ValueChanged += new System.EventHandler(this._numCycleTime_ValueChanged);
            // 
            // EL6224SettingsPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupboxSettings);
            this.Name = "EL6224SettingsPage";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.EL6224SettingsPage_Paint);
            this._groupboxSettings.ResumeLayout(false);
            this._groupboxSettings.PerformLayout();
            this.panel1.ResumeLayout(false);
            this._panelVendor.ResumeLayout(false);
            this._panelVendor.PerformLayout();
            this._panelIdentification.ResumeLayout(false);
            this._panelIdentification.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numCycleTime)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _groupboxSettings;
        private System.Windows.Forms.Label label1;
        private Ethercat.Controls.NumericUpDownWarning _numCycleTime;
        private System.Windows.Forms.CheckBox _ckbDeviceID;
        private System.Windows.Forms.CheckBox _ckbCheckVendor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox ckbDeviceIdent;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel _panelIdentification;
        private System.Windows.Forms.Panel _panelVendor;
    }
}
