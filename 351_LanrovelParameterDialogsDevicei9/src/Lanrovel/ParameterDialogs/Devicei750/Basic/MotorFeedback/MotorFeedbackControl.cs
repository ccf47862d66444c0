/*
 * Declares the state and Windows Forms controls of a parameter dialog that derives from
 * ParameterDialogBase, and supplies its parameterless constructor. The constructor first builds
 * the control tree through InitializeComponent and then attaches tooltip texts taken from the
 * Resource class to the pole-position, select-encoder, cable-check and five calculate buttons. The
 * class is partial, so its remaining members are spread over other parts, and any of them may read
 * or write the fields declared here. The order inside the constructor matters: the tooltip calls
 * need the controls to exist first.
 */
using System;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback;

using Lanrovel.Engineering.Parameter.Contracts.Services;

using Lanrovel.Model.Device;

using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.ParameterDialogs.Devicei750.Common;
using Lanrovel.Engineering.Parameter.Contracts;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Lanrovel.Engineering.Action.Contracts.Services;

namespace Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback
{
    public partial class MotorFeedbackControl : ParameterDialogBase
    {
        /// <summary>
        /// Service references held by the dialog; none of them is assigned in this constructor, so
        /// each stays null until other code of the class sets it.
        /// </summary>
        private ITracing tracing;
        private IIndexParameterManager indexParameterManager;
        private IApplicationController applicationController;
        private IFeedbackCommissioningService feedbackCommissioningService;
        private IConnectionManager connectionManager;
        private ConnectionState connectionState;
        /// <summary>
        /// Typed as IParameter, unlike the other parameter handles here, which are IIndexParameter.
        /// </summary>
        private IParameter parameter0x608FxSub1;
        /// <summary>
        /// Cached plain values; as ints they start at 0 until assigned.
        /// </summary>
        private int parameter0x2004Sub0value;
        private int parameter0x2DDFSub6value;
        private string parameter0x2DDFSub5name;

        private bool parameter0x6041Sub0Bit2value;
        private bool isAccessGranted;
        private bool isWritable;
        private bool isViewOnlyMode;
        private IIndexParameter motorEncoderParameter;

        private int parameter2DE1Sub1Value;
        private int parameter2C4CSub7Value;
        private int parameter608FSub1Value;
        private int suggestedvalueForEncoderIncrementsforEndatPanel;
        /// <summary>
        /// Unlike the other int fields, which start at 0, this one starts at -1, so any comparison
        /// against it sees -1 until it is first assigned.
        /// </summary>
        private int motorEncoderValue = -1;
        /// <summary>
        /// Each parameter handle is paired with a plain field of fixed width holding its value:
        /// UInt16 for the two status words (0 to 65535) and Byte for the mode selection (0 to 255),
        /// so bit tests and comparisons work within those widths.
        /// </summary>
        private IIndexParameter driveStatusWordParameter;
        private UInt16 driveStatusWord;
        private IIndexParameter driveModeSelectionParameter;
        private Byte driveModeSelection;
        private IIndexParameter identificationStatusWordParameter;
        private UInt16 identificationStatusWord;
        private byte supportedFeedbackType;
        private byte functionOfTerminalX109;
        private IIndexParameter cableCheckIsSupportedParameter;
        private IParameterFormater parameterFormatter;
        private bool isShown;
        private IActionManager actionManager;

