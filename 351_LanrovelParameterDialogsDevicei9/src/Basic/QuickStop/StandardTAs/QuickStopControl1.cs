/*
 * Shows the quick-stop time, quick-stop distance and rated velocity for one device, calculated
 * from the drive parameters that the designer wires to ParameterValueComponents. Each verified
 * value that arrives is stored in a field and reruns Calculate. Calculate derives the rated
 * velocity, picks the working velocity, computes time and then distance, writes the results to
 * read-only text boxes and raises ValuesChangedEvent. Initialize must run after construction: it
 * binds the monitor to a device and subscribes to connection and write-protection changes. The
 * offline set velocity and the radio choice are kept per device Id in
 * QuickStopControl.setVelocityData, so a new control for the same device restores them.
 */
#region Using directives

using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using System.Windows.Forms;

#endregion

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
{
    public partial class QuickStopControl1 : UserControl
    {
        /// <summary>
        /// On first access the getter fetches the service from Engineering.SystemManager and caches
        /// it in the static field, so all instances share one reference; the next three properties
        /// work the same way.
        /// </summary>
        [Dependency]
        private static IConnectionManager ConnectionManager =>
            connectionManager ??
            (connectionManager = Engineering.SystemManager.GetService<IConnectionManager>());

        [Dependency]
        private static IIndexParameterManager IndexParameterManager =>
            indexParameterManager ??
            (indexParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>());

        [Dependency]
        private static IApplicationController ApplicationController =>
            applicationController ??
            (applicationController = Engineering.SystemManager.GetService<IApplicationController>());

        [Dependency]
        private static IWriteAccessProtectionManager WriteAccessProtectionManager =>
            writeAccessProtectionManager ??
            (writeAccessProtectionManager = Engineering.SystemManager.GetService<IWriteAccessProtectionManager>());

        /// <summary>
        /// Set by Initialize; every handler and setVelocityData lookup depends on it, so nothing
        /// here works before Initialize is called.
        /// </summary>
        private IDevice device;

        private double nN; // Rating speed 
        private double z1; // Gear input speed
        private double z2; // Gear output speed
        private double z3; // Motor shaft pinion speed
        private double z4; // Machine input pinion speed 
        private double cv; // Spindle pitch
        private double vN; // Rated velocity

        /// <summary>
        /// vsetOnline comes from I500A:15 notifications and vsetOffline from the offline editor or
        /// SetValues; GetVelocity receives both together with the connection state.
        /// </summary>
        private double vsetOnline;
        private double vsetOffline;

        /// <summary>
        /// Working velocity chosen in CalculateVelocity; it is the input to the quick-stop time and
        /// distance and is passed out in ValuesChangedEvent.
        /// </summary>
        private double v;

        private double a; // Stopping acceleration setting
        private double j; // Stopping jerk setting

        /// <summary>
        /// Both results are recomputed on every Calculate, and s0 is derived from t0.
        /// </summary>
        private double t0; // Quick stop time
        private double s0; // Quick stop distance

        private ConnectionState connectionState;
        /// <summary>
        /// Cleared only while SetValues applies external values, so a state pushed in from outside
        /// is not echoed back through ValuesChangedEvent.
        /// </summary>
        private bool canFireEvent = true;

        private const string labelRatedVelocityUnitText = "Unit/s";

        private const string labelQuickStopDistanceUnitText = "Unit";
        private const string labelQuickStopTimeUnitText = "s";
        private static IConnectionManager connectionManager;
        private static IIndexParameterManager indexParameterManager;
        private static IApplicationController applicationController;
        private static IWriteAccessProtectionManager writeAccessProtectionManager;

        /// <summary>
        /// Raised at the end of every Calculate unless canFireEvent is false, carrying the radio
        /// selection, vsetOffline and v.
        /// </summary>
        public event EventHandler<ApplicationQuickStopStateEventArgs> ValuesChangedEvent;

        /// <summary>
        /// The unit texts are assigned after InitializeComponent, so they replace whatever text the
        /// resources applied to those labels.
        /// </summary>
        public QuickStopControl1()
        {
            this.InitializeComponent();
            this.labelRatedVelocityUnit.Text = labelRatedVelocityUnitText;
            this.labelQuickStopDistanceUnit.Text = labelQuickStopDistanceUnitText;
            this.labelQuickStopTimeUnit.Text = labelQuickStopTimeUnitText;
        }

        /// <summary>
        /// The monitor is initialized with the device before Start, and connectionState is read
        /// before RefreshGui so that the first visibility and colours match the device; the offline
        /// control needs the device for its parameter lookup.
        /// </summary>
        public void Initialize(IDevice currentDevice)
        {
            this.device = currentDevice;
            this.parameterMonitorComponent.Initialize(this.device);
            this.parameterMonitorComponent.Start();

            // Update on connection state change
            ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;

            // WriteAccessProtection 
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            this.connectionState = ConnectionManager.GetConnectionState(this.device);

            this.RefreshGui();

            this.InitializeOfflineParameterControl0x2DD3Sub1();
            this.UpdateWriteAccessProtectionState();
        }

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(
            object sender,
            DeviceEventArgs deviceEventArgs)
        {
            // The manager reports changes for any device, so only notifications for this exact
            // device instance update the buttons.
            if (!ReferenceEquals(deviceEventArgs.Device, this.device))
            {
                return;
            }

            this.UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            // The radio buttons are disabled if write protection is anything other than Off or the
            // application has the Interrupted switch set; the other value boxes are read-only
            // regardless.
            bool isApplicationInterrupted = ApplicationController.Switches.HasFlag(ApplicationSwitches.Interrupted);
            if ((WriteAccessProtectionManager.GetWriteAccessProtectionState(this.device) != WriteProtectionState.Off) ||
                isApplicationInterrupted)
            {
                EnableDisableRadioButtons(false);
            }
            else
            {
                EnableDisableRadioButtons(true);
            }
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.connectionState = connectionManager.GetConnectionState(this.device);

            this.RefreshGui();
            this.Calculate();
        }

        private void RefreshGui()
        {
            // Online shows the monitored control, which the designer makes non-editable; Offline
            // and Error both fall into the else branch and show the editable offline control.
            if (this.connectionState == ConnectionState.Online)
            {
                this.offlineParameterControl0x500ASub15.Visible = false;
                this.parameterControl0x500ASub15.Visible = true;
            }
            else
            {
                this.offlineParameterControl0x500ASub15.Visible = true;
                this.parameterControl0x500ASub15.Visible = false;
            }

            this.SetBackColor(this.textBoxQuickStopDistance);
            this.SetBackColor(this.textBoxQuickStopTime);
            this.SetBackColor(this.textBoxRatedVelocity);
        }

        /// <summary>
        /// States other than Online, Offline and Error leave the current back colour unchanged.
        /// </summary>
        private void SetBackColor(Control textBox)
        {
            switch (this.connectionState)
            {
                case ConnectionState.Online:
                    textBox.BackColor = Gui.Common.Colors.DeviceReadOnlyValue;
                    break;

                case ConnectionState.Offline:
                    textBox.BackColor = Gui.Common.Colors.OfflineReadOnlyValue;
                    break;

                case ConnectionState.Error:
                    textBox.BackColor = Gui.Common.Colors.ReadError;
                    break;
            }
        }

        private void InitializeOfflineParameterControl0x2DD3Sub1()
        {
            // I500A:15, fetched from the parameter database
            var velparameter = IndexParameterManager.GetIndexParameter(this.device, 0x500A, 15);

            // These limits are set before Initialize is called on the control.
            this.offlineParameterControl0x500ASub15.MaxValue = 214748.3647;
            this.offlineParameterControl0x500ASub15.MinValue = -214748.3648;

            this.offlineParameterControl0x500ASub15.Initialize(this.device, velparameter);

            this.offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
            this.offlineParameterControl0x500ASub15.ParameterUnit = velparameter.Unit;

            // read it from device if it exists and pass it to the control
            var result = IndexParameterManager.Read(velparameter);
            // A failed or null read keeps the control's existing value, which starts as 0 from the
            // designer.
            if ((result != null) && !result.HasError)
            {
                this.offlineParameterControl0x500ASub15.ParameterValue =
                    Convert.ToDouble(result.ParameterValue.Value);
            }

            string setVelocityKey = this.device.Id;
            // A stored entry for this device overrides the value just read, and calling the
            // handler directly copies it into vsetOffline and recalculates, because nothing else
            // runs it at this point.
            if (QuickStopControl.setVelocityData.ContainsKey(setVelocityKey))
            {
                this.offlineParameterControl0x500ASub15.ParameterValue =
                    QuickStopControl.setVelocityData[setVelocityKey].Item1;
                this.radioButtonSetVelocity.Checked =
                    QuickStopControl.setVelocityData[setVelocityKey].Item2;
                this.OfflineParameterControl0x2DD3Sub1_OnValueChanged(null, null);
            }
            else
            {
                // On the first visit for a device, the current value and radio choice are recorded
                // so later edits can overwrite the entry.
                QuickStopControl.setVelocityData.Add(
                    setVelocityKey,
                    new Tuple<double, bool>(
                        this.offlineParameterControl0x500ASub15.ParameterValue,
                        this.radioButtonSetVelocity.Checked));
            }

            // Add the event
            this.offlineParameterControl0x500ASub15.ValueChanged += this.OfflineParameterControl0x2DD3Sub1_OnValueChanged;
        }

        /// <summary>
        /// Also called with null arguments during initialization; it uses neither argument.
        /// </summary>
        private void OfflineParameterControl0x2DD3Sub1_OnValueChanged(object sender, EventArgs e)
        {
            // Updates the field and the per-device store together, so a control recreated for this
            // device gets back the latest edit.
            this.vsetOffline = this.offlineParameterControl0x500ASub15.ParameterValue;
            QuickStopControl.setVelocityData[this.device.Id] =
                new Tuple<double, bool>(
                    this.offlineParameterControl0x500ASub15.ParameterValue,
                    this.radioButtonSetVelocity.Checked);

            this.Calculate();
        }

        private void Calculate()
        {
            // IMPORTANT: do not change the calculation sequence, since methods have dependencies
            this.CalculateRatedVelocity();
            this.CalculateVelocity();
            this.CalculateQuickStopTime();
            this.CalculateQuickStopDistance();
            this.RaiseValuesChangedEvent();
        }

        private void CalculateRatedVelocity()
        {
            // Reads nN, cv and z1 to z4, which stay 0 until their first verified notification
            // arrives, so early results reflect only the inputs received so far.
            this.vN = StandardTAsCalculations.GetRatedVelocity(this.nN, this.cv, this.z1, this.z2, this.z3, this.z4);

            // Three decimals, using the current culture: 12.3456 is shown as 12.346, or 12,346
            // under a comma-decimal culture.
            this.textBoxRatedVelocity.Text = $"{this.vN:0.000}";
        }

        private void CalculateVelocity()
        {
            // Depends on vN having just been recalculated; the radio button state and
            // connectionState select which velocity source applies.
            this.v = StandardTAsCalculations.GetVelocity(
                this.radioButtonRatedVelocity.Checked,
                this.vN,
                this.vsetOnline,
                this.vsetOffline,
                this.connectionState);
        }

        private void CalculateQuickStopTime()
        {
            // Uses the v and a from this pass; the result feeds CalculateQuickStopDistance.
            this.t0 = QuickStopCalculations.GetQuickStopTime(this.v, this.a);

            this.textBoxQuickStopTime.Text = $"{this.t0:0.000}";
        }

        private void CalculateQuickStopDistance()
        {
            this.s0 = QuickStopCalculations.GetQuickStopDistance(this.v, this.t0);

            this.textBoxQuickStopDistance.Text = $"{this.s0:0.000}";
        }

        /// <summary>
        /// Protected and virtual, so a derived control can change how or when the notification is
        /// sent.
        /// </summary>
        protected virtual void RaiseValuesChangedEvent()
        {
            if (this.canFireEvent)
            {
                var stateEventArgs = new ApplicationQuickStopStateEventArgs(
                    this.radioButtonRatedVelocity.Checked,
                    this.vsetOffline,
                    this.v);
                // The null-conditional invoke makes raising with no subscribers harmless.
                ValuesChangedEvent?.Invoke(this, stateEventArgs);
            }
        }

        private void EnableDisableRadioButtons(bool enabled)
        {
            this.radioButtonRatedVelocity.Enabled = this.radioButtonSetVelocity.Enabled = enabled;
        }

        #region Parameter change

        /// <summary>
        /// All nine notification handlers follow one pattern: notifications that are null, have an
        /// error, lack a value or are unverified are ignored, so the field keeps its last good
        /// value; otherwise the value is converted to double and Calculate runs.
        /// </summary>
        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I2C01:4 rated motor speed
            this.nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub34_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:34 gear input speed
            this.z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub33_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:33 gear output speed
            this.z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub26_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:26 motor shaft pinion speed
            this.z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub25_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:25 machine input pinion speed
            this.z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub32_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:32 spindle pitch
            this.cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub15_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:15 set velocity
            this.vsetOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub48_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:48 stopping acceleration
            this.a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        private void parameterValueComponent0x500ASub49_ParameterResultNotified(
            object sender,
            ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null ||
                e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // I500A:49 stopping jerk
            this.j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            this.Calculate();
        }

        #endregion

        /// <summary>
        /// The two radio buttons share a parent, so switching the choice raises CheckedChanged on
        /// both, and Calculate runs twice with the same final state.
        /// </summary>
        private void RadioButtonRatedVelocity_CheckedChanged(Object sender, EventArgs e)
        {
            this.Calculate();
        }

        /// <summary>
        /// The store is updated after Calculate so that it records the selection this button now
        /// shows, together with the current offline value.
        /// </summary>
        private void RadioButtonSetVelocity_CheckedChanged(Object sender, EventArgs e)
        {
            this.Calculate();

            // store the setvelocity for this device
            QuickStopControl.setVelocityData[this.device.Id] =
                new Tuple<double, bool>(
                    this.offlineParameterControl0x500ASub15.ParameterValue,
                    this.radioButtonSetVelocity.Checked);
        }

        public void SetValues(ApplicationQuickStopStateEventArgs e)
        {
            // Setting Checked below fires the radio handlers, which run Calculate and rewrite
            // setVelocityData; clearing the flag keeps those runs, and the explicit Calculate,
            // from raising ValuesChangedEvent.
            this.canFireEvent = false;
            if (e.IsRatedVelocitySelected)
            {
                this.radioButtonRatedVelocity.Checked = true;
            }
            else
            {
                this.radioButtonSetVelocity.Checked = true;
            }

            // vsetOffline is assigned directly because setting ParameterValue alone does not
            // update the field used by Calculate, which then shows the results for it.
            this.offlineParameterControl0x500ASub15.ParameterValue = this.vsetOffline = e.SetVelocityOffline;
            this.Calculate();
            // Events are re-enabled only after the final Calculate, so SetValues itself never
            // notifies subscribers.
            this.canFireEvent = true;
        }
    }
}
