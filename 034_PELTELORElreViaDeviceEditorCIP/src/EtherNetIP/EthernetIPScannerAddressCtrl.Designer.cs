namespace PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP
{
  partial class EthernetIPScannerAddressCtrl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ComboBox _comboConfig;
    private System.Windows.Forms.Label _lblConfig;
    private System.Windows.Forms.Label _lblGateway;
    private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipGatewayCtrl;
    private System.Windows.Forms.Label _lblSubnetMask;
    private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipSubnetCtrl;
    private System.Windows.Forms.Label _lblIPAddress;
    private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressCtrl;
    private System.Windows.Forms.RadioButton _rbFixedIP;
    private System.Windows.Forms.GroupBox _grpFixedIP;
    private System.Windows.Forms.RadioButton _rbAutomaticIP;
    private System.Windows.Forms.GroupBox _grpAutomaticIP;
    private System.Windows.Forms.RadioButton _rbBootP;
    private System.Windows.Forms.RadioButton _rbDHCP;
    private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpEthSettings;
    private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grbGeneral;
    private System.Windows.Forms.Panel _pnAutomaticIP;
    private System.Windows.Forms.Panel _pnFixedIP;
    private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpOptions;
    private System.Windows.Forms.CheckBox _cbAutoReestablishConnections;
    private System.Windows.Forms.Panel _panelAddressSettings;
    private System.Windows.Forms.Panel _panelEthernetSettings;
    private System.Windows.Forms.Panel _panelOptions;
    private System.Windows.Forms.CheckBox _cbEnableQoS;
    private System.Windows.Forms.Label _lbWatchdogDatatype;
    private System.Windows.Forms.NumericUpDown _numWatchdog;
    private PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox _grpWatchdog;
    private System.Windows.Forms.CheckBox _cbWatchdogEnable;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetIPScannerAddressCtrl));
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this._grpWatchdog = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
      this._cbWatchdogEnable = new System.Windows.Forms.CheckBox();
      this._lbWatchdogDatatype = new System.Windows.Forms.Label();
      this._numWatchdog = new System.Windows.Forms.NumericUpDown();
      this._panelOptions = new System.Windows.Forms.Panel();
      this._grpOptions = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
      this._cbEnableQoS = new System.Windows.Forms.CheckBox();
      this._cbAutoReestablishConnections = new System.Windows.Forms.CheckBox();
      this._panelEthernetSettings = new System.Windows.Forms.Panel();
      this._grpEthSettings = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
      this._lblConfig = new System.Windows.Forms.Label();
      this._comboConfig = new System.Windows.Forms.ComboBox();
      this._panelAddressSettings = new System.Windows.Forms.Panel();
      this._grbGeneral = new PELTELOR.ElreVia.Controls.Controls.ExpandableGroupBox();
      this._grpAutomaticIP = new System.Windows.Forms.GroupBox();
      this._pnAutomaticIP = new System.Windows.Forms.Panel();
      this._rbBootP = new System.Windows.Forms.RadioButton();
      this._rbDHCP = new System.Windows.Forms.RadioButton();
      this._rbAutomaticIP = new System.Windows.Forms.RadioButton();
      this._grpFixedIP = new System.Windows.Forms.GroupBox();
      this._pnFixedIP = new System.Windows.Forms.Panel();
      this._ipAddressCtrl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
      this._lblIPAddress = new System.Windows.Forms.Label();
      this._ipGatewayCtrl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
      this._lblGateway = new System.Windows.Forms.Label();
      this._ipSubnetCtrl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
      this._lblSubnetMask = new System.Windows.Forms.Label();
      this._rbFixedIP = new System.Windows.Forms.RadioButton();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.panel1.SuspendLayout();
      this._grpWatchdog.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numWatchdog)).BeginInit();
      this._panelOptions.SuspendLayout();
      this._grpOptions.SuspendLayout();
      this._panelEthernetSettings.SuspendLayout();
      this._grpEthSettings.SuspendLayout();
      this._panelAddressSettings.SuspendLayout();
      this._grbGeneral.SuspendLayout();
      this._grpAutomaticIP.SuspendLayout();
      this._pnAutomaticIP.SuspendLayout();
      this._grpFixedIP.SuspendLayout();
      this._pnFixedIP.SuspendLayout();
      this.SuspendLayout();
      // 
      // pictureBox1
      // 
      resources.ApplyResources(this.pictureBox1, "pictureBox1");
      this.pictureBox1.Image = global::PELTELOR.ElreVia.DeviceEditorCIP.Strings.EtherNetIPLogo;
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.TabStop = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this._grpWatchdog);
      this.panel1.Controls.Add(this._panelOptions);
      this.panel1.Controls.Add(this._panelEthernetSettings);
      this.panel1.Controls.Add(this._panelAddressSettings);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // _grpWatchdog
      // 
      this._grpWatchdog.BackColor = System.Drawing.Color.Transparent;
      this._grpWatchdog.Controls.Add(this._cbWatchdogEnable);
      this._grpWatchdog.Controls.Add(this._lbWatchdogDatatype);
      this._grpWatchdog.Controls.Add(this._numWatchdog);
      resources.ApplyResources(this._grpWatchdog, "_grpWatchdog");
      this._grpWatchdog.ExpandedHeight = 131;
      this._grpWatchdog.HeaderTooltip = null;
      this._grpWatchdog.Name = "_grpWatchdog";
      // 
      // _cbWatchdogEnable
      // 
      resources.ApplyResources(this._cbWatchdogEnable, "_cbWatchdogEnable");
      this._cbWatchdogEnable.Checked = true;
      this._cbWatchdogEnable.CheckState = System.Windows.Forms.CheckState.Checked;
      this._cbWatchdogEnable.Name = "_cbWatchdogEnable";
      this._cbWatchdogEnable.UseVisualStyleBackColor = true;
      this._cbWatchdogEnable.CheckedChanged += new System.EventHandler(this._cbWatchdogEnable_CheckedChanged);
      // 
      // _lbWatchdogDatatype
      // 
      resources.ApplyResources(this._lbWatchdogDatatype, "_lbWatchdogDatatype");
      this._lbWatchdogDatatype.Name = "_lbWatchdogDatatype";
      // 
      // _numWatchdog
      // 
      resources.ApplyResources(this._numWatchdog, "_numWatchdog");
      this._numWatchdog.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this._numWatchdog.Name = "_numWatchdog";
      this._numWatchdog.ValueChanged += new System.EventHandler(this._numWatchdog_ValueChanged);
      // 
      // _panelOptions
      // 
      this._panelOptions.Controls.Add(this._grpOptions);
      resources.ApplyResources(this._panelOptions, "_panelOptions");
      this._panelOptions.Name = "_panelOptions";
      // 
      // _grpOptions
      // 
      this._grpOptions.BackColor = System.Drawing.Color.Transparent;
      this._grpOptions.Controls.Add(this._cbEnableQoS);
      this._grpOptions.Controls.Add(this._cbAutoReestablishConnections);
      resources.ApplyResources(this._grpOptions, "_grpOptions");
      this._grpOptions.ExpandedHeight = 66;
      this._grpOptions.HeaderTooltip = null;
      this._grpOptions.Name = "_grpOptions";
      // 
      // _cbEnableQoS
      // 
      resources.ApplyResources(this._cbEnableQoS, "_cbEnableQoS");
      this._cbEnableQoS.Name = "_cbEnableQoS";
      this._cbEnableQoS.UseVisualStyleBackColor = true;
      this._cbEnableQoS.CheckedChanged += new System.EventHandler(this._cbEnableQoS_CheckedChanged);
      // 
      // _cbAutoReestablishConnections
      // 
      resources.ApplyResources(this._cbAutoReestablishConnections, "_cbAutoReestablishConnections");
      this._cbAutoReestablishConnections.Name = "_cbAutoReestablishConnections";
      this._cbAutoReestablishConnections.UseVisualStyleBackColor = true;
      this._cbAutoReestablishConnections.CheckedChanged += new System.EventHandler(this._cbAutoReestablishConnections_CheckedChanged);
      // 
      // _panelEthernetSettings
      // 
      this._panelEthernetSettings.Controls.Add(this._grpEthSettings);
      resources.ApplyResources(this._panelEthernetSettings, "_panelEthernetSettings");
      this._panelEthernetSettings.Name = "_panelEthernetSettings";
      // 
      // _grpEthSettings
      // 
      this._grpEthSettings.BackColor = System.Drawing.Color.Transparent;
      this._grpEthSettings.Controls.Add(this._lblConfig);
      this._grpEthSettings.Controls.Add(this._comboConfig);
      resources.ApplyResources(this._grpEthSettings, "_grpEthSettings");
      this._grpEthSettings.ExpandedHeight = 52;
      this._grpEthSettings.HeaderTooltip = null;
      this._grpEthSettings.Name = "_grpEthSettings";
      // 
      // _lblConfig
      // 
      resources.ApplyResources(this._lblConfig, "_lblConfig");
      this._lblConfig.Name = "_lblConfig";
      // 
      // _comboConfig
      // 
      this._comboConfig.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._comboConfig.FormattingEnabled = true;
      this._comboConfig.Items.AddRange(new object[] {
            resources.GetString("_comboConfig.Items"),
            resources.GetString("_comboConfig.Items1"),
            resources.GetString("_comboConfig.Items2"),
            resources.GetString("_comboConfig.Items3"),
            resources.GetString("_comboConfig.Items4")});
      resources.ApplyResources(this._comboConfig, "_comboConfig");
      this._comboConfig.Name = "_comboConfig";
      this._comboConfig.SelectedIndexChanged += new System.EventHandler(this._comboConfig_SelectedIndexChanged);
      // 
      // _panelAddressSettings
      // 
      this._panelAddressSettings.Controls.Add(this._grbGeneral);
      resources.ApplyResources(this._panelAddressSettings, "_panelAddressSettings");
      this._panelAddressSettings.Name = "_panelAddressSettings";
      // 
      // _grbGeneral
      // 
      resources.ApplyResources(this._grbGeneral, "_grbGeneral");
      this._grbGeneral.BackColor = System.Drawing.Color.Transparent;
      this._grbGeneral.Controls.Add(this._grpAutomaticIP);
      this._grbGeneral.Controls.Add(this._grpFixedIP);
      this._grbGeneral.ExpandedHeight = 191;
      this._grbGeneral.HeaderTooltip = null;
      this._grbGeneral.Name = "_grbGeneral";
      // 
      // _grpAutomaticIP
      // 
      this._grpAutomaticIP.Controls.Add(this._pnAutomaticIP);
      this._grpAutomaticIP.Controls.Add(this._rbAutomaticIP);
      resources.ApplyResources(this._grpAutomaticIP, "_grpAutomaticIP");
      this._grpAutomaticIP.Name = "_grpAutomaticIP";
      this._grpAutomaticIP.TabStop = false;
      // 
      // _pnAutomaticIP
      // 
      this._pnAutomaticIP.Controls.Add(this._rbBootP);
      this._pnAutomaticIP.Controls.Add(this._rbDHCP);
      resources.ApplyResources(this._pnAutomaticIP, "_pnAutomaticIP");
      this._pnAutomaticIP.Name = "_pnAutomaticIP";
      // 
      // _rbBootP
      // 
      this._rbBootP.AutoCheck = false;
      resources.ApplyResources(this._rbBootP, "_rbBootP");
      this._rbBootP.Checked = true;
      this._rbBootP.Name = "_rbBootP";
      this._rbBootP.TabStop = true;
      this._rbBootP.UseVisualStyleBackColor = true;
      this._rbBootP.CheckedChanged += new System.EventHandler(this._rbBootP_CheckedChanged);
      this._rbBootP.Click += new System.EventHandler(this._rbBootP_Click);
      // 
      // _rbDHCP
      // 
      this._rbDHCP.AutoCheck = false;
      resources.ApplyResources(this._rbDHCP, "_rbDHCP");
      this._rbDHCP.Name = "_rbDHCP";
      this._rbDHCP.UseVisualStyleBackColor = true;
      this._rbDHCP.CheckedChanged += new System.EventHandler(this._rbDHCP_CheckedChanged);
      this._rbDHCP.Click += new System.EventHandler(this._rbDHCP_Click);
      // 
      // _rbAutomaticIP
      // 
      this._rbAutomaticIP.AutoCheck = false;
      resources.ApplyResources(this._rbAutomaticIP, "_rbAutomaticIP");
      this._rbAutomaticIP.BackColor = System.Drawing.Color.White;
      this._rbAutomaticIP.Name = "_rbAutomaticIP";
      this._rbAutomaticIP.TabStop = true;
      this._rbAutomaticIP.UseVisualStyleBackColor = false;
      this._rbAutomaticIP.CheckedChanged += new System.EventHandler(this._rbAutomaticIP_CheckedChanged);
      this._rbAutomaticIP.Click += new System.EventHandler(this._rbAutomaticIP_Click);
      // 
      // _grpFixedIP
      // 
      resources.ApplyResources(this._grpFixedIP, "_grpFixedIP");
      this._grpFixedIP.Controls.Add(this._pnFixedIP);
      this._grpFixedIP.Controls.Add(this._rbFixedIP);
      this._grpFixedIP.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
      this._grpFixedIP.Name = "_grpFixedIP";
      this._grpFixedIP.TabStop = false;
      // 
      // _pnFixedIP
      // 
      resources.ApplyResources(this._pnFixedIP, "_pnFixedIP");
      this._pnFixedIP.Controls.Add(this._ipAddressCtrl);
      this._pnFixedIP.Controls.Add(this._lblIPAddress);
      this._pnFixedIP.Controls.Add(this._ipGatewayCtrl);
      this._pnFixedIP.Controls.Add(this._lblGateway);
      this._pnFixedIP.Controls.Add(this._ipSubnetCtrl);
      this._pnFixedIP.Controls.Add(this._lblSubnetMask);
      this._pnFixedIP.Name = "_pnFixedIP";
      // 
      // _ipAddressCtrl
      // 
      this._ipAddressCtrl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
      this._ipAddressCtrl.BackColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources(this._ipAddressCtrl, "_ipAddressCtrl");
      this._ipAddressCtrl.Name = "_ipAddressCtrl";
      this._ipAddressCtrl.ReadOnly = false;
      this._ipAddressCtrl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipAddressCtrl_FieldChangedEvent);
      // 
      // _lblIPAddress
      // 
      resources.ApplyResources(this._lblIPAddress, "_lblIPAddress");
      this._lblIPAddress.Name = "_lblIPAddress";
      // 
      // _ipGatewayCtrl
      // 
      this._ipGatewayCtrl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
      this._ipGatewayCtrl.BackColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources(this._ipGatewayCtrl, "_ipGatewayCtrl");
      this._ipGatewayCtrl.Name = "_ipGatewayCtrl";
      this._ipGatewayCtrl.ReadOnly = false;
      this._ipGatewayCtrl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipGatewayCtrl_FieldChangedEvent);
      // 
      // _lblGateway
      // 
      resources.ApplyResources(this._lblGateway, "_lblGateway");
      this._lblGateway.Name = "_lblGateway";
      // 
      // _ipSubnetCtrl
      // 
      this._ipSubnetCtrl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
      this._ipSubnetCtrl.BackColor = System.Drawing.SystemColors.Window;
      resources.ApplyResources(this._ipSubnetCtrl, "_ipSubnetCtrl");
      this._ipSubnetCtrl.Name = "_ipSubnetCtrl";
      this._ipSubnetCtrl.ReadOnly = false;
      this._ipSubnetCtrl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this._ipSubnetCtrl_FieldChangedEvent);
      // 
      // _lblSubnetMask
      // 
      resources.ApplyResources(this._lblSubnetMask, "_lblSubnetMask");
      this._lblSubnetMask.Name = "_lblSubnetMask";
      // 
      // _rbFixedIP
      // 
      this._rbFixedIP.AutoCheck = false;
      resources.ApplyResources(this._rbFixedIP, "_rbFixedIP");
      this._rbFixedIP.BackColor = System.Drawing.Color.White;
      this._rbFixedIP.Checked = true;
      this._rbFixedIP.Name = "_rbFixedIP";
      this._rbFixedIP.TabStop = true;
      this._rbFixedIP.UseVisualStyleBackColor = false;
      this._rbFixedIP.CheckedChanged += new System.EventHandler(this._rbFixedIP_CheckedChanged);
      this._rbFixedIP.Click += new System.EventHandler(this._rbFixedIP_Click);
      // 
      // EthernetIPScannerAddressCtrl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
      this.Controls.Add(this.pictureBox1);
      this.Controls.Add(this.panel1);
      resources.ApplyResources(this, "$this");
      this.Name = "EthernetIPScannerAddressCtrl";
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.panel1.ResumeLayout(false);
      this._grpWatchdog.ResumeLayout(false);
      this._grpWatchdog.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._numWatchdog)).EndInit();
      this._panelOptions.ResumeLayout(false);
      this._grpOptions.ResumeLayout(false);
      this._grpOptions.PerformLayout();
      this._panelEthernetSettings.ResumeLayout(false);
      this._grpEthSettings.ResumeLayout(false);
      this._grpEthSettings.PerformLayout();
      this._panelAddressSettings.ResumeLayout(false);
      this._panelAddressSettings.PerformLayout();
      this._grbGeneral.ResumeLayout(false);
      this._grpAutomaticIP.ResumeLayout(false);
      this._grpAutomaticIP.PerformLayout();
      this._pnAutomaticIP.ResumeLayout(false);
      this._pnAutomaticIP.PerformLayout();
      this._grpFixedIP.ResumeLayout(false);
      this._grpFixedIP.PerformLayout();
      this._pnFixedIP.ResumeLayout(false);
      this._pnFixedIP.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
