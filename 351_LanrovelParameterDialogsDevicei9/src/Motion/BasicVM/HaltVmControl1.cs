/*
 * Shows and recomputes quick-stop time and distance for one device from monitored drive
 * parameters, letting the user base the stop on either the rated velocity or a set velocity.
 * Initialize wires the parameter monitor, connection and write-protection services and restores
 * per-device choices from the shared BasicControlVM.haltSetVelocityData store. Each verified
 * parameter notification, connection change, radio-button change or offline edit updates a cached
 * field and runs Calculation, which refreshes the read-only text boxes and raises ChangedEvent.
 * SetValues applies values coming from outside with event raising switched off, so it does not
 * echo them back through ChangedEvent.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.ProjectManager;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.BasicVM
{
    public partial class HaltVmControl1 : UserControl
    {
        /// <summary>
        /// Services resolved in Initialize; any of them may be absent, and each use in Initialize
        /// is guarded by a null check.
        /// </summary>
        private IIndexParameterManager indexParameterManager;
        private IConnectionManager connectionManager;
        private IWriteAccessProtectionManager writeAccessProtectionManager;
        /// <summary>
        /// Last known connection state of Device; it decides which velocity control is visible, the
        /// text box colors, and is passed into the stop calculations.
        /// </summary>
        private ConnectionState connectionState;
        private double nN;
        private double z1;
        private double z2;
        private double z3;
        private double z4;
        private double cv;
        /// <summary>
        /// Cached value from the component with id I500C:186; it is the first argument of both stop
        /// calculations.
        /// </summary>
        private double a;
        private double j;
        /// <summary>
        /// Cached value from parameter I5045:11; shown as the rated velocity and passed to both
        /// stop calculations.
        /// </summary>
        private double vN;
        /// <summary>
        /// Results of the last stop-time and stop-distance calculation, kept only to be formatted
        /// into the text boxes.
        /// </summary>
        private double t0;
        private double s0;
        private IDevice Device { get; set; }

        /// <summary>
        /// Set velocity from the live parameter (online) and from the editable offline control;
        /// both go to the calculations together with the connection state.
        /// </summary>
        private double setVelocityOnline;
        private double setVelocityOffline;
        /// <summary>
        /// Cleared by SetValues while it applies external values, so OnChangedEvent does not raise
        /// ChangedEvent during that time.
        /// </summary>
        private bool fireEvent = true;


        public HaltVmControl1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run once after construction and before any handler can fire, because the handlers
        /// read Device and Device.Id.
        /// </summary>
        public void Initialize(IDevice device)
        {
            Device = device;
            parameterMonitorComponent.Initialize(device);
            // The monitor is started before subscribing to connection changes; its value
            // components then deliver notifications to the handlers below.
            parameterMonitorComponent.Start();

            connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager != null)
            {
                connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
                // The state is read once here and then kept current by
                // ConnectionManager_ConnectionStateChanged.
                connectionState = connectionManager.GetConnectionState(device);

                RefreshGui();
            }


            // The label text comes from the Resource strings, replacing the designer placeholders
            // on both velocity controls.
            offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
            offlineParameterControl0x500ASub15.ValueChanged += OfflineParameterControl0X500ASub15OnValueChanged;

            parameterControl0x500ASub15.LabelText = Resource.SetVelocity;

            indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (indexParameterManager != null)
            {
                var parameter = indexParameterManager.GetIndexParameter(device
                    , 0x500A       // I500A
                    , 15
                );

                // The limits are the Int32 range scaled by 10000, for example 2147483647 / 10000 =
                // 214748.3647 and -2147483648 / 10000 = -214748.3648.
                offlineParameterControl0x500ASub15.MaxValue = int.MaxValue / 10000d;
                offlineParameterControl0x500ASub15.MinValue = int.MinValue / 10000d;
                offlineParameterControl0x500ASub15.Initialize(device, parameter);

                offlineParameterControl0x500ASub15.ParameterUnit = parameter.Unit;

                // fetch the value from the device
                var result = indexParameterManager.Read(parameter);
                // On a failed or missing read the offline value keeps its designer default of 0.
                if (result != null && !result.HasError)
                {
                    offlineParameterControl0x500ASub15.ParameterValue = Convert.ToDouble(result.ParameterValue.Value);
                }
            }

            // Initialize ParameterValues from BasicControlVM if set. Needed if this Component was closed (ToggleButtons)
            var deviceId = Device.Id;
            // A stored entry takes precedence over the value just read from the device, restoring
            // both the velocity and the selected radio button.
            if (BasicControlVM.haltSetVelocityData.ContainsKey(deviceId))
            {
                var storedVelocityData = BasicControlVM.haltSetVelocityData[deviceId];
                offlineParameterControl0x500ASub15.ParameterValue = storedVelocityData.Item1;
                radioButtonSetVelocity.Checked = storedVelocityData.Item2;
                // Called directly with null arguments to copy the restored value into
                // setVelocityOffline, write the entry back and recalculate.
                OfflineParameterControl0X500ASub15OnValueChanged(null, null);
            }
            else
            {
                // The entry is created only when the id is missing; afterwards it is updated
                // through the indexer in the change handlers.
                BasicControlVM.haltSetVelocityData.Add(deviceId,
                    new Tuple<double, bool>(offlineParameterControl0x500ASub15.ParameterValue,
                        radioButtonSetVelocity.Checked));
            }

            writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            if (writeAccessProtectionManager != null)
            {
                writeAccessProtectionManager.WriteAccessProtectionStateChanged +=
                    WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                // Applies the current protection state right away instead of waiting for the first
                // change event.
                UpdateWriteAccessProtectionState();
            }

            // Without parameter 0x5045:11 there is no rated velocity, so set-velocity mode is
            // forced and all rated-velocity controls are hidden; checking the button raises its
            // CheckedChanged handler, which recalculates and stores the choice.
            if (!Defines.ExistsParameter(Device, new IndexId(0x5045, 11)))
            {
                radioButtonSetVelocity.Checked = true;
                radioButtonRatedVelocity.Visible = false;
                labelRatedVelocity.Visible = false;
                textBoxRatedVelocity.Visible = false;
                labelRatedVelocityUnit.Visible = false;
            }
        }

        #region Write-Access-Protection

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(
            object sender,
            DeviceEventArgs deviceEventArgs)
        {
            // The manager reports changes for all devices; only events for this control's device
            // instance are handled.
            if (deviceEventArgs.Device != Device)
                return;

            UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            // If no application controller service exists the offline switch counts as not set.
            bool applicationSwitchSet = SystemManager.GetService<IApplicationController>()
                ?.IsSwitchSet(ApplicationSwitches.Offline) ?? false;

            var protectionState =
                writeAccessProtectionManager.GetWriteAccessProtectionState(Device);

            // Any protection state other than NotActive, or the offline switch, disables the mode
            // choice; for example an active protection with the switch off still disables both
            // buttons.
            if (protectionState != WriteProtectionState.NotActive ||
                applicationSwitchSet)
            {
                // Write access is protected or application in offline switch
                EnableDisableRadioButtons(false);
            }
            else
            {
                // Write access is NOT protected
                EnableDisableRadioButtons(true);
            }
        }


        /// <summary>
        /// Only the two radio buttons are locked; the velocity controls themselves are not touched
        /// here.
        /// </summary>
        private void EnableDisableRadioButtons(bool enabled)
        {
            radioButtonRatedVelocity.Enabled = radioButtonSetVelocity.Enabled = enabled;
        }

        #endregion

        /// <summary>
        /// The event's device is not checked; the state is always re-read for this control's own
        /// Device before refreshing and recalculating.
        /// </summary>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            connectionState = connectionManager.GetConnectionState(Device);

            RefreshGui();
            Calculation();
        }

        /// <summary>
        /// Online the live parameter control is shown; in every other state the editable offline
        /// control is shown instead.
        /// </summary>
        private void RefreshGui()
        {
            if (connectionState == ConnectionState.OnLine)
            {
                offlineParameterControl0x500ASub15.Visible = false;
                parameterControl0x500ASub15.Visible = true;
            }
            else
            {
                offlineParameterControl0x500ASub15.Visible = true;
                parameterControl0x500ASub15.Visible = false;
            }

            SetBackColor(textBoxQuickstopDistance);
            SetBackColor(textBoxQuickstopTime);
            SetBackColor(textBoxRatedVelocity);
        }

        /// <summary>
        /// Error maps to ReadError, OffLine to OfflineReadOnlyValue, and any other state, including
        /// OnLine, to DeviceReadOnlyValue.
        /// </summary>
        private void SetBackColor(TextBox textbox)
        {
            if (connectionState == ConnectionState.Error)
            {
                textbox.BackColor = Colors.ReadError;
            }
            else if (connectionState == ConnectionState.OffLine)
            {
                textbox.BackColor = Colors.OfflineReadOnlyValue;
            }
            else
            {
                textbox.BackColor = Colors.DeviceReadOnlyValue;
            }
        }

        /// <summary>
        /// Keeps setVelocityOffline and the stored per-device entry in sync with the offline
        /// control, storing the current radio-button choice alongside.
        /// </summary>
        private void OfflineParameterControl0X500ASub15OnValueChanged(object sender, EventArgs eventArgs)
        {
            setVelocityOffline = offlineParameterControl0x500ASub15.ParameterValue;
            BasicControlVM.haltSetVelocityData[Device.Id] = new Tuple<double, bool>(
                offlineParameterControl0x500ASub15.ParameterValue
                , radioButtonSetVelocity.Checked);

            Calculation();
        }

        /// <summary>
        /// Each notification handler below follows the same pattern: a null, failed or unverified
        /// result is ignored so the cached field keeps its previous value instead of being reset,
        /// and an accepted value is converted to double, stored and followed by a full
        /// recalculation.
        /// </summary>
        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Caches the verified value of parameter I500A:34.
        /// </summary>
        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Caches the verified value of parameter I500A:33.
        /// </summary>
        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Caches the verified value of parameter I500A:26.
        /// </summary>
        private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Caches the verified value of parameter I500A:25.
        /// </summary>
        private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Caches the verified value of parameter I500A:32.
        /// </summary>
        private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Receives notifications from the component with id I500C:186 and stores them in a.
        /// </summary>
        private void parameterValueComponent0x500ASub48_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Receives notifications from the component with id I500C:187 and stores them in j.
        /// </summary>
        private void parameterValueComponent0x500ASub49_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Receives notifications from the component with id I500C:15 and stores them as the online
        /// set velocity.
        /// </summary>
        private void parameterValueComponent0x500ASub15_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            setVelocityOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        /// <summary>
        /// Refreshes all three text boxes and then reports the mode and offline set velocity; the
        /// event arguments are built only when ChangedEvent has subscribers.
        /// </summary>
        private void Calculation()
        {
            CalculationRatedVelocity();
            CalculationStopTime();
            CalculationStopDistance();

            // fire ChangedEvent
            if (ChangedEvent != null)
            {
                var e = new Basic.StopEventArgs();
                if (radioButtonRatedVelocity.Checked)
                {
                    e.VelocityMode = Basic.StopEventArgs.VelocityModes.Rated;
                }

                // Checked after the rated button, so the set mode wins if both were ever checked;
                // if neither is checked VelocityMode keeps the StopEventArgs default.
                if (radioButtonSetVelocity.Checked)
                {
                    e.VelocityMode = Basic.StopEventArgs.VelocityModes.Set;
                }

                e.SetVelocityOffline = setVelocityOffline;
                OnChangedEvent(this, e);
            }
        }

        /// <summary>
        /// Only formats the cached rated velocity; for example vN = 1500 gives "1500.000", with the
        /// decimal separator of the current culture.
        /// </summary>
        private void CalculationRatedVelocity()
        {
            textBoxRatedVelocity.Text = $"{vN:0.000}";
        }

        private void CalculationStopTime()
        {
            // Both radio flags, both set velocities and the connection state are passed so the
            // helper can choose which velocity applies to the stop.
            t0 = Basic.Calculations.StopTime(a,
                radioButtonRatedVelocity.Checked,
                radioButtonSetVelocity.Checked,
                setVelocityOnline,
                vN,
                setVelocityOffline,
                connectionState
            );

            textBoxQuickstopTime.Text = $"{t0:0.000}";
        }

        private void CalculationStopDistance()
        {
            // Takes the same inputs as the stop-time calculation, so the two results always come
            // from one consistent set of values.
            s0 = Basic.Calculations.StopDistance(a,
                radioButtonRatedVelocity.Checked,
                radioButtonSetVelocity.Checked,
                setVelocityOnline,
                vN,
                setVelocityOffline,
                connectionState
            );

            textBoxQuickstopDistance.Text = $"{s0:0.000}";
        }

        /// <summary>
        /// Switching modes raises CheckedChanged on both buttons, one unchecking and one checking,
        /// so Calculation runs twice per switch.
        /// </summary>
        private void radioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculation();
        }

        private void radioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculation();

            // Only the set-velocity button stores the choice, which covers both directions of a
            // switch because its Checked flag changes every time.
            BasicControlVM.haltSetVelocityData[Device.Id] = new Tuple<double, bool>(
                offlineParameterControl0x500ASub15.ParameterValue
                , radioButtonSetVelocity.Checked);
        }

        /// <summary>
        /// Stores the verified rated velocity; the text box shows it on the next Calculation.
        /// </summary>
        private void parameterValueComponent0X5045Sub11_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Cases when to not consider the ParameterResult
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null ||
                e.ParameterResult.ParameterValue.Value == null
                || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            //refresh data
            vN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            // refresh Calculation
            Calculation();
        }

        #region Changed
        public event EventHandler<Basic.StopEventArgs> ChangedEvent;

        /// <summary>
        /// Copying the delegate to a local keeps a concurrent unsubscribe from nulling it between
        /// the check and the call.
        /// </summary>
        protected virtual void OnChangedEvent(object sender, Basic.StopEventArgs e)
        {
            if (!fireEvent)
                return;

            var eventHandler = ChangedEvent;
            eventHandler?.Invoke(sender, e);
        }

        /// <summary>
        /// Set values
        /// </summary>
        /// <param name="args">The arguments</param>
        public void SetValues(Basic.StopEventArgs args)
        {
            // Setting the radio buttons raises their CheckedChanged handlers, which recalculate
            // and update the stored entry while event raising is off.
            fireEvent = false;
            radioButtonRatedVelocity.Checked = (args.VelocityMode == Basic.StopEventArgs.VelocityModes.Rated);
            radioButtonSetVelocity.Checked = (args.VelocityMode == Basic.StopEventArgs.VelocityModes.Set);
            // The chained assignment updates the offline control and the cached field together, so
            // the recalculation uses the incoming value.
            offlineParameterControl0x500ASub15.ParameterValue = setVelocityOffline = args.SetVelocityOffline;
            Calculation();
            // Re-enabled only after the final Calculation, so none of the recalculations above
            // raise ChangedEvent.
            fireEvent = true;
        }

        #endregion
    }
}
