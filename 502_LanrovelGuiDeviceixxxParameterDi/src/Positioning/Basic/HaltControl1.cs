/*
 * Shows a halt-ramp picture and three read-only results (rated velocity, stop time, stop distance)
 * computed from device parameters and the chosen velocity mode. Initialize binds the control to a
 * device, starts the shared parameter monitor whose ParameterValueComponents push verified values
 * into private fields, and subscribes to connection and write-protection changes. Every input
 * change (a parameter result, a radio button, an offline set-velocity edit or a connection change)
 * funnels into Calculation. Calculation recomputes vN, then t0 and s0, writes the text boxes and
 * raises ChangedEvent unless SetValues has muted it. The offline set velocity and the set-velocity
 * choice are mirrored per device id into BasicControl.setVelocityData, so a new control for the
 * same device restores them.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    using Lanrovel.Engineering.ApplicationController.Contracts.Services;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
    using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
    using Microsoft.Practices.Unity;
    
    /// <summary>
    /// Control HaltControl
    /// </summary>
    public partial class HaltControl1 : UserControl
    {
        #region private property

        /// <summary>
        /// Static, so one cached manager is shared by every HaltControl1 instance; Initialize
        /// overwrites it with a fresh service lookup each time it runs.
        /// </summary>
        private static IIndexParameterManager indexParameterManager;

        /// <summary>
        /// Parameter manager
        /// </summary>
        [Dependency]
        private static IIndexParameterManager IndexParameterManager
        {
            get
            {
                // Fetches the service lazily on first use; a null lookup is not cached, so it is
                // retried on the next access.
                return indexParameterManager ?? (indexParameterManager = SystemManager.GetService<IIndexParameterManager>());
            }
        }

        #endregion

        #region private field

        /// <summary>
        /// Connection manager
        /// </summary>
        private IConnectionManager connectionManager;

        /// <summary>
        /// Write Access Protection manager
        /// </summary>
        private IWriteAccessProtectionManager writeAccessProtectionManager;

        /// <summary>
        /// Connection state
        /// </summary>
        private ConnectionState connectionState;

        /// <summary>
        /// Parameter object 0x500a:11
        /// </summary>
        private IParameter parameter0x500aSub11;

        /// <summary>
        /// nN, z1, z2, cv, a and j each hold the last verified value from one result handler
        /// (I2C01:4, I500A:34, I500A:33, I500A:32, I500A:186, I500A:187). They stay 0 until that
        /// result arrives, so any Calculation run before then uses 0 for that input.
        /// </summary>
        private double nN;
        private double z1;
        private double z2;
        private double cv;
        private double a;
        private double j;
        /// <summary>
        /// Output of CalculationRatedVelocity and an input to both stop calculations, which is why
        /// it is computed first.
        /// </summary>
        private double vN;
        /// <summary>
        /// Filled only from verified I500A:45 results; 0 until the first one arrives.
        /// </summary>
        private double vMax;
        /// <summary>
        /// t0 and s0 keep the last stop-time and stop-distance results, which are also shown as
        /// text in the read-only boxes.
        /// </summary>
        private double t0;
        private double s0;
        /// <summary>
        /// Two set velocities are kept: the online one from I500A:15 results and the offline one
        /// from the editable offline control. The Calculations helpers receive both, plus the
        /// connection state.
        /// </summary>
        private double setVelocityOnline;
        private double setVelocityOffline;
        #endregion

        #region private property

        /// <summary>
        /// Device
        /// </summary>
        private IDevice Device { get; set; }

        #endregion

        #region public event

        /// <summary>
        /// Event for propagating an changing
        /// </summary>
        public event EventHandler<StopEventArgs> ChangedEvent;

        #endregion

        /// <summary>
        /// Gate checked by OnChangedEvent; SetValues clears it while applying outside values so
        /// that pushing state into the control does not echo a ChangedEvent back.
        /// </summary>
        private bool fireEvent = true;

        #region construktor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public HaltControl1()
        {
            // Creates the child controls and wires the designer event handlers; nothing
            // device-related happens until Initialize is called.
            InitializeComponent();
        }

        #endregion

        #region public methode

        /// <summary>
        /// Initialize the control
        /// </summary>
        /// <param name="device">device</param>
        public void Initialize(IDevice device)
        {
            // Stored first because the event handlers and the velocity-data bookkeeping below read
            // Device.Id.
            Device = device;
            this.parameterMonitorComponent.Initialize(device);
            // Starting the monitor lets the ParameterValueComponents deliver results, and each of
            // their handlers ends in Calculation.
            this.parameterMonitorComponent.Start();
            // Must be fetched before RefreshGui, which reads this parameter's Unit for the
            // rated-velocity unit label.
            this.parameter0x500aSub11 = IndexParameterManager.GetParameter(device, (ParameterId)new IndexId(0x500A, 11));

            this.connectionManager = SystemManager.GetService<IConnectionManager>();
            // Without a connection manager the GUI is not refreshed here, so connectionState keeps
            // its default value and neither set-velocity control is hidden.
            if (this.connectionManager != null)
            {
                this.connectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
                this.connectionState = this.connectionManager.GetConnectionState(device);
                this.RefreshGui();
            }

            this.offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
            this.offlineParameterControl0x500ASub15.ValueChanged += this.OfflineParameterControl0X500ASub15OnValueChanged;
            this.parameterControl0x500ASub15.LabelText = Resource.SetVelocity;            

            // Replaces the static cache for all instances, not just this one.
            indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (indexParameterManager != null)
            {
                // Index 500A Sub 15
                var parameter = indexParameterManager.GetIndexParameter(device, 0x500A, 15);
                this.offlineParameterControl0x500ASub15.MaxValue = 214748.3647;
                this.offlineParameterControl0x500ASub15.MinValue = -214748.3648;
                this.offlineParameterControl0x500ASub15.Initialize(device, parameter);
                this.offlineParameterControl0x500ASub15.ParameterUnit = parameter.Unit;
                // A null result or one with HasError leaves the designer default of 0 in the
                // offline control.
                var result = IndexParameterManager?.Read(parameter);
                if (result != null && (!result.HasError))
                {
                    this.offlineParameterControl0x500ASub15.ParameterValue = Convert.ToDouble(result.ParameterValue.Value);
                }
            }

            string deviceId = device.Id;
            // BasicControl.setVelocityData maps a device id to (offline set velocity, set-velocity
            // radio checked). A stored entry wins over the value that was just read from the
            // device.
            if (BasicControl.setVelocityData.ContainsKey(deviceId))
            {
                var storedVelocityData = BasicControl.setVelocityData[deviceId];
                // The value is restored before the radio state so that
                // radioButtonSetVelocity_CheckedChanged, which runs only if Checked really
                // changes, writes the restored value back rather than the device value.
                this.offlineParameterControl0x500ASub15.ParameterValue = storedVelocityData.Item1;
                this.radioButtonSetVelocity.Checked = storedVelocityData.Item2;
                // Called directly with null arguments, which the handler never reads. This copies
                // the value into setVelocityOffline, rewrites the store entry and recalculates
                // even when Checked did not change.
                this.OfflineParameterControl0X500ASub15OnValueChanged(null, null);
            }
            else
            {
                // The first control for a device seeds the store with the value read from the
                // device and the current set-velocity state. That state is false here because the
                // designer checks the rated-velocity button.
                BasicControl.setVelocityData.Add(deviceId, new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked));
            }
            
            var applicationController = SystemManager.GetService<IApplicationController>();

            if (applicationController != null)
            {
                // Under the Step7 workflow switch the velocity mode cannot be changed;
                // UpdateWriteAccessProtectionState enforces the same rule on every later
                // protection change.
                if (applicationController.Switches.HasFlag(ApplicationSwitches.Step7WorkFlow))
                {
                    this.radioButtonRatedVelocity.Enabled = false;
                    this.radioButtonMaxVelocity.Enabled = false;
                    this.radioButtonSetVelocity.Enabled = false;
                }
            }

            this.writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();

            if (this.writeAccessProtectionManager != null)
            {
                this.writeAccessProtectionManager.WriteAccessProtectionStateChanged += this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                // Applies the current protection state once; later changes arrive through the
                // subscribed event.
                this.UpdateWriteAccessProtectionState();
            }
        }

        #endregion

        #region private methode

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Events for other devices are ignored; the comparison is by reference on the device
            // object.
            if (deviceEventArgs.Device != Device)
            {
                return;
            }

            this.UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            var applicationController = SystemManager.GetService<IApplicationController>();
            // Without an application controller the workflow switch counts as not set.
            bool isOffline = applicationController?.IsSwitchSet(ApplicationSwitches.Step7WorkFlow) ?? false;
            
            // The non-short-circuiting | always queries the protection state, even when isOffline
            // is already true. Either condition disables all three velocity radio buttons.
            if ((this.writeAccessProtectionManager.GetWriteAccessProtectionState(this.Device) != WriteProtectionState.WriteAccessAllowed) | isOffline)
            {
                this.EnableDisableRadioButtons(false);
                return;
            }

            this.EnableDisableRadioButtons(true);
        }

        private void EnableDisableRadioButtons(bool enabled)
        {
            // The chained assignment gives all three buttons the same Enabled value.
            radioButtonRatedVelocity.Enabled = this.radioButtonMaxVelocity.Enabled = radioButtonSetVelocity.Enabled = enabled;
        }

        /// <summary>
        /// Call, if connection state is changing
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // The event's device is not checked, so a change on any device re-reads this control's
            // own device state. It then recalculates because the stop results depend on
            // connectionState.
            this.connectionState = this.connectionManager.GetConnectionState(this.Device);
            this.RefreshGui();
            this.Calculation();
        }

        /// <summary>
        /// Update GUI
        /// </summary>
        private void RefreshGui()
        {
            // Enable offline textbox when device is offline
            if (this.connectionState == ConnectionState.Online)
            {
                // Online shows the live I500A:15 control; Offline and Error both fall to the else
                // branch and show the editable offline control instead.
                this.offlineParameterControl0x500ASub15.Visible = false;
                this.parameterControl0x500ASub15.Visible = true;
            }
            else
            {
                this.offlineParameterControl0x500ASub15.Visible = true;
                this.parameterControl0x500ASub15.Visible = false;
            }

            this.SetBackColor(this.textBoxQuickstopDistance);
            this.SetBackColor(this.textBoxQuickstopTime);
            this.SetBackColor(this.textBoxRatedVelocity);

            // Set unit
            this.labelRatedVelocityUnit.Text = parameter0x500aSub11.Unit;
        }

        /// <summary>
        /// Set the backcolor of the textbox
        /// </summary>
        /// <param name="textbox">The textbox</param>
        private void SetBackColor(TextBox textbox)
        {
            // depending on the connection state, set the color of the value
            if (this.connectionState == ConnectionState.Error)
            {
                // Error is checked first; Online and any other state fall through to the device
                // read-only color.
                textbox.BackColor = Colors.ReadError;
            }
            else if (this.connectionState == ConnectionState.Offline)
            {
                // offline control
                textbox.BackColor = Colors.OfflineReadOnlyValue;
            }
            else
            {
                textbox.BackColor = Colors.DeviceReadOnlyValue;
            }
        }

        private void OfflineParameterControl0X500ASub15OnValueChanged(object sender, EventArgs eventArgs)
        {
            // Reads the value from the control itself rather than from the arguments, so the null
            // sender and args passed by Initialize work.
            this.setVelocityOffline = this.offlineParameterControl0x500ASub15.ParameterValue;
            // Indexer assignment adds or replaces the entry, so it cannot fail on a duplicate key
            // the way Add would.
            BasicControl.setVelocityData[this.Device.Id] = new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked);
            this.Calculation();
        }

        #region Eventhandler

        /// <summary>
        /// Each result handler below uses the same filter. Null args, result, value or payload are
        /// ignored silently, and so are errored or unverified results. Only a clean value is
        /// converted and stored, and then Calculation runs.
        /// </summary>
        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        this.nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // Same filter as the I2C01:4 handler; feeds z1 from I500A:34.
                        this.z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // Feeds z2 from I500A:33 through the same filter.
                        this.z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // Feeds cv from I500A:32 through the same filter.
                        this.cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        private void parameterValueComponent0x500ASub186_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // Feeds a from I500A:186 through the same filter.
                        this.a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        private void parameterValueComponent0x500ASub187_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // Feeds j from I500A:187 through the same filter.
                        this.j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        private void parameterValueComponent0x500ASub15_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // The online set velocity only; the offline value comes from the offline
                        // control's ValueChanged handler.
                        this.setVelocityOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Calculation of rated velocity, stop time and stop distance
        /// </summary>
        private void Calculation()
        {
            // Order matters: vN is recomputed first because both stop calculations read it.
            this.CalculationRatedVelocity();
            this.CalculationStopTime();
            this.CalculationStopDistance();

            // No StopEventArgs is built when nobody is subscribed, but the text boxes are still
            // updated above.
            if (this.ChangedEvent != null)
            {
                var args = new StopEventArgs();
                // The checks run in order and the last checked button wins. The buttons share one
                // container, so normally only one is checked; if none is, VelocityMode keeps its
                // default.
                if (this.radioButtonRatedVelocity.Checked)
                {
                    args.VelocityMode = StopEventArgs.VelocityModes.Rated;
                }
                if (this.radioButtonMaxVelocity.Checked)
                {
                    args.VelocityMode = StopEventArgs.VelocityModes.Max;
                }
                if (this.radioButtonSetVelocity.Checked)
                {
                    args.VelocityMode = StopEventArgs.VelocityModes.Set;
                }
                // Only the offline set velocity is carried to listeners; the online value stays
                // inside this control.
                args.SetVelocityOffline = this.setVelocityOffline;
                
                this.OnChangedEvent(this, args);
            }
        }

        /// <summary>
        /// Calculation of rated velocity
        /// </summary>
        private void CalculationRatedVelocity()
        {
            this.vN = Calculations.RatedVelocity(this.nN, this.cv, this.z1, this.z2);
            // Three decimals in the current culture; for example 1.23456 becomes 1.235 and 0
            // becomes 0.000.
            this.textBoxRatedVelocity.Text = string.Format("{0:0.000}", this.vN);
        }

        /// <summary>
        /// Calculation of stop time
        /// </summary>
        private void CalculationStopTime()
        {
            // The helper takes all three button states, both set velocities, vN, vMax and
            // connectionState, so a change to any of them needs a fresh Calculation.
            this.t0 = Calculations.StopTime(this.a, this.radioButtonRatedVelocity.Checked, this.radioButtonMaxVelocity.Checked, this.radioButtonSetVelocity.Checked, this.setVelocityOnline, this.vN, this.vMax, this.setVelocityOffline, this.connectionState);
            this.textBoxQuickstopTime.Text = string.Format("{0:0.000}", this.t0);
        }

        /// <summary>
        /// Calculation of stop distance
        /// </summary>
        private void CalculationStopDistance()
        {
            // Same inputs as the stop-time call, so the two results always come from one
            // consistent snapshot of the fields.
            this.s0 = Calculations.StopDistance(this.a, this.radioButtonRatedVelocity.Checked, this.radioButtonMaxVelocity.Checked, this.radioButtonSetVelocity.Checked, this.setVelocityOnline, this.vN, this.vMax, this.setVelocityOffline, this.connectionState);
            this.textBoxQuickstopDistance.Text = string.Format("{0:0.000}", this.s0);
        }

        /// <summary>
        /// Switching buttons raises CheckedChanged on both the newly checked and the newly
        /// unchecked button, so one click runs Calculation twice.
        /// </summary>
        private void radioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
        {
            this.Calculation();
        }

        private void radioButtonMaxVelocity_CheckedChanged(object sender, EventArgs e)
        {
            this.Calculation();
        }

        private void radioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
        {
            this.Calculation();
            // Runs after Calculation and stores this device's current offline value together with
            // the new set-velocity state.
            BasicControl.setVelocityData[this.Device.Id] = new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked);
        }

        /// <summary>
        /// Raises the ChangedEvent event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnChangedEvent(object sender, StopEventArgs e)
        {
            // Suppressed while SetValues is applying values.
            if (!this.fireEvent)
            {
                return;
            }
            
            this.ChangedEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Applies a velocity mode and an offline set velocity from outside without raising
        /// ChangedEvent. Each Checked assignment that changes state still runs its handler and
        /// recalculates. fireEvent stays false through the final Calculation, so SetValues itself
        /// never raises the event.
        /// </summary>
        public void SetValues(StopEventArgs args)
        {
            this.fireEvent = false;
            this.radioButtonRatedVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Rated;
            this.radioButtonMaxVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Max;
            this.radioButtonSetVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Set;
            // The chained assignment puts the same value into the field and into the offline
            // control.
            this.offlineParameterControl0x500ASub15.ParameterValue = this.setVelocityOffline = args.SetVelocityOffline;
            this.Calculation();
            this.fireEvent = true;
        }

        protected override void Dispose(bool disposing)
        {

            // components is created in InitializeComponent, so this cleanup runs whenever Dispose
            // is called with disposing true.
            if (disposing && (components != null))
            {
                components.Dispose();

                // The connection manager is looked up again rather than reused; removing a handler
                // that was never added is a no-op for a standard event.
                this.connectionManager =
                    SystemManager.GetService<IConnectionManager>();
                if (this.connectionManager != null)
                {
                    this.connectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
                }

                if (this.writeAccessProtectionManager != null)
                {
                    this.writeAccessProtectionManager.WriteAccessProtectionStateChanged -= this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                }

                // Stops the monitor started in Initialize so no further results reach the
                // handlers.
                this.parameterMonitorComponent.Stop();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Eventhandler

        private void parameterValueComponent0x500ASub45_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e != null && e.ParameterResult != null)
            {
                if (e.ParameterResult.ParameterValue != null)
                {
                    if (e.ParameterResult.ParameterValue.Value != null)
                    {
                        if (e.ParameterResult.HasError)
                        {
                            return;
                        }

                        if (e.ParameterResult.ParameterValue.IsVerified == false)
                        {
                            return;
                        }

                        // vMax comes from I500A:45 through the same filter as the other result
                        // handlers; it is used only when the max-velocity button is checked and is
                        // passed to the stop calculations.
                        this.vMax = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
                        this.Calculation();
                    }
                }
            }
        }

        #endregion
    }
}
