using Lanrovel.Gui.ParameterContainer;
using Lanrovel.Gui.ParameterToolbox;
using System;
using System.ComponentModel;

namespace Lanrovel.ParameterDialogs.Devicec500.Communication
{
    partial class EtherCatMasterControl
    {
        private void InitializeComponent()
        {
                        this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCatMasterControl));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.panelbuttonRestart = new System.Windows.Forms.Panel();
            this.buttonRestart = new System.Windows.Forms.Button();
            this.ledControlInProgress = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.labelError = new System.Windows.Forms.Label();
            this.labelInProgress = new System.Windows.Forms.Label();
            this.ledControlError = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlCanceled = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.labelCanceled = new System.Windows.Forms.Label();
            this.pictureBoxRj45 = new System.Windows.Forms.PictureBox();
            this.label5 = new System.Windows.Forms.Label();
            this.parameterValueComponent0x5850Sub1 =  new ParameterValueComponent(this.components);
            this.labelGood = new System.Windows.Forms.Label();
            this.labelBad = new System.Windows.Forms.Label();
            this.parameterControlx5851Sub35 = new ParameterControl();
            this.parameterControlx5851Sub34 = new ParameterControl();
            this.parameterControlx5851Sub33 = new ParameterControl();
            this.parameterControlx5851Sub32 = new ParameterControl();
            this.labelSlaveCounter = new System.Windows.Forms.Label();
            this.parameterControl0x5851Sub7 = new ParameterControl();
            this.parameterControl0x5851Sub6 = new ParameterControl();
            this.ledControlBusScanMatch = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControlLinkUp = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.labelDistributedClock = new System.Windows.Forms.Label();
            this.parameterControl0x5851Sub5 = new ParameterControl();
            this.parameterControl0x5851Sub12 = new ParameterControl();
            this.ledControlDCInSync = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl0x5851Sub10 = new ParameterControl();
            this.parameterControl0x5851Sub9 = new ParameterControl();
            this.parameterControl0x5851Sub8 = new ParameterControl();
            this.labelMasterCounter = new System.Windows.Forms.Label();
            this.thermometerControlx5851Sub30 = new ThermometerControl();
            this.parameterControlx5851Sub14 = new ParameterControl();
            this.parameterControlx5851Sub13 = new ParameterControl();
            this.parameterControlx5851Sub1 = new ParameterControl();
            this.label2 = new System.Windows.Forms.Label();
            this.backgroundWorkerClearCounters = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanelCounter = new System.Windows.Forms.FlowLayoutPanel();
            this.panelbuttonClearMasterCounters = new System.Windows.Forms.Panel();
            this.buttonClearMasterCounters = new System.Windows.Forms.Button();
            this.panelbuttonClearSlaveCounters = new System.Windows.Forms.Panel();
            this.buttonClearSlaveCounters = new System.Windows.Forms.Button();
            this.panelbuttonClearAllCounters = new System.Windows.Forms.Panel();
            this.buttonClearAllCounters = new System.Windows.Forms.Button();
            this.panelInProgressLed = new System.Windows.Forms.Panel();
            this.labelCounterInProgress = new System.Windows.Forms.Label();
            this.ledControlCounterInProgress = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.panelCanceledLed = new System.Windows.Forms.Panel();
            this.labelCounterCanceled = new System.Windows.Forms.Label();
            this.ledControlCounterCanceled = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.panelErrorLed = new System.Windows.Forms.Panel();
            this.labelCounterError = new System.Windows.Forms.Label();
            this.ledControlCounterError = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterValueComponent_0x5850Sub2 =  new ParameterValueComponent(this.components);
            this.toolTipForDisabledButtons = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipForDisabledCounterButtons = new System.Windows.Forms.ToolTip(this.components);
            this.expandablePanelSlaveDetailedDiagnosis = new ExpandablePanel();
            this.panelPrevNextButtons = new System.Windows.Forms.Panel();
            this.buttonPrevious = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.panelSlave1 = new System.Windows.Forms.Panel();
            this.parameterControl0x585CSub3 = new ParameterControl();
            this.parameterMonitorComponentDetailedDiagnosis =  new Lanrovel.Gui.ParameterToolbox.ParameterMonitorComponent(this.components); 
            this.parameterControl0x585CSub2 = new ParameterControl();
            this.pbIcon0x585CSub16 = new System.Windows.Forms.PictureBox();
            this.pbIcon0x585CSub13 = new System.Windows.Forms.PictureBox();
            this.textBox585CSub16Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585CSub16Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585CSub16Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585CSub13Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585CSub13Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585CSub13Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585CSub16Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585CSub13Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit56_Bit63 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit40_Bit47 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit48_Bit55 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit32_Bit39 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585CSub12Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.pbIcon0x585CSub12 = new System.Windows.Forms.PictureBox();
            this.labelPort3 = new System.Windows.Forms.Label();
            this.labelPort2 = new System.Windows.Forms.Label();
            this.labelPort1 = new System.Windows.Forms.Label();
            this.labelPort0 = new System.Windows.Forms.Label();
            this.parameterControl0x585CSub18 = new ParameterControl();
            this.parameterControl0x585CSub17 = new ParameterControl();
            this.parameterControl0x585CSub15 = new ParameterControl();
            this.parameterControl0x585CSub14 = new ParameterControl();
            this.parameterControl0x585CSub11 = new ParameterControl();
            this.parameterControl0x585CSub10 = new ParameterControl();
            this.parameterControl0x585CSub8 = new ParameterControl();
            this.parameterControl0x585CSub7 = new ParameterControl();
            this.parameterControl0x585CSub6 = new ParameterControl();
            this.parameterControl0x585CSub5 = new ParameterControl();
            this.parameterControl0x585CSub4 = new ParameterControl();
            this.panelSlave4 = new System.Windows.Forms.Panel();
            this.pbIcon0x585FSub16 = new System.Windows.Forms.PictureBox();
            this.pbIcon0x585FSub13 = new System.Windows.Forms.PictureBox();
            this.textBox585FSub16Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585FSub16Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585FSub16Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585FSub13Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585FSub13Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585FSub13Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585FSub16Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585FSub13Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit56_Bit63 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit40_Bit47 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit48_Bit55 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit32_Bit39 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585FSub12Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.pbIcon0x585FSub12 = new System.Windows.Forms.PictureBox();
            this.labelPort3_3 = new System.Windows.Forms.Label();
            this.labelPort3_2 = new System.Windows.Forms.Label();
            this.labelPort3_1 = new System.Windows.Forms.Label();
            this.labelPort3_0 = new System.Windows.Forms.Label();
            this.parameterControl0x585FSub18 = new ParameterControl();
            this.parameterControl0x585FSub17 = new ParameterControl();
            this.parameterControl0x585FSub15 = new ParameterControl();
            this.parameterControl0x585FSub14 = new ParameterControl();
            this.parameterControl0x585FSub11 = new ParameterControl();
            this.parameterControl0x585FSub10 = new ParameterControl();
            this.parameterControl0x585FSub8 = new ParameterControl();
            this.parameterControl0x585FSub7 = new ParameterControl();
            this.parameterControl0x585FSub6 = new ParameterControl();
            this.parameterControl0x585FSub5 = new ParameterControl();
            this.parameterControl0x585FSub4 = new ParameterControl();
            this.parameterControl0x585FSub3 = new ParameterControl();
            this.parameterControl0x585FSub2 = new ParameterControl();
            this.panelSlave3 = new System.Windows.Forms.Panel();
            this.pbIcon0x585ESub16 = new System.Windows.Forms.PictureBox();
            this.pbIcon0x585ESub13 = new System.Windows.Forms.PictureBox();
            this.textBox585ESub16Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585ESub16Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585ESub16Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585ESub13Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585ESub13Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585ESub13Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585ESub16Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585ESub13Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit56_Bit63 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit40_Bit47 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit48_Bit55 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit32_Bit39 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585ESub12Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.pbIcon0x585ESub12 = new System.Windows.Forms.PictureBox();
            this.labelPort2_3 = new System.Windows.Forms.Label();
            this.labelPort2_2 = new System.Windows.Forms.Label();
            this.labelPort2_1 = new System.Windows.Forms.Label();
            this.labelPort2_0 = new System.Windows.Forms.Label();
            this.parameterControl0x585ESub18 = new ParameterControl();
            this.parameterControl0x585ESub17 = new ParameterControl();
            this.parameterControl0x585ESub15 = new ParameterControl();
            this.parameterControl0x585ESub14 = new ParameterControl();
            this.parameterControl0x585ESub11 = new ParameterControl();
            this.parameterControl0x585ESub10 = new ParameterControl();
            this.parameterControl0x585ESub8 = new ParameterControl();
            this.parameterControl0x585ESub7 = new ParameterControl();
            this.parameterControl0x585ESub6 = new ParameterControl();
            this.parameterControl0x585ESub5 = new ParameterControl();
            this.parameterControl0x585ESub4 = new ParameterControl();
            this.parameterControl0x585ESub3 = new ParameterControl();
            this.parameterControl0x585ESub2 = new ParameterControl();
            this.panelSlave2 = new System.Windows.Forms.Panel();
            this.pbIcon0x585DSub16 = new System.Windows.Forms.PictureBox();
            this.pbIcon0x585DSub13 = new System.Windows.Forms.PictureBox();
            this.textBox585DSub16Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585DSub16Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585DSub16Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585DSub13Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585DSub13Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585DSub13Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585DSub16Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585DSub13Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit56_Bit63 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit40_Bit47 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit24_Bit31 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit8_Bit15 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit48_Bit55 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit32_Bit39 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit16_Bit23 = new System.Windows.Forms.TextBox();
            this.textBox585DSub12Bit0_Bit7 = new System.Windows.Forms.TextBox();
            this.pbIcon0x585DSub12 = new System.Windows.Forms.PictureBox();
            this.labelPort1_3 = new System.Windows.Forms.Label();
            this.labelPort1_2 = new System.Windows.Forms.Label();
            this.labelPort1_1 = new System.Windows.Forms.Label();
            this.labelPort1_0 = new System.Windows.Forms.Label();
            this.parameterControl0x585DSub18 = new ParameterControl();
            this.parameterControl0x585DSub17 = new ParameterControl();
            this.parameterControl0x585DSub15 = new ParameterControl();
            this.parameterControl0x585DSub14 = new ParameterControl();
            this.parameterControl0x585DSub11 = new ParameterControl();
            this.parameterControl0x585DSub10 = new ParameterControl();
            this.parameterControl0x585DSub8 = new ParameterControl();
            this.parameterControl0x585DSub7 = new ParameterControl();
            this.parameterControl0x585DSub6 = new ParameterControl();
            this.parameterControl0x585DSub5 = new ParameterControl();
            this.parameterControl0x585DSub4 = new ParameterControl();
            this.parameterControl0x585DSub3 = new ParameterControl();
            this.parameterControl0x585DSub2 = new ParameterControl();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelLostLink = new System.Windows.Forms.Label();
            this.labelInvalidFrame = new System.Windows.Forms.Label();
            this.labelForwardedRXError = new System.Windows.Forms.Label();
            this.labelRXError = new System.Windows.Forms.Label();
            this.labelErrorCounter = new System.Windows.Forms.Label();
            this.label585xSub18 = new System.Windows.Forms.Label();
            this.label585xSub17 = new System.Windows.Forms.Label();
            this.label585xSub15 = new System.Windows.Forms.Label();
            this.label585xSub14 = new System.Windows.Forms.Label();
            this.label585xSub11 = new System.Windows.Forms.Label();
            this.label585xSub10 = new System.Windows.Forms.Label();
            this.label585xSub8 = new System.Windows.Forms.Label();
            this.label585xSub7 = new System.Windows.Forms.Label();
            this.label585xSub6 = new System.Windows.Forms.Label();
            this.label585xSub5 = new System.Windows.Forms.Label();
            this.label585xSub4 = new System.Windows.Forms.Label();
            this.label585xSub3 = new System.Windows.Forms.Label();
            this.label585xSub2 = new System.Windows.Forms.Label();
            this.label585xSub1 = new System.Windows.Forms.Label();
            this.parameterControl0x585FSub1 = new ParameterControl();
            this.parameterControl0x585DSub1 = new ParameterControl();
            this.parameterControl0x585ESub1 = new ParameterControl();
            this.parameterControl0x585CSub1 = new ParameterControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonLogbook = new System.Windows.Forms.Button();
            this.deviceVisualizationControl = new Lanrovel.ParameterDialogs.Devicec500.Common.DeviceVisualizationControl();
            this.panelMain = new System.Windows.Forms.Panel();
            this.parameterValueComponent0x585CSub12 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585CSub13 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585CSub16 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585DSub12 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585DSub13 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585DSub16 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585ESub12 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585ESub13 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585ESub16 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585FSub12 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585FSub13 =  new ParameterValueComponent(this.components);
            this.parameterValueComponent0x585FSub16 =  new ParameterValueComponent(this.components);
            this.pbIconToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelButtons.SuspendLayout();
            this.panelbuttonRestart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRj45)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.flowLayoutPanelCounter.SuspendLayout();
            this.panelbuttonClearMasterCounters.SuspendLayout();
            this.panelbuttonClearSlaveCounters.SuspendLayout();
            this.panelbuttonClearAllCounters.SuspendLayout();
            this.panelInProgressLed.SuspendLayout();
            this.panelCanceledLed.SuspendLayout();
            this.panelErrorLed.SuspendLayout();
            this.expandablePanelSlaveDetailedDiagnosis.SuspendLayout();
            this.panelPrevNextButtons.SuspendLayout();
            this.panelSlave1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585CSub16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585CSub13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585CSub12)).BeginInit();
            this.panelSlave4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585FSub16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585FSub13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585FSub12)).BeginInit();
            this.panelSlave3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585ESub16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585ESub13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585ESub12)).BeginInit();
            this.panelSlave2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585DSub16)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585DSub13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585DSub12)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.panelbuttonRestart);
            this.panelButtons.Controls.Add(this.ledControlInProgress);
            this.panelButtons.Controls.Add(this.labelError);
            this.panelButtons.Controls.Add(this.labelInProgress);
            this.panelButtons.Controls.Add(this.ledControlError);
            this.panelButtons.Controls.Add(this.ledControlCanceled);
            this.panelButtons.Controls.Add(this.labelCanceled);
            resources.ApplyResources(this.panelButtons, "panelButtons");
            this.panelButtons.Name = "panelButtons";
            // 
            // panelbuttonRestart
            // 
            this.panelbuttonRestart.Controls.Add(this.buttonRestart);
            resources.ApplyResources(this.panelbuttonRestart, "panelbuttonRestart");
            this.panelbuttonRestart.Name = "panelbuttonRestart";
            this.panelbuttonRestart.MouseLeave += new System.EventHandler(this.panelButtons_MouseLeave);
            this.panelbuttonRestart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelButtons_MouseMove);
            // 
            // buttonRestart
            // 
            resources.ApplyResources(this.buttonRestart, "buttonRestart");
            this.buttonRestart.Name = "buttonRestart";
            this.buttonRestart.UseVisualStyleBackColor = true;
            this.buttonRestart.Click += new System.EventHandler(this.buttonRestart_Click);
            // 
            // ledControlInProgress
            // 
            this.ledControlInProgress.BitExpression = null;
            resources.ApplyResources(this.ledControlInProgress, "ledControlInProgress");
            this.ledControlInProgress.Name = "ledControlInProgress";
            this.ledControlInProgress.ParameterId = null;
            this.ledControlInProgress.TextRequired = false;
            // 
            // labelError
            // 
            resources.ApplyResources(this.labelError, "labelError");
            this.labelError.Name = "labelError";
            // 
            // labelInProgress
            // 
            resources.ApplyResources(this.labelInProgress, "labelInProgress");
            this.labelInProgress.Name = "labelInProgress";
            // 
            // ledControlError
            // 
            this.ledControlError.BitExpression = null;
            this.ledControlError.LedColor = global::Lanrovel.Gui.ParameterToolbox.LedColorStyle.Warning;
            resources.ApplyResources(this.ledControlError, "ledControlError");
            this.ledControlError.Name = "ledControlError";
            this.ledControlError.ParameterId = null;
            this.ledControlError.TextRequired = false;
            // 
            // ledControlCanceled
            // 
            this.ledControlCanceled.BitExpression = null;
            this.ledControlCanceled.LedColor = global::Lanrovel.Gui.ParameterToolbox.LedColorStyle.Warning;
            resources.ApplyResources(this.ledControlCanceled, "ledControlCanceled");
            this.ledControlCanceled.Name = "ledControlCanceled";
            this.ledControlCanceled.ParameterId = null;
            this.ledControlCanceled.TextRequired = false;
            // 
            // labelCanceled
            // 
            resources.ApplyResources(this.labelCanceled, "labelCanceled");
            this.labelCanceled.Name = "labelCanceled";
            // 
            // pictureBoxRj45
            // 
            this.pictureBoxRj45.Image = global::ParameterDialogs.Devicec500.Properties.Resources.RJ45_L_125x125;
            resources.ApplyResources(this.pictureBoxRj45, "pictureBoxRj45");
            this.pictureBoxRj45.Name = "pictureBoxRj45";
            this.pictureBoxRj45.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // parameterValueComponent0x5850Sub1
            // 
            this.parameterValueComponent0x5850Sub1.ParameterId = "I5850:1";
            this.parameterValueComponent0x5850Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x5850Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x5850Sub1_ParameterResultNotified);
            // 
            // labelGood
            // 
            resources.ApplyResources(this.labelGood, "labelGood");
            this.labelGood.Name = "labelGood";
            // 
            // labelBad
            // 
            resources.ApplyResources(this.labelBad, "labelBad");
            this.labelBad.Name = "labelBad";
            // 
            // parameterControlx5851Sub35
            // 
            this.parameterControlx5851Sub35.AllowEdit = false;
            resources.ApplyResources(this.parameterControlx5851Sub35, "parameterControlx5851Sub35");
            this.parameterControlx5851Sub35.Name = "parameterControlx5851Sub35";
            this.parameterControlx5851Sub35.ParameterId = "I5851:35";
            this.parameterControlx5851Sub35.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlx5851Sub34
            // 
            this.parameterControlx5851Sub34.AllowEdit = false;
            resources.ApplyResources(this.parameterControlx5851Sub34, "parameterControlx5851Sub34");
            this.parameterControlx5851Sub34.Name = "parameterControlx5851Sub34";
            this.parameterControlx5851Sub34.ParameterId = "I5851:34";
            this.parameterControlx5851Sub34.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlx5851Sub33
            // 
            this.parameterControlx5851Sub33.AllowEdit = false;
            resources.ApplyResources(this.parameterControlx5851Sub33, "parameterControlx5851Sub33");
            this.parameterControlx5851Sub33.Name = "parameterControlx5851Sub33";
            this.parameterControlx5851Sub33.ParameterId = "I5851:33";
            this.parameterControlx5851Sub33.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlx5851Sub32
            // 
            this.parameterControlx5851Sub32.AllowEdit = false;
            resources.ApplyResources(this.parameterControlx5851Sub32, "parameterControlx5851Sub32");
            this.parameterControlx5851Sub32.Name = "parameterControlx5851Sub32";
            this.parameterControlx5851Sub32.ParameterId = "I5851:32";
            this.parameterControlx5851Sub32.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // labelSlaveCounter
            // 
            resources.ApplyResources(this.labelSlaveCounter, "labelSlaveCounter");
            this.labelSlaveCounter.Name = "labelSlaveCounter";
            // 
            // parameterControl0x5851Sub7
            // 
            this.parameterControl0x5851Sub7.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub7, "parameterControl0x5851Sub7");
            this.parameterControl0x5851Sub7.Name = "parameterControl0x5851Sub7";
            this.parameterControl0x5851Sub7.ParameterId = "I5851:7";
            this.parameterControl0x5851Sub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub6
            // 
            this.parameterControl0x5851Sub6.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub6, "parameterControl0x5851Sub6");
            this.parameterControl0x5851Sub6.Name = "parameterControl0x5851Sub6";
            this.parameterControl0x5851Sub6.ParameterId = "I5851:6";
            this.parameterControl0x5851Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControlBusScanMatch
            // 
            this.ledControlBusScanMatch.BitExpression = null;
            this.ledControlBusScanMatch.BitIndex = 10;
            resources.ApplyResources(this.ledControlBusScanMatch, "ledControlBusScanMatch");
            this.ledControlBusScanMatch.Name = "ledControlBusScanMatch";
            this.ledControlBusScanMatch.ParameterId = "I5851:2";
            this.ledControlBusScanMatch.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControlLinkUp
            // 
            this.ledControlLinkUp.BitExpression = null;
            this.ledControlLinkUp.BitIndex = 16;
            resources.ApplyResources(this.ledControlLinkUp, "ledControlLinkUp");
            this.ledControlLinkUp.Name = "ledControlLinkUp";
            this.ledControlLinkUp.ParameterId = "I5851:2";
            this.ledControlLinkUp.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // labelDistributedClock
            // 
            resources.ApplyResources(this.labelDistributedClock, "labelDistributedClock");
            this.labelDistributedClock.Name = "labelDistributedClock";
            // 
            // parameterControl0x5851Sub5
            // 
            this.parameterControl0x5851Sub5.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub5, "parameterControl0x5851Sub5");
            this.parameterControl0x5851Sub5.Name = "parameterControl0x5851Sub5";
            this.parameterControl0x5851Sub5.ParameterId = "I5851:5";
            this.parameterControl0x5851Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub12
            // 
            this.parameterControl0x5851Sub12.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub12, "parameterControl0x5851Sub12");
            this.parameterControl0x5851Sub12.Name = "parameterControl0x5851Sub12";
            this.parameterControl0x5851Sub12.ParameterId = "I5851:12";
            this.parameterControl0x5851Sub12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControlDCInSync
            // 
            this.ledControlDCInSync.BitExpression = null;
            this.ledControlDCInSync.BitIndex = 13;
            resources.ApplyResources(this.ledControlDCInSync, "ledControlDCInSync");
            this.ledControlDCInSync.Name = "ledControlDCInSync";
            this.ledControlDCInSync.ParameterId = "I5851:2";
            this.ledControlDCInSync.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub10
            // 
            this.parameterControl0x5851Sub10.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub10, "parameterControl0x5851Sub10");
            this.parameterControl0x5851Sub10.Name = "parameterControl0x5851Sub10";
            this.parameterControl0x5851Sub10.ParameterId = "I5851:10";
            this.parameterControl0x5851Sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub9
            // 
            this.parameterControl0x5851Sub9.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub9, "parameterControl0x5851Sub9");
            this.parameterControl0x5851Sub9.Name = "parameterControl0x5851Sub9";
            this.parameterControl0x5851Sub9.ParameterId = "I5851:9";
            this.parameterControl0x5851Sub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x5851Sub8
            // 
            this.parameterControl0x5851Sub8.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x5851Sub8, "parameterControl0x5851Sub8");
            this.parameterControl0x5851Sub8.Name = "parameterControl0x5851Sub8";
            this.parameterControl0x5851Sub8.ParameterId = "I5851:8";
            this.parameterControl0x5851Sub8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // labelMasterCounter
            // 
            resources.ApplyResources(this.labelMasterCounter, "labelMasterCounter");
            this.labelMasterCounter.Name = "labelMasterCounter";
            // 
            // thermometerControlx5851Sub30
            // 
            resources.ApplyResources(this.thermometerControlx5851Sub30, "thermometerControlx5851Sub30");
            this.thermometerControlx5851Sub30.Name = "thermometerControlx5851Sub30";
            this.thermometerControlx5851Sub30.ParameterId = "I5851:30";
            this.thermometerControlx5851Sub30.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlx5851Sub14
            // 
            this.parameterControlx5851Sub14.AllowEdit = false;
            this.parameterControlx5851Sub14.LanrovelLayout = ParameterControlLayout.Ether;
            resources.ApplyResources(this.parameterControlx5851Sub14, "parameterControlx5851Sub14");
            this.parameterControlx5851Sub14.Name = "parameterControlx5851Sub14";
            this.parameterControlx5851Sub14.ParameterId = "I5851:14";
            this.parameterControlx5851Sub14.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlx5851Sub13
            // 
            this.parameterControlx5851Sub13.AllowEdit = false;
            this.parameterControlx5851Sub13.LanrovelLayout = ParameterControlLayout.Ether;
            resources.ApplyResources(this.parameterControlx5851Sub13, "parameterControlx5851Sub13");
            this.parameterControlx5851Sub13.Name = "parameterControlx5851Sub13";
            this.parameterControlx5851Sub13.ParameterId = "I5851:13";
            this.parameterControlx5851Sub13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlx5851Sub1
            // 
            this.parameterControlx5851Sub1.AllowEdit = false;
            this.parameterControlx5851Sub1.LanrovelLayout = ParameterControlLayout.Ether;
            resources.ApplyResources(this.parameterControlx5851Sub1, "parameterControlx5851Sub1");
            this.parameterControlx5851Sub1.Name = "parameterControlx5851Sub1";
            this.parameterControlx5851Sub1.ParameterId = "I5851:1";
            this.parameterControlx5851Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // backgroundWorkerClearCounters
            // 
            this.backgroundWorkerClearCounters.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerClearCounters_DoWork);
            this.backgroundWorkerClearCounters.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerClearCounters_RunWorkerCompleted);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::ParameterDialogs.Devicec500.Properties.Resources.ic_ethercat_logo_150x75;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // flowLayoutPanelCounter
            // 
            this.flowLayoutPanelCounter.Controls.Add(this.panelbuttonClearMasterCounters);
            this.flowLayoutPanelCounter.Controls.Add(this.panelbuttonClearSlaveCounters);
            this.flowLayoutPanelCounter.Controls.Add(this.panelbuttonClearAllCounters);
            this.flowLayoutPanelCounter.Controls.Add(this.panelInProgressLed);
            this.flowLayoutPanelCounter.Controls.Add(this.panelCanceledLed);
            this.flowLayoutPanelCounter.Controls.Add(this.panelErrorLed);
            resources.ApplyResources(this.flowLayoutPanelCounter, "flowLayoutPanelCounter");
            this.flowLayoutPanelCounter.Name = "flowLayoutPanelCounter";
            // 
            // panelbuttonClearMasterCounters
            // 
            this.panelbuttonClearMasterCounters.Controls.Add(this.buttonClearMasterCounters);
            resources.ApplyResources(this.panelbuttonClearMasterCounters, "panelbuttonClearMasterCounters");
            this.panelbuttonClearMasterCounters.Name = "panelbuttonClearMasterCounters";
            this.panelbuttonClearMasterCounters.MouseLeave += new System.EventHandler(this.panelCounter_MouseLeave);
            this.panelbuttonClearMasterCounters.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelCounter_MouseMove);
            // 
            // buttonClearMasterCounters
            // 
            resources.ApplyResources(this.buttonClearMasterCounters, "buttonClearMasterCounters");
            this.buttonClearMasterCounters.Name = "buttonClearMasterCounters";
            this.buttonClearMasterCounters.UseVisualStyleBackColor = true;
            this.buttonClearMasterCounters.Click += new System.EventHandler(this.buttonClearMasterCounters_Click);
            // 
            // panelbuttonClearSlaveCounters
            // 
            this.panelbuttonClearSlaveCounters.Controls.Add(this.buttonClearSlaveCounters);
            resources.ApplyResources(this.panelbuttonClearSlaveCounters, "panelbuttonClearSlaveCounters");
            this.panelbuttonClearSlaveCounters.Name = "panelbuttonClearSlaveCounters";
            this.panelbuttonClearSlaveCounters.MouseLeave += new System.EventHandler(this.panelCounter_MouseLeave);
            this.panelbuttonClearSlaveCounters.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelCounter_MouseMove);
            // 
            // buttonClearSlaveCounters
            // 
            resources.ApplyResources(this.buttonClearSlaveCounters, "buttonClearSlaveCounters");
            this.buttonClearSlaveCounters.Name = "buttonClearSlaveCounters";
            this.buttonClearSlaveCounters.UseVisualStyleBackColor = true;
            this.buttonClearSlaveCounters.Click += new System.EventHandler(this.buttonClearSlaveCounters_Click);
            // 
            // panelbuttonClearAllCounters
            // 
            this.panelbuttonClearAllCounters.Controls.Add(this.buttonClearAllCounters);
            resources.ApplyResources(this.panelbuttonClearAllCounters, "panelbuttonClearAllCounters");
            this.panelbuttonClearAllCounters.Name = "panelbuttonClearAllCounters";
            this.panelbuttonClearAllCounters.MouseLeave += new System.EventHandler(this.panelCounter_MouseLeave);
            this.panelbuttonClearAllCounters.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelCounter_MouseMove);
            // 
            // buttonClearAllCounters
            // 
            resources.ApplyResources(this.buttonClearAllCounters, "buttonClearAllCounters");
            this.buttonClearAllCounters.Name = "buttonClearAllCounters";
            this.buttonClearAllCounters.UseVisualStyleBackColor = true;
            this.buttonClearAllCounters.Click += new System.EventHandler(this.buttonClearAllCounters_Click);
            // 
            // panelInProgressLed
            // 
            this.panelInProgressLed.Controls.Add(this.labelCounterInProgress);
            this.panelInProgressLed.Controls.Add(this.ledControlCounterInProgress);
            resources.ApplyResources(this.panelInProgressLed, "panelInProgressLed");
            this.panelInProgressLed.Name = "panelInProgressLed";
            // 
            // labelCounterInProgress
            // 
            resources.ApplyResources(this.labelCounterInProgress, "labelCounterInProgress");
            this.labelCounterInProgress.Name = "labelCounterInProgress";
            // 
            // ledControlCounterInProgress
            // 
            this.ledControlCounterInProgress.BitExpression = null;
            resources.ApplyResources(this.ledControlCounterInProgress, "ledControlCounterInProgress");
            this.ledControlCounterInProgress.Name = "ledControlCounterInProgress";
            this.ledControlCounterInProgress.ParameterId = null;
            this.ledControlCounterInProgress.TextRequired = false;
            // 
            // panelCanceledLed
            // 
            this.panelCanceledLed.Controls.Add(this.labelCounterCanceled);
            this.panelCanceledLed.Controls.Add(this.ledControlCounterCanceled);
            resources.ApplyResources(this.panelCanceledLed, "panelCanceledLed");
            this.panelCanceledLed.Name = "panelCanceledLed";
            // 
            // labelCounterCanceled
            // 
            resources.ApplyResources(this.labelCounterCanceled, "labelCounterCanceled");
            this.labelCounterCanceled.Name = "labelCounterCanceled";
            // 
            // ledControlCounterCanceled
            // 
            this.ledControlCounterCanceled.BitExpression = null;
            this.ledControlCounterCanceled.LedColor = global::Lanrovel.Gui.ParameterToolbox.LedColorStyle.Warning;
            resources.ApplyResources(this.ledControlCounterCanceled, "ledControlCounterCanceled");
            this.ledControlCounterCanceled.Name = "ledControlCounterCanceled";
            this.ledControlCounterCanceled.ParameterId = null;
            this.ledControlCounterCanceled.TextRequired = false;
            // 
            // panelErrorLed
            // 
            this.panelErrorLed.Controls.Add(this.labelCounterError);
            this.panelErrorLed.Controls.Add(this.ledControlCounterError);
            resources.ApplyResources(this.panelErrorLed, "panelErrorLed");
            this.panelErrorLed.Name = "panelErrorLed";
            // 
            // labelCounterError
            // 
            resources.ApplyResources(this.labelCounterError, "labelCounterError");
            this.labelCounterError.Name = "labelCounterError";
            // 
            // ledControlCounterError
            // 
            this.ledControlCounterError.BitExpression = null;
            this.ledControlCounterError.LedColor = global::Lanrovel.Gui.ParameterToolbox.LedColorStyle.Warning;
            resources.ApplyResources(this.ledControlCounterError, "ledControlCounterError");
            this.ledControlCounterError.Name = "ledControlCounterError";
            this.ledControlCounterError.ParameterId = null;
            this.ledControlCounterError.TextRequired = false;
            // 
            // parameterValueComponent_0x5850Sub2
            // 
            this.parameterValueComponent_0x5850Sub2.ParameterId = "I5850:2";
            this.parameterValueComponent_0x5850Sub2.ParameterMonitor = null;
            this.parameterValueComponent_0x5850Sub2.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent_0x5850Sub2_ParameterResultNotified);
            // 
            // expandablePanelSlaveDetailedDiagnosis
            // 
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.panelPrevNextButtons);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.panelSlave1);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.panelSlave4);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.panelSlave3);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.panelSlave2);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.panel2);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.parameterControl0x585FSub1);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.parameterControl0x585DSub1);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.parameterControl0x585ESub1);
            this.expandablePanelSlaveDetailedDiagnosis.Controls.Add(this.parameterControl0x585CSub1);
            resources.ApplyResources(this.expandablePanelSlaveDetailedDiagnosis, "expandablePanelSlaveDetailedDiagnosis");
            this.expandablePanelSlaveDetailedDiagnosis.ExpandedHeight = 560;
            this.expandablePanelSlaveDetailedDiagnosis.Name = "expandablePanelSlaveDetailedDiagnosis";
            this.expandablePanelSlaveDetailedDiagnosis.ExpandedChanged += new System.EventHandler(this.expandablePanelSlaveDetailedDiagnosis_ExpandedChanged);
            // 
            // panelPrevNextButtons
            // 
            this.panelPrevNextButtons.Controls.Add(this.buttonPrevious);
            this.panelPrevNextButtons.Controls.Add(this.buttonNext);
            resources.ApplyResources(this.panelPrevNextButtons, "panelPrevNextButtons");
            this.panelPrevNextButtons.Name = "panelPrevNextButtons";
            this.panelPrevNextButtons.MouseLeave += new System.EventHandler(this.panelPrevNextButtons_MouseLeave);
            this.panelPrevNextButtons.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelPrevNextButtons_MouseMove);
            // 
            // buttonPrevious
            // 
            resources.ApplyResources(this.buttonPrevious, "buttonPrevious");
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // panelSlave1
            // 
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub3);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub2);
            this.panelSlave1.Controls.Add(this.pbIcon0x585CSub16);
            this.panelSlave1.Controls.Add(this.pbIcon0x585CSub13);
            this.panelSlave1.Controls.Add(this.textBox585CSub16Bit24_Bit31);
            this.panelSlave1.Controls.Add(this.textBox585CSub16Bit16_Bit23);
            this.panelSlave1.Controls.Add(this.textBox585CSub16Bit8_Bit15);
            this.panelSlave1.Controls.Add(this.textBox585CSub13Bit24_Bit31);
            this.panelSlave1.Controls.Add(this.textBox585CSub13Bit16_Bit23);
            this.panelSlave1.Controls.Add(this.textBox585CSub13Bit8_Bit15);
            this.panelSlave1.Controls.Add(this.textBox585CSub16Bit0_Bit7);
            this.panelSlave1.Controls.Add(this.textBox585CSub13Bit0_Bit7);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit56_Bit63);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit40_Bit47);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit24_Bit31);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit8_Bit15);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit48_Bit55);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit32_Bit39);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit16_Bit23);
            this.panelSlave1.Controls.Add(this.textBox585CSub12Bit0_Bit7);
            this.panelSlave1.Controls.Add(this.pbIcon0x585CSub12);
            this.panelSlave1.Controls.Add(this.labelPort3);
            this.panelSlave1.Controls.Add(this.labelPort2);
            this.panelSlave1.Controls.Add(this.labelPort1);
            this.panelSlave1.Controls.Add(this.labelPort0);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub18);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub17);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub15);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub14);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub11);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub10);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub8);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub7);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub6);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub5);
            this.panelSlave1.Controls.Add(this.parameterControl0x585CSub4);
            resources.ApplyResources(this.panelSlave1, "panelSlave1");
            this.panelSlave1.Name = "panelSlave1";
            // 
            // parameterControl0x585CSub3
            // 
            this.parameterControl0x585CSub3.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub3, "parameterControl0x585CSub3");
            this.parameterControl0x585CSub3.Name = "parameterControl0x585CSub3";
            this.parameterControl0x585CSub3.ParameterId = "I585C:03";
            this.parameterControl0x585CSub3.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub2
            // 
            this.parameterControl0x585CSub2.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub2, "parameterControl0x585CSub2");
            this.parameterControl0x585CSub2.Name = "parameterControl0x585CSub2";
            this.parameterControl0x585CSub2.ParameterId = "I585C:02";
            this.parameterControl0x585CSub2.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // pbIcon0x585CSub16
            // 
            this.pbIcon0x585CSub16.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585CSub16, "pbIcon0x585CSub16");
            this.pbIcon0x585CSub16.Name = "pbIcon0x585CSub16";
            this.pbIcon0x585CSub16.TabStop = false;
            this.pbIcon0x585CSub16.MouseEnter += new System.EventHandler(this.pbIcon585CSub16_MouseEnter);
            // 
            // pbIcon0x585CSub13
            // 
            this.pbIcon0x585CSub13.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585CSub13, "pbIcon0x585CSub13");
            this.pbIcon0x585CSub13.Name = "pbIcon0x585CSub13";
            this.pbIcon0x585CSub13.TabStop = false;
            this.pbIcon0x585CSub13.MouseEnter += new System.EventHandler(this.pbIcon585CSub13_MouseEnter);
            // 
            // textBox585CSub16Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585CSub16Bit24_Bit31, "textBox585CSub16Bit24_Bit31");
            this.textBox585CSub16Bit24_Bit31.Name = "textBox585CSub16Bit24_Bit31";
            this.textBox585CSub16Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585CSub16Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585CSub16Bit16_Bit23, "textBox585CSub16Bit16_Bit23");
            this.textBox585CSub16Bit16_Bit23.Name = "textBox585CSub16Bit16_Bit23";
            this.textBox585CSub16Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585CSub16Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585CSub16Bit8_Bit15, "textBox585CSub16Bit8_Bit15");
            this.textBox585CSub16Bit8_Bit15.Name = "textBox585CSub16Bit8_Bit15";
            this.textBox585CSub16Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585CSub13Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585CSub13Bit24_Bit31, "textBox585CSub13Bit24_Bit31");
            this.textBox585CSub13Bit24_Bit31.Name = "textBox585CSub13Bit24_Bit31";
            this.textBox585CSub13Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585CSub13Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585CSub13Bit16_Bit23, "textBox585CSub13Bit16_Bit23");
            this.textBox585CSub13Bit16_Bit23.Name = "textBox585CSub13Bit16_Bit23";
            this.textBox585CSub13Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585CSub13Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585CSub13Bit8_Bit15, "textBox585CSub13Bit8_Bit15");
            this.textBox585CSub13Bit8_Bit15.Name = "textBox585CSub13Bit8_Bit15";
            this.textBox585CSub13Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585CSub16Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585CSub16Bit0_Bit7, "textBox585CSub16Bit0_Bit7");
            this.textBox585CSub16Bit0_Bit7.Name = "textBox585CSub16Bit0_Bit7";
            this.textBox585CSub16Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585CSub13Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585CSub13Bit0_Bit7, "textBox585CSub13Bit0_Bit7");
            this.textBox585CSub13Bit0_Bit7.Name = "textBox585CSub13Bit0_Bit7";
            this.textBox585CSub13Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585CSub12Bit56_Bit63
            // 
            resources.ApplyResources(this.textBox585CSub12Bit56_Bit63, "textBox585CSub12Bit56_Bit63");
            this.textBox585CSub12Bit56_Bit63.Name = "textBox585CSub12Bit56_Bit63";
            this.textBox585CSub12Bit56_Bit63.ReadOnly = true;
            // 
            // textBox585CSub12Bit40_Bit47
            // 
            resources.ApplyResources(this.textBox585CSub12Bit40_Bit47, "textBox585CSub12Bit40_Bit47");
            this.textBox585CSub12Bit40_Bit47.Name = "textBox585CSub12Bit40_Bit47";
            this.textBox585CSub12Bit40_Bit47.ReadOnly = true;
            // 
            // textBox585CSub12Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585CSub12Bit24_Bit31, "textBox585CSub12Bit24_Bit31");
            this.textBox585CSub12Bit24_Bit31.Name = "textBox585CSub12Bit24_Bit31";
            this.textBox585CSub12Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585CSub12Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585CSub12Bit8_Bit15, "textBox585CSub12Bit8_Bit15");
            this.textBox585CSub12Bit8_Bit15.Name = "textBox585CSub12Bit8_Bit15";
            this.textBox585CSub12Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585CSub12Bit48_Bit55
            // 
            resources.ApplyResources(this.textBox585CSub12Bit48_Bit55, "textBox585CSub12Bit48_Bit55");
            this.textBox585CSub12Bit48_Bit55.Name = "textBox585CSub12Bit48_Bit55";
            this.textBox585CSub12Bit48_Bit55.ReadOnly = true;
            // 
            // textBox585CSub12Bit32_Bit39
            // 
            resources.ApplyResources(this.textBox585CSub12Bit32_Bit39, "textBox585CSub12Bit32_Bit39");
            this.textBox585CSub12Bit32_Bit39.Name = "textBox585CSub12Bit32_Bit39";
            this.textBox585CSub12Bit32_Bit39.ReadOnly = true;
            // 
            // textBox585CSub12Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585CSub12Bit16_Bit23, "textBox585CSub12Bit16_Bit23");
            this.textBox585CSub12Bit16_Bit23.Name = "textBox585CSub12Bit16_Bit23";
            this.textBox585CSub12Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585CSub12Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585CSub12Bit0_Bit7, "textBox585CSub12Bit0_Bit7");
            this.textBox585CSub12Bit0_Bit7.Name = "textBox585CSub12Bit0_Bit7";
            this.textBox585CSub12Bit0_Bit7.ReadOnly = true;
            // 
            // pbIcon0x585CSub12
            // 
            this.pbIcon0x585CSub12.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585CSub12, "pbIcon0x585CSub12");
            this.pbIcon0x585CSub12.Name = "pbIcon0x585CSub12";
            this.pbIcon0x585CSub12.TabStop = false;
            this.pbIcon0x585CSub12.MouseEnter += new System.EventHandler(this.pbIcon585CSub12_MouseEnter);
            // 
            // labelPort3
            // 
            resources.ApplyResources(this.labelPort3, "labelPort3");
            this.labelPort3.Name = "labelPort3";
            // 
            // labelPort2
            // 
            resources.ApplyResources(this.labelPort2, "labelPort2");
            this.labelPort2.Name = "labelPort2";
            // 
            // labelPort1
            // 
            resources.ApplyResources(this.labelPort1, "labelPort1");
            this.labelPort1.Name = "labelPort1";
            // 
            // labelPort0
            // 
            resources.ApplyResources(this.labelPort0, "labelPort0");
            this.labelPort0.Name = "labelPort0";
            // 
            // parameterControl0x585CSub18
            // 
            this.parameterControl0x585CSub18.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub18, "parameterControl0x585CSub18");
            this.parameterControl0x585CSub18.Name = "parameterControl0x585CSub18";
            this.parameterControl0x585CSub18.ParameterId = "I585C:18";
            this.parameterControl0x585CSub18.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub17
            // 
            this.parameterControl0x585CSub17.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub17, "parameterControl0x585CSub17");
            this.parameterControl0x585CSub17.Name = "parameterControl0x585CSub17";
            this.parameterControl0x585CSub17.ParameterId = "I585C:17";
            this.parameterControl0x585CSub17.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub15
            // 
            this.parameterControl0x585CSub15.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub15, "parameterControl0x585CSub15");
            this.parameterControl0x585CSub15.Name = "parameterControl0x585CSub15";
            this.parameterControl0x585CSub15.ParameterId = "I585C:15";
            this.parameterControl0x585CSub15.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub14
            // 
            this.parameterControl0x585CSub14.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub14, "parameterControl0x585CSub14");
            this.parameterControl0x585CSub14.Name = "parameterControl0x585CSub14";
            this.parameterControl0x585CSub14.ParameterId = "I585C:14";
            this.parameterControl0x585CSub14.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub11
            // 
            this.parameterControl0x585CSub11.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585CSub11, "parameterControl0x585CSub11");
            this.parameterControl0x585CSub11.Name = "parameterControl0x585CSub11";
            this.parameterControl0x585CSub11.ParameterId = "I585C:11";
            this.parameterControl0x585CSub11.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub10
            // 
            this.parameterControl0x585CSub10.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585CSub10, "parameterControl0x585CSub10");
            this.parameterControl0x585CSub10.Name = "parameterControl0x585CSub10";
            this.parameterControl0x585CSub10.ParameterId = "I585C:10";
            this.parameterControl0x585CSub10.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub8
            // 
            this.parameterControl0x585CSub8.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub8, "parameterControl0x585CSub8");
            this.parameterControl0x585CSub8.Name = "parameterControl0x585CSub8";
            this.parameterControl0x585CSub8.ParameterId = "I585C:08";
            this.parameterControl0x585CSub8.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub7
            // 
            this.parameterControl0x585CSub7.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub7, "parameterControl0x585CSub7");
            this.parameterControl0x585CSub7.Name = "parameterControl0x585CSub7";
            this.parameterControl0x585CSub7.ParameterId = "I585C:07";
            this.parameterControl0x585CSub7.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub6
            // 
            this.parameterControl0x585CSub6.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub6, "parameterControl0x585CSub6");
            this.parameterControl0x585CSub6.Name = "parameterControl0x585CSub6";
            this.parameterControl0x585CSub6.ParameterId = "I585C:06";
            this.parameterControl0x585CSub6.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub5
            // 
            this.parameterControl0x585CSub5.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub5, "parameterControl0x585CSub5");
            this.parameterControl0x585CSub5.Name = "parameterControl0x585CSub5";
            this.parameterControl0x585CSub5.ParameterId = "I585C:05";
            this.parameterControl0x585CSub5.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub4
            // 
            this.parameterControl0x585CSub4.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub4, "parameterControl0x585CSub4");
            this.parameterControl0x585CSub4.Name = "parameterControl0x585CSub4";
            this.parameterControl0x585CSub4.ParameterId = "I585C:04";
            this.parameterControl0x585CSub4.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // panelSlave4
            // 
            this.panelSlave4.Controls.Add(this.pbIcon0x585FSub16);
            this.panelSlave4.Controls.Add(this.pbIcon0x585FSub13);
            this.panelSlave4.Controls.Add(this.textBox585FSub16Bit24_Bit31);
            this.panelSlave4.Controls.Add(this.textBox585FSub16Bit16_Bit23);
            this.panelSlave4.Controls.Add(this.textBox585FSub16Bit8_Bit15);
            this.panelSlave4.Controls.Add(this.textBox585FSub13Bit24_Bit31);
            this.panelSlave4.Controls.Add(this.textBox585FSub13Bit16_Bit23);
            this.panelSlave4.Controls.Add(this.textBox585FSub13Bit8_Bit15);
            this.panelSlave4.Controls.Add(this.textBox585FSub16Bit0_Bit7);
            this.panelSlave4.Controls.Add(this.textBox585FSub13Bit0_Bit7);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit56_Bit63);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit40_Bit47);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit24_Bit31);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit8_Bit15);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit48_Bit55);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit32_Bit39);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit16_Bit23);
            this.panelSlave4.Controls.Add(this.textBox585FSub12Bit0_Bit7);
            this.panelSlave4.Controls.Add(this.pbIcon0x585FSub12);
            this.panelSlave4.Controls.Add(this.labelPort3_3);
            this.panelSlave4.Controls.Add(this.labelPort3_2);
            this.panelSlave4.Controls.Add(this.labelPort3_1);
            this.panelSlave4.Controls.Add(this.labelPort3_0);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub18);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub17);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub15);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub14);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub11);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub10);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub8);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub7);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub6);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub5);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub4);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub3);
            this.panelSlave4.Controls.Add(this.parameterControl0x585FSub2);
            resources.ApplyResources(this.panelSlave4, "panelSlave4");
            this.panelSlave4.Name = "panelSlave4";
            // 
            // pbIcon0x585FSub16
            // 
            this.pbIcon0x585FSub16.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585FSub16, "pbIcon0x585FSub16");
            this.pbIcon0x585FSub16.Name = "pbIcon0x585FSub16";
            this.pbIcon0x585FSub16.TabStop = false;
            this.pbIcon0x585FSub16.MouseEnter += new System.EventHandler(this.pbIcon585FSub16_MouseEnter);
            // 
            // pbIcon0x585FSub13
            // 
            this.pbIcon0x585FSub13.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585FSub13, "pbIcon0x585FSub13");
            this.pbIcon0x585FSub13.Name = "pbIcon0x585FSub13";
            this.pbIcon0x585FSub13.TabStop = false;
            this.pbIcon0x585FSub13.MouseEnter += new System.EventHandler(this.pbIcon585FSub13_MouseEnter);
            // 
            // textBox585FSub16Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585FSub16Bit24_Bit31, "textBox585FSub16Bit24_Bit31");
            this.textBox585FSub16Bit24_Bit31.Name = "textBox585FSub16Bit24_Bit31";
            this.textBox585FSub16Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585FSub16Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585FSub16Bit16_Bit23, "textBox585FSub16Bit16_Bit23");
            this.textBox585FSub16Bit16_Bit23.Name = "textBox585FSub16Bit16_Bit23";
            this.textBox585FSub16Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585FSub16Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585FSub16Bit8_Bit15, "textBox585FSub16Bit8_Bit15");
            this.textBox585FSub16Bit8_Bit15.Name = "textBox585FSub16Bit8_Bit15";
            this.textBox585FSub16Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585FSub13Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585FSub13Bit24_Bit31, "textBox585FSub13Bit24_Bit31");
            this.textBox585FSub13Bit24_Bit31.Name = "textBox585FSub13Bit24_Bit31";
            this.textBox585FSub13Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585FSub13Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585FSub13Bit16_Bit23, "textBox585FSub13Bit16_Bit23");
            this.textBox585FSub13Bit16_Bit23.Name = "textBox585FSub13Bit16_Bit23";
            this.textBox585FSub13Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585FSub13Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585FSub13Bit8_Bit15, "textBox585FSub13Bit8_Bit15");
            this.textBox585FSub13Bit8_Bit15.Name = "textBox585FSub13Bit8_Bit15";
            this.textBox585FSub13Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585FSub16Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585FSub16Bit0_Bit7, "textBox585FSub16Bit0_Bit7");
            this.textBox585FSub16Bit0_Bit7.Name = "textBox585FSub16Bit0_Bit7";
            this.textBox585FSub16Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585FSub13Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585FSub13Bit0_Bit7, "textBox585FSub13Bit0_Bit7");
            this.textBox585FSub13Bit0_Bit7.Name = "textBox585FSub13Bit0_Bit7";
            this.textBox585FSub13Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585FSub12Bit56_Bit63
            // 
            resources.ApplyResources(this.textBox585FSub12Bit56_Bit63, "textBox585FSub12Bit56_Bit63");
            this.textBox585FSub12Bit56_Bit63.Name = "textBox585FSub12Bit56_Bit63";
            this.textBox585FSub12Bit56_Bit63.ReadOnly = true;
            // 
            // textBox585FSub12Bit40_Bit47
            // 
            resources.ApplyResources(this.textBox585FSub12Bit40_Bit47, "textBox585FSub12Bit40_Bit47");
            this.textBox585FSub12Bit40_Bit47.Name = "textBox585FSub12Bit40_Bit47";
            this.textBox585FSub12Bit40_Bit47.ReadOnly = true;
            // 
            // textBox585FSub12Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585FSub12Bit24_Bit31, "textBox585FSub12Bit24_Bit31");
            this.textBox585FSub12Bit24_Bit31.Name = "textBox585FSub12Bit24_Bit31";
            this.textBox585FSub12Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585FSub12Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585FSub12Bit8_Bit15, "textBox585FSub12Bit8_Bit15");
            this.textBox585FSub12Bit8_Bit15.Name = "textBox585FSub12Bit8_Bit15";
            this.textBox585FSub12Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585FSub12Bit48_Bit55
            // 
            resources.ApplyResources(this.textBox585FSub12Bit48_Bit55, "textBox585FSub12Bit48_Bit55");
            this.textBox585FSub12Bit48_Bit55.Name = "textBox585FSub12Bit48_Bit55";
            this.textBox585FSub12Bit48_Bit55.ReadOnly = true;
            // 
            // textBox585FSub12Bit32_Bit39
            // 
            resources.ApplyResources(this.textBox585FSub12Bit32_Bit39, "textBox585FSub12Bit32_Bit39");
            this.textBox585FSub12Bit32_Bit39.Name = "textBox585FSub12Bit32_Bit39";
            this.textBox585FSub12Bit32_Bit39.ReadOnly = true;
            // 
            // textBox585FSub12Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585FSub12Bit16_Bit23, "textBox585FSub12Bit16_Bit23");
            this.textBox585FSub12Bit16_Bit23.Name = "textBox585FSub12Bit16_Bit23";
            this.textBox585FSub12Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585FSub12Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585FSub12Bit0_Bit7, "textBox585FSub12Bit0_Bit7");
            this.textBox585FSub12Bit0_Bit7.Name = "textBox585FSub12Bit0_Bit7";
            this.textBox585FSub12Bit0_Bit7.ReadOnly = true;
            // 
            // pbIcon0x585FSub12
            // 
            this.pbIcon0x585FSub12.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585FSub12, "pbIcon0x585FSub12");
            this.pbIcon0x585FSub12.Name = "pbIcon0x585FSub12";
            this.pbIcon0x585FSub12.TabStop = false;
            this.pbIcon0x585FSub12.MouseEnter += new System.EventHandler(this.pbIcon585FSub12_MouseEnter);
            // 
            // labelPort3_3
            // 
            resources.ApplyResources(this.labelPort3_3, "labelPort3_3");
            this.labelPort3_3.Name = "labelPort3_3";
            // 
            // labelPort3_2
            // 
            resources.ApplyResources(this.labelPort3_2, "labelPort3_2");
            this.labelPort3_2.Name = "labelPort3_2";
            // 
            // labelPort3_1
            // 
            resources.ApplyResources(this.labelPort3_1, "labelPort3_1");
            this.labelPort3_1.Name = "labelPort3_1";
            // 
            // labelPort3_0
            // 
            resources.ApplyResources(this.labelPort3_0, "labelPort3_0");
            this.labelPort3_0.Name = "labelPort3_0";
            // 
            // parameterControl0x585FSub18
            // 
            this.parameterControl0x585FSub18.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub18, "parameterControl0x585FSub18");
            this.parameterControl0x585FSub18.Name = "parameterControl0x585FSub18";
            this.parameterControl0x585FSub18.ParameterId = "I585F:18";
            this.parameterControl0x585FSub18.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub17
            // 
            this.parameterControl0x585FSub17.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub17, "parameterControl0x585FSub17");
            this.parameterControl0x585FSub17.Name = "parameterControl0x585FSub17";
            this.parameterControl0x585FSub17.ParameterId = "I585F:17";
            this.parameterControl0x585FSub17.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub15
            // 
            this.parameterControl0x585FSub15.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub15, "parameterControl0x585FSub15");
            this.parameterControl0x585FSub15.Name = "parameterControl0x585FSub15";
            this.parameterControl0x585FSub15.ParameterId = "I585F:15";
            this.parameterControl0x585FSub15.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub14
            // 
            this.parameterControl0x585FSub14.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub14, "parameterControl0x585FSub14");
            this.parameterControl0x585FSub14.Name = "parameterControl0x585FSub14";
            this.parameterControl0x585FSub14.ParameterId = "I585F:14";
            this.parameterControl0x585FSub14.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub11
            // 
            this.parameterControl0x585FSub11.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585FSub11, "parameterControl0x585FSub11");
            this.parameterControl0x585FSub11.Name = "parameterControl0x585FSub11";
            this.parameterControl0x585FSub11.ParameterId = "I585F:11";
            this.parameterControl0x585FSub11.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub10
            // 
            this.parameterControl0x585FSub10.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585FSub10, "parameterControl0x585FSub10");
            this.parameterControl0x585FSub10.Name = "parameterControl0x585FSub10";
            this.parameterControl0x585FSub10.ParameterId = "I585F:10";
            this.parameterControl0x585FSub10.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub8
            // 
            this.parameterControl0x585FSub8.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub8, "parameterControl0x585FSub8");
            this.parameterControl0x585FSub8.Name = "parameterControl0x585FSub8";
            this.parameterControl0x585FSub8.ParameterId = "I585F:08";
            this.parameterControl0x585FSub8.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub7
            // 
            this.parameterControl0x585FSub7.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub7, "parameterControl0x585FSub7");
            this.parameterControl0x585FSub7.Name = "parameterControl0x585FSub7";
            this.parameterControl0x585FSub7.ParameterId = "I585F:07";
            this.parameterControl0x585FSub7.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub6
            // 
            this.parameterControl0x585FSub6.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub6, "parameterControl0x585FSub6");
            this.parameterControl0x585FSub6.Name = "parameterControl0x585FSub6";
            this.parameterControl0x585FSub6.ParameterId = "I585F:06";
            this.parameterControl0x585FSub6.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub5
            // 
            this.parameterControl0x585FSub5.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub5, "parameterControl0x585FSub5");
            this.parameterControl0x585FSub5.Name = "parameterControl0x585FSub5";
            this.parameterControl0x585FSub5.ParameterId = "I585F:05";
            this.parameterControl0x585FSub5.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub4
            // 
            this.parameterControl0x585FSub4.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub4, "parameterControl0x585FSub4");
            this.parameterControl0x585FSub4.Name = "parameterControl0x585FSub4";
            this.parameterControl0x585FSub4.ParameterId = "I585F:04";
            this.parameterControl0x585FSub4.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub3
            // 
            this.parameterControl0x585FSub3.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub3, "parameterControl0x585FSub3");
            this.parameterControl0x585FSub3.Name = "parameterControl0x585FSub3";
            this.parameterControl0x585FSub3.ParameterId = "I585F:03";
            this.parameterControl0x585FSub3.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585FSub2
            // 
            this.parameterControl0x585FSub2.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub2, "parameterControl0x585FSub2");
            this.parameterControl0x585FSub2.Name = "parameterControl0x585FSub2";
            this.parameterControl0x585FSub2.ParameterId = "I585F:02";
            this.parameterControl0x585FSub2.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // panelSlave3
            // 
            this.panelSlave3.Controls.Add(this.pbIcon0x585ESub16);
            this.panelSlave3.Controls.Add(this.pbIcon0x585ESub13);
            this.panelSlave3.Controls.Add(this.textBox585ESub16Bit24_Bit31);
            this.panelSlave3.Controls.Add(this.textBox585ESub16Bit16_Bit23);
            this.panelSlave3.Controls.Add(this.textBox585ESub16Bit8_Bit15);
            this.panelSlave3.Controls.Add(this.textBox585ESub13Bit24_Bit31);
            this.panelSlave3.Controls.Add(this.textBox585ESub13Bit16_Bit23);
            this.panelSlave3.Controls.Add(this.textBox585ESub13Bit8_Bit15);
            this.panelSlave3.Controls.Add(this.textBox585ESub16Bit0_Bit7);
            this.panelSlave3.Controls.Add(this.textBox585ESub13Bit0_Bit7);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit56_Bit63);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit40_Bit47);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit24_Bit31);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit8_Bit15);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit48_Bit55);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit32_Bit39);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit16_Bit23);
            this.panelSlave3.Controls.Add(this.textBox585ESub12Bit0_Bit7);
            this.panelSlave3.Controls.Add(this.pbIcon0x585ESub12);
            this.panelSlave3.Controls.Add(this.labelPort2_3);
            this.panelSlave3.Controls.Add(this.labelPort2_2);
            this.panelSlave3.Controls.Add(this.labelPort2_1);
            this.panelSlave3.Controls.Add(this.labelPort2_0);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub18);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub17);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub15);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub14);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub11);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub10);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub8);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub7);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub6);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub5);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub4);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub3);
            this.panelSlave3.Controls.Add(this.parameterControl0x585ESub2);
            resources.ApplyResources(this.panelSlave3, "panelSlave3");
            this.panelSlave3.Name = "panelSlave3";
            // 
            // pbIcon0x585ESub16
            // 
            this.pbIcon0x585ESub16.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585ESub16, "pbIcon0x585ESub16");
            this.pbIcon0x585ESub16.Name = "pbIcon0x585ESub16";
            this.pbIcon0x585ESub16.TabStop = false;
            this.pbIcon0x585ESub16.MouseEnter += new System.EventHandler(this.pbIcon585ESub16_MouseEnter);
            // 
            // pbIcon0x585ESub13
            // 
            this.pbIcon0x585ESub13.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585ESub13, "pbIcon0x585ESub13");
            this.pbIcon0x585ESub13.Name = "pbIcon0x585ESub13";
            this.pbIcon0x585ESub13.TabStop = false;
            this.pbIcon0x585ESub13.MouseEnter += new System.EventHandler(this.pbIcon585ESub13_MouseEnter);
            // 
            // textBox585ESub16Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585ESub16Bit24_Bit31, "textBox585ESub16Bit24_Bit31");
            this.textBox585ESub16Bit24_Bit31.Name = "textBox585ESub16Bit24_Bit31";
            this.textBox585ESub16Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585ESub16Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585ESub16Bit16_Bit23, "textBox585ESub16Bit16_Bit23");
            this.textBox585ESub16Bit16_Bit23.Name = "textBox585ESub16Bit16_Bit23";
            this.textBox585ESub16Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585ESub16Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585ESub16Bit8_Bit15, "textBox585ESub16Bit8_Bit15");
            this.textBox585ESub16Bit8_Bit15.Name = "textBox585ESub16Bit8_Bit15";
            this.textBox585ESub16Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585ESub13Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585ESub13Bit24_Bit31, "textBox585ESub13Bit24_Bit31");
            this.textBox585ESub13Bit24_Bit31.Name = "textBox585ESub13Bit24_Bit31";
            this.textBox585ESub13Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585ESub13Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585ESub13Bit16_Bit23, "textBox585ESub13Bit16_Bit23");
            this.textBox585ESub13Bit16_Bit23.Name = "textBox585ESub13Bit16_Bit23";
            this.textBox585ESub13Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585ESub13Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585ESub13Bit8_Bit15, "textBox585ESub13Bit8_Bit15");
            this.textBox585ESub13Bit8_Bit15.Name = "textBox585ESub13Bit8_Bit15";
            this.textBox585ESub13Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585ESub16Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585ESub16Bit0_Bit7, "textBox585ESub16Bit0_Bit7");
            this.textBox585ESub16Bit0_Bit7.Name = "textBox585ESub16Bit0_Bit7";
            this.textBox585ESub16Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585ESub13Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585ESub13Bit0_Bit7, "textBox585ESub13Bit0_Bit7");
            this.textBox585ESub13Bit0_Bit7.Name = "textBox585ESub13Bit0_Bit7";
            this.textBox585ESub13Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585ESub12Bit56_Bit63
            // 
            resources.ApplyResources(this.textBox585ESub12Bit56_Bit63, "textBox585ESub12Bit56_Bit63");
            this.textBox585ESub12Bit56_Bit63.Name = "textBox585ESub12Bit56_Bit63";
            this.textBox585ESub12Bit56_Bit63.ReadOnly = true;
            // 
            // textBox585ESub12Bit40_Bit47
            // 
            resources.ApplyResources(this.textBox585ESub12Bit40_Bit47, "textBox585ESub12Bit40_Bit47");
            this.textBox585ESub12Bit40_Bit47.Name = "textBox585ESub12Bit40_Bit47";
            this.textBox585ESub12Bit40_Bit47.ReadOnly = true;
            // 
            // textBox585ESub12Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585ESub12Bit24_Bit31, "textBox585ESub12Bit24_Bit31");
            this.textBox585ESub12Bit24_Bit31.Name = "textBox585ESub12Bit24_Bit31";
            this.textBox585ESub12Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585ESub12Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585ESub12Bit8_Bit15, "textBox585ESub12Bit8_Bit15");
            this.textBox585ESub12Bit8_Bit15.Name = "textBox585ESub12Bit8_Bit15";
            this.textBox585ESub12Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585ESub12Bit48_Bit55
            // 
            resources.ApplyResources(this.textBox585ESub12Bit48_Bit55, "textBox585ESub12Bit48_Bit55");
            this.textBox585ESub12Bit48_Bit55.Name = "textBox585ESub12Bit48_Bit55";
            this.textBox585ESub12Bit48_Bit55.ReadOnly = true;
            // 
            // textBox585ESub12Bit32_Bit39
            // 
            resources.ApplyResources(this.textBox585ESub12Bit32_Bit39, "textBox585ESub12Bit32_Bit39");
            this.textBox585ESub12Bit32_Bit39.Name = "textBox585ESub12Bit32_Bit39";
            this.textBox585ESub12Bit32_Bit39.ReadOnly = true;
            // 
            // textBox585ESub12Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585ESub12Bit16_Bit23, "textBox585ESub12Bit16_Bit23");
            this.textBox585ESub12Bit16_Bit23.Name = "textBox585ESub12Bit16_Bit23";
            this.textBox585ESub12Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585ESub12Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585ESub12Bit0_Bit7, "textBox585ESub12Bit0_Bit7");
            this.textBox585ESub12Bit0_Bit7.Name = "textBox585ESub12Bit0_Bit7";
            this.textBox585ESub12Bit0_Bit7.ReadOnly = true;
            // 
            // pbIcon0x585ESub12
            // 
            this.pbIcon0x585ESub12.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585ESub12, "pbIcon0x585ESub12");
            this.pbIcon0x585ESub12.Name = "pbIcon0x585ESub12";
            this.pbIcon0x585ESub12.TabStop = false;
            this.pbIcon0x585ESub12.MouseEnter += new System.EventHandler(this.pbIcon585ESub12_MouseEnter);
            // 
            // labelPort2_3
            // 
            resources.ApplyResources(this.labelPort2_3, "labelPort2_3");
            this.labelPort2_3.Name = "labelPort2_3";
            // 
            // labelPort2_2
            // 
            resources.ApplyResources(this.labelPort2_2, "labelPort2_2");
            this.labelPort2_2.Name = "labelPort2_2";
            // 
            // labelPort2_1
            // 
            resources.ApplyResources(this.labelPort2_1, "labelPort2_1");
            this.labelPort2_1.Name = "labelPort2_1";
            // 
            // labelPort2_0
            // 
            resources.ApplyResources(this.labelPort2_0, "labelPort2_0");
            this.labelPort2_0.Name = "labelPort2_0";
            // 
            // parameterControl0x585ESub18
            // 
            this.parameterControl0x585ESub18.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub18, "parameterControl0x585ESub18");
            this.parameterControl0x585ESub18.Name = "parameterControl0x585ESub18";
            this.parameterControl0x585ESub18.ParameterId = "I585E:18";
            this.parameterControl0x585ESub18.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub17
            // 
            this.parameterControl0x585ESub17.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub17, "parameterControl0x585ESub17");
            this.parameterControl0x585ESub17.Name = "parameterControl0x585ESub17";
            this.parameterControl0x585ESub17.ParameterId = "I585E:17";
            this.parameterControl0x585ESub17.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub15
            // 
            this.parameterControl0x585ESub15.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub15, "parameterControl0x585ESub15");
            this.parameterControl0x585ESub15.Name = "parameterControl0x585ESub15";
            this.parameterControl0x585ESub15.ParameterId = "I585E:15";
            this.parameterControl0x585ESub15.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub14
            // 
            this.parameterControl0x585ESub14.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub14, "parameterControl0x585ESub14");
            this.parameterControl0x585ESub14.Name = "parameterControl0x585ESub14";
            this.parameterControl0x585ESub14.ParameterId = "I585E:14";
            this.parameterControl0x585ESub14.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub11
            // 
            this.parameterControl0x585ESub11.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585ESub11, "parameterControl0x585ESub11");
            this.parameterControl0x585ESub11.Name = "parameterControl0x585ESub11";
            this.parameterControl0x585ESub11.ParameterId = "I585E:11";
            this.parameterControl0x585ESub11.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub10
            // 
            this.parameterControl0x585ESub10.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585ESub10, "parameterControl0x585ESub10");
            this.parameterControl0x585ESub10.Name = "parameterControl0x585ESub10";
            this.parameterControl0x585ESub10.ParameterId = "I585E:10";
            this.parameterControl0x585ESub10.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub8
            // 
            this.parameterControl0x585ESub8.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub8, "parameterControl0x585ESub8");
            this.parameterControl0x585ESub8.Name = "parameterControl0x585ESub8";
            this.parameterControl0x585ESub8.ParameterId = "I585E:08";
            this.parameterControl0x585ESub8.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub7
            // 
            this.parameterControl0x585ESub7.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub7, "parameterControl0x585ESub7");
            this.parameterControl0x585ESub7.Name = "parameterControl0x585ESub7";
            this.parameterControl0x585ESub7.ParameterId = "I585E:07";
            this.parameterControl0x585ESub7.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub6
            // 
            this.parameterControl0x585ESub6.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub6, "parameterControl0x585ESub6");
            this.parameterControl0x585ESub6.Name = "parameterControl0x585ESub6";
            this.parameterControl0x585ESub6.ParameterId = "I585E:06";
            this.parameterControl0x585ESub6.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub5
            // 
            this.parameterControl0x585ESub5.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub5, "parameterControl0x585ESub5");
            this.parameterControl0x585ESub5.Name = "parameterControl0x585ESub5";
            this.parameterControl0x585ESub5.ParameterId = "I585E:05";
            this.parameterControl0x585ESub5.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub4
            // 
            this.parameterControl0x585ESub4.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub4, "parameterControl0x585ESub4");
            this.parameterControl0x585ESub4.Name = "parameterControl0x585ESub4";
            this.parameterControl0x585ESub4.ParameterId = "I585E:04";
            this.parameterControl0x585ESub4.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub3
            // 
            this.parameterControl0x585ESub3.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub3, "parameterControl0x585ESub3");
            this.parameterControl0x585ESub3.Name = "parameterControl0x585ESub3";
            this.parameterControl0x585ESub3.ParameterId = "I585E:03";
            this.parameterControl0x585ESub3.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub2
            // 
            this.parameterControl0x585ESub2.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub2, "parameterControl0x585ESub2");
            this.parameterControl0x585ESub2.Name = "parameterControl0x585ESub2";
            this.parameterControl0x585ESub2.ParameterId = "I585E:02";
            this.parameterControl0x585ESub2.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // panelSlave2
            // 
            this.panelSlave2.Controls.Add(this.pbIcon0x585DSub16);
            this.panelSlave2.Controls.Add(this.pbIcon0x585DSub13);
            this.panelSlave2.Controls.Add(this.textBox585DSub16Bit24_Bit31);
            this.panelSlave2.Controls.Add(this.textBox585DSub16Bit16_Bit23);
            this.panelSlave2.Controls.Add(this.textBox585DSub16Bit8_Bit15);
            this.panelSlave2.Controls.Add(this.textBox585DSub13Bit24_Bit31);
            this.panelSlave2.Controls.Add(this.textBox585DSub13Bit16_Bit23);
            this.panelSlave2.Controls.Add(this.textBox585DSub13Bit8_Bit15);
            this.panelSlave2.Controls.Add(this.textBox585DSub16Bit0_Bit7);
            this.panelSlave2.Controls.Add(this.textBox585DSub13Bit0_Bit7);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit56_Bit63);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit40_Bit47);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit24_Bit31);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit8_Bit15);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit48_Bit55);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit32_Bit39);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit16_Bit23);
            this.panelSlave2.Controls.Add(this.textBox585DSub12Bit0_Bit7);
            this.panelSlave2.Controls.Add(this.pbIcon0x585DSub12);
            this.panelSlave2.Controls.Add(this.labelPort1_3);
            this.panelSlave2.Controls.Add(this.labelPort1_2);
            this.panelSlave2.Controls.Add(this.labelPort1_1);
            this.panelSlave2.Controls.Add(this.labelPort1_0);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub18);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub17);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub15);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub14);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub11);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub10);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub8);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub7);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub6);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub5);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub4);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub3);
            this.panelSlave2.Controls.Add(this.parameterControl0x585DSub2);
            resources.ApplyResources(this.panelSlave2, "panelSlave2");
            this.panelSlave2.Name = "panelSlave2";
            // 
            // pbIcon0x585DSub16
            // 
            this.pbIcon0x585DSub16.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585DSub16, "pbIcon0x585DSub16");
            this.pbIcon0x585DSub16.Name = "pbIcon0x585DSub16";
            this.pbIcon0x585DSub16.TabStop = false;
            this.pbIcon0x585DSub16.MouseEnter += new System.EventHandler(this.pbIcon585DSub16_MouseEnter);
            // 
            // pbIcon0x585DSub13
            // 
            this.pbIcon0x585DSub13.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585DSub13, "pbIcon0x585DSub13");
            this.pbIcon0x585DSub13.Name = "pbIcon0x585DSub13";
            this.pbIcon0x585DSub13.TabStop = false;
            this.pbIcon0x585DSub13.MouseEnter += new System.EventHandler(this.pbIcon585DSub13_MouseEnter);
            // 
            // textBox585DSub16Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585DSub16Bit24_Bit31, "textBox585DSub16Bit24_Bit31");
            this.textBox585DSub16Bit24_Bit31.Name = "textBox585DSub16Bit24_Bit31";
            this.textBox585DSub16Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585DSub16Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585DSub16Bit16_Bit23, "textBox585DSub16Bit16_Bit23");
            this.textBox585DSub16Bit16_Bit23.Name = "textBox585DSub16Bit16_Bit23";
            this.textBox585DSub16Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585DSub16Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585DSub16Bit8_Bit15, "textBox585DSub16Bit8_Bit15");
            this.textBox585DSub16Bit8_Bit15.Name = "textBox585DSub16Bit8_Bit15";
            this.textBox585DSub16Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585DSub13Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585DSub13Bit24_Bit31, "textBox585DSub13Bit24_Bit31");
            this.textBox585DSub13Bit24_Bit31.Name = "textBox585DSub13Bit24_Bit31";
            this.textBox585DSub13Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585DSub13Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585DSub13Bit16_Bit23, "textBox585DSub13Bit16_Bit23");
            this.textBox585DSub13Bit16_Bit23.Name = "textBox585DSub13Bit16_Bit23";
            this.textBox585DSub13Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585DSub13Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585DSub13Bit8_Bit15, "textBox585DSub13Bit8_Bit15");
            this.textBox585DSub13Bit8_Bit15.Name = "textBox585DSub13Bit8_Bit15";
            this.textBox585DSub13Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585DSub16Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585DSub16Bit0_Bit7, "textBox585DSub16Bit0_Bit7");
            this.textBox585DSub16Bit0_Bit7.Name = "textBox585DSub16Bit0_Bit7";
            this.textBox585DSub16Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585DSub13Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585DSub13Bit0_Bit7, "textBox585DSub13Bit0_Bit7");
            this.textBox585DSub13Bit0_Bit7.Name = "textBox585DSub13Bit0_Bit7";
            this.textBox585DSub13Bit0_Bit7.ReadOnly = true;
            // 
            // textBox585DSub12Bit56_Bit63
            // 
            resources.ApplyResources(this.textBox585DSub12Bit56_Bit63, "textBox585DSub12Bit56_Bit63");
            this.textBox585DSub12Bit56_Bit63.Name = "textBox585DSub12Bit56_Bit63";
            this.textBox585DSub12Bit56_Bit63.ReadOnly = true;
            // 
            // textBox585DSub12Bit40_Bit47
            // 
            resources.ApplyResources(this.textBox585DSub12Bit40_Bit47, "textBox585DSub12Bit40_Bit47");
            this.textBox585DSub12Bit40_Bit47.Name = "textBox585DSub12Bit40_Bit47";
            this.textBox585DSub12Bit40_Bit47.ReadOnly = true;
            // 
            // textBox585DSub12Bit24_Bit31
            // 
            resources.ApplyResources(this.textBox585DSub12Bit24_Bit31, "textBox585DSub12Bit24_Bit31");
            this.textBox585DSub12Bit24_Bit31.Name = "textBox585DSub12Bit24_Bit31";
            this.textBox585DSub12Bit24_Bit31.ReadOnly = true;
            // 
            // textBox585DSub12Bit8_Bit15
            // 
            resources.ApplyResources(this.textBox585DSub12Bit8_Bit15, "textBox585DSub12Bit8_Bit15");
            this.textBox585DSub12Bit8_Bit15.Name = "textBox585DSub12Bit8_Bit15";
            this.textBox585DSub12Bit8_Bit15.ReadOnly = true;
            // 
            // textBox585DSub12Bit48_Bit55
            // 
            resources.ApplyResources(this.textBox585DSub12Bit48_Bit55, "textBox585DSub12Bit48_Bit55");
            this.textBox585DSub12Bit48_Bit55.Name = "textBox585DSub12Bit48_Bit55";
            this.textBox585DSub12Bit48_Bit55.ReadOnly = true;
            // 
            // textBox585DSub12Bit32_Bit39
            // 
            resources.ApplyResources(this.textBox585DSub12Bit32_Bit39, "textBox585DSub12Bit32_Bit39");
            this.textBox585DSub12Bit32_Bit39.Name = "textBox585DSub12Bit32_Bit39";
            this.textBox585DSub12Bit32_Bit39.ReadOnly = true;
            // 
            // textBox585DSub12Bit16_Bit23
            // 
            resources.ApplyResources(this.textBox585DSub12Bit16_Bit23, "textBox585DSub12Bit16_Bit23");
            this.textBox585DSub12Bit16_Bit23.Name = "textBox585DSub12Bit16_Bit23";
            this.textBox585DSub12Bit16_Bit23.ReadOnly = true;
            // 
            // textBox585DSub12Bit0_Bit7
            // 
            resources.ApplyResources(this.textBox585DSub12Bit0_Bit7, "textBox585DSub12Bit0_Bit7");
            this.textBox585DSub12Bit0_Bit7.Name = "textBox585DSub12Bit0_Bit7";
            this.textBox585DSub12Bit0_Bit7.ReadOnly = true;
            // 
            // pbIcon0x585DSub12
            // 
            this.pbIcon0x585DSub12.Image = global::ParameterDialogs.Devicec500.Properties.Resources.control_Index;
            resources.ApplyResources(this.pbIcon0x585DSub12, "pbIcon0x585DSub12");
            this.pbIcon0x585DSub12.Name = "pbIcon0x585DSub12";
            this.pbIcon0x585DSub12.TabStop = false;
            this.pbIcon0x585DSub12.MouseEnter += new System.EventHandler(this.pbIcon585DSub12_MouseEnter);
            // 
            // labelPort1_3
            // 
            resources.ApplyResources(this.labelPort1_3, "labelPort1_3");
            this.labelPort1_3.Name = "labelPort1_3";
            // 
            // labelPort1_2
            // 
            resources.ApplyResources(this.labelPort1_2, "labelPort1_2");
            this.labelPort1_2.Name = "labelPort1_2";
            // 
            // labelPort1_1
            // 
            resources.ApplyResources(this.labelPort1_1, "labelPort1_1");
            this.labelPort1_1.Name = "labelPort1_1";
            // 
            // labelPort1_0
            // 
            resources.ApplyResources(this.labelPort1_0, "labelPort1_0");
            this.labelPort1_0.Name = "labelPort1_0";
            // 
            // parameterControl0x585DSub18
            // 
            this.parameterControl0x585DSub18.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub18, "parameterControl0x585DSub18");
            this.parameterControl0x585DSub18.Name = "parameterControl0x585DSub18";
            this.parameterControl0x585DSub18.ParameterId = "I585D:18";
            this.parameterControl0x585DSub18.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub17
            // 
            this.parameterControl0x585DSub17.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub17, "parameterControl0x585DSub17");
            this.parameterControl0x585DSub17.Name = "parameterControl0x585DSub17";
            this.parameterControl0x585DSub17.ParameterId = "I585D:17";
            this.parameterControl0x585DSub17.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub15
            // 
            this.parameterControl0x585DSub15.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub15, "parameterControl0x585DSub15");
            this.parameterControl0x585DSub15.Name = "parameterControl0x585DSub15";
            this.parameterControl0x585DSub15.ParameterId = "I585D:15";
            this.parameterControl0x585DSub15.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub14
            // 
            this.parameterControl0x585DSub14.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub14, "parameterControl0x585DSub14");
            this.parameterControl0x585DSub14.Name = "parameterControl0x585DSub14";
            this.parameterControl0x585DSub14.ParameterId = "I585D:14";
            this.parameterControl0x585DSub14.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub11
            // 
            this.parameterControl0x585DSub11.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585DSub11, "parameterControl0x585DSub11");
            this.parameterControl0x585DSub11.Name = "parameterControl0x585DSub11";
            this.parameterControl0x585DSub11.ParameterId = "I585D:11";
            this.parameterControl0x585DSub11.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub10
            // 
            this.parameterControl0x585DSub10.LanrovelLayout = ParameterControlLayout.ModuleDiagBitPattern;
            resources.ApplyResources(this.parameterControl0x585DSub10, "parameterControl0x585DSub10");
            this.parameterControl0x585DSub10.Name = "parameterControl0x585DSub10";
            this.parameterControl0x585DSub10.ParameterId = "I585D:10";
            this.parameterControl0x585DSub10.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub8
            // 
            this.parameterControl0x585DSub8.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub8, "parameterControl0x585DSub8");
            this.parameterControl0x585DSub8.Name = "parameterControl0x585DSub8";
            this.parameterControl0x585DSub8.ParameterId = "I585D:08";
            this.parameterControl0x585DSub8.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub7
            // 
            this.parameterControl0x585DSub7.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub7, "parameterControl0x585DSub7");
            this.parameterControl0x585DSub7.Name = "parameterControl0x585DSub7";
            this.parameterControl0x585DSub7.ParameterId = "I585D:07";
            this.parameterControl0x585DSub7.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub6
            // 
            this.parameterControl0x585DSub6.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub6, "parameterControl0x585DSub6");
            this.parameterControl0x585DSub6.Name = "parameterControl0x585DSub6";
            this.parameterControl0x585DSub6.ParameterId = "I585D:06";
            this.parameterControl0x585DSub6.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub5
            // 
            this.parameterControl0x585DSub5.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub5, "parameterControl0x585DSub5");
            this.parameterControl0x585DSub5.Name = "parameterControl0x585DSub5";
            this.parameterControl0x585DSub5.ParameterId = "I585D:05";
            this.parameterControl0x585DSub5.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub4
            // 
            this.parameterControl0x585DSub4.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub4, "parameterControl0x585DSub4");
            this.parameterControl0x585DSub4.Name = "parameterControl0x585DSub4";
            this.parameterControl0x585DSub4.ParameterId = "I585D:04";
            this.parameterControl0x585DSub4.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub3
            // 
            this.parameterControl0x585DSub3.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub3, "parameterControl0x585DSub3");
            this.parameterControl0x585DSub3.Name = "parameterControl0x585DSub3";
            this.parameterControl0x585DSub3.ParameterId = "I585D:03";
            this.parameterControl0x585DSub3.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub2
            // 
            this.parameterControl0x585DSub2.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub2, "parameterControl0x585DSub2");
            this.parameterControl0x585DSub2.Name = "parameterControl0x585DSub2";
            this.parameterControl0x585DSub2.ParameterId = "I585D:02";
            this.parameterControl0x585DSub2.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.labelLostLink);
            this.panel2.Controls.Add(this.labelInvalidFrame);
            this.panel2.Controls.Add(this.labelForwardedRXError);
            this.panel2.Controls.Add(this.labelRXError);
            this.panel2.Controls.Add(this.labelErrorCounter);
            this.panel2.Controls.Add(this.label585xSub18);
            this.panel2.Controls.Add(this.label585xSub17);
            this.panel2.Controls.Add(this.label585xSub15);
            this.panel2.Controls.Add(this.label585xSub14);
            this.panel2.Controls.Add(this.label585xSub11);
            this.panel2.Controls.Add(this.label585xSub10);
            this.panel2.Controls.Add(this.label585xSub8);
            this.panel2.Controls.Add(this.label585xSub7);
            this.panel2.Controls.Add(this.label585xSub6);
            this.panel2.Controls.Add(this.label585xSub5);
            this.panel2.Controls.Add(this.label585xSub4);
            this.panel2.Controls.Add(this.label585xSub3);
            this.panel2.Controls.Add(this.label585xSub2);
            this.panel2.Controls.Add(this.label585xSub1);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            // 
            // labelLostLink
            // 
            this.labelLostLink.AutoEllipsis = true;
            resources.ApplyResources(this.labelLostLink, "labelLostLink");
            this.labelLostLink.Name = "labelLostLink";
            this.labelLostLink.UseMnemonic = false;
            // 
            // labelInvalidFrame
            // 
            this.labelInvalidFrame.AutoEllipsis = true;
            resources.ApplyResources(this.labelInvalidFrame, "labelInvalidFrame");
            this.labelInvalidFrame.Name = "labelInvalidFrame";
            this.labelInvalidFrame.UseMnemonic = false;
            // 
            // labelForwardedRXError
            // 
            this.labelForwardedRXError.AutoEllipsis = true;
            resources.ApplyResources(this.labelForwardedRXError, "labelForwardedRXError");
            this.labelForwardedRXError.Name = "labelForwardedRXError";
            this.labelForwardedRXError.UseMnemonic = false;
            // 
            // labelRXError
            // 
            this.labelRXError.AutoEllipsis = true;
            resources.ApplyResources(this.labelRXError, "labelRXError");
            this.labelRXError.Name = "labelRXError";
            this.labelRXError.UseMnemonic = false;
            // 
            // labelErrorCounter
            // 
            this.labelErrorCounter.AutoEllipsis = true;
            resources.ApplyResources(this.labelErrorCounter, "labelErrorCounter");
            this.labelErrorCounter.Name = "labelErrorCounter";
            this.labelErrorCounter.UseMnemonic = false;
            // 
            // label585xSub18
            // 
            this.label585xSub18.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub18, "label585xSub18");
            this.label585xSub18.Name = "label585xSub18";
            this.label585xSub18.UseMnemonic = false;
            // 
            // label585xSub17
            // 
            this.label585xSub17.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub17, "label585xSub17");
            this.label585xSub17.Name = "label585xSub17";
            this.label585xSub17.UseMnemonic = false;
            // 
            // label585xSub15
            // 
            this.label585xSub15.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub15, "label585xSub15");
            this.label585xSub15.Name = "label585xSub15";
            this.label585xSub15.UseMnemonic = false;
            // 
            // label585xSub14
            // 
            this.label585xSub14.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub14, "label585xSub14");
            this.label585xSub14.Name = "label585xSub14";
            this.label585xSub14.UseMnemonic = false;
            // 
            // label585xSub11
            // 
            this.label585xSub11.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub11, "label585xSub11");
            this.label585xSub11.Name = "label585xSub11";
            this.label585xSub11.UseMnemonic = false;
            // 
            // label585xSub10
            // 
            this.label585xSub10.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub10, "label585xSub10");
            this.label585xSub10.Name = "label585xSub10";
            this.label585xSub10.UseMnemonic = false;
            // 
            // label585xSub8
            // 
            this.label585xSub8.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub8, "label585xSub8");
            this.label585xSub8.Name = "label585xSub8";
            this.label585xSub8.UseMnemonic = false;
            // 
            // label585xSub7
            // 
            this.label585xSub7.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub7, "label585xSub7");
            this.label585xSub7.Name = "label585xSub7";
            this.label585xSub7.UseMnemonic = false;
            // 
            // label585xSub6
            // 
            this.label585xSub6.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub6, "label585xSub6");
            this.label585xSub6.Name = "label585xSub6";
            this.label585xSub6.UseMnemonic = false;
            // 
            // label585xSub5
            // 
            this.label585xSub5.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub5, "label585xSub5");
            this.label585xSub5.Name = "label585xSub5";
            this.label585xSub5.UseMnemonic = false;
            // 
            // label585xSub4
            // 
            this.label585xSub4.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub4, "label585xSub4");
            this.label585xSub4.Name = "label585xSub4";
            this.label585xSub4.UseMnemonic = false;
            // 
            // label585xSub3
            // 
            this.label585xSub3.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub3, "label585xSub3");
            this.label585xSub3.Name = "label585xSub3";
            this.label585xSub3.UseMnemonic = false;
            // 
            // label585xSub2
            // 
            this.label585xSub2.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub2, "label585xSub2");
            this.label585xSub2.Name = "label585xSub2";
            this.label585xSub2.UseMnemonic = false;
            // 
            // label585xSub1
            // 
            this.label585xSub1.AutoEllipsis = true;
            resources.ApplyResources(this.label585xSub1, "label585xSub1");
            this.label585xSub1.Name = "label585xSub1";
            this.label585xSub1.UseMnemonic = false;
            // 
            // parameterControl0x585FSub1
            // 
            this.parameterControl0x585FSub1.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585FSub1, "parameterControl0x585FSub1");
            this.parameterControl0x585FSub1.Name = "parameterControl0x585FSub1";
            this.parameterControl0x585FSub1.ParameterId = "I585F:01";
            this.parameterControl0x585FSub1.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585DSub1
            // 
            this.parameterControl0x585DSub1.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585DSub1, "parameterControl0x585DSub1");
            this.parameterControl0x585DSub1.Name = "parameterControl0x585DSub1";
            this.parameterControl0x585DSub1.ParameterId = "I585D:01";
            this.parameterControl0x585DSub1.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585ESub1
            // 
            this.parameterControl0x585ESub1.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585ESub1, "parameterControl0x585ESub1");
            this.parameterControl0x585ESub1.Name = "parameterControl0x585ESub1";
            this.parameterControl0x585ESub1.ParameterId = "I585E:01";
            this.parameterControl0x585ESub1.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // parameterControl0x585CSub1
            // 
            this.parameterControl0x585CSub1.LanrovelLayout = ParameterControlLayout.ModuleDiag;
            resources.ApplyResources(this.parameterControl0x585CSub1, "parameterControl0x585CSub1");
            this.parameterControl0x585CSub1.Name = "parameterControl0x585CSub1";
            this.parameterControl0x585CSub1.ParameterId = "I585C:01";
            this.parameterControl0x585CSub1.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.parameterControlx5851Sub14);
            this.panel1.Controls.Add(this.buttonLogbook);
            this.panel1.Controls.Add(this.deviceVisualizationControl);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.pictureBoxRj45);
            this.panel1.Controls.Add(this.panelButtons);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.parameterControlx5851Sub1);
            this.panel1.Controls.Add(this.parameterControlx5851Sub13);
            this.panel1.Controls.Add(this.labelMasterCounter);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub8);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub9);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub10);
            this.panel1.Controls.Add(this.ledControlDCInSync);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub12);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub5);
            this.panel1.Controls.Add(this.labelDistributedClock);
            this.panel1.Controls.Add(this.ledControlLinkUp);
            this.panel1.Controls.Add(this.ledControlBusScanMatch);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub6);
            this.panel1.Controls.Add(this.parameterControlx5851Sub33);
            this.panel1.Controls.Add(this.parameterControlx5851Sub32);
            this.panel1.Controls.Add(this.labelSlaveCounter);
            this.panel1.Controls.Add(this.parameterControl0x5851Sub7);
            this.panel1.Controls.Add(this.parameterControlx5851Sub34);
            this.panel1.Controls.Add(this.parameterControlx5851Sub35);
            this.panel1.Controls.Add(this.labelBad);
            this.panel1.Controls.Add(this.labelGood);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.flowLayoutPanelCounter);
            this.panel1.Controls.Add(this.thermometerControlx5851Sub30);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonLogbook
            // 
            resources.ApplyResources(this.buttonLogbook, "buttonLogbook");
            this.buttonLogbook.Name = "buttonLogbook";
            this.buttonLogbook.UseVisualStyleBackColor = true;
            this.buttonLogbook.Click += new System.EventHandler(this.buttonLogbook_Click);
            // 
            // deviceVisualizationControl
            // 
            resources.ApplyResources(this.deviceVisualizationControl, "deviceVisualizationControl");
            this.deviceVisualizationControl.Name = "deviceVisualizationControl";
            // 
            // panelMain
            // 
            resources.ApplyResources(this.panelMain, "panelMain");
            this.panelMain.Controls.Add(this.expandablePanelSlaveDetailedDiagnosis);
            this.panelMain.Controls.Add(this.panel1);
            this.panelMain.Name = "panelMain";
            // 
            // parameterValueComponent0x585CSub12
            // 
            this.parameterValueComponent0x585CSub12.ParameterId = "I585C:12";
            this.parameterValueComponent0x585CSub12.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585CSub12.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585CSub12_ParameterResultNotified);
            // 
            // parameterValueComponent0x585CSub13
            // 
            this.parameterValueComponent0x585CSub13.ParameterId = "I585C:13";
            this.parameterValueComponent0x585CSub13.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585CSub13.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585CSub13_ParameterResultNotified);
            // 
            // parameterValueComponent0x585CSub16
            // 
            this.parameterValueComponent0x585CSub16.ParameterId = "I585C:16";
            this.parameterValueComponent0x585CSub16.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585CSub16.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585CSub16_ParameterResultNotified);
            // 
            // parameterValueComponent0x585DSub12
            // 
            this.parameterValueComponent0x585DSub12.ParameterId = "I585D:12";
            this.parameterValueComponent0x585DSub12.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585DSub12.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585DSub12_ParameterResultNotified);
            // 
            // parameterValueComponent0x585DSub13
            // 
            this.parameterValueComponent0x585DSub13.ParameterId = "I585D:13";
            this.parameterValueComponent0x585DSub13.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585DSub13.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585DSub13_ParameterResultNotified);
            // 
            // parameterValueComponent0x585DSub16
            // 
            this.parameterValueComponent0x585DSub16.ParameterId = "I585D:16";
            this.parameterValueComponent0x585DSub16.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585DSub16.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585DSub16_ParameterResultNotified);
            // 
            // parameterValueComponent0x585ESub12
            // 
            this.parameterValueComponent0x585ESub12.ParameterId = "I585E:12";
            this.parameterValueComponent0x585ESub12.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585ESub12.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585ESub12_ParameterResultNotified);
            // 
            // parameterValueComponent0x585ESub13
            // 
            this.parameterValueComponent0x585ESub13.ParameterId = "I585E:13";
            this.parameterValueComponent0x585ESub13.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585ESub13.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585ESub13_ParameterResultNotified);
            // 
            // parameterValueComponent0x585ESub16
            // 
            this.parameterValueComponent0x585ESub16.ParameterId = "I585E:16";
            this.parameterValueComponent0x585ESub16.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585ESub16.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585ESub16_ParameterResultNotified);
            // 
            // parameterValueComponent0x585FSub12
            // 
            this.parameterValueComponent0x585FSub12.ParameterId = "I585F:12";
            this.parameterValueComponent0x585FSub12.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585FSub12.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585FSub12_ParameterResultNotified);
            // 
            // parameterValueComponent0x585FSub13
            // 
            this.parameterValueComponent0x585FSub13.ParameterId = "I585F:13";
            this.parameterValueComponent0x585FSub13.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585FSub13.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585FSub13_ParameterResultNotified);
            // 
            // parameterValueComponent0x585FSub16
            // 
            this.parameterValueComponent0x585FSub16.ParameterId = "I585F:16";
            this.parameterValueComponent0x585FSub16.ParameterMonitor = this.parameterMonitorComponentDetailedDiagnosis;
            this.parameterValueComponent0x585FSub16.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x585FSub16_ParameterResultNotified);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelMain);
            this.Name = "EtherCatMasterControl";
            this.Controls.SetChildIndex(this.panelMain, 0);
            this.panelButtons.ResumeLayout(false);
            this.panelbuttonRestart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRj45)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.flowLayoutPanelCounter.ResumeLayout(false);
            this.panelbuttonClearMasterCounters.ResumeLayout(false);
            this.panelbuttonClearSlaveCounters.ResumeLayout(false);
            this.panelbuttonClearAllCounters.ResumeLayout(false);
            this.panelInProgressLed.ResumeLayout(false);
            this.panelInProgressLed.PerformLayout();
            this.panelCanceledLed.ResumeLayout(false);
            this.panelCanceledLed.PerformLayout();
            this.panelErrorLed.ResumeLayout(false);
            this.panelErrorLed.PerformLayout();
            this.expandablePanelSlaveDetailedDiagnosis.ResumeLayout(false);
            this.panelPrevNextButtons.ResumeLayout(false);
            this.panelSlave1.ResumeLayout(false);
            this.panelSlave1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585CSub16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585CSub13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585CSub12)).EndInit();
            this.panelSlave4.ResumeLayout(false);
            this.panelSlave4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585FSub16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585FSub13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585FSub12)).EndInit();
            this.panelSlave3.ResumeLayout(false);
            this.panelSlave3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585ESub16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585ESub13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585ESub12)).EndInit();
            this.panelSlave2.ResumeLayout(false);
            this.panelSlave2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585DSub16)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585DSub13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbIcon0x585DSub12)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
