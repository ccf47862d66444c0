/*
 * Shows the safety diagnosis of a drive device on a WinForms tab page: it turns raw monitor
 * parameters into load-side position and speed values and shows bus data exchange on an LED.
 * Initialize checks which parameters exist and reads the transmission-algorithm value at index
 * 0x4000. From these it picks the visible panels and labels and whether the device counts as
 * single-encoder. After that, the parameter monitor component raises notification handlers; each
 * stores a verified value in a shared field and updates text boxes, the LED or the whole control.
 * RefreshControl sets enable states and background colors from connection state, simulation mode
 * and write-access protection. It reads Device and the protection manager, which Initialize
 * assigns, so Initialize has to run before the control is shown.
 */
namespace Lanrovel.AddIn.DeviceI900
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.AddInManagement.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
    using Lanrovel.AddIn.DeviceI900Base; // its I750EncodedTypeEquator; 155's copy would make an assembly cycle (155 -> 327 -> 132 -> this one)
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using System.Drawing;
    using Lanrovel.Gui.ParameterToolbox;
    using Lanrovel.Gui.Common;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;

    /// <summary>
    /// Represents a safety diagnosis tab page of a device of I-900 product family.
    /// </summary>
    public partial class SafetyDiagnosis : UserControl, IAddInControl
    {
        /// <summary>
        /// Starting CiA advanced total transmission, written into its text box in Initialize with
        /// five decimals, so 1 appears as "1.00000" when the current culture uses a period.
        /// </summary>
        private double _txtboxTotalTransForCiaAdv = 1;
        private double _lastValidTotalTransForCiaAdv = 1;

        /// <summary>
        /// Starting CiA402 total transmission, written to textBoxTotalTransForCia with the same
        /// five-decimal format as the advanced value.
        /// </summary>
        private double _txtboxTotalTransForCia = 1;
        private double _lastValidTotalTransForCia = 1;

        /// <summary>
        /// Starting CiA402 feed constant, written with four decimals, so 360 appears as "360.0000"
        /// under a period-decimal culture.
        /// </summary>
        private double _txtboxFeedConstForCia = 360;
        private double _lastValidFeedConstForCia = 360;

        /// <summary>
        /// Starting CiA advanced feed constant, written to textBoxFeedConsForCiaAdv in Initialize
        /// with four decimals.
        /// </summary>
        private double _txtboxFeedConstForCiaAdv = 360;
        private double _lastValidFeedConstForCiaAdv = 360;

        /// <summary>
        /// Fetched in Initialize. RefreshControl asks it for the device's state, and the editable
        /// transmission and feed-constant boxes are enabled only when that state is Unprotected. If
        /// no manager was found, the null-conditional call makes the comparison false and the boxes
        /// stay disabled.
        /// </summary>
        private Lanrovel.Engineering.WriteAccessProtection.Contracts.Services.IWriteAccessProtectionManager writeAccessProtectionManager { get; set; }
        /// <summary>
        /// Resolved in Initialize after monitoring starts. ReadParameterValue and the
        /// delete-home-position click depend on it, so neither may run before Initialize assigns
        /// it.
        /// </summary>
        public IIndexParameterManager indexParameterManager { get; set; }
        /// <summary>
        /// The device passed to Initialize. It is the key for every parameter read, connection
        /// query and protection query. The connection handler compares it by reference to decide
        /// whether an event concerns this page.
        /// </summary>
        private IDevice Device { get; set; }

        /// <summary>
        /// Only builds the designer controls; no device, services or monitoring are bound until
        /// Initialize is called.
        /// </summary>
        public SafetyDiagnosis()
        {
            this.InitializeComponent();
        }

        #region IAddInControl members

        /// <inheritdoc />
        /// <summary>
        /// Gets the add-in control.
        /// </summary>
        public Control AddInControl
        {
            // Returns the user control itself, so the host embeds this instance directly in the
            // device tab.
            get { return this; }
        }

        /// <summary>
        /// Gets the ID of the control.
        /// </summary>
        public IAddInControlDescription AddInControlDescription { get; private set; }

        /// <inheritdoc />
        /// <summary>
        /// Called when the add-in control gets displayed in device tab.
        /// </summary>
        public void OnShowAddInControl()
        {
            // Resumes the monitoring stopped in OnHideAddInControl, then re-evaluates enable
            // states and colors, because connection or protection may have changed while the tab
            // was hidden.
            this.parameterMonitorComponent.Start();
            this.RefreshControl();
        }

        /// <inheritdoc />
        /// <summary>
        /// Called when the add-in control gets hidden in device tab.
        /// </summary>
        public void OnHideAddInControl()
        {
            // Only monitoring stops here. The connection-state subscription made in Initialize
            // stays in place, so RefreshControl can still run through
            // ConnectionManagerOnConnectionStateChanged while the tab is hidden.
            this.parameterMonitorComponent.Stop();
        }

        /// <inheritdoc />
        /// <summary>
        /// Initializes this add-in with the given device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="controlDescription">The control description.</param>
        public void Initialize(IDevice device, IAddInControlDescription controlDescription)
        {
            // The event fires for any device, so the handler filters on Device; it is attached
            // before Device is assigned below, and the filter then simply ignores events until the
            // assignment.
            var connectionManager = Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>();
            connectionManager.ConnectionStateChanged += this.ConnectionManagerOnConnectionStateChanged;
            this.writeAccessProtectionManager = Lanrovel.Engineering.SystemManager.GetService<IWriteAccessProtectionManager>();
            
            // For i750 devices the generic function status panel is hidden and exactly one of the
            // two i750 status panels is shown. The advanced safety variant also hides the process
            // data panel. Non-i750 devices keep the designer visibility of all three.
            this.isi750Device = I750EncodedTypeEquator.IsI750(device);
            if (isi750Device)
            {
                this.isi750DeviceAS = I750EncodedTypeEquator.IsI750AdvancedSafety(device);
                if (isi750DeviceAS)
                {
                    this.expandablePanelFunctionStatusI750AS.Visible = true;
                    this.expandablePanelFunctionStatusI750.Visible = false;
                    //Data process is not available for i750 AS devices.
                    this.expandablePanelProcessData.Visible = false;
                }
                else
                {
                    this.expandablePanelFunctionStatusI750.Visible = true;
                    this.expandablePanelFunctionStatusI750AS.Visible = false;
                }
                expandablePanelFunctionStatus.Visible = false;
            }
            // Assigned before monitoring and the 0x4000 read, because ReadParameterValue and the
            // monitor rely on the stored device rather than the argument.
            this.Device = device;
            this.AddInControlDescription = controlDescription;

            // Initialize parameter monitoring
            this.parameterMonitorComponent.Initialize(device);
            // Monitoring starts here as well as in OnShowAddInControl, so notifications can arrive
            // before the tab is first shown.
            this.parameterMonitorComponent.Start();

            // Must be assigned before the ReadParameterValue call below, which dereferences this
            // manager to look up and read 0x4000.0.
            this.indexParameterManager = Lanrovel.Engineering.SystemManager.GetService<IIndexParameterManager>();

            //Toolbutton delete home position,only visible for single encoder devices.
            this.tsbDeleteHomePosition.Visible = Defines.ExistsParameter(device, new IndexId(0x2110, 14));
            // The IO panel appears only when parameter 0x211B.0 exists on the device, in the same
            // way the delete-home-position button above depends on 0x2110.14.
            this.expandablePanelIO.Visible = Defines.ExistsParameter(device, new IndexId(0x211B, 00));
            
            // The existence of subindices 2, 3 and 6 of 0x2884 decides which diagnosis-position
            // boxes and labels stay visible. The same subindices feed CalculateDiagPosOneEncoder
            // and CalculateDiagPosTwoEncoder.
            bool p0X2872SubindexES00Exist = Defines.ExistsParameter(device, new IndexId(0x2884, 02));
            bool p0X2872SubindexOrder1Exist = Defines.ExistsParameter(device, new IndexId(0x2884, 3));
            bool p0X2872SubindexES01Exist = Defines.ExistsParameter(device, new IndexId(0x2884, 06));
            // Stored for later use. When 0x287A.1 is missing, the device is treated as
            // single-encoder and the motor/load side labels are hidden. The 0x287A.1 notification
            // handler can reset isSingleEncoder when a value arrives.
            parameter0x287ASub1exist = Defines.ExistsParameter(device, new IndexId(0x287A, 1));

            if (parameter0x287ASub1exist == false)
            {
                //Single encoder, system related monitors will be displayed on the motor side.
                this.labelShomMotorOrLoadSide.Visible = false;
                this.labelActPosMotorOrLoadSide.Visible = false;
                isSingleEncoder = true;
            }

            if (p0X2872SubindexES00Exist == false)
            {
                // Each missing 0x2884 subindex hides only its own text box and label, so a device
                // lacking only subindex 3 still shows the lower position and the current
                // difference.
                this.textBoxLowerDiagPos.Visible = false;
                this.label26.Visible = false;
            }
            if (p0X2872SubindexOrder1Exist == false)
            {
                this.textBoxUpperDiagPos.Visible = false;
                this.label25.Visible = false;
            }
            if (p0X2872SubindexES01Exist == false)
            {
                this.textBoxCurrDiffDiagPos.Visible = false;
                this.label17.Visible = false;
            }

            //Make the group box invisible from 01.19
            if (p0X2872SubindexES00Exist == false && p0X2872SubindexOrder1Exist == false && p0X2872SubindexES01Exist == false)
            {
                // When none of the three 0x2884 subindices exist, the group labels and the side
                // label go too. An empty group would otherwise be left showing.
                this.label27.Visible = false;
                this.label29.Visible = false;
                this.labelShomMotorOrLoadSide.Visible = false;
            }

            // Load Advanced setting parameter-->object dictionary index 4000, sub-index 0000 SBus_Transformation_Algorithm
            IParameterResult parameterResult = ReadParameterValue(0x4000, 00);
            // ReadParameterValue already returns null for a missing parameter or an empty value,
            // so a failed read leaves _param0x4000Sub0Value as it was. A read of 2 stores 2 and
            // selects the other-TA panel below.
            if (parameterResult != null)
            {
                if (parameterResult.ParameterValue?.Value != null)
                {
                    _param0x4000Sub0Value = System.Convert.ToInt16(parameterResult.ParameterValue.Value);
                }
            }

            // Panel choice: a value above 1 shows the other-TA panel, 1 shows CiA advanced and 0
            // shows CiA402. An i750 device without a readable value also lands on CiA402 through
            // the OR in the last branch, but an i750 device reading 1 or 2 takes the earlier
            // branches. With no value and no i750, no branch runs and the panels keep their
            // designer visibility.
            if (_param0x4000Sub0Value > 1)
            {
                this.panelForOtherTAs.Visible = true;
                this.panelForCia402.Visible = this.panelForCiaAdvanced.Visible = false;
            }
            else if (_param0x4000Sub0Value == 1)
            {
                this.panelForCiaAdvanced.Visible = true;
                this.panelForCia402.Visible = this.panelForOtherTAs.Visible = false;
            }
            else if (_param0x4000Sub0Value == 0 || isi750Device)
            {
                this.panelForCia402.Visible = true;
                //Fix for ces-96289
                //With TA i900,if Cia402  is not selected,then there is no STO diagnosis in UI, the parameter 0x4000 will not be loaded, so panelForCia402 should also be disabled.
                this.panelForCiaAdvanced.Visible = this.panelForOtherTAs.Visible = false;
            }
                       
            //Fix for ces-99229,ces-99232
            this.textBoxTotalTransmissionForCiaAdv.Text = string.Format("{0:0.00000}", _txtboxTotalTransForCiaAdv);
            // The four text boxes are seeded before any calculation. In the TA 1 and CiA402 cases,
            // CalculateTotalTransmission and CalculateFeedConstant parse these boxes, so they need
            // numeric text from the start. Color.Empty returns the fore color to the control's
            // inherited default.
            this.textBoxTotalTransmissionForCiaAdv.ForeColor = Color.Empty;
            this.SetFont(this.textBoxTotalTransmissionForCiaAdv, false);

            // Feed constants use four decimals and transmissions five, matching the rounding of
            // five decimals applied to the computed transmission in CalculateTotalTransmission.
            this.textBoxFeedConsForCiaAdv.Text = string.Format("{0:0.0000}", _txtboxFeedConstForCiaAdv);
            this.textBoxFeedConsForCiaAdv.ForeColor = Color.Empty;
            this.SetFont(this.textBoxFeedConsForCiaAdv, false);

            this.textBoxTotalTransForCia.Text = string.Format("{0:0.00000}", _txtboxTotalTransForCia);
            this.textBoxTotalTransForCia.ForeColor = Color.Empty;
            this.SetFont(this.textBoxTotalTransForCia, false);

            this.textBoxFeedConstForCia.Text = string.Format("{0:0.0000}", _txtboxFeedConstForCia);
            this.textBoxFeedConstForCia.ForeColor = Color.Empty;
            this.SetFont(this.textBoxFeedConstForCia, false);

            this.PerformLoadSideCalculations();

            // Runs last because ChangeBackColorForTextboxes checks which transmission panel is
            // visible, so the panel selection above must be settled first.
            this.RefreshControl();
        }

        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Reference comparison of the event's device with this page's device; events for other
            // devices leave this page untouched.
            if ((deviceEventArgs.Device == this.Device))
            {
                this.RefreshControl();
            }
        }

        /// <summary>
        /// Fires when encoder parameter 0x287A.1 changes. Null, erroneous or unverified results are
        /// dropped, so panels and labels keep their last state. A value of 0 means the encoder sits
        /// on the motor side and takes the transmission path. Any other value takes the two-encoder
        /// path, or hides the calculated panels when the TA is 0 or the device is an i750.
        /// </summary>
        private void parameterValueComponent0x287ASub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError || e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }
            int currentENC2A = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            // Both calculated panels are made visible first; the CiA402/i750 branch below hides
            // them again before returning.
            this.panelActPosShomSSPDSSCal.Visible = true;
            this.panelActSpeedSDISOSSLICalc.Visible = true;
            if (currentENC2A == 0) //encoder is on motor side
            {
                //Encoder is on motor side for a single encoder device.
                this.labelActPosMotorOrLoadSide.Text = this.labelShomMotorOrLoadSide.Text = Strings.MotorSide;
                isSingleEncoder = true;
                // Single-encoder positions use raw / totalTrans / 65536 * feedConstant. Example:
                // TA 2 with verified 0x500A values 3, 1, 10 and 4 gives a transmission of 3/1 *
                // 10/4 = 7.5; with a feed constant of 360, a raw position of 131072 becomes 131072
                // / 7.5 / 65536 * 360 = 96.
                double totalTrans = this.CalculateTotalTransmission();
                double feedConstant = this.CalculateFeedConstant();
                
                this.CalculateActPosOneEncoder(totalTrans, feedConstant);
                this.CalculateDiagPosOneEncoder(totalTrans, feedConstant);
                return;
            }

            // Reached only for a nonzero encoder value. For CiA402 or i750 there is no load-side
            // conversion on this path, so the two panels are hidden instead of showing stale
            // numbers.
            if (this._param0x4000Sub0Value == 0 || isi750Device)
            {
                //Hide the other monitors
                this.panelActPosShomSSPDSSCal.Visible = false;
                this.panelActSpeedSDISOSSLICalc.Visible = false;
                return;
            }
            //encoder is on load side for device with 2 encoders (Motor and Load encoder)
            this.labelActPosMotorOrLoadSide.Text = this.labelShomMotorOrLoadSide.Text = Strings.LoadSide;
            isSingleEncoder = false;
            this.CalculateActPosTwoEncoder();
            this.CalculateDiagPosTwoEncoder();
        }
              
        /// <summary>
        /// Returns null when the parameter is not found, when the read yields nothing or when the
        /// value is null. Callers can therefore treat null as "no usable value" without checking
        /// the result further.
        /// </summary>
        protected IParameterResult ReadParameterValue(int index, int subindex)
        {
            IParameterResult result = null;
            IIndexParameter param = this.indexParameterManager.GetIndexParameter(this.Device, index, subindex);
            if (param != null)
            {
                result = this.indexParameterManager.Read(param);
            }

            if (result == null || result.ParameterValue?.Value == null)
            {
                return null;
            }
            return result;
        }


        private void RefreshControl()
        {
            // Services are looked up on every call. A missing application controller makes
            // isInSimulationMode false through the ?? operator.
            ConnectionState connectionState = Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>().GetConnectionState(Device);
            bool isInSimulationMode = Lanrovel.Engineering.SystemManager.GetService<IApplicationController>()?.IsSwitchSet(ApplicationSwitches.SimulationMode) ?? false;
            // isProtected is true only when the device's protection state equals Unprotected; a
            // null manager yields false.
            bool isProtected = this.writeAccessProtectionManager?.GetWriteAccessProtectionState(this.Device) == WriteProtectionState.Unprotected;

            // 0x2871.54: STO state.
            IParameterResult soToffStateResult = ReadParameterValue(0x2871, 54);
            // soToffState stays null when the STO state at 0x2871.54 cannot be read. Null compares
            // unequal to 0, so the delete button is then gated only by connection and simulation
            // mode. Example: connected, not simulating, STO state 0 disables the button, while 1
            // or null enables it.
            int? soToffState = null;
            if (soToffStateResult != null)
            {
                if (soToffStateResult.ParameterValue?.Value != null)
                {
                    soToffState = Convert.ToInt16(soToffStateResult.ParameterValue.Value);
                }
            }
            //Fix for CES-99622,It is not allowed to delete Home position(with 2 encoders),if STO or SBC is activated.
            this.tsbDeleteHomePosition.Enabled = connectionState == ConnectionState.Connected && isInSimulationMode == false && soToffState != 0 ? true : false;
            
            // The CiA402 and CiA advanced editable boxes share one condition: not in simulation
            // mode and write protection Unprotected. Both pairs are switched even when their panel
            // is hidden.
            this.textBoxTotalTransForCia.Enabled = this.textBoxFeedConstForCia.Enabled = !isInSimulationMode && isProtected;
            //Fix for ces-98857,Not possible to set the value to feedconstant for total transmission for the Cia Adv TA mode
            this.textBoxTotalTransmissionForCiaAdv.Enabled = this.textBoxFeedConsForCiaAdv.Enabled = !isInSimulationMode && isProtected;

            //Following line of code indicated the change of controller cold-reset which triggers the change of device simulation mode.
            //Notified not only by direct operation.
            if (ConnectionState.Error == connectionState)
            {
                // Background colors follow the connection state. A state other than Error,
                // Connected or Disconnected leaves the previous colors in place.
                this.ChangeBackColorForTextboxes(Colors.ReadError);
            }
            else if (ConnectionState.Connected == connectionState)
            {
                this.ChangeBackColorForTextboxes(Colors.DeviceReadOnlyValue);
            }
            else if (ConnectionState.Disconnected == connectionState)
            {
                this.ChangeBackColorForTextboxes(Colors.OfflineReadOnlyValue);
            }
        }
        #endregion

        /// <summary>
        /// Writes 1 to 0x2110.14, the same parameter whose existence decides the button's
        /// visibility in Initialize. Parsing with the invariant culture makes "1" independent of
        /// the user's locale.
        /// </summary>
        private void tsbDeleteHomePosition_Click(object sender, EventArgs e)
        {
            //delete signal home position
            IIndexParameter Param = indexParameterManager.GetIndexParameter(Device, 0x2110, 14);
            IParseResult resultParse = indexParameterManager.Parse(Param, "1", CultureInfo.InvariantCulture);
            indexParameterManager.Write(resultParse.Value);
        }

        /// <summary>
        /// Together with the 0x212A.2 and 0x2128.0 handlers, this one stores one of the three
        /// inputs of RefreshSBusStatusLedState and re-evaluates the LED. Unverified or erroneous
        /// results leave the stored value unchanged.
        /// </summary>
        private void parameterValueComponent0xEA00Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError || e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }
            this._param0xEA00Sub1Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            this.RefreshSBusStatusLedState();
        }

        private void parameterValueComponent0x212ASub2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError || e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }
            // Stores the 0x212A.2 value, which matters for the LED only when 0x2128.0 equals 4.
            this._param0x212ASub2Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            this.RefreshSBusStatusLedState();
        }

        private void parameterValueComponent0x2128Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }
            if (e.ParameterResult.HasError || e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }
            // Stores 0x2128.0, which selects which secondary value the LED logic inspects:
            // 0x212A.2 for 4, 0xEA00.1 for 10 or 11.
            this._param0x2128Sub0Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            this.RefreshSBusStatusLedState();
        }

        #region Private methods
        /// <summary>
        /// Yellow with the no-exchange tooltip when 0x2128.0 is 4 and 0x212A.2 is known and not 2,
        /// or when 0x2128.0 is 10 or 11 and 0xEA00.1 is known and not 4. Green when 0x2128.0 is 4,
        /// 10 or 11 otherwise, which includes an unknown secondary value. Otherwise the LED is off
        /// with the unknown tooltip. Example: 10 with 0xEA00.1 = 4 gives green, = 3 gives yellow,
        /// unknown gives green.
        /// </summary>
        private void RefreshSBusStatusLedState()
        {
            if (this._param0x2128Sub0Value.HasValue && ((this._param0x2128Sub0Value == 4 && this._param0x212ASub2Value.HasValue && this._param0x212ASub2Value != 2)
               || (this._param0x2128Sub0Value == 11 && this._param0xEA00Sub1Value.HasValue && this._param0xEA00Sub1Value != 4) //cia Adv
               || (this._param0x2128Sub0Value == 10 && this._param0xEA00Sub1Value.HasValue && this._param0xEA00Sub1Value != 4)))
            {
                this.ledControlSBusStatus.LedState = true;
                this.ledControlSBusStatus.LedColor = LedColorStyle.Yellow;
                this.ledControlSBusStatus.TooltipText = Lanrovel.AddIn.DeviceI900.Strings.ToolTipNoDataExchange;
            }
            else if (this._param0x2128Sub0Value.HasValue && (this._param0x2128Sub0Value == 4 || this._param0x2128Sub0Value == 11 || this._param0x2128Sub0Value == 10))
            {
                this.ledControlSBusStatus.LedState = true;
                this.ledControlSBusStatus.LedColor = LedColorStyle.Green;
                this.ledControlSBusStatus.TooltipText = Lanrovel.AddIn.DeviceI900.Strings.ToolTipDataExchange;
            }
            else
            {
                this.ledControlSBusStatus.LedState = false;
                this.ledControlSBusStatus.TooltipText = Lanrovel.AddIn.DeviceI900.Strings.ToolTipStatusUnknown;
            }
        }

        /// <summary>
        /// The STO value itself is not used here; RefreshControl reads 0x2871.54 again and
        /// recomputes the delete button's enable state.
        /// </summary>
        private void parameterValueComponent0x2871Sub54_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }
            if (e.ParameterResult.HasError || e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            this.RefreshControl();
        }

        /// <summary>
        /// Repeats the panel mapping from Initialize but without the isi750Device fallback, so on
        /// an i750 only values 0, 1 or above 1 move panels. The value is converted with ToInt32
        /// here, where Initialize uses ToInt16.
        /// </summary>
        private void parameterValueComponent0x4000Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError || e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }
            //Fix for ces-98651
            this._param0x4000Sub0Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            if (_param0x4000Sub0Value > 1)
            {
                this.panelForOtherTAs.Visible = true;
                this.panelForCia402.Visible = this.panelForCiaAdvanced.Visible = false;
            }
            else if (_param0x4000Sub0Value == 1)
            {
                this.panelForCiaAdvanced.Visible = true;
                this.panelForCia402.Visible = this.panelForOtherTAs.Visible = false;
            }
            else if (_param0x4000Sub0Value == 0)
            {
                this.panelForCia402.Visible = true;
                //Fix for ces-96289
                //With TA i900,if Cia402  is not selected,then there is no STO diagnosis in UI, the parameter 0x4000 will not be loaded, so panelForCia402 should also be disabled.
                this.panelForCiaAdvanced.Visible = this.panelForOtherTAs.Visible = false;
            }

        }

       

        /// <summary>
        /// Colors all monitored load-side boxes. The load encoder boxes are colored only for the
        /// visible panel, with CiA advanced checked first; when only CiA402 is visible, none of
        /// them change.
        /// </summary>
        private void ChangeBackColorForTextboxes(Color backColor)
        {
            this.textBoxActSpeedNsdLoadSide.BackColor = backColor;
            this.textBoxActSpeedNbdLoadSide.BackColor = backColor;
            this.textBoxActSpeedDiffLoadSide.BackColor = backColor;
            this.textBoxMaxPosChangeLoadSide.BackColor = backColor;
            this.textBoxSosMaxPosChangeLoadSide.BackColor = backColor;
            this.textBoxSliMaxPosChangeLoadSide.BackColor = backColor;
            this.textBoxActPosPsdLoadSide.BackColor = backColor;
            this.textBoxActPosPbdLoadSide.BackColor = backColor;
            this.textBoxActPosDiffLoadSide.BackColor = backColor;
            this.textBoxLowerDiagPos.BackColor = backColor;
            this.textBoxUpperDiagPos.BackColor = backColor;
            this.textBoxCurrDiffDiagPos.BackColor = backColor;
            this.textBoxMinDiffRampLoadSide.BackColor = backColor;
            this.textBoxCurrSpeedRampLoadSide.BackColor = backColor;
            this.textBoxCurrentMonitoredSpeedLoadSide.BackColor = backColor;
            if (this.panelForCiaAdvanced.Visible == true)
            {
                this.textBoxLoadEncResolutionForCiaAdv.BackColor = backColor;
            }
            else if (this.panelForOtherTAs.Visible == true)
            {
                this.textBoxTotalTransmissionOtherTA.BackColor = backColor;
                this.textBoxLoadEncResolOtherTA.BackColor = backColor;
            }
        }

        //Calculate the Load side calculation values
        private double CalculateTotalTransmission()
        {
            // TA above 1 with all four 0x500A values verified: (33/34) * (25/26) rounded to five
            // decimals, for example 3/1 * 10/4 = 7.5. TA 1 parses the advanced text box. Any other
            // known TA, or an i750, parses the CiA402 box; this includes TA above 1 with
            // unverified values. The result stays 0 when the TA is unknown on a non-i750 device.
            double constTotalTransmission = 0;
            if (_param0x4000Sub0Value.HasValue && _param0x4000Sub0Value > 1 && this._param0x500ASub33Value != null && this._param0x500ASub33Value.IsVerified
                && this._param0x500ASub34Value != null && this._param0x500ASub34Value.IsVerified
                && this._param0x500ASub25Value != null && this._param0x500ASub25Value.IsVerified
                && this._param0x500ASub26Value != null && this._param0x500ASub26Value.IsVerified)
            {
                //Calculate total transmission
                constTotalTransmission = Math.Round((Convert.ToDouble(this._param0x500ASub33Value.Value) / Convert.ToDouble(this._param0x500ASub34Value.Value)) * (Convert.ToDouble(this._param0x500ASub25Value.Value) / Convert.ToDouble(this._param0x500ASub26Value.Value)), 5);
            }
            else if (_param0x4000Sub0Value.HasValue && _param0x4000Sub0Value.Value == 1)
            {
                //Fix for ces-99229,ces-99232
                constTotalTransmission = Convert.ToDouble(this.textBoxTotalTransmissionForCiaAdv.Text);
            }
            else if (_param0x4000Sub0Value.HasValue || isi750Device) //For CIA402 or I750
            {
                //Fix for ces-99229,ces-99232
                constTotalTransmission = Convert.ToDouble(this.textBoxTotalTransForCia.Text);
            }
            // A result of 0 makes every Calculate method that tests totalTrans > 0 skip its
            // updates, leaving the previous text shown.
            return constTotalTransmission;
        }

        /// <summary>
        /// TA above 1 with a verified 0x500A.32 uses that raw value. TA 1 parses the advanced box.
        /// Every other case, including an unknown TA or an unverified 0x500A.32, parses the CiA402
        /// box. Unlike the transmission, this method does not fall back to 0.
        /// </summary>
        private double CalculateFeedConstant()
        {
            //calculate feed constant
            double constFeedConstant = 0;
            if (_param0x4000Sub0Value.HasValue && _param0x4000Sub0Value > 1 && this._param0x500ASub32Value != null && this._param0x500ASub32Value.IsVerified)
            {
                constFeedConstant = Convert.ToDouble(this._param0x500ASub32Value.Value);
            }
            else if (_param0x4000Sub0Value.HasValue && _param0x4000Sub0Value.Value == 1)
            {
                //Fix for ces-99229,ces-99232
                constFeedConstant = Convert.ToDouble(this.textBoxFeedConsForCiaAdv.Text);
            }
            else //For CIA402
            {
                //Fix for ces-99229,ces-99232
                constFeedConstant = Convert.ToDouble(this.textBoxFeedConstForCia.Text);
            }
            return constFeedConstant;
        }

        /// <summary>
        /// Speeds are raw / totalTrans * feedConstant / 60, rounded to four decimals. Example: raw
        /// 600 with transmission 2 and feed constant 360 gives 600 / 2 * 360 / 60 = 1800.0000.
        /// Boxes whose parameter is unverified keep their old text.
        /// </summary>
        private void CalculateActualSpeed(double totalTrans, double feedConstant)
        {
            if (totalTrans > 0 && feedConstant > 0)
            {
                if (this._param0x287BSub4Value != null && this._param0x287BSub4Value.IsVerified)
                {
                    //Calculate actual speed monitor safety diagnosis of the positive direction
                    this.textBoxActSpeedNsdLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToInt32(this._param0x287BSub4Value.Value) / totalTrans * feedConstant / 60, 4));
                }
                if (this._param0x287BSub5Value != null && this._param0x287BSub5Value.IsVerified)
                {
                    //Calculate actual speed monitor safety diagnosis of the negative direction
                    this.textBoxActSpeedNbdLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToInt32(this._param0x287BSub5Value.Value) / totalTrans * feedConstant / 60, 4));
                }
                if (this._param0x287BSub6Value != null && this._param0x287BSub6Value.IsVerified)
                {
                    //Calculate speed difference Safety Diagnosis
                    this.textBoxActSpeedDiffLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToInt32(this._param0x287BSub6Value.Value) / totalTrans * feedConstant / 60, 4));
                }
            }
        }

        /// <summary>
        /// Maximum position changes use the position scaling raw / totalTrans / 65536 *
        /// feedConstant. Example: raw 65536 with transmission 1 and feed constant 360 gives
        /// 360.0000.
        /// </summary>
        private void CalculateMaxPosChange(double totalTrans, double feedConstant)
        {
            if (totalTrans > 0 && feedConstant > 0)
            {
                if (this._param0x28BASub5Value != null && this._param0x28BASub5Value.IsVerified)
                {
                    //Calculate maximum position of change SSM
                    this.textBoxMaxPosChangeLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x28BASub5Value.Value) / totalTrans / 65536 * feedConstant, 4));
                }
                if (this._param0x289FSub3Value != null && this._param0x289FSub3Value.IsVerified)
                {
                    //Calculate maximum position of change during "safe operating stop" SSM
                    this.textBoxSosMaxPosChangeLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x289FSub3Value.Value) / totalTrans / 65536 * feedConstant, 4));
                }
                if (this._param0x28CASub4Value != null && this._param0x28CASub4Value.IsVerified)
                {
                    //Calculate maximum position of change during activated "safely in direction of motion" SS1M.
                    this.textBoxSliMaxPosChangeLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x28CASub4Value.Value) / totalTrans / 65536 * feedConstant, 4));
                }
            }
        }

        /// <summary>
        /// Uses the same speed formula as CalculateActualSpeed, but without Math.Round; only the
        /// "0.0000" format limits the digits shown.
        /// </summary>
        private void CalculateRampAndMonitoredSpeed(double totalTrans, double feedConstant)
        {
            if (totalTrans > 0 && feedConstant > 0)
            {
                if (this._param0x2894Sub8Value != null && this._param0x2894Sub8Value.IsVerified)
                {
                    //Calculate the minimum difference during a speed monitor ramp(LLI) 
                    this.textBoxMinDiffRampLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(this._param0x2894Sub8Value.Value) / totalTrans * feedConstant / 60);
                }
                if (this._param0x2894Sub7Value != null && this._param0x2894Sub7Value.IsVerified)
                {
                    //Calculate the actual current speed on the mechanical side during a speed monitor ramp(LLI) 
                    this.textBoxCurrSpeedRampLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(this._param0x2894Sub7Value.Value) / totalTrans * feedConstant / 60);
                }
                if (this._param0x28DESub12Value != null && this._param0x28DESub12Value.IsVerified)
                {
                    //Calculate the currently monitored speed on the mechanical side
                    this.textBoxCurrentMonitoredSpeedLoadSide.Text = string.Format("{0:0.0000}", Convert.ToInt32(this._param0x28DESub12Value.Value) / totalTrans * feedConstant / 60);
                }
            }
        }

        /// <summary>
        /// TA above 1 uses 0x500B.32 and TA 1 uses 0x500E.32, both as 65536 / value rounded to five
        /// decimals. Example: 4096 gives 16. Any other TA, or an unverified value, returns 0, which
        /// makes both two-encoder methods skip their updates.
        /// </summary>
        private double CalculateLoadEncoderResolution()
        {
            double resolution = 0;
            if (_param0x4000Sub0Value.HasValue && _param0x4000Sub0Value > 1 && this._param0x500BSub32Value != null && this._param0x500BSub32Value.IsVerified)
            {
                //Calculate Load side encoder resolution
                resolution = Math.Round(65536 / Convert.ToDouble(this._param0x500BSub32Value.Value), 5);
            }
            else if (_param0x4000Sub0Value.HasValue && _param0x4000Sub0Value.Value == 1 && this._param0x500ESub32Value != null && this._param0x500ESub32Value.IsVerified)
            {
                //Calculate Load side encoder resolution
                resolution = Math.Round(65536 / Convert.ToDouble(this._param0x500ESub32Value.Value), 5);
            }
            return resolution;
        }

        /// <summary>
        /// Same position scaling as CalculateMaxPosChange, applied to the three 0x287C
        /// actual-position monitors; nothing is written unless both transmission and feed constant
        /// are positive.
        /// </summary>
        private void CalculateActPosOneEncoder(double totalTrans, double feedConst)
        {
            if (totalTrans > 0 && feedConst > 0)
            {
                //Calculate actual position monitoring safety diagnosis of positive direction
                if (this._param0x287CSub3Value != null && this._param0x287CSub3Value.IsVerified)
                {
                    this.textBoxActPosPsdLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x287CSub3Value.Value) / totalTrans / 65536 * feedConst, 4));
                }
                //Calculate actual position monitoring safety diagnosis of negative direction
                if (this._param0x287CSub4Value != null && this._param0x287CSub4Value.IsVerified)
                {
                    this.textBoxActPosPbdLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x287CSub4Value.Value) / totalTrans / 65536 * feedConst, 4));
                }
                //Calculate position difference between actually safe positions
                if (this._param0x287CSub5Value != null && this._param0x287CSub5Value.IsVerified)
                {
                    this.textBoxActPosDiffLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x287CSub5Value.Value) / totalTrans / 65536 * feedConst, 4));
                }
            }
        }

        /// <summary>
        /// Divides the raw 0x287C values by the load encoder resolution. Example: resolution 16 and
        /// raw 160 give 10.0000.
        /// </summary>
        private void CalculateActPosTwoEncoder()
        {
            //The divider shall be based on 65536 also even encoder-architecture is active(01.19)
            double loadEncoderResolution = CalculateLoadEncoderResolution();
            if (loadEncoderResolution > 0)
            {
                //Calculate actual position monitoring safety diagnosis of positive direction
                if (this._param0x287CSub3Value != null && this._param0x287CSub3Value.IsVerified)
                {
                    this.textBoxActPosPsdLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x287CSub3Value.Value) / loadEncoderResolution, 4));
                }
                //Calculate actual position monitoring safety diagnosis of negative direction
                if (this._param0x287CSub4Value != null && this._param0x287CSub4Value.IsVerified)
                {
                    this.textBoxActPosPbdLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x287CSub4Value.Value) / loadEncoderResolution, 4));
                }
                //Calculate position difference between actually safe positions
                if (this._param0x287CSub5Value != null && this._param0x287CSub5Value.IsVerified)
                {
                    this.textBoxActPosDiffLoadSide.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x287CSub5Value.Value) / loadEncoderResolution, 4));
                }
            }
        }
        //0x2884 SM_PosMonitorDiagPos
        private void CalculateDiagPosOneEncoder(double totalTrans, double feedConst)
        {
            // Scales the 0x2884 diagnosis positions like the other single-encoder positions. Boxes
            // hidden in Initialize because their subindex is missing are still written when a
            // value arrives.
            if (totalTrans > 0 && feedConst > 0)
            {
                //Calculate the Lower diagnosis position of actual position monitor SDI(P) in the positive direction
                if (this._param0x2884Sub2Value != null && this._param0x2884Sub2Value.IsVerified)
                {
                    this.textBoxLowerDiagPos.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x2884Sub2Value.Value) / totalTrans / 65536 * feedConst, 4));
                }
                //Calculate the Upper diagnosis position of actual position monitor SDI(P) in the positive direction
                if (this._param0x2884Sub3Value != null && this._param0x2884Sub3Value.IsVerified)
                {
                    this.textBoxUpperDiagPos.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x2884Sub3Value.Value) / totalTrans / 65536 * feedConst, 4));
                }
                //Calculate the Current position difference of actually safe positions(SDI(P))
                if (this._param0x2884Sub6Value != null && this._param0x2884Sub6Value.IsVerified)
                {
                    this.textBoxCurrDiffDiagPos.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x2884Sub6Value.Value) / totalTrans / 65536 * feedConst, 4));
                }

            }
        }

        /// <summary>
        /// The two-encoder counterpart of CalculateDiagPosOneEncoder, dividing by
        /// CalculateLoadEncoderResolution. When that resolution is 0, the boxes keep their earlier
        /// values.
        /// </summary>
        private void CalculateDiagPosTwoEncoder()
        {
            //The divider shall be based on 65536 also even encoder-architecture is active(01.19)
            double loadEncoderResolution = CalculateLoadEncoderResolution();
            if (loadEncoderResolution > 0)
            {
                //Calculate the Lower diagnosis position of actual position monitor SDI(P) in the positive direction
                if (this._param0x2884Sub2Value != null && this._param0x2884Sub2Value.IsVerified)
                {
                    this.textBoxLowerDiagPos.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x2884Sub2Value.Value) / loadEncoderResolution, 4));
                }
                //Calculate the Upper diagnosis position of actual position monitor SDI(P) in the positive direction
                if (this._param0x2884Sub3Value != null && this._param0x2884Sub3Value.IsVerified)
                {
                    this.textBoxUpperDiagPos.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x2884Sub3Value.Value) / loadEncoderResolution, 4));
                }
                //Calculate the Current position difference of actually safe positions(SDI(P))
                if (this._param0x2884Sub6Value != null && this._param0x2884Sub6Value.IsVerified)
                {
                    this.textBoxCurrDiffDiagPos.Text = string.Format("{0:0.0000}", Math.Round(Convert.ToDouble(this._param0x2884Sub6Value.Value) / loadEncoderResolution, 4));
                }
            }
        }
        #endregion
    }
}
