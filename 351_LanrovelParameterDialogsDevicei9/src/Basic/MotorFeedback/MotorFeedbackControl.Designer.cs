namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    using Lanrovel.Gui.ParameterToolbox;

    partial class MotorFeedbackControl
    {
        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotorFeedbackControl));
            this.expandablePanelPolePositionMonitoring = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.label34 = new System.Windows.Forms.Label();
            this.ledControl3 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl11 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelPolePositionIdentification = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel360Electrical = new System.Windows.Forms.Panel();
            this.parameterControl0x2C61Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C61Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C61Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C61Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C61Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C61Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label360 = new System.Windows.Forms.Label();
            this.labelMinMovement = new System.Windows.Forms.Label();
            this.labelWithoutMovement = new System.Windows.Forms.Label();
            this.buttonIdentifyPolePosition = new System.Windows.Forms.Button();
            this.parameterControl0x2C03Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C03Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelWithMinMovement = new System.Windows.Forms.Panel();
            this.parameterControl0x2C62Sub6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C62Sub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C62Sub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C62Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C62Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C62Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelRadioButtons = new System.Windows.Forms.Panel();
            this.radioButtonWithoutMovement = new System.Windows.Forms.RadioButton();
            this.radioButtonWithMinMovement = new System.Windows.Forms.RadioButton();
            this.radioButton360Electrical = new System.Windows.Forms.RadioButton();
            this.expandablePanelCableCheck = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.ledControl2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.ledControl1 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.buttonExecuteCableCheck = new System.Windows.Forms.Button();
            this.parCtrl_2C64_1_CableCheck = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelOctX109HiperfaceDsl = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel0x2c48Sub16Eq0 = new System.Windows.Forms.Panel();
            this.parameterControl2C4BSub005 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label47 = new System.Windows.Forms.Label();
            this.labelMeasurementStep = new System.Windows.Forms.Label();
            this.calculationControleExpandablePanelOct = new Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback.EncoderMovementCalculationControlPanel();
            this.parameterControl0x2C42Sub0016 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4BSub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4BSub8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4BSub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label35 = new System.Windows.Forms.Label();
            this.pictureBoxI900X109 = new System.Windows.Forms.PictureBox();
            this.labelMessageInfo = new System.Windows.Forms.Label();
            this.pictureBoxMessageInfo = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2DE1Sub1ReadOnly = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.expandablePanelSlotAResolver = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2C46Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C43Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label1 = new System.Windows.Forms.Label();
            this.labelHeaderInfo = new System.Windows.Forms.Label();
            this.parameterControl0x2DDFSub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x606CSub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x6064Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C45Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBoxi950Feedback = new System.Windows.Forms.PictureBox();
            this.parameterValueComponent0x2C40Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C41Sub8 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.panelTop = new System.Windows.Forms.Panel();
            this.label46 = new System.Windows.Forms.Label();
            this.label39 = new System.Windows.Forms.Label();
            this.parameterControl10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelDigitalFrequencyHint = new System.Windows.Forms.Panel();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label10 = new System.Windows.Forms.Label();
            this.devicei900VisualizationControl = new Lanrovel.ParameterDialogs.Devicei900.Common.Devicei900VisualizationControl();
            this.labelBottomView = new System.Windows.Forms.Label();
            this.labelFrontView = new System.Windows.Forms.Label();
            this.parameterControl0x2DDFSub7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2DE1Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent0x2DDFSub5 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTipBtnSelectResolver = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipBtnSelectEncoder = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipBtnIdentifyPolePosition = new System.Windows.Forms.ToolTip(this.components);
            this.toolTipForDisabledButtons = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x6041Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.toolTipBtnExecuteCableCheck = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x2C61Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DDFSub7 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelSlotAHTL = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonSelectHtlEncoder = new System.Windows.Forms.Button();
            this.panelHTL3 = new System.Windows.Forms.Panel();
            this.label33 = new System.Windows.Forms.Label();
            this.pictureBox15 = new System.Windows.Forms.PictureBox();
            this.panelHTL2 = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.pictureBox14 = new System.Windows.Forms.PictureBox();
            this.panelHTL1 = new System.Windows.Forms.Panel();
            this.label38 = new System.Windows.Forms.Label();
            this.pictureBox24 = new System.Windows.Forms.PictureBox();
            this.warningHTLpanel1 = new System.Windows.Forms.Panel();
            this.pictureBox25 = new System.Windows.Forms.PictureBox();
            this.label37 = new System.Windows.Forms.Label();
            this.parameterControlHTL0x2630Sub003 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControlHTL0x2C42Sub10 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label36 = new System.Windows.Forms.Label();
            this.parameterControlHTL0x2C42Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterValueComponent0x2630Sub3 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C42Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.panelSelectButton = new System.Windows.Forms.Panel();
            this.buttonSelectEncoder = new System.Windows.Forms.Button();
            this.panelCommonParameters = new System.Windows.Forms.Panel();
            this.parameterControl0x2C42Sub16 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.labelResultingParameter = new System.Windows.Forms.Label();
            this.parameterControl0x2C40Sub0 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C42Sub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C40Sub0EqElse = new System.Windows.Forms.Panel();
            this.parameterControl0x2C42Sub1EqElse = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelParameter2C42Sub1AndCalculateButton = new System.Windows.Forms.Panel();
            this.parameterControl0x2C42Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.buttonCalculate = new System.Windows.Forms.Button();
            this.panelParameter2C42Sub1AndCalculateButtonP5 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C42Sub1P5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.buttonCalculateP5 = new System.Windows.Forms.Button();
            this.panelParameter2C46Sub0 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C46Sub0P1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C40Sub0Eq1 = new System.Windows.Forms.Panel();
            this.labelFrontViewP1 = new System.Windows.Forms.Label();
            this.labelP1 = new System.Windows.Forms.Label();
            this.labelShieldP1 = new System.Windows.Forms.Label();
            this.pictureBoxP1 = new System.Windows.Forms.PictureBox();
            this.panel0x2C40Sub0Eq2 = new System.Windows.Forms.Panel();
            this.calculationControlFormula2Panel0x2C40Sub0Eq2 = new Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback.EncoderMovementCalculationControlPanelPlus10();
            this.panel2C42Sub16EqRotaryOrNotExist = new System.Windows.Forms.Panel();
            this.parameterControl0x2C41Sub2P2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C41Sub3P2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel2C42Sub16VisibleElseP2 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C41Sub10P2Else = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C41Sub2P2Else = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C41Sub3P2Else = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.ShieldP2 = new System.Windows.Forms.Label();
            this.ledControl0x2C41Sub8P2 = new Lanrovel.Gui.ParameterToolbox.LedControl();
            this.parameterControl0x2C41Sub1P2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C41Sub7P2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C41Sub5P2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label8P2 = new System.Windows.Forms.Label();
            this.label9P2 = new System.Windows.Forms.Label();
            this.pictureBoxP2 = new System.Windows.Forms.PictureBox();
            this.panel0x2C40Sub0Eq3 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C42Sub1P3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.buttonCalculateP3 = new System.Windows.Forms.Button();
            this.label5P3 = new System.Windows.Forms.Label();
            this.label15P3 = new System.Windows.Forms.Label();
            this.label24P3 = new System.Windows.Forms.Label();
            this.pictureBoxP3 = new System.Windows.Forms.PictureBox();
            this.panel0x2C40Sub0Eq4 = new System.Windows.Forms.Panel();
            this.panel0x2C48Sub10Eq4 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C48Sub10Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label44 = new System.Windows.Forms.Label();
            this.buttonCalculateP4 = new System.Windows.Forms.Button();
            this.parameterControl0x2C46Sub0Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label42 = new System.Windows.Forms.Label();
            this.label0x2C48Sub10Eq4_a = new System.Windows.Forms.Label();
            this.label0x2C48Sub10Eq4_b = new System.Windows.Forms.Label();
            this.parameterControl0x2C42Sub1Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label41 = new System.Windows.Forms.Label();
            this.parameterControl0x2C48Sub9Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox16 = new System.Windows.Forms.PictureBox();
            this.label40 = new System.Windows.Forms.Label();
            this.parameterControl0x2C48Sub4Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C48Sub3Eq4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C40Sub0Eq5 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C46Sub0P5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelSSL5 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C40Sub20_panelSSL5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C42Sub16_panelSSL5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label9 = new System.Windows.Forms.Label();
            this.parameterControl0x2C40Sub0_panelSSl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C42Sub2_panelSSL5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControll0x2C4ASub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControll0x2C4ASub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label23 = new System.Windows.Forms.Label();
            this.panelInfoSsiEncoder = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.pictureBoxMessageWarning = new System.Windows.Forms.PictureBox();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.label22 = new System.Windows.Forms.Label();
            this.parameterControl0x2C4ASub13 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub12 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label20 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.parameterControl0x2C4ASub5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2C4ASub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C40Sub0Eq6 = new System.Windows.Forms.Panel();
            this.panelSSIEncoderP6 = new System.Windows.Forms.Panel();
            this.label4 = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.parameterControl0x2C4ASub23 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4ASub22 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label25 = new System.Windows.Forms.Label();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this.label26 = new System.Windows.Forms.Label();
            this.parameterControl1 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl3 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label27 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.label29 = new System.Windows.Forms.Label();
            this.label30 = new System.Windows.Forms.Label();
            this.label31 = new System.Windows.Forms.Label();
            this.label32 = new System.Windows.Forms.Label();
            this.parameterControl4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl5 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl6 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.pictureBox12 = new System.Windows.Forms.PictureBox();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.parameterControl7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl8 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panel0x2C40Sub0Eq7 = new System.Windows.Forms.Panel();
            this.calculationControlPanel0x2C40SubEq7 = new Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback.EncoderMovementCalculationControlPanel();
            this.panel_Eq7 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.parameterControl0x2C48Sub12Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C48Sub14Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.panelParameter2C42Sub1AndCalculateButtonP7 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C42Sub1_Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.buttonCalculateP7 = new System.Windows.Forms.Button();
            this.parameterControl0x2C48Sub10Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C48Sub9Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label45 = new System.Windows.Forms.Label();
            this.label43 = new System.Windows.Forms.Label();
            this.parameterControl0x2C46Sub0Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label48 = new System.Windows.Forms.Label();
            this.pictureBox17 = new System.Windows.Forms.PictureBox();
            this.label49 = new System.Windows.Forms.Label();
            this.parameterControl0x2C48Sub4Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C48Sub3Eq7 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.toolTipBtnCalculate = new System.Windows.Forms.ToolTip(this.components);
            this.parameterValueComponent0x2C4CSub7 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x608FSub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DE1Sub1 = new Lanrovel.Gui.ParameterToolbox.ParameterValueComponent(this.components);
            this.expandablePanelOctX109EnDat3 = new Lanrovel.Gui.ParameterToolbox.ExpandablePanel();
            this.parameterControl0x2C4CSub4 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C4CSub2 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2C42Sub016 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.parameterControl0x2DE1Sub1Read = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.encoderMovementCalculationControlPanelEnDat = new Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback.EncoderMovementCalculationControlPanel();
            this.panel2ofEnDat3 = new System.Windows.Forms.Panel();
            this.parameterControl0x2C4CSub9 = new Lanrovel.Gui.ParameterToolbox.ParameterControl();
            this.label52 = new System.Windows.Forms.Label();
            this.label56 = new System.Windows.Forms.Label();
            this.pictureBox19 = new System.Windows.Forms.PictureBox();
            this.label15 = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.label24 = new System.Windows.Forms.Label();
            this.pictureBox18 = new System.Windows.Forms.PictureBox();
            this.expandablePanelPolePositionMonitoring.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            this.expandablePanelPolePositionIdentification.SuspendLayout();
            this.panel360Electrical.SuspendLayout();
            this.panelWithMinMovement.SuspendLayout();
            this.panelRadioButtons.SuspendLayout();
            this.expandablePanelCableCheck.SuspendLayout();
            this.expandablePanelOctX109HiperfaceDsl.SuspendLayout();
            this.panel0x2c48Sub16Eq0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxI900X109)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessageInfo)).BeginInit();
            this.expandablePanelSlotAResolver.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxi950Feedback)).BeginInit();
            this.panelTop.SuspendLayout();
            this.panelDigitalFrequencyHint.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.expandablePanelSlotAHTL.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panelHTL3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).BeginInit();
            this.panelHTL2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).BeginInit();
            this.panelHTL1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox24)).BeginInit();
            this.warningHTLpanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox25)).BeginInit();
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.SuspendLayout();
            this.panelSelectButton.SuspendLayout();
            this.panelCommonParameters.SuspendLayout();
            this.panel0x2C40Sub0EqElse.SuspendLayout();
            this.panelParameter2C42Sub1AndCalculateButton.SuspendLayout();
            this.panelParameter2C42Sub1AndCalculateButtonP5.SuspendLayout();
            this.panelParameter2C46Sub0.SuspendLayout();
            this.panel0x2C40Sub0Eq1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxP1)).BeginInit();
            this.panel0x2C40Sub0Eq2.SuspendLayout();
            this.panel2C42Sub16EqRotaryOrNotExist.SuspendLayout();
            this.panel2C42Sub16VisibleElseP2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxP2)).BeginInit();
            this.panel0x2C40Sub0Eq3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxP3)).BeginInit();
            this.panel0x2C40Sub0Eq4.SuspendLayout();
            this.panel0x2C48Sub10Eq4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).BeginInit();
            this.panel0x2C40Sub0Eq5.SuspendLayout();
            this.panelSSL5.SuspendLayout();
            this.panelInfoSsiEncoder.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessageWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            this.panel0x2C40Sub0Eq6.SuspendLayout();
            this.panelSSIEncoderP6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            this.panel0x2C40Sub0Eq7.SuspendLayout();
            this.panel_Eq7.SuspendLayout();
            this.panelParameter2C42Sub1AndCalculateButtonP7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).BeginInit();
            this.expandablePanelOctX109EnDat3.SuspendLayout();
            this.panel2ofEnDat3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox19)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).BeginInit();
            this.SuspendLayout();
            // 
            // expandablePanelPolePositionMonitoring
            // 
            this.expandablePanelPolePositionMonitoring.Controls.Add(this.pictureBox13);
            this.expandablePanelPolePositionMonitoring.Controls.Add(this.label34);
            this.expandablePanelPolePositionMonitoring.Controls.Add(this.ledControl3);
            this.expandablePanelPolePositionMonitoring.Controls.Add(this.parameterControl11);
            resources.ApplyResources(this.expandablePanelPolePositionMonitoring, "expandablePanelPolePositionMonitoring");
            this.expandablePanelPolePositionMonitoring.ExpandedHeight = 175;
            this.expandablePanelPolePositionMonitoring.Name = "expandablePanelPolePositionMonitoring";
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = (System.Drawing.Image) Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox13, "pictureBox13");
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.TabStop = false;
            // 
            // label34
            // 
            resources.ApplyResources(this.label34, "label34");
            this.label34.Name = "label34";
            // 
            // ledControl3
            // 
            this.ledControl3.BitExpression = "(value & 0x0001) == 0x0001";
            resources.ApplyResources(this.ledControl3, "ledControl3");
            this.ledControl3.Name = "ledControl3";
            this.ledControl3.ParameterId = "I2C65:3";
            this.ledControl3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl11
            // 
            this.parameterControl11.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl11, "parameterControl11");
            this.parameterControl11.Name = "parameterControl11";
            this.parameterControl11.ParameterId = "I2C65:1";
            this.parameterControl11.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelPolePositionIdentification
            // 
            this.expandablePanelPolePositionIdentification.Controls.Add(this.panel360Electrical);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.label13);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.label11);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.label360);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.labelMinMovement);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.labelWithoutMovement);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.buttonIdentifyPolePosition);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.parameterControl0x2C03Sub4);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.parameterControl0x2C03Sub2);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.panelWithMinMovement);
            this.expandablePanelPolePositionIdentification.Controls.Add(this.panelRadioButtons);
            resources.ApplyResources(this.expandablePanelPolePositionIdentification, "expandablePanelPolePositionIdentification");
            this.expandablePanelPolePositionIdentification.ExpandedHeight = 520;
            this.expandablePanelPolePositionIdentification.Name = "expandablePanelPolePositionIdentification";
            this.expandablePanelPolePositionIdentification.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // panel360Electrical
            // 
            this.panel360Electrical.Controls.Add(this.parameterControl0x2C61Sub6);
            this.panel360Electrical.Controls.Add(this.parameterControl0x2C61Sub5);
            this.panel360Electrical.Controls.Add(this.parameterControl0x2C61Sub4);
            this.panel360Electrical.Controls.Add(this.parameterControl0x2C61Sub3);
            this.panel360Electrical.Controls.Add(this.parameterControl0x2C61Sub2);
            this.panel360Electrical.Controls.Add(this.parameterControl0x2C61Sub1);
            resources.ApplyResources(this.panel360Electrical, "panel360Electrical");
            this.panel360Electrical.Name = "panel360Electrical";
            // 
            // parameterControl0x2C61Sub6
            // 
            resources.ApplyResources(this.parameterControl0x2C61Sub6, "parameterControl0x2C61Sub6");
            this.parameterControl0x2C61Sub6.Name = "parameterControl0x2C61Sub6";
            this.parameterControl0x2C61Sub6.ParameterId = "I2C61:6";
            this.parameterControl0x2C61Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C61Sub5
            // 
            resources.ApplyResources(this.parameterControl0x2C61Sub5, "parameterControl0x2C61Sub5");
            this.parameterControl0x2C61Sub5.Name = "parameterControl0x2C61Sub5";
            this.parameterControl0x2C61Sub5.ParameterId = "I2C61:5";
            this.parameterControl0x2C61Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C61Sub4
            // 
            resources.ApplyResources(this.parameterControl0x2C61Sub4, "parameterControl0x2C61Sub4");
            this.parameterControl0x2C61Sub4.Name = "parameterControl0x2C61Sub4";
            this.parameterControl0x2C61Sub4.ParameterId = "I2C61:4";
            this.parameterControl0x2C61Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C61Sub3
            // 
            this.parameterControl0x2C61Sub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C61Sub3, "parameterControl0x2C61Sub3");
            this.parameterControl0x2C61Sub3.Name = "parameterControl0x2C61Sub3";
            this.parameterControl0x2C61Sub3.ParameterId = "I2C61:3";
            this.parameterControl0x2C61Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C61Sub2
            // 
            resources.ApplyResources(this.parameterControl0x2C61Sub2, "parameterControl0x2C61Sub2");
            this.parameterControl0x2C61Sub2.Name = "parameterControl0x2C61Sub2";
            this.parameterControl0x2C61Sub2.ParameterId = "I2C61:2";
            this.parameterControl0x2C61Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C61Sub1
            // 
            resources.ApplyResources(this.parameterControl0x2C61Sub1, "parameterControl0x2C61Sub1");
            this.parameterControl0x2C61Sub1.Name = "parameterControl0x2C61Sub1";
            this.parameterControl0x2C61Sub1.ParameterId = "I2C61:1";
            this.parameterControl0x2C61Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // label360
            // 
            resources.ApplyResources(this.label360, "label360");
            this.label360.Name = "label360";
            // 
            // labelMinMovement
            // 
            resources.ApplyResources(this.labelMinMovement, "labelMinMovement");
            this.labelMinMovement.Name = "labelMinMovement";
            // 
            // labelWithoutMovement
            // 
            resources.ApplyResources(this.labelWithoutMovement, "labelWithoutMovement");
            this.labelWithoutMovement.Name = "labelWithoutMovement";
            // 
            // buttonIdentifyPolePosition
            // 
            resources.ApplyResources(this.buttonIdentifyPolePosition, "buttonIdentifyPolePosition");
            this.buttonIdentifyPolePosition.Name = "buttonIdentifyPolePosition";
            this.buttonIdentifyPolePosition.UseVisualStyleBackColor = true;
            this.buttonIdentifyPolePosition.Click += new System.EventHandler(this.ButtonIdentifyPolePosition_Click);
            // 
            // parameterControl0x2C03Sub4
            // 
            this.parameterControl0x2C03Sub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C03Sub4, "parameterControl0x2C03Sub4");
            this.parameterControl0x2C03Sub4.Name = "parameterControl0x2C03Sub4";
            this.parameterControl0x2C03Sub4.ParameterId = "I2C03:4";
            this.parameterControl0x2C03Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C03Sub2
            // 
            this.parameterControl0x2C03Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C03Sub2, "parameterControl0x2C03Sub2");
            this.parameterControl0x2C03Sub2.Name = "parameterControl0x2C03Sub2";
            this.parameterControl0x2C03Sub2.ParameterId = "I2C03:2";
            this.parameterControl0x2C03Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelWithMinMovement
            // 
            this.panelWithMinMovement.Controls.Add(this.parameterControl0x2C62Sub6);
            this.panelWithMinMovement.Controls.Add(this.parameterControl0x2C62Sub5);
            this.panelWithMinMovement.Controls.Add(this.parameterControl0x2C62Sub4);
            this.panelWithMinMovement.Controls.Add(this.parameterControl0x2C62Sub3);
            this.panelWithMinMovement.Controls.Add(this.parameterControl0x2C62Sub2);
            this.panelWithMinMovement.Controls.Add(this.parameterControl0x2C62Sub1);
            resources.ApplyResources(this.panelWithMinMovement, "panelWithMinMovement");
            this.panelWithMinMovement.Name = "panelWithMinMovement";
            // 
            // parameterControl0x2C62Sub6
            // 
            resources.ApplyResources(this.parameterControl0x2C62Sub6, "parameterControl0x2C62Sub6");
            this.parameterControl0x2C62Sub6.Name = "parameterControl0x2C62Sub6";
            this.parameterControl0x2C62Sub6.ParameterId = "I2C62:6";
            this.parameterControl0x2C62Sub6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C62Sub5
            // 
            resources.ApplyResources(this.parameterControl0x2C62Sub5, "parameterControl0x2C62Sub5");
            this.parameterControl0x2C62Sub5.Name = "parameterControl0x2C62Sub5";
            this.parameterControl0x2C62Sub5.ParameterId = "I2C62:5";
            this.parameterControl0x2C62Sub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C62Sub4
            // 
            resources.ApplyResources(this.parameterControl0x2C62Sub4, "parameterControl0x2C62Sub4");
            this.parameterControl0x2C62Sub4.Name = "parameterControl0x2C62Sub4";
            this.parameterControl0x2C62Sub4.ParameterId = "I2C62:4";
            this.parameterControl0x2C62Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C62Sub3
            // 
            resources.ApplyResources(this.parameterControl0x2C62Sub3, "parameterControl0x2C62Sub3");
            this.parameterControl0x2C62Sub3.Name = "parameterControl0x2C62Sub3";
            this.parameterControl0x2C62Sub3.ParameterId = "I2C62:3";
            this.parameterControl0x2C62Sub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C62Sub2
            // 
            resources.ApplyResources(this.parameterControl0x2C62Sub2, "parameterControl0x2C62Sub2");
            this.parameterControl0x2C62Sub2.Name = "parameterControl0x2C62Sub2";
            this.parameterControl0x2C62Sub2.ParameterId = "I2C62:2";
            this.parameterControl0x2C62Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C62Sub1
            // 
            resources.ApplyResources(this.parameterControl0x2C62Sub1, "parameterControl0x2C62Sub1");
            this.parameterControl0x2C62Sub1.Name = "parameterControl0x2C62Sub1";
            this.parameterControl0x2C62Sub1.ParameterId = "I2C62:1";
            this.parameterControl0x2C62Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelRadioButtons
            // 
            this.panelRadioButtons.Controls.Add(this.radioButtonWithoutMovement);
            this.panelRadioButtons.Controls.Add(this.radioButtonWithMinMovement);
            this.panelRadioButtons.Controls.Add(this.radioButton360Electrical);
            resources.ApplyResources(this.panelRadioButtons, "panelRadioButtons");
            this.panelRadioButtons.Name = "panelRadioButtons";
            // 
            // radioButtonWithoutMovement
            // 
            resources.ApplyResources(this.radioButtonWithoutMovement, "radioButtonWithoutMovement");
            this.radioButtonWithoutMovement.Name = "radioButtonWithoutMovement";
            this.radioButtonWithoutMovement.UseVisualStyleBackColor = true;
            this.radioButtonWithoutMovement.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // radioButtonWithMinMovement
            // 
            resources.ApplyResources(this.radioButtonWithMinMovement, "radioButtonWithMinMovement");
            this.radioButtonWithMinMovement.Name = "radioButtonWithMinMovement";
            this.radioButtonWithMinMovement.UseVisualStyleBackColor = true;
            this.radioButtonWithMinMovement.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // radioButton360Electrical
            // 
            resources.ApplyResources(this.radioButton360Electrical, "radioButton360Electrical");
            this.radioButton360Electrical.Checked = true;
            this.radioButton360Electrical.Name = "radioButton360Electrical";
            this.radioButton360Electrical.TabStop = true;
            this.radioButton360Electrical.UseVisualStyleBackColor = true;
            this.radioButton360Electrical.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            // 
            // expandablePanelCableCheck
            // 
            this.expandablePanelCableCheck.Controls.Add(this.ledControl2);
            this.expandablePanelCableCheck.Controls.Add(this.ledControl1);
            this.expandablePanelCableCheck.Controls.Add(this.buttonExecuteCableCheck);
            this.expandablePanelCableCheck.Controls.Add(this.parCtrl_2C64_1_CableCheck);
            resources.ApplyResources(this.expandablePanelCableCheck, "expandablePanelCableCheck");
            this.expandablePanelCableCheck.ExpandedHeight = 160;
            this.expandablePanelCableCheck.Name = "expandablePanelCableCheck";
            this.expandablePanelCableCheck.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // ledControl2
            // 
            this.ledControl2.BitExpression = null;
            this.ledControl2.BitIndex = 3;
            resources.ApplyResources(this.ledControl2, "ledControl2");
            this.ledControl2.Name = "ledControl2";
            this.ledControl2.ParameterId = "I2C64:2";
            this.ledControl2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl1
            // 
            this.ledControl1.BitExpression = null;
            this.ledControl1.BitIndex = 2;
            resources.ApplyResources(this.ledControl1, "ledControl1");
            this.ledControl1.Name = "ledControl1";
            this.ledControl1.ParameterId = "I2C64:2";
            this.ledControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // buttonExecuteCableCheck
            // 
            resources.ApplyResources(this.buttonExecuteCableCheck, "buttonExecuteCableCheck");
            this.buttonExecuteCableCheck.Name = "buttonExecuteCableCheck";
            this.buttonExecuteCableCheck.UseVisualStyleBackColor = true;
            this.buttonExecuteCableCheck.Click += new System.EventHandler(this.ButtonExecuteCableCheck_Click);
            // 
            // parCtrl_2C64_1_CableCheck
            // 
            this.parCtrl_2C64_1_CableCheck.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parCtrl_2C64_1_CableCheck, "parCtrl_2C64_1_CableCheck");
            this.parCtrl_2C64_1_CableCheck.Name = "parCtrl_2C64_1_CableCheck";
            this.parCtrl_2C64_1_CableCheck.ParameterId = "I2C64:1";
            this.parCtrl_2C64_1_CableCheck.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelOctX109HiperfaceDsl
            // 
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.panel0x2c48Sub16Eq0);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.calculationControleExpandablePanelOct);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.parameterControl0x2C42Sub0016);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.parameterControl0x2C4BSub5);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.parameterControl0x2C4BSub8);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.parameterControl0x2C4BSub7);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.label35);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.pictureBoxI900X109);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.labelMessageInfo);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.pictureBoxMessageInfo);
            this.expandablePanelOctX109HiperfaceDsl.Controls.Add(this.parameterControl0x2DE1Sub1ReadOnly);
            resources.ApplyResources(this.expandablePanelOctX109HiperfaceDsl, "expandablePanelOctX109HiperfaceDsl");
            this.expandablePanelOctX109HiperfaceDsl.ExpandedHeight = 320;
            this.expandablePanelOctX109HiperfaceDsl.Name = "expandablePanelOctX109HiperfaceDsl";
            // 
            // panel0x2c48Sub16Eq0
            // 
            this.panel0x2c48Sub16Eq0.Controls.Add(this.parameterControl2C4BSub005);
            this.panel0x2c48Sub16Eq0.Controls.Add(this.label47);
            this.panel0x2c48Sub16Eq0.Controls.Add(this.labelMeasurementStep);
            resources.ApplyResources(this.panel0x2c48Sub16Eq0, "panel0x2c48Sub16Eq0");
            this.panel0x2c48Sub16Eq0.Name = "panel0x2c48Sub16Eq0";
            // 
            // parameterControl2C4BSub005
            // 
            this.parameterControl2C4BSub005.AllowEdit = false;
            this.parameterControl2C4BSub005.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Top;
            resources.ApplyResources(this.parameterControl2C4BSub005, "parameterControl2C4BSub005");
            this.parameterControl2C4BSub005.Name = "parameterControl2C4BSub005";
            this.parameterControl2C4BSub005.ParameterId = "I2C4B:5";
            this.parameterControl2C4BSub005.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label47
            // 
            this.label47.AutoEllipsis = true;
            resources.ApplyResources(this.label47, "label47");
            this.label47.Name = "label47";
            // 
            // labelMeasurementStep
            // 
            this.labelMeasurementStep.AutoEllipsis = true;
            resources.ApplyResources(this.labelMeasurementStep, "labelMeasurementStep");
            this.labelMeasurementStep.Name = "labelMeasurementStep";
            // 
            // calculationControleExpandablePanelOct
            // 
            resources.ApplyResources(this.calculationControleExpandablePanelOct, "calculationControleExpandablePanelOct");
            this.calculationControleExpandablePanelOct.Name = "calculationControleExpandablePanelOct";
            // 
            // parameterControl0x2C42Sub0016
            // 
            this.parameterControl0x2C42Sub0016.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C42Sub0016, "parameterControl0x2C42Sub0016");
            this.parameterControl0x2C42Sub0016.Name = "parameterControl0x2C42Sub0016";
            this.parameterControl0x2C42Sub0016.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub0016.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4BSub5
            // 
            this.parameterControl0x2C4BSub5.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2C4BSub5, "parameterControl0x2C4BSub5");
            this.parameterControl0x2C4BSub5.Name = "parameterControl0x2C4BSub5";
            this.parameterControl0x2C4BSub5.ParameterId = "I2C4B:5";
            this.parameterControl0x2C4BSub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4BSub8
            // 
            this.parameterControl0x2C4BSub8.AllowEdit = false;
            this.parameterControl0x2C4BSub8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C4BSub8, "parameterControl0x2C4BSub8");
            this.parameterControl0x2C4BSub8.Name = "parameterControl0x2C4BSub8";
            this.parameterControl0x2C4BSub8.ParameterId = "I2C4B:8";
            this.parameterControl0x2C4BSub8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4BSub7
            // 
            this.parameterControl0x2C4BSub7.AllowEdit = false;
            this.parameterControl0x2C4BSub7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C4BSub7, "parameterControl0x2C4BSub7");
            this.parameterControl0x2C4BSub7.Name = "parameterControl0x2C4BSub7";
            this.parameterControl0x2C4BSub7.ParameterId = "I2C4B:7";
            this.parameterControl0x2C4BSub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label35
            // 
            resources.ApplyResources(this.label35, "label35");
            this.label35.Name = "label35";
            // 
            // pictureBoxI900X109
            // 
            this.pictureBoxI900X109.Image = (System.Drawing.Image) Resource.i900_X109_125x150;
            resources.ApplyResources(this.pictureBoxI900X109, "pictureBoxI900X109");
            this.pictureBoxI900X109.Name = "pictureBoxI900X109";
            this.pictureBoxI900X109.TabStop = false;
            // 
            // labelMessageInfo
            // 
            resources.ApplyResources(this.labelMessageInfo, "labelMessageInfo");
            this.labelMessageInfo.Name = "labelMessageInfo";
            // 
            // pictureBoxMessageInfo
            // 
            resources.ApplyResources(this.pictureBoxMessageInfo, "pictureBoxMessageInfo");
            this.pictureBoxMessageInfo.Name = "pictureBoxMessageInfo";
            this.pictureBoxMessageInfo.TabStop = false;
            // 
            // parameterControl0x2DE1Sub1ReadOnly
            // 
            this.parameterControl0x2DE1Sub1ReadOnly.AllowEdit = false;
            this.parameterControl0x2DE1Sub1ReadOnly.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2DE1Sub1ReadOnly, "parameterControl0x2DE1Sub1ReadOnly");
            this.parameterControl0x2DE1Sub1ReadOnly.Name = "parameterControl0x2DE1Sub1ReadOnly";
            this.parameterControl0x2DE1Sub1ReadOnly.ParameterId = "I2DE1:1";
            this.parameterControl0x2DE1Sub1ReadOnly.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // expandablePanelSlotAResolver
            // 
            this.expandablePanelSlotAResolver.Controls.Add(this.label3);
            this.expandablePanelSlotAResolver.Controls.Add(this.label2);
            this.expandablePanelSlotAResolver.Controls.Add(this.pictureBox2);
            this.expandablePanelSlotAResolver.Controls.Add(this.parameterControl0x2C46Sub0);
            this.expandablePanelSlotAResolver.Controls.Add(this.parameterControl0x2C43Sub0);
            this.expandablePanelSlotAResolver.Controls.Add(this.label1);
            resources.ApplyResources(this.expandablePanelSlotAResolver, "expandablePanelSlotAResolver");
            this.expandablePanelSlotAResolver.Name = "expandablePanelSlotAResolver";
            this.expandablePanelSlotAResolver.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = (System.Drawing.Image) Resource.ResolverSubD9_175x100;
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // parameterControl0x2C46Sub0
            // 
            this.parameterControl0x2C46Sub0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C46Sub0, "parameterControl0x2C46Sub0");
            this.parameterControl0x2C46Sub0.Name = "parameterControl0x2C46Sub0";
            this.parameterControl0x2C46Sub0.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C43Sub0
            // 
            this.parameterControl0x2C43Sub0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C43Sub0, "parameterControl0x2C43Sub0");
            this.parameterControl0x2C43Sub0.Name = "parameterControl0x2C43Sub0";
            this.parameterControl0x2C43Sub0.ParameterId = "I2C43:0";
            this.parameterControl0x2C43Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // labelHeaderInfo
            // 
            resources.ApplyResources(this.labelHeaderInfo, "labelHeaderInfo");
            this.labelHeaderInfo.Name = "labelHeaderInfo";
            // 
            // parameterControl0x2DDFSub5
            // 
            this.parameterControl0x2DDFSub5.AllowEdit = false;
            this.parameterControl0x2DDFSub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2DDFSub5, "parameterControl0x2DDFSub5");
            this.parameterControl0x2DDFSub5.Name = "parameterControl0x2DDFSub5";
            this.parameterControl0x2DDFSub5.ParameterId = "I2DDF:5";
            this.parameterControl0x2DDFSub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x606CSub0
            // 
            this.parameterControl0x606CSub0.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x606CSub0, "parameterControl0x606CSub0");
            this.parameterControl0x606CSub0.Name = "parameterControl0x606CSub0";
            this.parameterControl0x606CSub0.ParameterId = "I606C:0";
            this.parameterControl0x606CSub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x6064Sub0
            // 
            this.parameterControl0x6064Sub0.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x6064Sub0, "parameterControl0x6064Sub0");
            this.parameterControl0x6064Sub0.Name = "parameterControl0x6064Sub0";
            this.parameterControl0x6064Sub0.ParameterId = "I6064:0";
            this.parameterControl0x6064Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C45Sub0
            // 
            this.parameterControl0x2C45Sub0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C45Sub0, "parameterControl0x2C45Sub0");
            this.parameterControl0x2C45Sub0.Name = "parameterControl0x2C45Sub0";
            this.parameterControl0x2C45Sub0.ParameterId = "I2C45:0";
            this.parameterControl0x2C45Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBoxi950Feedback
            // 
            this.pictureBoxi950Feedback.Image = (System.Drawing.Image) Resource.i950_feedback_10_11_425x500;
            resources.ApplyResources(this.pictureBoxi950Feedback, "pictureBoxi950Feedback");
            this.pictureBoxi950Feedback.Name = "pictureBoxi950Feedback";
            this.pictureBoxi950Feedback.TabStop = false;
            // 
            // parameterValueComponent0x2C40Sub0
            // 
            this.parameterValueComponent0x2C40Sub0.ParameterId = "I2C40:0";
            this.parameterValueComponent0x2C40Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C40Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2C40Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C41Sub8
            // 
            this.parameterValueComponent0x2C41Sub8.ParameterId = "I2C41:8";
            this.parameterValueComponent0x2C41Sub8.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C41Sub8.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2C41Sub8_ParameterResultNotified);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.label46);
            this.panelTop.Controls.Add(this.label39);
            this.panelTop.Controls.Add(this.parameterControl10);
            this.panelTop.Controls.Add(this.panelDigitalFrequencyHint);
            this.panelTop.Controls.Add(this.devicei900VisualizationControl);
            this.panelTop.Controls.Add(this.labelBottomView);
            this.panelTop.Controls.Add(this.labelFrontView);
            this.panelTop.Controls.Add(this.parameterControl0x2DDFSub7);
            this.panelTop.Controls.Add(this.parameterControl0x2DE1Sub1);
            this.panelTop.Controls.Add(this.pictureBoxi950Feedback);
            this.panelTop.Controls.Add(this.labelHeaderInfo);
            this.panelTop.Controls.Add(this.parameterControl0x2C45Sub0);
            this.panelTop.Controls.Add(this.parameterControl0x2DDFSub5);
            this.panelTop.Controls.Add(this.parameterControl0x6064Sub0);
            this.panelTop.Controls.Add(this.parameterControl0x606CSub0);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // label46
            // 
            this.label46.AutoEllipsis = true;
            resources.ApplyResources(this.label46, "label46");
            this.label46.Name = "label46";
            // 
            // label39
            // 
            this.label39.AutoEllipsis = true;
            resources.ApplyResources(this.label39, "label39");
            this.label39.Name = "label39";
            // 
            // parameterControl10
            // 
            this.parameterControl10.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl10, "parameterControl10");
            this.parameterControl10.Name = "parameterControl10";
            this.parameterControl10.ParameterId = "I608F:1";
            this.parameterControl10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelDigitalFrequencyHint
            // 
            this.panelDigitalFrequencyHint.Controls.Add(this.pictureBox3);
            this.panelDigitalFrequencyHint.Controls.Add(this.label10);
            resources.ApplyResources(this.panelDigitalFrequencyHint, "panelDigitalFrequencyHint");
            this.panelDigitalFrequencyHint.Name = "panelDigitalFrequencyHint";
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = (System.Drawing.Image) Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // label10
            // 
            this.label10.AutoEllipsis = true;
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // devicei900VisualizationControl
            // 
            resources.ApplyResources(this.devicei900VisualizationControl, "devicei900VisualizationControl");
            this.devicei900VisualizationControl.Name = "devicei900VisualizationControl";
            this.devicei900VisualizationControl.TabStop = false;
            // 
            // labelBottomView
            // 
            resources.ApplyResources(this.labelBottomView, "labelBottomView");
            this.labelBottomView.Name = "labelBottomView";
            // 
            // labelFrontView
            // 
            resources.ApplyResources(this.labelFrontView, "labelFrontView");
            this.labelFrontView.Name = "labelFrontView";
            // 
            // parameterControl0x2DDFSub7
            // 
            this.parameterControl0x2DDFSub7.AllowEdit = false;
            this.parameterControl0x2DDFSub7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2DDFSub7, "parameterControl0x2DDFSub7");
            this.parameterControl0x2DDFSub7.Name = "parameterControl0x2DDFSub7";
            this.parameterControl0x2DDFSub7.ParameterId = "I2DDF:7";
            this.parameterControl0x2DDFSub7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2DE1Sub1
            // 
            this.parameterControl0x2DE1Sub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2DE1Sub1, "parameterControl0x2DE1Sub1");
            this.parameterControl0x2DE1Sub1.Name = "parameterControl0x2DE1Sub1";
            this.parameterControl0x2DE1Sub1.ParameterId = "I2DE1:1";
            this.parameterControl0x2DE1Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x2DDFSub5
            // 
            this.parameterValueComponent0x2DDFSub5.ParameterId = "I2DDF:5";
            this.parameterValueComponent0x2DDFSub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DDFSub5.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2DDFSub5_ParameterResultNotified);
            // 
            // toolTipForDisabledButtons
            // 
            this.toolTipForDisabledButtons.ShowAlways = true;
            // 
            // parameterValueComponent0x6041Sub0
            // 
            this.parameterValueComponent0x6041Sub0.ParameterId = "I6041:0";
            this.parameterValueComponent0x6041Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x6041Sub0.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x6041Sub0_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C61Sub3
            // 
            this.parameterValueComponent0x2C61Sub3.ParameterId = "I2C61:3";
            this.parameterValueComponent0x2C61Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C61Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2C61Sub3_ParameterResultNotified);
            // 
            // parameterValueComponent0x2DDFSub7
            // 
            this.parameterValueComponent0x2DDFSub7.ParameterId = "I2DDF:7";
            this.parameterValueComponent0x2DDFSub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DDFSub7.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2DDFSub7_ParameterResultNotified);
            // 
            // expandablePanelSlotAHTL
            // 
            this.expandablePanelSlotAHTL.Controls.Add(this.panel2);
            this.expandablePanelSlotAHTL.Controls.Add(this.panelHTL3);
            this.expandablePanelSlotAHTL.Controls.Add(this.panelHTL2);
            this.expandablePanelSlotAHTL.Controls.Add(this.panelHTL1);
            this.expandablePanelSlotAHTL.Controls.Add(this.warningHTLpanel1);
            this.expandablePanelSlotAHTL.Controls.Add(this.parameterControlHTL0x2630Sub003);
            this.expandablePanelSlotAHTL.Controls.Add(this.parameterControlHTL0x2C42Sub10);
            this.expandablePanelSlotAHTL.Controls.Add(this.label36);
            this.expandablePanelSlotAHTL.Controls.Add(this.parameterControlHTL0x2C42Sub1);
            resources.ApplyResources(this.expandablePanelSlotAHTL, "expandablePanelSlotAHTL");
            this.expandablePanelSlotAHTL.ExpandedHeight = 325;
            this.expandablePanelSlotAHTL.Name = "expandablePanelSlotAHTL";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonSelectHtlEncoder);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // buttonSelectHtlEncoder
            // 
            resources.ApplyResources(this.buttonSelectHtlEncoder, "buttonSelectHtlEncoder");
            this.buttonSelectHtlEncoder.Name = "buttonSelectHtlEncoder";
            this.buttonSelectHtlEncoder.UseVisualStyleBackColor = true;
            this.buttonSelectHtlEncoder.Click += new System.EventHandler(this.ButtonSelectHtlEncoder_Click);
            // 
            // panelHTL3
            // 
            this.panelHTL3.Controls.Add(this.label33);
            this.panelHTL3.Controls.Add(this.pictureBox15);
            resources.ApplyResources(this.panelHTL3, "panelHTL3");
            this.panelHTL3.Name = "panelHTL3";
            // 
            // label33
            // 
            this.label33.AutoEllipsis = true;
            resources.ApplyResources(this.label33, "label33");
            this.label33.Name = "label33";
            // 
            // pictureBox15
            // 
            this.pictureBox15.Image = (System.Drawing.Image) Resource.X4_2;
            resources.ApplyResources(this.pictureBox15, "pictureBox15");
            this.pictureBox15.Name = "pictureBox15";
            this.pictureBox15.TabStop = false;
            // 
            // panelHTL2
            // 
            this.panelHTL2.Controls.Add(this.label12);
            this.panelHTL2.Controls.Add(this.pictureBox14);
            resources.ApplyResources(this.panelHTL2, "panelHTL2");
            this.panelHTL2.Name = "panelHTL2";
            // 
            // label12
            // 
            this.label12.AutoEllipsis = true;
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // pictureBox14
            // 
            this.pictureBox14.Image = (System.Drawing.Image) Resource.X4_1;
            resources.ApplyResources(this.pictureBox14, "pictureBox14");
            this.pictureBox14.Name = "pictureBox14";
            this.pictureBox14.TabStop = false;
            // 
            // panelHTL1
            // 
            this.panelHTL1.Controls.Add(this.label38);
            this.panelHTL1.Controls.Add(this.pictureBox24);
            resources.ApplyResources(this.panelHTL1, "panelHTL1");
            this.panelHTL1.Name = "panelHTL1";
            // 
            // label38
            // 
            this.label38.AutoEllipsis = true;
            resources.ApplyResources(this.label38, "label38");
            this.label38.Name = "label38";
            // 
            // pictureBox24
            // 
            this.pictureBox24.Image = (System.Drawing.Image) Resource.X4_0;
            resources.ApplyResources(this.pictureBox24, "pictureBox24");
            this.pictureBox24.Name = "pictureBox24";
            this.pictureBox24.TabStop = false;
            // 
            // warningHTLpanel1
            // 
            this.warningHTLpanel1.Controls.Add(this.pictureBox25);
            this.warningHTLpanel1.Controls.Add(this.label37);
            resources.ApplyResources(this.warningHTLpanel1, "warningHTLpanel1");
            this.warningHTLpanel1.Name = "warningHTLpanel1";
            // 
            // pictureBox25
            // 
            this.pictureBox25.Image = (System.Drawing.Image) Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox25, "pictureBox25");
            this.pictureBox25.Name = "pictureBox25";
            this.pictureBox25.TabStop = false;
            // 
            // label37
            // 
            this.label37.AutoEllipsis = true;
            resources.ApplyResources(this.label37, "label37");
            this.label37.Name = "label37";
            // 
            // parameterControlHTL0x2630Sub003
            // 
            this.parameterControlHTL0x2630Sub003.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControlHTL0x2630Sub003, "parameterControlHTL0x2630Sub003");
            this.parameterControlHTL0x2630Sub003.Name = "parameterControlHTL0x2630Sub003";
            this.parameterControlHTL0x2630Sub003.ParameterId = "I2630:3";
            this.parameterControlHTL0x2630Sub003.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControlHTL0x2C42Sub10
            // 
            this.parameterControlHTL0x2C42Sub10.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControlHTL0x2C42Sub10, "parameterControlHTL0x2C42Sub10");
            this.parameterControlHTL0x2C42Sub10.Name = "parameterControlHTL0x2C42Sub10";
            this.parameterControlHTL0x2C42Sub10.ParameterId = "I2C42:10";
            this.parameterControlHTL0x2C42Sub10.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label36
            // 
            this.label36.AutoEllipsis = true;
            resources.ApplyResources(this.label36, "label36");
            this.label36.Name = "label36";
            // 
            // parameterControlHTL0x2C42Sub1
            // 
            this.parameterControlHTL0x2C42Sub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControlHTL0x2C42Sub1, "parameterControlHTL0x2C42Sub1");
            this.parameterControlHTL0x2C42Sub1.Name = "parameterControlHTL0x2C42Sub1";
            this.parameterControlHTL0x2C42Sub1.ParameterId = "I2C42:1";
            this.parameterControlHTL0x2C42Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x2630Sub3
            // 
            this.parameterValueComponent0x2630Sub3.ParameterId = "I2630:3";
            this.parameterValueComponent0x2630Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2630Sub3.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.ParameterValueComponent0x2630Sub3_ParameterResultNotified);
            // 
            // parameterValueComponent0x2C42Sub16
            // 
            this.parameterValueComponent0x2C42Sub16.ParameterId = "I2C42:16";
            this.parameterValueComponent0x2C42Sub16.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C42Sub16.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C42Sub16_ParameterResultNotified);
            // 
            // expandablePanelSlotASinCosHiperfaceSsiTtl
            // 
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panelSelectButton);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panelCommonParameters);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0EqElse);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panelParameter2C42Sub1AndCalculateButton);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panelParameter2C42Sub1AndCalculateButtonP5);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panelParameter2C46Sub0);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq1);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq2);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq3);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq4);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq5);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq6);
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Controls.Add(this.panel0x2C40Sub0Eq7);
            resources.ApplyResources(this.expandablePanelSlotASinCosHiperfaceSsiTtl, "expandablePanelSlotASinCosHiperfaceSsiTtl");
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.ExpandedHeight = 425;
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.Name = "expandablePanelSlotASinCosHiperfaceSsiTtl";
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // panelSelectButton
            // 
            this.panelSelectButton.Controls.Add(this.buttonSelectEncoder);
            resources.ApplyResources(this.panelSelectButton, "panelSelectButton");
            this.panelSelectButton.Name = "panelSelectButton";
            this.panelSelectButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ExpandablePanel_MouseMove);
            // 
            // buttonSelectEncoder
            // 
            resources.ApplyResources(this.buttonSelectEncoder, "buttonSelectEncoder");
            this.buttonSelectEncoder.Name = "buttonSelectEncoder";
            this.buttonSelectEncoder.UseVisualStyleBackColor = true;
            this.buttonSelectEncoder.Click += new System.EventHandler(this.ButtonSelectEncoder_Click);
            // 
            // panelCommonParameters
            // 
            this.panelCommonParameters.Controls.Add(this.parameterControl0x2C42Sub16);
            this.panelCommonParameters.Controls.Add(this.labelResultingParameter);
            this.panelCommonParameters.Controls.Add(this.parameterControl0x2C40Sub0);
            this.panelCommonParameters.Controls.Add(this.parameterControl0x2C42Sub2);
            resources.ApplyResources(this.panelCommonParameters, "panelCommonParameters");
            this.panelCommonParameters.Name = "panelCommonParameters";
            // 
            // parameterControl0x2C42Sub16
            // 
            this.parameterControl0x2C42Sub16.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C42Sub16, "parameterControl0x2C42Sub16");
            this.parameterControl0x2C42Sub16.Name = "parameterControl0x2C42Sub16";
            this.parameterControl0x2C42Sub16.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub16.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // labelResultingParameter
            // 
            resources.ApplyResources(this.labelResultingParameter, "labelResultingParameter");
            this.labelResultingParameter.Name = "labelResultingParameter";
            // 
            // parameterControl0x2C40Sub0
            // 
            this.parameterControl0x2C40Sub0.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C40Sub0, "parameterControl0x2C40Sub0");
            this.parameterControl0x2C40Sub0.Name = "parameterControl0x2C40Sub0";
            this.parameterControl0x2C40Sub0.ParameterId = "I2C40:0";
            this.parameterControl0x2C40Sub0.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C42Sub2
            // 
            this.parameterControl0x2C42Sub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C42Sub2, "parameterControl0x2C42Sub2");
            this.parameterControl0x2C42Sub2.Name = "parameterControl0x2C42Sub2";
            this.parameterControl0x2C42Sub2.ParameterId = "I2C42:2";
            this.parameterControl0x2C42Sub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C40Sub0EqElse
            // 
            this.panel0x2C40Sub0EqElse.Controls.Add(this.parameterControl0x2C42Sub1EqElse);
            resources.ApplyResources(this.panel0x2C40Sub0EqElse, "panel0x2C40Sub0EqElse");
            this.panel0x2C40Sub0EqElse.Name = "panel0x2C40Sub0EqElse";
            // 
            // parameterControl0x2C42Sub1EqElse
            // 
            resources.ApplyResources(this.parameterControl0x2C42Sub1EqElse, "parameterControl0x2C42Sub1EqElse");
            this.parameterControl0x2C42Sub1EqElse.Name = "parameterControl0x2C42Sub1EqElse";
            this.parameterControl0x2C42Sub1EqElse.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1EqElse.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelParameter2C42Sub1AndCalculateButton
            // 
            this.panelParameter2C42Sub1AndCalculateButton.Controls.Add(this.parameterControl0x2C42Sub1);
            this.panelParameter2C42Sub1AndCalculateButton.Controls.Add(this.buttonCalculate);
            resources.ApplyResources(this.panelParameter2C42Sub1AndCalculateButton, "panelParameter2C42Sub1AndCalculateButton");
            this.panelParameter2C42Sub1AndCalculateButton.Name = "panelParameter2C42Sub1AndCalculateButton";
            // 
            // parameterControl0x2C42Sub1
            // 
            resources.ApplyResources(this.parameterControl0x2C42Sub1, "parameterControl0x2C42Sub1");
            this.parameterControl0x2C42Sub1.Name = "parameterControl0x2C42Sub1";
            this.parameterControl0x2C42Sub1.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // buttonCalculate
            // 
            resources.ApplyResources(this.buttonCalculate, "buttonCalculate");
            this.buttonCalculate.Name = "buttonCalculate";
            this.buttonCalculate.UseVisualStyleBackColor = true;
            this.buttonCalculate.Click += new System.EventHandler(this.buttonCalculateVariant1_Click);
            // 
            // panelParameter2C42Sub1AndCalculateButtonP5
            // 
            this.panelParameter2C42Sub1AndCalculateButtonP5.Controls.Add(this.parameterControl0x2C42Sub1P5);
            this.panelParameter2C42Sub1AndCalculateButtonP5.Controls.Add(this.buttonCalculateP5);
            resources.ApplyResources(this.panelParameter2C42Sub1AndCalculateButtonP5, "panelParameter2C42Sub1AndCalculateButtonP5");
            this.panelParameter2C42Sub1AndCalculateButtonP5.Name = "panelParameter2C42Sub1AndCalculateButtonP5";
            // 
            // parameterControl0x2C42Sub1P5
            // 
            resources.ApplyResources(this.parameterControl0x2C42Sub1P5, "parameterControl0x2C42Sub1P5");
            this.parameterControl0x2C42Sub1P5.Name = "parameterControl0x2C42Sub1P5";
            this.parameterControl0x2C42Sub1P5.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1P5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // buttonCalculateP5
            // 
            resources.ApplyResources(this.buttonCalculateP5, "buttonCalculateP5");
            this.buttonCalculateP5.Name = "buttonCalculateP5";
            this.buttonCalculateP5.UseVisualStyleBackColor = true;
            this.buttonCalculateP5.Click += new System.EventHandler(this.buttonCalculateVariant2_Click);
            // 
            // panelParameter2C46Sub0
            // 
            this.panelParameter2C46Sub0.Controls.Add(this.parameterControl0x2C46Sub0P1);
            resources.ApplyResources(this.panelParameter2C46Sub0, "panelParameter2C46Sub0");
            this.panelParameter2C46Sub0.Name = "panelParameter2C46Sub0";
            // 
            // parameterControl0x2C46Sub0P1
            // 
            this.parameterControl0x2C46Sub0P1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C46Sub0P1, "parameterControl0x2C46Sub0P1");
            this.parameterControl0x2C46Sub0P1.Name = "parameterControl0x2C46Sub0P1";
            this.parameterControl0x2C46Sub0P1.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0P1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C40Sub0Eq1
            // 
            this.panel0x2C40Sub0Eq1.Controls.Add(this.labelFrontViewP1);
            this.panel0x2C40Sub0Eq1.Controls.Add(this.labelP1);
            this.panel0x2C40Sub0Eq1.Controls.Add(this.labelShieldP1);
            this.panel0x2C40Sub0Eq1.Controls.Add(this.pictureBoxP1);
            resources.ApplyResources(this.panel0x2C40Sub0Eq1, "panel0x2C40Sub0Eq1");
            this.panel0x2C40Sub0Eq1.Name = "panel0x2C40Sub0Eq1";
            // 
            // labelFrontViewP1
            // 
            resources.ApplyResources(this.labelFrontViewP1, "labelFrontViewP1");
            this.labelFrontViewP1.Name = "labelFrontViewP1";
            // 
            // labelP1
            // 
            resources.ApplyResources(this.labelP1, "labelP1");
            this.labelP1.Name = "labelP1";
            // 
            // labelShieldP1
            // 
            resources.ApplyResources(this.labelShieldP1, "labelShieldP1");
            this.labelShieldP1.Name = "labelShieldP1";
            // 
            // pictureBoxP1
            // 
            this.pictureBoxP1.Image = (System.Drawing.Image) Resource.SinCos_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBoxP1, "pictureBoxP1");
            this.pictureBoxP1.Name = "pictureBoxP1";
            this.pictureBoxP1.TabStop = false;
            // 
            // panel0x2C40Sub0Eq2
            // 
            this.panel0x2C40Sub0Eq2.Controls.Add(this.calculationControlFormula2Panel0x2C40Sub0Eq2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.panel2C42Sub16EqRotaryOrNotExist);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.panel2C42Sub16VisibleElseP2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.ShieldP2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.ledControl0x2C41Sub8P2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.parameterControl0x2C41Sub1P2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.parameterControl0x2C41Sub7P2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.parameterControl0x2C41Sub5P2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.label8P2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.label9P2);
            this.panel0x2C40Sub0Eq2.Controls.Add(this.pictureBoxP2);
            resources.ApplyResources(this.panel0x2C40Sub0Eq2, "panel0x2C40Sub0Eq2");
            this.panel0x2C40Sub0Eq2.Name = "panel0x2C40Sub0Eq2";
            // 
            // calculationControlFormula2Panel0x2C40Sub0Eq2
            // 
            resources.ApplyResources(this.calculationControlFormula2Panel0x2C40Sub0Eq2, "calculationControlFormula2Panel0x2C40Sub0Eq2");
            this.calculationControlFormula2Panel0x2C40Sub0Eq2.Name = "calculationControlFormula2Panel0x2C40Sub0Eq2";
            // 
            // panel2C42Sub16EqRotaryOrNotExist
            // 
            this.panel2C42Sub16EqRotaryOrNotExist.Controls.Add(this.parameterControl0x2C41Sub2P2);
            this.panel2C42Sub16EqRotaryOrNotExist.Controls.Add(this.parameterControl0x2C41Sub3P2);
            resources.ApplyResources(this.panel2C42Sub16EqRotaryOrNotExist, "panel2C42Sub16EqRotaryOrNotExist");
            this.panel2C42Sub16EqRotaryOrNotExist.Name = "panel2C42Sub16EqRotaryOrNotExist";
            // 
            // parameterControl0x2C41Sub2P2
            // 
            this.parameterControl0x2C41Sub2P2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C41Sub2P2, "parameterControl0x2C41Sub2P2");
            this.parameterControl0x2C41Sub2P2.Name = "parameterControl0x2C41Sub2P2";
            this.parameterControl0x2C41Sub2P2.ParameterId = "I2C41:2";
            this.parameterControl0x2C41Sub2P2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C41Sub3P2
            // 
            this.parameterControl0x2C41Sub3P2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C41Sub3P2, "parameterControl0x2C41Sub3P2");
            this.parameterControl0x2C41Sub3P2.Name = "parameterControl0x2C41Sub3P2";
            this.parameterControl0x2C41Sub3P2.ParameterId = "I2C41:3";
            this.parameterControl0x2C41Sub3P2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel2C42Sub16VisibleElseP2
            // 
            this.panel2C42Sub16VisibleElseP2.Controls.Add(this.parameterControl0x2C41Sub10P2Else);
            this.panel2C42Sub16VisibleElseP2.Controls.Add(this.parameterControl0x2C41Sub2P2Else);
            this.panel2C42Sub16VisibleElseP2.Controls.Add(this.parameterControl0x2C41Sub3P2Else);
            resources.ApplyResources(this.panel2C42Sub16VisibleElseP2, "panel2C42Sub16VisibleElseP2");
            this.panel2C42Sub16VisibleElseP2.Name = "panel2C42Sub16VisibleElseP2";
            // 
            // parameterControl0x2C41Sub10P2Else
            // 
            resources.ApplyResources(this.parameterControl0x2C41Sub10P2Else, "parameterControl0x2C41Sub10P2Else");
            this.parameterControl0x2C41Sub10P2Else.Name = "parameterControl0x2C41Sub10P2Else";
            this.parameterControl0x2C41Sub10P2Else.ParameterId = "I2C41:10";
            this.parameterControl0x2C41Sub10P2Else.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C41Sub2P2Else
            // 
            this.parameterControl0x2C41Sub2P2Else.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C41Sub2P2Else, "parameterControl0x2C41Sub2P2Else");
            this.parameterControl0x2C41Sub2P2Else.Name = "parameterControl0x2C41Sub2P2Else";
            this.parameterControl0x2C41Sub2P2Else.ParameterId = "I2C41:2";
            this.parameterControl0x2C41Sub2P2Else.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C41Sub3P2Else
            // 
            this.parameterControl0x2C41Sub3P2Else.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C41Sub3P2Else, "parameterControl0x2C41Sub3P2Else");
            this.parameterControl0x2C41Sub3P2Else.Name = "parameterControl0x2C41Sub3P2Else";
            this.parameterControl0x2C41Sub3P2Else.ParameterId = "I2C41:3";
            this.parameterControl0x2C41Sub3P2Else.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ShieldP2
            // 
            resources.ApplyResources(this.ShieldP2, "ShieldP2");
            this.ShieldP2.Name = "ShieldP2";
            // 
            // ledControl0x2C41Sub8P2
            // 
            this.ledControl0x2C41Sub8P2.BitExpression = null;
            resources.ApplyResources(this.ledControl0x2C41Sub8P2, "ledControl0x2C41Sub8P2");
            this.ledControl0x2C41Sub8P2.Name = "ledControl0x2C41Sub8P2";
            this.ledControl0x2C41Sub8P2.ParameterId = "I2C41:8";
            this.ledControl0x2C41Sub8P2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C41Sub1P2
            // 
            this.parameterControl0x2C41Sub1P2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C41Sub1P2, "parameterControl0x2C41Sub1P2");
            this.parameterControl0x2C41Sub1P2.Name = "parameterControl0x2C41Sub1P2";
            this.parameterControl0x2C41Sub1P2.ParameterId = "I2C41:1";
            this.parameterControl0x2C41Sub1P2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C41Sub7P2
            // 
            this.parameterControl0x2C41Sub7P2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C41Sub7P2, "parameterControl0x2C41Sub7P2");
            this.parameterControl0x2C41Sub7P2.Name = "parameterControl0x2C41Sub7P2";
            this.parameterControl0x2C41Sub7P2.ParameterId = "I2C41:7";
            this.parameterControl0x2C41Sub7P2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C41Sub5P2
            // 
            this.parameterControl0x2C41Sub5P2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C41Sub5P2, "parameterControl0x2C41Sub5P2");
            this.parameterControl0x2C41Sub5P2.Name = "parameterControl0x2C41Sub5P2";
            this.parameterControl0x2C41Sub5P2.ParameterId = "I2C41:5";
            this.parameterControl0x2C41Sub5P2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label8P2
            // 
            resources.ApplyResources(this.label8P2, "label8P2");
            this.label8P2.Name = "label8P2";
            // 
            // label9P2
            // 
            resources.ApplyResources(this.label9P2, "label9P2");
            this.label9P2.Name = "label9P2";
            // 
            // pictureBoxP2
            // 
            this.pictureBoxP2.Image = (System.Drawing.Image) Resource.Hiperface_absolute_value_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBoxP2, "pictureBoxP2");
            this.pictureBoxP2.Name = "pictureBoxP2";
            this.pictureBoxP2.TabStop = false;
            // 
            // panel0x2C40Sub0Eq3
            // 
            this.panel0x2C40Sub0Eq3.Controls.Add(this.parameterControl0x2C42Sub1P3);
            this.panel0x2C40Sub0Eq3.Controls.Add(this.buttonCalculateP3);
            this.panel0x2C40Sub0Eq3.Controls.Add(this.label5P3);
            this.panel0x2C40Sub0Eq3.Controls.Add(this.label15P3);
            this.panel0x2C40Sub0Eq3.Controls.Add(this.label24P3);
            this.panel0x2C40Sub0Eq3.Controls.Add(this.pictureBoxP3);
            resources.ApplyResources(this.panel0x2C40Sub0Eq3, "panel0x2C40Sub0Eq3");
            this.panel0x2C40Sub0Eq3.Name = "panel0x2C40Sub0Eq3";
            // 
            // parameterControl0x2C42Sub1P3
            // 
            resources.ApplyResources(this.parameterControl0x2C42Sub1P3, "parameterControl0x2C42Sub1P3");
            this.parameterControl0x2C42Sub1P3.Name = "parameterControl0x2C42Sub1P3";
            this.parameterControl0x2C42Sub1P3.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1P3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // buttonCalculateP3
            // 
            resources.ApplyResources(this.buttonCalculateP3, "buttonCalculateP3");
            this.buttonCalculateP3.Name = "buttonCalculateP3";
            this.buttonCalculateP3.UseVisualStyleBackColor = true;
            this.buttonCalculateP3.Click += new System.EventHandler(this.buttonCalculateVariant1_Click);
            // 
            // label5P3
            // 
            resources.ApplyResources(this.label5P3, "label5P3");
            this.label5P3.Name = "label5P3";
            // 
            // label15P3
            // 
            resources.ApplyResources(this.label15P3, "label15P3");
            this.label15P3.Name = "label15P3";
            // 
            // label24P3
            // 
            resources.ApplyResources(this.label24P3, "label24P3");
            this.label24P3.Name = "label24P3";
            // 
            // pictureBoxP3
            // 
            this.pictureBoxP3.Image = (System.Drawing.Image) Resource.TTL_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBoxP3, "pictureBoxP3");
            this.pictureBoxP3.Name = "pictureBoxP3";
            this.pictureBoxP3.TabStop = false;
            // 
            // panel0x2C40Sub0Eq4
            // 
            this.panel0x2C40Sub0Eq4.Controls.Add(this.panel0x2C48Sub10Eq4);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.buttonCalculateP4);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.parameterControl0x2C46Sub0Eq4);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.label42);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.label0x2C48Sub10Eq4_a);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.label0x2C48Sub10Eq4_b);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.parameterControl0x2C42Sub1Eq4);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.label41);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.parameterControl0x2C48Sub9Eq4);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.pictureBox16);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.label40);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.parameterControl0x2C48Sub4Eq4);
            this.panel0x2C40Sub0Eq4.Controls.Add(this.parameterControl0x2C48Sub3Eq4);
            resources.ApplyResources(this.panel0x2C40Sub0Eq4, "panel0x2C40Sub0Eq4");
            this.panel0x2C40Sub0Eq4.Name = "panel0x2C40Sub0Eq4";
            // 
            // panel0x2C48Sub10Eq4
            // 
            this.panel0x2C48Sub10Eq4.Controls.Add(this.parameterControl0x2C48Sub10Eq4);
            this.panel0x2C48Sub10Eq4.Controls.Add(this.label44);
            resources.ApplyResources(this.panel0x2C48Sub10Eq4, "panel0x2C48Sub10Eq4");
            this.panel0x2C48Sub10Eq4.Name = "panel0x2C48Sub10Eq4";
            // 
            // parameterControl0x2C48Sub10Eq4
            // 
            this.parameterControl0x2C48Sub10Eq4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Above;
            resources.ApplyResources(this.parameterControl0x2C48Sub10Eq4, "parameterControl0x2C48Sub10Eq4");
            this.parameterControl0x2C48Sub10Eq4.Name = "parameterControl0x2C48Sub10Eq4";
            this.parameterControl0x2C48Sub10Eq4.ParameterId = "I2C48:10";
            this.parameterControl0x2C48Sub10Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub10Eq4.UnitText = "";
            // 
            // label44
            // 
            resources.ApplyResources(this.label44, "label44");
            this.label44.Name = "label44";
            // 
            // buttonCalculateP4
            // 
            resources.ApplyResources(this.buttonCalculateP4, "buttonCalculateP4");
            this.buttonCalculateP4.Name = "buttonCalculateP4";
            this.buttonCalculateP4.UseVisualStyleBackColor = true;
            this.buttonCalculateP4.Click += new System.EventHandler(this.buttonCalculateVariant1_Click);
            // 
            // parameterControl0x2C46Sub0Eq4
            // 
            this.parameterControl0x2C46Sub0Eq4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C46Sub0Eq4, "parameterControl0x2C46Sub0Eq4");
            this.parameterControl0x2C46Sub0Eq4.Name = "parameterControl0x2C46Sub0Eq4";
            this.parameterControl0x2C46Sub0Eq4.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label42
            // 
            resources.ApplyResources(this.label42, "label42");
            this.label42.Name = "label42";
            // 
            // label0x2C48Sub10Eq4_a
            // 
            resources.ApplyResources(this.label0x2C48Sub10Eq4_a, "label0x2C48Sub10Eq4_a");
            this.label0x2C48Sub10Eq4_a.Name = "label0x2C48Sub10Eq4_a";
            // 
            // label0x2C48Sub10Eq4_b
            // 
            resources.ApplyResources(this.label0x2C48Sub10Eq4_b, "label0x2C48Sub10Eq4_b");
            this.label0x2C48Sub10Eq4_b.Name = "label0x2C48Sub10Eq4_b";
            // 
            // parameterControl0x2C42Sub1Eq4
            // 
            resources.ApplyResources(this.parameterControl0x2C42Sub1Eq4, "parameterControl0x2C42Sub1Eq4");
            this.parameterControl0x2C42Sub1Eq4.Name = "parameterControl0x2C42Sub1Eq4";
            this.parameterControl0x2C42Sub1Eq4.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1Eq4.UnitText = "";
            // 
            // label41
            // 
            resources.ApplyResources(this.label41, "label41");
            this.label41.Name = "label41";
            // 
            // parameterControl0x2C48Sub9Eq4
            // 
            this.parameterControl0x2C48Sub9Eq4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Above;
            resources.ApplyResources(this.parameterControl0x2C48Sub9Eq4, "parameterControl0x2C48Sub9Eq4");
            this.parameterControl0x2C48Sub9Eq4.Name = "parameterControl0x2C48Sub9Eq4";
            this.parameterControl0x2C48Sub9Eq4.ParameterId = "I2C48:9";
            this.parameterControl0x2C48Sub9Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub9Eq4.UnitText = "";
            // 
            // pictureBox16
            // 
            this.pictureBox16.Image = (System.Drawing.Image) Resource.EnDat_2_x_SinCos_absolute_encoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox16, "pictureBox16");
            this.pictureBox16.Name = "pictureBox16";
            this.pictureBox16.TabStop = false;
            // 
            // label40
            // 
            resources.ApplyResources(this.label40, "label40");
            this.label40.Name = "label40";
            // 
            // parameterControl0x2C48Sub4Eq4
            // 
            this.parameterControl0x2C48Sub4Eq4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C48Sub4Eq4, "parameterControl0x2C48Sub4Eq4");
            this.parameterControl0x2C48Sub4Eq4.Name = "parameterControl0x2C48Sub4Eq4";
            this.parameterControl0x2C48Sub4Eq4.ParameterId = "I2C48:4";
            this.parameterControl0x2C48Sub4Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C48Sub3Eq4
            // 
            this.parameterControl0x2C48Sub3Eq4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C48Sub3Eq4, "parameterControl0x2C48Sub3Eq4");
            this.parameterControl0x2C48Sub3Eq4.Name = "parameterControl0x2C48Sub3Eq4";
            this.parameterControl0x2C48Sub3Eq4.ParameterId = "I2C48:3";
            this.parameterControl0x2C48Sub3Eq4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C40Sub0Eq5
            // 
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C46Sub0P5);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.panelSSL5);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControll0x2C4ASub23);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControll0x2C4ASub22);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label23);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.panelInfoSsiEncoder);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.pictureBox9);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.pictureBox8);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label22);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub13);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub12);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub8);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label20);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label21);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label18);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label17);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label16);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.label14);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub5);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub9);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub2);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.pictureBox6);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.pictureBox5);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub4);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub3);
            this.panel0x2C40Sub0Eq5.Controls.Add(this.parameterControl0x2C4ASub1);
            resources.ApplyResources(this.panel0x2C40Sub0Eq5, "panel0x2C40Sub0Eq5");
            this.panel0x2C40Sub0Eq5.Name = "panel0x2C40Sub0Eq5";
            // 
            // parameterControl0x2C46Sub0P5
            // 
            this.parameterControl0x2C46Sub0P5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C46Sub0P5, "parameterControl0x2C46Sub0P5");
            this.parameterControl0x2C46Sub0P5.Name = "parameterControl0x2C46Sub0P5";
            this.parameterControl0x2C46Sub0P5.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0P5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panelSSL5
            // 
            this.panelSSL5.Controls.Add(this.parameterControl0x2C40Sub20_panelSSL5);
            this.panelSSL5.Controls.Add(this.parameterControl0x2C42Sub16_panelSSL5);
            this.panelSSL5.Controls.Add(this.label9);
            this.panelSSL5.Controls.Add(this.parameterControl0x2C40Sub0_panelSSl5);
            this.panelSSL5.Controls.Add(this.parameterControl0x2C42Sub2_panelSSL5);
            resources.ApplyResources(this.panelSSL5, "panelSSL5");
            this.panelSSL5.Name = "panelSSL5";
            // 
            // parameterControl0x2C40Sub20_panelSSL5
            // 
            this.parameterControl0x2C40Sub20_panelSSL5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C40Sub20_panelSSL5, "parameterControl0x2C40Sub20_panelSSL5");
            this.parameterControl0x2C40Sub20_panelSSL5.Name = "parameterControl0x2C40Sub20_panelSSL5";
            this.parameterControl0x2C40Sub20_panelSSL5.ParameterId = "I2C4A:20";
            this.parameterControl0x2C40Sub20_panelSSL5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C42Sub16_panelSSL5
            // 
            this.parameterControl0x2C42Sub16_panelSSL5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C42Sub16_panelSSL5, "parameterControl0x2C42Sub16_panelSSL5");
            this.parameterControl0x2C42Sub16_panelSSL5.Name = "parameterControl0x2C42Sub16_panelSSL5";
            this.parameterControl0x2C42Sub16_panelSSL5.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub16_panelSSL5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // parameterControl0x2C40Sub0_panelSSl5
            // 
            this.parameterControl0x2C40Sub0_panelSSl5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C40Sub0_panelSSl5, "parameterControl0x2C40Sub0_panelSSl5");
            this.parameterControl0x2C40Sub0_panelSSl5.Name = "parameterControl0x2C40Sub0_panelSSl5";
            this.parameterControl0x2C40Sub0_panelSSl5.ParameterId = "I2C40:0";
            this.parameterControl0x2C40Sub0_panelSSl5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C42Sub2_panelSSL5
            // 
            this.parameterControl0x2C42Sub2_panelSSL5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C42Sub2_panelSSL5, "parameterControl0x2C42Sub2_panelSSL5");
            this.parameterControl0x2C42Sub2_panelSSL5.Name = "parameterControl0x2C42Sub2_panelSSL5";
            this.parameterControl0x2C42Sub2_panelSSL5.ParameterId = "I2C42:2";
            this.parameterControl0x2C42Sub2_panelSSL5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControll0x2C4ASub23
            // 
            this.parameterControll0x2C4ASub23.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControll0x2C4ASub23, "parameterControll0x2C4ASub23");
            this.parameterControll0x2C4ASub23.Name = "parameterControll0x2C4ASub23";
            this.parameterControll0x2C4ASub23.ParameterId = "I2C4A:23";
            this.parameterControll0x2C4ASub23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControll0x2C4ASub22
            // 
            this.parameterControll0x2C4ASub22.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControll0x2C4ASub22, "parameterControll0x2C4ASub22");
            this.parameterControll0x2C4ASub22.Name = "parameterControll0x2C4ASub22";
            this.parameterControll0x2C4ASub22.ParameterId = "I2C4A:22";
            this.parameterControll0x2C4ASub22.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label23
            // 
            resources.ApplyResources(this.label23, "label23");
            this.label23.Name = "label23";
            // 
            // panelInfoSsiEncoder
            // 
            this.panelInfoSsiEncoder.Controls.Add(this.label19);
            this.panelInfoSsiEncoder.Controls.Add(this.pictureBoxMessageWarning);
            resources.ApplyResources(this.panelInfoSsiEncoder, "panelInfoSsiEncoder");
            this.panelInfoSsiEncoder.Name = "panelInfoSsiEncoder";
            // 
            // label19
            // 
            resources.ApplyResources(this.label19, "label19");
            this.label19.Name = "label19";
            // 
            // pictureBoxMessageWarning
            // 
            this.pictureBoxMessageWarning.Image = (System.Drawing.Image) Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBoxMessageWarning, "pictureBoxMessageWarning");
            this.pictureBoxMessageWarning.Name = "pictureBoxMessageWarning";
            this.pictureBoxMessageWarning.TabStop = false;
            // 
            // pictureBox9
            // 
            this.pictureBox9.Image = (System.Drawing.Image) Resource.reference_B_16x16;
            resources.ApplyResources(this.pictureBox9, "pictureBox9");
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.TabStop = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = (System.Drawing.Image) Resource.reference_A_16x16;
            resources.ApplyResources(this.pictureBox8, "pictureBox8");
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.TabStop = false;
            // 
            // label22
            // 
            resources.ApplyResources(this.label22, "label22");
            this.label22.Name = "label22";
            // 
            // parameterControl0x2C4ASub13
            // 
            this.parameterControl0x2C4ASub13.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C4ASub13, "parameterControl0x2C4ASub13");
            this.parameterControl0x2C4ASub13.Name = "parameterControl0x2C4ASub13";
            this.parameterControl0x2C4ASub13.ParameterId = "I2C4A:13";
            this.parameterControl0x2C4ASub13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub12
            // 
            this.parameterControl0x2C4ASub12.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C4ASub12, "parameterControl0x2C4ASub12");
            this.parameterControl0x2C4ASub12.Name = "parameterControl0x2C4ASub12";
            this.parameterControl0x2C4ASub12.ParameterId = "I2C4A:12";
            this.parameterControl0x2C4ASub12.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub8
            // 
            this.parameterControl0x2C4ASub8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C4ASub8, "parameterControl0x2C4ASub8");
            this.parameterControl0x2C4ASub8.Name = "parameterControl0x2C4ASub8";
            this.parameterControl0x2C4ASub8.ParameterId = "I2C4A:8";
            this.parameterControl0x2C4ASub8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label20
            // 
            resources.ApplyResources(this.label20, "label20");
            this.label20.Name = "label20";
            // 
            // label21
            // 
            resources.ApplyResources(this.label21, "label21");
            this.label21.Name = "label21";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // parameterControl0x2C4ASub5
            // 
            this.parameterControl0x2C4ASub5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C4ASub5, "parameterControl0x2C4ASub5");
            this.parameterControl0x2C4ASub5.Name = "parameterControl0x2C4ASub5";
            this.parameterControl0x2C4ASub5.ParameterId = "I2C4A:5";
            this.parameterControl0x2C4ASub5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub9
            // 
            this.parameterControl0x2C4ASub9.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C4ASub9, "parameterControl0x2C4ASub9");
            this.parameterControl0x2C4ASub9.Name = "parameterControl0x2C4ASub9";
            this.parameterControl0x2C4ASub9.ParameterId = "I2C4A:9";
            this.parameterControl0x2C4ASub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub2
            // 
            this.parameterControl0x2C4ASub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C4ASub2, "parameterControl0x2C4ASub2");
            this.parameterControl0x2C4ASub2.Name = "parameterControl0x2C4ASub2";
            this.parameterControl0x2C4ASub2.ParameterId = "I2C4A:2";
            this.parameterControl0x2C4ASub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = (System.Drawing.Image) Resource.SSI_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox6, "pictureBox6");
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.TabStop = false;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = (System.Drawing.Image) Resource.SSI_telegram_350x75;
            resources.ApplyResources(this.pictureBox5, "pictureBox5");
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.TabStop = false;
            // 
            // parameterControl0x2C4ASub4
            // 
            this.parameterControl0x2C4ASub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C4ASub4, "parameterControl0x2C4ASub4");
            this.parameterControl0x2C4ASub4.Name = "parameterControl0x2C4ASub4";
            this.parameterControl0x2C4ASub4.ParameterId = "I2C4A:4";
            this.parameterControl0x2C4ASub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub3
            // 
            this.parameterControl0x2C4ASub3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C4ASub3, "parameterControl0x2C4ASub3");
            this.parameterControl0x2C4ASub3.Name = "parameterControl0x2C4ASub3";
            this.parameterControl0x2C4ASub3.ParameterId = "I2C4A:3";
            this.parameterControl0x2C4ASub3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub1
            // 
            this.parameterControl0x2C4ASub1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C4ASub1, "parameterControl0x2C4ASub1");
            this.parameterControl0x2C4ASub1.Name = "parameterControl0x2C4ASub1";
            this.parameterControl0x2C4ASub1.ParameterId = "I2C4A:1";
            this.parameterControl0x2C4ASub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C40Sub0Eq6
            // 
            this.panel0x2C40Sub0Eq6.Controls.Add(this.panelSSIEncoderP6);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl0x2C4ASub23);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl0x2C4ASub22);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label25);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.pictureBox10);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.pictureBox11);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label26);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl1);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl2);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl3);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label27);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label28);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label29);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label30);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label31);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.label32);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl4);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl5);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl6);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.pictureBox12);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.pictureBox7);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl7);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl8);
            this.panel0x2C40Sub0Eq6.Controls.Add(this.parameterControl9);
            resources.ApplyResources(this.panel0x2C40Sub0Eq6, "panel0x2C40Sub0Eq6");
            this.panel0x2C40Sub0Eq6.Name = "panel0x2C40Sub0Eq6";
            // 
            // panelSSIEncoderP6
            // 
            this.panelSSIEncoderP6.Controls.Add(this.label4);
            this.panelSSIEncoderP6.Controls.Add(this.pictureBox1);
            resources.ApplyResources(this.panelSSIEncoderP6, "panelSSIEncoderP6");
            this.panelSSIEncoderP6.Name = "panelSSIEncoderP6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = (System.Drawing.Image) Resource.message_warning_40x40;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // parameterControl0x2C4ASub23
            // 
            this.parameterControl0x2C4ASub23.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C4ASub23, "parameterControl0x2C4ASub23");
            this.parameterControl0x2C4ASub23.Name = "parameterControl0x2C4ASub23";
            this.parameterControl0x2C4ASub23.ParameterId = "I2C4A:23";
            this.parameterControl0x2C4ASub23.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4ASub22
            // 
            this.parameterControl0x2C4ASub22.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl0x2C4ASub22, "parameterControl0x2C4ASub22");
            this.parameterControl0x2C4ASub22.Name = "parameterControl0x2C4ASub22";
            this.parameterControl0x2C4ASub22.ParameterId = "I2C4A:22";
            this.parameterControl0x2C4ASub22.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // pictureBox10
            // 
            this.pictureBox10.Image = (System.Drawing.Image) Resource.reference_B_16x16;
            resources.ApplyResources(this.pictureBox10, "pictureBox10");
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.TabStop = false;
            // 
            // pictureBox11
            // 
            this.pictureBox11.Image = (System.Drawing.Image) Resource.reference_A_16x16;
            resources.ApplyResources(this.pictureBox11, "pictureBox11");
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.TabStop = false;
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // parameterControl1
            // 
            this.parameterControl1.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl1, "parameterControl1");
            this.parameterControl1.Name = "parameterControl1";
            this.parameterControl1.ParameterId = "I2C4A:13";
            this.parameterControl1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl2
            // 
            this.parameterControl2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl2, "parameterControl2");
            this.parameterControl2.Name = "parameterControl2";
            this.parameterControl2.ParameterId = "I2C4A:12";
            this.parameterControl2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl3
            // 
            this.parameterControl3.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl3, "parameterControl3");
            this.parameterControl3.Name = "parameterControl3";
            this.parameterControl3.ParameterId = "I2C4A:8";
            this.parameterControl3.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label27
            // 
            resources.ApplyResources(this.label27, "label27");
            this.label27.Name = "label27";
            // 
            // label28
            // 
            resources.ApplyResources(this.label28, "label28");
            this.label28.Name = "label28";
            // 
            // label29
            // 
            resources.ApplyResources(this.label29, "label29");
            this.label29.Name = "label29";
            // 
            // label30
            // 
            resources.ApplyResources(this.label30, "label30");
            this.label30.Name = "label30";
            // 
            // label31
            // 
            resources.ApplyResources(this.label31, "label31");
            this.label31.Name = "label31";
            // 
            // label32
            // 
            resources.ApplyResources(this.label32, "label32");
            this.label32.Name = "label32";
            // 
            // parameterControl4
            // 
            this.parameterControl4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl4, "parameterControl4");
            this.parameterControl4.Name = "parameterControl4";
            this.parameterControl4.ParameterId = "I2C4A:5";
            this.parameterControl4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl5
            // 
            this.parameterControl5.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl5, "parameterControl5");
            this.parameterControl5.Name = "parameterControl5";
            this.parameterControl5.ParameterId = "I2C4A:9";
            this.parameterControl5.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl6
            // 
            this.parameterControl6.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl6, "parameterControl6");
            this.parameterControl6.Name = "parameterControl6";
            this.parameterControl6.ParameterId = "I2C4A:2";
            this.parameterControl6.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // pictureBox12
            // 
            this.pictureBox12.Image = (System.Drawing.Image) Resource.SinCos_SSI_EncoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox12, "pictureBox12");
            this.pictureBox12.Name = "pictureBox12";
            this.pictureBox12.TabStop = false;
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = (System.Drawing.Image) Resource.SSI_telegram_350x75;
            resources.ApplyResources(this.pictureBox7, "pictureBox7");
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.TabStop = false;
            // 
            // parameterControl7
            // 
            this.parameterControl7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl7, "parameterControl7");
            this.parameterControl7.Name = "parameterControl7";
            this.parameterControl7.ParameterId = "I2C4A:4";
            this.parameterControl7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl8
            // 
            this.parameterControl8.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl8, "parameterControl8");
            this.parameterControl8.Name = "parameterControl8";
            this.parameterControl8.ParameterId = "I2C4A:3";
            this.parameterControl8.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl9
            // 
            this.parameterControl9.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Hidden;
            resources.ApplyResources(this.parameterControl9, "parameterControl9");
            this.parameterControl9.Name = "parameterControl9";
            this.parameterControl9.ParameterId = "I2C4A:1";
            this.parameterControl9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // panel0x2C40Sub0Eq7
            // 
            this.panel0x2C40Sub0Eq7.Controls.Add(this.calculationControlPanel0x2C40SubEq7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.panel_Eq7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.panelParameter2C42Sub1AndCalculateButtonP7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.parameterControl0x2C48Sub10Eq7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.parameterControl0x2C48Sub9Eq7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.label45);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.label43);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.parameterControl0x2C46Sub0Eq7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.label48);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.pictureBox17);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.label49);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.parameterControl0x2C48Sub4Eq7);
            this.panel0x2C40Sub0Eq7.Controls.Add(this.parameterControl0x2C48Sub3Eq7);
            resources.ApplyResources(this.panel0x2C40Sub0Eq7, "panel0x2C40Sub0Eq7");
            this.panel0x2C40Sub0Eq7.Name = "panel0x2C40Sub0Eq7";
            // 
            // calculationControlPanel0x2C40SubEq7
            // 
            resources.ApplyResources(this.calculationControlPanel0x2C40SubEq7, "calculationControlPanel0x2C40SubEq7");
            this.calculationControlPanel0x2C40SubEq7.Name = "calculationControlPanel0x2C40SubEq7";
            // 
            // panel_Eq7
            // 
            this.panel_Eq7.Controls.Add(this.label8);
            this.panel_Eq7.Controls.Add(this.label7);
            this.panel_Eq7.Controls.Add(this.label6);
            this.panel_Eq7.Controls.Add(this.label5);
            this.panel_Eq7.Controls.Add(this.parameterControl0x2C48Sub12Eq7);
            this.panel_Eq7.Controls.Add(this.parameterControl0x2C48Sub14Eq7);
            resources.ApplyResources(this.panel_Eq7, "panel_Eq7");
            this.panel_Eq7.Name = "panel_Eq7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // parameterControl0x2C48Sub12Eq7
            // 
            this.parameterControl0x2C48Sub12Eq7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Above;
            resources.ApplyResources(this.parameterControl0x2C48Sub12Eq7, "parameterControl0x2C48Sub12Eq7");
            this.parameterControl0x2C48Sub12Eq7.Name = "parameterControl0x2C48Sub12Eq7";
            this.parameterControl0x2C48Sub12Eq7.ParameterId = "I2C48:12";
            this.parameterControl0x2C48Sub12Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub12Eq7.UnitText = "";
            // 
            // parameterControl0x2C48Sub14Eq7
            // 
            this.parameterControl0x2C48Sub14Eq7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Above;
            resources.ApplyResources(this.parameterControl0x2C48Sub14Eq7, "parameterControl0x2C48Sub14Eq7");
            this.parameterControl0x2C48Sub14Eq7.Name = "parameterControl0x2C48Sub14Eq7";
            this.parameterControl0x2C48Sub14Eq7.ParameterId = "I2C48:14";
            this.parameterControl0x2C48Sub14Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub14Eq7.UnitText = "";
            // 
            // panelParameter2C42Sub1AndCalculateButtonP7
            // 
            this.panelParameter2C42Sub1AndCalculateButtonP7.Controls.Add(this.parameterControl0x2C42Sub1_Eq7);
            this.panelParameter2C42Sub1AndCalculateButtonP7.Controls.Add(this.buttonCalculateP7);
            resources.ApplyResources(this.panelParameter2C42Sub1AndCalculateButtonP7, "panelParameter2C42Sub1AndCalculateButtonP7");
            this.panelParameter2C42Sub1AndCalculateButtonP7.Name = "panelParameter2C42Sub1AndCalculateButtonP7";
            // 
            // parameterControl0x2C42Sub1_Eq7
            // 
            resources.ApplyResources(this.parameterControl0x2C42Sub1_Eq7, "parameterControl0x2C42Sub1_Eq7");
            this.parameterControl0x2C42Sub1_Eq7.Name = "parameterControl0x2C42Sub1_Eq7";
            this.parameterControl0x2C42Sub1_Eq7.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1_Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // buttonCalculateP7
            // 
            resources.ApplyResources(this.buttonCalculateP7, "buttonCalculateP7");
            this.buttonCalculateP7.Name = "buttonCalculateP7";
            this.buttonCalculateP7.UseVisualStyleBackColor = true;
            this.buttonCalculateP7.Click += new System.EventHandler(this.buttonCalculateVariant2_Click);
            // 
            // parameterControl0x2C48Sub10Eq7
            // 
            resources.ApplyResources(this.parameterControl0x2C48Sub10Eq7, "parameterControl0x2C48Sub10Eq7");
            this.parameterControl0x2C48Sub10Eq7.Name = "parameterControl0x2C48Sub10Eq7";
            this.parameterControl0x2C48Sub10Eq7.ParameterId = "I2C48:10";
            this.parameterControl0x2C48Sub10Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub10Eq7.UnitText = "";
            // 
            // parameterControl0x2C48Sub9Eq7
            // 
            this.parameterControl0x2C48Sub9Eq7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Above;
            resources.ApplyResources(this.parameterControl0x2C48Sub9Eq7, "parameterControl0x2C48Sub9Eq7");
            this.parameterControl0x2C48Sub9Eq7.Name = "parameterControl0x2C48Sub9Eq7";
            this.parameterControl0x2C48Sub9Eq7.ParameterId = "I2C48:9";
            this.parameterControl0x2C48Sub9Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub9Eq7.UnitText = "";
            // 
            // label45
            // 
            resources.ApplyResources(this.label45, "label45");
            this.label45.Name = "label45";
            // 
            // label43
            // 
            resources.ApplyResources(this.label43, "label43");
            this.label43.Name = "label43";
            // 
            // parameterControl0x2C46Sub0Eq7
            // 
            this.parameterControl0x2C46Sub0Eq7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.LeftWide;
            resources.ApplyResources(this.parameterControl0x2C46Sub0Eq7, "parameterControl0x2C46Sub0Eq7");
            this.parameterControl0x2C46Sub0Eq7.Name = "parameterControl0x2C46Sub0Eq7";
            this.parameterControl0x2C46Sub0Eq7.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label48
            // 
            resources.ApplyResources(this.label48, "label48");
            this.label48.Name = "label48";
            // 
            // pictureBox17
            // 
            this.pictureBox17.Image = (System.Drawing.Image) Resource.EnDat_2_2_absolute_encoderSubD15_175x150;
            resources.ApplyResources(this.pictureBox17, "pictureBox17");
            this.pictureBox17.Name = "pictureBox17";
            this.pictureBox17.TabStop = false;
            // 
            // label49
            // 
            resources.ApplyResources(this.label49, "label49");
            this.label49.Name = "label49";
            // 
            // parameterControl0x2C48Sub4Eq7
            // 
            this.parameterControl0x2C48Sub4Eq7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C48Sub4Eq7, "parameterControl0x2C48Sub4Eq7");
            this.parameterControl0x2C48Sub4Eq7.Name = "parameterControl0x2C48Sub4Eq7";
            this.parameterControl0x2C48Sub4Eq7.ParameterId = "I2C48:4";
            this.parameterControl0x2C48Sub4Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C48Sub3Eq7
            // 
            this.parameterControl0x2C48Sub3Eq7.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C48Sub3Eq7, "parameterControl0x2C48Sub3Eq7");
            this.parameterControl0x2C48Sub3Eq7.Name = "parameterControl0x2C48Sub3Eq7";
            this.parameterControl0x2C48Sub3Eq7.ParameterId = "I2C48:3";
            this.parameterControl0x2C48Sub3Eq7.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // toolTipBtnCalculate
            // 
            this.toolTipBtnCalculate.ShowAlways = true;
            // 
            // parameterValueComponent0x2C4CSub7
            // 
            this.parameterValueComponent0x2C4CSub7.ParameterId = "I2C4C:7";
            this.parameterValueComponent0x2C4CSub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C4CSub7.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2C4CSub7_ParameterResultNotified);
            // 
            // parameterValueComponent0x608FSub1
            // 
            this.parameterValueComponent0x608FSub1.ParameterId = "I608F:1";
            this.parameterValueComponent0x608FSub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x608FSub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x608FSub1_ParameterResultNotified);
            // 
            // parameterValueComponent0x2DE1Sub1
            // 
            this.parameterValueComponent0x2DE1Sub1.ParameterId = "I2DE1:1";
            this.parameterValueComponent0x2DE1Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DE1Sub1.ParameterResultNotified += new System.EventHandler<Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs>(this.parameterValueComponent0x2DE1Sub1_ParameterResultNotified);
            // 
            // expandablePanelOctX109EnDat3
            // 
            this.expandablePanelOctX109EnDat3.Controls.Add(this.parameterControl0x2C4CSub4);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.parameterControl0x2C4CSub2);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.parameterControl0x2C42Sub016);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.parameterControl0x2DE1Sub1Read);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.encoderMovementCalculationControlPanelEnDat);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.panel2ofEnDat3);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.pictureBox19);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.label15);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.pictureBox4);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.label24);
            this.expandablePanelOctX109EnDat3.Controls.Add(this.pictureBox18);
            resources.ApplyResources(this.expandablePanelOctX109EnDat3, "expandablePanelOctX109EnDat3");
            this.expandablePanelOctX109EnDat3.ExpandedHeight = 325;
            this.expandablePanelOctX109EnDat3.Name = "expandablePanelOctX109EnDat3";
            // 
            // parameterControl0x2C4CSub4
            // 
            this.parameterControl0x2C4CSub4.AllowEdit = false;
            this.parameterControl0x2C4CSub4.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C4CSub4, "parameterControl0x2C4CSub4");
            this.parameterControl0x2C4CSub4.Name = "parameterControl0x2C4CSub4";
            this.parameterControl0x2C4CSub4.ParameterId = "I2C4C:4";
            this.parameterControl0x2C4CSub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C4CSub2
            // 
            this.parameterControl0x2C4CSub2.AllowEdit = false;
            this.parameterControl0x2C4CSub2.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C4CSub2, "parameterControl0x2C4CSub2");
            this.parameterControl0x2C4CSub2.Name = "parameterControl0x2C4CSub2";
            this.parameterControl0x2C4CSub2.ParameterId = "I2C4C:2";
            this.parameterControl0x2C4CSub2.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2C42Sub016
            // 
            this.parameterControl0x2C42Sub016.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2C42Sub016, "parameterControl0x2C42Sub016");
            this.parameterControl0x2C42Sub016.Name = "parameterControl0x2C42Sub016";
            this.parameterControl0x2C42Sub016.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub016.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterControl0x2DE1Sub1Read
            // 
            this.parameterControl0x2DE1Sub1Read.AllowEdit = false;
            this.parameterControl0x2DE1Sub1Read.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Left;
            resources.ApplyResources(this.parameterControl0x2DE1Sub1Read, "parameterControl0x2DE1Sub1Read");
            this.parameterControl0x2DE1Sub1Read.Name = "parameterControl0x2DE1Sub1Read";
            this.parameterControl0x2DE1Sub1Read.ParameterId = "I2DE1:1";
            this.parameterControl0x2DE1Sub1Read.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // encoderMovementCalculationControlPanelEnDat
            // 
            resources.ApplyResources(this.encoderMovementCalculationControlPanelEnDat, "encoderMovementCalculationControlPanelEnDat");
            this.encoderMovementCalculationControlPanelEnDat.Name = "encoderMovementCalculationControlPanelEnDat";
            // 
            // panel2ofEnDat3
            // 
            this.panel2ofEnDat3.Controls.Add(this.parameterControl0x2C4CSub9);
            this.panel2ofEnDat3.Controls.Add(this.label52);
            this.panel2ofEnDat3.Controls.Add(this.label56);
            resources.ApplyResources(this.panel2ofEnDat3, "panel2ofEnDat3");
            this.panel2ofEnDat3.Name = "panel2ofEnDat3";
            // 
            // parameterControl0x2C4CSub9
            // 
            this.parameterControl0x2C4CSub9.AllowEdit = false;
            this.parameterControl0x2C4CSub9.LanrovelLayout = Lanrovel.Gui.ParameterToolbox.LabelPosition.Top;
            resources.ApplyResources(this.parameterControl0x2C4CSub9, "parameterControl0x2C4CSub9");
            this.parameterControl0x2C4CSub9.Name = "parameterControl0x2C4CSub9";
            this.parameterControl0x2C4CSub9.ParameterId = "I2C4C:9";
            this.parameterControl0x2C4CSub9.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // label52
            // 
            this.label52.AutoEllipsis = true;
            resources.ApplyResources(this.label52, "label52");
            this.label52.Name = "label52";
            // 
            // label56
            // 
            this.label56.AutoEllipsis = true;
            resources.ApplyResources(this.label56, "label56");
            this.label56.Name = "label56";
            // 
            // pictureBox19
            // 
            this.pictureBox19.Image = (System.Drawing.Image) Resource.i900_X109_125x150;
            resources.ApplyResources(this.pictureBox19, "pictureBox19");
            this.pictureBox19.Name = "pictureBox19";
            this.pictureBox19.TabStop = false;
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // pictureBox4
            // 
            resources.ApplyResources(this.pictureBox4, "pictureBox4");
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // pictureBox18
            // 
            resources.ApplyResources(this.pictureBox18, "pictureBox18");
            this.pictureBox18.Name = "pictureBox18";
            this.pictureBox18.TabStop = false;
            // 
            // MotorFeedbackControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.expandablePanelPolePositionMonitoring);
            this.Controls.Add(this.expandablePanelPolePositionIdentification);
            this.Controls.Add(this.expandablePanelCableCheck);
            this.Controls.Add(this.expandablePanelOctX109EnDat3);
            this.Controls.Add(this.expandablePanelOctX109HiperfaceDsl);
            this.Controls.Add(this.expandablePanelSlotAHTL);
            this.Controls.Add(this.expandablePanelSlotASinCosHiperfaceSsiTtl);
            this.Controls.Add(this.expandablePanelSlotAResolver);
            this.Controls.Add(this.panelTop);
            this.Name = "MotorFeedbackControl";
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.expandablePanelSlotAResolver, 0);
            this.Controls.SetChildIndex(this.expandablePanelSlotASinCosHiperfaceSsiTtl, 0);
            this.Controls.SetChildIndex(this.expandablePanelSlotAHTL, 0);
            this.Controls.SetChildIndex(this.expandablePanelOctX109HiperfaceDsl, 0);
            this.Controls.SetChildIndex(this.expandablePanelOctX109EnDat3, 0);
            this.Controls.SetChildIndex(this.expandablePanelCableCheck, 0);
            this.Controls.SetChildIndex(this.expandablePanelPolePositionIdentification, 0);
            this.Controls.SetChildIndex(this.expandablePanelPolePositionMonitoring, 0);
            this.expandablePanelPolePositionMonitoring.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            this.expandablePanelPolePositionIdentification.ResumeLayout(false);
            this.expandablePanelPolePositionIdentification.PerformLayout();
            this.panel360Electrical.ResumeLayout(false);
            this.panelWithMinMovement.ResumeLayout(false);
            this.panelRadioButtons.ResumeLayout(false);
            this.panelRadioButtons.PerformLayout();
            this.expandablePanelCableCheck.ResumeLayout(false);
            this.expandablePanelOctX109HiperfaceDsl.ResumeLayout(false);
            this.expandablePanelOctX109HiperfaceDsl.PerformLayout();
            this.panel0x2c48Sub16Eq0.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxI900X109)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessageInfo)).EndInit();
            this.expandablePanelSlotAResolver.ResumeLayout(false);
            this.expandablePanelSlotAResolver.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxi950Feedback)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelDigitalFrequencyHint.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.expandablePanelSlotAHTL.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panelHTL3.ResumeLayout(false);
            this.panelHTL3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox15)).EndInit();
            this.panelHTL2.ResumeLayout(false);
            this.panelHTL2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox14)).EndInit();
            this.panelHTL1.ResumeLayout(false);
            this.panelHTL1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox24)).EndInit();
            this.warningHTLpanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox25)).EndInit();
            this.expandablePanelSlotASinCosHiperfaceSsiTtl.ResumeLayout(false);
            this.panelSelectButton.ResumeLayout(false);
            this.panelCommonParameters.ResumeLayout(false);
            this.panel0x2C40Sub0EqElse.ResumeLayout(false);
            this.panelParameter2C42Sub1AndCalculateButton.ResumeLayout(false);
            this.panelParameter2C42Sub1AndCalculateButtonP5.ResumeLayout(false);
            this.panelParameter2C46Sub0.ResumeLayout(false);
            this.panel0x2C40Sub0Eq1.ResumeLayout(false);
            this.panel0x2C40Sub0Eq1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxP1)).EndInit();
            this.panel0x2C40Sub0Eq2.ResumeLayout(false);
            this.panel0x2C40Sub0Eq2.PerformLayout();
            this.panel2C42Sub16EqRotaryOrNotExist.ResumeLayout(false);
            this.panel2C42Sub16VisibleElseP2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxP2)).EndInit();
            this.panel0x2C40Sub0Eq3.ResumeLayout(false);
            this.panel0x2C40Sub0Eq3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxP3)).EndInit();
            this.panel0x2C40Sub0Eq4.ResumeLayout(false);
            this.panel0x2C40Sub0Eq4.PerformLayout();
            this.panel0x2C48Sub10Eq4.ResumeLayout(false);
            this.panel0x2C48Sub10Eq4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox16)).EndInit();
            this.panel0x2C40Sub0Eq5.ResumeLayout(false);
            this.panel0x2C40Sub0Eq5.PerformLayout();
            this.panelSSL5.ResumeLayout(false);
            this.panelInfoSsiEncoder.ResumeLayout(false);
            this.panelInfoSsiEncoder.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMessageWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            this.panel0x2C40Sub0Eq6.ResumeLayout(false);
            this.panel0x2C40Sub0Eq6.PerformLayout();
            this.panelSSIEncoderP6.ResumeLayout(false);
            this.panelSSIEncoderP6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            this.panel0x2C40Sub0Eq7.ResumeLayout(false);
            this.panel0x2C40Sub0Eq7.PerformLayout();
            this.panel_Eq7.ResumeLayout(false);
            this.panel_Eq7.PerformLayout();
            this.panelParameter2C42Sub1AndCalculateButtonP7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox17)).EndInit();
            this.expandablePanelOctX109EnDat3.ResumeLayout(false);
            this.panel2ofEnDat3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox19)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox18)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