        /// <summary>
        /// Windows Forms container for the dialog's non-visual components; InitializeComponent is
        /// where such a container is normally created.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel panelTop;
        private Label labelHeaderInfo;
        private ParameterControl parameterControl0x2DDFSub7;
        private ParameterControl parameterControl0x2DDFSub5;
        private ParameterControl parameterControl0x6064Sub0;
        private ParameterControl parameterControl0x606CSub0;
        private ParameterControl parameterControl0x2DE1Sub1;
        private ParameterControl parameterControl0x2C45Sub0;
        private PictureBox pictureBoxFeedback;
        private Label labelTwoCableTechnology;
        private Label labelOneCableTechnology;
        private Label labelBottomView;
        private Label labelFrontView;
        private ExpandablePanel expandablePanelResolverX7;
        private Label label4;
        private Label label3;
        private PictureBox pictureBox2;
        private ParameterControl parameterControl0x2C46Sub0;
        private ParameterControl parameterControl0x2C43Sub0;
        private Label label2;
        private ExpandablePanel expandablePanel1SinCosHiperfaceSsiTtlX8;
        private ExpandablePanel expandablePanelOctX109HiperfaceDsl;
        private PictureBox pictureBoxI750X109;
        private Label label9;
        private ParameterControl parameterControl0x2C4BSub8;
        private ParameterControl parameterControl0x2C4BSub5;
        private ParameterControl parameterControl0x2C4BSub7;
        private ParameterControl parameterControl0x2DE1Sub1ReadOnly;
        private PictureBox pictureBoxMessageInfo;
        private Label labelMessageInfo;
        private ExpandablePanel expandablePanelCableCheck;
        private LedControl ledControl2;
        private LedControl ledControl1;
        private Button buttonExecuteCableCheck;
        private ParameterControl parCtrl_2C64_1_CableCheck;
        private ExpandablePanel expandablePanelPolePositionIdentification;
        private Button buttonIdentifyPolePosition;
        private ParameterControl parameterControl0x2C03Sub4;
        private ParameterControl parameterControl0x2C03Sub2;
        private Panel panel360Electrical;
        private ParameterControl parameterControl0x2C61Sub5;
        private ParameterControl parameterControl0x2C61Sub4;
        private ParameterControl parameterControl0x2C61Sub3;
        private ParameterControl parameterControl0x2C61Sub2;
        private ParameterControl parameterControl0x2C61Sub1;
        private Label label360;
        private Panel panelRadioButtons;
        private RadioButton radioButtonWithoutMovement;
        private RadioButton radioButtonWithMinMovement;
        private RadioButton radioButton360Electrical;
        private Label label11;
        private Label label10;
        private ExpandablePanel expandablePanelPolePositionMonitoring;
        private Label label12;
        private PictureBox pictureBox5;
        private LedControl ledControl3;
        private ParameterControl parameterControl1;
        private ParameterValueComponent parameterValueComponent0x2C40Sub0;
        private ParameterValueComponent parameterValueComponent0x2C41Sub8;
        private ParameterValueComponent parameterValueComponent0x2DDFSub5;
        /// <summary>
        /// Separate ToolTip instances, so each can carry its own text and settings; SetToolTip ties
        /// one text to one control on one instance.
        /// </summary>
        private ToolTip toolTipBtnSelectResolver;
        private ToolTip toolTipBtnSelectEncoder;
        private ToolTip toolTipBtnIdentifyPolePosition;
        private ToolTip toolTipForDisabledButtons;
        private ToolTip toolTipBtnExecuteCableCheck;
        private ParameterValueComponent parameterValueComponent0x6041Sub0;
        private Panel panelWithMinMovement;
        private ParameterControl parameterControl0x2C62Sub6;
        private ParameterControl parameterControl0x2C62Sub5;
        private ParameterControl parameterControl0x2C62Sub4;
        private ParameterControl parameterControl0x2C62Sub3;
        private ParameterControl parameterControl0x2C62Sub2;
        private ParameterControl parameterControl0x2C62Sub1;
        private Label labelWithoutMovement;
        private Label labelMinMovement;
        private Devicei750VisualisationControl devicei750VisualisationControl1;
        private ParameterValueComponent parameterValueComponent0x2004Sub0;
        private ParameterValueComponent parameterValueComponent0x2DDFSub6;
        private Panel panel2DE1Sub1Information;
        private ParameterControl parameterControl0x2C61Sub6;
        private ParameterValueComponent parameterValueComponent0x2C61Sub3;
        private ParameterValueComponent parameterValueComponent0x2DDFSub7;
        private Panel panel0x2C40Sub0EqElse;
        private ParameterControl parameterControl0x2C42Sub1EqElse;
        private Panel panel0x2C40Sub0Eq7;
        private ParameterControl parameterControl0x2C48Sub10Eq7;
        private ParameterControl parameterControl0x2C48Sub9Eq7;
        private Label label45;
        private Label label43;
        private ParameterControl parameterControl0x2C46Sub0Eq7;
        private Label label48;
        private PictureBox pictureBox17;
        private Label label49;
        private ParameterControl parameterControl0x2C48Sub4Eq7;
        private ParameterControl parameterControl0x2C48Sub3Eq7;
        private Panel panel0x2C40Sub0Eq6;
        private Panel panelSSIEncoderP6;
        private Label label1;
        private PictureBox pictureBox1;
        private ParameterControl parameterControl0x2C4ASub23;
        private ParameterControl parameterControl0x2C4ASub22;
        private Label label25;
        private PictureBox pictureBox10;
        private PictureBox pictureBox11;
        private Label label26;
        private ParameterControl parameterControl2;
        private ParameterControl parameterControl3;
        private ParameterControl parameterControl4;
        private Label label27;
        private Label label28;
        private Label label29;
        private Label label30;
        private Label label31;
        private Label label32;
        private ParameterControl parameterControl5;
        private ParameterControl parameterControl6;
        private ParameterControl parameterControl7;
        private PictureBox pictureBox12;
        private PictureBox pictureBox7;
        private ParameterControl parameterControl8;
        private ParameterControl parameterControl9;
        private ParameterControl parameterControl10;
        private Panel panel0x2C40Sub0Eq5;
        private ParameterControl parameterControll0x2C4ASub23;
        private ParameterControl parameterControll0x2C4ASub22;
        private Label label23;
        private Panel panelInfoSsiEncoder;
        private Label label19;
        private PictureBox pictureBoxMessageWarning;
        private PictureBox pictureBox9;
        private PictureBox pictureBox8;
        private Label label22;
        private ParameterControl parameterControl0x2C4ASub13;
        private ParameterControl parameterControl0x2C4ASub12;
        private ParameterControl parameterControl0x2C4ASub8;
        private Label label20P5;
        private Label label21P5;
        private Label label18P5;
        private Label label17P5;
        private Label label16P5;
        private Label label14P5;
        private ParameterControl parameterControl0x2C4ASub5;
        private ParameterControl parameterControl0x2C4ASub9;
        private ParameterControl parameterControl0x2C4ASub2;
        private PictureBox pictureBox6;
        private PictureBox pictureBox3;
        private ParameterControl parameterControl0x2C4ASub4;
        private ParameterControl parameterControl0x2C4ASub3;
        private ParameterControl parameterControl0x2C4ASub1;
        private Panel panel0x2C40Sub0Eq4;
        private ParameterControl parameterControl0x2C46Sub0Eq4;
        private Label label42;
        private Label label0x2C48Sub10Eq4_a;
        private Label label0x2C48Sub10Eq4_b;
        private ParameterControl parameterControl0x2C42Sub1Eq4;
        private Label label41;
        private ParameterControl parameterControl0x2C48Sub9Eq4;
        private PictureBox pictureBox16;
        private Label label40;
        private ParameterControl parameterControl0x2C48Sub4Eq4;
        private ParameterControl parameterControl0x2C48Sub3Eq4;
        private Panel panel0x2C40Sub0Eq3;
        private ParameterControl parameterControl0x2C42Sub1P3;
        private Button buttonCalculateP3;
        private Label label5P3;
        private Label label15P3;
        private Label label24P3;
        private PictureBox pictureBoxP3;
        private Panel panel0x2C40Sub0Eq2;
        private Panel panel2C42Sub16EqRotaryOrNotExist;
        private ParameterControl parameterControl0x2C41Sub2P2;
        private ParameterControl parameterControl0x2C41Sub3P2;
        private Panel panel2C42Sub16VisibleElseP2;
        private ParameterControl parameterControl0x2C41Sub10P2Else;
        private ParameterControl parameterControl0x2C41Sub2P2Else;
        private ParameterControl parameterControl0x2C41Sub3P2Else;
        private Label ShieldP2;
        private LedControl ledControl0x2C41Sub8P2;
        private ParameterControl parameterControl0x2C41Sub1P2;
        private ParameterControl parameterControl0x2C41Sub7P2;
        private ParameterControl parameterControl0x2C41Sub5P2;
        private Label label8P2;
        private Label label9P2;
        private PictureBox pictureBoxP2;
        private Panel panel0x2C40Sub0Eq1;
        private Label labelFrontViewP1;
        private Label labelP1;
        private Label labelShieldP1;
        private PictureBox pictureBoxP1;
        private Panel panelParameter2C42Sub1AndCalculateButtonP5;
        private ParameterControl parameterControl0x2C42Sub1P5;
        private Button buttonCalculateP5;
        private Panel panelParameter2C42Sub1AndCalculateButton;
        private ParameterControl parameterControl0x2C42Sub1;
        private Button buttonCalculate;
        private Panel panelParameter2C46Sub0;
        private ParameterControl parameterControl0x2C46Sub0P1;
        private Panel panelCommonParameters;
        private ParameterControl parameterControl0x2C42Sub16;
        private Label labelResultingParameter;
        private ParameterControl parameterControl0x2C40Sub0;
        private ParameterControl parameterControl0x2C42Sub2;
        private Panel panelSelectButton;
        private Button buttonSelectEncoder;
        /// <summary>
        /// One ToolTip instance is shared by all five calculate buttons in the constructor, each
        /// registered with the same Resource text.
        /// </summary>
        private ToolTip toolTipBtnCalculate;
        private ParameterValueComponent parameterValueComponent0x2C42Sub16;
        private Button buttonCalculateP4;
        private Panel panel0x2C48Sub10Eq4;
        private ParameterControl parameterControl0x2C48Sub10Eq4;
        private Label label44;
        private Panel panel_Eq7;
        private Label label8;
        private Label label7;
        private Label label6;
        private Label label5;
        private ParameterControl parameterControl0x2C48Sub12Eq7;
        private ParameterControl parameterControl0x2C48Sub14Eq7;
        private Panel panelParameter2C42Sub1AndCalculateButtonP7;
        private ParameterControl parameterControl0x2C42Sub1_Eq7;
        private Button buttonCalculateP7;
        private Panel panelSSL5;
        private ParameterControl parameterControl0x2C4ASub20;
        private ParameterControl parameterControl0x2C42Sub16_panelSSL5;
        private Label label13;
        private ParameterControl parameterControl0x2C40Sub0_panelSSL5;
        private ParameterControl parameterControl0x2C42Sub2_panelSSL5;
        private ParameterControl parameterControl0x2C46Sub0P5;
        private ExpandablePanel expandablePanelOctX109EnDat3;
        private ParameterControl parameterControl0x2C4CSub4;
        private ParameterControl parameterControl0x2C4CSub2;
        private ParameterControl parameterControl0x2C42Sub016;
        private ParameterControl parameterControl0x2DE1Sub1Read;
        private Panel panel2ofEnDat3;
        private ParameterControl parameterControl0x2C4CSub9;
        private Label label52;
        private Label label56;
        private Label label15;
        private Label label24;
        private PictureBox pictureBox18;
        private ParameterValueComponent parameterValueComponent0x608FSub1;
        private ParameterValueComponent parameterValueComponent0x2C4CSub7;
        private PictureBox pictureBox13;
        private ParameterValueComponent parameterValueComponent0x2DE1Sub1;
        private ParameterControl parameterControl0x608FSun001;
        private EncoderMovementCalculationControlPanel calculationControlPanel0x2C40SubEq7;
        private EncoderMovementCalculationControlPanelPlus10 calculationControlFormula2Panel0x2C40Sub0Eq2;
        private Panel panel0x2c48Sub16Eq0;
        private ParameterControl parameterControl2C4BSub005;
        private Label label47;
        private Label labelMeasurementStep;
        private EncoderMovementCalculationControlPanel calculationControleExpandablePanelOct;
        private ParameterControl parameterControl0x2C42Sub0016;
        private EncoderMovementCalculationControlPanel encoderMovementCalculationControlPanelEnDat;

