/*
 * Declares the fields of a WinForms parameter dialog derived from ParameterDialogBase, mostly
 * ExtendedParameterControl, PictureBox and Label fields grouped in declaration order under
 * expandable panels for device, I/O, motor, load, brake resistor, CiA402, PLC, communication and
 * positioning settings. The constructor fetches an IParameterManager from SystemManager, then
 * calls InitializeComponent, then SetLinksPdIds, which writes a string key into the Tag of each
 * link label. Order matters: the link label fields are not assigned before InitializeComponent is
 * called, so tagging them first would dereference null. The CompareParameter property creates its
 * comparer lazily on first read and caches it in compareOfflineParameter, so later reads share one
 * instance.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ExtendedParameterList;
using ICompareParameter = Lanrovel.Gui.ExtendedParameterList.ICompareParameter;
using Lanrovel.Gui.ParameterToolbox;
using Microsoft.Practices.Unity;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Basic.MonitoringFunctions
{
    public partial class MonitoringFunctionsControl : ParameterDialogBase
    {        
        #region fields

        /// <summary>
        /// Service for comaparing the offline parameter 
        /// </summary>
        private ICompareParameter compareOfflineParameter = null;
        /// <summary>
        /// Declared among the non-designer fields at the top of the region; the constructor and
        /// SetLinksPdIds never assign it, so it holds null unless other code sets it.
        /// </summary>
        private ToolStripButton toolStripButtonRefresh;
        /// <summary>
        /// tracing, myDevice and connectionManager start as null and the constructor leaves them
        /// that way, so any code that reads them must allow for null until something assigns them.
        /// </summary>
        private ITracing tracing = null;
        private IDevice myDevice;
        private IConnectionManager connectionManager;
        /// <summary>
        /// Overwritten in the constructor by SystemManager.GetService before InitializeComponent
        /// runs, so the null initializer only holds during field initialization.
        /// </summary>
        private IParameterManager parameterManager = null;
        /// <summary>
        /// Both flags start false; neither the constructor nor SetLinksPdIds changes them.
        /// </summary>
        private bool firstcallforoffline = false;
        private bool callviaCommunicationchange = false;

        /// <summary>
        /// From here to the end of the region come the dialog's visual elements; the constructor
        /// body assigns none of them itself, so none can be used before InitializeComponent has
        /// been called.
        /// </summary>
        private IContainer components;
        private Panel panelTable;
        /// <summary>
        /// Fields declared after this panel and before expandablePanelIOMotorfeedback carry the
        /// 0x2540, 0x2D84, 0x2D66 and 0x2D40 suffixes, along with the mains voltage link label.
        /// </summary>
        private ExpandablePanel expandablePanelDevice;
        private Panel panel1;
        private Label labelCorrespondingsettings;
        private Label labelMonitoringparameters;
        private Label labelMonitoringresponse;
        private Label labelMonitoringfunction;
        private Label labelDifferent2;
        private PictureBox pictureBoxDifferent;
        private Label labelDifferent;
        private Label labelEqual;
        private PictureBox pictureBox1;
        private Label labelTitle;
        /// <summary>
        /// Parameter fields follow one pattern: a PictureBox and an ExtendedParameterControl share
        /// a suffix, and some also have a Label with that suffix or with an extra _2 ending, such
        /// as label_0x2540Sub1 and label_0x2540Sub1_2; the suffixes are used as they stand.
        /// </summary>
        private Label label_0x2540Sub1;
        private PictureBox pictureBox_0x2540Sub1;
        private ExtendedParameterControl parameterControl_0x2540Sub1;
        private PictureBox pictureBox_0x2540Sub2;
        private ExtendedParameterControl parameterControl_0x2540Sub2;
        private PictureBox pictureBox_0x2540Sub3;
        private ExtendedParameterControl parameterControl_0x2540Sub3;
        private Label label_0x2540Sub3;
        private PictureBox pictureBox_0x2540Sub5;
        private ExtendedParameterControl parameterControl_0x2540Sub5;
        private PictureBox pictureBox_0x2540Sub6;
        private ExtendedParameterControl parameterControl_0x2540Sub6;
        /// <summary>
        /// Receives the key PdIdLineVoltageSetup in SetLinksPdIds.
        /// </summary>
        private LinkLabel linkLabelMainsVoltage;
        private Label labelLoading;
        private PictureBox pictureBox2;
        private Label label_0x2D84Sub2_2;
        private Label label_0x2540Sub3_2;
        private Label label_0x2540Sub1_2;
        private PictureBox pictureBox_0x2D66Sub2;
        private ExtendedParameterControl parameterControl_0x2D66Sub2;
        private PictureBox pictureBox_0x2D66Sub1;
        private ExtendedParameterControl parameterControl_0x2D66Sub1;
        private PictureBox pictureBox_0x2D84Sub2;
        private ExtendedParameterControl parameterControl_0x2D84Sub2;
        private PictureBox pictureBox_0x2D40Sub4;
        private ExtendedParameterControl parameterControl_0x2D40Sub4;
        private Label label_0x2D84Sub2;
        private PictureBox pictureBox_0x2D40Sub2;
        private ExtendedParameterControl parameterControl_0x2D40Sub2;
        private PictureBox pictureBox_0x2D40Sub5;
        private ExtendedParameterControl parameterControl_0x2D40Sub5;
        private Label label_0x2D40Sub5;
        /// <summary>
        /// Fields declared after this panel up to expandablePanelMotor use the 0x2636, 0x2637,
        /// 0x2641 and 0x2C45 suffixes; their link label gets the key PdIdAnalogInputSetup.
        /// </summary>
        private ExpandablePanel expandablePanelIOMotorfeedback;
        private PictureBox pictureBox_0x2637Sub10;
        private ExtendedParameterControl parameterControl_0x2637Sub10;
        private Label label_0x2637Sub10;
        private PictureBox pictureBox_0x2636Sub10;
        private ExtendedParameterControl parameterControl_0x2636Sub10;
        private PictureBox pictureBox_0x2C45Sub0;
        private ExtendedParameterControl parameterControl_0x2C45Sub0;
        private PictureBox pictureBox_0x2641Sub6;
        private ExtendedParameterControl parameterControl_0x2641Sub6;
        private PictureBox pictureBox_0x2637Sub8;
        private ExtendedParameterControl parameterControl_0x2637Sub8;
        private PictureBox pictureBox_0x2637Sub9;
        private ExtendedParameterControl parameterControl_0x2637Sub9;
        private PictureBox pictureBox_0x2636Sub8;
        private ExtendedParameterControl parameterControl_0x2636Sub8;
        private PictureBox pictureBox_0x2636Sub9;
        private ExtendedParameterControl parameterControl_0x2636Sub9;
        private Label label_0x2636Sub10;
        private LinkLabel linkLabelConfigurationofanaloginputs;
        /// <summary>
        /// The motor group follows, with 0x2D44 to 0x2D4F, 0x2C60, 0x2949 and 0x2D67 suffixes and a
        /// link label tagged PdIdMotorProtection.
        /// </summary>
        private ExpandablePanel expandablePanelMotor;
        private PictureBox pictureBox_0x2D67Sub1;
        private ExtendedParameterControl parameterControl_0x2D67Sub1;
        private PictureBox pictureBox_0x2C60Sub0;
        private ExtendedParameterControl parameterControl_0x2C60Sub0;
        private PictureBox pictureBox_0x2D44Sub2;
        private ExtendedParameterControl parameterControl_0x2D44Sub2;
        private PictureBox pictureBox_0x2D45Sub1;
        private ExtendedParameterControl parameterControl_0x2D45Sub1;
        private PictureBox pictureBox_0x2D46Sub2;
        private ExtendedParameterControl parameterControl_0x2D46Sub2;
        private PictureBox pictureBox_0x2D49Sub2;
        private ExtendedParameterControl parameterControl_0x2D49Sub2;
        private PictureBox pictureBox_0x2D4BSub3;
        private ExtendedParameterControl parameterControl_0x2D4BSub3;
        private PictureBox pictureBox_0x2949Sub2;
        private ExtendedParameterControl parameterControl_0x2949Sub2;
        private PictureBox pictureBox_0x2949Sub1;
        private ExtendedParameterControl parameterControl_0x2949Sub1;
        private PictureBox pictureBox_0x2D44Sub1;
        private ExtendedParameterControl parameterControl_0x2D44Sub1;
        private PictureBox pictureBox_0x2D45Sub3;
        private ExtendedParameterControl parameterControl_0x2D45Sub3;
        private PictureBox pictureBox_0x2D45Sub2;
        private ExtendedParameterControl parameterControl_0x2D45Sub2;
        private PictureBox pictureBox_0x2D46Sub1;
        private ExtendedParameterControl parameterControl_0x2D46Sub1;
        private PictureBox pictureBox_0x2D4FSub0;
        private ExtendedParameterControl parameterControl_0x2D4FSub0;
        private LinkLabel linkLabelMotorprotection;
        private Label label_0x2D67Sub1;
        private Label label_0x2D44Sub2;
        private Label label_0x2C60Sub0;
        private Label label_0x2D45Sub1;
        private Label label_0x2D49Sub2;
        private Label label_0x2D46Sub2;
        private Label label_0x2D4BSub3;
        /// <summary>
        /// The load group declares three suffixes each for 0x4006 and 0x4007, Sub1 to Sub3, and a
        /// link label tagged PdIdLossOfLoadDetection.
        /// </summary>
        private ExpandablePanel expandablePanelLoad;
        private PictureBox pictureBox_0x4007Sub3;
        private ExtendedParameterControl parameterControl_0x4007Sub3;
        private Label label_0x4007Sub3;
        private PictureBox pictureBox_0x4006Sub3;
        private ExtendedParameterControl parameterControl_0x4006Sub3;
        private PictureBox pictureBox_0x4007Sub2;
        private ExtendedParameterControl parameterControl_0x4007Sub2;
        private PictureBox pictureBox_0x4007Sub1;
        private ExtendedParameterControl parameterControl_0x4007Sub1;
        private PictureBox pictureBox_0x4006Sub2;
        private ExtendedParameterControl parameterControl_0x4006Sub2;
        private PictureBox pictureBox_0x4006Sub1;
        private ExtendedParameterControl parameterControl_0x4006Sub1;
        private Label label_0x4006Sub3;
        private LinkLabel linkLabelLoadlossdetection;
        /// <summary>
        /// The brake resistor group holds 0x2550 Sub8 to Sub11, and its link label is tagged
        /// PdIdDynamicBrakeSetup.
        /// </summary>
        private ExpandablePanel expandablePanelBrakeresistor;
        private PictureBox pictureBox_0x2550Sub11;
        private ExtendedParameterControl parameterControl_0x2550Sub11;
        private PictureBox pictureBox_0x2550Sub10;
        private ExtendedParameterControl parameterControl_0x2550Sub10;
        private PictureBox pictureBox_0x2550Sub9;
        private ExtendedParameterControl parameterControl_0x2550Sub9;
        private PictureBox pictureBox_0x2550Sub8;
        private ExtendedParameterControl parameterControl_0x2550Sub8;
        private LinkLabel linkLabelBrakeenergymanagement;
        /// <summary>
        /// Holds the 0x605BSub0 and 0x2826Sub0 pairs; the link labels declared right after it are
        /// all tagged in SetLinksPdIds.
        /// </summary>
        private ExpandablePanel expandablePanelCiA402;
        private Label label_0x2826Sub0;
        private PictureBox pictureBox_0x605BSub0;
        private ExtendedParameterControl parameterControl_0x605BSub0;
        private PictureBox pictureBox_0x2826Sub0;
        private ExtendedParameterControl parameterControl_0x2826Sub0;
        private LinkLabel linkLabelMainsfailurecontrol;
        /// <summary>
        /// linkLabelDeviceoverloadmonitoring1 and linkLabelDeviceoverloadmonitoring receive the
        /// same key, PdIdFaultReactionConfiguration, so their Tag values are equal.
        /// </summary>
        private LinkLabel linkLabelDeviceoverloadmonitoring1;
        private LinkLabel linkLabelDeviceoverloadmonitoring;
        private LinkLabel linkLabelSetpointchangeover;
        private LinkLabel linkLabelCurrentmonitoringforoverload;
        private ParameterMonitorComponent parameterMonitorComponentReadonly;
        private Label labelInfo;
        private ExpandablePanel expandablePanelUserApplication_PLC;
        private PictureBox pictureBox_0x2842Sub1;
        private ExtendedParameterControl parameterControl_0x2842Sub1;
        /// <summary>
        /// Each fieldbus that follows gets its own Panel and LinkLabel, declared in the order
        /// Modbus, PROFINET, EtherNETIP, PROFIBUS, ModbusTCP, POWERLINK, EtherCat and CANopen, and
        /// all eight link labels receive the same key.
        /// </summary>
        private ExpandablePanel expandablePanelCommunication;
        private Panel panelModbus;
        private LinkLabel linkLabelModbus;
        private PictureBox pictureBox_0x2858Sub2;
        private ExtendedParameterControl parameterControl_0x2858Sub2;
        private PictureBox pictureBox_0x2858Sub1;
        private ExtendedParameterControl parameterControl_0x2858Sub1;
        private Panel panelPROFINET;
        private LinkLabel linkLabelPROFINET;
        /// <summary>
        /// Field names must be unique within the class, so a suffix repeated across fieldbus panels
        /// takes a numeric ending: 0x2859Sub1 appears as Sub1 for EtherCat, Sub1_2 for POWERLINK,
        /// Sub1_3 for PROFIBUS, Sub1_4 for EtherNETIP and Sub1_5 for PROFINET.
        /// </summary>
        private PictureBox pictureBox_0x2859Sub5_2;
        private ExtendedParameterControl parameterControl_0x2859Sub5_2;
        private PictureBox pictureBox_0x2859Sub4_4;
        private ExtendedParameterControl parameterControl_0x2859Sub4_4;
        private PictureBox pictureBox_0x2859Sub3_4;
        private ExtendedParameterControl parameterControl_0x2859Sub3_4;
        private PictureBox pictureBox_0x2859Sub1_5;
        private ExtendedParameterControl parameterControl_0x2859Sub1_5;
        private Panel panelEtherNETIP;
        private LinkLabel linkLabelEtherNETIP;
        private PictureBox pictureBox_0x2859Sub4_3;
        private ExtendedParameterControl parameterControl_0x2859Sub4_3;
        private PictureBox pictureBox_0x2859Sub3_3;
        private ExtendedParameterControl parameterControl_0x2859Sub3_3;
        private PictureBox pictureBox_0x2859Sub7_2;
        private ExtendedParameterControl parameterControl_0x2859Sub7_2;
        private PictureBox pictureBox_0x2859Sub6;
        private ExtendedParameterControl parameterControl_0x2859Sub6;
        private PictureBox pictureBox_0x2859Sub1_4;
        private ExtendedParameterControl parameterControl_0x2859Sub1_4;
        private PictureBox pictureBox_0x2859Sub5_1;
        private ExtendedParameterControl parameterControl_0x2859Sub5_1;
        private Panel panelPROFIBUS;
        private LinkLabel linkLabelPROFIBUS;
        private PictureBox pictureBox_0x2859Sub4_2;
        private ExtendedParameterControl parameterControl_0x2859Sub4_2;
        private PictureBox pictureBox_0x2859Sub3_2;
        private ExtendedParameterControl parameterControl_0x2859Sub3_2;
        private PictureBox pictureBox_0x2859Sub2;
        private ExtendedParameterControl parameterControl_0x2859Sub2;
        private PictureBox pictureBox_0x2859Sub1_3;
        private ExtendedParameterControl parameterControl_0x2859Sub1_3;
        private Panel panelModbusTCP;
        private LinkLabel linkLabelModbusTCP;
        private PictureBox pictureBox_0x2859Sub7;
        private ExtendedParameterControl parameterControl_0x2859Sub7;
        private PictureBox pictureBox_0x2859Sub9;
        private ExtendedParameterControl parameterControl_0x2859Sub9;
        private PictureBox pictureBox_0x2859Sub8;
        private ExtendedParameterControl parameterControl_0x2859Sub8;
        private PictureBox pictureBox_0x2859Sub4_1;
        private ExtendedParameterControl parameterControl_0x2859Sub4_1;
        private PictureBox pictureBox_0x2859Sub3_1;
        private ExtendedParameterControl parameterControl_0x2859Sub3_1;
        private Panel panelPOWERLINK;
        private LinkLabel linkLabelPOWERLINK;
        private PictureBox pictureBox_0x2859Sub10;
        private ExtendedParameterControl parameterControl_0x2859Sub10;
        private PictureBox pictureBox_0x2859Sub11;
        private ExtendedParameterControl parameterControl_0x2859Sub11;
        private PictureBox pictureBox_0x2859Sub1_2;
        private ExtendedParameterControl parameterControl_0x2859Sub1_2;
        private Panel panelEtherCat;
        private LinkLabel linkLabelEtherCAT;
        private PictureBox pictureBox_0x2859Sub5;
        private ExtendedParameterControl parameterControl_0x2859Sub5;
        private PictureBox pictureBox_0x2859Sub4;
        private ExtendedParameterControl parameterControl_0x2859Sub4;
        private PictureBox pictureBox_0x2859Sub3;
        private ExtendedParameterControl parameterControl_0x2859Sub3;
        private PictureBox pictureBox_0x2859Sub1;
        private ExtendedParameterControl parameterControl_0x2859Sub1;
        private Panel panelCanOpen;
        private LinkLabel linkLabelCANopen;
        /// <summary>
        /// The CANopen panel's pairs use 0x2857 suffixes; Sub4 and Sub9 have no fields.
        /// </summary>
        private PictureBox pictureBox_0x2857Sub11;
        private ExtendedParameterControl parameterControl_0x2857Sub11;
        private PictureBox pictureBox_0x2857Sub10;
        private ExtendedParameterControl parameterControl_0x2857Sub10;
        private PictureBox pictureBox_0x2857Sub8;
        private ExtendedParameterControl parameterControl_0x2857Sub8;
        private PictureBox pictureBox_0x2857Sub7;
        private ExtendedParameterControl parameterControl_0x2857Sub7;
        private PictureBox pictureBox_0x2857Sub6;
        private ExtendedParameterControl parameterControl_0x2857Sub6;
        private PictureBox pictureBox_0x2857Sub5;
        private ExtendedParameterControl parameterControl_0x2857Sub5;
        private PictureBox pictureBox_0x2857Sub3;
        private ExtendedParameterControl parameterControl_0x2857Sub3;
        private PictureBox pictureBox_0x2857Sub2;
        private ExtendedParameterControl parameterControl_0x2857Sub2;
        private PictureBox pictureBox_0x2857Sub1;
        private ExtendedParameterControl parameterControl_0x2857Sub1;
        /// <summary>
        /// These 0x2552, 0x2842Sub3 and 0x5811 fields come after the CANopen group in declaration
        /// order, not next to the panel names they may belong to.
        /// </summary>
        private PictureBox pictureBox_0x2552Sub4;
        private ExtendedParameterControl parameterControl_0x2552Sub4;
        private PictureBox pictureBox_0x2552Sub3;
        private ExtendedParameterControl parameterControl_0x2552Sub3;
        private PictureBox pictureBox_0x2842Sub3;
        private PictureBox pictureBox_0x5811Sub2;
        private PictureBox pictureBox_0x5811Sub1;
        private ExtendedParameterControl parameterControl_0x2842Sub3;
        private ExtendedParameterControl parameterControl_0x5811Sub2;
        private ExtendedParameterControl parameterControl_0x5811Sub1;
        /// <summary>
        /// Tagged PdIdUserInitiatedTripSelection and PdIdPLCConfiguration in SetLinksPdIds.
        /// </summary>
        private LinkLabel linkLabelUserInitTripSelControl;
        private LinkLabel linkLabelPLCConfiguration;
        private PictureBox pictureBox_0x2641Sub16;
        private ExtendedParameterControl parameterControl_0x2641Sub16;
        /// <summary>
        /// The positioning group has the 0x500ASub054 and 0x500ASub059 pairs and a link label
        /// tagged PdIdPositioningBasic.
        /// </summary>
        private ExpandablePanel expandablePanelPositioning;
        private PictureBox pictureBox_0x500ASub059;
        private ExtendedParameterControl parameterControl_0x500ASub059;
        private PictureBox pictureBox_0x500ASub054;
        private LinkLabel linkLabelPositioning;
        private ExtendedParameterControl parameterControl_0x500ASub054;
        private Label label_0x500ASub059;
        private Label label_IN2;
        private Label label_IN1;
        /// <summary>
        /// Tagged PdIdInputAndOutputConfiguration; it is the last link label handled by
        /// SetLinksPdIds.
        /// </summary>
        private LinkLabel linkLabelConfigurationofinpandout;
        /// <summary>
        /// The 0x2638Sub6 and 0x2638Sub7 pairs are declared next to the threshold and IN1/IN2
        /// labels.
        /// </summary>
        private ExtendedParameterControl parameterControl_0x2638Sub7;
        private ExtendedParameterControl parameterControl_0x2638Sub6;
        private Label label_upperthreshld;
        private Label label_threshld;
        private PictureBox pictureBox_0x2638Sub7;
        private PictureBox pictureBox_0x2638Sub6;
        private Label label_0x2638Sub6;
        /// <summary>
        /// The last fields in the region: the 0x2859Sub12 and 0x2326Sub1 pairs, declared with
        /// picture box and control interleaved.
        /// </summary>
        private PictureBox pictureBox_0x2859Sub12;
        private ExtendedParameterControl parameterControl_0x2326Sub1;
        private PictureBox pictureBox_0x2326Sub1;
        private ExtendedParameterControl parameterControl_0x2859Sub12;

        #endregion fields

        #region properties

        /// <summary>
        /// Gets the ICompareParameter.
        /// </summary>
        [Dependency]
        protected ICompareParameter CompareParameter
        {
            // The using alias fixes the type to
            // Lanrovel.Gui.ExtendedParameterList.ICompareParameter; the getter builds the instance
            // on demand instead of in the constructor.
            get
            {
                // On the first read the field is null, so one CompareParameter is created and
                // stored; a second read finds it non-null and returns the same object, so every
                // caller shares one comparer.
                if (null == compareOfflineParameter)
                    compareOfflineParameter = new CompareParameter();

                // Once set, compareOfflineParameter is never reset here, so the cached instance
                // lasts as long as the control.
                return compareOfflineParameter;
            }
        }

        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of <see cref="MonitoringFunctionsControl"/>.
        /// </summary>
        public MonitoringFunctionsControl()
        {
            // Runs first, so parameterManager is already set when InitializeComponent and
            // SetLinksPdIds run.
            parameterManager = SystemManager.GetService<IParameterManager>();
            // Must come before SetLinksPdIds, whose Tag writes need the link label fields
            // assigned; before this call they hold null.
            InitializeComponent();
            // Last step of construction: it only stores string keys in Tag properties and reads no
            // service or device state.
            SetLinksPdIds();
        }

        /// <summary>
        /// Set the PdId to the specific link labels
        /// </summary>
        private void SetLinksPdIds()
        {
            //Main Voltage 
            linkLabelMainsVoltage.Tag = "PdIdLineVoltageSetup";

            //Device overload monitoring
            linkLabelDeviceoverloadmonitoring.Tag = "PdIdFaultReactionConfiguration";
            // Both device overload labels carry the same key, so code reading only Tag cannot tell
            // which of the two labels it came from.
            linkLabelDeviceoverloadmonitoring1.Tag = "PdIdFaultReactionConfiguration";

            //Mains failure control
            linkLabelMainsfailurecontrol.Tag = "MainsFailureControl";

            //Configuration of the analog inputs
            linkLabelConfigurationofanaloginputs.Tag = "PdIdAnalogInputSetup";

            //Set point changeover
            linkLabelSetpointchangeover.Tag = "PdIdSetpointSelection";
            
            //Motor protection
            linkLabelMotorprotection.Tag = "PdIdMotorProtection";

            //Load loss detection
            linkLabelLoadlossdetection.Tag = "PdIdLossOfLoadDetection";

            //Current monitoring for overload
            linkLabelCurrentmonitoringforoverload.Tag = "PdIdCurrentMonitoringForOverload";

            //Brake energy management
            linkLabelBrakeenergymanagement.Tag = "PdIdDynamicBrakeSetup";

            //Positioning
            linkLabelPositioning.Tag = "PdIdPositioningBasic";

            //User-Init- & Trip selection
            linkLabelUserInitTripSelControl.Tag = "PdIdUserInitiatedTripSelection";

            //PLC Configuration
            linkLabelPLCConfiguration.Tag = "PdIdPLCConfiguration";

            //Network
            linkLabelCANopen.Tag = "PdIdFieldbusSetup";
            // CANopen, EtherCAT, POWERLINK, ModbusTCP, PROFIBUS, EtherNETIP, PROFINET and Modbus
            // all share PdIdFieldbusSetup; telling them apart needs the label object itself,
            // because the Tag value is the same for all eight.
            linkLabelEtherCAT.Tag = "PdIdFieldbusSetup";
            linkLabelPOWERLINK.Tag = "PdIdFieldbusSetup";
            linkLabelModbusTCP.Tag = "PdIdFieldbusSetup";
            linkLabelPROFIBUS.Tag = "PdIdFieldbusSetup";
            linkLabelEtherNETIP.Tag = "PdIdFieldbusSetup";
            linkLabelPROFINET.Tag = "PdIdFieldbusSetup";
            linkLabelModbus.Tag = "PdIdFieldbusSetup";

            //Configuration of in and outputs
            linkLabelConfigurationofinpandout.Tag = "PdIdInputAndOutputConfiguration";
        }

        #endregion constructors
    }
}
