/*
 * Declares the state and child controls of a WinForms parameter dialog derived from
 * ParameterDialogBase, plus a constructor that builds the control tree and gives the dialog's
 * action buttons tooltip texts from the Resource strings. The private fields fall into groups:
 * service references, flags for connection and write state, cached parameter handles paired with
 * their last raw values, plain integer parameter values, and the designer-declared controls. Apart
 * from the motor encoder value, which starts at -1, no field is given a value by the code here.
 * Every tooltip call in the constructor depends on InitializeComponent having run first.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Model;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Microsoft.Practices.Unity;
using System.Windows.Forms;
using Encoder = Lanrovel.Engineering.Encoder.Contracts.Model;
using System.ComponentModel;
using Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback;
using Lanrovel.ParameterDialogs.Devicei900.Common;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    public partial class MotorFeedbackControl : ParameterDialogBase
    {
        #region private fields        
        #region service fields
        /// <summary>
        /// None of the service references has an initializer, so each is null until assigned, and
        /// any code that calls through one must run only after it has been set.
        /// </summary>
        private ITracing tracing;
        private IIndexParameterManager indexParameterManager;        
        private IApplicationController applicationController;
        private IFeedbackCommissioningService feedbackCommissioningService;
        /// <summary>
        /// Typed as IParameter rather than IIndexParameter like the model handles further down, so
        /// only the members of the IParameter contract are available through it.
        /// </summary>
        private IParameter parameter0x608FxSub1;                
        private IConnectionManager connectionManager;
        #endregion service fields

        #region private enums
        /// <summary>
        /// An enum field without an initializer holds the member whose value is 0 until something
        /// assigns it, so the connection state starts there.
        /// </summary>
        private ConnectionState connectionState;
        /// <summary>
        /// These flags default to false, so until they are set the dialog counts as not inhibited,
        /// not writable and not in view-only mode.
        /// </summary>
        private bool isControllerInhibited;
        private bool isWritable;
        private bool isViewOnlyMode;
        #endregion private enums

        #region private properties
        /// <summary>
        /// These three strings start as null rather than empty, so code that formats, compares or
        /// measures them must allow for null until they are filled.
        /// </summary>
        private string parameter0x2DDFSub005FullName;
        private string parameter0x2DDFSub005ValueText;
        private string parameter0x2DDFSub005ValueTextOfValue7;
        #endregion private properties

        #region private model fields        
        /// <summary>
        /// Starts at -1 instead of the int default of 0, so a comparison against 0 or any other
        /// non-negative value fails until a value has been stored.
        /// </summary>
        private int motorEncoderValue = -1;
        /// <summary>
        /// Like all the reference fields in this group, the handle is null until assigned, so
        /// reading its value before then throws a NullReferenceException.
        /// </summary>
        private IIndexParameter motorEncoderParameter;               
        /// <summary>
        /// Each handle is paired with a field that keeps its raw value at a fixed width: ushort
        /// holds 0 to 65535 for the 16-bit status words and byte holds 0 to 255 for the selection,
        /// so a wider value assigned to them has to be cast and loses its high bits.
        /// </summary>
        private IIndexParameter driveStatusWordParameter;
        private ushort driveStatusWord;
        private IIndexParameter driveModeSelectionParameter;
        private byte driveModeSelection;
        private IIndexParameter identificationStatusWordParameter;
        private ushort identificationStatusWord;
        /// <summary>
        /// These two byte values have no matching handle field, unlike the status words and the
        /// mode selection above.
        /// </summary>
        private byte supportedFeedbackType;
        private byte functionOfTerminalX109;
        /// <summary>
        /// A handle with no value field of its own, in contrast to the paired handles above.
        /// </summary>
        private IIndexParameter cableCheckIsSupportedParameter;
        #endregion private model fields        
        #region value fields
        /// <summary>
        /// Plain int copies of single parameter values, all 0 until assigned; an int holds any byte
        /// or ushort raw value without loss, so copying a narrower value into these never
        /// truncates.
        /// </summary>
        private int parameter2DDFSub5Value;
        private int parameter2630Sub3Value;
        private int parameter2DE1Sub1Value;
        private int parameter2C4CSub7Value;
        private int parameter608FSub1Value;
        /// <summary>
        /// Also an int that starts at 0, so before it is computed it cannot be told apart from a
        /// computed result of 0.
        /// </summary>
        private int suggestedvalueForEncoderIncrementsforEndatPanel;
        #endregion value fields
        #region logic/helper fields
        private Variant deviceVarient;
        private IActionManager actionManager;
        /// <summary>
        /// False by default, so the dialog counts as not shown until this is set.
        /// </summary>
        private bool isShown;
        #endregion logic/helper fields
        #endregion private fields

        #region designer fields
        /// <summary>
        /// Declared as an IContainer for non-visual components; disposing a
        /// System.ComponentModel.Container also disposes every component that was added to it.
        /// </summary>
        private IContainer components;
        private Label labelHeaderInfo;
        private ParameterControl parameterControl0x2DDFSub5;
        private ParameterControl parameterControl0x606CSub0;
        private ParameterControl parameterControl0x6064Sub0;
        private ParameterControl parameterControl0x2C45Sub0;
        private PictureBox pictureBoxi950Feedback;
        private ExpandablePanel expandablePanelSlotAResolver;
        private ParameterControl parameterControl0x2C46Sub0;
        private ParameterControl parameterControl0x2C43Sub0;
        private Label label1;
        private PictureBox pictureBox2;
        private Label label2;
        private Label label3;
        private ParameterValueComponent parameterValueComponent0x2C40Sub0;
        private ParameterValueComponent parameterValueComponent0x2C41Sub8;
        private Panel panelTop;
        private ExpandablePanel expandablePanelPolePositionIdentification;
        private Label label13;
        private Panel panel360Electrical;
        private ParameterControl parameterControl0x2C61Sub5;
        private ParameterControl parameterControl0x2C61Sub4;
        private ParameterControl parameterControl0x2C61Sub3;
        private ParameterControl parameterControl0x2C61Sub2;
        private ParameterControl parameterControl0x2C61Sub1;
        private Panel panelRadioButtons;
        /// <summary>
        /// Three radio buttons, each placed next to one of the three option panels and their labels
        /// declared nearby.
        /// </summary>
        private RadioButton radioButtonWithoutMovement;
        private RadioButton radioButtonWithMinMovement;
        private RadioButton radioButton360Electrical;
        private Panel panelWithMinMovement;
        private ParameterControl parameterControl0x2C62Sub6;
        private ParameterControl parameterControl0x2C62Sub5;
        private ParameterControl parameterControl0x2C62Sub4;
        private ParameterControl parameterControl0x2C62Sub3;
        private ParameterControl parameterControl0x2C62Sub2;
        private ParameterControl parameterControl0x2C62Sub1;
        private ParameterControl parameterControl0x2C03Sub2;
        private Button buttonIdentifyPolePosition;
        private ParameterControl parameterControl0x2C03Sub4;
        private Label labelWithoutMovement;
        private Label labelMinMovement;
        private Label label360;
        private ParameterValueComponent parameterValueComponent0x2DDFSub5;
        /// <summary>
        /// A single ToolTip can hold a different text for each control it is given, which is why
        /// the constructor reuses toolTipBtnSelectEncoder for two buttons and toolTipBtnCalculate
        /// for five.
        /// </summary>
        private ToolTip toolTipBtnSelectResolver;
        private ToolTip toolTipBtnSelectEncoder;
        private ToolTip toolTipBtnIdentifyPolePosition;
        private ToolTip toolTipForDisabledButtons;
        private ParameterControl parameterControl0x2DE1Sub1;
        private ParameterControl parameterControl0x2DDFSub7;
        private Label labelFrontView;
        private Label labelBottomView;
        private ExpandablePanel expandablePanelOctX109HiperfaceDsl;
        private PictureBox pictureBoxMessageInfo;
        private ParameterControl parameterControl0x2DE1Sub1ReadOnly;
        private Label labelMessageInfo;
        private PictureBox pictureBoxI900X109;
        private ParameterValueComponent parameterValueComponent0x6041Sub0;
        private Devicei900VisualizationControl devicei900VisualizationControl;
        private ExpandablePanel expandablePanelCableCheck;
        private LedControl ledControl2;
        private LedControl ledControl1;
        private Button buttonExecuteCableCheck;
        /// <summary>
        /// Its name does not follow the parameterControl0x prefix pattern used by the other
        /// ParameterControl fields, so a search on that prefix will not find it.
        /// </summary>
        private ParameterControl parCtrl_2C64_1_CableCheck;
        private ToolTip toolTipBtnExecuteCableCheck;
        private ExpandablePanel expandablePanelPolePositionMonitoring;
        private PictureBox pictureBox13;
        private Label label34;
        private LedControl ledControl3;
        private ParameterControl parameterControl11;
        private ParameterControl parameterControl0x2C4BSub5;
        private ParameterControl parameterControl0x2C4BSub8;
        private ParameterControl parameterControl0x2C4BSub7;
        private Label label35;
        private ParameterControl parameterControl0x2C42Sub0016;
        private Label label11;
        private ParameterControl parameterControl0x2C61Sub6;
        private ParameterValueComponent parameterValueComponent0x2C61Sub3;
        private ParameterValueComponent parameterValueComponent0x2DDFSub7;
        private ExpandablePanel expandablePanelSlotAHTL;
        private PictureBox pictureBox24;
        private PictureBox pictureBox25;
        private Label label37;
        private Label label38;
        private ParameterControl parameterControlHTL0x2630Sub003;
        private ParameterControl parameterControlHTL0x2C42Sub10;
        private Label label36;
        private ParameterControl parameterControlHTL0x2C42Sub1;
        private Panel warningHTLpanel1;
        private Panel panelHTL1;
        private Panel panelHTL2;
        private Label label12;
        private PictureBox pictureBox14;
        private ParameterValueComponent parameterValueComponent0x2630Sub3;
        private Panel panel2;
        private Button buttonSelectHtlEncoder;
        private ParameterValueComponent parameterValueComponent0x2C42Sub16;
        private Panel panelHTL3;
        private Label label33;
        private PictureBox pictureBox15;
        private ExpandablePanel expandablePanelSlotASinCosHiperfaceSsiTtl;
        private ToolTip toolTipBtnCalculate;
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
        private Label label4;
        private PictureBox pictureBox1;
        private ParameterControl parameterControl0x2C4ASub23;
        private ParameterControl parameterControl0x2C4ASub22;
        private Label label25;
        private PictureBox pictureBox10;
        private PictureBox pictureBox11;
        private Label label26;
        private ParameterControl parameterControl1;
        private ParameterControl parameterControl2;
        private ParameterControl parameterControl3;
        private Label label27;
        private Label label28;
        private Label label29;
        private Label label30;
        private Label label31;
        private Label label32;
        private ParameterControl parameterControl4;
        private ParameterControl parameterControl5;
        private ParameterControl parameterControl6;
        private PictureBox pictureBox12;
        private PictureBox pictureBox7;
        private ParameterControl parameterControl7;
        private ParameterControl parameterControl8;
        private ParameterControl parameterControl9;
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
        private Label label20;
        private Label label21;
        private Label label18;
        private Label label17;
        private Label label16;
        private Label label14;
        private ParameterControl parameterControl0x2C4ASub5;
        private ParameterControl parameterControl0x2C4ASub9;
        private ParameterControl parameterControl0x2C4ASub2;
        private PictureBox pictureBox6;
        private PictureBox pictureBox5;
        private ParameterControl parameterControl0x2C4ASub4;
        private ParameterControl parameterControl0x2C4ASub3;
        private ParameterControl parameterControl0x2C4ASub1;
        private Panel panel0x2C40Sub0Eq4;
        private Label label44;
        private ParameterControl parameterControl0x2C48Sub10Eq4;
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
        private Panel panelParameter2C46Sub0;
        private ParameterControl parameterControl0x2C46Sub0P1;
        private Panel panelParameter2C42Sub1AndCalculateButtonP5;
        private ParameterControl parameterControl0x2C42Sub1P5;
        private Button buttonCalculateP5;
        private Panel panelParameter2C42Sub1AndCalculateButton;
        private ParameterControl parameterControl0x2C42Sub1;
        private Button buttonCalculate;
        private Panel panel0x2C40Sub0EqElse;
        private ParameterControl parameterControl0x2C42Sub1EqElse;
        private Panel panelCommonParameters;
        private ParameterControl parameterControl0x2C42Sub16;
        private Label labelResultingParameter;
        private ParameterControl parameterControl0x2C40Sub0;
        private ParameterControl parameterControl0x2C42Sub2;
        private Panel panelSelectButton;
        private Button buttonSelectEncoder;
        private Button buttonCalculateP4;
        private Panel panel0x2C48Sub10Eq4;
        private Panel panelParameter2C42Sub1AndCalculateButtonP7;
        private ParameterControl parameterControl0x2C42Sub1_Eq7;
        private Button buttonCalculateP7;
        private ParameterControl parameterControl0x2C48Sub14Eq7;
        private ParameterControl parameterControl0x2C48Sub12Eq7;
        private Panel panel_Eq7;
        private Label label5;
        private Label label6;
        private Label label7;
        private Label label8;
        private Panel panelSSL5;
        private ParameterControl parameterControl0x2C40Sub20_panelSSL5;
        private ParameterControl parameterControl0x2C42Sub16_panelSSL5;
        private Label label9;
        private ParameterControl parameterControl0x2C40Sub0_panelSSl5;
        private ParameterControl parameterControl0x2C42Sub2_panelSSL5;
        private ParameterControl parameterControl0x2C46Sub0P5;
        private Panel panelDigitalFrequencyHint;
        private PictureBox pictureBox3;
        private Label label10;
        private ParameterValueComponent parameterValueComponent0x2C4CSub7;
        private ParameterValueComponent parameterValueComponent0x608FSub1;
        private ParameterValueComponent parameterValueComponent0x2DE1Sub1;
        private ExpandablePanel expandablePanelOctX109EnDat3;
        private ParameterControl parameterControl0x2C4CSub4;
        private ParameterControl parameterControl0x2C4CSub2;
        private ParameterControl parameterControl0x2C42Sub016;
        private ParameterControl parameterControl0x2DE1Sub1Read;
        private Panel panel2ofEnDat3;
        private ParameterControl parameterControl0x2C4CSub9;
        private Label label52;
        private Label label56;
        private PictureBox pictureBox19;
        private Label label15;
        private PictureBox pictureBox4;
        private Label label24;
        private PictureBox pictureBox18;
        /// <summary>
        /// These calculation panels are typed fields distinct from ParameterControl, so code that
        /// walks the ParameterControl fields does not reach them.
        /// </summary>
        private EncoderMovementCalculationControlPanel calculationControlPanel0x2C40SubEq7;
        private EncoderMovementCalculationControlPanelPlus10 calculationControlFormula2Panel0x2C40Sub0Eq2;
        private ParameterControl parameterControl10;
        private EncoderMovementCalculationControlPanel calculationControleExpandablePanelOct;
        private Panel panel0x2c48Sub16Eq0;
        private ParameterControl parameterControl2C4BSub005;
        private Label label47;
        private Label labelMeasurementStep;
        private EncoderMovementCalculationControlPanel encoderMovementCalculationControlPanelEnDat;
        private Label label46;
        private Label label39;
        #endregion designer fields

        #region ctor
        /// <summary>
        /// Parameterless, so both the Windows Forms designer and code using new can create the
        /// control; it wires up no services and reads no parameters.
        /// </summary>
        public MotorFeedbackControl()
        {
            // Must stay first, because the constructor assigns none of the Button and ToolTip
            // fields used below and relies on this call to create them; moving any SetToolTip call
            // above this line would dereference a null field and throw.
            InitializeComponent();
            // SetToolTip keeps one text for each control, so calling it again for the same button
            // replaces the earlier text instead of adding a second one.
            toolTipBtnIdentifyPolePosition.SetToolTip(buttonIdentifyPolePosition, Resource.ToolTipButtonStartPPI);
            // The general encoder selection button and the HTL encoder selection button on the
            // next line share one ToolTip and one resource string, so changing that resource
            // changes the text on both.
            toolTipBtnSelectEncoder.SetToolTip(buttonSelectEncoder, Resource.ToolTipBtnSelectEncoder);
            toolTipBtnSelectEncoder.SetToolTip(buttonSelectHtlEncoder, Resource.ToolTipBtnSelectEncoder);
            // The cable check button uses its own ToolTip instance even though it holds only this
            // one entry.
            toolTipBtnExecuteCableCheck.SetToolTip(buttonExecuteCableCheck, Resource.ToolTipButtonExecuteCableCheck);
            // The five calculate buttons, buttonCalculate and the P3, P4, P5 and P7 variants, all
            // show the same ToolTipBtnCalculate text through one shared ToolTip.
            toolTipBtnCalculate.SetToolTip(buttonCalculate, Resource.ToolTipBtnCalculate);
            toolTipBtnCalculate.SetToolTip(buttonCalculateP3, Resource.ToolTipBtnCalculate);
            toolTipBtnCalculate.SetToolTip(buttonCalculateP4, Resource.ToolTipBtnCalculate);
            toolTipBtnCalculate.SetToolTip(buttonCalculateP5, Resource.ToolTipBtnCalculate);
            // This is the last call in the constructor; buttonIdentifyPolePosition, both
            // select-encoder buttons, buttonExecuteCableCheck and the five calculate buttons get
            // their tooltip text here.
            toolTipBtnCalculate.SetToolTip(buttonCalculateP7, Resource.ToolTipBtnCalculate);
        }
        #endregion ctor
    }
}
