/*
 * Computes and shows quick-stop figures for one device: stop time, stop distance, a suggested
 * deceleration and a resulting timeout. It can also write the suggested deceleration back to the
 * device. Parameter values arrive through ParameterValueComponent notifications wired in the
 * designer; each handler drops empty, faulted or unverified results, stores the value in a field
 * and reruns Calculate. Events from the static connection and write-protection services switch
 * between the online and offline speed setpoint views and enable or disable the radio buttons and
 * the apply button. Initialize must run before anything reads currentDevice; it picks one of three
 * layouts from which parameters the device has.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterList;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced;
using Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using Microsoft.Practices.Unity;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop
{
    public partial class QuickStopControl : Gui.ParameterDialogs.ParameterDialogBase
    {
        /// <summary>
        /// Set once by Initialize; the event filters and the static dictionary keys depend on it.
        /// </summary>
        private Lanrovel.Model.Device.IDevice currentDevice;
        internal static Dictionary<string, Tuple<double, bool>> setVelocityData =
            new Dictionary<string, Tuple<double, bool>>();

        /// <summary>
        /// Keyed by device Id and static, so the offline setpoint value and the "speed setpoint"
        /// radio choice survive closing and reopening the control for the same device. Item1 is the
        /// value and Item2 is the radio state.
        /// </summary>
        internal static Dictionary<string, Tuple<double, bool>> speedSetPointData =
            new Dictionary<string, Tuple<double, bool>>();

        internal static Dictionary<string, Tuple<double, bool>> CiaAdvancedSpeedSetPointData =
            new Dictionary<string, Tuple<double, bool>>();

        /// <summary>
        /// Inputs to Calculate. nN comes from I2C01:4, pres from I608F:1 and nsetOnline from
        /// I2DD3:1, while nsetOffline comes from the offline control. Each stays 0 until its first
        /// verified notification or edit.
        /// </summary>
        private double nN;
        private double pres;
        private double vN;
        private double nsetOnline;
        private double nsetOffline;
        /// <summary>
        /// vset, vN and v are intermediate results; v is the one chosen by the radio buttons and
        /// drives the time and distance.
        /// </summary>
        private double vset;
        private double v;
        /// <summary>
        /// a is the current value of I6085:0; t0 and s0 are the computed stop time and distance
        /// shown in the text boxes.
        /// </summary>
        private double a;
        private double t0;
        private double s0;
        /// <summary>
        /// z1 to z4 come from I500A sub 34, 33, 26 and 25, and cv from sub 32; they feed only the
        /// deceleration suggestion.
        /// </summary>
        private double z1;
        private double z2;
        private double z3;
        private double z4;
        private double cv;
        /// <summary>
        /// decelerationA comes from I500A:48; standardTAVelocity comes from whichever standard
        /// sub-control last raised ValuesChangedEvent.
        /// </summary>
        private double decelerationA;
        private double standardTAVelocity;
        /// <summary>
        /// Numerator and divisor of the resulting timeout, from I2826:0 and I2828:1.
        /// </summary>
        private double parameter2826sub0Value;
        private double parameter2828Sub1Value;
        private ConnectionState connectionState;
        /// <summary>
        /// Last seen values of I500A:49 and I500D:49. Both start at 0, matching the initial layout
        /// in which the first sub-control is visible.
        /// </summary>
        private double valueOf0x500ASub49;
        private double valueOf0x500DSub49;

        /// <summary>
        /// Resolved from SystemManager on first access and cached in the static field, so all
        /// instances share one service.
        /// </summary>
        [Dependency]
        private static IConnectionManager ConnectionManager => connectionManager ?? (connectionManager = SystemManager.GetService<IConnectionManager>());

        /// <summary>
        /// Read directly by ConnectionManager_ConnectionStateChanged; it is already set by then
        /// because the subscription in Initialize went through the property.
        /// </summary>
        private static IConnectionManager connectionManager;

        [Dependency]
        private static IIndexParameterManager IndexParameterManager => indexParameterManager ?? (indexParameterManager = SystemManager.GetService<IIndexParameterManager>());

        /// <summary>
        /// Read directly by WriteParameterValue; Initialize resolves it through the property before
        /// any write can happen.
        /// </summary>
        private static IIndexParameterManager indexParameterManager;

        [Dependency]
        private static Engineering.ApplicationController.Contracts.Services.IApplicationController ApplicationController => applicationController ?? (applicationController = SystemManager.GetService<Engineering.ApplicationController.Contracts.Services.IApplicationController>());

        private static Engineering.ApplicationController.Contracts.Services.IApplicationController applicationController;

        [Dependency]
        private static IWriteAccessProtectionManager WriteAccessProtectionManager => writeAccessProtectionManager ?? (writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>());

        private static IWriteAccessProtectionManager writeAccessProtectionManager;

        /// <summary>
        /// Looked up in Initialize. 0x6085 is the write target of the apply button and supplies the
        /// deceleration labels; the other two supply unit text.
        /// </summary>
        private IParameter parameter0x6085Sub0;
        private IParameter parameter0x6062Sub0;
        private IParameter parameter0x2826Sub0;
        /// <summary>
        /// Unit shown next to the computed quick-stop time, which CalculateQuickStopTime formats
        /// with three decimals.
        /// </summary>
        private const string labelQuickStopTimeUnitText = "s";

        public QuickStopControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the label does not exist before it.
            labelQuickStopTimeUnit.Text = labelQuickStopTimeUnitText;
        }

        /// <summary>
        /// Order matters: parameters are looked up first, then the base and monitor are started so
        /// notifications flow, then the connection state is seeded before RefreshGui chooses the
        /// setpoint view.
        /// </summary>
        public override void Initialize(Lanrovel.Model.Device.IDevice currentDevice, Gui.ParameterDialogs.IParameterDialogDescription description, Gui.ParameterDialogs.IParameterDialogContainer container)
        {
            this.currentDevice = currentDevice;

            // A device lacking an index gets whatever GetParameter returns; the 0x6085 result is
            // null-checked later, but the unit lines below dereference the other two directly.
            parameter0x6085Sub0 =
                IndexParameterManager.GetParameter(this.currentDevice, new IndexId(0x6085, 0));

            parameter0x6062Sub0 =
                IndexParameterManager.GetParameter(this.currentDevice, new IndexId(0x6062, 0));
            parameter0x2826Sub0 =
                IndexParameterManager.GetParameter(this.currentDevice, new IndexId(0x2826, 0));
            base.Initialize(this.currentDevice, description, container);
            // Every designer control and value component points at parameterMonitorComponent, so
            // starting it here begins the notifications that drive all calculations.
            parameterMonitorComponent.Initialize(this.currentDevice);
            parameterMonitorComponent.Start();
            // Both subscriptions are removed again in Dispose.
            ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            // Seeded here because the event only fires on later changes.
            connectionState = ConnectionManager.GetConnectionState(this.currentDevice);

            RefreshGui();
            labelQuickStopDistanceUnit.Text = parameter0x6062Sub0.Unit;
            labelTimeOutUnit.Text = parameter0x2826Sub0.Unit;

            // The timeout panel appears only when the device has I2828:1.
            panel2.Visible = Defines.ExistsParameter(this.currentDevice, new IndexId(0x2828, 1));
            InitializeOfflineParameterControl0x2DD3Sub1();

            // Runs before any deceleration is computed. The text box is then empty, TryParse
            // yields 0, and the apply button starts disabled.
            UpdateWriteAccessProtectionState();

            // Chooses the standard, CiA402-advanced or plain layout and subscribes to the matching
            // sub-controls.
            InitializeQuickStopControlsForVariousTAs();
        }

        /// <summary>
        /// The manager is static and raises this event for every device, so events for other
        /// devices are ignored.
        /// </summary>
        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender,
            Lanrovel.Model.Device.DeviceEventArgs deviceEventArgs)
        {
            if (deviceEventArgs.Device != currentDevice)
            {
                return;
            }

            UpdateWriteAccessProtectionState();
        }

        /// <summary>
        /// Disables everything when the device is protected or the Administrator switch is set.
        /// Otherwise the buttons are enabled only when the deceleration text parses as a nonzero
        /// int. With "1500" both radio buttons and the apply button are enabled. With "" or "12.5"
        /// TryParse gives 0, so only the apply button is disabled and the radio buttons keep their
        /// state.
        /// </summary>
        private void UpdateWriteAccessProtectionState()
        {
            var applicationSwitches = ApplicationController.Switches;
            var isDeviceWriteAccessProtected = WriteAccessProtectionManager.GetWriteAccessProtectionState(currentDevice) != WriteProtectionState.Unprotected;
            int.TryParse(textBoxQuickStopDeceleration.Text, out int deceleration);
            if (isDeviceWriteAccessProtected || applicationSwitches.HasFlag(Engineering.ApplicationController.Contracts.Services.ApplicationSwitches.Administrator))
            {
                EnableDisableRadioButtons(false);
                buttonApplyQuickStopDeceleration.Enabled = false;
            }
            else if(deceleration != 0)
            {
                EnableDisableRadioButtons(true);
                buttonApplyQuickStopDeceleration.Enabled = true;
            }
            else
            {
                buttonApplyQuickStopDeceleration.Enabled = false;
            }
        }

        /// <summary>
        /// This is not filtered by sender; it always rereads the state of currentDevice and
        /// repaints.
        /// </summary>
        private void ConnectionManager_ConnectionStateChanged(object sender, Lanrovel.Model.Device.DeviceEventArgs e)
        {
            connectionState = connectionManager.GetConnectionState(currentDevice);
            RefreshGui();
        }

        /// <summary>
        /// Online shows the live read-only I2DD3:1 control, while any other state shows the
        /// editable offline control. The four computed boxes are then recolored.
        /// </summary>
        private void RefreshGui()
        {
            if (connectionState == ConnectionState.Online)
            {
                offlineParameterControl0x2DD3Sub1.Visible = false;
                parameterControl0x2DD3Sub1.Visible = true;
            }
            else
            {
                offlineParameterControl0x2DD3Sub1.Visible = true;
                parameterControl0x2DD3Sub1.Visible = false;
            }

            SetBackColor(textBoxQuickStopDistance);
            SetBackColor(textBoxQuickStopTime);
            SetBackColor(textBoxQuickStopDeceleration);
            SetBackColor(textBoxResultingTime);
        }

        /// <summary>
        /// Any state other than Faulted, Offline or Online leaves the background unchanged.
        /// </summary>
        private void SetBackColor(Control textBox)
        {
            switch (connectionState)
            {
                case ConnectionState.Faulted:
                    textBox.BackColor = Gui.Common.Colors.ReadError;
                    break;

                case ConnectionState.Offline:
                    textBox.BackColor = Gui.Common.Colors.OfflineReadOnlyValue;
                    break;

                case ConnectionState.Online:
                    textBox.BackColor = Gui.Common.Colors.DeviceReadOnlyValue;
                    break;
            }
        }

        /// <summary>
        /// Fixes the offline control's range and metadata first, then seeds its value from a read
        /// of I2DD3:1, and finally lets stored per-device data override that.
        /// </summary>
        private void InitializeOfflineParameterControl0x2DD3Sub1()
        {
            var indexParameter = IndexParameterManager.GetIndexParameter(currentDevice, (int)0x2DD3, 1);

            offlineParameterControl0x2DD3Sub1.MaxValue = 480000;
            offlineParameterControl0x2DD3Sub1.MinValue = -480000;
            offlineParameterControl0x2DD3Sub1.Initialize(currentDevice, indexParameter);
            offlineParameterControl0x2DD3Sub1.ParameterName = Resource.SpeedSetpoint;
            offlineParameterControl0x2DD3Sub1.ParameterUnit = indexParameter.Unit;

            // The read value is applied only when a result exists without error; otherwise
            // ParameterValue keeps its previous value.
            var parameterResult = IndexParameterManager.Read(indexParameter);
            if (parameterResult != null && !parameterResult.HasError)
                offlineParameterControl0x2DD3Sub1.ParameterValue =
                    Convert.ToDouble(parameterResult.ParameterValue.Value);

            // On a repeat visit, the stored value and radio state replace the read. Setting
            // Checked can raise RadioButtonSpeedSetPoint_CheckedChanged, which writes the
            // dictionary again with the already restored value. The direct call then recomputes,
            // because ValueChanged is not yet subscribed.
            if (speedSetPointData.ContainsKey(currentDevice.Id))
            {
                offlineParameterControl0x2DD3Sub1.ParameterValue = speedSetPointData[currentDevice.Id].Item1;
                radioButtonSpeedSetpoint.Checked = speedSetPointData[currentDevice.Id].Item2;
                OfflineParameterControl0x2DD3Sub1_OnValueChanged(null, null);
            }
            else
            {
                // First visit for this device records the current value and radio state so later
                // edits can use the indexer.
                speedSetPointData.Add(currentDevice.Id,
                    new Tuple<double, bool>(offlineParameterControl0x2DD3Sub1.ParameterValue,
                        radioButtonSpeedSetpoint.Checked));
            }

            // Subscribed last, after the restore above has been applied.
            offlineParameterControl0x2DD3Sub1.ValueChanged += OfflineParameterControl0x2DD3Sub1_OnValueChanged;
        }

        /// <summary>
        /// Sender and args are unused, which lets InitializeOfflineParameterControl0x2DD3Sub1 call
        /// this with nulls.
        /// </summary>
        private void OfflineParameterControl0x2DD3Sub1_OnValueChanged(object sender, EventArgs e)
        {
            nsetOffline = offlineParameterControl0x2DD3Sub1.ParameterValue;

            speedSetPointData[currentDevice.Id] = new Tuple<double, bool>(
                offlineParameterControl0x2DD3Sub1.ParameterValue,
                radioButtonSpeedSetpoint.Checked);

            Calculate();
        }

        /// <summary>
        /// The order is required. CalculateVelocity reads vN and vset from the first two steps, the
        /// time reads v, and the distance reads t0. The deceleration and timeout steps use only
        /// stored fields.
        /// </summary>
        private void Calculate()
        {
            CalculateRatedVelocity();
            CalculateSetVelocity();
            CalculateVelocity();
            CalculateQuickStopTime();
            CalculateQuickStopDistance();
            CalculateQuickStopDeceleration();
            CalculateResultingTimeout();
        }

        /// <summary>
        /// A zero divisor yields 0 rather than dividing. Example: I2826:0 = 500 and I2828:1 = 100
        /// give 5, shown as "5.000".
        /// </summary>
        private void CalculateResultingTimeout()
        {
            double resultingTimeout = 0;
            if (parameter2828Sub1Value != 0)
            {
                resultingTimeout = parameter2826sub0Value / parameter2828Sub1Value;
            }

            textBoxResultingTime.Text = $@"{resultingTimeout:0.000}";
        }

        /// <summary>
        /// The ratio term is z2/z1 times z4/z3 only when z1 and z3 are both nonzero, and 0
        /// otherwise. Example: z1=1, z2=2, z3=4, z4=8 gives 2 × 2 = 4.
        /// </summary>
        private void CalculateQuickStopDeceleration()
        {
            double vN0_Z1_Z3 = 0;
            if (!z1.Equals(0) && !z3.Equals(0))
            {
                vN0_Z1_Z3 = z2 / z1 * (z4 / z3);
            }

            double qstoDec = QuickStopCalculations.GetQuickStopDeceleration(decelerationA, standardTAVelocity,
                valueOf0x500ASub49, pres, vN0_Z1_Z3, cv);
            try
            {
                // Both the suggestion and the current a are converted to the parameter's data type
                // before comparing. With an integer type, 1234.6 and 1235 both become 1235, so the
                // warning panel is hidden.
                var decel = Convert.ChangeType(qstoDec, parameter0x6085Sub0.ValueDataType);
                var paaraValue = Convert.ChangeType(a, parameter0x6085Sub0.ValueDataType);
                textBoxQuickStopDeceleration.Text = $"{decel}";
                panelQSDesceleration.Visible = !(decel.Equals(paaraValue));
                // Rerun here because the apply button's enablement depends on the text just
                // written.
                UpdateWriteAccessProtectionState();
            }
            catch (Exception)
            {
                // A failed conversion or lookup clears the text and leaves the panel visibility
                // and button state as they were.
                textBoxQuickStopDeceleration.Text = "";
            }
        }

        /// <summary>
        /// Each of these steps delegates to QuickStopCalculations and stores its result in a field
        /// for the next step.
        /// </summary>
        private void CalculateRatedVelocity()
        {
            vN = QuickStopCalculations.GetRatedVelocity(nN, pres);
        }

        private void CalculateSetVelocity()
        {
            // Both setpoints and the connection state are passed on, so the calculation can pick
            // the online or offline setpoint.
            vset = QuickStopCalculations.GetSetVelocity(nsetOnline, nsetOffline, connectionState,
                pres);
        }

        private void CalculateVelocity()
        {
            // The rated speed radio button selects between vN and vset.
            v = QuickStopCalculations.GetVelocity(radioButtonRatedSpeed.Checked, vN, vset);
        }

        private void CalculateQuickStopTime()
        {
            t0 = QuickStopCalculations.GetQuickStopTime(v, a);
            textBoxQuickStopTime.Text = $@"{t0:0.000}";
        }

        private void CalculateQuickStopDistance()
        {
            s0 = QuickStopCalculations.GetQuickStopDistance(v, t0);
            textBoxQuickStopDistance.Text = $@"{s0:0.000}";
        }

        private void EnableDisableRadioButtons(bool enabled)
        {
            // A chained assignment, so the two buttons are always enabled or disabled together.
            radioButtonRatedSpeed.Enabled = radioButtonSpeedSetpoint.Enabled = enabled;
        }

        /// <summary>
        /// Every notification handler follows this pattern: skip a missing value, an error or an
        /// unverified value, otherwise store the value and recompute everything. This one stores
        /// z1.
        /// </summary>
        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;

            z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores z2.
            z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores z3.
            z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores z4.
            z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores cv.
            cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores nN.
            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x608FSub1_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores pres.
            pres = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x2DD3Sub1_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores nsetOnline, which is used while online.
            nsetOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x6085Sub0_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores a, which changes the time, distance and whether the deceleration warning
            // panel shows.
            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Toggling the pair fires both buttons' handlers, so Calculate runs twice; persisting the
        /// choice is left to the speed setpoint handler.
        /// </summary>
        private void RadioButtonRatedSpeed_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();
        }

        private void parameterValueComponent0x2828Sub01_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores the timeout divisor.
            parameter2828Sub1Value = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x2826Sub0_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores the timeout numerator.
            parameter2826sub0Value = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Writes whatever the read-only box currently shows, so it is always the last computed
        /// suggestion.
        /// </summary>
        private void buttonApplyQuickStopDeceleration_Click(object sender, EventArgs e)
        {
            WriteParameterValue(parameter0x6085Sub0, textBoxQuickStopDeceleration.Text);
        }
        private void parameterValueComponent0x500ASub48_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            // Stores decelerationA.
            decelerationA = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Recomputes first and then saves the current value and choice for this device.
        /// </summary>
        private void RadioButtonSpeedSetPoint_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();
            speedSetPointData[currentDevice.Id] = new Tuple<double, bool>(
                offlineParameterControl0x2DD3Sub1.ParameterValue,
                radioButtonSpeedSetpoint.Checked);
        }

        /// <summary>
        /// If I500A:48 exists, the standard layout is used and the main panel is collapsed.
        /// Otherwise I500D:48 selects the CiA402-advanced layout, and if neither exists both
        /// application panels are hidden.
        /// </summary>
        private void InitializeQuickStopControlsForVariousTAs()
        {
            var param500AIs48 = IndexParameterManager.GetIndexParameter(currentDevice, 0x500A, 48);
            var param500DIs48 = IndexParameterManager.GetIndexParameter(currentDevice, 0x500D, 48);
            var CiA402Advanced = param500DIs48 != null;
            
            if (param500AIs48 != null)
            {
                InitializeQuickStopControlsForStandardTAs();
                expandablePanelQuickStop.IsExpanded = false;
            }
            else
            {
                if (CiA402Advanced)
                {
                    InitializeQuickStopControlsForCiA402Advanced();
                }
                else
                {
                    InitializeQuickStopControlsForI900DevicesWithoutTAs();
                }
            }

            UpdateQuickStopDescriptionText(param500AIs48 != null);
        }

        /// <summary>
        /// Fills the description from I605E:0's display name and from the texts of its allowed
        /// values whose device values are -2 and 2. Any value not found leaves an empty string in
        /// the format.
        /// </summary>
        private void UpdateQuickStopDescriptionText(bool parameter0x500ASub48Exists)
        {
            var param605E = IndexParameterManager.GetIndexParameter(currentDevice, 0x605E, 0);
            string resting = "";
            string qsRunning = "";

            if (param605E != null)
            {
                var parameterResult = IndexParameterManager.Read(param605E);
                if (parameterResult != null)
                {
                    // The exception path covers an Option that is null or not an
                    // IAllowedValueList, and a device value that is not an integer; each of these
                    // hides the label. A null read result leaves the label as it is.
                    try
                    {
                        var displayName = parameterResult?.Parameter?.DisplayName ?? "";

                        var allowedValueList = (IAllowedValueList)parameterResult?.Parameter?.Option;
                        foreach (var allowedValue in allowedValueList.AllowedValues)
                        {
                            int numericalValue = int.Parse(allowedValue.Key.DeviceValue.ToString());
                            if (numericalValue == -2)
                            {
                                resting = allowedValue.Value;
                            }
                            else if (numericalValue == 2)
                            {
                                qsRunning = allowedValue.Value;
                            }
                        }

                        if (parameter0x500ASub48Exists)
                        {
                            // For DS TA Advanced
                            parameterDialogLabelQuickStopDescription.Text = String.Format(Resource.QuickStopDescriptionOtherTA, displayName, qsRunning, resting);
                        }
                        else
                        {
                            // For CiA402 TA
                            parameterDialogLabelQuickStopDescription.Text = String.Format(Resource.QuickStopDescriptionCiaTA, displayName, qsRunning, resting);
                        }
                    }
                    catch (Exception)
                    {
                        parameterDialogLabelQuickStopDescription.Visible = false;
                    }
                }
            }
            else
            {
                parameterDialogLabelQuickStopDescription.Visible = false;
            }
        }

        /// <summary>
        /// Value 0 or 1 picks a description. Any other value hides the label, and no shown code
        /// makes it visible again.
        /// </summary>
        private void parameterValueComponent0x503fSub10_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            switch (Convert.ToInt32(e.ParameterResult.ParameterValue.Value))
            {
                case 0:
                    parameterDialogLabelApplicationQSDesc.Text = Resource.ApplicationQSDescValue0;
                    break;
                case 1:
                    parameterDialogLabelApplicationQSDesc.Text = Resource.ApplicationQSDescValue1;
                    break;
                default:
                    parameterDialogLabelApplicationQSDesc.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Devices with neither I500A:48 nor I500D:48 show no application panels.
        /// </summary>
        private void InitializeQuickStopControlsForI900DevicesWithoutTAs()
        {
            expandablePanelApplicationQuickStop1.Visible = expandablePanelApplicationQuickStop2.Visible = false;
        }

        /// <summary>
        /// The Tag is the navigation target used by the kinematics link. Initialize runs on each
        /// sub-control both before and after the handlers are subscribed. The first sub-control
        /// starts visible until I500A:49 says otherwise.
        /// </summary>
        private void InitializeQuickStopControlsForStandardTAs()
        {
            linkLabelKinematics.Tag = "PdIdKinematics";
            expandablePanelApplicationQuickStop2.Visible = false;
            this.quickStopControl1ForStandardTAs.Initialize(currentDevice);
            this.quickStopControl2ForStandardTAs.Initialize(currentDevice);
            quickStopControl1ForStandardTAs.ValuesChangedEvent += QuickStopControl1ForStandardTAs_OnValuesChangedEvent;
            quickStopControl2ForStandardTAs.ValuesChangedEvent += QuickStopControl2ForStandardTAs_OnValuesChangedEvent;
            quickStopControl1ForStandardTAs.Initialize(currentDevice);
            quickStopControl2ForStandardTAs.Initialize(currentDevice);
           
            quickStopControl1ForStandardTAs.Visible = true;
            quickStopControl2ForStandardTAs.Visible = false;
            // 6085:00 QuickstopDeceleration
            if (parameter0x6085Sub0 != null)
            {
                parameterDialogLabelQuickStopDeceleration.Text = parameter0x6085Sub0.DisplayName;
                parameterDialogLabel0x6085Unit.Text = parameter0x6085Sub0.Unit;
            }
            else
            {
                parameterDialogLabelQuickStopDeceleration.Visible =
                parameterDialogLabel0x6085Unit.Visible = false;
            }
        }

        /// <summary>
        /// The visibility guard copies only the visible control's changes into the hidden one, so a
        /// change raised by the hidden control is not copied back. Either way, the velocity is
        /// taken and the figures are recomputed.
        /// </summary>
        private void QuickStopControl1ForStandardTAs_OnValuesChangedEvent(object sender,
            Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
                .ApplicationQuickStopStateEventArgs e)
        {
            // Copy all relevant elements of what has been changed by user
            // on TA1 side, have to be given for TA2
            if (quickStopControl1ForStandardTAs.Visible)
                quickStopControl2ForStandardTAs.SetValues(e);
            standardTAVelocity = e.Velocity;

            Calculate();
        }

        private void QuickStopControl2ForStandardTAs_OnValuesChangedEvent(object sender,
            Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
                .ApplicationQuickStopStateEventArgs e)
        {
            // Mirror of the handler above, in the other direction.
            if (quickStopControl2ForStandardTAs.Visible)
                quickStopControl1ForStandardTAs.SetValues(e);
            standardTAVelocity = e.Velocity;

            Calculate();
        }

        /// <summary>
        /// Visibility flips only when the value differs from the last one seen. From the start
        /// value 0, 0→3 shows the second control, 3→5 changes nothing and 5→0 returns to the first.
        /// It recomputes every time, because the value feeds the deceleration.
        /// </summary>
        private void parameterValueComponent0x500ASub49_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;
            var value = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            if (!value.Equals(valueOf0x500ASub49)) // now changed..
            {
                valueOf0x500ASub49 = value;

                if (valueOf0x500ASub49.Equals(0))
                {
                    quickStopControl1ForStandardTAs.Visible = true;
                    quickStopControl2ForStandardTAs.Visible = false;
                }
                else
                {
                    quickStopControl1ForStandardTAs.Visible = false;
                    quickStopControl2ForStandardTAs.Visible = true;
                }
            }

            Calculate();
        }

        private void LinkLabelKinematics_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The Tag is only set in InitializeQuickStopControlsForStandardTAs, the only layout in
            // which the link's panel is visible.
            ParameterDialogContainer.NavigateTo(linkLabelKinematics.Tag.ToString());
        }

        /// <summary>
        /// Same setup pattern as the standard layout: double Initialize around the subscriptions
        /// and the first control visible.
        /// </summary>
        private void InitializeQuickStopControlsForCiA402Advanced()
        {
            expandablePanelApplicationQuickStop1.Visible = false;
            quickStopControl1ForCiA402Advanced.Initialize(currentDevice);
            quickStopControl2ForCiA402Advanced.Initialize(currentDevice);

            quickStopControl1ForCiA402Advanced.ValuesChangedEvent += QuickStopControl1ForCiA402Advanced_OnValuesChangedEvent;
            quickStopControl2ForCiA402Advanced.ValuesChangedEvent += QuickStopControl2ForCiA402Advanced_OnValuesChangedEvent;
            quickStopControl1ForCiA402Advanced.Initialize(currentDevice);
            quickStopControl2ForCiA402Advanced.Initialize(currentDevice);
            quickStopControl1ForCiA402Advanced.Visible = true;
            quickStopControl2ForCiA402Advanced.Visible = false;
        }

        /// <summary>
        /// These only mirror values between the two controls; unlike the standard handlers they
        /// take no velocity and do not recompute.
        /// </summary>
        private void QuickStopControl1ForCiA402Advanced_OnValuesChangedEvent(object sender,
            Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced
                .ApplicationQuickStopStateEventArgs e)
        {
            if (quickStopControl1ForCiA402Advanced.Visible)
                quickStopControl2ForCiA402Advanced.SetValues(e);
        }

        private void QuickStopControl2ForCiA402Advanced_OnValuesChangedEvent(object sender,
            Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced
                .ApplicationQuickStopStateEventArgs e)
        {
            if (quickStopControl2ForCiA402Advanced.Visible)
                quickStopControl1ForCiA402Advanced.SetValues(e);
        }

        /// <summary>
        /// Same toggle rule as I500A:49, but with no Calculate because this value feeds no
        /// calculation.
        /// </summary>
        private void parameterValueComponent0x500DSub49_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            var value = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            if (!value.Equals(valueOf0x500DSub49)) // now changed..
            {
                valueOf0x500DSub49 = value;

                if (valueOf0x500DSub49.Equals(0))
                {
                    quickStopControl1ForCiA402Advanced.Visible = true;
                    quickStopControl2ForCiA402Advanced.Visible = false;
                }
                else
                {
                    quickStopControl1ForCiA402Advanced.Visible = false;
                    quickStopControl2ForCiA402Advanced.Visible = true;
                }
            }
        }

        /// <summary>
        /// A value of 0 with I2DE1:2 present shows the first label and the I2DE1:2 control. A value
        /// of 1, or 0 without I2DE1:2, shows the second label with the control hidden. Any other
        /// value, such as 2, hides both.
        /// </summary>
        private void parameterValueComponent0x4000Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
                return;

            var value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);

            var param2DE1Sub2present = Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines.ExistsParameter(currentDevice, new IndexId(0x2DE1, 2));
            parameterDialogLabel9.Visible = true;

            if (value == 0 && param2DE1Sub2present)
            {
                parameterDialogLabel9.Text = Resource.labelQuickStop1;
                parameterControl0x2DE1Sub2.Visible = true;
            }
            else if (value == 1 || (!param2DE1Sub2present && value == 0))
            {
                parameterDialogLabel9.Text = Resource.labelQuickStop2;
                parameterControl0x2DE1Sub2.Visible = false;
            }
            else
            {
                parameterDialogLabel9.Visible = false;
                parameterControl0x2DE1Sub2.Visible = false;
            }
        }

        /// <summary>
        /// Nothing is written when the parameter is null or the text fails to parse with the
        /// invariant culture.
        /// </summary>
        private void WriteParameterValue(IParameter parameter, string valueString)
        {
            if (parameter == null) return;
            var parseResult = indexParameterManager.Parse(parameter, valueString, CultureInfo.InvariantCulture);
            if (!parseResult.Successful) return;

            indexParameterManager.Write(parseResult.Value);
        }
    }
}
