namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
    partial class FieldBusProfibusForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldBusProfibusForm));
            this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterControl_2342_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2342_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2343_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2348_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2348_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelCan = new System.Windows.Forms.Panel();
            this.panelDipSwitch = new System.Windows.Forms.Panel();
            this.profibusDipSwitchControl1 = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus.ProfibusDipSwitchControl();
            this.ledControl_2349_000_3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl_234A_008 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_007 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_005 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_004 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_009 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_234A_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterDialogLabelEventCounter = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.ledControl_2349_000_2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_2349_000_1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_2349_000_0 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterDialogLabelProfibus = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.ledControl_2348_001 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterValueComponent_2348_001 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.panelWarning = new System.Windows.Forms.Panel();
            this.labelWorkaroundi510 = new System.Windows.Forms.Label();
            this.labelWorkaroundi550 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.fieldbusMappingTableControl = new Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl();
            this.parameterDialogLabelPdoSelection = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.cbxSelectedPdo = new System.Windows.Forms.ComboBox();
            this.panelCan.SuspendLayout();
            this.panelDipSwitch.SuspendLayout();
            this.panelWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // parameterControl_2342_001
            // 
            this.parameterControl_2342_001.AllowEdit = false;
            this.parameterControl_2342_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_2342_001, "parameterControl_2342_001");
            this.parameterControl_2342_001.Name = "parameterControl_2342_001";
            this.parameterControl_2342_001.ParameterId = "I2342:1";
            this.parameterControl_2342_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2342_002
            // 
            this.parameterControl_2342_002.AllowEdit = false;
            this.parameterControl_2342_002.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_2342_002, "parameterControl_2342_002");
            this.parameterControl_2342_002.Name = "parameterControl_2342_002";
            this.parameterControl_2342_002.ParameterId = "I2342:2";
            this.parameterControl_2342_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2343_000
            // 
            this.parameterControl_2343_000.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_2343_000, "parameterControl_2343_000");
            this.parameterControl_2343_000.Name = "parameterControl_2343_000";
            this.parameterControl_2343_000.ParameterId = "I2343:0";
            this.parameterControl_2343_000.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2348_002
            // 
            this.parameterControl_2348_002.AllowEdit = false;
            this.parameterControl_2348_002.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_2348_002, "parameterControl_2348_002");
            this.parameterControl_2348_002.Name = "parameterControl_2348_002";
            this.parameterControl_2348_002.ParameterId = "I2348:2";
            this.parameterControl_2348_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2348_001
            // 
            this.parameterControl_2348_001.AllowEdit = false;
            this.parameterControl_2348_001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl_2348_001, "parameterControl_2348_001");
            this.parameterControl_2348_001.Name = "parameterControl_2348_001";
            this.parameterControl_2348_001.ParameterId = "I2348:1";
            this.parameterControl_2348_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelCan
            // 
            resources.ApplyResources(this.panelCan, "panelCan");
            this.panelCan.Controls.Add(this.panelDipSwitch);
            this.panelCan.Controls.Add(this.ledControl_2349_000_3);
            this.panelCan.Controls.Add(this.parameterControl_234A_008);
            this.panelCan.Controls.Add(this.parameterControl_234A_007);
            this.panelCan.Controls.Add(this.parameterControl_234A_006);
            this.panelCan.Controls.Add(this.parameterControl_234A_005);
            this.panelCan.Controls.Add(this.parameterControl_234A_004);
            this.panelCan.Controls.Add(this.parameterControl_234A_003);
            this.panelCan.Controls.Add(this.parameterControl_234A_002);
            this.panelCan.Controls.Add(this.parameterControl_234A_009);
            this.panelCan.Controls.Add(this.parameterControl_234A_001);
            this.panelCan.Controls.Add(this.parameterDialogLabelEventCounter);
            this.panelCan.Controls.Add(this.ledControl_2349_000_2);
            this.panelCan.Controls.Add(this.ledControl_2349_000_1);
            this.panelCan.Controls.Add(this.ledControl_2349_000_0);
            this.panelCan.Controls.Add(this.parameterDialogLabelProfibus);
            this.panelCan.Controls.Add(this.ledControl_2348_001);
            this.panelCan.Controls.Add(this.parameterControl_2342_001);
            this.panelCan.Controls.Add(this.parameterControl_2348_002);
            this.panelCan.Controls.Add(this.parameterControl_2342_002);
            this.panelCan.Controls.Add(this.parameterControl_2348_001);
            this.panelCan.Name = "panelCan";
            // 
            // panelDipSwitch
            // 
            resources.ApplyResources(this.panelDipSwitch, "panelDipSwitch");
            this.panelDipSwitch.Controls.Add(this.parameterControl_2343_000);
            this.panelDipSwitch.Controls.Add(this.profibusDipSwitchControl1);
            this.panelDipSwitch.Name = "panelDipSwitch";
            // 
            // profibusDipSwitchControl1
            // 
            resources.ApplyResources(this.profibusDipSwitchControl1, "profibusDipSwitchControl1");
            this.profibusDipSwitchControl1.Name = "profibusDipSwitchControl1";
            this.profibusDipSwitchControl1.ParameterId = "I2343:0";
            this.profibusDipSwitchControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl_2349_000_3
            // 
            resources.ApplyResources(this.ledControl_2349_000_3, "ledControl_2349_000_3");
            this.ledControl_2349_000_3.BitExpression = null;
            this.ledControl_2349_000_3.BitIndex = 3;
            this.ledControl_2349_000_3.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledControl_2349_000_3.Name = "ledControl_2349_000_3";
            this.ledControl_2349_000_3.ParameterId = "I2349:0";
            this.ledControl_2349_000_3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_008
            // 
            this.parameterControl_234A_008.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_008, "parameterControl_234A_008");
            this.parameterControl_234A_008.Name = "parameterControl_234A_008";
            this.parameterControl_234A_008.ParameterId = "I234A:8";
            this.parameterControl_234A_008.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_007
            // 
            this.parameterControl_234A_007.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_007, "parameterControl_234A_007");
            this.parameterControl_234A_007.Name = "parameterControl_234A_007";
            this.parameterControl_234A_007.ParameterId = "I234A:7";
            this.parameterControl_234A_007.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_006
            // 
            this.parameterControl_234A_006.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_006, "parameterControl_234A_006");
            this.parameterControl_234A_006.Name = "parameterControl_234A_006";
            this.parameterControl_234A_006.ParameterId = "I234A:6";
            this.parameterControl_234A_006.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_005
            // 
            this.parameterControl_234A_005.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_005, "parameterControl_234A_005");
            this.parameterControl_234A_005.Name = "parameterControl_234A_005";
            this.parameterControl_234A_005.ParameterId = "I234A:5";
            this.parameterControl_234A_005.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_004
            // 
            this.parameterControl_234A_004.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_004, "parameterControl_234A_004");
            this.parameterControl_234A_004.Name = "parameterControl_234A_004";
            this.parameterControl_234A_004.ParameterId = "I234A:4";
            this.parameterControl_234A_004.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_003
            // 
            this.parameterControl_234A_003.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_003, "parameterControl_234A_003");
            this.parameterControl_234A_003.Name = "parameterControl_234A_003";
            this.parameterControl_234A_003.ParameterId = "I234A:3";
            this.parameterControl_234A_003.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_002
            // 
            this.parameterControl_234A_002.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_002, "parameterControl_234A_002");
            this.parameterControl_234A_002.Name = "parameterControl_234A_002";
            this.parameterControl_234A_002.ParameterId = "I234A:2";
            this.parameterControl_234A_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_009
            // 
            this.parameterControl_234A_009.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_009, "parameterControl_234A_009");
            this.parameterControl_234A_009.Name = "parameterControl_234A_009";
            this.parameterControl_234A_009.ParameterId = "I234A:9";
            this.parameterControl_234A_009.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_234A_001
            // 
            this.parameterControl_234A_001.AllowEdit = false;
            resources.ApplyResources(this.parameterControl_234A_001, "parameterControl_234A_001");
            this.parameterControl_234A_001.Name = "parameterControl_234A_001";
            this.parameterControl_234A_001.ParameterId = "I234A:1";
            this.parameterControl_234A_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterDialogLabelEventCounter
            // 
            resources.ApplyResources(this.parameterDialogLabelEventCounter, "parameterDialogLabelEventCounter");
            this.parameterDialogLabelEventCounter.Name = "parameterDialogLabelEventCounter";
            // 
            // ledControl_2349_000_2
            // 
            resources.ApplyResources(this.ledControl_2349_000_2, "ledControl_2349_000_2");
            this.ledControl_2349_000_2.BitExpression = null;
            this.ledControl_2349_000_2.BitIndex = 2;
            this.ledControl_2349_000_2.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledControl_2349_000_2.Name = "ledControl_2349_000_2";
            this.ledControl_2349_000_2.ParameterId = "I2349:0";
            this.ledControl_2349_000_2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl_2349_000_1
            // 
            resources.ApplyResources(this.ledControl_2349_000_1, "ledControl_2349_000_1");
            this.ledControl_2349_000_1.BitExpression = null;
            this.ledControl_2349_000_1.BitIndex = 1;
            this.ledControl_2349_000_1.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledControl_2349_000_1.Name = "ledControl_2349_000_1";
            this.ledControl_2349_000_1.ParameterId = "I2349:0";
            this.ledControl_2349_000_1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl_2349_000_0
            // 
            resources.ApplyResources(this.ledControl_2349_000_0, "ledControl_2349_000_0");
            this.ledControl_2349_000_0.BitExpression = null;
            this.ledControl_2349_000_0.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledControl_2349_000_0.Name = "ledControl_2349_000_0";
            this.ledControl_2349_000_0.ParameterId = "I2349:0";
            this.ledControl_2349_000_0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterDialogLabelProfibus
            // 
            resources.ApplyResources(this.parameterDialogLabelProfibus, "parameterDialogLabelProfibus");
            this.parameterDialogLabelProfibus.Name = "parameterDialogLabelProfibus";
            // 
            // ledControl_2348_001
            // 
            this.ledControl_2348_001.BitExpression = null;
            resources.ApplyResources(this.ledControl_2348_001, "ledControl_2348_001");
            this.ledControl_2348_001.Name = "ledControl_2348_001";
            this.ledControl_2348_001.ParameterId = null;
            this.ledControl_2348_001.TextRequired = false;
            // 
            // parameterValueComponent_2348_001
            // 
            this.parameterValueComponent_2348_001.ParameterId = "I2348:1";
            this.parameterValueComponent_2348_001.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_2348_001.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_2308_000_ParameterResultNotified);
            // 
            // panelWarning
            // 
            this.panelWarning.Controls.Add(this.labelWorkaroundi510);
            this.panelWarning.Controls.Add(this.labelWorkaroundi550);
            this.panelWarning.Controls.Add(this.label1);
            this.panelWarning.Controls.Add(this.pictureBoxWarning);
            resources.ApplyResources(this.panelWarning, "panelWarning");
            this.panelWarning.Name = "panelWarning";
            // 
            // labelWorkaroundi510
            // 
            resources.ApplyResources(this.labelWorkaroundi510, "labelWorkaroundi510");
            this.labelWorkaroundi510.Name = "labelWorkaroundi510";
            // 
            // labelWorkaroundi550
            // 
            resources.ApplyResources(this.labelWorkaroundi550, "labelWorkaroundi550");
            this.labelWorkaroundi550.Name = "labelWorkaroundi550";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = Pictures.message_warning_40x40;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            // 
            // fieldbusMappingTableControl
            // 
            resources.ApplyResources(this.fieldbusMappingTableControl, "fieldbusMappingTableControl");
            this.fieldbusMappingTableControl.AppliedPdoType = Lanrovel.Gui.CommonDialogs.PdoType.Rpdo;
            this.fieldbusMappingTableControl.MappingParameter = null;
            this.fieldbusMappingTableControl.Name = "fieldbusMappingTableControl";
            this.fieldbusMappingTableControl.ReadOnly = false;
            this.fieldbusMappingTableControl.ShowEdit = true;
            this.fieldbusMappingTableControl.ShowOnlyMappedParameter = false;
            this.fieldbusMappingTableControl.Title = null;
            // 
            // parameterDialogLabelPdoSelection
            // 
            resources.ApplyResources(this.parameterDialogLabelPdoSelection, "parameterDialogLabelPdoSelection");
            this.parameterDialogLabelPdoSelection.Name = "parameterDialogLabelPdoSelection";
            // 
            // cbxSelectedPdo
            // 
            this.cbxSelectedPdo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbxSelectedPdo, "cbxSelectedPdo");
            this.cbxSelectedPdo.FormattingEnabled = true;
            this.cbxSelectedPdo.Items.AddRange(new object[] {
            resources.GetString("cbxSelectedPdo.Items"),
            resources.GetString("cbxSelectedPdo.Items1")});
            this.cbxSelectedPdo.Name = "cbxSelectedPdo";
            this.cbxSelectedPdo.SelectedIndexChanged += new System.EventHandler(this.cbxSelectedPdo_SelectedIndexChanged);
            // 
            // FieldBusProfibusForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panelCan);
            this.Controls.Add(this.fieldbusMappingTableControl);
            this.Controls.Add(this.parameterDialogLabelPdoSelection);
            this.Controls.Add(this.cbxSelectedPdo);
            this.Controls.Add(this.panelWarning);
            this.Name = "FieldBusProfibusForm";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FieldBusCanForm_FormClosed);
            this.panelCan.ResumeLayout(false);
            this.panelDipSwitch.ResumeLayout(false);
            this.panelWarning.ResumeLayout(false);
            this.panelWarning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2342_001;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2342_002;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2343_000;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2348_002;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2348_001;
        private System.Windows.Forms.Panel panelCan;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl_2348_001;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent_2348_001;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelProfibus;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl_2349_000_2;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl_2349_000_1;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl_2349_000_0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_008;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_007;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_006;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_005;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_004;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_003;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_002;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_009;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_234A_001;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelEventCounter;
        private System.Windows.Forms.Panel panelWarning;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.Label labelWorkaroundi510;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelWorkaroundi550;
        private Lanrovel.Gui.Deviceixxx.ParameterDialogs.Profibus.ProfibusDipSwitchControl profibusDipSwitchControl1;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl_2349_000_3;
        private System.Windows.Forms.Panel panelDipSwitch;
        private Lanrovel.Gui.CommonDialogs.FieldbusMappingTableControl fieldbusMappingTableControl;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelPdoSelection;
        private System.Windows.Forms.ComboBox cbxSelectedPdo;
    }
}
