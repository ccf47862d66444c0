// Written for the build: the designer part of the i750 motor feedback page, which no part holds, from the fields
// its other parts declare and use: each control named as they call it, the parameter controls and value components
// bound by their names (0x2C42Sub16 is 0x2C42:16) to the page's parameter monitor, the four value component
// handlers and the panels' tooltip handler joined. The layout is lost: the controls stand in a flow panel.
using System.Windows.Forms;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.ParameterDialogs.Devicei750.Common;
using Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback;

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback
{
    public partial class MotorFeedbackControl
    {
        private FlowLayoutPanel layoutPanel;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.layoutPanel = new FlowLayoutPanel { Name = "layoutPanel", Dock = DockStyle.Fill, AutoScroll = true };
            this.panelTop = new Panel { Name = "panelTop" };
            this.labelHeaderInfo = new Label { Name = "labelHeaderInfo" };
            this.parameterControl0x2DDFSub7 = new ParameterControl { Name = "parameterControl0x2DDFSub7" };
            this.parameterControl0x2DDFSub5 = new ParameterControl { Name = "parameterControl0x2DDFSub5" };
            this.parameterControl0x6064Sub0 = new ParameterControl { Name = "parameterControl0x6064Sub0" };
            this.parameterControl0x606CSub0 = new ParameterControl { Name = "parameterControl0x606CSub0" };
            this.parameterControl0x2DE1Sub1 = new ParameterControl { Name = "parameterControl0x2DE1Sub1" };
            this.parameterControl0x2C45Sub0 = new ParameterControl { Name = "parameterControl0x2C45Sub0" };
            this.pictureBoxFeedback = new PictureBox { Name = "pictureBoxFeedback" };
            this.labelTwoCableTechnology = new Label { Name = "labelTwoCableTechnology" };
            this.labelOneCableTechnology = new Label { Name = "labelOneCableTechnology" };
            this.labelBottomView = new Label { Name = "labelBottomView" };
            this.labelFrontView = new Label { Name = "labelFrontView" };
            this.expandablePanelResolverX7 = new ExpandablePanel { Name = "expandablePanelResolverX7" };
            this.label4 = new Label { Name = "label4" };
            this.label3 = new Label { Name = "label3" };
            this.pictureBox2 = new PictureBox { Name = "pictureBox2" };
            this.parameterControl0x2C46Sub0 = new ParameterControl { Name = "parameterControl0x2C46Sub0" };
            this.parameterControl0x2C43Sub0 = new ParameterControl { Name = "parameterControl0x2C43Sub0" };
            this.label2 = new Label { Name = "label2" };
            this.expandablePanel1SinCosHiperfaceSsiTtlX8 = new ExpandablePanel { Name = "expandablePanel1SinCosHiperfaceSsiTtlX8" };
            this.expandablePanelOctX109HiperfaceDsl = new ExpandablePanel { Name = "expandablePanelOctX109HiperfaceDsl" };
            this.pictureBoxI750X109 = new PictureBox { Name = "pictureBoxI750X109" };
            this.label9 = new Label { Name = "label9" };
            this.parameterControl0x2C4BSub8 = new ParameterControl { Name = "parameterControl0x2C4BSub8" };
            this.parameterControl0x2C4BSub5 = new ParameterControl { Name = "parameterControl0x2C4BSub5" };
            this.parameterControl0x2C4BSub7 = new ParameterControl { Name = "parameterControl0x2C4BSub7" };
            this.parameterControl0x2DE1Sub1ReadOnly = new ParameterControl { Name = "parameterControl0x2DE1Sub1ReadOnly" };
            this.pictureBoxMessageInfo = new PictureBox { Name = "pictureBoxMessageInfo" };
            this.labelMessageInfo = new Label { Name = "labelMessageInfo" };
            this.expandablePanelCableCheck = new ExpandablePanel { Name = "expandablePanelCableCheck" };
            this.ledControl2 = new LedControl { Name = "ledControl2" };
            this.ledControl1 = new LedControl { Name = "ledControl1" };
            this.buttonExecuteCableCheck = new Button { Name = "buttonExecuteCableCheck" };
            this.parCtrl_2C64_1_CableCheck = new ParameterControl { Name = "parCtrl_2C64_1_CableCheck" };
            this.expandablePanelPolePositionIdentification = new ExpandablePanel { Name = "expandablePanelPolePositionIdentification" };
            this.buttonIdentifyPolePosition = new Button { Name = "buttonIdentifyPolePosition" };
            this.parameterControl0x2C03Sub4 = new ParameterControl { Name = "parameterControl0x2C03Sub4" };
            this.parameterControl0x2C03Sub2 = new ParameterControl { Name = "parameterControl0x2C03Sub2" };
            this.panel360Electrical = new Panel { Name = "panel360Electrical" };
            this.parameterControl0x2C61Sub5 = new ParameterControl { Name = "parameterControl0x2C61Sub5" };
            this.parameterControl0x2C61Sub4 = new ParameterControl { Name = "parameterControl0x2C61Sub4" };
            this.parameterControl0x2C61Sub3 = new ParameterControl { Name = "parameterControl0x2C61Sub3" };
            this.parameterControl0x2C61Sub2 = new ParameterControl { Name = "parameterControl0x2C61Sub2" };
            this.parameterControl0x2C61Sub1 = new ParameterControl { Name = "parameterControl0x2C61Sub1" };
            this.label360 = new Label { Name = "label360" };
            this.panelRadioButtons = new Panel { Name = "panelRadioButtons" };
            this.radioButtonWithoutMovement = new RadioButton { Name = "radioButtonWithoutMovement" };
            this.radioButtonWithMinMovement = new RadioButton { Name = "radioButtonWithMinMovement" };
            this.radioButton360Electrical = new RadioButton { Name = "radioButton360Electrical" };
            this.label11 = new Label { Name = "label11" };
            this.label10 = new Label { Name = "label10" };
            this.expandablePanelPolePositionMonitoring = new ExpandablePanel { Name = "expandablePanelPolePositionMonitoring" };
            this.label12 = new Label { Name = "label12" };
            this.pictureBox5 = new PictureBox { Name = "pictureBox5" };
            this.ledControl3 = new LedControl { Name = "ledControl3" };
            this.parameterControl1 = new ParameterControl { Name = "parameterControl1" };
            this.parameterValueComponent0x2C40Sub0 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C41Sub8 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DDFSub5 = new ParameterValueComponent(this.components);
            this.toolTipBtnSelectResolver = new ToolTip(this.components);
            this.toolTipBtnSelectEncoder = new ToolTip(this.components);
            this.toolTipBtnIdentifyPolePosition = new ToolTip(this.components);
            this.toolTipForDisabledButtons = new ToolTip(this.components);
            this.toolTipBtnExecuteCableCheck = new ToolTip(this.components);
            this.parameterValueComponent0x6041Sub0 = new ParameterValueComponent(this.components);
            this.panelWithMinMovement = new Panel { Name = "panelWithMinMovement" };
            this.parameterControl0x2C62Sub6 = new ParameterControl { Name = "parameterControl0x2C62Sub6" };
            this.parameterControl0x2C62Sub5 = new ParameterControl { Name = "parameterControl0x2C62Sub5" };
            this.parameterControl0x2C62Sub4 = new ParameterControl { Name = "parameterControl0x2C62Sub4" };
            this.parameterControl0x2C62Sub3 = new ParameterControl { Name = "parameterControl0x2C62Sub3" };
            this.parameterControl0x2C62Sub2 = new ParameterControl { Name = "parameterControl0x2C62Sub2" };
            this.parameterControl0x2C62Sub1 = new ParameterControl { Name = "parameterControl0x2C62Sub1" };
            this.labelWithoutMovement = new Label { Name = "labelWithoutMovement" };
            this.labelMinMovement = new Label { Name = "labelMinMovement" };
            this.devicei750VisualisationControl1 = new Devicei750VisualisationControl { Name = "devicei750VisualisationControl1" };
            this.parameterValueComponent0x2004Sub0 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DDFSub6 = new ParameterValueComponent(this.components);
            this.panel2DE1Sub1Information = new Panel { Name = "panel2DE1Sub1Information" };
            this.parameterControl0x2C61Sub6 = new ParameterControl { Name = "parameterControl0x2C61Sub6" };
            this.parameterValueComponent0x2C61Sub3 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DDFSub7 = new ParameterValueComponent(this.components);
            this.panel0x2C40Sub0EqElse = new Panel { Name = "panel0x2C40Sub0EqElse" };
            this.parameterControl0x2C42Sub1EqElse = new ParameterControl { Name = "parameterControl0x2C42Sub1EqElse" };
            this.panel0x2C40Sub0Eq7 = new Panel { Name = "panel0x2C40Sub0Eq7" };
            this.parameterControl0x2C48Sub10Eq7 = new ParameterControl { Name = "parameterControl0x2C48Sub10Eq7" };
            this.parameterControl0x2C48Sub9Eq7 = new ParameterControl { Name = "parameterControl0x2C48Sub9Eq7" };
            this.label45 = new Label { Name = "label45" };
            this.label43 = new Label { Name = "label43" };
            this.parameterControl0x2C46Sub0Eq7 = new ParameterControl { Name = "parameterControl0x2C46Sub0Eq7" };
            this.label48 = new Label { Name = "label48" };
            this.pictureBox17 = new PictureBox { Name = "pictureBox17" };
            this.label49 = new Label { Name = "label49" };
            this.parameterControl0x2C48Sub4Eq7 = new ParameterControl { Name = "parameterControl0x2C48Sub4Eq7" };
            this.parameterControl0x2C48Sub3Eq7 = new ParameterControl { Name = "parameterControl0x2C48Sub3Eq7" };
            this.panel0x2C40Sub0Eq6 = new Panel { Name = "panel0x2C40Sub0Eq6" };
            this.panelSSIEncoderP6 = new Panel { Name = "panelSSIEncoderP6" };
            this.label1 = new Label { Name = "label1" };
            this.pictureBox1 = new PictureBox { Name = "pictureBox1" };
            this.parameterControl0x2C4ASub23 = new ParameterControl { Name = "parameterControl0x2C4ASub23" };
            this.parameterControl0x2C4ASub22 = new ParameterControl { Name = "parameterControl0x2C4ASub22" };
            this.label25 = new Label { Name = "label25" };
            this.pictureBox10 = new PictureBox { Name = "pictureBox10" };
            this.pictureBox11 = new PictureBox { Name = "pictureBox11" };
            this.label26 = new Label { Name = "label26" };
            this.parameterControl2 = new ParameterControl { Name = "parameterControl2" };
            this.parameterControl3 = new ParameterControl { Name = "parameterControl3" };
            this.parameterControl4 = new ParameterControl { Name = "parameterControl4" };
            this.label27 = new Label { Name = "label27" };
            this.label28 = new Label { Name = "label28" };
            this.label29 = new Label { Name = "label29" };
            this.label30 = new Label { Name = "label30" };
            this.label31 = new Label { Name = "label31" };
            this.label32 = new Label { Name = "label32" };
            this.parameterControl5 = new ParameterControl { Name = "parameterControl5" };
            this.parameterControl6 = new ParameterControl { Name = "parameterControl6" };
            this.parameterControl7 = new ParameterControl { Name = "parameterControl7" };
            this.pictureBox12 = new PictureBox { Name = "pictureBox12" };
            this.pictureBox7 = new PictureBox { Name = "pictureBox7" };
            this.parameterControl8 = new ParameterControl { Name = "parameterControl8" };
            this.parameterControl9 = new ParameterControl { Name = "parameterControl9" };
            this.parameterControl10 = new ParameterControl { Name = "parameterControl10" };
            this.panel0x2C40Sub0Eq5 = new Panel { Name = "panel0x2C40Sub0Eq5" };
            this.parameterControll0x2C4ASub23 = new ParameterControl { Name = "parameterControll0x2C4ASub23" };
            this.parameterControll0x2C4ASub22 = new ParameterControl { Name = "parameterControll0x2C4ASub22" };
            this.label23 = new Label { Name = "label23" };
            this.panelInfoSsiEncoder = new Panel { Name = "panelInfoSsiEncoder" };
            this.label19 = new Label { Name = "label19" };
            this.pictureBoxMessageWarning = new PictureBox { Name = "pictureBoxMessageWarning" };
            this.pictureBox9 = new PictureBox { Name = "pictureBox9" };
            this.pictureBox8 = new PictureBox { Name = "pictureBox8" };
            this.label22 = new Label { Name = "label22" };
            this.parameterControl0x2C4ASub13 = new ParameterControl { Name = "parameterControl0x2C4ASub13" };
            this.parameterControl0x2C4ASub12 = new ParameterControl { Name = "parameterControl0x2C4ASub12" };
            this.parameterControl0x2C4ASub8 = new ParameterControl { Name = "parameterControl0x2C4ASub8" };
            this.label20P5 = new Label { Name = "label20P5" };
            this.label21P5 = new Label { Name = "label21P5" };
            this.label18P5 = new Label { Name = "label18P5" };
            this.label17P5 = new Label { Name = "label17P5" };
            this.label16P5 = new Label { Name = "label16P5" };
            this.label14P5 = new Label { Name = "label14P5" };
            this.parameterControl0x2C4ASub5 = new ParameterControl { Name = "parameterControl0x2C4ASub5" };
            this.parameterControl0x2C4ASub9 = new ParameterControl { Name = "parameterControl0x2C4ASub9" };
            this.parameterControl0x2C4ASub2 = new ParameterControl { Name = "parameterControl0x2C4ASub2" };
            this.pictureBox6 = new PictureBox { Name = "pictureBox6" };
            this.pictureBox3 = new PictureBox { Name = "pictureBox3" };
            this.parameterControl0x2C4ASub4 = new ParameterControl { Name = "parameterControl0x2C4ASub4" };
            this.parameterControl0x2C4ASub3 = new ParameterControl { Name = "parameterControl0x2C4ASub3" };
            this.parameterControl0x2C4ASub1 = new ParameterControl { Name = "parameterControl0x2C4ASub1" };
            this.panel0x2C40Sub0Eq4 = new Panel { Name = "panel0x2C40Sub0Eq4" };
            this.parameterControl0x2C46Sub0Eq4 = new ParameterControl { Name = "parameterControl0x2C46Sub0Eq4" };
            this.label42 = new Label { Name = "label42" };
            this.label0x2C48Sub10Eq4_a = new Label { Name = "label0x2C48Sub10Eq4_a" };
            this.label0x2C48Sub10Eq4_b = new Label { Name = "label0x2C48Sub10Eq4_b" };
            this.parameterControl0x2C42Sub1Eq4 = new ParameterControl { Name = "parameterControl0x2C42Sub1Eq4" };
            this.label41 = new Label { Name = "label41" };
            this.parameterControl0x2C48Sub9Eq4 = new ParameterControl { Name = "parameterControl0x2C48Sub9Eq4" };
            this.pictureBox16 = new PictureBox { Name = "pictureBox16" };
            this.label40 = new Label { Name = "label40" };
            this.parameterControl0x2C48Sub4Eq4 = new ParameterControl { Name = "parameterControl0x2C48Sub4Eq4" };
            this.parameterControl0x2C48Sub3Eq4 = new ParameterControl { Name = "parameterControl0x2C48Sub3Eq4" };
            this.panel0x2C40Sub0Eq3 = new Panel { Name = "panel0x2C40Sub0Eq3" };
            this.parameterControl0x2C42Sub1P3 = new ParameterControl { Name = "parameterControl0x2C42Sub1P3" };
            this.buttonCalculateP3 = new Button { Name = "buttonCalculateP3" };
            this.label5P3 = new Label { Name = "label5P3" };
            this.label15P3 = new Label { Name = "label15P3" };
            this.label24P3 = new Label { Name = "label24P3" };
            this.pictureBoxP3 = new PictureBox { Name = "pictureBoxP3" };
            this.panel0x2C40Sub0Eq2 = new Panel { Name = "panel0x2C40Sub0Eq2" };
            this.panel2C42Sub16EqRotaryOrNotExist = new Panel { Name = "panel2C42Sub16EqRotaryOrNotExist" };
            this.parameterControl0x2C41Sub2P2 = new ParameterControl { Name = "parameterControl0x2C41Sub2P2" };
            this.parameterControl0x2C41Sub3P2 = new ParameterControl { Name = "parameterControl0x2C41Sub3P2" };
            this.panel2C42Sub16VisibleElseP2 = new Panel { Name = "panel2C42Sub16VisibleElseP2" };
            this.parameterControl0x2C41Sub10P2Else = new ParameterControl { Name = "parameterControl0x2C41Sub10P2Else" };
            this.parameterControl0x2C41Sub2P2Else = new ParameterControl { Name = "parameterControl0x2C41Sub2P2Else" };
            this.parameterControl0x2C41Sub3P2Else = new ParameterControl { Name = "parameterControl0x2C41Sub3P2Else" };
            this.ShieldP2 = new Label { Name = "ShieldP2" };
            this.ledControl0x2C41Sub8P2 = new LedControl { Name = "ledControl0x2C41Sub8P2" };
            this.parameterControl0x2C41Sub1P2 = new ParameterControl { Name = "parameterControl0x2C41Sub1P2" };
            this.parameterControl0x2C41Sub7P2 = new ParameterControl { Name = "parameterControl0x2C41Sub7P2" };
            this.parameterControl0x2C41Sub5P2 = new ParameterControl { Name = "parameterControl0x2C41Sub5P2" };
            this.label8P2 = new Label { Name = "label8P2" };
            this.label9P2 = new Label { Name = "label9P2" };
            this.pictureBoxP2 = new PictureBox { Name = "pictureBoxP2" };
            this.panel0x2C40Sub0Eq1 = new Panel { Name = "panel0x2C40Sub0Eq1" };
            this.labelFrontViewP1 = new Label { Name = "labelFrontViewP1" };
            this.labelP1 = new Label { Name = "labelP1" };
            this.labelShieldP1 = new Label { Name = "labelShieldP1" };
            this.pictureBoxP1 = new PictureBox { Name = "pictureBoxP1" };
            this.panelParameter2C42Sub1AndCalculateButtonP5 = new Panel { Name = "panelParameter2C42Sub1AndCalculateButtonP5" };
            this.parameterControl0x2C42Sub1P5 = new ParameterControl { Name = "parameterControl0x2C42Sub1P5" };
            this.buttonCalculateP5 = new Button { Name = "buttonCalculateP5" };
            this.panelParameter2C42Sub1AndCalculateButton = new Panel { Name = "panelParameter2C42Sub1AndCalculateButton" };
            this.parameterControl0x2C42Sub1 = new ParameterControl { Name = "parameterControl0x2C42Sub1" };
            this.buttonCalculate = new Button { Name = "buttonCalculate" };
            this.panelParameter2C46Sub0 = new Panel { Name = "panelParameter2C46Sub0" };
            this.parameterControl0x2C46Sub0P1 = new ParameterControl { Name = "parameterControl0x2C46Sub0P1" };
            this.panelCommonParameters = new Panel { Name = "panelCommonParameters" };
            this.parameterControl0x2C42Sub16 = new ParameterControl { Name = "parameterControl0x2C42Sub16" };
            this.labelResultingParameter = new Label { Name = "labelResultingParameter" };
            this.parameterControl0x2C40Sub0 = new ParameterControl { Name = "parameterControl0x2C40Sub0" };
            this.parameterControl0x2C42Sub2 = new ParameterControl { Name = "parameterControl0x2C42Sub2" };
            this.panelSelectButton = new Panel { Name = "panelSelectButton" };
            this.buttonSelectEncoder = new Button { Name = "buttonSelectEncoder" };
            this.toolTipBtnCalculate = new ToolTip(this.components);
            this.parameterValueComponent0x2C42Sub16 = new ParameterValueComponent(this.components);
            this.buttonCalculateP4 = new Button { Name = "buttonCalculateP4" };
            this.panel0x2C48Sub10Eq4 = new Panel { Name = "panel0x2C48Sub10Eq4" };
            this.parameterControl0x2C48Sub10Eq4 = new ParameterControl { Name = "parameterControl0x2C48Sub10Eq4" };
            this.label44 = new Label { Name = "label44" };
            this.panel_Eq7 = new Panel { Name = "panel_Eq7" };
            this.label8 = new Label { Name = "label8" };
            this.label7 = new Label { Name = "label7" };
            this.label6 = new Label { Name = "label6" };
            this.label5 = new Label { Name = "label5" };
            this.parameterControl0x2C48Sub12Eq7 = new ParameterControl { Name = "parameterControl0x2C48Sub12Eq7" };
            this.parameterControl0x2C48Sub14Eq7 = new ParameterControl { Name = "parameterControl0x2C48Sub14Eq7" };
            this.panelParameter2C42Sub1AndCalculateButtonP7 = new Panel { Name = "panelParameter2C42Sub1AndCalculateButtonP7" };
            this.parameterControl0x2C42Sub1_Eq7 = new ParameterControl { Name = "parameterControl0x2C42Sub1_Eq7" };
            this.buttonCalculateP7 = new Button { Name = "buttonCalculateP7" };
            this.panelSSL5 = new Panel { Name = "panelSSL5" };
            this.parameterControl0x2C4ASub20 = new ParameterControl { Name = "parameterControl0x2C4ASub20" };
            this.parameterControl0x2C42Sub16_panelSSL5 = new ParameterControl { Name = "parameterControl0x2C42Sub16_panelSSL5" };
            this.label13 = new Label { Name = "label13" };
            this.parameterControl0x2C40Sub0_panelSSL5 = new ParameterControl { Name = "parameterControl0x2C40Sub0_panelSSL5" };
            this.parameterControl0x2C42Sub2_panelSSL5 = new ParameterControl { Name = "parameterControl0x2C42Sub2_panelSSL5" };
            this.parameterControl0x2C46Sub0P5 = new ParameterControl { Name = "parameterControl0x2C46Sub0P5" };
            this.expandablePanelOctX109EnDat3 = new ExpandablePanel { Name = "expandablePanelOctX109EnDat3" };
            this.parameterControl0x2C4CSub4 = new ParameterControl { Name = "parameterControl0x2C4CSub4" };
            this.parameterControl0x2C4CSub2 = new ParameterControl { Name = "parameterControl0x2C4CSub2" };
            this.parameterControl0x2C42Sub016 = new ParameterControl { Name = "parameterControl0x2C42Sub016" };
            this.parameterControl0x2DE1Sub1Read = new ParameterControl { Name = "parameterControl0x2DE1Sub1Read" };
            this.panel2ofEnDat3 = new Panel { Name = "panel2ofEnDat3" };
            this.parameterControl0x2C4CSub9 = new ParameterControl { Name = "parameterControl0x2C4CSub9" };
            this.label52 = new Label { Name = "label52" };
            this.label56 = new Label { Name = "label56" };
            this.label15 = new Label { Name = "label15" };
            this.label24 = new Label { Name = "label24" };
            this.pictureBox18 = new PictureBox { Name = "pictureBox18" };
            this.parameterValueComponent0x608FSub1 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x2C4CSub7 = new ParameterValueComponent(this.components);
            this.pictureBox13 = new PictureBox { Name = "pictureBox13" };
            this.parameterValueComponent0x2DE1Sub1 = new ParameterValueComponent(this.components);
            this.parameterControl0x608FSun001 = new ParameterControl { Name = "parameterControl0x608FSun001" };
            this.calculationControlPanel0x2C40SubEq7 = new EncoderMovementCalculationControlPanel { Name = "calculationControlPanel0x2C40SubEq7" };
            this.calculationControlFormula2Panel0x2C40Sub0Eq2 = new EncoderMovementCalculationControlPanelPlus10 { Name = "calculationControlFormula2Panel0x2C40Sub0Eq2" };
            this.panel0x2c48Sub16Eq0 = new Panel { Name = "panel0x2c48Sub16Eq0" };
            this.parameterControl2C4BSub005 = new ParameterControl { Name = "parameterControl2C4BSub005" };
            this.label47 = new Label { Name = "label47" };
            this.labelMeasurementStep = new Label { Name = "labelMeasurementStep" };
            this.calculationControleExpandablePanelOct = new EncoderMovementCalculationControlPanel { Name = "calculationControleExpandablePanelOct" };
            this.parameterControl0x2C42Sub0016 = new ParameterControl { Name = "parameterControl0x2C42Sub0016" };
            this.encoderMovementCalculationControlPanelEnDat = new EncoderMovementCalculationControlPanel { Name = "encoderMovementCalculationControlPanelEnDat" };
            this.parameterControl0x2DDFSub7.ParameterId = "I2DDF:7";
            this.parameterControl0x2DDFSub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2DDFSub5.ParameterId = "I2DDF:5";
            this.parameterControl0x2DDFSub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x6064Sub0.ParameterId = "I6064:0";
            this.parameterControl0x6064Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x606CSub0.ParameterId = "I606C:0";
            this.parameterControl0x606CSub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2DE1Sub1.ParameterId = "I2DE1:1";
            this.parameterControl0x2DE1Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C45Sub0.ParameterId = "I2C45:0";
            this.parameterControl0x2C45Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.expandablePanelResolverX7.MouseMove += this.ExpandablePanel_MouseMove;
            this.parameterControl0x2C46Sub0.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C43Sub0.ParameterId = "I2C43:0";
            this.parameterControl0x2C43Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.expandablePanel1SinCosHiperfaceSsiTtlX8.MouseMove += this.ExpandablePanel_MouseMove;
            this.expandablePanelOctX109HiperfaceDsl.MouseMove += this.ExpandablePanel_MouseMove;
            this.parameterControl0x2C4BSub8.ParameterId = "I2C4B:8";
            this.parameterControl0x2C4BSub8.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4BSub5.ParameterId = "I2C4B:5";
            this.parameterControl0x2C4BSub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4BSub7.ParameterId = "I2C4B:7";
            this.parameterControl0x2C4BSub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2DE1Sub1ReadOnly.ParameterId = "I2DE1:1";
            this.parameterControl0x2DE1Sub1ReadOnly.ParameterMonitor = this.parameterMonitorComponent;
            this.expandablePanelCableCheck.MouseMove += this.ExpandablePanel_MouseMove;
            this.parCtrl_2C64_1_CableCheck.ParameterId = "I2C64:1";
            this.parCtrl_2C64_1_CableCheck.ParameterMonitor = this.parameterMonitorComponent;
            this.expandablePanelPolePositionIdentification.MouseMove += this.ExpandablePanel_MouseMove;
            this.parameterControl0x2C03Sub4.ParameterId = "I2C03:4";
            this.parameterControl0x2C03Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C03Sub2.ParameterId = "I2C03:2";
            this.parameterControl0x2C03Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C61Sub5.ParameterId = "I2C61:5";
            this.parameterControl0x2C61Sub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C61Sub4.ParameterId = "I2C61:4";
            this.parameterControl0x2C61Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C61Sub3.ParameterId = "I2C61:3";
            this.parameterControl0x2C61Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C61Sub2.ParameterId = "I2C61:2";
            this.parameterControl0x2C61Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C61Sub1.ParameterId = "I2C61:1";
            this.parameterControl0x2C61Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.expandablePanelPolePositionMonitoring.MouseMove += this.ExpandablePanel_MouseMove;
            this.parameterValueComponent0x2C40Sub0.ParameterId = "I2C40:0";
            this.parameterValueComponent0x2C40Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C40Sub0.ParameterResultNotified += this.ParameterValueComponent0x2C40Sub0_ParameterResultNotified;
            this.parameterValueComponent0x2C41Sub8.ParameterId = "I2C41:8";
            this.parameterValueComponent0x2C41Sub8.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C41Sub8.ParameterResultNotified += this.ParameterValueComponent0x2C41Sub8_ParameterResultNotified;
            this.parameterValueComponent0x2DDFSub5.ParameterId = "I2DDF:5";
            this.parameterValueComponent0x2DDFSub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DDFSub5.ParameterResultNotified += this.ParameterValueComponent0x2DDFSub5_ParameterResultNotified;
            this.parameterValueComponent0x6041Sub0.ParameterId = "I6041:0";
            this.parameterValueComponent0x6041Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x6041Sub0.ParameterResultNotified += this.ParameterValueComponent0x6041Sub0_ParameterResultNotified;
            this.parameterControl0x2C62Sub6.ParameterId = "I2C62:6";
            this.parameterControl0x2C62Sub6.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C62Sub5.ParameterId = "I2C62:5";
            this.parameterControl0x2C62Sub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C62Sub4.ParameterId = "I2C62:4";
            this.parameterControl0x2C62Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C62Sub3.ParameterId = "I2C62:3";
            this.parameterControl0x2C62Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C62Sub2.ParameterId = "I2C62:2";
            this.parameterControl0x2C62Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C62Sub1.ParameterId = "I2C62:1";
            this.parameterControl0x2C62Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2004Sub0.ParameterId = "I2004:0";
            this.parameterValueComponent0x2004Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DDFSub6.ParameterId = "I2DDF:6";
            this.parameterValueComponent0x2DDFSub6.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C61Sub6.ParameterId = "I2C61:6";
            this.parameterControl0x2C61Sub6.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C61Sub3.ParameterId = "I2C61:3";
            this.parameterValueComponent0x2C61Sub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DDFSub7.ParameterId = "I2DDF:7";
            this.parameterValueComponent0x2DDFSub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1EqElse.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1EqElse.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub10Eq7.ParameterId = "I2C48:10";
            this.parameterControl0x2C48Sub10Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub9Eq7.ParameterId = "I2C48:9";
            this.parameterControl0x2C48Sub9Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C46Sub0Eq7.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub4Eq7.ParameterId = "I2C48:4";
            this.parameterControl0x2C48Sub4Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub3Eq7.ParameterId = "I2C48:3";
            this.parameterControl0x2C48Sub3Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub23.ParameterId = "I2C4A:23";
            this.parameterControl0x2C4ASub23.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub22.ParameterId = "I2C4A:22";
            this.parameterControl0x2C4ASub22.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControll0x2C4ASub23.ParameterId = "I2C4A:23";
            this.parameterControll0x2C4ASub23.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControll0x2C4ASub22.ParameterId = "I2C4A:22";
            this.parameterControll0x2C4ASub22.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub13.ParameterId = "I2C4A:13";
            this.parameterControl0x2C4ASub13.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub12.ParameterId = "I2C4A:12";
            this.parameterControl0x2C4ASub12.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub8.ParameterId = "I2C4A:8";
            this.parameterControl0x2C4ASub8.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub5.ParameterId = "I2C4A:5";
            this.parameterControl0x2C4ASub5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub9.ParameterId = "I2C4A:9";
            this.parameterControl0x2C4ASub9.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub2.ParameterId = "I2C4A:2";
            this.parameterControl0x2C4ASub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub4.ParameterId = "I2C4A:4";
            this.parameterControl0x2C4ASub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub3.ParameterId = "I2C4A:3";
            this.parameterControl0x2C4ASub3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub1.ParameterId = "I2C4A:1";
            this.parameterControl0x2C4ASub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C46Sub0Eq4.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1Eq4.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub9Eq4.ParameterId = "I2C48:9";
            this.parameterControl0x2C48Sub9Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub4Eq4.ParameterId = "I2C48:4";
            this.parameterControl0x2C48Sub4Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub3Eq4.ParameterId = "I2C48:3";
            this.parameterControl0x2C48Sub3Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1P3.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1P3.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub2P2.ParameterId = "I2C41:2";
            this.parameterControl0x2C41Sub2P2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub3P2.ParameterId = "I2C41:3";
            this.parameterControl0x2C41Sub3P2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub10P2Else.ParameterId = "I2C41:10";
            this.parameterControl0x2C41Sub10P2Else.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub2P2Else.ParameterId = "I2C41:2";
            this.parameterControl0x2C41Sub2P2Else.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub3P2Else.ParameterId = "I2C41:3";
            this.parameterControl0x2C41Sub3P2Else.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x2C41Sub8P2.ParameterId = "I2C41:8";
            this.ledControl0x2C41Sub8P2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub1P2.ParameterId = "I2C41:1";
            this.parameterControl0x2C41Sub1P2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub7P2.ParameterId = "I2C41:7";
            this.parameterControl0x2C41Sub7P2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C41Sub5P2.ParameterId = "I2C41:5";
            this.parameterControl0x2C41Sub5P2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1P5.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1P5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C46Sub0P1.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0P1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub16.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub16.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C40Sub0.ParameterId = "I2C40:0";
            this.parameterControl0x2C40Sub0.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub2.ParameterId = "I2C42:2";
            this.parameterControl0x2C42Sub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C42Sub16.ParameterId = "I2C42:16";
            this.parameterValueComponent0x2C42Sub16.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub10Eq4.ParameterId = "I2C48:10";
            this.parameterControl0x2C48Sub10Eq4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub12Eq7.ParameterId = "I2C48:12";
            this.parameterControl0x2C48Sub12Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C48Sub14Eq7.ParameterId = "I2C48:14";
            this.parameterControl0x2C48Sub14Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub1_Eq7.ParameterId = "I2C42:1";
            this.parameterControl0x2C42Sub1_Eq7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4ASub20.ParameterId = "I2C4A:20";
            this.parameterControl0x2C4ASub20.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub16_panelSSL5.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub16_panelSSL5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C40Sub0_panelSSL5.ParameterId = "I2C40:0";
            this.parameterControl0x2C40Sub0_panelSSL5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub2_panelSSL5.ParameterId = "I2C42:2";
            this.parameterControl0x2C42Sub2_panelSSL5.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C46Sub0P5.ParameterId = "I2C46:0";
            this.parameterControl0x2C46Sub0P5.ParameterMonitor = this.parameterMonitorComponent;
            this.expandablePanelOctX109EnDat3.MouseMove += this.ExpandablePanel_MouseMove;
            this.parameterControl0x2C4CSub4.ParameterId = "I2C4C:4";
            this.parameterControl0x2C4CSub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4CSub2.ParameterId = "I2C4C:2";
            this.parameterControl0x2C4CSub2.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub016.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub016.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2DE1Sub1Read.ParameterId = "I2DE1:1";
            this.parameterControl0x2DE1Sub1Read.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C4CSub9.ParameterId = "I2C4C:9";
            this.parameterControl0x2C4CSub9.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x608FSub1.ParameterId = "I608F:1";
            this.parameterValueComponent0x608FSub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C4CSub7.ParameterId = "I2C4C:7";
            this.parameterValueComponent0x2C4CSub7.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DE1Sub1.ParameterId = "I2DE1:1";
            this.parameterValueComponent0x2DE1Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl2C4BSub005.ParameterId = "I2C4B:5";
            this.parameterControl2C4BSub005.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterControl0x2C42Sub0016.ParameterId = "I2C42:16";
            this.parameterControl0x2C42Sub0016.ParameterMonitor = this.parameterMonitorComponent;
            this.layoutPanel.Controls.AddRange(new Control[]
            {
                this.panelTop,
                this.labelHeaderInfo,
                this.parameterControl0x2DDFSub7,
                this.parameterControl0x2DDFSub5,
                this.parameterControl0x6064Sub0,
                this.parameterControl0x606CSub0,
                this.parameterControl0x2DE1Sub1,
                this.parameterControl0x2C45Sub0,
                this.pictureBoxFeedback,
                this.labelTwoCableTechnology,
                this.labelOneCableTechnology,
                this.labelBottomView,
                this.labelFrontView,
                this.expandablePanelResolverX7,
                this.label4,
                this.label3,
                this.pictureBox2,
                this.parameterControl0x2C46Sub0,
                this.parameterControl0x2C43Sub0,
                this.label2,
                this.expandablePanel1SinCosHiperfaceSsiTtlX8,
                this.expandablePanelOctX109HiperfaceDsl,
                this.pictureBoxI750X109,
                this.label9,
                this.parameterControl0x2C4BSub8,
                this.parameterControl0x2C4BSub5,
                this.parameterControl0x2C4BSub7,
                this.parameterControl0x2DE1Sub1ReadOnly,
                this.pictureBoxMessageInfo,
                this.labelMessageInfo,
                this.expandablePanelCableCheck,
                this.ledControl2,
                this.ledControl1,
                this.buttonExecuteCableCheck,
                this.parCtrl_2C64_1_CableCheck,
                this.expandablePanelPolePositionIdentification,
                this.buttonIdentifyPolePosition,
                this.parameterControl0x2C03Sub4,
                this.parameterControl0x2C03Sub2,
                this.panel360Electrical,
                this.parameterControl0x2C61Sub5,
                this.parameterControl0x2C61Sub4,
                this.parameterControl0x2C61Sub3,
                this.parameterControl0x2C61Sub2,
                this.parameterControl0x2C61Sub1,
                this.label360,
                this.panelRadioButtons,
                this.radioButtonWithoutMovement,
                this.radioButtonWithMinMovement,
                this.radioButton360Electrical,
                this.label11,
                this.label10,
                this.expandablePanelPolePositionMonitoring,
                this.label12,
                this.pictureBox5,
                this.ledControl3,
                this.parameterControl1,
                this.panelWithMinMovement,
                this.parameterControl0x2C62Sub6,
                this.parameterControl0x2C62Sub5,
                this.parameterControl0x2C62Sub4,
                this.parameterControl0x2C62Sub3,
                this.parameterControl0x2C62Sub2,
                this.parameterControl0x2C62Sub1,
                this.labelWithoutMovement,
                this.labelMinMovement,
                this.devicei750VisualisationControl1,
                this.panel2DE1Sub1Information,
                this.parameterControl0x2C61Sub6,
                this.panel0x2C40Sub0EqElse,
                this.parameterControl0x2C42Sub1EqElse,
                this.panel0x2C40Sub0Eq7,
                this.parameterControl0x2C48Sub10Eq7,
                this.parameterControl0x2C48Sub9Eq7,
                this.label45,
                this.label43,
                this.parameterControl0x2C46Sub0Eq7,
                this.label48,
                this.pictureBox17,
                this.label49,
                this.parameterControl0x2C48Sub4Eq7,
                this.parameterControl0x2C48Sub3Eq7,
                this.panel0x2C40Sub0Eq6,
                this.panelSSIEncoderP6,
                this.label1,
                this.pictureBox1,
                this.parameterControl0x2C4ASub23,
                this.parameterControl0x2C4ASub22,
                this.label25,
                this.pictureBox10,
                this.pictureBox11,
                this.label26,
                this.parameterControl2,
                this.parameterControl3,
                this.parameterControl4,
                this.label27,
                this.label28,
                this.label29,
                this.label30,
                this.label31,
                this.label32,
                this.parameterControl5,
                this.parameterControl6,
                this.parameterControl7,
                this.pictureBox12,
                this.pictureBox7,
                this.parameterControl8,
                this.parameterControl9,
                this.parameterControl10,
                this.panel0x2C40Sub0Eq5,
                this.parameterControll0x2C4ASub23,
                this.parameterControll0x2C4ASub22,
                this.label23,
                this.panelInfoSsiEncoder,
                this.label19,
                this.pictureBoxMessageWarning,
                this.pictureBox9,
                this.pictureBox8,
                this.label22,
                this.parameterControl0x2C4ASub13,
                this.parameterControl0x2C4ASub12,
                this.parameterControl0x2C4ASub8,
                this.label20P5,
                this.label21P5,
                this.label18P5,
                this.label17P5,
                this.label16P5,
                this.label14P5,
                this.parameterControl0x2C4ASub5,
                this.parameterControl0x2C4ASub9,
                this.parameterControl0x2C4ASub2,
                this.pictureBox6,
                this.pictureBox3,
                this.parameterControl0x2C4ASub4,
                this.parameterControl0x2C4ASub3,
                this.parameterControl0x2C4ASub1,
                this.panel0x2C40Sub0Eq4,
                this.parameterControl0x2C46Sub0Eq4,
                this.label42,
                this.label0x2C48Sub10Eq4_a,
                this.label0x2C48Sub10Eq4_b,
                this.parameterControl0x2C42Sub1Eq4,
                this.label41,
                this.parameterControl0x2C48Sub9Eq4,
                this.pictureBox16,
                this.label40,
                this.parameterControl0x2C48Sub4Eq4,
                this.parameterControl0x2C48Sub3Eq4,
                this.panel0x2C40Sub0Eq3,
                this.parameterControl0x2C42Sub1P3,
                this.buttonCalculateP3,
                this.label5P3,
                this.label15P3,
                this.label24P3,
                this.pictureBoxP3,
                this.panel0x2C40Sub0Eq2,
                this.panel2C42Sub16EqRotaryOrNotExist,
                this.parameterControl0x2C41Sub2P2,
                this.parameterControl0x2C41Sub3P2,
                this.panel2C42Sub16VisibleElseP2,
                this.parameterControl0x2C41Sub10P2Else,
                this.parameterControl0x2C41Sub2P2Else,
                this.parameterControl0x2C41Sub3P2Else,
                this.ShieldP2,
                this.ledControl0x2C41Sub8P2,
                this.parameterControl0x2C41Sub1P2,
                this.parameterControl0x2C41Sub7P2,
                this.parameterControl0x2C41Sub5P2,
                this.label8P2,
                this.label9P2,
                this.pictureBoxP2,
                this.panel0x2C40Sub0Eq1,
                this.labelFrontViewP1,
                this.labelP1,
                this.labelShieldP1,
                this.pictureBoxP1,
                this.panelParameter2C42Sub1AndCalculateButtonP5,
                this.parameterControl0x2C42Sub1P5,
                this.buttonCalculateP5,
                this.panelParameter2C42Sub1AndCalculateButton,
                this.parameterControl0x2C42Sub1,
                this.buttonCalculate,
                this.panelParameter2C46Sub0,
                this.parameterControl0x2C46Sub0P1,
                this.panelCommonParameters,
                this.parameterControl0x2C42Sub16,
                this.labelResultingParameter,
                this.parameterControl0x2C40Sub0,
                this.parameterControl0x2C42Sub2,
                this.panelSelectButton,
                this.buttonSelectEncoder,
                this.buttonCalculateP4,
                this.panel0x2C48Sub10Eq4,
                this.parameterControl0x2C48Sub10Eq4,
                this.label44,
                this.panel_Eq7,
                this.label8,
                this.label7,
                this.label6,
                this.label5,
                this.parameterControl0x2C48Sub12Eq7,
                this.parameterControl0x2C48Sub14Eq7,
                this.panelParameter2C42Sub1AndCalculateButtonP7,
                this.parameterControl0x2C42Sub1_Eq7,
                this.buttonCalculateP7,
                this.panelSSL5,
                this.parameterControl0x2C4ASub20,
                this.parameterControl0x2C42Sub16_panelSSL5,
                this.label13,
                this.parameterControl0x2C40Sub0_panelSSL5,
                this.parameterControl0x2C42Sub2_panelSSL5,
                this.parameterControl0x2C46Sub0P5,
                this.expandablePanelOctX109EnDat3,
                this.parameterControl0x2C4CSub4,
                this.parameterControl0x2C4CSub2,
                this.parameterControl0x2C42Sub016,
                this.parameterControl0x2DE1Sub1Read,
                this.panel2ofEnDat3,
                this.parameterControl0x2C4CSub9,
                this.label52,
                this.label56,
                this.label15,
                this.label24,
                this.pictureBox18,
                this.pictureBox13,
                this.parameterControl0x608FSun001,
                this.calculationControlPanel0x2C40SubEq7,
                this.calculationControlFormula2Panel0x2C40Sub0Eq2,
                this.panel0x2c48Sub16Eq0,
                this.parameterControl2C4BSub005,
                this.label47,
                this.labelMeasurementStep,
                this.calculationControleExpandablePanelOct,
                this.parameterControl0x2C42Sub0016,
                this.encoderMovementCalculationControlPanelEnDat,
            });
            this.Controls.Add(this.layoutPanel);
            this.Name = "MotorFeedbackControl";
        }
    }
}
