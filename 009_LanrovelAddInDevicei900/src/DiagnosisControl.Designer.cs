using System;

namespace Lanrovel.AddIn.DeviceI900
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class DiagnosisControl
    {
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panelDisplay;

        private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitor;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValue_0x6041;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValue_0x1018_2;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2DA2_002;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2DA2_001;

        private System.Windows.Forms.TextBox textBoxState;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x282A_3;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x282B_2;

        private Lanrovel.Gui.ParameterToolbox.ParameterMultiplicationControl parameter_multi2;

        private Lanrovel.Gui.ParameterToolbox.ParameterMultiplicationControl parameter_multi1;

        private Lanrovel.Gui.ParameterToolbox.TrendControl trend_0x2D4F;

        private Lanrovel.Gui.ParameterToolbox.TrendControl trend_0x2D40_7;

        private Lanrovel.Gui.ParameterToolbox.CustomThresholdThermometerControl thermometer_0x2D84_1;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x282A_2;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x282A_1;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_26;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_25;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2C00;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_24;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x606C;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2DD3Sub1;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x6044;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2DD3_1;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_21;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x6079;

        private Lanrovel.Gui.ParameterToolbox.LedControl ledWarningActive_22;

        private Lanrovel.Gui.ParameterToolbox.LedControl ledSafeTorqueOff;

        private Lanrovel.Gui.ParameterToolbox.LedControl ledDeviceState;

        private Lanrovel.Gui.ParameterToolbox.CustomThresholdThermometerControl thermometer_0x2D49_5;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2D82;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2DDE;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2DD1_005;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x4001;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x5810_1;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_0x2539Sub1;

        private System.Windows.Forms.Label labelDeviceErrorInformation;

        private System.Windows.Forms.TextBox textBoxDeviceErrorInformation;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2010Sub5;

        private System.Windows.Forms.Button buttonDeviceErrorInformation;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2013Sub1;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2010Sub7;

        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlPPIValid;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2C00Sub0;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2C65Sub1;

        private Lanrovel.Gui.ParameterToolbox.ParameterValueExplanationControl parameterValueExplanationControl_0x2010_Sub5;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameter_23;

        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2825;

        private PictureBox warningPictureBox0x2825Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2825Sub0;
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl0x2824Sub0;
        private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel1;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponent0x2824Sub0;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DiagnosisControl));
            this.panelDisplay = new System.Windows.Forms.Panel();
            this.ledControl0x2824Sub0 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterDialogLabel1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.warningPictureBox0x2825Sub0 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2825 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterMonitor = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
            this.parameterValueExplanationControl_0x2010_Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueExplanationControl();
            this.parameter_23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControlPPIValid = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl0x2013Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.buttonDeviceErrorInformation = new System.Windows.Forms.Button();
            this.labelDeviceErrorInformation = new System.Windows.Forms.Label();
            this.textBoxDeviceErrorInformation = new System.Windows.Forms.TextBox();
            this.parameter_0x2539Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x5810_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x4001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2DDE = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2DD1_005 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2D82 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.thermometer_0x2D49_5 = new Lanrovel.Gui.ParameterToolbox.CustomThresholdThermometerControl();
            this.parameter_0x2DA2_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2DA2_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.textBoxState = new System.Windows.Forms.TextBox();
            this.parameter_0x282A_3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x282B_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_multi2 = new Lanrovel.Gui.ParameterToolbox.ParameterMultiplicationControl();
            this.parameter_multi1 = new Lanrovel.Gui.ParameterToolbox.ParameterMultiplicationControl();
            this.trend_0x2D4F = new Lanrovel.Gui.ParameterToolbox.TrendControl();
            this.trend_0x2D40_7 = new Lanrovel.Gui.ParameterToolbox.TrendControl();
            this.thermometer_0x2D84_1 = new Lanrovel.Gui.ParameterToolbox.CustomThresholdThermometerControl();
            this.parameter_0x282A_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x282A_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_26 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_25 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2C00 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_24 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x606C = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2DD3Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x6044 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x2DD3_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameter_0x6079 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledWarningActive_22 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledSafeTorqueOff = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledDeviceState = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterValue_0x6041 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValue_0x1018_2 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2010Sub5 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2010Sub7 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C00Sub0 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C65Sub1 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2825Sub0 = new global::Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2824Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.panelDisplay.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox0x2825Sub0)).BeginInit();
            this.SuspendLayout();
            // 
            // panelDisplay
            // 
            resources.ApplyResources(this.panelDisplay, "panelDisplay");
            this.panelDisplay.Controls.Add(this.ledControl0x2824Sub0);
            this.panelDisplay.Controls.Add(this.parameterDialogLabel1);
            this.panelDisplay.Controls.Add(this.warningPictureBox0x2825Sub0);
            this.panelDisplay.Controls.Add(this.parameterControl0x2825);
            this.panelDisplay.Controls.Add(this.parameterValueExplanationControl_0x2010_Sub5);
            this.panelDisplay.Controls.Add(this.parameter_23);
            this.panelDisplay.Controls.Add(this.ledControlPPIValid);
            this.panelDisplay.Controls.Add(this.parameterControl0x2013Sub1);
            this.panelDisplay.Controls.Add(this.buttonDeviceErrorInformation);
            this.panelDisplay.Controls.Add(this.labelDeviceErrorInformation);
            this.panelDisplay.Controls.Add(this.textBoxDeviceErrorInformation);
            this.panelDisplay.Controls.Add(this.parameter_0x2539Sub1);
            this.panelDisplay.Controls.Add(this.parameter_0x5810_1);
            this.panelDisplay.Controls.Add(this.parameter_0x4001);
            this.panelDisplay.Controls.Add(this.parameter_0x2DDE);
            this.panelDisplay.Controls.Add(this.parameter_0x2DD1_005);
            this.panelDisplay.Controls.Add(this.parameter_0x2D82);
            this.panelDisplay.Controls.Add(this.thermometer_0x2D49_5);
            this.panelDisplay.Controls.Add(this.parameter_0x2DA2_002);
            this.panelDisplay.Controls.Add(this.parameter_0x2DA2_001);
            this.panelDisplay.Controls.Add(this.textBoxState);
            this.panelDisplay.Controls.Add(this.parameter_0x282A_3);
            this.panelDisplay.Controls.Add(this.parameter_0x282B_2);
            this.panelDisplay.Controls.Add(this.parameter_multi2);
            this.panelDisplay.Controls.Add(this.parameter_multi1);
            this.panelDisplay.Controls.Add(this.trend_0x2D4F);
            this.panelDisplay.Controls.Add(this.trend_0x2D40_7);
            this.panelDisplay.Controls.Add(this.thermometer_0x2D84_1);
            this.panelDisplay.Controls.Add(this.parameter_0x282A_2);
            this.panelDisplay.Controls.Add(this.parameter_0x282A_1);
            this.panelDisplay.Controls.Add(this.parameter_26);
            this.panelDisplay.Controls.Add(this.parameter_25);
            this.panelDisplay.Controls.Add(this.parameter_0x2C00);
            this.panelDisplay.Controls.Add(this.parameter_24);
            this.panelDisplay.Controls.Add(this.parameter_0x606C);
            this.panelDisplay.Controls.Add(this.parameter_0x2DD3Sub1);
            this.panelDisplay.Controls.Add(this.parameter_0x6044);
            this.panelDisplay.Controls.Add(this.parameter_0x2DD3_1);
            this.panelDisplay.Controls.Add(this.parameter_21);
            this.panelDisplay.Controls.Add(this.parameter_0x6079);
            this.panelDisplay.Controls.Add(this.ledWarningActive_22);
            this.panelDisplay.Controls.Add(this.ledSafeTorqueOff);
            this.panelDisplay.Controls.Add(this.ledDeviceState);
            this.panelDisplay.Name = "panelDisplay";
            // 
            // ledControl0x2824Sub0
            // 
            this.ledControl0x2824Sub0.BitExpression = null;
            this.ledControl0x2824Sub0.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            resources.ApplyResources(this.ledControl0x2824Sub0, "ledControl0x2824Sub0");
            this.ledControl0x2824Sub0.Name = "ledControl0x2824Sub0";
            this.ledControl0x2824Sub0.ParameterId = null;
            this.ledControl0x2824Sub0.TextRequired = false;
            // 
            // parameterDialogLabel1
            // 
            resources.ApplyResources(this.parameterDialogLabel1, "parameterDialogLabel1");
            this.parameterDialogLabel1.Name = "parameterDialogLabel1";
            // 
            // warningPictureBox0x2825Sub0
            // 
            this.warningPictureBox0x2825Sub0.Image = Images.message_warning_20x20;
            resources.ApplyResources(this.warningPictureBox0x2825Sub0, "warningPictureBox0x2825Sub0");
            this.warningPictureBox0x2825Sub0.Name = "warningPictureBox0x2825Sub0";
            this.warningPictureBox0x2825Sub0.TabStop = false;
            // 
            // parameterControl0x2825
            // 
            this.parameterControl0x2825.AllowEdit = false;
            this.parameterControl0x2825.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2825, "parameterControl0x2825");
            this.parameterControl0x2825.Name = "parameterControl0x2825";
            this.parameterControl0x2825.ParameterId = "I0x2825";
            this.parameterControl0x2825.ParameterMonitor = this.parameterMonitor;
            // 
            // parameterValueExplanationControl_0x2010_Sub5
            // 
            this.parameterValueExplanationControl_0x2010_Sub5.High = 8U;
            resources.ApplyResources(this.parameterValueExplanationControl_0x2010_Sub5, "parameterValueExplanationControl_0x2010_Sub5");
            this.parameterValueExplanationControl_0x2010_Sub5.Name = "parameterValueExplanationControl_0x2010_Sub5";
            this.parameterValueExplanationControl_0x2010_Sub5.ParameterId = "I02010:005";
            this.parameterValueExplanationControl_0x2010_Sub5.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_23
            // 
            this.parameter_23.LanrovelLayout = 17;
            resources.ApplyResources(this.parameter_23, "parameter_23");
            this.parameter_23.Name = "parameter_23";
            this.parameter_23.ParameterId = "I02010:005";
            this.parameter_23.ParameterMonitor = this.parameterMonitor;
            // 
            // ledControlPPIValid
            // 
            this.ledControlPPIValid.BitExpression = "(value & 0x0001) == 0x0001";
            resources.ApplyResources(this.ledControlPPIValid, "ledControlPPIValid");
            this.ledControlPPIValid.Name = "ledControlPPIValid";
            this.ledControlPPIValid.ParameterId = "I0x2C65:3";
            this.ledControlPPIValid.ParameterMonitor = this.parameterMonitor;
            // 
            // parameterControl0x2013Sub1
            // 
            this.parameterControl0x2013Sub1.AllowEdit = false;
            this.parameterControl0x2013Sub1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameterControl0x2013Sub1, "parameterControl0x2013Sub1");
            this.parameterControl0x2013Sub1.Name = "parameterControl0x2013Sub1";
            this.parameterControl0x2013Sub1.ParameterId = "I0x2013:1";
            this.parameterControl0x2013Sub1.ParameterMonitor = this.parameterMonitor;
            // 
            // buttonDeviceErrorInformation
            // 
            resources.ApplyResources(this.buttonDeviceErrorInformation, "buttonDeviceErrorInformation");
            this.buttonDeviceErrorInformation.Name = "buttonDeviceErrorInformation";
            this.buttonDeviceErrorInformation.UseVisualStyleBackColor = true;
            this.buttonDeviceErrorInformation.Click += new System.EventHandler(this.buttonDeviceErrorInformation_Click);
            // 
            // labelDeviceErrorInformation
            // 
            resources.ApplyResources(this.labelDeviceErrorInformation, "labelDeviceErrorInformation");
            this.labelDeviceErrorInformation.Name = "labelDeviceErrorInformation";
            // 
            // textBoxDeviceErrorInformation
            // 
            resources.ApplyResources(this.textBoxDeviceErrorInformation, "textBoxDeviceErrorInformation");
            this.textBoxDeviceErrorInformation.Name = "textBoxDeviceErrorInformation";
            this.textBoxDeviceErrorInformation.ReadOnly = true;
            // 
            // parameter_0x2539Sub1
            // 
            resources.ApplyResources(this.parameter_0x2539Sub1, "parameter_0x2539Sub1");
            this.parameter_0x2539Sub1.Name = "parameter_0x2539Sub1";
            this.parameter_0x2539Sub1.ParameterId = "I0x2539:1";
            this.parameter_0x2539Sub1.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x5810_1
            // 
            this.parameter_0x5810_1.AllowEdit = false;
            this.parameter_0x5810_1.LanrovelLayout = 1;
            resources.ApplyResources(this.parameter_0x5810_1, "parameter_0x5810_1");
            this.parameter_0x5810_1.Name = "parameter_0x5810_1";
            this.parameter_0x5810_1.ParameterId = "I0x5810:1";
            this.parameter_0x5810_1.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x4001
            // 
            this.parameter_0x4001.AllowEdit = false;
            this.parameter_0x4001.LanrovelLayout = 1;
            resources.ApplyResources(this.parameter_0x4001, "parameter_0x4001");
            this.parameter_0x4001.Name = "parameter_0x4001";
            this.parameter_0x4001.ParameterId = "I0x4001";
            this.parameter_0x4001.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2DDE
            // 
            resources.ApplyResources(this.parameter_0x2DDE, "parameter_0x2DDE");
            this.parameter_0x2DDE.Name = "parameter_0x2DDE";
            this.parameter_0x2DDE.ParameterId = "I0x2DDE";
            this.parameter_0x2DDE.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2DD1_005
            // 
            resources.ApplyResources(this.parameter_0x2DD1_005, "parameter_0x2DD1_005");
            this.parameter_0x2DD1_005.Name = "parameter_0x2DD1_005";
            this.parameter_0x2DD1_005.ParameterId = "I0x2DD1:5";
            this.parameter_0x2DD1_005.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2D82
            // 
            resources.ApplyResources(this.parameter_0x2D82, "parameter_0x2D82");
            this.parameter_0x2D82.Name = "parameter_0x2D82";
            this.parameter_0x2D82.ParameterId = "I0x2D82";
            this.parameter_0x2D82.ParameterMonitor = this.parameterMonitor;

            // 
            // thermometer_0x2D49_5
            // 
            this.thermometer_0x2D49_5.IsUserDefinedThreshold = false;
            resources.ApplyResources(this.thermometer_0x2D49_5, "thermometer_0x2D49_5");
            this.thermometer_0x2D49_5.Name = "thermometer_0x2D49_5";
            this.thermometer_0x2D49_5.ParameterId = "I0x2D49:5";
            this.thermometer_0x2D49_5.ParameterMonitor = this.parameterMonitor;
            this.thermometer_0x2D49_5.ThermometerScale = Lanrovel.Gui.ParameterToolbox.ThermometerScaleStyle.Short;
            // 
            // parameter_0x2DA2_002
            // 
            resources.ApplyResources(this.parameter_0x2DA2_002, "parameter_0x2DA2_002");
            this.parameter_0x2DA2_002.Name = "parameter_0x2DA2_002";
            this.parameter_0x2DA2_002.ParameterId = "I0x2DA2:2";
            this.parameter_0x2DA2_002.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2DA2_001
            // 
            resources.ApplyResources(this.parameter_0x2DA2_001, "parameter_0x2DA2_001");
            this.parameter_0x2DA2_001.Name = "parameter_0x2DA2_001";
            this.parameter_0x2DA2_001.ParameterId = "I0x2DA2:1";
            this.parameter_0x2DA2_001.ParameterMonitor = this.parameterMonitor;
            // 
            // textBoxState
            // 
            resources.ApplyResources(this.textBoxState, "textBoxState");
            this.textBoxState.Name = "textBoxState";
            this.textBoxState.ReadOnly = true;
            // 
            // parameter_0x282A_3
            // 
            this.parameter_0x282A_3.LanrovelLayout = 17;
            resources.ApplyResources(this.parameter_0x282A_3, "parameter_0x282A_3");
            this.parameter_0x282A_3.Name = "parameter_0x282A_3";
            this.parameter_0x282A_3.ParameterId = "I0x282A:3";
            this.parameter_0x282A_3.ParameterMonitor = this.parameterMonitor;
            this.parameter_0x282A_3.ShowBitTexts = true;
            // 
            // parameter_0x282B_2
            // 
            this.parameter_0x282B_2.AllowEdit = false;
            this.parameter_0x282B_2.LanrovelLayout = 1;
            resources.ApplyResources(this.parameter_0x282B_2, "parameter_0x282B_2");
            this.parameter_0x282B_2.Name = "parameter_0x282B_2";
            this.parameter_0x282B_2.ParameterId = "I0x282B:2";
            this.parameter_0x282B_2.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_multi2
            // 
            this.parameter_multi2.AllowEdit = false;
            this.parameter_multi2.BaseParameterId = "I0x6076:0";
            this.parameter_multi2.CodeParameterManager = null;
            this.parameter_multi2.IndexParameterManager = null;
            resources.ApplyResources(this.parameter_multi2, "parameter_multi2");
            this.parameter_multi2.Name = "parameter_multi2";
            this.parameter_multi2.ParameterMonitor = this.parameterMonitor;
            this.parameter_multi2.PercentParameterId = "I0x6077:0";
            // 
            // parameter_multi1
            // 
            this.parameter_multi1.AllowEdit = false;
            this.parameter_multi1.BaseParameterId = "I0x6076:0";
            this.parameter_multi1.CodeParameterManager = null;
            this.parameter_multi1.IndexParameterManager = null;
            resources.ApplyResources(this.parameter_multi1, "parameter_multi1");
            this.parameter_multi1.Name = "parameter_multi1";
            this.parameter_multi1.ParameterMonitor = this.parameterMonitor;
            this.parameter_multi1.PercentParameterId = "I0x6074:0";
            // 
            // trend_0x2D4F
            // 
            resources.ApplyResources(this.trend_0x2D4F, "trend_0x2D4F");
            this.trend_0x2D4F.Name = "trend_0x2D4F";
            this.trend_0x2D4F.ParameterId = "I0x2D4F";
            this.trend_0x2D4F.ParameterMonitor = this.parameterMonitor;
            // 
            // trend_0x2D40_7
            // 
            resources.ApplyResources(this.trend_0x2D40_7, "trend_0x2D40_7");
            this.trend_0x2D40_7.Name = "trend_0x2D40_7";
            this.trend_0x2D40_7.ParameterId = "I0x2D40:7";
            this.trend_0x2D40_7.ParameterMonitor = this.parameterMonitor;
            // 
            // thermometer_0x2D84_1
            // 
            this.thermometer_0x2D84_1.IsUserDefinedThreshold = false;
            resources.ApplyResources(this.thermometer_0x2D84_1, "thermometer_0x2D84_1");
            this.thermometer_0x2D84_1.Name = "thermometer_0x2D84_1";
            this.thermometer_0x2D84_1.ParameterId = "I0x2D84:1";
            this.thermometer_0x2D84_1.ParameterMonitor = this.parameterMonitor;

            // 
            // parameter_0x282A_2
            // 
            this.parameter_0x282A_2.LanrovelLayout = 17;
            resources.ApplyResources(this.parameter_0x282A_2, "parameter_0x282A_2");
            this.parameter_0x282A_2.Name = "parameter_0x282A_2";
            this.parameter_0x282A_2.ParameterId = "I0x282A:2";
            this.parameter_0x282A_2.ParameterMonitor = this.parameterMonitor;
            this.parameter_0x282A_2.ShowBitTexts = true;
            // 
            // parameter_0x282A_1
            // 
            this.parameter_0x282A_1.LanrovelLayout = 17;
            resources.ApplyResources(this.parameter_0x282A_1, "parameter_0x282A_1");
            this.parameter_0x282A_1.Name = "parameter_0x282A_1";
            this.parameter_0x282A_1.ParameterId = "I0x282A:1";
            this.parameter_0x282A_1.ParameterMonitor = this.parameterMonitor;
            this.parameter_0x282A_1.ShowBitTexts = true;
            // 
            // parameter_26
            // 
            resources.ApplyResources(this.parameter_26, "parameter_26");
            this.parameter_26.Name = "parameter_26";
            this.parameter_26.ParameterId = "I0x6064";
            this.parameter_26.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_25
            // 
            resources.ApplyResources(this.parameter_25, "parameter_25");
            this.parameter_25.Name = "parameter_25";
            this.parameter_25.ParameterId = "I0x6062";
            this.parameter_25.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2C00
            // 
            this.parameter_0x2C00.AllowEdit = false;
            this.parameter_0x2C00.LanrovelLayout = 1;
            resources.ApplyResources(this.parameter_0x2C00, "parameter_0x2C00");
            this.parameter_0x2C00.Name = "parameter_0x2C00";
            this.parameter_0x2C00.ParameterId = "I0x2C00";
            this.parameter_0x2C00.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_24
            // 
            this.parameter_24.AllowEdit = false;
            this.parameter_24.LanrovelLayout = 1;
            resources.ApplyResources(this.parameter_24, "parameter_24");
            this.parameter_24.Name = "parameter_24";
            this.parameter_24.ParameterId = "I0x6061";
            this.parameter_24.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x606C
            // 
            resources.ApplyResources(this.parameter_0x606C, "parameter_0x606C");
            this.parameter_0x606C.Name = "parameter_0x606C";
            this.parameter_0x606C.ParameterId = "I0x606C";
            this.parameter_0x606C.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2DD3Sub1
            // 
            resources.ApplyResources(this.parameter_0x2DD3Sub1, "parameter_0x2DD3Sub1");
            this.parameter_0x2DD3Sub1.Name = "parameter_0x2DD3Sub1";
            this.parameter_0x2DD3Sub1.ParameterId = "I0x2DD3:1";
            this.parameter_0x2DD3Sub1.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x6044
            // 
            resources.ApplyResources(this.parameter_0x6044, "parameter_0x6044");
            this.parameter_0x6044.Name = "parameter_0x6044";
            this.parameter_0x6044.ParameterId = "I0x6044";
            this.parameter_0x6044.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_0x2DD3_1
            // 
            resources.ApplyResources(this.parameter_0x2DD3_1, "parameter_0x2DD3_1");
            this.parameter_0x2DD3_1.Name = "parameter_0x2DD3_1";
            this.parameter_0x2DD3_1.ParameterId = "I0x2DD3:1";
            this.parameter_0x2DD3_1.ParameterMonitor = this.parameterMonitor;
            // 
            // parameter_21
            // 
            this.parameter_21.AllowEdit = false;
            this.parameter_21.LanrovelLayout = 17;
            resources.ApplyResources(this.parameter_21, "parameter_21");
            this.parameter_21.Name = "parameter_21";
            this.parameter_21.ParameterId = "I0x6041";
            this.parameter_21.ParameterMonitor = this.parameterMonitor;
            this.parameter_21.ShowBitTexts = true;
            // 
            // parameter_0x6079
            // 
            resources.ApplyResources(this.parameter_0x6079, "parameter_0x6079");
            this.parameter_0x6079.Name = "parameter_0x6079";
            this.parameter_0x6079.ParameterId = "I0x6079";
            this.parameter_0x6079.ParameterMonitor = this.parameterMonitor;
            // 
            // ledWarningActive_22
            // 
            this.ledWarningActive_22.BitExpression = "(value & 0x0080) == 0x0080";
            this.ledWarningActive_22.BitIndex = 7;
            resources.ApplyResources(this.ledWarningActive_22, "ledWarningActive_22");
            this.ledWarningActive_22.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledWarningActive_22.Name = "ledWarningActive_22";
            this.ledWarningActive_22.ParameterId = "I0x6041";
            this.ledWarningActive_22.ParameterMonitor = this.parameterMonitor;
            // 
            // ledSafeTorqueOff
            // 
            this.ledSafeTorqueOff.BitExpression = "(value & 0x8000) == 0x0000";
            resources.ApplyResources(this.ledSafeTorqueOff, "ledSafeTorqueOff");
            this.ledSafeTorqueOff.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledSafeTorqueOff.Name = "ledSafeTorqueOff";
            this.ledSafeTorqueOff.ParameterId = "I0x6041";
            this.ledSafeTorqueOff.ParameterMonitor = this.parameterMonitor;
            // 
            // ledDeviceState
            // 
            this.ledDeviceState.BitExpression = "(value & 0x006F) == 0x0007";
            resources.ApplyResources(this.ledDeviceState, "ledDeviceState");
            this.ledDeviceState.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.Yellow;
            this.ledDeviceState.Name = "ledDeviceState";
            this.ledDeviceState.ParameterId = "I0x6041";
            this.ledDeviceState.ParameterMonitor = this.parameterMonitor;
            // 
            // parameterValue_0x6041
            // 
            this.parameterValue_0x6041.ParameterId = "I0x6041";
            this.parameterValue_0x6041.ParameterMonitor = this.parameterMonitor;
            this.parameterValue_0x6041.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValue_0X6041ParameterResultNotified);
            // 
            // parameterValue_0x1018_2
            // 
            this.parameterValue_0x1018_2.ParameterId = "I0x1018:2";
            this.parameterValue_0x1018_2.ParameterMonitor = this.parameterMonitor;
            this.parameterValue_0x1018_2.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValue_0x1018_2_ParameterResultNotified);
            // parameterValueComponent0x2010Sub5
            // 
            this.parameterValueComponent0x2010Sub5.ParameterId = "I0x2010:5";
            this.parameterValueComponent0x2010Sub5.ParameterMonitor = this.parameterMonitor;
            this.parameterValueComponent0x2010Sub5.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2010Sub5_ParameterResultNotified);
            // 
            // parameterValueComponent0x2010Sub7
            // 
            this.parameterValueComponent0x2010Sub7.ParameterId = "I0x2010:7";
            this.parameterValueComponent0x2010Sub7.ParameterMonitor = this.parameterMonitor;
            this.parameterValueComponent0x2010Sub7.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2010Sub7_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C00Sub0
            // 
            this.parameterValueComponent0x2C00Sub0.ParameterId = "I0x2C00";
            this.parameterValueComponent0x2C00Sub0.ParameterMonitor = this.parameterMonitor;
            this.parameterValueComponent0x2C00Sub0.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C00Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C65Sub1
            // 
            this.parameterValueComponent0x2C65Sub1.ParameterId = "I0x2C65:1";
            this.parameterValueComponent0x2C65Sub1.ParameterMonitor = this.parameterMonitor;
            this.parameterValueComponent0x2C65Sub1.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C65Sub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x2825Sub0
            // 
            this.parameterValueComponent0x2825Sub0.ParameterId = "I0x2825:0";
            this.parameterValueComponent0x2825Sub0.ParameterMonitor = this.parameterMonitor;
            this.parameterValueComponent0x2825Sub0.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2825Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x2824Sub0
            // 
            this.parameterValueComponent0x2824Sub0.ParameterId = "I0x2824:0";
            this.parameterValueComponent0x2824Sub0.ParameterMonitor = this.parameterMonitor;
            this.parameterValueComponent0x2824Sub0.ParameterResultNotified += new System.EventHandler<global::Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2824Sub0_ParameterResultNotified);
            // 
            // DiagnosisControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelDisplay);
            this.FieldBusDiagnosisVisible = false;
            this.IOTerminalVisible = false;
            this.Name = "DiagnosisControl";
            this.Controls.SetChildIndex(this.panelDisplay, 0);
            this.panelDisplay.ResumeLayout(false);
            this.panelDisplay.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.warningPictureBox0x2825Sub0)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
