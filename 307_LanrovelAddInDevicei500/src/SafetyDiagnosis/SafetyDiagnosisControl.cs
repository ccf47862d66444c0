/*
 * Shows a safety diagnosis page for one device and keeps a bus status LED up to date from live
 * parameter values. Initialize stores the device and reads its connection state. It also detects
 * which of three device variants it is and shows only the panels that fit that variant.
 * OnShowAddInControl and OnHideAddInControl start and stop parameter monitoring and attach and
 * detach the connection-state handler, so updates flow only while the page is visible. Each
 * parameter result handler checks the result and stores the value as an int in a field. It then
 * recomputes either the SBus LED through SetSBusStatus or the terminal I/O display through
 * SetTerminalX831IO.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DeviceI500.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.AddIn.Devicei500.SafetyDiagnosis
{
    public partial class SafetyDiagnosisControl : UserControl, IAddInControl
    {
        /// <summary>
        /// Set in Initialize; OnShowAddInControl and OnHideAddInControl dereference it, so
        /// Initialize must run before the page is first shown or hidden.
        /// </summary>
        private IConnectionManager connectionManager;
        /// <summary>
        /// Gate for SetSBusStatus: while false the LED is always switched off with the
        /// unknown-status tooltip, whatever the stored parameter values are.
        /// </summary>
        private bool isDeviceOnline;
        /// <summary>
        /// The three variant flags are computed once in Initialize and never change afterwards.
        /// They control panel visibility and whether the value 20 counts as a bus mode in
        /// SetSBusStatus.
        /// </summary>
        private bool isi650MotecES;
        private bool isi650MotecES_CIP;
        private bool isi650MotecESIO;
        /// <summary>
        /// These four fields start at 0 and keep their last valid value; a rejected result leaves
        /// the previous value in place. With all of them at 0, SetSBusStatus matches neither
        /// branch, so the LED stays off.
        /// </summary>
        private int _parameter_0x2128_000_value;
        private int _parameter_0xEA00_001_value;
        private int _parameter_0x212A_002_value;
        private int _parameter_0x212A_010_value;
        /// <summary>
        /// These start at -1 so that a parameter for which no valid result has arrived yet can be
        /// told apart from a real value of 0.
        /// </summary>
        private int _parameter_0x2118_001_value = -1;
        private int _parameter_0x2118_002_value = -1;
        private int _parameter_0x2118_016_value = -1;
        private int _parameter_0x2118_017_value = -1;
        private int _parameter_0x2118_018_value = -1;
        private int _parameter_0x2118_019_value = -1;
        private int _parameter_0x2118_046_value = -1;
        private int _parameter_0x2118_047_value = -1;
        private int _parameter_0x2118_061_value = -1;
        private int _parameter_0x2118_063_value = -1;
        /// <summary>
        /// The device this page belongs to. ConnectionManagerOnConnectionStateChanged compares it
        /// with the event's device to filter out events for other devices.
        /// </summary>
        private IDevice device = null;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Started when the page is shown and stopped when it is hidden, so parameters are polled
        /// only while the page is visible.
        /// </summary>
        private ParameterMonitorComponent parameterMonitorComponent;
        private ParameterControl parameterControl_0x287B_013;
        private ParameterControl parameterControl_0x2115_002;
        private ParameterControl parameterControl_0x2132_000;
        private Label label_BaseCiAState;
        private ParameterControl parameterControl_0x603F_000;
        private ParameterControl parameterControl_0x6041_000;
        private ParameterControl parameterControl_0xF980_001;
        private ParameterControl parameterControl_0x212C_001;
        private ParameterControl parameterControl_0x2114_001;
        private ParameterControl parameterControl_0x2115_001;
        private ParameterControl parameterControl_0xEA00_001;
        private ParameterControl parameterControl_0x212A_002;
        private ParameterControl parameterControl_0x2128_000;
        /// <summary>
        /// The only control whose state this code sets directly; SetSBusStatus writes its state,
        /// colour and tooltip.
        /// </summary>
        private LedControl ledControl_SBusStatus;
        private ExpandablePanel expandablePanel_IO_For_ES_and_ESCIP;
        private ParameterControl parameterControl_0x211B_000;
        private PictureBox pictureBox_IO_Image;
        private LedControl ledControl_0x211B_000_Bit31;
        private Panel panel1;
        private ExpandablePanel expandablePanel_Process_data;
        private ParameterControl parameterControl_0x287B_13;
        private Label label_Actual_speed;
        private Label label_SDI;
        private ParameterControl parameterControl_0x28BA_006;
        private Label label_SS1_SS2;
        private ParameterControl parameterControl_0x2894_010;
        private ParameterControl parameterControl_0x2894_011;
        private ExpandablePanel expandablePanel_Logbook;
        private ParameterControl parameterControl_0x2130_002;
        private ParameterControl parameterControl_0x2130_001;
        private ParameterControl parameterControl_0x2130_003;
        private ParameterControl parameterControl_0x2130_004;
        private ParameterControl parameterControl_0x2130_005;
        private ParameterControl parameterControl_0x2130_006;
        private ParameterControl parameterControl_0x2130_007;
        private ParameterControl parameterControl_0x2130_008;
        private ParameterControl parameterControl_0x2130_010;
        private ParameterControl parameterControl_0x2130_009;
        private ParameterControl parameterControl_0x2130_012;
        private ParameterControl parameterControl_0x2130_011;
        private ParameterControl parameterControl_0x2130_013;
        private ParameterControl parameterControl_0x2130_014;
        private ParameterControl parameterControl_0x2130_015;
        private ParameterControl parameterControl_0x2130_017;
        private ParameterControl parameterControl_0x2130_016;
        /// <summary>
        /// Each of these value components has a matching ParameterResultNotified handler below that
        /// stores its value in the field with the same hex suffix.
        /// </summary>
        private ParameterValueComponent parameterValueComponent_0x2128_000;
        private ParameterValueComponent parameterValueComponent_0xEA00_001;
        private ParameterValueComponent parameterValueComponent_0x212A_002;
        private ParameterValueComponent parameterValueComponent_0x2118_001;
        private ParameterValueComponent parameterValueComponent_0x2118_016;
        private ParameterValueComponent parameterValueComponent_0x2118_017;
        private ParameterValueComponent parameterValueComponent_0x2118_002;
        private ParameterValueComponent parameterValueComponent_0x2118_018;
        private ParameterValueComponent parameterValueComponent_0x2118_019;
        private ParameterControl parameterControl_0x212A_010;
        private ExpandablePanel expandablePanelFunctionStatusESCIP;
        private LedControl ledControl14;
        private LedControl ledControl15;
        private ParameterControl parameterControl1;
        private LedControl ledControl24;
        private ParameterControl parameterControl2;
        private LedControl ledControl53;
        private LedControl ledControl68;
        private LedControl ledControl69;
        private ParameterControl parameterControl3;
        private LedControl ledControl78;
        private LedControl ledControl79;
        private LedControl ledControl94;
        private LedControl ledControl95;
        private ParameterControl parameterControl4;
        private ParameterValueComponent parameterValueComponent_0x212A_010;
        private ParameterControl parameterControl_0x2874_000;
        private ParameterControl parameterControl_0x2870_001;
        private ParameterControl parameterControl_0x2870_002;
        private ParameterControl parameterControl_0x2870_003;
        private ExpandablePanel expandablePanel_Function_status_ES;
        private Panel Panel_Function_Status_For_ES;
        private LedControl ledControl9;
        private LedControl ledControl10;
        private LedControl ledControl11;
        private LedControl ledControl12;
        private LedControl ledControl13;
        private LedControl ledControl17;
        private LedControl ledControl19;
        private LedControl ledControl21;
        private LedControl ledControl23;
        private LedControl ledControl26;
        private LedControl ledControl27;
        private LedControl ledControl28;
        private LedControl ledControl29;
        private LedControl ledControl30;
        private LedControl ledControl31;
        private LedControl ledControl32;
        private LedControl ledControl33;
        private LedControl ledControl34;
        private LedControl ledControl36;
        private LedControl ledControl38;
        private LedControl ledControl39;
        private LedControl ledControl40;
        private LedControl ledControl41;
        private LedControl ledControl42;
        private LedControl ledControl43;
        private LedControl ledControl44;
        private LedControl ledControl45;
        private LedControl ledControl46;
        private LedControl ledControl47;
        private LedControl ledControl48;
        private LedControl ledControl50;
        private LedControl ledControl51;
        private LedControl ledControl52;
        private LedControl ledControl54;
        private LedControl ledControl55;
        private LedControl ledControl56;
        private LedControl ledControl57;
        private LedControl ledControl58;
        private LedControl ledControl59;
        private LedControl ledControl60;
        private LedControl ledControl61;
        private LedControl ledControl62;
        private LedControl ledControl63;
        private ExpandablePanel expandablePanel_IO_For_ESIO;
        private LedControl ledControl5;
        private ParameterControl parameterControl5;
        private ParameterControl parameterControl6;
        private PictureBox pictureBox1;
        private LedControl ledControlPin4_Safe_Input1;
        private LedControl ledControl_Pin2_Safe_Input1;
        private LedControl ledControl_Pin4_Safe_Input2;
        private LedControl ledControl_Pin2_Safe_Input2;
        private LedControl ledControl18;
        private LedControl ledControl20;
        private LedControl ledControl22;
        private LedControl ledControl25;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private PictureBox pictureBox4;
        private PictureBox pictureBox5;
        private Label Label_Pin1_Safe_InputTwo;
        private Label Label_Pin5_Safe_InputTwo;
        private Label Label_Pin3_Safe_InputTwo;
        private Label Label_Pin4_Safe_InputTwo;
        private Label Label_Pin2_Safe_InputTwo;
        private Label Label_Pin4_Safe_InputOne;
        private Label Label_Pin2_Safe_InputOne;
        private Label Label_Pin5_Safe_InputOne;
        private Label Label_Pin3_Safe_InputOne;
        private Label Label_Pin1_Safe_InputOne;
        private ParameterValueComponent parameterValueComponent0x2118_46;
        private ParameterValueComponent parameterValueComponent0x2118_61;
        private ParameterValueComponent parameterValueComponent0x2118_47;
        private ParameterValueComponent parameterValueComponent0x2118_63;
        private ExpandablePanel expandablePanelFunctionStatus_ES_IO;
        private Panel panel2;
        private LedControl ledControl6;
        private LedControl ledControl7;
        private LedControl ledControl8;
        private LedControl ledControl16;
        private LedControl ledControl35;
        private LedControl ledControl37;
        private LedControl ledControl49;
        private LedControl ledControl64;
        private LedControl ledControl65;
        private LedControl ledControl66;
        private LedControl ledControl67;
        private LedControl ledControl70;
        private LedControl ledControl71;
        private LedControl ledControl72;
        private LedControl ledControl73;
        private LedControl ledControl74;
        private LedControl ledControl75;
        private LedControl ledControl76;
        private LedControl ledControl77;
        private LedControl ledControl80;
        private LedControl ledControl81;
        private LedControl ledControl82;
        private LedControl ledControl83;
        private LedControl ledControl84;
        private LedControl ledControl85;
        private LedControl ledControl86;
        private LedControl ledControl87;
        private LedControl ledControl88;
        private LedControl ledControl89;
        private LedControl ledControl90;
        private LedControl ledControl91;
        private LedControl ledControl92;
        private LedControl ledControl93;
        private LedControl ledControl96;
        private LedControl ledControl97;
        private LedControl ledControl98;
        private LedControl ledControl99;
        private LedControl ledControl100;
        private LedControl ledControl101;
        private LedControl ledControl102;
        private LedControl ledControl103;
        private LedControl ledControl104;
        private LedControl ledControl105;
        private LedControl ledControl106;
        private LedControl ledControl107;
        private LedControl ledControl108;
        private LedControl ledControl109;
        private LedControl ledControl110;
        private LedControl ledControl111;
        private LedControl ledControl112;
        private LedControl ledControl113;
        private LedControl ledControl114;
        private LedControl ledControl115;
        private LedControl ledControl116;
        private LedControl ledControl117;
        private ParameterControl parameterControl7;
        private ParameterControl parameterControl8;
        private ParameterControl parameterControl9;
        private ParameterControl parameterControl10;
        
        /// <summary>
        /// Builds only the designer controls. The page has no device or connection manager until
        /// Initialize is called.
        /// </summary>
        public SafetyDiagnosisControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The add-in host receives this control itself as the UI to embed.
        /// </summary>
        public Control AddInControl { get { return this; } }
        public IAddInControlDescription AddInControlDescription { get; private set; }
        
        public void OnShowAddInControl()
        {
            // Monitoring starts before the handler is attached and the state is re-read, so the
            // LED is refreshed straight away with the current online state instead of waiting for
            // the next event.
            parameterMonitorComponent.Start();
            connectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
            // Re-read on every show, because state changes that happen while the page is hidden
            // are not observed: the handler is detached then.
            isDeviceOnline = connectionManager.GetConnectionState(device) == Engineering.ConnectionManager.Contracts.Model.ConnectionState.Online;
            // Refreshes the LED at once using the values stored before the page was hidden,
            // together with the new online state.
            SetSBusStatus();
        }

        public void OnHideAddInControl()
        {
            parameterMonitorComponent.Stop();
            // Detaching here pairs with the += in OnShowAddInControl. Without it, each show would
            // add another subscription and the handler would run several times per event.
            connectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
        }
        
        public void Initialize(IDevice device, IAddInControlDescription controlDescription)
        {
            this.device = device;
            // The monitor component must know the device before OnShowAddInControl calls Start on
            // it.
            this.parameterMonitorComponent.Initialize(device);
            this.connectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
            // The online state is read here. Afterwards it is read again whenever the page is
            // shown, and changes through ConnectionManagerOnConnectionStateChanged, which is
            // attached only while the page is shown.
            this.isDeviceOnline = connectionManager.GetConnectionState(device) == Engineering.ConnectionManager.Contracts.Model.ConnectionState.Online;
            // Each flag is queried separately. The ES and ES_CIP flags share one I/O panel, while
            // each flag also has its own function-status panel.
            this.isi650MotecES = I500EncodedTypeEquator.Isi650MotecES(device);
            this.isi650MotecES_CIP = I500EncodedTypeEquator.Isi650MotecES_CIP(device);
            this.isi650MotecESIO = I500EncodedTypeEquator.Isi650MotecES_IO(device);

            // The process-data panel is shown only if the device actually has the parameter with
            // this index and subindex, independent of the variant flags.
            this.expandablePanel_Process_data.Visible = Defines.ExistsParameter(device, new IndexId(10363, 13));
            this.expandablePanel_IO_For_ESIO.Visible = this.isi650MotecESIO;
            // The ES and ES_CIP variants share a single I/O panel, while the ES_IO variant uses
            // its own panel set just above.
            this.expandablePanel_IO_For_ES_and_ESCIP.Visible = this.isi650MotecES || this.isi650MotecES_CIP;
            this.expandablePanel_Function_status_ES.Visible = isi650MotecES;
            this.expandablePanelFunctionStatusESCIP.Visible = this.isi650MotecES_CIP;
            this.expandablePanelFunctionStatus_ES_IO.Visible = this.isi650MotecESIO;
        }
        
        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Events for any other device are ignored. The == on the interface compares
            // references, so only this exact device instance matches.
            if (deviceEventArgs.Device == device)
            {
                // The state is queried again instead of taken from the event arguments, and the
                // LED is recomputed at once so a disconnect switches it off.
                isDeviceOnline = connectionManager.GetConnectionState(device) == Engineering.ConnectionManager.Contracts.Model.ConnectionState.Online;
                SetSBusStatus();
            }
        }

        private void parameterValueComponent_0x2128_000_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Ignores null events, error results and missing values, so the stored field keeps its
            // previous value and the LED does not change on a failed read.
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // Convert.ToInt32 with the invariant culture accepts boxed numbers or numeric strings.
            // The result is kept as the mode value that SetSBusStatus switches on.
            this._parameter_0x2128_000_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            // Every change to one of the four bus-related fields triggers a full recomputation,
            // because the LED depends on their combination.
            SetSBusStatus();
        }

        private void parameterValueComponent_0xEA00_001_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // This value is compared with 4 in SetSBusStatus whenever the mode value is 10 or 11.
            this._parameter_0xEA00_001_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetSBusStatus();
        }

        private void parameterValueComponent_0x212A_002_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // This value is compared with 2 in SetSBusStatus only when the mode value is 4.
            this._parameter_0x212A_002_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetSBusStatus();
        }

        private void parameterValueComponent_0x212A_010_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // Unlike the other handlers, this one also rejects values that are not marked as
            // verified, so an unverified read leaves the stored value unchanged.
            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            // This value is compared with 4 in SetSBusStatus only when the mode value is 20 and
            // the device is one of the three variants.
            this._parameter_0x212A_010_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetSBusStatus();
        }

        /// <summary>
        /// Sets one of three LED states from the online flag and the stored values. If the device
        /// is offline, or the mode value is not 4, 10, 11 or 20 (20 counts only for the three
        /// variants), the LED goes off. Otherwise it turns yellow when the paired parameter does
        /// not hold its expected value and green when it does.
        /// </summary>
        private void SetSBusStatus()
        {
            if (this.isDeviceOnline)
            {
                // Yellow is checked first, so a recognised mode whose paired value differs wins
                // over green. Example: mode 11 with 0xEA00_001 at 3 gives yellow, and mode 11 with
                // 0xEA00_001 at 4 fails every yellow clause and reaches green.
                if (
                    (this._parameter_0x2128_000_value == 4 && this._parameter_0x212A_002_value != 2) ||
                    (this._parameter_0x2128_000_value == 11 && this._parameter_0xEA00_001_value != 4) ||
                    (this._parameter_0x2128_000_value == 10 && this._parameter_0xEA00_001_value != 4) ||
                    (this._parameter_0x2128_000_value == 20 && this._parameter_0x212A_010_value != 4 && (this.isi650MotecES || this.isi650MotecES_CIP || this.isi650MotecESIO)))
                {
                    this.ledControl_SBusStatus.LedState = true;
                    this.ledControl_SBusStatus.LedColor = LedColorStyle.Yellow;
                    this.ledControl_SBusStatus.TooltipText = Strings.ToolTipNoDataExchange;
                    return;
                }
                else if (
                    this._parameter_0x2128_000_value == 4 || 
                    this._parameter_0x2128_000_value == 11 ||
                    this._parameter_0x2128_000_value == 10 ||
                    (this._parameter_0x2128_000_value == 20 && (this.isi650MotecES || this.isi650MotecES_CIP || this.isi650MotecESIO)))
                {
                    this.ledControl_SBusStatus.LedState = true;
                    this.ledControl_SBusStatus.LedColor = LedColorStyle.Green;
                    this.ledControl_SBusStatus.TooltipText = Strings.ToolTipDataExchange;
                    return;
                }
            }
            // Off path for offline devices and unrecognised modes. The colour is not reset, but
            // the LED is switched off and the tooltip reports an unknown status.
            this.ledControl_SBusStatus.LedState = false;
            this.ledControl_SBusStatus.TooltipText = Strings.ToolTipStatusUnknown;
        }

        private void parameterValueComponent_0x2118_001_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // Overwrites the initial -1 once the first valid result arrives. The terminal display
            // is then refreshed from all stored 0x2118 values together.
            this._parameter_0x2118_001_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetTerminalX831IO();
        }

        private void parameterValueComponent_0x2118_016_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // Same pattern as the other 0x2118 handlers: a rejected result keeps the previous
            // value, which may still be -1.
            this._parameter_0x2118_016_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetTerminalX831IO();
        }

        private void parameterValueComponent_0x2118_017_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // A valid value replaces the stored one and triggers a refresh of the terminal I/O
            // display.
            this._parameter_0x2118_017_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetTerminalX831IO();
        }

        private void parameterValueComponent0x2118_46_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // This handler and the next one follow the same store-and-refresh pattern for their
            // own subindexes.
            this._parameter_0x2118_046_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetTerminalX831IO();
        }

        private void parameterValueComponent0x2118_61_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
                return;

            // Any valid update recomputes the terminal I/O display from all stored values, not
            // only from this one.
            this._parameter_0x2118_061_value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);

            SetTerminalX831IO();
        }
    }
}
