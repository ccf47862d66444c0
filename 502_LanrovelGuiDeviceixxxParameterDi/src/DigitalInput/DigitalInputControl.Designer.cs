namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput
{
    using System.ComponentModel;
    using System.Windows.Forms;

    using Engineering.Parameter.Contracts.Model;
    using Gui.ParameterToolbox;
    using GuiToolbox;

    partial class DigitalInputControl
    {
        private IContainer components;

        #region Component Designer generated code
        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DigitalInputControl));
            this.labelText1 = new System.Windows.Forms.Label();
            this.parameterControl_2630_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.labelText2 = new System.Windows.Forms.Label();
            this.pictureBoxDigitalInputConfiguration = new System.Windows.Forms.PictureBox();
            this.pictureBoxAssertionLevel = new System.Windows.Forms.PictureBox();
            this.parameterControl_2633_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2633_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2633_003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2633_004 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2633_005 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl_60FD_000_16 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_60FD_000_17 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_60FD_000_18 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_60FD_000_19 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_60FD_000_20 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl_2633_006 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl_2633_007 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ledControl_60FD_000_21 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl_60FD_000_22 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterValueComponent_2630_001 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterDialogLabelExternalWiring = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelInverter = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDebounceTime = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelInversion = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelApplication = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.linkLabelInhibitingStartingStopping = new System.Windows.Forms.LinkLabel();
            this.invertBitControl_2632_001 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.invertBitControl_2632_002 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.invertBitControl_2632_003 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.invertBitControl_2632_004 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.invertBitControl_2632_005 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.invertBitControl_2632_006 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.invertBitControl_2632_007 = new Lanrovel.Gui.ParameterToolbox.InvertBitControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.parameterControl_2C42_001 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelFrequencyDirection = new System.Windows.Forms.Panel();
            this.pictureBoxEncoderSetupModeSwitch2 = new System.Windows.Forms.PictureBox();
            this.linkLabelFrequencyDirection = new System.Windows.Forms.LinkLabel();
            this.panelFrequency = new System.Windows.Forms.Panel();
            this.linkLabelFrequency = new System.Windows.Forms.LinkLabel();
            this.pictureBoxEncoderSetupModeSwitchSmall = new System.Windows.Forms.PictureBox();
            this.panelEncoderAb = new System.Windows.Forms.Panel();
            this.pictureBoxEncoderSetupModeSwitch = new System.Windows.Forms.PictureBox();
            this.linkLabelEncoderSetup = new System.Windows.Forms.LinkLabel();
            this.buttonDI7 = new System.Windows.Forms.Button();
            this.buttonDI6 = new System.Windows.Forms.Button();
            this.buttonDI5 = new System.Windows.Forms.Button();
            this.buttonDI4 = new System.Windows.Forms.Button();
            this.buttonDI3 = new System.Windows.Forms.Button();
            this.buttonDI2 = new System.Windows.Forms.Button();
            this.buttonDI1 = new System.Windows.Forms.Button();
            this.parameterDialogLabelDI7 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDI6 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDI5 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDI4 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDI3 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDI2 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.parameterDialogLabelDI1 = new Lanrovel.GuiToolbox.ParameterDialogLabel();
            this.pictureBoxEncoderSetup = new System.Windows.Forms.PictureBox();
            this.parameterControl_2630_002 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.parameterValueComponent_2630_002 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDigitalInputConfiguration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAssertionLevel)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.panelFrequencyDirection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetupModeSwitch2)).BeginInit();
            this.panelFrequency.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetupModeSwitchSmall)).BeginInit();
            this.panelEncoderAb.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetupModeSwitch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetup)).BeginInit();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelText1
            // 
            resources.ApplyResources(this.labelText1, "labelText1");
            this.labelText1.Name = "labelText1";
            // 
            // parameterControl_2630_001
            // 
            this.parameterControl_2630_001.BackColor = System.Drawing.SystemColors.Control;
            this.parameterControl_2630_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout02;
            resources.ApplyResources(this.parameterControl_2630_001, "parameterControl_2630_001");
            this.parameterControl_2630_001.Name = "parameterControl_2630_001";
            this.parameterControl_2630_001.ParameterId = "I2630:1";
            this.parameterControl_2630_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // labelText2
            // 
            resources.ApplyResources(this.labelText2, "labelText2");
            this.labelText2.Name = "labelText2";
            // 
            // pictureBoxDigitalInputConfiguration
            // 
            this.pictureBoxDigitalInputConfiguration.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource.Digital_input_configuration_application_IO_475x350;
            resources.ApplyResources(this.pictureBoxDigitalInputConfiguration, "pictureBoxDigitalInputConfiguration");
            this.pictureBoxDigitalInputConfiguration.Name = "pictureBoxDigitalInputConfiguration";
            this.pictureBoxDigitalInputConfiguration.TabStop = false;
            // 
            // pictureBoxAssertionLevel
            // 
            this.pictureBoxAssertionLevel.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource.Assertion_Level_Low__0__125x350;
            resources.ApplyResources(this.pictureBoxAssertionLevel, "pictureBoxAssertionLevel");
            this.pictureBoxAssertionLevel.Name = "pictureBoxAssertionLevel";
            this.pictureBoxAssertionLevel.TabStop = false;
            // 
            // parameterControl_2633_001
            // 
            this.parameterControl_2633_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_001, "parameterControl_2633_001");
            this.parameterControl_2633_001.Name = "parameterControl_2633_001";
            this.parameterControl_2633_001.ParameterId = "I2633:1";
            this.parameterControl_2633_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2633_002
            // 
            this.parameterControl_2633_002.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_002, "parameterControl_2633_002");
            this.parameterControl_2633_002.Name = "parameterControl_2633_002";
            this.parameterControl_2633_002.ParameterId = "I2633:2";
            this.parameterControl_2633_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2633_003
            // 
            this.parameterControl_2633_003.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_003, "parameterControl_2633_003");
            this.parameterControl_2633_003.Name = "parameterControl_2633_003";
            this.parameterControl_2633_003.ParameterId = "I2633:3";
            this.parameterControl_2633_003.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2633_004
            // 
            this.parameterControl_2633_004.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_004, "parameterControl_2633_004");
            this.parameterControl_2633_004.Name = "parameterControl_2633_004";
            this.parameterControl_2633_004.ParameterId = "I2633:4";
            this.parameterControl_2633_004.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2633_005
            // 
            this.parameterControl_2633_005.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_005, "parameterControl_2633_005");
            this.parameterControl_2633_005.Name = "parameterControl_2633_005";
            this.parameterControl_2633_005.ParameterId = "I2633:5";
            this.parameterControl_2633_005.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl_60FD_000_16
            // 
            this.ledControl_60FD_000_16.BitExpression = null;
            this.ledControl_60FD_000_16.BitIndex = 16;
            resources.ApplyResources(this.ledControl_60FD_000_16, "ledControl_60FD_000_16");
            this.ledControl_60FD_000_16.Name = "ledControl_60FD_000_16";
            this.ledControl_60FD_000_16.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_16.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_16.TextRequired = false;
            // 
            // ledControl_60FD_000_17
            // 
            this.ledControl_60FD_000_17.BitExpression = null;
            this.ledControl_60FD_000_17.BitIndex = 17;
            resources.ApplyResources(this.ledControl_60FD_000_17, "ledControl_60FD_000_17");
            this.ledControl_60FD_000_17.Name = "ledControl_60FD_000_17";
            this.ledControl_60FD_000_17.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_17.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_17.TextRequired = false;
            // 
            // ledControl_60FD_000_18
            // 
            this.ledControl_60FD_000_18.BitExpression = null;
            this.ledControl_60FD_000_18.BitIndex = 18;
            resources.ApplyResources(this.ledControl_60FD_000_18, "ledControl_60FD_000_18");
            this.ledControl_60FD_000_18.Name = "ledControl_60FD_000_18";
            this.ledControl_60FD_000_18.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_18.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_18.TextRequired = false;
            // 
            // ledControl_60FD_000_19
            // 
            this.ledControl_60FD_000_19.BitExpression = null;
            this.ledControl_60FD_000_19.BitIndex = 19;
            resources.ApplyResources(this.ledControl_60FD_000_19, "ledControl_60FD_000_19");
            this.ledControl_60FD_000_19.Name = "ledControl_60FD_000_19";
            this.ledControl_60FD_000_19.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_19.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_19.TextRequired = false;
            // 
            // ledControl_60FD_000_20
            // 
            this.ledControl_60FD_000_20.BitExpression = null;
            this.ledControl_60FD_000_20.BitIndex = 20;
            resources.ApplyResources(this.ledControl_60FD_000_20, "ledControl_60FD_000_20");
            this.ledControl_60FD_000_20.Name = "ledControl_60FD_000_20";
            this.ledControl_60FD_000_20.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_20.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_20.TextRequired = false;
            // 
            // parameterControl_2633_006
            // 
            this.parameterControl_2633_006.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_006, "parameterControl_2633_006");
            this.parameterControl_2633_006.Name = "parameterControl_2633_006";
            this.parameterControl_2633_006.ParameterId = "I2633:6";
            this.parameterControl_2633_006.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl_2633_007
            // 
            this.parameterControl_2633_007.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout03;
            resources.ApplyResources(this.parameterControl_2633_007, "parameterControl_2633_007");
            this.parameterControl_2633_007.Name = "parameterControl_2633_007";
            this.parameterControl_2633_007.ParameterId = "I2633:7";
            this.parameterControl_2633_007.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl_60FD_000_21
            // 
            this.ledControl_60FD_000_21.BitExpression = null;
            this.ledControl_60FD_000_21.BitIndex = 21;
            resources.ApplyResources(this.ledControl_60FD_000_21, "ledControl_60FD_000_21");
            this.ledControl_60FD_000_21.Name = "ledControl_60FD_000_21";
            this.ledControl_60FD_000_21.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_21.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_21.TextRequired = false;
            // 
            // ledControl_60FD_000_22
            // 
            this.ledControl_60FD_000_22.BitExpression = null;
            this.ledControl_60FD_000_22.BitIndex = 22;
            resources.ApplyResources(this.ledControl_60FD_000_22, "ledControl_60FD_000_22");
            this.ledControl_60FD_000_22.Name = "ledControl_60FD_000_22";
            this.ledControl_60FD_000_22.ParameterId = "I60FD:0";
            this.ledControl_60FD_000_22.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl_60FD_000_22.TextRequired = false;
            // 
            // parameterValueComponent_2630_001
            // 
            this.parameterValueComponent_2630_001.ParameterId = "I2630:1";
            this.parameterValueComponent_2630_001.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_2630_001.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_2630_001_ParameterResultNotified);
            // 
            // parameterDialogLabelExternalWiring
            // 
            resources.ApplyResources(this.parameterDialogLabelExternalWiring, "parameterDialogLabelExternalWiring");
            this.parameterDialogLabelExternalWiring.Name = "parameterDialogLabelExternalWiring";
            // 
            // parameterDialogLabelInverter
            // 
            resources.ApplyResources(this.parameterDialogLabelInverter, "parameterDialogLabelInverter");
            this.parameterDialogLabelInverter.Name = "parameterDialogLabelInverter";
            // 
            // parameterDialogLabelDebounceTime
            // 
            resources.ApplyResources(this.parameterDialogLabelDebounceTime, "parameterDialogLabelDebounceTime");
            this.parameterDialogLabelDebounceTime.Name = "parameterDialogLabelDebounceTime";
            // 
            // parameterDialogLabelInversion
            // 
            resources.ApplyResources(this.parameterDialogLabelInversion, "parameterDialogLabelInversion");
            this.parameterDialogLabelInversion.Name = "parameterDialogLabelInversion";
            // 
            // parameterDialogLabelApplication
            // 
            resources.ApplyResources(this.parameterDialogLabelApplication, "parameterDialogLabelApplication");
            this.parameterDialogLabelApplication.Name = "parameterDialogLabelApplication";
            // 
            // linkLabelInhibitingStartingStopping
            // 
            resources.ApplyResources(this.linkLabelInhibitingStartingStopping, "linkLabelInhibitingStartingStopping");
            this.linkLabelInhibitingStartingStopping.Name = "linkLabelInhibitingStartingStopping";
            this.linkLabelInhibitingStartingStopping.TabStop = true;
            this.linkLabelInhibitingStartingStopping.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // invertBitControl_2632_001
            // 
            this.invertBitControl_2632_001.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_001, "invertBitControl_2632_001");
            this.invertBitControl_2632_001.Name = "invertBitControl_2632_001";
            this.invertBitControl_2632_001.ParameterId = "I2632:1";
            this.invertBitControl_2632_001.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_001.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // invertBitControl_2632_002
            // 
            this.invertBitControl_2632_002.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_002, "invertBitControl_2632_002");
            this.invertBitControl_2632_002.Name = "invertBitControl_2632_002";
            this.invertBitControl_2632_002.ParameterId = "I2632:2";
            this.invertBitControl_2632_002.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_002.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // invertBitControl_2632_003
            // 
            this.invertBitControl_2632_003.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_003, "invertBitControl_2632_003");
            this.invertBitControl_2632_003.Name = "invertBitControl_2632_003";
            this.invertBitControl_2632_003.ParameterId = "I2632:3";
            this.invertBitControl_2632_003.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_003.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // invertBitControl_2632_004
            // 
            this.invertBitControl_2632_004.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_004, "invertBitControl_2632_004");
            this.invertBitControl_2632_004.Name = "invertBitControl_2632_004";
            this.invertBitControl_2632_004.ParameterId = "I2632:4";
            this.invertBitControl_2632_004.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_004.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // invertBitControl_2632_005
            // 
            this.invertBitControl_2632_005.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_005, "invertBitControl_2632_005");
            this.invertBitControl_2632_005.Name = "invertBitControl_2632_005";
            this.invertBitControl_2632_005.ParameterId = "I2632:5";
            this.invertBitControl_2632_005.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_005.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // invertBitControl_2632_006
            // 
            this.invertBitControl_2632_006.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_006, "invertBitControl_2632_006");
            this.invertBitControl_2632_006.Name = "invertBitControl_2632_006";
            this.invertBitControl_2632_006.ParameterId = "I2632:6";
            this.invertBitControl_2632_006.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_006.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // invertBitControl_2632_007
            // 
            this.invertBitControl_2632_007.AppliedButtonLayout = Lanrovel.Gui.ParameterToolbox.ButtonLayout.Button01;
            resources.ApplyResources(this.invertBitControl_2632_007, "invertBitControl_2632_007");
            this.invertBitControl_2632_007.Name = "invertBitControl_2632_007";
            this.invertBitControl_2632_007.ParameterId = "I2632:7";
            this.invertBitControl_2632_007.ParameterMonitor = this.parameterMonitorComponent;
            this.invertBitControl_2632_007.SignalFlow = Lanrovel.Gui.ParameterToolbox.SignalFlowLayout.SignalFlowLayoutRightToLeft;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pictureBoxWarning);
            this.panel1.Controls.Add(this.parameterControl_2C42_001);
            this.panel1.Controls.Add(this.panelFrequencyDirection);
            this.panel1.Controls.Add(this.panelFrequency);
            this.panel1.Controls.Add(this.panelEncoderAb);
            this.panel1.Controls.Add(this.buttonDI7);
            this.panel1.Controls.Add(this.buttonDI6);
            this.panel1.Controls.Add(this.buttonDI5);
            this.panel1.Controls.Add(this.buttonDI4);
            this.panel1.Controls.Add(this.buttonDI3);
            this.panel1.Controls.Add(this.buttonDI2);
            this.panel1.Controls.Add(this.buttonDI1);
            this.panel1.Controls.Add(this.parameterDialogLabelDI7);
            this.panel1.Controls.Add(this.parameterDialogLabelDI6);
            this.panel1.Controls.Add(this.parameterDialogLabelDI5);
            this.panel1.Controls.Add(this.parameterDialogLabelDI4);
            this.panel1.Controls.Add(this.parameterDialogLabelDI3);
            this.panel1.Controls.Add(this.parameterDialogLabelDI2);
            this.panel1.Controls.Add(this.parameterDialogLabelDI1);
            this.panel1.Controls.Add(this.pictureBoxEncoderSetup);
            this.panel1.Controls.Add(this.parameterControl_2630_002);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.parameterDialogLabelExternalWiring);
            this.panel1.Controls.Add(this.labelText2);
            this.panel1.Controls.Add(this.invertBitControl_2632_007);
            this.panel1.Controls.Add(this.pictureBoxAssertionLevel);
            this.panel1.Controls.Add(this.invertBitControl_2632_006);
            this.panel1.Controls.Add(this.invertBitControl_2632_005);
            this.panel1.Controls.Add(this.parameterControl_2633_001);
            this.panel1.Controls.Add(this.invertBitControl_2632_004);
            this.panel1.Controls.Add(this.parameterControl_2633_002);
            this.panel1.Controls.Add(this.invertBitControl_2632_003);
            this.panel1.Controls.Add(this.parameterControl_2633_003);
            this.panel1.Controls.Add(this.invertBitControl_2632_002);
            this.panel1.Controls.Add(this.parameterControl_2633_004);
            this.panel1.Controls.Add(this.invertBitControl_2632_001);
            this.panel1.Controls.Add(this.parameterControl_2633_005);
            this.panel1.Controls.Add(this.ledControl_60FD_000_16);
            this.panel1.Controls.Add(this.linkLabelInhibitingStartingStopping);
            this.panel1.Controls.Add(this.ledControl_60FD_000_17);
            this.panel1.Controls.Add(this.parameterDialogLabelApplication);
            this.panel1.Controls.Add(this.ledControl_60FD_000_18);
            this.panel1.Controls.Add(this.parameterDialogLabelInversion);
            this.panel1.Controls.Add(this.ledControl_60FD_000_19);
            this.panel1.Controls.Add(this.parameterDialogLabelDebounceTime);
            this.panel1.Controls.Add(this.ledControl_60FD_000_20);
            this.panel1.Controls.Add(this.parameterDialogLabelInverter);
            this.panel1.Controls.Add(this.parameterControl_2633_006);
            this.panel1.Controls.Add(this.parameterControl_2633_007);
            this.panel1.Controls.Add(this.ledControl_60FD_000_22);
            this.panel1.Controls.Add(this.ledControl_60FD_000_21);
            this.panel1.Controls.Add(this.pictureBoxDigitalInputConfiguration);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource.message_warning_20x20;
            resources.ApplyResources(this.pictureBoxWarning, "pictureBoxWarning");
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBoxWarning, resources.GetString("pictureBoxWarning.ToolTip"));
            // 
            // parameterControl_2C42_001
            // 
            this.parameterControl_2C42_001.BackColor = System.Drawing.SystemColors.Control;
            this.parameterControl_2C42_001.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout02;
            resources.ApplyResources(this.parameterControl_2C42_001, "parameterControl_2C42_001");
            this.parameterControl_2C42_001.Name = "parameterControl_2C42_001";
            this.parameterControl_2C42_001.ParameterId = "I2C42:1";
            this.parameterControl_2C42_001.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelFrequencyDirection
            // 
            this.panelFrequencyDirection.Controls.Add(this.pictureBoxEncoderSetupModeSwitch2);
            this.panelFrequencyDirection.Controls.Add(this.linkLabelFrequencyDirection);
            resources.ApplyResources(this.panelFrequencyDirection, "panelFrequencyDirection");
            this.panelFrequencyDirection.Name = "panelFrequencyDirection";
            // 
            // pictureBoxEncoderSetupModeSwitch2
            // 
            this.pictureBoxEncoderSetupModeSwitch2.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource.encoder_2_50x50;
            resources.ApplyResources(this.pictureBoxEncoderSetupModeSwitch2, "pictureBoxEncoderSetupModeSwitch2");
            this.pictureBoxEncoderSetupModeSwitch2.Name = "pictureBoxEncoderSetupModeSwitch2";
            this.pictureBoxEncoderSetupModeSwitch2.TabStop = false;
            // 
            // linkLabelFrequencyDirection
            // 
            resources.ApplyResources(this.linkLabelFrequencyDirection, "linkLabelFrequencyDirection");
            this.linkLabelFrequencyDirection.Name = "linkLabelFrequencyDirection";
            this.linkLabelFrequencyDirection.TabStop = true;
            this.linkLabelFrequencyDirection.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // panelFrequency
            // 
            this.panelFrequency.Controls.Add(this.linkLabelFrequency);
            this.panelFrequency.Controls.Add(this.pictureBoxEncoderSetupModeSwitchSmall);
            resources.ApplyResources(this.panelFrequency, "panelFrequency");
            this.panelFrequency.Name = "panelFrequency";
            // 
            // linkLabelFrequency
            // 
            resources.ApplyResources(this.linkLabelFrequency, "linkLabelFrequency");
            this.linkLabelFrequency.Name = "linkLabelFrequency";
            this.linkLabelFrequency.TabStop = true;
            this.linkLabelFrequency.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // pictureBoxEncoderSetupModeSwitchSmall
            // 
            this.pictureBoxEncoderSetupModeSwitchSmall.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource.encoder_1_50x25;
            resources.ApplyResources(this.pictureBoxEncoderSetupModeSwitchSmall, "pictureBoxEncoderSetupModeSwitchSmall");
            this.pictureBoxEncoderSetupModeSwitchSmall.Name = "pictureBoxEncoderSetupModeSwitchSmall";
            this.pictureBoxEncoderSetupModeSwitchSmall.TabStop = false;
            // 
            // panelEncoderAb
            // 
            this.panelEncoderAb.Controls.Add(this.pictureBoxEncoderSetupModeSwitch);
            this.panelEncoderAb.Controls.Add(this.linkLabelEncoderSetup);
            resources.ApplyResources(this.panelEncoderAb, "panelEncoderAb");
            this.panelEncoderAb.Name = "panelEncoderAb";
            // 
            // pictureBoxEncoderSetupModeSwitch
            // 
            this.pictureBoxEncoderSetupModeSwitch.Image = global::Lanrovel.Gui.Deviceixxx.ParameterDialogs.DigitalInput.Resource.encoder_2_50x50;
            resources.ApplyResources(this.pictureBoxEncoderSetupModeSwitch, "pictureBoxEncoderSetupModeSwitch");
            this.pictureBoxEncoderSetupModeSwitch.Name = "pictureBoxEncoderSetupModeSwitch";
            this.pictureBoxEncoderSetupModeSwitch.TabStop = false;
            // 
            // linkLabelEncoderSetup
            // 
            resources.ApplyResources(this.linkLabelEncoderSetup, "linkLabelEncoderSetup");
            this.linkLabelEncoderSetup.Name = "linkLabelEncoderSetup";
            this.linkLabelEncoderSetup.TabStop = true;
            this.linkLabelEncoderSetup.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
            // 
            // buttonDI7
            // 
            resources.ApplyResources(this.buttonDI7, "buttonDI7");
            this.buttonDI7.Name = "buttonDI7";
            this.toolTip.SetToolTip(this.buttonDI7, resources.GetString("buttonDI7.ToolTip"));
            this.buttonDI7.UseVisualStyleBackColor = true;
            this.buttonDI7.Click += new System.EventHandler(this.buttonDI7_Click);
            // 
            // buttonDI6
            // 
            resources.ApplyResources(this.buttonDI6, "buttonDI6");
            this.buttonDI6.Name = "buttonDI6";
            this.toolTip.SetToolTip(this.buttonDI6, resources.GetString("buttonDI6.ToolTip"));
            this.buttonDI6.UseVisualStyleBackColor = true;
            this.buttonDI6.Click += new System.EventHandler(this.buttonDI6_Click);
            // 
            // buttonDI5
            // 
            resources.ApplyResources(this.buttonDI5, "buttonDI5");
            this.buttonDI5.Name = "buttonDI5";
            this.toolTip.SetToolTip(this.buttonDI5, resources.GetString("buttonDI5.ToolTip"));
            this.buttonDI5.UseVisualStyleBackColor = true;
            this.buttonDI5.Click += new System.EventHandler(this.buttonDI5_Click);
            // 
            // buttonDI4
            // 
            resources.ApplyResources(this.buttonDI4, "buttonDI4");
            this.buttonDI4.Name = "buttonDI4";
            this.toolTip.SetToolTip(this.buttonDI4, resources.GetString("buttonDI4.ToolTip"));
            this.buttonDI4.UseVisualStyleBackColor = true;
            this.buttonDI4.Click += new System.EventHandler(this.buttonDI4_Click);
            // 
            // buttonDI3
            // 
            resources.ApplyResources(this.buttonDI3, "buttonDI3");
            this.buttonDI3.Name = "buttonDI3";
            this.toolTip.SetToolTip(this.buttonDI3, resources.GetString("buttonDI3.ToolTip"));
            this.buttonDI3.UseVisualStyleBackColor = true;
            this.buttonDI3.Click += new System.EventHandler(this.buttonDI3_Click);
            // 
            // buttonDI2
            // 
            resources.ApplyResources(this.buttonDI2, "buttonDI2");
            this.buttonDI2.Name = "buttonDI2";
            this.toolTip.SetToolTip(this.buttonDI2, resources.GetString("buttonDI2.ToolTip"));
            this.buttonDI2.UseVisualStyleBackColor = true;
            this.buttonDI2.Click += new System.EventHandler(this.buttonDI2_Click);
            // 
            // buttonDI1
            // 
            resources.ApplyResources(this.buttonDI1, "buttonDI1");
            this.buttonDI1.Name = "buttonDI1";
            this.toolTip.SetToolTip(this.buttonDI1, resources.GetString("buttonDI1.ToolTip"));
            this.buttonDI1.UseVisualStyleBackColor = true;
            this.buttonDI1.Click += new System.EventHandler(this.buttonDI1_Click);
            // 
            // parameterDialogLabelDI7
            // 
            resources.ApplyResources(this.parameterDialogLabelDI7, "parameterDialogLabelDI7");
            this.parameterDialogLabelDI7.Name = "parameterDialogLabelDI7";
            // 
            // parameterDialogLabelDI6
            // 
            resources.ApplyResources(this.parameterDialogLabelDI6, "parameterDialogLabelDI6");
            this.parameterDialogLabelDI6.Name = "parameterDialogLabelDI6";
            // 
            // parameterDialogLabelDI5
            // 
            resources.ApplyResources(this.parameterDialogLabelDI5, "parameterDialogLabelDI5");
            this.parameterDialogLabelDI5.Name = "parameterDialogLabelDI5";
            // 
            // parameterDialogLabelDI4
            // 
            resources.ApplyResources(this.parameterDialogLabelDI4, "parameterDialogLabelDI4");
            this.parameterDialogLabelDI4.Name = "parameterDialogLabelDI4";
            // 
            // parameterDialogLabelDI3
            // 
            resources.ApplyResources(this.parameterDialogLabelDI3, "parameterDialogLabelDI3");
            this.parameterDialogLabelDI3.Name = "parameterDialogLabelDI3";
            // 
            // parameterDialogLabelDI2
            // 
            resources.ApplyResources(this.parameterDialogLabelDI2, "parameterDialogLabelDI2");
            this.parameterDialogLabelDI2.Name = "parameterDialogLabelDI2";
            // 
            // parameterDialogLabelDI1
            // 
            resources.ApplyResources(this.parameterDialogLabelDI1, "parameterDialogLabelDI1");
            this.parameterDialogLabelDI1.Name = "parameterDialogLabelDI1";
            // 
            // pictureBoxEncoderSetup
            // 
            resources.ApplyResources(this.pictureBoxEncoderSetup, "pictureBoxEncoderSetup");
            this.pictureBoxEncoderSetup.Name = "pictureBoxEncoderSetup";
            this.pictureBoxEncoderSetup.TabStop = false;
            // 
            // parameterControl_2630_002
            // 
            this.parameterControl_2630_002.BackColor = System.Drawing.SystemColors.Control;
            this.parameterControl_2630_002.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.ControlLayout.Layout02;
            resources.ApplyResources(this.parameterControl_2630_002, "parameterControl_2630_002");
            this.parameterControl_2630_002.Name = "parameterControl_2630_002";
            this.parameterControl_2630_002.ParameterId = "I2630:2";
            this.parameterControl_2630_002.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelText1);
            this.panel2.Controls.Add(this.parameterControl_2630_001);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // parameterValueComponent_2630_002
            // 
            this.parameterValueComponent_2630_002.ParameterId = "I2630:2";
            this.parameterValueComponent_2630_002.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent_2630_002.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_2630_002_ParameterResultNotified);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Name = "DigitalInputControl";
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDigitalInputConfiguration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAssertionLevel)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.panelFrequencyDirection.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetupModeSwitch2)).EndInit();
            this.panelFrequency.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetupModeSwitchSmall)).EndInit();
            this.panelEncoderAb.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetupModeSwitch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEncoderSetup)).EndInit();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Label labelText1;
        private ParameterControl parameterControl_2630_001;
        private Label labelText2;
        private PictureBox pictureBoxDigitalInputConfiguration;
        private PictureBox pictureBoxAssertionLevel;

        // DI 1...5 Functions
        private ParameterControl parameterControl_2633_001;
        private ParameterControl parameterControl_2633_002;
        private ParameterControl parameterControl_2633_003;
        private ParameterControl parameterControl_2633_004;
        private ParameterControl parameterControl_2633_005;

        // DI 1...5 Level (+ external wiring)
        private LedControl ledControl_60FD_000_16;
        private LedControl ledControl_60FD_000_17;
        private LedControl ledControl_60FD_000_18;
        private LedControl ledControl_60FD_000_19;
        private LedControl ledControl_60FD_000_20;

        // DI 6,7 Functions
        private ParameterControl parameterControl_2633_006;
        private ParameterControl parameterControl_2633_007;

        // DI 6,7 Level (+ external wiring)
        private LedControl ledControl_60FD_000_21;
        private LedControl ledControl_60FD_000_22;
        private ParameterValueComponent parameterValueComponent_2630_001;

        private ParameterDialogLabel parameterDialogLabelExternalWiring;
        private ParameterDialogLabel parameterDialogLabelInverter;
        private ParameterDialogLabel parameterDialogLabelDebounceTime;
        private ParameterDialogLabel parameterDialogLabelInversion;
        private ParameterDialogLabel parameterDialogLabelApplication;
        private LinkLabel linkLabelInhibitingStartingStopping;

        // Invert Bit
        private InvertBitControl invertBitControl_2632_001;
        private InvertBitControl invertBitControl_2632_002;
        private InvertBitControl invertBitControl_2632_003;
        private InvertBitControl invertBitControl_2632_004;
        private InvertBitControl invertBitControl_2632_005;
        private InvertBitControl invertBitControl_2632_006;
        private InvertBitControl invertBitControl_2632_007;

        private Panel panel1;

        private Panel panel2;

        #region Encoder Setup
        private ParameterControl parameterControl_2630_002;
        private Label label1;
        private LinkLabel linkLabelEncoderSetup;
        private ParameterValueComponent parameterValueComponent_2630_002;
        private PictureBox pictureBoxEncoderSetup;
        private PictureBox pictureBoxEncoderSetupModeSwitch;
        private PictureBox pictureBoxEncoderSetupModeSwitchSmall;
        #endregion

        #region DI connection buttons
        private ParameterDialogLabel parameterDialogLabelDI7;
        private ParameterDialogLabel parameterDialogLabelDI6;
        private ParameterDialogLabel parameterDialogLabelDI5;
        private ParameterDialogLabel parameterDialogLabelDI4;
        private ParameterDialogLabel parameterDialogLabelDI3;
        private ParameterDialogLabel parameterDialogLabelDI2;
        private ParameterDialogLabel parameterDialogLabelDI1;
        private Button buttonDI7;
        private Button buttonDI6;
        private Button buttonDI5;
        private Button buttonDI4;
        private Button buttonDI3;
        private Button buttonDI2;
        private Button buttonDI1;
        #endregion


        private ToolTip toolTip;
        private Panel panelFrequency;
        private Panel panelEncoderAb;
        private LinkLabel linkLabelFrequency;
        private Panel panelFrequencyDirection;
        private PictureBox pictureBoxEncoderSetupModeSwitch2;
        private LinkLabel linkLabelFrequencyDirection;
        private ParameterControl parameterControl_2C42_001;
        private PictureBox pictureBoxWarning;
    }
}