        /// <summary>
        /// Needs no arguments; the services and cached values stay unset here and are left for
        /// other code of the class to fill in.
        /// </summary>
        public MotorFeedbackControl()
        {
            // Must run first: it creates the buttons and ToolTip instances, and calling SetToolTip
            // on these fields before they are assigned would dereference null and throw.
            this.InitializeComponent();
            // Texts come from the strongly typed Resource class, so their language follows the
            // resource lookup for the current UI culture rather than being fixed in code.
            this.toolTipBtnIdentifyPolePosition.SetToolTip(this.buttonIdentifyPolePosition, Resource.ToolTipButtonStartPPI);
            this.toolTipBtnSelectEncoder.SetToolTip(this.buttonSelectEncoder, Resource.ToolTipBtnSelectEncoder);
            this.toolTipBtnExecuteCableCheck.SetToolTip(this.buttonExecuteCableCheck, Resource.ToolTipButtonExecuteCableCheck);

            // SetToolTip is called once per button because a ToolTip keeps a separate text per
            // control; a button left out here shows no calculate tooltip.
            this.toolTipBtnCalculate.SetToolTip(this.buttonCalculate, Resource.ToolTipBtnCalculate);
            this.toolTipBtnCalculate.SetToolTip(this.buttonCalculateP3, Resource.ToolTipBtnCalculate);
            this.toolTipBtnCalculate.SetToolTip(this.buttonCalculateP4, Resource.ToolTipBtnCalculate);
            this.toolTipBtnCalculate.SetToolTip(this.buttonCalculateP5, Resource.ToolTipBtnCalculate);
            this.toolTipBtnCalculate.SetToolTip(this.buttonCalculateP7, Resource.ToolTipBtnCalculate);
        }
    }
}
