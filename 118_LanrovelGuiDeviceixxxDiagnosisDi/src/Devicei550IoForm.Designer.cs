namespace Lanrovel.Gui.Deviceixxx.DiagnosisDialogs.DiagnosticDialogs
{
	using System.ComponentModel;
	using System.Windows.Forms;

	public partial class Devicei550IoForm
	{
		private IContainer components;
		private Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent parameterMonitorComponent;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel11;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO5;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO4;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO3;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO2;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO1;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel4;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelAI2;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel3;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2635_2;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2635_1;
		private Button buttonAI2;
		private Button buttonAI1;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlAI1;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2DA4_16;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_1;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlAI2;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_3;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelAI1;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_4;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2630_2;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_5;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel5;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDO1;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl1;
		private PictureBox pictureBoxNotX9;
		private PictureBox pictureBoxNotDO1;
		private PictureBox pictureBoxNotDI5;
		private PictureBox pictureBoxNotDI4;
		private PictureBox pictureBoxNotDI3;
		private PictureBox pictureBoxNotDI2;
		private PictureBox pictureBoxNotDI1;
		private PictureBox pictureBoxRelay;
		private PictureBox pictureBoxTerminalsApplication;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI5;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI4;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI2;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI3;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2DA5_16;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2634_002;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl5;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2DAA_1;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl3;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl2;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI1;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2DAB_1;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel12;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel13;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl8;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl9;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel14;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel15;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel16;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO6;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabelDO7;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI6;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDI7;
		private PictureBox pictureBoxNotDI6;
		private PictureBox pictureBoxNotDI7;
		private Lanrovel.GuiToolbox.ParameterDialogLabel parameterDialogLabel19;
		private PictureBox pictureBoxNotDO2;
		private Lanrovel.Gui.ParameterToolbox.LedControl ledControlDO2;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2635_3;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_6;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_7;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI4016_5;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI4017_5;
		private PictureBox pictureBoxTerminalsStandard;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2639_1;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2DAA_2;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI263A_1;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2DAB_2;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI4018_5;
		private PictureBox pictureBoxEncoderOneTrack;
		private PictureBox pictureBoxEncoderTwoTrack;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2631_22;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2632_2;
		private Panel panelEncoder;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2C42_006;
		private Button buttonAI2Connections;
		private Button buttonAI1Connections;
		private Button buttonDO1Connections;
		private Button buttonDO2Connections;
		private Button buttonDO3Connections;
		private Button buttonDO4Connections;
		private Button buttonDO5Connections;
		private Button buttonDO6Connections;
		private Button buttonDO7Connections;
		private ToolTip toolTip;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2644_003;
		private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2644_3;
		private Panel panelPulseTrainDirection;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2642Sub1A;
		private Panel panelPulseTrain;
		private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2642Sub1;
		private PictureBox pictureBoxWarning;

		private void InitializeComponent()
		{
			this.components = new Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(Devicei550IoForm));
			this.parameterMonitorComponent = new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components);
			this.parameterDialogLabel11 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabel4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelAI2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabel3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterValueComponentI2635_2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2635_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.buttonAI2 = new Button();
			this.buttonAI1 = new Button();
			this.ledControlAI1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterValueComponentI2DA4_16 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2632_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.ledControlAI2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterValueComponentI2632_3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterDialogLabelAI1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterValueComponentI2632_4 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2630_2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2632_5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterDialogLabel5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.ledControlDO1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.ledControlDI5 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.ledControlDI4 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.ledControlDI2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.ledControlDI3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterValueComponentI2DA5_16 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterControl_2634_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControlI2DAA_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.ledControlDI1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterControlI2DAB_1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterDialogLabel12 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabel13 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterControl8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterControl9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterDialogLabel14 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabel15 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabel16 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO6 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.parameterDialogLabelDO7 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.ledControlDI6 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.ledControlDI7 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterDialogLabel19 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
			this.ledControlDO2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
			this.parameterValueComponentI2635_3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2632_6 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2632_7 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI4016_5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI4017_5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.pictureBoxTerminalsStandard = new PictureBox();
			this.pictureBoxNotDO2 = new PictureBox();
			this.pictureBoxNotDI7 = new PictureBox();
			this.pictureBoxNotDI6 = new PictureBox();
			this.pictureBoxNotX9 = new PictureBox();
			this.pictureBoxNotDO1 = new PictureBox();
			this.pictureBoxNotDI5 = new PictureBox();
			this.pictureBoxNotDI4 = new PictureBox();
			this.pictureBoxNotDI3 = new PictureBox();
			this.pictureBoxNotDI2 = new PictureBox();
			this.pictureBoxNotDI1 = new PictureBox();
			this.pictureBoxRelay = new PictureBox();
			this.pictureBoxTerminalsApplication = new PictureBox();
			this.parameterValueComponentI2639_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterControlI2DAA_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterValueComponentI263A_1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterControlI2DAB_2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterValueComponentI4018_5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.pictureBoxEncoderOneTrack = new PictureBox();
			this.pictureBoxEncoderTwoTrack = new PictureBox();
			this.parameterValueComponentI2631_22 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.parameterValueComponentI2632_2 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.panelEncoder = new Panel();
			this.parameterControl_2C42_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.buttonAI2Connections = new Button();
			this.buttonAI1Connections = new Button();
			this.buttonDO1Connections = new Button();
			this.buttonDO2Connections = new Button();
			this.buttonDO3Connections = new Button();
			this.buttonDO4Connections = new Button();
			this.buttonDO5Connections = new Button();
			this.buttonDO6Connections = new Button();
			this.buttonDO7Connections = new Button();
			this.toolTip = new ToolTip(this.components);
			this.pictureBoxWarning = new PictureBox();
			this.parameterControl_2644_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.parameterValueComponentI2644_3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
			this.panelPulseTrainDirection = new Panel();
			this.parameterControl0x2642Sub1A = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			this.panelPulseTrain = new Panel();
			this.parameterControl0x2642Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxTerminalsStandard).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDO2).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI7).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI6).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotX9).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDO1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI5).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI4).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI3).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI2).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI1).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxRelay).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxTerminalsApplication).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxEncoderOneTrack).BeginInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxEncoderTwoTrack).BeginInit();
			this.panelEncoder.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxWarning).BeginInit();
			this.panelPulseTrainDirection.SuspendLayout();
			this.panelPulseTrain.SuspendLayout();
			this.SuspendLayout();
			//
			// parameterDialogLabel11
			//
			resources.ApplyResources(this.parameterDialogLabel11, "parameterDialogLabel11");
			this.parameterDialogLabel11.Name = "parameterDialogLabel11";
			//
			// parameterDialogLabelDO5
			//
			resources.ApplyResources(this.parameterDialogLabelDO5, "parameterDialogLabelDO5");
			this.parameterDialogLabelDO5.Name = "parameterDialogLabelDO5";
			//
			// parameterDialogLabelDO4
			//
			resources.ApplyResources(this.parameterDialogLabelDO4, "parameterDialogLabelDO4");
			this.parameterDialogLabelDO4.Name = "parameterDialogLabelDO4";
			//
			// parameterDialogLabelDO3
			//
			resources.ApplyResources(this.parameterDialogLabelDO3, "parameterDialogLabelDO3");
			this.parameterDialogLabelDO3.Name = "parameterDialogLabelDO3";
			//
			// parameterDialogLabelDO2
			//
			resources.ApplyResources(this.parameterDialogLabelDO2, "parameterDialogLabelDO2");
			this.parameterDialogLabelDO2.Name = "parameterDialogLabelDO2";
			//
			// parameterDialogLabelDO1
			//
			resources.ApplyResources(this.parameterDialogLabelDO1, "parameterDialogLabelDO1");
			this.parameterDialogLabelDO1.Name = "parameterDialogLabelDO1";
			//
			// parameterDialogLabel4
			//
			resources.ApplyResources(this.parameterDialogLabel4, "parameterDialogLabel4");
			this.parameterDialogLabel4.Name = "parameterDialogLabel4";
			//
			// parameterDialogLabelAI2
			//
			resources.ApplyResources(this.parameterDialogLabelAI2, "parameterDialogLabelAI2");
			this.parameterDialogLabelAI2.Name = "parameterDialogLabelAI2";
			//
			// parameterDialogLabel3
			//
			resources.ApplyResources(this.parameterDialogLabel3, "parameterDialogLabel3");
			this.parameterDialogLabel3.Name = "parameterDialogLabel3";
			//
			// parameterValueComponentI2635_2
			//
			this.parameterValueComponentI2635_2.ParameterId = "I2635:2";
			this.parameterValueComponentI2635_2.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2635_2.ParameterResultNotified += this.parameterValueComponentI2635_2_ParameterResultNotified;
			//
			// parameterValueComponentI2635_1
			//
			this.parameterValueComponentI2635_1.ParameterId = "I2635:1";
			this.parameterValueComponentI2635_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2635_1.ParameterResultNotified += this.parameterValueComponentI2635_1_ParameterResultNotified;
			//
			// buttonAI2
			//
			resources.ApplyResources(this.buttonAI2, "buttonAI2");
			this.buttonAI2.Name = "buttonAI2";
			this.buttonAI2.UseVisualStyleBackColor = true;
			this.buttonAI2.Click += this.buttonAI_Click;
			//
			// buttonAI1
			//
			resources.ApplyResources(this.buttonAI1, "buttonAI1");
			this.buttonAI1.Name = "buttonAI1";
			this.buttonAI1.UseVisualStyleBackColor = true;
			this.buttonAI1.Click += this.buttonAI_Click;
			//
			// ledControlAI1
			//
			this.ledControlAI1.BitExpression = null;
			resources.ApplyResources(this.ledControlAI1, "ledControlAI1");
			this.ledControlAI1.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.ValueOn;
			this.ledControlAI1.Name = "ledControlAI1";
			this.ledControlAI1.ParameterId = null;
			this.ledControlAI1.TextRequired = false;
			//
			// parameterValueComponentI2DA4_16
			//
			this.parameterValueComponentI2DA4_16.ParameterId = "I2DA4:16";
			this.parameterValueComponentI2DA4_16.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2DA4_16.Initialized += this.parameterValueComponentI2DA4_16_Initialized;
			this.parameterValueComponentI2DA4_16.ParameterResultNotified += this.parameterValueComponentI2DA4_16_ParameterResultNotified;
			//
			// parameterValueComponentI2632_1
			//
			this.parameterValueComponentI2632_1.ParameterId = "I2632:1";
			this.parameterValueComponentI2632_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_1.ParameterResultNotified += this.parameterValueComponentI2632_1_ParameterResultNotified;
			//
			// ledControlAI2
			//
			this.ledControlAI2.BitExpression = null;
			resources.ApplyResources(this.ledControlAI2, "ledControlAI2");
			this.ledControlAI2.LedColor = Lanrovel.Gui.ParameterToolbox.LedColorStyle.ValueOn;
			this.ledControlAI2.Name = "ledControlAI2";
			this.ledControlAI2.ParameterId = null;
			this.ledControlAI2.TextRequired = false;
			//
			// parameterValueComponentI2632_3
			//
			this.parameterValueComponentI2632_3.ParameterId = "I2632:3";
			this.parameterValueComponentI2632_3.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_3.ParameterResultNotified += this.parameterValueComponentI2632_3_ParameterResultNotified;
			//
			// parameterDialogLabelAI1
			//
			resources.ApplyResources(this.parameterDialogLabelAI1, "parameterDialogLabelAI1");
			this.parameterDialogLabelAI1.Name = "parameterDialogLabelAI1";
			//
			// parameterValueComponentI2632_4
			//
			this.parameterValueComponentI2632_4.ParameterId = "I2632:4";
			this.parameterValueComponentI2632_4.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_4.ParameterResultNotified += this.parameterValueComponentI2632_4_ParameterResultNotified;
			//
			// parameterValueComponentI2630_2
			//
			this.parameterValueComponentI2630_2.ParameterId = "I2630:2";
			this.parameterValueComponentI2630_2.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2630_2.ParameterResultNotified += this.parameterValueComponentI2630_2_ParameterResultNotified;
			//
			// parameterValueComponentI2632_5
			//
			this.parameterValueComponentI2632_5.ParameterId = "I2632:5";
			this.parameterValueComponentI2632_5.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_5.ParameterResultNotified += this.parameterValueComponentI2632_5_ParameterResultNotified;
			//
			// parameterDialogLabel5
			//
			resources.ApplyResources(this.parameterDialogLabel5, "parameterDialogLabel5");
			this.parameterDialogLabel5.Name = "parameterDialogLabel5";
			//
			// ledControlDO1
			//
			this.ledControlDO1.BitExpression = null;
			resources.ApplyResources(this.ledControlDO1, "ledControlDO1");
			this.ledControlDO1.Name = "ledControlDO1";
			this.ledControlDO1.ParameterId = "I4016:5";
			this.ledControlDO1.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDO1.TextRequired = false;
			//
			// parameterControl1
			//
			this.parameterControl1.AllowEdit = false;
			this.parameterControl1.LanrovelLayout = 0;
			resources.ApplyResources(this.parameterControl1, "parameterControl1");
			this.parameterControl1.Name = "parameterControl1";
			this.parameterControl1.ParameterId = "I2634:1";
			this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
			//
			// ledControlDI5
			//
			this.ledControlDI5.BitExpression = null;
			this.ledControlDI5.BitIndex = 20;
			resources.ApplyResources(this.ledControlDI5, "ledControlDI5");
			this.ledControlDI5.Name = "ledControlDI5";
			this.ledControlDI5.ParameterId = "I60FD";
			this.ledControlDI5.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI5.TextRequired = false;
			//
			// ledControlDI4
			//
			this.ledControlDI4.BitExpression = null;
			this.ledControlDI4.BitIndex = 19;
			resources.ApplyResources(this.ledControlDI4, "ledControlDI4");
			this.ledControlDI4.Name = "ledControlDI4";
			this.ledControlDI4.ParameterId = "I60FD";
			this.ledControlDI4.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI4.TextRequired = false;
			//
			// ledControlDI2
			//
			this.ledControlDI2.BitExpression = null;
			this.ledControlDI2.BitIndex = 17;
			resources.ApplyResources(this.ledControlDI2, "ledControlDI2");
			this.ledControlDI2.Name = "ledControlDI2";
			this.ledControlDI2.ParameterId = "I60FD";
			this.ledControlDI2.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI2.TextRequired = false;
			//
			// ledControlDI3
			//
			this.ledControlDI3.BitExpression = null;
			this.ledControlDI3.BitIndex = 18;
			resources.ApplyResources(this.ledControlDI3, "ledControlDI3");
			this.ledControlDI3.Name = "ledControlDI3";
			this.ledControlDI3.ParameterId = "I60FD";
			this.ledControlDI3.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI3.TextRequired = false;
			//
			// parameterValueComponentI2DA5_16
			//
			this.parameterValueComponentI2DA5_16.ParameterId = "I2DA5:16";
			this.parameterValueComponentI2DA5_16.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2DA5_16.Initialized += this.parameterValueComponentI2DA5_16_Initialized;
			this.parameterValueComponentI2DA5_16.ParameterResultNotified += this.parameterValueComponentI2DA5_16_ParameterResultNotified;
			//
			// parameterControl_2634_002
			//
			this.parameterControl_2634_002.AllowEdit = false;
			this.parameterControl_2634_002.LanrovelLayout = 0;
			resources.ApplyResources(this.parameterControl_2634_002, "parameterControl_2634_002");
			this.parameterControl_2634_002.Name = "parameterControl_2634_002";
			this.parameterControl_2634_002.ParameterId = "I2634:2";
			this.parameterControl_2634_002.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterControl5
			//
			this.parameterControl5.AllowEdit = false;
			this.parameterControl5.LanrovelLayout = 0;
			resources.ApplyResources(this.parameterControl5, "parameterControl5");
			this.parameterControl5.Name = "parameterControl5";
			this.parameterControl5.ParameterId = "I2639:2";
			this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterControlI2DAA_1
			//
			this.parameterControlI2DAA_1.AllowEdit = false;
			this.parameterControlI2DAA_1.LanrovelLayout = 6;
			resources.ApplyResources(this.parameterControlI2DAA_1, "parameterControlI2DAA_1");
			this.parameterControlI2DAA_1.Name = "parameterControlI2DAA_1";
			this.parameterControlI2DAA_1.ParameterId = "I2DAA:1";
			this.parameterControlI2DAA_1.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterControl3
			//
			this.parameterControl3.AllowEdit = false;
			this.parameterControl3.LanrovelLayout = 6;
			resources.ApplyResources(this.parameterControl3, "parameterControl3");
			this.parameterControl3.Name = "parameterControl3";
			this.parameterControl3.ParameterId = "I2DA5:1";
			this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterControl2
			//
			this.parameterControl2.AllowEdit = false;
			this.parameterControl2.LanrovelLayout = 6;
			resources.ApplyResources(this.parameterControl2, "parameterControl2");
			this.parameterControl2.Name = "parameterControl2";
			this.parameterControl2.ParameterId = "I2DA4:1";
			this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
			//
			// ledControlDI1
			//
			this.ledControlDI1.BitExpression = null;
			this.ledControlDI1.BitIndex = 16;
			resources.ApplyResources(this.ledControlDI1, "ledControlDI1");
			this.ledControlDI1.Name = "ledControlDI1";
			this.ledControlDI1.ParameterId = "I60FD";
			this.ledControlDI1.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI1.TextRequired = false;
			//
			// parameterControlI2DAB_1
			//
			this.parameterControlI2DAB_1.AllowEdit = false;
			this.parameterControlI2DAB_1.LanrovelLayout = 6;
			resources.ApplyResources(this.parameterControlI2DAB_1, "parameterControlI2DAB_1");
			this.parameterControlI2DAB_1.Name = "parameterControlI2DAB_1";
			this.parameterControlI2DAB_1.ParameterId = "I2DAB:1";
			this.parameterControlI2DAB_1.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterDialogLabel12
			//
			resources.ApplyResources(this.parameterDialogLabel12, "parameterDialogLabel12");
			this.parameterDialogLabel12.Name = "parameterDialogLabel12";
			//
			// parameterDialogLabel13
			//
			resources.ApplyResources(this.parameterDialogLabel13, "parameterDialogLabel13");
			this.parameterDialogLabel13.Name = "parameterDialogLabel13";
			//
			// parameterControl8
			//
			this.parameterControl8.AllowEdit = false;
			this.parameterControl8.LanrovelLayout = 0;
			resources.ApplyResources(this.parameterControl8, "parameterControl8");
			this.parameterControl8.Name = "parameterControl8";
			this.parameterControl8.ParameterId = "I263A:2";
			this.parameterControl8.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterControl9
			//
			this.parameterControl9.AllowEdit = false;
			this.parameterControl9.LanrovelLayout = 0;
			resources.ApplyResources(this.parameterControl9, "parameterControl9");
			this.parameterControl9.Name = "parameterControl9";
			this.parameterControl9.ParameterId = "I2634:3";
			this.parameterControl9.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterDialogLabel14
			//
			resources.ApplyResources(this.parameterDialogLabel14, "parameterDialogLabel14");
			this.parameterDialogLabel14.Name = "parameterDialogLabel14";
			//
			// parameterDialogLabel15
			//
			resources.ApplyResources(this.parameterDialogLabel15, "parameterDialogLabel15");
			this.parameterDialogLabel15.Name = "parameterDialogLabel15";
			//
			// parameterDialogLabel16
			//
			resources.ApplyResources(this.parameterDialogLabel16, "parameterDialogLabel16");
			this.parameterDialogLabel16.Name = "parameterDialogLabel16";
			//
			// parameterDialogLabelDO6
			//
			resources.ApplyResources(this.parameterDialogLabelDO6, "parameterDialogLabelDO6");
			this.parameterDialogLabelDO6.Name = "parameterDialogLabelDO6";
			//
			// parameterDialogLabelDO7
			//
			resources.ApplyResources(this.parameterDialogLabelDO7, "parameterDialogLabelDO7");
			this.parameterDialogLabelDO7.Name = "parameterDialogLabelDO7";
			//
			// ledControlDI6
			//
			this.ledControlDI6.BitExpression = null;
			this.ledControlDI6.BitIndex = 21;
			resources.ApplyResources(this.ledControlDI6, "ledControlDI6");
			this.ledControlDI6.Name = "ledControlDI6";
			this.ledControlDI6.ParameterId = "I60FD";
			this.ledControlDI6.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI6.TextRequired = false;
			//
			// ledControlDI7
			//
			this.ledControlDI7.BitExpression = null;
			this.ledControlDI7.BitIndex = 22;
			resources.ApplyResources(this.ledControlDI7, "ledControlDI7");
			this.ledControlDI7.Name = "ledControlDI7";
			this.ledControlDI7.ParameterId = "I60FD";
			this.ledControlDI7.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDI7.TextRequired = false;
			//
			// parameterDialogLabel19
			//
			resources.ApplyResources(this.parameterDialogLabel19, "parameterDialogLabel19");
			this.parameterDialogLabel19.Name = "parameterDialogLabel19";
			//
			// ledControlDO2
			//
			this.ledControlDO2.BitExpression = null;
			resources.ApplyResources(this.ledControlDO2, "ledControlDO2");
			this.ledControlDO2.Name = "ledControlDO2";
			this.ledControlDO2.ParameterId = "I4017:5";
			this.ledControlDO2.ParameterMonitor = this.parameterMonitorComponent;
			this.ledControlDO2.TextRequired = false;
			//
			// parameterValueComponentI2635_3
			//
			this.parameterValueComponentI2635_3.ParameterId = "I2635:3";
			this.parameterValueComponentI2635_3.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2635_3.ParameterResultNotified += this.parameterValueComponentI2635_3_ParameterResultNotified;
			//
			// parameterValueComponentI2632_6
			//
			this.parameterValueComponentI2632_6.ParameterId = "I2632:6";
			this.parameterValueComponentI2632_6.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_6.ParameterResultNotified += this.parameterValueComponentI2632_6_ParameterResultNotified;
			//
			// parameterValueComponentI2632_7
			//
			this.parameterValueComponentI2632_7.ParameterId = "I2632:7";
			this.parameterValueComponentI2632_7.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_7.ParameterResultNotified += this.parameterValueComponentI2632_7_ParameterResultNotified;
			//
			// parameterValueComponentI4016_5
			//
			this.parameterValueComponentI4016_5.ParameterId = "I4016:5";
			this.parameterValueComponentI4016_5.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI4016_5.ParameterResultNotified += this.parameterValueComponentI4016_5_ParameterResultNotified;
			//
			// parameterValueComponentI4017_5
			//
			this.parameterValueComponentI4017_5.ParameterId = "I4017:5";
			this.parameterValueComponentI4017_5.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI4017_5.ParameterResultNotified += this.parameterValueComponentI4017_5_ParameterResultNotified;
			//
			// pictureBoxTerminalsStandard
			//
			this.pictureBoxTerminalsStandard.Image = Pictures.X3_i550_standard_IO_complete_325x350;
			resources.ApplyResources(this.pictureBoxTerminalsStandard, "pictureBoxTerminalsStandard");
			this.pictureBoxTerminalsStandard.Name = "pictureBoxTerminalsStandard";
			this.pictureBoxTerminalsStandard.TabStop = false;
			//
			// pictureBoxNotDO2
			//
			this.pictureBoxNotDO2.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDO2, "pictureBoxNotDO2");
			this.pictureBoxNotDO2.Name = "pictureBoxNotDO2";
			this.pictureBoxNotDO2.TabStop = false;
			//
			// pictureBoxNotDI7
			//
			this.pictureBoxNotDI7.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI7, "pictureBoxNotDI7");
			this.pictureBoxNotDI7.Name = "pictureBoxNotDI7";
			this.pictureBoxNotDI7.TabStop = false;
			//
			// pictureBoxNotDI6
			//
			this.pictureBoxNotDI6.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI6, "pictureBoxNotDI6");
			this.pictureBoxNotDI6.Name = "pictureBoxNotDI6";
			this.pictureBoxNotDI6.TabStop = false;
			//
			// pictureBoxNotX9
			//
			this.pictureBoxNotX9.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotX9, "pictureBoxNotX9");
			this.pictureBoxNotX9.Name = "pictureBoxNotX9";
			this.pictureBoxNotX9.TabStop = false;
			//
			// pictureBoxNotDO1
			//
			this.pictureBoxNotDO1.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDO1, "pictureBoxNotDO1");
			this.pictureBoxNotDO1.Name = "pictureBoxNotDO1";
			this.pictureBoxNotDO1.TabStop = false;
			//
			// pictureBoxNotDI5
			//
			this.pictureBoxNotDI5.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI5, "pictureBoxNotDI5");
			this.pictureBoxNotDI5.Name = "pictureBoxNotDI5";
			this.pictureBoxNotDI5.TabStop = false;
			//
			// pictureBoxNotDI4
			//
			this.pictureBoxNotDI4.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI4, "pictureBoxNotDI4");
			this.pictureBoxNotDI4.Name = "pictureBoxNotDI4";
			this.pictureBoxNotDI4.TabStop = false;
			//
			// pictureBoxNotDI3
			//
			this.pictureBoxNotDI3.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI3, "pictureBoxNotDI3");
			this.pictureBoxNotDI3.Name = "pictureBoxNotDI3";
			this.pictureBoxNotDI3.TabStop = false;
			//
			// pictureBoxNotDI2
			//
			this.pictureBoxNotDI2.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI2, "pictureBoxNotDI2");
			this.pictureBoxNotDI2.Name = "pictureBoxNotDI2";
			this.pictureBoxNotDI2.TabStop = false;
			//
			// pictureBoxNotDI1
			//
			this.pictureBoxNotDI1.Image = Pictures.NOT_25x25;
			resources.ApplyResources(this.pictureBoxNotDI1, "pictureBoxNotDI1");
			this.pictureBoxNotDI1.Name = "pictureBoxNotDI1";
			this.pictureBoxNotDI1.TabStop = false;
			//
			// pictureBoxRelay
			//
			this.pictureBoxRelay.Image = Pictures.X9_off_150x100;
			resources.ApplyResources(this.pictureBoxRelay, "pictureBoxRelay");
			this.pictureBoxRelay.Name = "pictureBoxRelay";
			this.pictureBoxRelay.TabStop = false;
			//
			// pictureBoxTerminalsApplication
			//
			this.pictureBoxTerminalsApplication.Image = Pictures.X3_i550_application_IO_complete_325x350;
			resources.ApplyResources(this.pictureBoxTerminalsApplication, "pictureBoxTerminalsApplication");
			this.pictureBoxTerminalsApplication.Name = "pictureBoxTerminalsApplication";
			this.pictureBoxTerminalsApplication.TabStop = false;
			//
			// parameterValueComponentI2639_1
			//
			this.parameterValueComponentI2639_1.ParameterId = "I2639:1";
			this.parameterValueComponentI2639_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2639_1.ParameterResultNotified += this.parameterValueComponentI2639_1_ParameterResultNotified;
			//
			// parameterControlI2DAA_2
			//
			this.parameterControlI2DAA_2.AllowEdit = false;
			this.parameterControlI2DAA_2.LanrovelLayout = 6;
			resources.ApplyResources(this.parameterControlI2DAA_2, "parameterControlI2DAA_2");
			this.parameterControlI2DAA_2.Name = "parameterControlI2DAA_2";
			this.parameterControlI2DAA_2.ParameterId = "I2DAA:2";
			this.parameterControlI2DAA_2.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterValueComponentI263A_1
			//
			this.parameterValueComponentI263A_1.ParameterId = "I263A:1";
			this.parameterValueComponentI263A_1.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI263A_1.ParameterResultNotified += this.parameterValueComponentI263A_1_ParameterResultNotified;
			//
			// parameterControlI2DAB_2
			//
			this.parameterControlI2DAB_2.AllowEdit = false;
			this.parameterControlI2DAB_2.LanrovelLayout = 6;
			resources.ApplyResources(this.parameterControlI2DAB_2, "parameterControlI2DAB_2");
			this.parameterControlI2DAB_2.Name = "parameterControlI2DAB_2";
			this.parameterControlI2DAB_2.ParameterId = "I2DAB:2";
			this.parameterControlI2DAB_2.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterValueComponentI4018_5
			//
			this.parameterValueComponentI4018_5.ParameterId = "I4018:5";
			this.parameterValueComponentI4018_5.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI4018_5.ParameterResultNotified += this.parameterValueComponentI4018_5_ParameterResultNotified;
			//
			// pictureBoxEncoderOneTrack
			//
			resources.ApplyResources(this.pictureBoxEncoderOneTrack, "pictureBoxEncoderOneTrack");
			this.pictureBoxEncoderOneTrack.Name = "pictureBoxEncoderOneTrack";
			this.pictureBoxEncoderOneTrack.TabStop = false;
			//
			// pictureBoxEncoderTwoTrack
			//
			resources.ApplyResources(this.pictureBoxEncoderTwoTrack, "pictureBoxEncoderTwoTrack");
			this.pictureBoxEncoderTwoTrack.Name = "pictureBoxEncoderTwoTrack";
			this.pictureBoxEncoderTwoTrack.TabStop = false;
			//
			// parameterValueComponentI2631_22
			//
			this.parameterValueComponentI2631_22.ParameterId = "I2631:22";
			this.parameterValueComponentI2631_22.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterValueComponentI2632_2
			//
			this.parameterValueComponentI2632_2.ParameterId = "I2632:2";
			this.parameterValueComponentI2632_2.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2632_2.ParameterResultNotified += this.parameterValueComponentI2632_2_ParameterResultNotified;
			//
			// panelEncoder
			//
			this.panelEncoder.Controls.Add(this.parameterControl_2C42_006);
			resources.ApplyResources(this.panelEncoder, "panelEncoder");
			this.panelEncoder.Name = "panelEncoder";
			//
			// parameterControl_2C42_006
			//
			this.parameterControl_2C42_006.AllowEdit = false;
			this.parameterControl_2C42_006.LanrovelLayout = 11;
			resources.ApplyResources(this.parameterControl_2C42_006, "parameterControl_2C42_006");
			this.parameterControl_2C42_006.Name = "parameterControl_2C42_006";
			this.parameterControl_2C42_006.ParameterId = "I2C42:6";
			this.parameterControl_2C42_006.ParameterMonitor = this.parameterMonitorComponent;
			//
			// buttonAI2Connections
			//
			resources.ApplyResources(this.buttonAI2Connections, "buttonAI2Connections");
			this.buttonAI2Connections.Name = "buttonAI2Connections";
			this.toolTip.SetToolTip(this.buttonAI2Connections, resources.GetString("buttonAI2Connections.ToolTip"));
			this.buttonAI2Connections.UseVisualStyleBackColor = true;
			this.buttonAI2Connections.Click += this.buttonAI2Connections_Click;
			//
			// buttonAI1Connections
			//
			resources.ApplyResources(this.buttonAI1Connections, "buttonAI1Connections");
			this.buttonAI1Connections.Name = "buttonAI1Connections";
			this.toolTip.SetToolTip(this.buttonAI1Connections, resources.GetString("buttonAI1Connections.ToolTip"));
			this.buttonAI1Connections.UseVisualStyleBackColor = true;
			this.buttonAI1Connections.Click += this.buttonAI1Connections_Click;
			//
			// buttonDO1Connections
			//
			resources.ApplyResources(this.buttonDO1Connections, "buttonDO1Connections");
			this.buttonDO1Connections.Name = "buttonDO1Connections";
			this.toolTip.SetToolTip(this.buttonDO1Connections, resources.GetString("buttonDO1Connections.ToolTip"));
			this.buttonDO1Connections.UseVisualStyleBackColor = true;
			this.buttonDO1Connections.Click += this.buttonDO1Connections_Click;
			//
			// buttonDO2Connections
			//
			resources.ApplyResources(this.buttonDO2Connections, "buttonDO2Connections");
			this.buttonDO2Connections.Name = "buttonDO2Connections";
			this.toolTip.SetToolTip(this.buttonDO2Connections, resources.GetString("buttonDO2Connections.ToolTip"));
			this.buttonDO2Connections.UseVisualStyleBackColor = true;
			this.buttonDO2Connections.Click += this.buttonDO2Connections_Click;
			//
			// buttonDO3Connections
			//
			resources.ApplyResources(this.buttonDO3Connections, "buttonDO3Connections");
			this.buttonDO3Connections.Name = "buttonDO3Connections";
			this.toolTip.SetToolTip(this.buttonDO3Connections, resources.GetString("buttonDO3Connections.ToolTip"));
			this.buttonDO3Connections.UseVisualStyleBackColor = true;
			this.buttonDO3Connections.Click += this.buttonDO3Connections_Click;
			//
			// buttonDO4Connections
			//
			resources.ApplyResources(this.buttonDO4Connections, "buttonDO4Connections");
			this.buttonDO4Connections.Name = "buttonDO4Connections";
			this.toolTip.SetToolTip(this.buttonDO4Connections, resources.GetString("buttonDO4Connections.ToolTip"));
			this.buttonDO4Connections.UseVisualStyleBackColor = true;
			this.buttonDO4Connections.Click += this.buttonDO4Connections_Click;
			//
			// buttonDO5Connections
			//
			resources.ApplyResources(this.buttonDO5Connections, "buttonDO5Connections");
			this.buttonDO5Connections.Name = "buttonDO5Connections";
			this.toolTip.SetToolTip(this.buttonDO5Connections, resources.GetString("buttonDO5Connections.ToolTip"));
			this.buttonDO5Connections.UseVisualStyleBackColor = true;
			this.buttonDO5Connections.Click += this.buttonDO5Connections_Click;
			//
			// buttonDO6Connections
			//
			resources.ApplyResources(this.buttonDO6Connections, "buttonDO6Connections");
			this.buttonDO6Connections.Name = "buttonDO6Connections";
			this.toolTip.SetToolTip(this.buttonDO6Connections, resources.GetString("buttonDO6Connections.ToolTip"));
			this.buttonDO6Connections.UseVisualStyleBackColor = true;
			this.buttonDO6Connections.Click += this.buttonDO6Connections_Click;
			//
			// buttonDO7Connections
			//
			resources.ApplyResources(this.buttonDO7Connections, "buttonDO7Connections");
			this.buttonDO7Connections.Name = "buttonDO7Connections";
			this.toolTip.SetToolTip(this.buttonDO7Connections, resources.GetString("buttonDO7Connections.ToolTip"));
			this.buttonDO7Connections.UseVisualStyleBackColor = true;
			this.buttonDO7Connections.Click += this.buttonDO7Connections_Click;
			//
			// pictureBoxWarning
			//
			this.pictureBoxWarning.Image = Pictures.message_warning_40x40;
			resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
			this.pictureBoxWarning.Name = "pictureBoxWarning";
			this.pictureBoxWarning.TabStop = false;
			this.toolTip.SetToolTip(this.pictureBoxWarning, resources.GetString("pictureBoxWarning.ToolTip"));
			//
			// parameterControl_2644_003
			//
			this.parameterControl_2644_003.AllowEdit = false;
			this.parameterControl_2644_003.LanrovelLayout = 0;
			resources.ApplyResources(this.parameterControl_2644_003, "parameterControl_2644_003");
			this.parameterControl_2644_003.Name = "parameterControl_2644_003";
			this.parameterControl_2644_003.ParameterId = "I2644:3";
			this.parameterControl_2644_003.ParameterMonitor = this.parameterMonitorComponent;
			//
			// parameterValueComponentI2644_3
			//
			this.parameterValueComponentI2644_3.ParameterId = "I2644:3";
			this.parameterValueComponentI2644_3.ParameterMonitor = this.parameterMonitorComponent;
			this.parameterValueComponentI2644_3.ParameterResultNotified += this.parameterValueComponentI2644_3_ParameterResultNotified;
			//
			// panelPulseTrainDirection
			//
			this.panelPulseTrainDirection.Controls.Add(this.parameterControl0x2642Sub1A);
			resources.ApplyResources(this.panelPulseTrainDirection, "panelPulseTrainDirection");
			this.panelPulseTrainDirection.Name = "panelPulseTrainDirection";
			//
			// parameterControl0x2642Sub1A
			//
			this.parameterControl0x2642Sub1A.AllowEdit = false;
			this.parameterControl0x2642Sub1A.LanrovelLayout = 11;
			resources.ApplyResources(this.parameterControl0x2642Sub1A, "parameterControl0x2642Sub1A");
			this.parameterControl0x2642Sub1A.Name = "parameterControl0x2642Sub1A";
			this.parameterControl0x2642Sub1A.ParameterId = "I2642:1";
			this.parameterControl0x2642Sub1A.ParameterMonitor = this.parameterMonitorComponent;
			//
			// panelPulseTrain
			//
			this.panelPulseTrain.Controls.Add(this.parameterControl0x2642Sub1);
			resources.ApplyResources(this.panelPulseTrain, "panelPulseTrain");
			this.panelPulseTrain.Name = "panelPulseTrain";
			//
			// parameterControl0x2642Sub1
			//
			this.parameterControl0x2642Sub1.AllowEdit = false;
			this.parameterControl0x2642Sub1.LanrovelLayout = 10;
			resources.ApplyResources(this.parameterControl0x2642Sub1, "parameterControl0x2642Sub1");
			this.parameterControl0x2642Sub1.Name = "parameterControl0x2642Sub1";
			this.parameterControl0x2642Sub1.ParameterId = "I2642:1";
			this.parameterControl0x2642Sub1.ParameterMonitor = this.parameterMonitorComponent;
			//
			// Devicei550IoForm
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.pictureBoxWarning);
			this.Controls.Add(this.panelPulseTrain);
			this.Controls.Add(this.panelPulseTrainDirection);
			this.Controls.Add(this.parameterControl_2644_003);
			this.Controls.Add(this.buttonDO7Connections);
			this.Controls.Add(this.buttonDO6Connections);
			this.Controls.Add(this.buttonDO5Connections);
			this.Controls.Add(this.buttonDO4Connections);
			this.Controls.Add(this.buttonDO3Connections);
			this.Controls.Add(this.buttonDO2Connections);
			this.Controls.Add(this.buttonDO1Connections);
			this.Controls.Add(this.buttonAI2Connections);
			this.Controls.Add(this.buttonAI1Connections);
			this.Controls.Add(this.panelEncoder);
			this.Controls.Add(this.pictureBoxEncoderTwoTrack);
			this.Controls.Add(this.pictureBoxEncoderOneTrack);
			this.Controls.Add(this.parameterControlI2DAB_2);
			this.Controls.Add(this.parameterControlI2DAA_2);
			this.Controls.Add(this.ledControlDO2);
			this.Controls.Add(this.pictureBoxNotDO2);
			this.Controls.Add(this.parameterDialogLabel19);
			this.Controls.Add(this.pictureBoxNotDI7);
			this.Controls.Add(this.pictureBoxNotDI6);
			this.Controls.Add(this.ledControlDI7);
			this.Controls.Add(this.ledControlDI6);
			this.Controls.Add(this.parameterDialogLabelDO7);
			this.Controls.Add(this.parameterDialogLabelDO6);
			this.Controls.Add(this.parameterDialogLabel16);
			this.Controls.Add(this.parameterDialogLabel15);
			this.Controls.Add(this.parameterDialogLabel14);
			this.Controls.Add(this.parameterControl9);
			this.Controls.Add(this.parameterControl8);
			this.Controls.Add(this.parameterDialogLabel13);
			this.Controls.Add(this.parameterDialogLabel12);
			this.Controls.Add(this.parameterControlI2DAB_1);
			this.Controls.Add(this.parameterDialogLabel11);
			this.Controls.Add(this.parameterDialogLabelDO5);
			this.Controls.Add(this.parameterDialogLabelDO4);
			this.Controls.Add(this.parameterDialogLabelDO3);
			this.Controls.Add(this.parameterDialogLabelDO2);
			this.Controls.Add(this.parameterDialogLabelDO1);
			this.Controls.Add(this.parameterDialogLabel4);
			this.Controls.Add(this.parameterDialogLabelAI2);
			this.Controls.Add(this.parameterDialogLabel3);
			this.Controls.Add(this.buttonAI2);
			this.Controls.Add(this.buttonAI1);
			this.Controls.Add(this.ledControlAI1);
			this.Controls.Add(this.ledControlAI2);
			this.Controls.Add(this.parameterDialogLabelAI1);
			this.Controls.Add(this.parameterDialogLabel5);
			this.Controls.Add(this.ledControlDO1);
			this.Controls.Add(this.parameterControl1);
			this.Controls.Add(this.pictureBoxNotX9);
			this.Controls.Add(this.pictureBoxNotDO1);
			this.Controls.Add(this.pictureBoxNotDI5);
			this.Controls.Add(this.pictureBoxNotDI4);
			this.Controls.Add(this.pictureBoxNotDI3);
			this.Controls.Add(this.pictureBoxNotDI2);
			this.Controls.Add(this.pictureBoxNotDI1);
			this.Controls.Add(this.pictureBoxRelay);
			this.Controls.Add(this.ledControlDI5);
			this.Controls.Add(this.ledControlDI4);
			this.Controls.Add(this.ledControlDI2);
			this.Controls.Add(this.ledControlDI3);
			this.Controls.Add(this.parameterControl_2634_002);
			this.Controls.Add(this.parameterControl5);
			this.Controls.Add(this.parameterControlI2DAA_1);
			this.Controls.Add(this.parameterControl3);
			this.Controls.Add(this.parameterControl2);
			this.Controls.Add(this.ledControlDI1);
			this.Controls.Add(this.pictureBoxTerminalsApplication);
			this.Controls.Add(this.pictureBoxTerminalsStandard);
			this.Name = "Devicei550IoForm";
			this.FormClosing += this.Devicei550IoForm_FormClosing;
			this.Shown += this.Devicei550IoForm_Shown;
			((System.ComponentModel.ISupportInitialize)this.pictureBoxTerminalsStandard).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDO2).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI7).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI6).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotX9).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDO1).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI5).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI4).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI3).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI2).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxNotDI1).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxRelay).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxTerminalsApplication).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxEncoderOneTrack).EndInit();
			((System.ComponentModel.ISupportInitialize)this.pictureBoxEncoderTwoTrack).EndInit();
			this.panelEncoder.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)this.pictureBoxWarning).EndInit();
			this.panelPulseTrainDirection.ResumeLayout(false);
			this.panelPulseTrain.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
