using Lanrovel.Gui.ParameterToolbox;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview
{
	partial class ActuatingSpeedOverviewControl
	{			

		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActuatingSpeedOverviewControl));
			this.linkLabelBasicSetup = new System.Windows.Forms.LinkLabel();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.parameterControlI2540_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2631_37 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2860Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelMotorControl = new System.Windows.Forms.LinkLabel();
			this.parameterControl10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl15 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2917Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2918Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelFuncIOSetup = new System.Windows.Forms.LinkLabel();
			this.parameterControl20 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl21 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl24 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl25 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl26 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl27 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl28 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelProcessController = new System.Windows.Forms.LinkLabel();
			this.linkLabelAdvancedSetup = new System.Windows.Forms.LinkLabel();
			this.linkLabelFieldbusSetup = new System.Windows.Forms.LinkLabel();
			this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2001_0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelSetpointSource = new System.Windows.Forms.LinkLabel();
			this.panelI6060 = new System.Windows.Forms.Panel();
			this.panelI2C00 = new System.Windows.Forms.Panel();
			this.panelVfcSetup = new System.Windows.Forms.Panel();
			this.parameterControl2B01_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelVfcSetup = new System.Windows.Forms.LinkLabel();
			this.panelVfcClosedLoop = new System.Windows.Forms.Panel();
			this.parameterControl_2b01_01 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl14 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl29 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelEncoderSetup = new System.Windows.Forms.LinkLabel();
			this.linkLabelVfcSetup2 = new System.Windows.Forms.LinkLabel();
			this.buttonSelectMotor = new System.Windows.Forms.Button();
			this.panelAsm = new System.Windows.Forms.Panel();
			this.parameterControlI2C42_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelMotorCalibration = new System.Windows.Forms.Label();
			this.buttonEnergized = new System.Windows.Forms.Button();
			this.linkLabeEncoderSetup = new System.Windows.Forms.LinkLabel();
			this.parameterControlI2C01_8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2C01_7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2630_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelSequencerSetup = new System.Windows.Forms.LinkLabel();
			this.panelTop = new System.Windows.Forms.Panel();
			this.panelBtnConfigureTerminals = new System.Windows.Forms.Panel();
			this.btnConfigureTerminals = new System.Windows.Forms.Button();
			this.Panel6060_minus3 = new System.Windows.Forms.Panel();
			this.linkLabelAdditionalFunctionsForPanel6060Minus3 = new System.Windows.Forms.LinkLabel();
			this.linkLabelPositioningForPanel6060minus3 = new System.Windows.Forms.LinkLabel();
			this.parameterControl41 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl40 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl39 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl38 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl37 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl36 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl35 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl34 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl33 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl32 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl31 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl30 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl18 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl17 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelFunctionAndIoDefault = new System.Windows.Forms.Panel();
			this.linkLabelPositioningSetup = new System.Windows.Forms.LinkLabel();
			this.parameterControl0x2631Sub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2631Sub4_a = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
			this.parameterControl0x2860Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI6060_0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2601_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelFunctionAndIoCia = new System.Windows.Forms.Panel();
			this.parameterControl0x2631Sub13_a = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelSignalFlow = new System.Windows.Forms.LinkLabel();
			this.parameterControl0x2631Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2631Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2631Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2631Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2631Sub54 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x2631Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelI6060Equal2 = new System.Windows.Forms.Panel();
			this.parameterControl_6048_001_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6048_002_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6085_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_605A_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6049_001_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6049_002_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelAcceleration = new System.Windows.Forms.Label();
			this.labelDeceleration = new System.Windows.Forms.Label();
			this.expandablePanelSignalFlow = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.panel6060_minus2 = new System.Windows.Forms.Panel();
			this.labelFieldBusSetup2 = new System.Windows.Forms.Label();
			this.labelBitText = new System.Windows.Forms.Label();
			this.ledControlI401F_3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.pictureBoxSwitch2 = new System.Windows.Forms.PictureBox();
			this.pictureBoxSwitch1 = new System.Windows.Forms.PictureBox();
			this.linkLabelMotorControl2 = new System.Windows.Forms.LinkLabel();
			this.linkLabelAccDecFreLimits = new System.Windows.Forms.LinkLabel();
			this.linkLabelSleepAndRinseSetup = new System.Windows.Forms.LinkLabel();
			this.parameterControl_2B0B_000 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2631_13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2B0E = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI4020_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI4020_45 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_401F_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelDigitalInputSetup1 = new System.Windows.Forms.LinkLabel();
			this.linkLabelKeypadSetup1 = new System.Windows.Forms.LinkLabel();
			this.linkLabelAnalogInputSetup2 = new System.Windows.Forms.LinkLabel();
			this.linkLabelSetpointSelection1 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFieldBusSetup2 = new System.Windows.Forms.LinkLabel();
			this.parameterControlI282B_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_282B_009 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x401FSub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl0x401FSub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelProcessControllerSetup = new System.Windows.Forms.LinkLabel();
			this.pictureBox_6060EqualsMinus2 = new System.Windows.Forms.PictureBox();
			this.panel6060_minus1 = new System.Windows.Forms.Panel();
			this.parCtrlDepOn2949Sub2_2652Sub109 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub94 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub79 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub34 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2652Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub109 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub94 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub79 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub34 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2652Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub109 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub94 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub79 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub34 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2652Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub109 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub94 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub79 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub64 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub49 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub34 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub19 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2652Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.labelFieldBusSetup1 = new System.Windows.Forms.Label();
			this.linkLabelTorqueControlFreqLim = new System.Windows.Forms.LinkLabel();
			this.linkLabelMotorControl3 = new System.Windows.Forms.LinkLabel();
			this.parCtrlDepOn2946Sub4_2946Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2946Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2946Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2946Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2DA5Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2DA5Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2DA4Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2DA4Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub4_2916 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2946Sub3_2916 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2946_3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2946_4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2948_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlparameterControlI2949_2a = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_60E1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2DA5Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub2_2DA4Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI6072_0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI6076_0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2949_1a = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_60E0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2DA5Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parCtrlDepOn2949Sub1_2DA4Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2948_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelDigitalInputSetup = new System.Windows.Forms.LinkLabel();
			this.linkLabelKeypadSetup = new System.Windows.Forms.LinkLabel();
			this.linkLabelAnalogInputSetup1 = new System.Windows.Forms.LinkLabel();
			this.linkLabelSetpointSelection = new System.Windows.Forms.LinkLabel();
			this.linkLabelFieldBusSetup1 = new System.Windows.Forms.LinkLabel();
			this.pictureBox_6060EqualsMinus1 = new System.Windows.Forms.PictureBox();
			this.panel6060_plus2 = new System.Windows.Forms.Panel();
			this.labelFieldBusSetup3 = new System.Windows.Forms.Label();
			this.ledControl_2831_000_Bit1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.linkLabelMotorControl4 = new System.Windows.Forms.LinkLabel();
			this.parameterControl_6075_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6073_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6076_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_60E1_000_CiA_Dep = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_60E0_000_CiA_Dep = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6072_000_CiA_Dep = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2B0B_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2C01_004_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2C01_001_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2C01_005_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_2DD3_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6080_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6043_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl_6042_000_CiA = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.linkLabelDigitalInputSetup2 = new System.Windows.Forms.LinkLabel();
			this.linkLabelKeypadSetup2 = new System.Windows.Forms.LinkLabel();
			this.linkLabelFieldBusSetup3 = new System.Windows.Forms.LinkLabel();
			this.pictureBox_6060EqualsPlus2 = new System.Windows.Forms.PictureBox();
			this.parameterValueComponentI4020_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI401F_3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI6060_0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2C00 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2946_3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2946_4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2949_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2949_2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2860_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2DB8S1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.expandablePanelGuidedBasicCommissioning = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.label2 = new System.Windows.Forms.Label();
			this.btnBasicCommissioning = new System.Windows.Forms.Button();
			this.expandablePanelUnguidedSetting = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
			this.toolTipBtnConfigureTerminals = new System.Windows.Forms.ToolTip(this.components);
			this.parameterControl_2b01_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panelI6060.SuspendLayout();
			this.panelI2C00.SuspendLayout();
			this.panelVfcSetup.SuspendLayout();
			this.panelVfcClosedLoop.SuspendLayout();
			this.panelAsm.SuspendLayout();
			this.panelTop.SuspendLayout();
			this.panelBtnConfigureTerminals.SuspendLayout();
			this.Panel6060_minus3.SuspendLayout();
			this.panelFunctionAndIoDefault.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
			this.panelFunctionAndIoCia.SuspendLayout();
			this.panelI6060Equal2.SuspendLayout();
			this.expandablePanelSignalFlow.SuspendLayout();
			this.panel6060_minus2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_6060EqualsMinus2)).BeginInit();
			this.panel6060_minus1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_6060EqualsMinus1)).BeginInit();
			this.panel6060_plus2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_6060EqualsPlus2)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this.expandablePanelGuidedBasicCommissioning.SuspendLayout();
			this.expandablePanelUnguidedSetting.SuspendLayout();
			this.SuspendLayout();
			// 
			// linkLabelBasicSetup
			// 
			resources.ApplyResources(this.linkLabelBasicSetup, "linkLabelBasicSetup");
			this.linkLabelBasicSetup.Name = "linkLabelBasicSetup";
			this.linkLabelBasicSetup.TabStop = true;
			this.linkLabelBasicSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = Resource.Actuating_Speed_Overview_1150x50;
			resources.ApplyResources(this.pictureBox1, "pictureBox1");
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.TabStop = false;
			// 
			// parameterControlI2540_1
			// 
			this.parameterControlI2540_1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2540_1, "parameterControlI2540_1");
			this.parameterControlI2540_1.Name = "parameterControlI2540_1";
			this.parameterControlI2540_1.ParameterId = "I2540:1";
			this.parameterControlI2540_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2631_37
			// 
			this.parameterControlI2631_37.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2631_37, "parameterControlI2631_37");
			this.parameterControlI2631_37.Name = "parameterControlI2631_37";
			this.parameterControlI2631_37.ParameterId = "I2631:37";
			this.parameterControlI2631_37.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2860Sub1
			// 
			this.parameterControl0x2860Sub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2860Sub1, "parameterControl0x2860Sub1");
			this.parameterControl0x2860Sub1.Name = "parameterControl0x2860Sub1";
			this.parameterControl0x2860Sub1.ParameterId = "I2860:1";
			this.parameterControl0x2860Sub1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl5
			// 
			this.parameterControl5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl5, "parameterControl5");
			this.parameterControl5.Name = "parameterControl5";
			this.parameterControl5.ParameterId = "I2838:1";
			this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl6
			// 
			this.parameterControl6.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl6, "parameterControl6");
			this.parameterControl6.Name = "parameterControl6";
			this.parameterControl6.ParameterId = "I2838:2";
			this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl7
			// 
			this.parameterControl7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl7, "parameterControl7");
			this.parameterControl7.Name = "parameterControl7";
			this.parameterControl7.ParameterId = "I2838:3";
			this.parameterControl7.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl9
			// 
			this.parameterControl9.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl9, "parameterControl9");
			this.parameterControl9.Name = "parameterControl9";
			this.parameterControl9.ParameterId = "I2C00";
			this.parameterControl9.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelMotorControl
			// 
			resources.ApplyResources(this.linkLabelMotorControl, "linkLabelMotorControl");
			this.linkLabelMotorControl.Name = "linkLabelMotorControl";
			this.linkLabelMotorControl.TabStop = true;
			this.linkLabelMotorControl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl10
			// 
			resources.ApplyResources(this.parameterControl10, "parameterControl10");
			this.parameterControl10.Name = "parameterControl10";
			this.parameterControl10.ParameterId = "I6075";
			this.parameterControl10.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl11
			// 
			resources.ApplyResources(this.parameterControl11, "parameterControl11");
			this.parameterControl11.Name = "parameterControl11";
			this.parameterControl11.ParameterId = "I2C01:4";
			this.parameterControl11.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl12
			// 
			resources.ApplyResources(this.parameterControl12, "parameterControl12");
			this.parameterControl12.Name = "parameterControl12";
			this.parameterControl12.ParameterId = "I2C01:5";
			this.parameterControl12.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl15
			// 
			resources.ApplyResources(this.parameterControl15, "parameterControl15");
			this.parameterControl15.Name = "parameterControl15";
			this.parameterControl15.ParameterId = "I2915";
			this.parameterControl15.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl16
			// 
			resources.ApplyResources(this.parameterControl16, "parameterControl16");
			this.parameterControl16.Name = "parameterControl16";
			this.parameterControl16.ParameterId = "I2916";
			this.parameterControl16.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2917Sub0
			// 
			resources.ApplyResources(this.parameterControl0x2917Sub0, "parameterControl0x2917Sub0");
			this.parameterControl0x2917Sub0.Name = "parameterControl0x2917Sub0";
			this.parameterControl0x2917Sub0.ParameterId = "I2917";
			this.parameterControl0x2917Sub0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2918Sub0
			// 
			resources.ApplyResources(this.parameterControl0x2918Sub0, "parameterControl0x2918Sub0");
			this.parameterControl0x2918Sub0.Name = "parameterControl0x2918Sub0";
			this.parameterControl0x2918Sub0.ParameterId = "I2918";
			this.parameterControl0x2918Sub0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl19
			// 
			resources.ApplyResources(this.parameterControl19, "parameterControl19");
			this.parameterControl19.Name = "parameterControl19";
			this.parameterControl19.ParameterId = "I291C";
			this.parameterControl19.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelFuncIOSetup
			// 
			resources.ApplyResources(this.linkLabelFuncIOSetup, "linkLabelFuncIOSetup");
			this.linkLabelFuncIOSetup.Name = "linkLabelFuncIOSetup";
			this.linkLabelFuncIOSetup.TabStop = true;
			this.linkLabelFuncIOSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl20
			// 
			this.parameterControl20.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl20, "parameterControl20");
			this.parameterControl20.Name = "parameterControl20";
			this.parameterControl20.ParameterId = "I2631:18";
			this.parameterControl20.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl21
			// 
			this.parameterControl21.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl21, "parameterControl21");
			this.parameterControl21.Name = "parameterControl21";
			this.parameterControl21.ParameterId = "I2631:19";
			this.parameterControl21.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl22
			// 
			this.parameterControl22.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl22, "parameterControl22");
			this.parameterControl22.Name = "parameterControl22";
			this.parameterControl22.ParameterId = "I2631:1";
			this.parameterControl22.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl23
			// 
			this.parameterControl23.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl23, "parameterControl23");
			this.parameterControl23.Name = "parameterControl23";
			this.parameterControl23.ParameterId = "I2631:3";
			this.parameterControl23.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl24
			// 
			this.parameterControl24.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl24, "parameterControl24");
			this.parameterControl24.Name = "parameterControl24";
			this.parameterControl24.ParameterId = "I2631:8";
			this.parameterControl24.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl25
			// 
			this.parameterControl25.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl25, "parameterControl25");
			this.parameterControl25.Name = "parameterControl25";
			this.parameterControl25.ParameterId = "I2631:9";
			this.parameterControl25.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl26
			// 
			resources.ApplyResources(this.parameterControl26, "parameterControl26");
			this.parameterControl26.Name = "parameterControl26";
			this.parameterControl26.ParameterId = "I2911:1";
			this.parameterControl26.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl27
			// 
			resources.ApplyResources(this.parameterControl27, "parameterControl27");
			this.parameterControl27.Name = "parameterControl27";
			this.parameterControl27.ParameterId = "I2911:2";
			this.parameterControl27.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl28
			// 
			resources.ApplyResources(this.parameterControl28, "parameterControl28");
			this.parameterControl28.Name = "parameterControl28";
			this.parameterControl28.ParameterId = "I2911:3";
			this.parameterControl28.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelProcessController
			// 
			resources.ApplyResources(this.linkLabelProcessController, "linkLabelProcessController");
			this.linkLabelProcessController.Name = "linkLabelProcessController";
			this.linkLabelProcessController.TabStop = true;
			this.linkLabelProcessController.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelAdvancedSetup
			// 
			resources.ApplyResources(this.linkLabelAdvancedSetup, "linkLabelAdvancedSetup");
			this.linkLabelAdvancedSetup.Name = "linkLabelAdvancedSetup";
			this.linkLabelAdvancedSetup.TabStop = true;
			this.linkLabelAdvancedSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFieldbusSetup
			// 
			resources.ApplyResources(this.linkLabelFieldbusSetup, "linkLabelFieldbusSetup");
			this.linkLabelFieldbusSetup.Name = "linkLabelFieldbusSetup";
			this.linkLabelFieldbusSetup.TabStop = true;
			this.linkLabelFieldbusSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl1
			// 
			this.parameterControl1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl1, "parameterControl1");
			this.parameterControl1.Name = "parameterControl1";
			this.parameterControl1.ParameterId = "I2631:2";
			this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2001_0
			// 
			this.parameterControlI2001_0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2001_0, "parameterControlI2001_0");
			this.parameterControlI2001_0.Name = "parameterControlI2001_0";
			this.parameterControlI2001_0.ParameterId = "I2001:0";
			this.parameterControlI2001_0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelSetpointSource
			// 
			resources.ApplyResources(this.linkLabelSetpointSource, "linkLabelSetpointSource");
			this.linkLabelSetpointSource.Name = "linkLabelSetpointSource";
			this.linkLabelSetpointSource.TabStop = true;
			this.linkLabelSetpointSource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// panelI6060
			// 
			this.panelI6060.Controls.Add(this.parameterControl15);
			this.panelI6060.Controls.Add(this.parameterControl16);
			this.panelI6060.Controls.Add(this.parameterControl0x2917Sub0);
			this.panelI6060.Controls.Add(this.parameterControl0x2918Sub0);
			this.panelI6060.Controls.Add(this.parameterControl19);
			resources.ApplyResources(this.panelI6060, "panelI6060");
			this.panelI6060.Name = "panelI6060";
			// 
			// panelI2C00
			// 
			this.panelI2C00.Controls.Add(this.panelVfcSetup);
			this.panelI2C00.Controls.Add(this.panelVfcClosedLoop);
			this.panelI2C00.Controls.Add(this.buttonSelectMotor);
			this.panelI2C00.Controls.Add(this.panelAsm);
			this.panelI2C00.Controls.Add(this.parameterControl11);
			this.panelI2C00.Controls.Add(this.parameterControl12);
			this.panelI2C00.Controls.Add(this.parameterControl10);
			resources.ApplyResources(this.panelI2C00, "panelI2C00");
			this.panelI2C00.Name = "panelI2C00";
			// 
			// panelVfcSetup
			// 
			this.panelVfcSetup.Controls.Add(this.parameterControl13);
			this.panelVfcSetup.Controls.Add(this.parameterControl_2b01_2);
			this.panelVfcSetup.Controls.Add(this.parameterControl2B01_1);
			this.panelVfcSetup.Controls.Add(this.linkLabelVfcSetup);
			resources.ApplyResources(this.panelVfcSetup, "panelVfcSetup");
			this.panelVfcSetup.Name = "panelVfcSetup";
			// 
			// parameterControl2B01_1
			// 
			resources.ApplyResources(this.parameterControl2B01_1, "parameterControl2B01_1");
			this.parameterControl2B01_1.Name = "parameterControl2B01_1";
			this.parameterControl2B01_1.ParameterId = "I2B01:1";
			this.parameterControl2B01_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelVfcSetup
			// 
			resources.ApplyResources(this.linkLabelVfcSetup, "linkLabelVfcSetup");
			this.linkLabelVfcSetup.Name = "linkLabelVfcSetup";
			this.linkLabelVfcSetup.TabStop = true;
			this.linkLabelVfcSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// panelVfcClosedLoop
			// 
			this.panelVfcClosedLoop.Controls.Add(this.parameterControl3);
			this.panelVfcClosedLoop.Controls.Add(this.parameterControl2);
			this.panelVfcClosedLoop.Controls.Add(this.parameterControl_2b01_01);
			this.panelVfcClosedLoop.Controls.Add(this.parameterControl14);
			this.panelVfcClosedLoop.Controls.Add(this.parameterControl29);
			this.panelVfcClosedLoop.Controls.Add(this.linkLabelEncoderSetup);
			this.panelVfcClosedLoop.Controls.Add(this.linkLabelVfcSetup2);
			resources.ApplyResources(this.panelVfcClosedLoop, "panelVfcClosedLoop");
			this.panelVfcClosedLoop.Name = "panelVfcClosedLoop";
			// 
			// parameterControl_2b01_01
			// 
			resources.ApplyResources(this.parameterControl_2b01_01, "parameterControl_2b01_01");
			this.parameterControl_2b01_01.Name = "parameterControl_2b01_01";
			this.parameterControl_2b01_01.ParameterId = "I2B01:1";
			this.parameterControl_2b01_01.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl14
			// 
			this.parameterControl14.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl14, "parameterControl14");
			this.parameterControl14.Name = "parameterControl14";
			this.parameterControl14.ParameterId = "I2630:2";
			this.parameterControl14.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl29
			// 
			resources.ApplyResources(this.parameterControl29, "parameterControl29");
			this.parameterControl29.Name = "parameterControl29";
			this.parameterControl29.ParameterId = "I2C42:1";
			this.parameterControl29.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelEncoderSetup
			// 
			resources.ApplyResources(this.linkLabelEncoderSetup, "linkLabelEncoderSetup");
			this.linkLabelEncoderSetup.Name = "linkLabelEncoderSetup";
			this.linkLabelEncoderSetup.TabStop = true;
			this.linkLabelEncoderSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelVfcSetup2
			// 
			resources.ApplyResources(this.linkLabelVfcSetup2, "linkLabelVfcSetup2");
			this.linkLabelVfcSetup2.Name = "linkLabelVfcSetup2";
			this.linkLabelVfcSetup2.TabStop = true;
			this.linkLabelVfcSetup2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// buttonSelectMotor
			// 
			resources.ApplyResources(this.buttonSelectMotor, "buttonSelectMotor");
			this.buttonSelectMotor.Name = "buttonSelectMotor";
			this.buttonSelectMotor.UseVisualStyleBackColor = true;
			this.buttonSelectMotor.Click += new System.EventHandler(this.buttonSelectMotor_Click);
			// 
			// panelAsm
			// 
			this.panelAsm.Controls.Add(this.parameterControlI2C42_1);
			this.panelAsm.Controls.Add(this.labelMotorCalibration);
			this.panelAsm.Controls.Add(this.buttonEnergized);
			this.panelAsm.Controls.Add(this.linkLabeEncoderSetup);
			this.panelAsm.Controls.Add(this.parameterControlI2C01_8);
			this.panelAsm.Controls.Add(this.parameterControlI2C01_7);
			this.panelAsm.Controls.Add(this.parameterControlI2630_2);
			resources.ApplyResources(this.panelAsm, "panelAsm");
			this.panelAsm.Name = "panelAsm";
			// 
			// parameterControlI2C42_1
			// 
			this.parameterControlI2C42_1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2C42_1, "parameterControlI2C42_1");
			this.parameterControlI2C42_1.Name = "parameterControlI2C42_1";
			this.parameterControlI2C42_1.ParameterId = "I2C42:1";
			this.parameterControlI2C42_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelMotorCalibration
			// 
			resources.ApplyResources(this.labelMotorCalibration, "labelMotorCalibration");
			this.labelMotorCalibration.Name = "labelMotorCalibration";
			// 
			// buttonEnergized
			// 
			resources.ApplyResources(this.buttonEnergized, "buttonEnergized");
			this.buttonEnergized.Name = "buttonEnergized";
			this.buttonEnergized.UseVisualStyleBackColor = true;
			this.buttonEnergized.Click += new System.EventHandler(this.buttonEnergized_Click);
			// 
			// linkLabeEncoderSetup
			// 
			resources.ApplyResources(this.linkLabeEncoderSetup, "linkLabeEncoderSetup");
			this.linkLabeEncoderSetup.Name = "linkLabeEncoderSetup";
			this.linkLabeEncoderSetup.TabStop = true;
			this.linkLabeEncoderSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControlI2C01_8
			// 
			resources.ApplyResources(this.parameterControlI2C01_8, "parameterControlI2C01_8");
			this.parameterControlI2C01_8.Name = "parameterControlI2C01_8";
			this.parameterControlI2C01_8.ParameterId = "I2C01:8";
			this.parameterControlI2C01_8.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2C01_7
			// 
			resources.ApplyResources(this.parameterControlI2C01_7, "parameterControlI2C01_7");
			this.parameterControlI2C01_7.Name = "parameterControlI2C01_7";
			this.parameterControlI2C01_7.ParameterId = "I2C01:7";
			this.parameterControlI2C01_7.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2630_2
			// 
			this.parameterControlI2630_2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2630_2, "parameterControlI2630_2");
			this.parameterControlI2630_2.Name = "parameterControlI2630_2";
			this.parameterControlI2630_2.ParameterId = "I2630:2";
			this.parameterControlI2630_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelSequencerSetup
			// 
			resources.ApplyResources(this.linkLabelSequencerSetup, "linkLabelSequencerSetup");
			this.linkLabelSequencerSetup.Name = "linkLabelSequencerSetup";
			this.linkLabelSequencerSetup.TabStop = true;
			this.linkLabelSequencerSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.panelBtnConfigureTerminals);
			this.panelTop.Controls.Add(this.Panel6060_minus3);
			this.panelTop.Controls.Add(this.panelFunctionAndIoDefault);
			this.panelTop.Controls.Add(this.pictureBoxWarning);
			this.panelTop.Controls.Add(this.parameterControl0x2860Sub3);
			this.panelTop.Controls.Add(this.pictureBox1);
			this.panelTop.Controls.Add(this.linkLabelBasicSetup);
			this.panelTop.Controls.Add(this.parameterControlI6060_0);
			this.panelTop.Controls.Add(this.parameterControlI2540_1);
			this.panelTop.Controls.Add(this.panelI2C00);
			this.panelTop.Controls.Add(this.parameterControlI2631_37);
			this.panelTop.Controls.Add(this.parameterControlI2601_1);
			this.panelTop.Controls.Add(this.parameterControl0x2860Sub1);
			this.panelTop.Controls.Add(this.parameterControl5);
			this.panelTop.Controls.Add(this.linkLabelSetpointSource);
			this.panelTop.Controls.Add(this.parameterControl6);
			this.panelTop.Controls.Add(this.parameterControlI2001_0);
			this.panelTop.Controls.Add(this.parameterControl7);
			this.panelTop.Controls.Add(this.parameterControl9);
			this.panelTop.Controls.Add(this.linkLabelFieldbusSetup);
			this.panelTop.Controls.Add(this.linkLabelMotorControl);
			this.panelTop.Controls.Add(this.linkLabelFuncIOSetup);
			this.panelTop.Controls.Add(this.panelFunctionAndIoCia);
			this.panelTop.Controls.Add(this.panelI6060);
			this.panelTop.Controls.Add(this.panelI6060Equal2);
			resources.ApplyResources(this.panelTop, "panelTop");
			this.panelTop.Name = "panelTop";
			// 
			// panelBtnConfigureTerminals
			// 
			this.panelBtnConfigureTerminals.Controls.Add(this.btnConfigureTerminals);
			resources.ApplyResources(this.panelBtnConfigureTerminals, "panelBtnConfigureTerminals");
			this.panelBtnConfigureTerminals.Name = "panelBtnConfigureTerminals";
			this.panelBtnConfigureTerminals.MouseLeave += new System.EventHandler(this.PanelBtnConfigureTerminals_MouseLeave);
			this.panelBtnConfigureTerminals.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PanelBtnConfigureTerminals_MouseMove);
			// 
			// btnConfigureTerminals
			// 
			resources.ApplyResources(this.btnConfigureTerminals, "btnConfigureTerminals");
			this.btnConfigureTerminals.Name = "btnConfigureTerminals";
			this.btnConfigureTerminals.UseVisualStyleBackColor = true;
			this.btnConfigureTerminals.Click += new System.EventHandler(this.btnConfigureTerminals_Click);
			// 
			// Panel6060_minus3
			// 
			this.Panel6060_minus3.Controls.Add(this.linkLabelAdditionalFunctionsForPanel6060Minus3);
			this.Panel6060_minus3.Controls.Add(this.linkLabelPositioningForPanel6060minus3);
			this.Panel6060_minus3.Controls.Add(this.parameterControl41);
			this.Panel6060_minus3.Controls.Add(this.parameterControl40);
			this.Panel6060_minus3.Controls.Add(this.parameterControl39);
			this.Panel6060_minus3.Controls.Add(this.parameterControl38);
			this.Panel6060_minus3.Controls.Add(this.parameterControl37);
			this.Panel6060_minus3.Controls.Add(this.parameterControl36);
			this.Panel6060_minus3.Controls.Add(this.parameterControl35);
			this.Panel6060_minus3.Controls.Add(this.parameterControl34);
			this.Panel6060_minus3.Controls.Add(this.parameterControl33);
			this.Panel6060_minus3.Controls.Add(this.parameterControl32);
			this.Panel6060_minus3.Controls.Add(this.parameterControl31);
			this.Panel6060_minus3.Controls.Add(this.parameterControl30);
			this.Panel6060_minus3.Controls.Add(this.parameterControl18);
			this.Panel6060_minus3.Controls.Add(this.parameterControl17);
			this.Panel6060_minus3.Controls.Add(this.parameterControl4);
			resources.ApplyResources(this.Panel6060_minus3, "Panel6060_minus3");
			this.Panel6060_minus3.Name = "Panel6060_minus3";
			// 
			// linkLabelAdditionalFunctionsForPanel6060Minus3
			// 
			resources.ApplyResources(this.linkLabelAdditionalFunctionsForPanel6060Minus3, "linkLabelAdditionalFunctionsForPanel6060Minus3");
			this.linkLabelAdditionalFunctionsForPanel6060Minus3.Name = "linkLabelAdditionalFunctionsForPanel6060Minus3";
			this.linkLabelAdditionalFunctionsForPanel6060Minus3.TabStop = true;
			this.linkLabelAdditionalFunctionsForPanel6060Minus3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelPositioningForPanel6060minus3
			// 
			resources.ApplyResources(this.linkLabelPositioningForPanel6060minus3, "linkLabelPositioningForPanel6060minus3");
			this.linkLabelPositioningForPanel6060minus3.Name = "linkLabelPositioningForPanel6060minus3";
			this.linkLabelPositioningForPanel6060minus3.TabStop = true;
			this.linkLabelPositioningForPanel6060minus3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl41
			// 
			this.parameterControl41.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl41, "parameterControl41");
			this.parameterControl41.Name = "parameterControl41";
			this.parameterControl41.ParameterId = "I2631:4";
			this.parameterControl41.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl40
			// 
			this.parameterControl40.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl40, "parameterControl40");
			this.parameterControl40.Name = "parameterControl40";
			this.parameterControl40.ParameterId = "I2631:59";
			this.parameterControl40.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl39
			// 
			this.parameterControl39.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl39, "parameterControl39");
			this.parameterControl39.Name = "parameterControl39";
			this.parameterControl39.ParameterId = "I2631:60";
			this.parameterControl39.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl38
			// 
			this.parameterControl38.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl38, "parameterControl38");
			this.parameterControl38.Name = "parameterControl38";
			this.parameterControl38.ParameterId = "I2631:3";
			this.parameterControl38.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl37
			// 
			this.parameterControl37.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl37, "parameterControl37");
			this.parameterControl37.Name = "parameterControl37";
			this.parameterControl37.ParameterId = "I2631:66";
			this.parameterControl37.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl36
			// 
			this.parameterControl36.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl36, "parameterControl36");
			this.parameterControl36.Name = "parameterControl36";
			this.parameterControl36.ParameterId = "I2631:64";
			this.parameterControl36.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl35
			// 
			this.parameterControl35.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl35, "parameterControl35");
			this.parameterControl35.Name = "parameterControl35";
			this.parameterControl35.ParameterId = "I2631:63";
			this.parameterControl35.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl34
			// 
			this.parameterControl34.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl34, "parameterControl34");
			this.parameterControl34.Name = "parameterControl34";
			this.parameterControl34.ParameterId = "I2631:73";
			this.parameterControl34.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl33
			// 
			this.parameterControl33.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl33, "parameterControl33");
			this.parameterControl33.Name = "parameterControl33";
			this.parameterControl33.ParameterId = "I2631:72";
			this.parameterControl33.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl32
			// 
			this.parameterControl32.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl32, "parameterControl32");
			this.parameterControl32.Name = "parameterControl32";
			this.parameterControl32.ParameterId = "I2631:71";
			this.parameterControl32.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl31
			// 
			this.parameterControl31.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl31, "parameterControl31");
			this.parameterControl31.Name = "parameterControl31";
			this.parameterControl31.ParameterId = "I2631:70";
			this.parameterControl31.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl30
			// 
			this.parameterControl30.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl30, "parameterControl30");
			this.parameterControl30.Name = "parameterControl30";
			this.parameterControl30.ParameterId = "I2631:74";
			this.parameterControl30.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl18
			// 
			this.parameterControl18.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl18, "parameterControl18");
			this.parameterControl18.Name = "parameterControl18";
			this.parameterControl18.ParameterId = "I2631:37";
			this.parameterControl18.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl17
			// 
			this.parameterControl17.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl17, "parameterControl17");
			this.parameterControl17.Name = "parameterControl17";
			this.parameterControl17.ParameterId = "I2631:2";
			this.parameterControl17.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl4
			// 
			this.parameterControl4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl4, "parameterControl4");
			this.parameterControl4.Name = "parameterControl4";
			this.parameterControl4.ParameterId = "I2631:1";
			this.parameterControl4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelFunctionAndIoDefault
			// 
			this.panelFunctionAndIoDefault.Controls.Add(this.linkLabelPositioningSetup);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl0x2631Sub13);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl0x2631Sub4_a);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl22);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl24);
			this.panelFunctionAndIoDefault.Controls.Add(this.linkLabelSequencerSetup);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl23);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl25);
			this.panelFunctionAndIoDefault.Controls.Add(this.linkLabelAdvancedSetup);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl26);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl21);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl20);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl27);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl28);
			this.panelFunctionAndIoDefault.Controls.Add(this.linkLabelProcessController);
			this.panelFunctionAndIoDefault.Controls.Add(this.parameterControl1);
			resources.ApplyResources(this.panelFunctionAndIoDefault, "panelFunctionAndIoDefault");
			this.panelFunctionAndIoDefault.Name = "panelFunctionAndIoDefault";
			// 
			// linkLabelPositioningSetup
			// 
			resources.ApplyResources(this.linkLabelPositioningSetup, "linkLabelPositioningSetup");
			this.linkLabelPositioningSetup.Name = "linkLabelPositioningSetup";
			this.linkLabelPositioningSetup.TabStop = true;
			this.linkLabelPositioningSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl0x2631Sub13
			// 
			this.parameterControl0x2631Sub13.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub13, "parameterControl0x2631Sub13");
			this.parameterControl0x2631Sub13.Name = "parameterControl0x2631Sub13";
			this.parameterControl0x2631Sub13.ParameterId = "I2631:13";
			this.parameterControl0x2631Sub13.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2631Sub4_a
			// 
			this.parameterControl0x2631Sub4_a.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub4_a, "parameterControl0x2631Sub4_a");
			this.parameterControl0x2631Sub4_a.Name = "parameterControl0x2631Sub4_a";
			this.parameterControl0x2631Sub4_a.ParameterId = "I2631:4";
			this.parameterControl0x2631Sub4_a.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// pictureBoxWarning
			// 
			this.pictureBoxWarning.Image = Resource.message_warning_20x20;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxWarning, resources.GetString("pictureBoxWarning.ToolTip"));
			// 
			// parameterControl0x2860Sub3
			// 
			this.parameterControl0x2860Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2860Sub3, "parameterControl0x2860Sub3");
			this.parameterControl0x2860Sub3.Name = "parameterControl0x2860Sub3";
			this.parameterControl0x2860Sub3.ParameterId = "I2860:3";
			this.parameterControl0x2860Sub3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI6060_0
			// 
			this.parameterControlI6060_0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI6060_0, "parameterControlI6060_0");
			this.parameterControlI6060_0.Name = "parameterControlI6060_0";
			this.parameterControlI6060_0.ParameterId = "I6060:0";
			this.parameterControlI6060_0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2601_1
			// 
			this.parameterControlI2601_1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2601_1, "parameterControlI2601_1");
			this.parameterControlI2601_1.Name = "parameterControlI2601_1";
			this.parameterControlI2601_1.ParameterId = "I2601:1";
			this.parameterControlI2601_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelFunctionAndIoCia
			// 
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub13_a);
			this.panelFunctionAndIoCia.Controls.Add(this.linkLabelSignalFlow);
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub1);
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub4);
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub3);
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub5);
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub54);
			this.panelFunctionAndIoCia.Controls.Add(this.parameterControl0x2631Sub2);
			resources.ApplyResources(this.panelFunctionAndIoCia, "panelFunctionAndIoCia");
			this.panelFunctionAndIoCia.Name = "panelFunctionAndIoCia";
			// 
			// parameterControl0x2631Sub13_a
			// 
			this.parameterControl0x2631Sub13_a.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub13_a, "parameterControl0x2631Sub13_a");
			this.parameterControl0x2631Sub13_a.Name = "parameterControl0x2631Sub13_a";
			this.parameterControl0x2631Sub13_a.ParameterId = "I2631:13";
			this.parameterControl0x2631Sub13_a.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelSignalFlow
			// 
			resources.ApplyResources(this.linkLabelSignalFlow, "linkLabelSignalFlow");
			this.linkLabelSignalFlow.Name = "linkLabelSignalFlow";
			this.linkLabelSignalFlow.TabStop = true;
			this.linkLabelSignalFlow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl0x2631Sub1
			// 
			this.parameterControl0x2631Sub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub1, "parameterControl0x2631Sub1");
			this.parameterControl0x2631Sub1.Name = "parameterControl0x2631Sub1";
			this.parameterControl0x2631Sub1.ParameterId = "I2631:1";
			this.parameterControl0x2631Sub1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2631Sub4
			// 
			this.parameterControl0x2631Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub4, "parameterControl0x2631Sub4");
			this.parameterControl0x2631Sub4.Name = "parameterControl0x2631Sub4";
			this.parameterControl0x2631Sub4.ParameterId = "I2631:4";
			this.parameterControl0x2631Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2631Sub3
			// 
			this.parameterControl0x2631Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub3, "parameterControl0x2631Sub3");
			this.parameterControl0x2631Sub3.Name = "parameterControl0x2631Sub3";
			this.parameterControl0x2631Sub3.ParameterId = "I2631:3";
			this.parameterControl0x2631Sub3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2631Sub5
			// 
			this.parameterControl0x2631Sub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub5, "parameterControl0x2631Sub5");
			this.parameterControl0x2631Sub5.Name = "parameterControl0x2631Sub5";
			this.parameterControl0x2631Sub5.ParameterId = "I2631:5";
			this.parameterControl0x2631Sub5.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2631Sub54
			// 
			this.parameterControl0x2631Sub54.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub54, "parameterControl0x2631Sub54");
			this.parameterControl0x2631Sub54.Name = "parameterControl0x2631Sub54";
			this.parameterControl0x2631Sub54.ParameterId = "I2631:54";
			this.parameterControl0x2631Sub54.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x2631Sub2
			// 
			this.parameterControl0x2631Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl0x2631Sub2, "parameterControl0x2631Sub2");
			this.parameterControl0x2631Sub2.Name = "parameterControl0x2631Sub2";
			this.parameterControl0x2631Sub2.ParameterId = "I2631:2";
			this.parameterControl0x2631Sub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// panelI6060Equal2
			// 
			this.panelI6060Equal2.Controls.Add(this.parameterControl_6048_001_CiA);
			this.panelI6060Equal2.Controls.Add(this.parameterControl_6048_002_CiA);
			this.panelI6060Equal2.Controls.Add(this.parameterControl_6085_000_CiA);
			this.panelI6060Equal2.Controls.Add(this.parameterControl_605A_000_CiA);
			this.panelI6060Equal2.Controls.Add(this.parameterControl_6049_001_CiA);
			this.panelI6060Equal2.Controls.Add(this.parameterControl_6049_002_CiA);
			this.panelI6060Equal2.Controls.Add(this.labelAcceleration);
			this.panelI6060Equal2.Controls.Add(this.labelDeceleration);
			resources.ApplyResources(this.panelI6060Equal2, "panelI6060Equal2");
			this.panelI6060Equal2.Name = "panelI6060Equal2";
			// 
			// parameterControl_6048_001_CiA
			// 
			this.parameterControl_6048_001_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_6048_001_CiA, "parameterControl_6048_001_CiA");
			this.parameterControl_6048_001_CiA.Name = "parameterControl_6048_001_CiA";
			this.parameterControl_6048_001_CiA.ParameterId = "I6048:1";
			this.parameterControl_6048_001_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6048_002_CiA
			// 
			this.parameterControl_6048_002_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_6048_002_CiA, "parameterControl_6048_002_CiA");
			this.parameterControl_6048_002_CiA.Name = "parameterControl_6048_002_CiA";
			this.parameterControl_6048_002_CiA.ParameterId = "I6048:2";
			this.parameterControl_6048_002_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6085_000_CiA
			// 
			resources.ApplyResources(this.parameterControl_6085_000_CiA, "parameterControl_6085_000_CiA");
			this.parameterControl_6085_000_CiA.Name = "parameterControl_6085_000_CiA";
			this.parameterControl_6085_000_CiA.ParameterId = "I6085:0";
			this.parameterControl_6085_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_605A_000_CiA
			// 
			this.parameterControl_605A_000_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControl_605A_000_CiA, "parameterControl_605A_000_CiA");
			this.parameterControl_605A_000_CiA.Name = "parameterControl_605A_000_CiA";
			this.parameterControl_605A_000_CiA.ParameterId = "I605A:0";
			this.parameterControl_605A_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6049_001_CiA
			// 
			this.parameterControl_6049_001_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByIndex;
			resources.ApplyResources(this.parameterControl_6049_001_CiA, "parameterControl_6049_001_CiA");
			this.parameterControl_6049_001_CiA.Name = "parameterControl_6049_001_CiA";
			this.parameterControl_6049_001_CiA.ParameterId = "I6049:1";
			this.parameterControl_6049_001_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6049_002_CiA
			// 
			this.parameterControl_6049_002_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByIndex;
			resources.ApplyResources(this.parameterControl_6049_002_CiA, "parameterControl_6049_002_CiA");
			this.parameterControl_6049_002_CiA.Name = "parameterControl_6049_002_CiA";
			this.parameterControl_6049_002_CiA.ParameterId = "I6049:2";
			this.parameterControl_6049_002_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelAcceleration
			// 
			resources.ApplyResources(this.labelAcceleration, "labelAcceleration");
			this.labelAcceleration.Name = "labelAcceleration";
			// 
			// labelDeceleration
			// 
			resources.ApplyResources(this.labelDeceleration, "labelDeceleration");
			this.labelDeceleration.Name = "labelDeceleration";
			// 
			// expandablePanelSignalFlow
			// 
			this.expandablePanelSignalFlow.Controls.Add(this.panel6060_minus2);
			this.expandablePanelSignalFlow.Controls.Add(this.panel6060_minus1);
			this.expandablePanelSignalFlow.Controls.Add(this.panel6060_plus2);
			resources.ApplyResources(this.expandablePanelSignalFlow, "expandablePanelSignalFlow");
			this.expandablePanelSignalFlow.ExpandedHeight = 505;
			this.expandablePanelSignalFlow.Name = "expandablePanelSignalFlow";
			// 
			// panel6060_minus2
			// 
			resources.ApplyResources(this.panel6060_minus2, "panel6060_minus2");
			this.panel6060_minus2.Controls.Add(this.labelFieldBusSetup2);
			this.panel6060_minus2.Controls.Add(this.labelBitText);
			this.panel6060_minus2.Controls.Add(this.ledControlI401F_3);
			this.panel6060_minus2.Controls.Add(this.pictureBoxSwitch2);
			this.panel6060_minus2.Controls.Add(this.pictureBoxSwitch1);
			this.panel6060_minus2.Controls.Add(this.linkLabelMotorControl2);
			this.panel6060_minus2.Controls.Add(this.linkLabelAccDecFreLimits);
			this.panel6060_minus2.Controls.Add(this.linkLabelSleepAndRinseSetup);
			this.panel6060_minus2.Controls.Add(this.parameterControl_2B0B_000);
			this.panel6060_minus2.Controls.Add(this.parameterControlI2631_13);
			this.panel6060_minus2.Controls.Add(this.parameterControl_2B0E);
			this.panel6060_minus2.Controls.Add(this.parameterControlI4020_1);
			this.panel6060_minus2.Controls.Add(this.parameterControlI4020_45);
			this.panel6060_minus2.Controls.Add(this.parameterControl_401F_006);
			this.panel6060_minus2.Controls.Add(this.linkLabelDigitalInputSetup1);
			this.panel6060_minus2.Controls.Add(this.linkLabelKeypadSetup1);
			this.panel6060_minus2.Controls.Add(this.linkLabelAnalogInputSetup2);
			this.panel6060_minus2.Controls.Add(this.linkLabelSetpointSelection1);
			this.panel6060_minus2.Controls.Add(this.linkLabelFieldBusSetup2);
			this.panel6060_minus2.Controls.Add(this.parameterControlI282B_2);
			this.panel6060_minus2.Controls.Add(this.parameterControl_282B_009);
			this.panel6060_minus2.Controls.Add(this.parameterControl8);
			this.panel6060_minus2.Controls.Add(this.parameterControl0x401FSub2);
			this.panel6060_minus2.Controls.Add(this.parameterControl0x401FSub5);
			this.panel6060_minus2.Controls.Add(this.linkLabelProcessControllerSetup);
			this.panel6060_minus2.Controls.Add(this.pictureBox_6060EqualsMinus2);
			this.panel6060_minus2.Name = "panel6060_minus2";
			// 
			// labelFieldBusSetup2
			// 
			resources.ApplyResources(this.labelFieldBusSetup2, "labelFieldBusSetup2");
			this.labelFieldBusSetup2.Name = "labelFieldBusSetup2";
			// 
			// labelBitText
			// 
			resources.ApplyResources(this.labelBitText, "labelBitText");
			this.labelBitText.Name = "labelBitText";
			// 
			// ledControlI401F_3
			// 
			this.ledControlI401F_3.BitExpression = null;
			this.ledControlI401F_3.BitIndex = (byte)(5);
			resources.ApplyResources(this.ledControlI401F_3, "ledControlI401F_3");
			this.ledControlI401F_3.Name = "ledControlI401F_3";
			this.ledControlI401F_3.ParameterId = "I401F:3";
			this.ledControlI401F_3.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlI401F_3.TextRequired = false;
			// 
			// pictureBoxSwitch2
			// 
			this.pictureBoxSwitch2.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxSwitch2.Image = Resource.Switch_2_off_50x75;
			resources.ApplyResources(this.pictureBoxSwitch2, "pictureBoxSwitch2");
			this.pictureBoxSwitch2.Name = "pictureBoxSwitch2";
			this.pictureBoxSwitch2.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxSwitch2, resources.GetString("pictureBoxSwitch2.ToolTip"));
			// 
			// pictureBoxSwitch1
			// 
			this.pictureBoxSwitch1.BackColor = System.Drawing.Color.Transparent;
			this.pictureBoxSwitch1.Image = Resource.Switch_2_off_50x75;
			resources.ApplyResources(this.pictureBoxSwitch1, "pictureBoxSwitch1");
			this.pictureBoxSwitch1.Name = "pictureBoxSwitch1";
			this.pictureBoxSwitch1.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxSwitch1, resources.GetString("pictureBoxSwitch1.ToolTip"));
			// 
			// linkLabelMotorControl2
			// 
			resources.ApplyResources(this.linkLabelMotorControl2, "linkLabelMotorControl2");
			this.linkLabelMotorControl2.Name = "linkLabelMotorControl2";
			this.linkLabelMotorControl2.TabStop = true;
			this.linkLabelMotorControl2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelAccDecFreLimits
			// 
			resources.ApplyResources(this.linkLabelAccDecFreLimits, "linkLabelAccDecFreLimits");
			this.linkLabelAccDecFreLimits.Name = "linkLabelAccDecFreLimits";
			this.linkLabelAccDecFreLimits.TabStop = true;
			this.linkLabelAccDecFreLimits.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelSleepAndRinseSetup
			// 
			resources.ApplyResources(this.linkLabelSleepAndRinseSetup, "linkLabelSleepAndRinseSetup");
			this.linkLabelSleepAndRinseSetup.Name = "linkLabelSleepAndRinseSetup";
			this.linkLabelSleepAndRinseSetup.TabStop = true;
			this.linkLabelSleepAndRinseSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl_2B0B_000
			// 
			this.parameterControl_2B0B_000.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2B0B_000, "parameterControl_2B0B_000");
			this.parameterControl_2B0B_000.Name = "parameterControl_2B0B_000";
			this.parameterControl_2B0B_000.ParameterId = "I2B0B:0";
			this.parameterControl_2B0B_000.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2631_13
			// 
			this.parameterControlI2631_13.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparentSmall;
			resources.ApplyResources(this.parameterControlI2631_13, "parameterControlI2631_13");
			this.parameterControlI2631_13.Name = "parameterControlI2631_13";
			this.parameterControlI2631_13.ParameterId = "I2631:13";
			this.parameterControlI2631_13.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2B0E
			// 
			this.parameterControl_2B0E.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2B0E, "parameterControl_2B0E");
			this.parameterControl_2B0E.Name = "parameterControl_2B0E";
			this.parameterControl_2B0E.ParameterId = "I2B0E:0";
			this.parameterControl_2B0E.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI4020_1
			// 
			this.parameterControlI4020_1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparentSmall;
			resources.ApplyResources(this.parameterControlI4020_1, "parameterControlI4020_1");
			this.parameterControlI4020_1.Name = "parameterControlI4020_1";
			this.parameterControlI4020_1.ParameterId = "I4020:1";
			this.parameterControlI4020_1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI4020_45
			// 
			this.parameterControlI4020_45.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparentSmall;
			resources.ApplyResources(this.parameterControlI4020_45, "parameterControlI4020_45");
			this.parameterControlI4020_45.Name = "parameterControlI4020_45";
			this.parameterControlI4020_45.ParameterId = "I2631:45";
			this.parameterControlI4020_45.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_401F_006
			// 
			this.parameterControl_401F_006.AllowEdit = false;
			this.parameterControl_401F_006.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_401F_006, "parameterControl_401F_006");
			this.parameterControl_401F_006.Name = "parameterControl_401F_006";
			this.parameterControl_401F_006.ParameterId = "I401F:6";
			this.parameterControl_401F_006.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelDigitalInputSetup1
			// 
			resources.ApplyResources(this.linkLabelDigitalInputSetup1, "linkLabelDigitalInputSetup1");
			this.linkLabelDigitalInputSetup1.Name = "linkLabelDigitalInputSetup1";
			this.linkLabelDigitalInputSetup1.TabStop = true;
			this.linkLabelDigitalInputSetup1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelKeypadSetup1
			// 
			resources.ApplyResources(this.linkLabelKeypadSetup1, "linkLabelKeypadSetup1");
			this.linkLabelKeypadSetup1.Name = "linkLabelKeypadSetup1";
			this.linkLabelKeypadSetup1.TabStop = true;
			this.linkLabelKeypadSetup1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelAnalogInputSetup2
			// 
			resources.ApplyResources(this.linkLabelAnalogInputSetup2, "linkLabelAnalogInputSetup2");
			this.linkLabelAnalogInputSetup2.Name = "linkLabelAnalogInputSetup2";
			this.linkLabelAnalogInputSetup2.TabStop = true;
			this.linkLabelAnalogInputSetup2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelSetpointSelection1
			// 
			resources.ApplyResources(this.linkLabelSetpointSelection1, "linkLabelSetpointSelection1");
			this.linkLabelSetpointSelection1.Name = "linkLabelSetpointSelection1";
			this.linkLabelSetpointSelection1.TabStop = true;
			this.linkLabelSetpointSelection1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFieldBusSetup2
			// 
			resources.ApplyResources(this.linkLabelFieldBusSetup2, "linkLabelFieldBusSetup2");
			this.linkLabelFieldBusSetup2.Name = "linkLabelFieldBusSetup2";
			this.linkLabelFieldBusSetup2.TabStop = true;
			this.linkLabelFieldBusSetup2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControlI282B_2
			// 
			this.parameterControlI282B_2.AllowEdit = false;
			this.parameterControlI282B_2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparentSmall;
			resources.ApplyResources(this.parameterControlI282B_2, "parameterControlI282B_2");
			this.parameterControlI282B_2.Name = "parameterControlI282B_2";
			this.parameterControlI282B_2.ParameterId = "I282B:2";
			this.parameterControlI282B_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_282B_009
			// 
			this.parameterControl_282B_009.AllowEdit = false;
			this.parameterControl_282B_009.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_282B_009, "parameterControl_282B_009");
			this.parameterControl_282B_009.Name = "parameterControl_282B_009";
			this.parameterControl_282B_009.ParameterId = "I282B:9";
			this.parameterControl_282B_009.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl8
			// 
			this.parameterControl8.AllowEdit = false;
			this.parameterControl8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl8, "parameterControl8");
			this.parameterControl8.Name = "parameterControl8";
			this.parameterControl8.ParameterId = "I401F:1";
			this.parameterControl8.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x401FSub2
			// 
			this.parameterControl0x401FSub2.AllowEdit = false;
			this.parameterControl0x401FSub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl0x401FSub2, "parameterControl0x401FSub2");
			this.parameterControl0x401FSub2.Name = "parameterControl0x401FSub2";
			this.parameterControl0x401FSub2.ParameterId = "I401F:2";
			this.parameterControl0x401FSub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl0x401FSub5
			// 
			this.parameterControl0x401FSub5.AllowEdit = false;
			this.parameterControl0x401FSub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl0x401FSub5, "parameterControl0x401FSub5");
			this.parameterControl0x401FSub5.Name = "parameterControl0x401FSub5";
			this.parameterControl0x401FSub5.ParameterId = "I401F:5";
			this.parameterControl0x401FSub5.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelProcessControllerSetup
			// 
			resources.ApplyResources(this.linkLabelProcessControllerSetup, "linkLabelProcessControllerSetup");
			this.linkLabelProcessControllerSetup.Name = "linkLabelProcessControllerSetup";
			this.linkLabelProcessControllerSetup.TabStop = true;
			this.linkLabelProcessControllerSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// pictureBox_6060EqualsMinus2
			// 
			this.pictureBox_6060EqualsMinus2.Image = Resource.SignalFlowLanrovel6060_2_cabinet_1950x500;
			resources.ApplyResources(this.pictureBox_6060EqualsMinus2, "pictureBox_6060EqualsMinus2");
			this.pictureBox_6060EqualsMinus2.Name = "pictureBox_6060EqualsMinus2";
			this.pictureBox_6060EqualsMinus2.TabStop = false;
			// 
			// panel6060_minus1
			// 
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub109);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub94);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub79);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub64);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub49);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub34);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub19);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2652Sub4);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub109);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub94);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub79);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub64);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub49);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub34);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub19);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2652Sub4);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub109);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub94);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub79);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub64);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub49);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub34);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub19);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2652Sub4);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub109);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub94);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub79);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub64);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub49);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub34);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub19);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2652Sub4);
			this.panel6060_minus1.Controls.Add(this.labelFieldBusSetup1);
			this.panel6060_minus1.Controls.Add(this.linkLabelTorqueControlFreqLim);
			this.panel6060_minus1.Controls.Add(this.linkLabelMotorControl3);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2946Sub2);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2946Sub1);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2946Sub6);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2946Sub5);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2DA5Sub2);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2DA5Sub2);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2DA4Sub2);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2DA4Sub2);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub4_2916);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2946Sub3_2916);
			this.panel6060_minus1.Controls.Add(this.parameterControlI2946_3);
			this.panel6060_minus1.Controls.Add(this.parameterControlI2946_4);
			this.panel6060_minus1.Controls.Add(this.parameterControlI2948_2);
			this.panel6060_minus1.Controls.Add(this.parameterControlparameterControlI2949_2a);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_60E1);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2DA5Sub4);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub2_2DA4Sub4);
			this.panel6060_minus1.Controls.Add(this.parameterControlI6072_0);
			this.panel6060_minus1.Controls.Add(this.parameterControlI6076_0);
			this.panel6060_minus1.Controls.Add(this.parameterControlI2949_1a);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_60E0);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2DA5Sub4);
			this.panel6060_minus1.Controls.Add(this.parCtrlDepOn2949Sub1_2DA4Sub4);
			this.panel6060_minus1.Controls.Add(this.parameterControl_2948_001);
			this.panel6060_minus1.Controls.Add(this.linkLabelDigitalInputSetup);
			this.panel6060_minus1.Controls.Add(this.linkLabelKeypadSetup);
			this.panel6060_minus1.Controls.Add(this.linkLabelAnalogInputSetup1);
			this.panel6060_minus1.Controls.Add(this.linkLabelSetpointSelection);
			this.panel6060_minus1.Controls.Add(this.linkLabelFieldBusSetup1);
			this.panel6060_minus1.Controls.Add(this.pictureBox_6060EqualsMinus1);
			resources.ApplyResources(this.panel6060_minus1, "panel6060_minus1");
			this.panel6060_minus1.Name = "panel6060_minus1";
			// 
			// parCtrlDepOn2949Sub2_2652Sub109
			// 
			this.parCtrlDepOn2949Sub2_2652Sub109.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub109, "parCtrlDepOn2949Sub2_2652Sub109");
			this.parCtrlDepOn2949Sub2_2652Sub109.Name = "parCtrlDepOn2949Sub2_2652Sub109";
			this.parCtrlDepOn2949Sub2_2652Sub109.ParameterId = "I2652:109";
			this.parCtrlDepOn2949Sub2_2652Sub109.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub94
			// 
			this.parCtrlDepOn2949Sub2_2652Sub94.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub94, "parCtrlDepOn2949Sub2_2652Sub94");
			this.parCtrlDepOn2949Sub2_2652Sub94.Name = "parCtrlDepOn2949Sub2_2652Sub94";
			this.parCtrlDepOn2949Sub2_2652Sub94.ParameterId = "I2652:94";
			this.parCtrlDepOn2949Sub2_2652Sub94.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub79
			// 
			this.parCtrlDepOn2949Sub2_2652Sub79.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub79, "parCtrlDepOn2949Sub2_2652Sub79");
			this.parCtrlDepOn2949Sub2_2652Sub79.Name = "parCtrlDepOn2949Sub2_2652Sub79";
			this.parCtrlDepOn2949Sub2_2652Sub79.ParameterId = "I2652:79";
			this.parCtrlDepOn2949Sub2_2652Sub79.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub64
			// 
			this.parCtrlDepOn2949Sub2_2652Sub64.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub64, "parCtrlDepOn2949Sub2_2652Sub64");
			this.parCtrlDepOn2949Sub2_2652Sub64.Name = "parCtrlDepOn2949Sub2_2652Sub64";
			this.parCtrlDepOn2949Sub2_2652Sub64.ParameterId = "I2652:64";
			this.parCtrlDepOn2949Sub2_2652Sub64.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub49
			// 
			this.parCtrlDepOn2949Sub2_2652Sub49.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub49, "parCtrlDepOn2949Sub2_2652Sub49");
			this.parCtrlDepOn2949Sub2_2652Sub49.Name = "parCtrlDepOn2949Sub2_2652Sub49";
			this.parCtrlDepOn2949Sub2_2652Sub49.ParameterId = "I2652:49";
			this.parCtrlDepOn2949Sub2_2652Sub49.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub34
			// 
			this.parCtrlDepOn2949Sub2_2652Sub34.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub34, "parCtrlDepOn2949Sub2_2652Sub34");
			this.parCtrlDepOn2949Sub2_2652Sub34.Name = "parCtrlDepOn2949Sub2_2652Sub34";
			this.parCtrlDepOn2949Sub2_2652Sub34.ParameterId = "I2652:34";
			this.parCtrlDepOn2949Sub2_2652Sub34.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub19
			// 
			this.parCtrlDepOn2949Sub2_2652Sub19.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub19, "parCtrlDepOn2949Sub2_2652Sub19");
			this.parCtrlDepOn2949Sub2_2652Sub19.Name = "parCtrlDepOn2949Sub2_2652Sub19";
			this.parCtrlDepOn2949Sub2_2652Sub19.ParameterId = "I2652:19";
			this.parCtrlDepOn2949Sub2_2652Sub19.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2652Sub4
			// 
			this.parCtrlDepOn2949Sub2_2652Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2652Sub4, "parCtrlDepOn2949Sub2_2652Sub4");
			this.parCtrlDepOn2949Sub2_2652Sub4.Name = "parCtrlDepOn2949Sub2_2652Sub4";
			this.parCtrlDepOn2949Sub2_2652Sub4.ParameterId = "I2652:4";
			this.parCtrlDepOn2949Sub2_2652Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub109
			// 
			this.parCtrlDepOn2949Sub1_2652Sub109.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub109, "parCtrlDepOn2949Sub1_2652Sub109");
			this.parCtrlDepOn2949Sub1_2652Sub109.Name = "parCtrlDepOn2949Sub1_2652Sub109";
			this.parCtrlDepOn2949Sub1_2652Sub109.ParameterId = "I2652:109";
			this.parCtrlDepOn2949Sub1_2652Sub109.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub94
			// 
			this.parCtrlDepOn2949Sub1_2652Sub94.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub94, "parCtrlDepOn2949Sub1_2652Sub94");
			this.parCtrlDepOn2949Sub1_2652Sub94.Name = "parCtrlDepOn2949Sub1_2652Sub94";
			this.parCtrlDepOn2949Sub1_2652Sub94.ParameterId = "I2652:94";
			this.parCtrlDepOn2949Sub1_2652Sub94.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub79
			// 
			this.parCtrlDepOn2949Sub1_2652Sub79.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub79, "parCtrlDepOn2949Sub1_2652Sub79");
			this.parCtrlDepOn2949Sub1_2652Sub79.Name = "parCtrlDepOn2949Sub1_2652Sub79";
			this.parCtrlDepOn2949Sub1_2652Sub79.ParameterId = "I2652:79";
			this.parCtrlDepOn2949Sub1_2652Sub79.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub64
			// 
			this.parCtrlDepOn2949Sub1_2652Sub64.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub64, "parCtrlDepOn2949Sub1_2652Sub64");
			this.parCtrlDepOn2949Sub1_2652Sub64.Name = "parCtrlDepOn2949Sub1_2652Sub64";
			this.parCtrlDepOn2949Sub1_2652Sub64.ParameterId = "I2652:64";
			this.parCtrlDepOn2949Sub1_2652Sub64.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub49
			// 
			this.parCtrlDepOn2949Sub1_2652Sub49.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub49, "parCtrlDepOn2949Sub1_2652Sub49");
			this.parCtrlDepOn2949Sub1_2652Sub49.Name = "parCtrlDepOn2949Sub1_2652Sub49";
			this.parCtrlDepOn2949Sub1_2652Sub49.ParameterId = "I2652:49";
			this.parCtrlDepOn2949Sub1_2652Sub49.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub34
			// 
			this.parCtrlDepOn2949Sub1_2652Sub34.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub34, "parCtrlDepOn2949Sub1_2652Sub34");
			this.parCtrlDepOn2949Sub1_2652Sub34.Name = "parCtrlDepOn2949Sub1_2652Sub34";
			this.parCtrlDepOn2949Sub1_2652Sub34.ParameterId = "I2652:34";
			this.parCtrlDepOn2949Sub1_2652Sub34.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub19
			// 
			this.parCtrlDepOn2949Sub1_2652Sub19.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub19, "parCtrlDepOn2949Sub1_2652Sub19");
			this.parCtrlDepOn2949Sub1_2652Sub19.Name = "parCtrlDepOn2949Sub1_2652Sub19";
			this.parCtrlDepOn2949Sub1_2652Sub19.ParameterId = "I2652:19";
			this.parCtrlDepOn2949Sub1_2652Sub19.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2652Sub4
			// 
			this.parCtrlDepOn2949Sub1_2652Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2652Sub4, "parCtrlDepOn2949Sub1_2652Sub4");
			this.parCtrlDepOn2949Sub1_2652Sub4.Name = "parCtrlDepOn2949Sub1_2652Sub4";
			this.parCtrlDepOn2949Sub1_2652Sub4.ParameterId = "I2652:4";
			this.parCtrlDepOn2949Sub1_2652Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub109
			// 
			this.parCtrlDepOn2946Sub4_2652Sub109.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub109, "parCtrlDepOn2946Sub4_2652Sub109");
			this.parCtrlDepOn2946Sub4_2652Sub109.Name = "parCtrlDepOn2946Sub4_2652Sub109";
			this.parCtrlDepOn2946Sub4_2652Sub109.ParameterId = "I2652:109";
			this.parCtrlDepOn2946Sub4_2652Sub109.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub94
			// 
			this.parCtrlDepOn2946Sub4_2652Sub94.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub94, "parCtrlDepOn2946Sub4_2652Sub94");
			this.parCtrlDepOn2946Sub4_2652Sub94.Name = "parCtrlDepOn2946Sub4_2652Sub94";
			this.parCtrlDepOn2946Sub4_2652Sub94.ParameterId = "I2652:94";
			this.parCtrlDepOn2946Sub4_2652Sub94.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub79
			// 
			this.parCtrlDepOn2946Sub4_2652Sub79.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub79, "parCtrlDepOn2946Sub4_2652Sub79");
			this.parCtrlDepOn2946Sub4_2652Sub79.Name = "parCtrlDepOn2946Sub4_2652Sub79";
			this.parCtrlDepOn2946Sub4_2652Sub79.ParameterId = "I2652:79";
			this.parCtrlDepOn2946Sub4_2652Sub79.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub64
			// 
			this.parCtrlDepOn2946Sub4_2652Sub64.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub64, "parCtrlDepOn2946Sub4_2652Sub64");
			this.parCtrlDepOn2946Sub4_2652Sub64.Name = "parCtrlDepOn2946Sub4_2652Sub64";
			this.parCtrlDepOn2946Sub4_2652Sub64.ParameterId = "I2652:64";
			this.parCtrlDepOn2946Sub4_2652Sub64.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub49
			// 
			this.parCtrlDepOn2946Sub4_2652Sub49.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub49, "parCtrlDepOn2946Sub4_2652Sub49");
			this.parCtrlDepOn2946Sub4_2652Sub49.Name = "parCtrlDepOn2946Sub4_2652Sub49";
			this.parCtrlDepOn2946Sub4_2652Sub49.ParameterId = "I2652:49";
			this.parCtrlDepOn2946Sub4_2652Sub49.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub34
			// 
			this.parCtrlDepOn2946Sub4_2652Sub34.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub34, "parCtrlDepOn2946Sub4_2652Sub34");
			this.parCtrlDepOn2946Sub4_2652Sub34.Name = "parCtrlDepOn2946Sub4_2652Sub34";
			this.parCtrlDepOn2946Sub4_2652Sub34.ParameterId = "I2652:34";
			this.parCtrlDepOn2946Sub4_2652Sub34.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub19
			// 
			this.parCtrlDepOn2946Sub4_2652Sub19.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub19, "parCtrlDepOn2946Sub4_2652Sub19");
			this.parCtrlDepOn2946Sub4_2652Sub19.Name = "parCtrlDepOn2946Sub4_2652Sub19";
			this.parCtrlDepOn2946Sub4_2652Sub19.ParameterId = "I2652:19";
			this.parCtrlDepOn2946Sub4_2652Sub19.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2652Sub4
			// 
			this.parCtrlDepOn2946Sub4_2652Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2652Sub4, "parCtrlDepOn2946Sub4_2652Sub4");
			this.parCtrlDepOn2946Sub4_2652Sub4.Name = "parCtrlDepOn2946Sub4_2652Sub4";
			this.parCtrlDepOn2946Sub4_2652Sub4.ParameterId = "I2652:4";
			this.parCtrlDepOn2946Sub4_2652Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub109
			// 
			this.parCtrlDepOn2946Sub3_2652Sub109.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub109, "parCtrlDepOn2946Sub3_2652Sub109");
			this.parCtrlDepOn2946Sub3_2652Sub109.Name = "parCtrlDepOn2946Sub3_2652Sub109";
			this.parCtrlDepOn2946Sub3_2652Sub109.ParameterId = "I2652:109";
			this.parCtrlDepOn2946Sub3_2652Sub109.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub94
			// 
			this.parCtrlDepOn2946Sub3_2652Sub94.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub94, "parCtrlDepOn2946Sub3_2652Sub94");
			this.parCtrlDepOn2946Sub3_2652Sub94.Name = "parCtrlDepOn2946Sub3_2652Sub94";
			this.parCtrlDepOn2946Sub3_2652Sub94.ParameterId = "I2652:94";
			this.parCtrlDepOn2946Sub3_2652Sub94.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub79
			// 
			this.parCtrlDepOn2946Sub3_2652Sub79.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub79, "parCtrlDepOn2946Sub3_2652Sub79");
			this.parCtrlDepOn2946Sub3_2652Sub79.Name = "parCtrlDepOn2946Sub3_2652Sub79";
			this.parCtrlDepOn2946Sub3_2652Sub79.ParameterId = "I2652:79";
			this.parCtrlDepOn2946Sub3_2652Sub79.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub64
			// 
			this.parCtrlDepOn2946Sub3_2652Sub64.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub64, "parCtrlDepOn2946Sub3_2652Sub64");
			this.parCtrlDepOn2946Sub3_2652Sub64.Name = "parCtrlDepOn2946Sub3_2652Sub64";
			this.parCtrlDepOn2946Sub3_2652Sub64.ParameterId = "I2652:64";
			this.parCtrlDepOn2946Sub3_2652Sub64.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub49
			// 
			this.parCtrlDepOn2946Sub3_2652Sub49.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub49, "parCtrlDepOn2946Sub3_2652Sub49");
			this.parCtrlDepOn2946Sub3_2652Sub49.Name = "parCtrlDepOn2946Sub3_2652Sub49";
			this.parCtrlDepOn2946Sub3_2652Sub49.ParameterId = "I2652:49";
			this.parCtrlDepOn2946Sub3_2652Sub49.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub34
			// 
			this.parCtrlDepOn2946Sub3_2652Sub34.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub34, "parCtrlDepOn2946Sub3_2652Sub34");
			this.parCtrlDepOn2946Sub3_2652Sub34.Name = "parCtrlDepOn2946Sub3_2652Sub34";
			this.parCtrlDepOn2946Sub3_2652Sub34.ParameterId = "I2652:34";
			this.parCtrlDepOn2946Sub3_2652Sub34.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub19
			// 
			this.parCtrlDepOn2946Sub3_2652Sub19.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub19, "parCtrlDepOn2946Sub3_2652Sub19");
			this.parCtrlDepOn2946Sub3_2652Sub19.Name = "parCtrlDepOn2946Sub3_2652Sub19";
			this.parCtrlDepOn2946Sub3_2652Sub19.ParameterId = "I2652:19";
			this.parCtrlDepOn2946Sub3_2652Sub19.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2652Sub4
			// 
			this.parCtrlDepOn2946Sub3_2652Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2652Sub4, "parCtrlDepOn2946Sub3_2652Sub4");
			this.parCtrlDepOn2946Sub3_2652Sub4.Name = "parCtrlDepOn2946Sub3_2652Sub4";
			this.parCtrlDepOn2946Sub3_2652Sub4.ParameterId = "I2652:4";
			this.parCtrlDepOn2946Sub3_2652Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// labelFieldBusSetup1
			// 
			resources.ApplyResources(this.labelFieldBusSetup1, "labelFieldBusSetup1");
			this.labelFieldBusSetup1.Name = "labelFieldBusSetup1";
			// 
			// linkLabelTorqueControlFreqLim
			// 
			resources.ApplyResources(this.linkLabelTorqueControlFreqLim, "linkLabelTorqueControlFreqLim");
			this.linkLabelTorqueControlFreqLim.Name = "linkLabelTorqueControlFreqLim";
			this.linkLabelTorqueControlFreqLim.TabStop = true;
			this.linkLabelTorqueControlFreqLim.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelMotorControl3
			// 
			resources.ApplyResources(this.linkLabelMotorControl3, "linkLabelMotorControl3");
			this.linkLabelMotorControl3.Name = "linkLabelMotorControl3";
			this.linkLabelMotorControl3.TabStop = true;
			this.linkLabelMotorControl3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parCtrlDepOn2946Sub4_2946Sub2
			// 
			this.parCtrlDepOn2946Sub4_2946Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2946Sub2, "parCtrlDepOn2946Sub4_2946Sub2");
			this.parCtrlDepOn2946Sub4_2946Sub2.Name = "parCtrlDepOn2946Sub4_2946Sub2";
			this.parCtrlDepOn2946Sub4_2946Sub2.ParameterId = "I2946:2";
			this.parCtrlDepOn2946Sub4_2946Sub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2946Sub1
			// 
			this.parCtrlDepOn2946Sub3_2946Sub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2946Sub1, "parCtrlDepOn2946Sub3_2946Sub1");
			this.parCtrlDepOn2946Sub3_2946Sub1.Name = "parCtrlDepOn2946Sub3_2946Sub1";
			this.parCtrlDepOn2946Sub3_2946Sub1.ParameterId = "I2946:1";
			this.parCtrlDepOn2946Sub3_2946Sub1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2946Sub6
			// 
			this.parCtrlDepOn2946Sub4_2946Sub6.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2946Sub6, "parCtrlDepOn2946Sub4_2946Sub6");
			this.parCtrlDepOn2946Sub4_2946Sub6.Name = "parCtrlDepOn2946Sub4_2946Sub6";
			this.parCtrlDepOn2946Sub4_2946Sub6.ParameterId = "I2946:6";
			this.parCtrlDepOn2946Sub4_2946Sub6.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2946Sub5
			// 
			this.parCtrlDepOn2946Sub3_2946Sub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2946Sub5, "parCtrlDepOn2946Sub3_2946Sub5");
			this.parCtrlDepOn2946Sub3_2946Sub5.Name = "parCtrlDepOn2946Sub3_2946Sub5";
			this.parCtrlDepOn2946Sub3_2946Sub5.ParameterId = "I2946:5";
			this.parCtrlDepOn2946Sub3_2946Sub5.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2DA5Sub2
			// 
			this.parCtrlDepOn2946Sub4_2DA5Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2DA5Sub2, "parCtrlDepOn2946Sub4_2DA5Sub2");
			this.parCtrlDepOn2946Sub4_2DA5Sub2.Name = "parCtrlDepOn2946Sub4_2DA5Sub2";
			this.parCtrlDepOn2946Sub4_2DA5Sub2.ParameterId = "I2DA5:2";
			this.parCtrlDepOn2946Sub4_2DA5Sub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2DA5Sub2
			// 
			this.parCtrlDepOn2946Sub3_2DA5Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2DA5Sub2, "parCtrlDepOn2946Sub3_2DA5Sub2");
			this.parCtrlDepOn2946Sub3_2DA5Sub2.Name = "parCtrlDepOn2946Sub3_2DA5Sub2";
			this.parCtrlDepOn2946Sub3_2DA5Sub2.ParameterId = "I2DA5:2";
			this.parCtrlDepOn2946Sub3_2DA5Sub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2DA4Sub2
			// 
			this.parCtrlDepOn2946Sub4_2DA4Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2DA4Sub2, "parCtrlDepOn2946Sub4_2DA4Sub2");
			this.parCtrlDepOn2946Sub4_2DA4Sub2.Name = "parCtrlDepOn2946Sub4_2DA4Sub2";
			this.parCtrlDepOn2946Sub4_2DA4Sub2.ParameterId = "I2DA4:2";
			this.parCtrlDepOn2946Sub4_2DA4Sub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2DA4Sub2
			// 
			this.parCtrlDepOn2946Sub3_2DA4Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2DA4Sub2, "parCtrlDepOn2946Sub3_2DA4Sub2");
			this.parCtrlDepOn2946Sub3_2DA4Sub2.Name = "parCtrlDepOn2946Sub3_2DA4Sub2";
			this.parCtrlDepOn2946Sub3_2DA4Sub2.ParameterId = "I2DA4:2";
			this.parCtrlDepOn2946Sub3_2DA4Sub2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub4_2916
			// 
			this.parCtrlDepOn2946Sub4_2916.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub4_2916, "parCtrlDepOn2946Sub4_2916");
			this.parCtrlDepOn2946Sub4_2916.Name = "parCtrlDepOn2946Sub4_2916";
			this.parCtrlDepOn2946Sub4_2916.ParameterId = "I2916:0";
			this.parCtrlDepOn2946Sub4_2916.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2946Sub3_2916
			// 
			this.parCtrlDepOn2946Sub3_2916.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2946Sub3_2916, "parCtrlDepOn2946Sub3_2916");
			this.parCtrlDepOn2946Sub3_2916.Name = "parCtrlDepOn2946Sub3_2916";
			this.parCtrlDepOn2946Sub3_2916.ParameterId = "I2916:0";
			this.parCtrlDepOn2946Sub3_2916.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2946_3
			// 
			this.parameterControlI2946_3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2946_3, "parameterControlI2946_3");
			this.parameterControlI2946_3.Name = "parameterControlI2946_3";
			this.parameterControlI2946_3.ParameterId = "I2946:3";
			this.parameterControlI2946_3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2946_4
			// 
			this.parameterControlI2946_4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2946_4, "parameterControlI2946_4");
			this.parameterControlI2946_4.Name = "parameterControlI2946_4";
			this.parameterControlI2946_4.ParameterId = "I2946:4";
			this.parameterControlI2946_4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2948_2
			// 
			this.parameterControlI2948_2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControlI2948_2, "parameterControlI2948_2");
			this.parameterControlI2948_2.Name = "parameterControlI2948_2";
			this.parameterControlI2948_2.ParameterId = "I2948:2";
			this.parameterControlI2948_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlparameterControlI2949_2a
			// 
			this.parameterControlparameterControlI2949_2a.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlparameterControlI2949_2a, "parameterControlparameterControlI2949_2a");
			this.parameterControlparameterControlI2949_2a.Name = "parameterControlparameterControlI2949_2a";
			this.parameterControlparameterControlI2949_2a.ParameterId = "I2949:2";
			this.parameterControlparameterControlI2949_2a.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_60E1
			// 
			this.parCtrlDepOn2949Sub2_60E1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_60E1, "parCtrlDepOn2949Sub2_60E1");
			this.parCtrlDepOn2949Sub2_60E1.Name = "parCtrlDepOn2949Sub2_60E1";
			this.parCtrlDepOn2949Sub2_60E1.ParameterId = "I60E1:0";
			this.parCtrlDepOn2949Sub2_60E1.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2DA5Sub4
			// 
			this.parCtrlDepOn2949Sub2_2DA5Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2DA5Sub4, "parCtrlDepOn2949Sub2_2DA5Sub4");
			this.parCtrlDepOn2949Sub2_2DA5Sub4.Name = "parCtrlDepOn2949Sub2_2DA5Sub4";
			this.parCtrlDepOn2949Sub2_2DA5Sub4.ParameterId = "I2DA5:4";
			this.parCtrlDepOn2949Sub2_2DA5Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub2_2DA4Sub4
			// 
			this.parCtrlDepOn2949Sub2_2DA4Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub2_2DA4Sub4, "parCtrlDepOn2949Sub2_2DA4Sub4");
			this.parCtrlDepOn2949Sub2_2DA4Sub4.Name = "parCtrlDepOn2949Sub2_2DA4Sub4";
			this.parCtrlDepOn2949Sub2_2DA4Sub4.ParameterId = "I2DA4:4";
			this.parCtrlDepOn2949Sub2_2DA4Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI6072_0
			// 
			this.parameterControlI6072_0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControlI6072_0, "parameterControlI6072_0");
			this.parameterControlI6072_0.Name = "parameterControlI6072_0";
			this.parameterControlI6072_0.ParameterId = "I6072:0";
			this.parameterControlI6072_0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI6076_0
			// 
			this.parameterControlI6076_0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControlI6076_0, "parameterControlI6076_0");
			this.parameterControlI6076_0.Name = "parameterControlI6076_0";
			this.parameterControlI6076_0.ParameterId = "I6076:0";
			this.parameterControlI6076_0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControlI2949_1a
			// 
			this.parameterControlI2949_1a.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.Lanrovel;
			resources.ApplyResources(this.parameterControlI2949_1a, "parameterControlI2949_1a");
			this.parameterControlI2949_1a.Name = "parameterControlI2949_1a";
			this.parameterControlI2949_1a.ParameterId = "I2949:1";
			this.parameterControlI2949_1a.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_60E0
			// 
			this.parCtrlDepOn2949Sub1_60E0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_60E0, "parCtrlDepOn2949Sub1_60E0");
			this.parCtrlDepOn2949Sub1_60E0.Name = "parCtrlDepOn2949Sub1_60E0";
			this.parCtrlDepOn2949Sub1_60E0.ParameterId = "I60E0:0";
			this.parCtrlDepOn2949Sub1_60E0.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2DA5Sub4
			// 
			this.parCtrlDepOn2949Sub1_2DA5Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2DA5Sub4, "parCtrlDepOn2949Sub1_2DA5Sub4");
			this.parCtrlDepOn2949Sub1_2DA5Sub4.Name = "parCtrlDepOn2949Sub1_2DA5Sub4";
			this.parCtrlDepOn2949Sub1_2DA5Sub4.ParameterId = "I2DA5:4";
			this.parCtrlDepOn2949Sub1_2DA5Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parCtrlDepOn2949Sub1_2DA4Sub4
			// 
			this.parCtrlDepOn2949Sub1_2DA4Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parCtrlDepOn2949Sub1_2DA4Sub4, "parCtrlDepOn2949Sub1_2DA4Sub4");
			this.parCtrlDepOn2949Sub1_2DA4Sub4.Name = "parCtrlDepOn2949Sub1_2DA4Sub4";
			this.parCtrlDepOn2949Sub1_2DA4Sub4.ParameterId = "I2DA4:4";
			this.parCtrlDepOn2949Sub1_2DA4Sub4.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2948_001
			// 
			this.parameterControl_2948_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2948_001, "parameterControl_2948_001");
			this.parameterControl_2948_001.Name = "parameterControl_2948_001";
			this.parameterControl_2948_001.ParameterId = "I2948:1";
			this.parameterControl_2948_001.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelDigitalInputSetup
			// 
			resources.ApplyResources(this.linkLabelDigitalInputSetup, "linkLabelDigitalInputSetup");
			this.linkLabelDigitalInputSetup.Name = "linkLabelDigitalInputSetup";
			this.linkLabelDigitalInputSetup.TabStop = true;
			this.linkLabelDigitalInputSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelKeypadSetup
			// 
			resources.ApplyResources(this.linkLabelKeypadSetup, "linkLabelKeypadSetup");
			this.linkLabelKeypadSetup.Name = "linkLabelKeypadSetup";
			this.linkLabelKeypadSetup.TabStop = true;
			this.linkLabelKeypadSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelAnalogInputSetup1
			// 
			resources.ApplyResources(this.linkLabelAnalogInputSetup1, "linkLabelAnalogInputSetup1");
			this.linkLabelAnalogInputSetup1.Name = "linkLabelAnalogInputSetup1";
			this.linkLabelAnalogInputSetup1.TabStop = true;
			this.linkLabelAnalogInputSetup1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelSetpointSelection
			// 
			resources.ApplyResources(this.linkLabelSetpointSelection, "linkLabelSetpointSelection");
			this.linkLabelSetpointSelection.Name = "linkLabelSetpointSelection";
			this.linkLabelSetpointSelection.TabStop = true;
			this.linkLabelSetpointSelection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFieldBusSetup1
			// 
			resources.ApplyResources(this.linkLabelFieldBusSetup1, "linkLabelFieldBusSetup1");
			this.linkLabelFieldBusSetup1.Name = "linkLabelFieldBusSetup1";
			this.linkLabelFieldBusSetup1.TabStop = true;
			this.linkLabelFieldBusSetup1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// pictureBox_6060EqualsMinus1
			// 
			this.pictureBox_6060EqualsMinus1.Image = Resource.SignalFlowLanrovel6060_1_cabinet_1225x500;
			resources.ApplyResources(this.pictureBox_6060EqualsMinus1, "pictureBox_6060EqualsMinus1");
			this.pictureBox_6060EqualsMinus1.Name = "pictureBox_6060EqualsMinus1";
			this.pictureBox_6060EqualsMinus1.TabStop = false;
			// 
			// panel6060_plus2
			// 
			resources.ApplyResources(this.panel6060_plus2, "panel6060_plus2");
			this.panel6060_plus2.Controls.Add(this.labelFieldBusSetup3);
			this.panel6060_plus2.Controls.Add(this.ledControl_2831_000_Bit1);
			this.panel6060_plus2.Controls.Add(this.label3);
			this.panel6060_plus2.Controls.Add(this.label1);
			this.panel6060_plus2.Controls.Add(this.linkLabelMotorControl4);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6075_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6073_000_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6076_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_60E1_000_CiA_Dep);
			this.panel6060_plus2.Controls.Add(this.parameterControl_60E0_000_CiA_Dep);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6072_000_CiA_Dep);
			this.panel6060_plus2.Controls.Add(this.parameterControl_2B0B_000_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_2C01_004_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_2C01_001_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_2C01_005_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_2DD3_003);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6080_000_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6043_000_CiA);
			this.panel6060_plus2.Controls.Add(this.parameterControl_6042_000_CiA);
			this.panel6060_plus2.Controls.Add(this.linkLabelDigitalInputSetup2);
			this.panel6060_plus2.Controls.Add(this.linkLabelKeypadSetup2);
			this.panel6060_plus2.Controls.Add(this.linkLabelFieldBusSetup3);
			this.panel6060_plus2.Controls.Add(this.pictureBox_6060EqualsPlus2);
			this.panel6060_plus2.Name = "panel6060_plus2";
			// 
			// labelFieldBusSetup3
			// 
			resources.ApplyResources(this.labelFieldBusSetup3, "labelFieldBusSetup3");
			this.labelFieldBusSetup3.Name = "labelFieldBusSetup3";
			// 
			// ledControl_2831_000_Bit1
			// 
			this.ledControl_2831_000_Bit1.BitExpression = null;
			this.ledControl_2831_000_Bit1.BitIndex = (byte)(1);
			resources.ApplyResources(this.ledControl_2831_000_Bit1, "ledControl_2831_000_Bit1");
			this.ledControl_2831_000_Bit1.Name = "ledControl_2831_000_Bit1";
			this.ledControl_2831_000_Bit1.ParameterId = "I2831:0";
			this.ledControl_2831_000_Bit1.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControl_2831_000_Bit1.TextAlignment = Lanrovel.Gui.ParameterToolbox.Alignment.Right;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// linkLabelMotorControl4
			// 
			resources.ApplyResources(this.linkLabelMotorControl4, "linkLabelMotorControl4");
			this.linkLabelMotorControl4.Name = "linkLabelMotorControl4";
			this.linkLabelMotorControl4.TabStop = true;
			this.linkLabelMotorControl4.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// parameterControl_6075_CiA
			// 
			this.parameterControl_6075_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_6075_CiA, "parameterControl_6075_CiA");
			this.parameterControl_6075_CiA.Name = "parameterControl_6075_CiA";
			this.parameterControl_6075_CiA.ParameterId = "I6075:0";
			this.parameterControl_6075_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6073_000_CiA
			// 
			this.parameterControl_6073_000_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_6073_000_CiA, "parameterControl_6073_000_CiA");
			this.parameterControl_6073_000_CiA.Name = "parameterControl_6073_000_CiA";
			this.parameterControl_6073_000_CiA.ParameterId = "I6073:0";
			this.parameterControl_6073_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6076_CiA
			// 
			this.parameterControl_6076_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_6076_CiA, "parameterControl_6076_CiA");
			this.parameterControl_6076_CiA.Name = "parameterControl_6076_CiA";
			this.parameterControl_6076_CiA.ParameterId = "I6076:0";
			this.parameterControl_6076_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_60E1_000_CiA_Dep
			// 
			this.parameterControl_60E1_000_CiA_Dep.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_60E1_000_CiA_Dep, "parameterControl_60E1_000_CiA_Dep");
			this.parameterControl_60E1_000_CiA_Dep.Name = "parameterControl_60E1_000_CiA_Dep";
			this.parameterControl_60E1_000_CiA_Dep.ParameterId = "I60E1:0";
			this.parameterControl_60E1_000_CiA_Dep.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_60E0_000_CiA_Dep
			// 
			this.parameterControl_60E0_000_CiA_Dep.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_60E0_000_CiA_Dep, "parameterControl_60E0_000_CiA_Dep");
			this.parameterControl_60E0_000_CiA_Dep.Name = "parameterControl_60E0_000_CiA_Dep";
			this.parameterControl_60E0_000_CiA_Dep.ParameterId = "I60E0:0";
			this.parameterControl_60E0_000_CiA_Dep.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6072_000_CiA_Dep
			// 
			this.parameterControl_6072_000_CiA_Dep.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.ChangedByValueLine2;
			resources.ApplyResources(this.parameterControl_6072_000_CiA_Dep, "parameterControl_6072_000_CiA_Dep");
			this.parameterControl_6072_000_CiA_Dep.Name = "parameterControl_6072_000_CiA_Dep";
			this.parameterControl_6072_000_CiA_Dep.ParameterId = "I6072:0";
			this.parameterControl_6072_000_CiA_Dep.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2B0B_000_CiA
			// 
			this.parameterControl_2B0B_000_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2B0B_000_CiA, "parameterControl_2B0B_000_CiA");
			this.parameterControl_2B0B_000_CiA.Name = "parameterControl_2B0B_000_CiA";
			this.parameterControl_2B0B_000_CiA.ParameterId = "I2B0B:0";
			this.parameterControl_2B0B_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2C01_004_CiA
			// 
			this.parameterControl_2C01_004_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2C01_004_CiA, "parameterControl_2C01_004_CiA");
			this.parameterControl_2C01_004_CiA.Name = "parameterControl_2C01_004_CiA";
			this.parameterControl_2C01_004_CiA.ParameterId = "I2C01:4";
			this.parameterControl_2C01_004_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2C01_001_CiA
			// 
			this.parameterControl_2C01_001_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2C01_001_CiA, "parameterControl_2C01_001_CiA");
			this.parameterControl_2C01_001_CiA.Name = "parameterControl_2C01_001_CiA";
			this.parameterControl_2C01_001_CiA.ParameterId = "I2C01:1";
			this.parameterControl_2C01_001_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2C01_005_CiA
			// 
			this.parameterControl_2C01_005_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2C01_005_CiA, "parameterControl_2C01_005_CiA");
			this.parameterControl_2C01_005_CiA.Name = "parameterControl_2C01_005_CiA";
			this.parameterControl_2C01_005_CiA.ParameterId = "I2C01:5";
			this.parameterControl_2C01_005_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_2DD3_003
			// 
			this.parameterControl_2DD3_003.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_2DD3_003, "parameterControl_2DD3_003");
			this.parameterControl_2DD3_003.Name = "parameterControl_2DD3_003";
			this.parameterControl_2DD3_003.ParameterId = "I2DD3:3";
			this.parameterControl_2DD3_003.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6080_000_CiA
			// 
			this.parameterControl_6080_000_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_6080_000_CiA, "parameterControl_6080_000_CiA");
			this.parameterControl_6080_000_CiA.Name = "parameterControl_6080_000_CiA";
			this.parameterControl_6080_000_CiA.ParameterId = "I6080:0";
			this.parameterControl_6080_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6043_000_CiA
			// 
			this.parameterControl_6043_000_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_6043_000_CiA, "parameterControl_6043_000_CiA");
			this.parameterControl_6043_000_CiA.Name = "parameterControl_6043_000_CiA";
			this.parameterControl_6043_000_CiA.ParameterId = "I6043:0";
			this.parameterControl_6043_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl_6042_000_CiA
			// 
			this.parameterControl_6042_000_CiA.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.PlausibilityCheckLabel.PlausibilityCheckLabelLayout.LanrovelTransparent;
			resources.ApplyResources(this.parameterControl_6042_000_CiA, "parameterControl_6042_000_CiA");
			this.parameterControl_6042_000_CiA.Name = "parameterControl_6042_000_CiA";
			this.parameterControl_6042_000_CiA.ParameterId = "I6042:0";
			this.parameterControl_6042_000_CiA.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// linkLabelDigitalInputSetup2
			// 
			resources.ApplyResources(this.linkLabelDigitalInputSetup2, "linkLabelDigitalInputSetup2");
			this.linkLabelDigitalInputSetup2.Name = "linkLabelDigitalInputSetup2";
			this.linkLabelDigitalInputSetup2.TabStop = true;
			this.linkLabelDigitalInputSetup2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelKeypadSetup2
			// 
			resources.ApplyResources(this.linkLabelKeypadSetup2, "linkLabelKeypadSetup2");
			this.linkLabelKeypadSetup2.Name = "linkLabelKeypadSetup2";
			this.linkLabelKeypadSetup2.TabStop = true;
			this.linkLabelKeypadSetup2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// linkLabelFieldBusSetup3
			// 
			resources.ApplyResources(this.linkLabelFieldBusSetup3, "linkLabelFieldBusSetup3");
			this.linkLabelFieldBusSetup3.Name = "linkLabelFieldBusSetup3";
			this.linkLabelFieldBusSetup3.TabStop = true;
			this.linkLabelFieldBusSetup3.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// pictureBox_6060EqualsPlus2
			// 
			this.pictureBox_6060EqualsPlus2.Image = Resource.SignalFlowCiA6060Plus2_1925x550;
			resources.ApplyResources(this.pictureBox_6060EqualsPlus2, "pictureBox_6060EqualsPlus2");
			this.pictureBox_6060EqualsPlus2.Name = "pictureBox_6060EqualsPlus2";
			this.pictureBox_6060EqualsPlus2.TabStop = false;
			// 
			// parameterValueComponentI4020_1
			// 
			this.parameterValueComponentI4020_1.ParameterId = "I4020:1";
			this.parameterValueComponentI4020_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI4020_1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI4020_1_ParameterResultNotified);
			// 
			// parameterValueComponentI401F_3
			// 
			this.parameterValueComponentI401F_3.ParameterId = "I401F:3";
			this.parameterValueComponentI401F_3.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI401F_3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI401F_3_ParameterResultNotified);
			// 
			// parameterValueComponentI6060_0
			// 
			this.parameterValueComponentI6060_0.ParameterId = "I6060:0";
			this.parameterValueComponentI6060_0.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI6060_0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI6060_0_ParameterResultNotified);
			// 
			// parameterValueComponentI2C00
			// 
			this.parameterValueComponentI2C00.ParameterId = "I2C00:0";
			this.parameterValueComponentI2C00.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2C00.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2C00_ParameterResultNotified);
			// 
			// parameterValueComponentI2946_3
			// 
			this.parameterValueComponentI2946_3.ParameterId = "I2946:3";
			this.parameterValueComponentI2946_3.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2946_3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2946_3_ParameterResultNotified);
			// 
			// parameterValueComponentI2946_4
			// 
			this.parameterValueComponentI2946_4.ParameterId = "I2946:4";
			this.parameterValueComponentI2946_4.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2946_4.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2946_4_ParameterResultNotified);
			// 
			// parameterValueComponentI2949_1
			// 
			this.parameterValueComponentI2949_1.ParameterId = "I2949:1";
			this.parameterValueComponentI2949_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2949_1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2949_1_ParameterResultNotified);
			// 
			// parameterValueComponentI2949_2
			// 
			this.parameterValueComponentI2949_2.ParameterId = "I2949:2";
			this.parameterValueComponentI2949_2.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2949_2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2949_2_ParameterResultNotified);
			// 
			// parameterValueComponentI2860_1
			// 
			this.parameterValueComponentI2860_1.ParameterId = "I2860:1";
			this.parameterValueComponentI2860_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2860_1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2860_1_ParameterResultNotified);
			// 
			// parameterValueComponentI2DB8S1
			// 
			this.parameterValueComponentI2DB8S1.ParameterId = "I2DB8:1";
			this.parameterValueComponentI2DB8S1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2DB8S1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponentI2DB8S1_ParameterResultNotified);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.expandablePanelGuidedBasicCommissioning);
			this.flowLayoutPanel1.Controls.Add(this.expandablePanelUnguidedSetting);
			this.flowLayoutPanel1.Controls.Add(this.expandablePanelSignalFlow);
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// expandablePanelGuidedBasicCommissioning
			// 
			this.expandablePanelGuidedBasicCommissioning.Controls.Add(this.label2);
			this.expandablePanelGuidedBasicCommissioning.Controls.Add(this.btnBasicCommissioning);
			resources.ApplyResources(this.expandablePanelGuidedBasicCommissioning, "expandablePanelGuidedBasicCommissioning");
			this.expandablePanelGuidedBasicCommissioning.ExpandedHeight = 100;
			this.expandablePanelGuidedBasicCommissioning.Name = "expandablePanelGuidedBasicCommissioning";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// btnBasicCommissioning
			// 
			resources.ApplyResources(this.btnBasicCommissioning, "btnBasicCommissioning");
			this.btnBasicCommissioning.Name = "btnBasicCommissioning";
			this.btnBasicCommissioning.UseVisualStyleBackColor = true;
			this.btnBasicCommissioning.Click += new System.EventHandler(this.btnBasicCommissioning_Click);
			// 
			// expandablePanelUnguidedSetting
			// 
			this.expandablePanelUnguidedSetting.Controls.Add(this.panelTop);
			resources.ApplyResources(this.expandablePanelUnguidedSetting, "expandablePanelUnguidedSetting");
			this.expandablePanelUnguidedSetting.ExpandedHeight = 516;
			this.expandablePanelUnguidedSetting.Name = "expandablePanelUnguidedSetting";
			// 
			// parameterControl_2b01_2
			// 
			resources.ApplyResources(this.parameterControl_2b01_2, "parameterControl_2b01_2");
			this.parameterControl_2b01_2.Name = "parameterControl_2b01_2";
			this.parameterControl_2b01_2.ParameterId = "I2B01:2";
			this.parameterControl_2b01_2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl2
			// 
			resources.ApplyResources(this.parameterControl2, "parameterControl2");
			this.parameterControl2.Name = "parameterControl2";
			this.parameterControl2.ParameterId = "I2B01:2";
			this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl3
			// 
			resources.ApplyResources(this.parameterControl3, "parameterControl3");
			this.parameterControl3.Name = "parameterControl3";
			this.parameterControl3.ParameterId = "I2B12:1";
			this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// parameterControl13
			// 
			resources.ApplyResources(this.parameterControl13, "parameterControl13");
			this.parameterControl13.Name = "parameterControl13";
			this.parameterControl13.ParameterId = "I2B12:1";
			this.parameterControl13.ParameterMonitor = this.parameterMonitorComponent;
			// 
			// ActuatingSpeedOverviewControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "ActuatingSpeedOverviewControl";
			this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panelI6060.ResumeLayout(false);
			this.panelI2C00.ResumeLayout(false);
			this.panelVfcSetup.ResumeLayout(false);
			this.panelVfcClosedLoop.ResumeLayout(false);
			this.panelAsm.ResumeLayout(false);
			this.panelTop.ResumeLayout(false);
			this.panelBtnConfigureTerminals.ResumeLayout(false);
			this.Panel6060_minus3.ResumeLayout(false);
			this.panelFunctionAndIoDefault.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
			this.panelFunctionAndIoCia.ResumeLayout(false);
			this.panelI6060Equal2.ResumeLayout(false);
			this.expandablePanelSignalFlow.ResumeLayout(false);
			this.expandablePanelSignalFlow.PerformLayout();
			this.panel6060_minus2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxSwitch1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_6060EqualsMinus2)).EndInit();
			this.panel6060_minus1.ResumeLayout(false);
			this.panel6060_minus1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_6060EqualsMinus1)).EndInit();
			this.panel6060_plus2.ResumeLayout(false);
			this.panel6060_plus2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox_6060EqualsPlus2)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.expandablePanelGuidedBasicCommissioning.ResumeLayout(false);
			this.expandablePanelGuidedBasicCommissioning.PerformLayout();
			this.expandablePanelUnguidedSetting.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
