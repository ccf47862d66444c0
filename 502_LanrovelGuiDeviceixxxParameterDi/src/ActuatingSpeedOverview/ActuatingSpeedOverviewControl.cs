/*
 * Holds the state of a Windows Forms parameter dialog, derived from ParameterDialogBase, that
 * shows drive parameters addressed by object index and subindex. It keeps references to
 * engineering services (tracing, index parameter manager, connection manager, controller state,
 * write access protection, application controller), a device reference, cached parameter objects
 * and values, and flags that record whether single index and subindex pairs exist. The constructor
 * does nothing beyond calling the base constructor and InitializeComponent. Every service field
 * and cached value starts at its C# default (null, 0 or false) until some other member of the
 * class assigns it. The visible layout is made of many ParameterControl, ParameterValueComponent,
 * LedControl, panel, link label and button fields.
 */
using System.ComponentModel;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview
{
    public sealed partial class ActuatingSpeedOverviewControl : Lanrovel.Gui.ParameterDialogs.ParameterDialogBase
    {
        #region Fields

        /// <summary>
        /// Tracing service reference; it stays null from construction until something assigns it,
        /// so any use before then would throw a NullReferenceException.
        /// </summary>
        private Lanrovel.Engineering.ITracing tracing;
        /// <summary>
        /// Service typed against the index parameter contract; the IIndexParameter fields further
        /// down are instances of the same contract's model type.
        /// </summary>
        private Lanrovel.Engineering.Parameter.Contracts.Services.IIndexParameterManager indexParameterManager;
        /// <summary>
        /// Device this dialog is bound to; like the other reference fields it is null until
        /// assigned.
        /// </summary>
        private Lanrovel.Model.Device.IDevice myDevice;
        /// <summary>
        /// Integer offset that starts at 0 by C# default, so any use of it before assignment adds
        /// nothing.
        /// </summary>
        private int myOffset;
        /// <summary>
        /// Parameter object kept alongside the cached 16-bit value in the next field; the object
        /// and the number are stored separately, so the number can lag behind the parameter until
        /// it is copied over again.
        /// </summary>
        private Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter driveStatusWordParameter;
        /// <summary>
        /// Unsigned 16-bit cache, so its range is 0 to 65535 and bit tests on it can only address
        /// bits 0 through 15.
        /// </summary>
        private ushort driveStatusWord;
        /// <summary>
        /// Connection manager service reference, null until assigned.
        /// </summary>
        private Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager connectionManager;
        /// <summary>
        /// Last stored connection state of the model type; until written it holds the type's
        /// default value rather than a state actually read from the manager.
        /// </summary>
        private Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState connectionState;
        /// <summary>
        /// Another cached IIndexParameter object from the parameter contract, null until assigned.
        /// </summary>
        private Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter ciAOperationModeParameter;
        /// <summary>
        /// Container the dialog is placed in, typed to the parameter dialog container interface and
        /// null until assigned.
        /// </summary>
        private Lanrovel.Gui.ParameterDialogs.IParameterDialogContainer _container;
        /// <summary>
        /// Parameter object whose value is mirrored in the byte field below.
        /// </summary>
        private Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter motorControlModeParameter;
        /// <summary>
        /// Byte cache, so it can only hold 0 to 255, and it reads 0 before any assignment.
        /// </summary>
        private byte motorControlMode;
        /// <summary>
        /// Cached integer that defaults to 0, so before it is first written it cannot be told apart
        /// from a real value of 0.
        /// </summary>
        private int value6060;
        /// <summary>
        /// Same default rule as the field above: 0 until written.
        /// </summary>
        private int value2860Sub1;
        /// <summary>
        /// A const is inlined at compile time and cannot change at run time; int.MinValue is
        /// -2147483648, the lowest int, so a comparison with it matches only that single value.
        /// </summary>
        private const int value0x2630Sub110 = int.MinValue;
        /// <summary>
        /// Warning indicator object, used together with the canIndicateWarning flag below; null
        /// until assigned.
        /// </summary>
        private MultipleDigitalInputWarningIndicator warningIndicator;
        /// <summary>
        /// Static readonly, so one IndexId instance is created per type and shared by every
        /// instance of the dialog; it pairs index 0x401F with subindex 3.
        /// </summary>
        private static readonly Lanrovel.Engineering.Parameter.Contracts.Model.IndexId ParameterId401FSub3 = new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x401F, 3);
        /// <summary>
        /// Shared static identifier pairing index 0x6048 with subindex 1.
        /// </summary>
        private static readonly Lanrovel.Engineering.Parameter.Contracts.Model.IndexId ParameterId6048Sub1 = new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x6048, 1);
        /// <summary>
        /// Shared static identifier pairing index 0x6049 with subindex 1.
        /// </summary>
        private static readonly Lanrovel.Engineering.Parameter.Contracts.Model.IndexId ParameterId6049Sub1 = new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x6049, 1);
        /// <summary>
        /// Shared static identifier pairing index 0x2DB8 with subindex 1.
        /// </summary>
        private static readonly Lanrovel.Engineering.Parameter.Contracts.Model.IndexId ParameterId2DB8Sub1 = new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x2DB8, 1);
        /// <summary>
        /// Starts false, so no warning is marked as possible until this is set.
        /// </summary>
        private bool canIndicateWarning;
        /// <summary>
        /// The presence flags from here down default to false, so each pair reads as absent until
        /// its flag is set to true.
        /// </summary>
        private bool par0x2917Sub0Exists;
        private bool par0x2630Sub110Exists;
        private bool par0x6060Sub0Exists;
        private bool par0x401FSub1Exists;
        private bool par0x2630Sub10Exists;
        private bool par0x2864Sub0Exists;
        /// <summary>
        /// Parameter objects for the motor designation and load inertia, each null until assigned.
        /// </summary>
        private Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter motorDesignationParameter;
        private Lanrovel.Engineering.Parameter.Contracts.Model.IIndexParameter inertiaMomentOfLoadParameter;
        /// <summary>
        /// Nullable double: null stands for no value at all and stays distinct from a real 0.0
        /// reading, so callers must check HasValue before using Value.
        /// </summary>
        private double? inertiaMomentOfLoad;
        /// <summary>
        /// Controller state service reference, null until assigned.
        /// </summary>
        private Lanrovel.Engineering.Device.Contracts.Services.IControllerState controllerStateService;
        /// <summary>
        /// Controller state cached from the service; before any write it holds the default of its
        /// type.
        /// </summary>
        private Lanrovel.Model.Device.ControllerState currentControllerState;
        /// <summary>
        /// Starts false; it is a plain field, not synchronized, so reads and writes belong on the
        /// UI thread with the rest of the control.
        /// </summary>
        private bool configurationAssistantRunning;
        /// <summary>
        /// Tooltip text held as a string; it is null until assigned, and a null string passed to a
        /// ToolTip shows nothing.
        /// </summary>
        private string toolTipForDisabledBtnConfigureTerminals;
        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        private bool isShown;
        /// <summary>
        /// Nullable bool with three states: null (unknown), false and true; a plain if-test will
        /// not compile on it without comparing to true or using GetValueOrDefault.
        /// </summary>
        private bool? i401FS3Bit0Value;
        /// <summary>
        /// Nullable int, where null marks no value and stays distinct from 0.
        /// </summary>
        private int? i4020S1Value;
        /// <summary>
        /// Defaults to false, kept apart from the ToolTip component itself.
        /// </summary>
        private bool toolTipBtnConfigureTerminalsIsShown;

        #endregion
        #region Controls

        /// <summary>
        /// Standard Windows Forms container that components such as the two ToolTip fields can be
        /// added to, so they are disposed together with it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The fields from here to the end of this region are child controls; each is null until
        /// InitializeComponent assigns it, so none of them may be touched before the constructor
        /// call has run.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkLabelBasicSetup;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2540_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2631_37;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2860Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl7;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl9;
        private System.Windows.Forms.LinkLabel linkLabelMotorControl;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl10;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl11;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl12;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl15;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl16;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2917Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2918Sub0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl19;
        private System.Windows.Forms.LinkLabel linkLabelFuncIOSetup;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl20;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl21;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl22;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl23;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl24;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl25;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl26;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl27;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl28;
        private System.Windows.Forms.LinkLabel linkLabelProcessController;
        private System.Windows.Forms.LinkLabel linkLabelAdvancedSetup;
        private System.Windows.Forms.LinkLabel linkLabelFieldbusSetup;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2001_0;
        private System.Windows.Forms.LinkLabel linkLabelSetpointSource;
        /// <summary>
        /// Panels group related controls, so hiding or disabling a panel in Windows Forms affects
        /// every control placed inside it.
        /// </summary>
        private System.Windows.Forms.Panel panelI6060;
        private System.Windows.Forms.Panel panelI2C00;
        private System.Windows.Forms.LinkLabel linkLabelVfcSetup;
        private System.Windows.Forms.LinkLabel linkLabelSequencerSetup;
        private System.Windows.Forms.Panel panelTop;
        /// <summary>
        /// Expandable panel from the parameter toolbox used for the signal flow section.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelSignalFlow;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI6060_0;
        /// <summary>
        /// Panels named after different 6060 values; their names are the only link to those values
        /// in the declarations.
        /// </summary>
        private System.Windows.Forms.Panel panel6060_minus1;
        private System.Windows.Forms.PictureBox pictureBox_6060EqualsMinus1;
        private System.Windows.Forms.LinkLabel linkLabelSetpointSelection;
        private System.Windows.Forms.LinkLabel linkLabelFieldBusSetup1;
        private System.Windows.Forms.LinkLabel linkLabelDigitalInputSetup;
        private System.Windows.Forms.LinkLabel linkLabelKeypadSetup;
        private System.Windows.Forms.LinkLabel linkLabelAnalogInputSetup1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2948_001;
        private System.Windows.Forms.Panel panel6060_minus2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_282B_009;
        private System.Windows.Forms.LinkLabel linkLabelDigitalInputSetup1;
        private System.Windows.Forms.LinkLabel linkLabelKeypadSetup1;
        private System.Windows.Forms.LinkLabel linkLabelAnalogInputSetup2;
        private System.Windows.Forms.LinkLabel linkLabelProcessControllerSetup;
        private System.Windows.Forms.LinkLabel linkLabelSetpointSelection1;
        private System.Windows.Forms.LinkLabel linkLabelFieldBusSetup2;
        private System.Windows.Forms.PictureBox pictureBox_6060EqualsMinus2;
        private System.Windows.Forms.LinkLabel linkLabelMotorControl2;
        private System.Windows.Forms.LinkLabel linkLabelAccDecFreLimits;
        private System.Windows.Forms.LinkLabel linkLabelSleepAndRinseSetup;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2B0B_000;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2631_13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2B0E;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI4020_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI4020_45;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_401F_006;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI282B_2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl8;
        private System.Windows.Forms.PictureBox pictureBoxSwitch2;
        private System.Windows.Forms.PictureBox pictureBoxSwitch1;
        /// <summary>
        /// LED style indicator from the parameter toolbox, a different control type from the
        /// ParameterControl fields.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControlI401F_3;
        /// <summary>
        /// ParameterValueComponent fields are a separate toolbox type from ParameterControl,
        /// declared here next to the controls with matching index names.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI4020_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI401F_3;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI6060_0;
        /// <summary>
        /// Buttons in Windows Forms raise Click only while Enabled is true.
        /// </summary>
        private System.Windows.Forms.Button buttonSelectMotor;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2C00;
        private System.Windows.Forms.Panel panelAsm;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2C42_1;
        private System.Windows.Forms.Label labelMotorCalibration;
        private System.Windows.Forms.Button buttonEnergized;
        private System.Windows.Forms.LinkLabel linkLabeEncoderSetup;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2C01_8;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2C01_7;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2630_2;
        private System.Windows.Forms.Panel panelVfcSetup;
        private System.Windows.Forms.LinkLabel linkLabelTorqueControlFreqLim;
        private System.Windows.Forms.LinkLabel linkLabelMotorControl3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2946_3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2946_4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2948_2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlparameterControlI2949_2a;
        /// <summary>
        /// Controls whose names begin with parCtrlDepOn are ordinary ParameterControl instances;
        /// their names are the only thing that sets them apart from the others.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2DA4Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI6072_0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI6076_0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2949_1a;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2946_3;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2946_4;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2949_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2949_2;
        private System.Windows.Forms.Panel panel6060_plus2;
        private System.Windows.Forms.LinkLabel linkLabelFieldBusSetup3;
        private System.Windows.Forms.LinkLabel linkLabelDigitalInputSetup2;
        private System.Windows.Forms.LinkLabel linkLabelKeypadSetup2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6042_000_CiA;
        private System.Windows.Forms.Label labelDeceleration;
        private System.Windows.Forms.Label labelAcceleration;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6049_002_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6049_001_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6048_002_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6048_001_CiA;
        private System.Windows.Forms.LinkLabel linkLabelMotorControl4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6075_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6073_000_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6076_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6072_000_CiA_Dep;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2B0B_000_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2C01_004_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2C01_005_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2DD3_003;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6080_000_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6043_000_CiA;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelBitText;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2860_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControlI2601_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_60E0;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_60E1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2DA5Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2946Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2946Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2946Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2916;
        private System.Windows.Forms.PictureBox pictureBox_6060EqualsPlus2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_605A_000_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_6085_000_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2C01_001_CiA;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_60E0_000_CiA_Dep;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_60E1_000_CiA_Dep;
        /// <summary>
        /// Second LED indicator of the same toolbox type as ledControlI401F_3.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.LedControl ledControl_2831_000_Bit1;
        private System.Windows.Forms.Label labelFieldBusSetup1;
        private System.Windows.Forms.Label labelFieldBusSetup3;
        private System.Windows.Forms.Label labelFieldBusSetup2;
        /// <summary>
        /// Separate panel from panelVfcSetup, so each can be shown or hidden on its own.
        /// </summary>
        private System.Windows.Forms.Panel panelVfcClosedLoop;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl14;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl29;
        private System.Windows.Forms.LinkLabel linkLabelEncoderSetup;
        private System.Windows.Forms.LinkLabel linkLabelVfcSetup2;
        private Lanrovel.Gui.ParameterToolbox.ParameterValueComponent parameterValueComponentI2DB8S1;
        /// <summary>
        /// Two function and I/O panels declared side by side, CiA and default, each hosting its own
        /// children.
        /// </summary>
        private System.Windows.Forms.Panel panelFunctionAndIoCia;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub54;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub2;
        private System.Windows.Forms.Panel panelFunctionAndIoDefault;
        private System.Windows.Forms.Panel panelI6060Equal2;
        private System.Windows.Forms.LinkLabel linkLabelSignalFlow;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2860Sub3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub13;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub4_a;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x2631Sub13_a;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x401FSub5;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl0x401FSub2;
        /// <summary>
        /// Picture box named for a warning; a ToolTip can be attached to it like any other control.
        /// </summary>
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        /// <summary>
        /// Two separate ToolTip instances, so delay and visibility settings on one do not change
        /// the other.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// FlowLayoutPanel places its children one after another in the order of its Controls
        /// collection, so changing that order moves them on screen.
        /// </summary>
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// The two expandable panels below are separate instances, so expanding one does not
        /// collapse the other unless code does so.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelUnguidedSetting;
        private Lanrovel.Gui.ParameterToolbox.ExpandablePanel expandablePanelGuidedBasicCommissioning;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Button placed next to the configure terminals button; both follow the same Enabled rule
        /// for Click.
        /// </summary>
        private System.Windows.Forms.Button btnBasicCommissioning;
        private System.Windows.Forms.Panel Panel6060_minus3;
        /// <summary>
        /// A disabled Button gets no mouse events, so a ToolTip set on it does not appear; a
        /// surrounding control such as the panel below still receives those events.
        /// </summary>
        private System.Windows.Forms.Button btnConfigureTerminals;
        /// <summary>
        /// Panel of the same name as the configure terminals button, able to carry a ToolTip even
        /// while the button is disabled.
        /// </summary>
        private System.Windows.Forms.Panel panelBtnConfigureTerminals;
        /// <summary>
        /// Dedicated ToolTip for the configure terminals area, kept apart from the general toolTip
        /// field.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipBtnConfigureTerminals;
        /// <summary>
        /// Another block of parCtrlDepOn controls follows; like the earlier ones, they are plain
        /// ParameterControl fields.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2946Sub6;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2DA5Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2DA5Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2DA4Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2DA4Sub2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2916;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2DA5Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2DA4Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub19;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub34;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub64;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub79;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub94;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub3_2652Sub109;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub34;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub19;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub64;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub94;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub79;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2946Sub4_2652Sub109;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub34;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub19;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub64;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub94;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub79;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub1_2652Sub109;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub34;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub19;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub94;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub79;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub64;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub49;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parCtrlDepOn2949Sub2_2652Sub109;
        /// <summary>
        /// Link label for a positioning section; a LinkLabel raises LinkClicked only while it is
        /// enabled.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkLabelPositioningSetup;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl4;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl31;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl30;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl18;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl17;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl38;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl37;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl36;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl35;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl34;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl33;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl32;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl41;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl40;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl39;
        /// <summary>
        /// A second positioning link and an additional-functions link, each named after
        /// Panel6060_minus3.
        /// </summary>
        private System.Windows.Forms.LinkLabel linkLabelPositioningForPanel6060minus3;
        private System.Windows.Forms.LinkLabel linkLabelAdditionalFunctionsForPanel6060Minus3;
        /// <summary>
        /// The last six ParameterControl fields, assigned like all the others by
        /// InitializeComponent.
        /// </summary>
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2b01_01;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl2B01_1;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl_2b01_2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl2;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl3;
        private Lanrovel.Gui.ParameterToolbox.ParameterControl parameterControl13;

        #endregion
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ActuatingSpeedOverviewControl"/>.
        /// </summary>
        public ActuatingSpeedOverviewControl() : base()
        {
            // Must run before any control field is used, because until then every control field
            // listed above is null.
            this.InitializeComponent();
        }

        #endregion
        #region Member

        /// <summary>
        /// The recently selected motor.
        /// </summary>
        /// <value>The recently selected motor.</value>
        internal Lanrovel.Engineering.Motor.Contracts.Model.IMotorDescription RecentlySelectedMotor { get; private set; }
        /// <summary>
        /// Private auto-property holding the application controller service, null until assigned.
        /// </summary>
        private Lanrovel.Engineering.ApplicationController.Contracts.Services.IApplicationController ApplicationController
        {
            get;
            set;
        }
        /// <summary>
        /// Private auto-property for the write access protection manager, null until assigned.
        /// </summary>
        private Lanrovel.Engineering.WriteAccessProtection.Contracts.Services.IWriteAccessProtectionManager WriteAccessProtectionManager
        {
            get;
            set;
        }
        /// <summary>
        /// Protection state kept as a private auto-property; before any assignment it holds its
        /// type's default value, not a state read from the manager.
        /// </summary>
        private Lanrovel.Engineering.WriteAccessProtection.Contracts.Model.WriteProtectionState WapState
        {
            get;
            set;
        }
        #endregion
    }
}
