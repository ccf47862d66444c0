/*
 * Shows a quick stop calculation for one device: rated velocity, two quick stop times and a quick
 * stop distance, worked out from live drive parameters. The designer wires one value component per
 * parameter to the shared monitor; each verified reading lands in one field and runs Calculate,
 * which recomputes everything in a fixed order and raises ValuesChangedEvent. The set velocity
 * comes from the device when online or from an offline editor otherwise, and the offline value
 * plus the radio choice are kept per device id in the shared QuickStopControl.setVelocityData
 * dictionary. Initialize must run before the handlers that use device, and SetValues restores a
 * saved state without raising the event.
 */
#region Using

using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using System;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using System.Windows.Forms;

#endregion Using

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.StandardTAs
{
    /// <summary>
    /// Quick stop control
    /// </summary>
    public partial class QuickStopControl2 : UserControl
    {
        #region Fields

        /// <summary>
        /// Assigned only in Initialize; used to filter write protection events, to look up and read
        /// parameter 0x500A sub 15, and as the key into QuickStopControl.setVelocityData.
        /// </summary>
        private IDevice device;

        // Rated frequency
        private double nN;

        /// <summary>
        /// Filled from parameters 0x500A sub 34, 33, 26 and 25 in that order, and passed with nN
        /// and cv to GetRatedVelocity; each stays 0 until its first verified reading arrives.
        /// </summary>
        private double z1, z2, z3, z4;

        /// <summary>
        /// Filled from parameter 0x500A sub 32.
        /// </summary>
        private double cv;

        // Rated velocity
        private double vN;

        // Set velocity
        private double vsetOnline;

        /// <summary>
        /// Set velocity from the offline editor; written by its ValueChanged handler and by
        /// SetValues, and used by GetVelocity and sent in ValuesChangedEvent.
        /// </summary>
        private double vsetOffline;

        // Actual velocity
        private double v;

        // Maximum acceleration
        private double a;

        /// <summary>
        /// j comes from 0x500A sub 49; t0 is written by both time calculations, so after Calculate
        /// it holds quick stop time 2; s0 is the quick stop distance.
        /// </summary>
        private double j, t0, s0;
        /// <summary>
        /// Cached so RefreshGui, SetBackColor and GetVelocity see one value; read again in
        /// Initialize and on every connection change.
        /// </summary>
        private ConnectionState connectionState;

        #endregion Fields

        #region Properties

        #region DI

        /// <summary>
        /// Static, so the resolved service is shared by all instances of this control.
        /// </summary>
        private static IConnectionManager connectionManager;

        /// <summary>
        /// The getter resolves the service from SystemManager on first use and caches it in the
        /// static field; the other three service properties below follow the same pattern.
        /// </summary>
        [Dependency]
        static IConnectionManager ConnectionManager { get { return connectionManager ?? (connectionManager = SystemManager.GetService<IConnectionManager>()); } }

        private static IIndexParameterManager indexParameterManager;

        [Dependency]
        static IIndexParameterManager IndexParameterManager { get { return indexParameterManager ?? (indexParameterManager = SystemManager.GetService<IIndexParameterManager>()); } }


        private static IApplicationController applicationController;

        [Dependency]
        static IApplicationController ApplicationController
        {
            get { return applicationController ?? (applicationController = SystemManager.GetService<IApplicationController>()); }
        }

        private static IWriteAccessProtectionManager writeAccessProtectionManager;
        [Dependency]
        static IWriteAccessProtectionManager WriteAccessProtectionManager
        {
            get
            {
                return writeAccessProtectionManager ??
                    (writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>());
            }
        }
        #endregion DI

        #endregion

        #region EventHandler

        /// <summary>
        /// Context depending values of quick stop
        /// </summary>
        public event EventHandler<ApplicationQuickStopStateEventArgs> ValuesChangedEvent;

        #endregion

        /// <summary>
        /// False only while SetValues runs, so restoring a saved state does not raise
        /// ValuesChangedEvent.
        /// </summary>
        private bool canFireEvent = true;
        /// <summary>
        /// These texts are set in the constructor and replace whatever the resources applied to the
        /// unit labels.
        /// </summary>
        private const string labelRatedVelocityUnitText = "Unit/s";
        private const string labelQuickStopDistanceUnitText = "Unit";
        private const string labelQuickStopTimeUnitText = "s";

        #region Methods

        #region Ctor

        /// <summary>
        /// Ctor
        /// </summary>
        public QuickStopControl2()
        {
            // Must come first, because the unit labels assigned below are created inside
            // InitializeComponent.
            InitializeComponent();
            this.labelRatedVelocityUnit.Text = labelRatedVelocityUnitText;
            this.labelQuickStopDistanceUnit.Text  = labelQuickStopDistanceUnitText;
            this.labelQuickStopTimeUnit1.Text = labelQuickStopTimeUnitText;
            this.labelQuickStopTimeUnit2.Text = labelQuickStopTimeUnitText;
        }

        #endregion Ctor

        #region Private

        #region GUI

        /// <summary>
        /// Initialize the GUI
        /// </summary>
        /// <param name="currentDevice">current device</param>
        public void Initialize(IDevice currentDevice)
        {
            device = currentDevice;
            // The monitor is started here so the value components wired to it in the designer
            // begin reporting readings, each of which triggers Calculate.
            parameterMonitorComponent.Initialize(device);
            parameterMonitorComponent.Start();

            ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
            // Read before RefreshGui, which chooses visibility and colors from this field.
            connectionState = ConnectionManager.GetConnectionState(device);
            RefreshGui();
            // Despite its name, this sets up the offline editor for parameter 0x500A sub 15.
            InitializeOfflineParameterControl0x2DD3Sub1();

            // reactivate buttons if parameterization is enabled for device	
            UpdateWriteAccessProtectionState();
        }

        /// <summary>
        /// The manager raises this for every device; events for other devices are ignored.
        /// </summary>
        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            if (deviceEventArgs.Device != device)
            {
                return;
            }
            UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            // The radio buttons are disabled when write protection is in any state other than
            // Disabled, or when the ControlByDeBc switch is set; only when neither holds are they
            // enabled.
            var isControlDebc = ApplicationController.Switches.HasFlag(ApplicationSwitches.ControlByDeBc);
            if ((WriteAccessProtectionManager.GetWriteAccessProtectionState(device) != WriteProtectionState.Disabled) || isControlDebc)
            {
                EnableDisableRadioButtons(false);
                return;
            }
            EnableDisableRadioButtons(true);
        }

        /// <summary>
        /// Handler of ConnectionStateChanged
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">device specific event arguments</param>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // The state is read for this control's device whichever device raised the event;
            // Calculate reruns because GetVelocity takes the connection state.
            connectionState = ConnectionManager.GetConnectionState(device);
            RefreshGui();
            Calculate();
        }

        /// <summary>
        /// Refresh gui
        /// </summary>
        private void RefreshGui()
        {

            // Only Online shows the live parameter control; OnlineReadError and Offline both show
            // the offline editor.
            if (connectionState == ConnectionState.Online)
            {
                this.offlineParameterControl0x500ASub15.Visible = false;
                this.parameterControl0x500ASub15.Visible = true;
            }
            else
            {
                this.offlineParameterControl0x500ASub15.Visible = true;
                this.parameterControl0x500ASub15.Visible = false;
            }

            SetBackColor(this.textBoxQuickStopDistance);
            SetBackColor(this.textBoxQuickStopTime1);
            SetBackColor(this.textBoxQuickStopTime2);
            SetBackColor(this.textBoxRatedVelocity);
        }

        private void SetBackColor(Control textBox)
        {
            // Connection states other than these three leave the back color as it was.
            switch (connectionState)
            {
                case ConnectionState.OnlineReadError:
                    textBox.BackColor = Colors.ReadError;
                    break;
                case ConnectionState.Offline:
                    textBox.BackColor = Colors.OfflineReadOnlyValue;
                    break;
                case ConnectionState.Online:
                    textBox.BackColor = Colors.DeviceReadOnlyValue;
                    break;
            }

        }

        /// <summary>
        /// Initilize offline parameter controls for parameter 0x500A sub 15
        /// </summary>
        private void InitializeOfflineParameterControl0x2DD3Sub1()
        {
            var indexParameter = IndexParameterManager.GetIndexParameter(device, 0x500A, 15);

            // Limits are the int range scaled by 10000, e.g. int.MaxValue 2147483647 / 10000.0 =
            // 214748.3647 and the minimum is -214748.3648.
            this.offlineParameterControl0x500ASub15.MaxValue = int.MaxValue / 10000.0;
            this.offlineParameterControl0x500ASub15.MinValue = int.MinValue / 10000.0;
            this.offlineParameterControl0x500ASub15.Initialize(device, indexParameter);
            this.offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
            this.offlineParameterControl0x500ASub15.ParameterUnit = indexParameter.Unit;

            // read parameter data from device 
            IParameterResult parameterResult = IndexParameterManager.Read(indexParameter);

            // set parameter to online value if available 
            if (parameterResult != null && !parameterResult.HasError)
            {
                this.offlineParameterControl0x500ASub15.ParameterValue = Convert.ToDouble(parameterResult.ParameterValue.Value);
            }
            string deviceId = device.Id;
            // A stored entry for this device wins over the value just read; the handler is called
            // by hand because ValueChanged is not yet subscribed, so vsetOffline is set and
            // Calculate runs, and the handler writes the same entry back.
            if (QuickStopControl.setVelocityData.ContainsKey(device.Id))
            {
                this.offlineParameterControl0x500ASub15.ParameterValue = QuickStopControl.setVelocityData[deviceId].Item1;
                // Setting Checked can raise the radio button's CheckedChanged, which calls
                // Calculate and rewrites the entry with the value already assigned above.
                this.radioButtonSetVelocity.Checked = QuickStopControl.setVelocityData[deviceId].Item2;
                OfflineParameterControl0x2DD3Sub1_OnValueChanged(null, null);
            }
            else
            {
                // First visit for this device: the current editor value and radio choice become
                // its stored entry.
                QuickStopControl.setVelocityData.Add(deviceId, new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked));
            }

            // Subscribed last so the assignments above do not reach the handler a second time.
            this.offlineParameterControl0x500ASub15.ValueChanged += OfflineParameterControl0x2DD3Sub1_OnValueChanged;
        }

        private void OfflineParameterControl0x2DD3Sub1_OnValueChanged(object sender, EventArgs e)
        {
            // Besides updating the field, the handler stores the value together with the current
            // radio choice for this device, then recalculates.
            vsetOffline = this.offlineParameterControl0x500ASub15.ParameterValue;
            QuickStopControl.setVelocityData[device.Id] = new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked);
            Calculate();
        }


        #endregion GUI

        #region Calculations

        /// <summary>
        /// The order matters: vN feeds GetVelocity, v feeds both time calculations, and the second
        /// time calculation overwrites t0 from the first.
        /// </summary>
        private void Calculate()
        {
            CalculateRatedVelocity();
            CalculateVelocity();
            CalculateQuickStopTime1();
            CalculateQuickStopTime2AndQuickStopDistance();
            RaiseValuesChangedEvent();
        }

        /// <summary>
        /// Calculate rated velocity
        /// </summary>
        private void CalculateRatedVelocity()
        {
            vN = StandardTAsCalculations.GetRatedVelocity(nN, cv, z1, z2, z3, z4);
            // Shown with three decimals, e.g. 12.3456 becomes "12.346".
            textBoxRatedVelocity.Text = string.Format("{0:0.000}", vN);
        }

        /// <summary>
        /// Calculate velocity
        /// </summary>
        private void CalculateVelocity()
        {
            // The choice between rated and set velocity, and between the online and offline set
            // value, is made inside GetVelocity from the radio button and the connection state.
            v = StandardTAsCalculations.GetVelocity(radioButtonRatedVelocity.Checked, vN, vsetOnline, vsetOffline, connectionState);
        }

        /// <summary>
        /// Calculate quick stop time 1
        /// </summary>
        private void CalculateQuickStopTime1()
        {
            t0 = QuickStopCalculations.GetQuickStopTime(v, a);
            textBoxQuickStopTime1.Text = string.Format("{0:0.000}", t0);
        }

        /// <summary>
        /// Calculate quick stop time 2 and quick stop distance
        /// </summary>
        private void CalculateQuickStopTime2AndQuickStopDistance()
        {
            // The combined result uses acceleration and jerk together; it replaces t0, so the
            // field ends up holding this time rather than time 1.
            var calcResult = QuickStopCalculations.GetQuickStopTime2AndQuickStopDistance(a, v, j);
            t0 = calcResult.QuickStopTime;
             textBoxQuickStopTime2.Text = string.Format("{0:0.000}", t0);
            s0 = calcResult.QuickStopDistance;
            textBoxQuickStopDistance.Text = string.Format("{0:0.000}", s0);
        }

        #endregion Calculations

        #region EventRaising

        /// <summary>
        /// Skipped while canFireEvent is false; the args carry the radio choice, the offline set
        /// velocity and the velocity v used in the calculation.
        /// </summary>
        protected virtual void RaiseValuesChangedEvent()
        {
            if(canFireEvent)
            {
                var stateArgs = new ApplicationQuickStopStateEventArgs(radioButtonRatedVelocity.Checked, vsetOffline, v);
                ValuesChangedEvent?.Invoke(this, stateArgs);
            }
        }

        #endregion EventRaising

        private void EnableDisableRadioButtons(bool enabled)
        {
            // Both buttons always share the same enabled state.
            radioButtonSetVelocity.Enabled = radioButtonRatedVelocity.Enabled = enabled;
        }

        #region Event handling

        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // A null, erroneous or unverified reading is ignored, so nN keeps its last good value
            // and nothing is recalculated; every handler below uses the same guard.
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Reading of 0x500A sub 34 goes into z1.
        /// </summary>
        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Reading of 0x500A sub 33 goes into z2.
        /// </summary>
        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Reading of 0x500A sub 26 goes into z3.
        /// </summary>
        private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Reading of 0x500A sub 25 goes into z4.
        /// </summary>
        private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// The online set velocity is kept separately from vsetOffline; GetVelocity chooses which
        /// one to use.
        /// </summary>
        private void parameterValueComponent0x500ASub15_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            vsetOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub48_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500ASub49_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Switching between the two radio buttons unchecks one and checks the other, so both
        /// CheckedChanged handlers fire and Calculate runs twice.
        /// </summary>
        private void RadioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();
        }

        private void RadioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();
            // Written after Calculate so the stored radio choice matches the new state; it uses
            // device.Id and so needs Initialize to have run.
            QuickStopControl.setVelocityData[device.Id] = new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked);
        }

        #endregion Event handling

        /// <summary>
        /// Set values after tab reentry
        /// </summary>
        /// <param name="e">values to set</param>
        public void SetValues(ApplicationQuickStopStateEventArgs e)
        {
            // Checking a radio button below can raise its CheckedChanged; Calculate then runs but
            // the event stays suppressed, and the set velocity handler stores the offline value as
            // it was before the assignment further down.
            canFireEvent = false;
            if (e.IsRatedVelocitySelected)
            {
                radioButtonRatedVelocity.Checked = true;
            }
            else
            {
                radioButtonSetVelocity.Checked = true;
            }

            // This assignment writes vsetOffline directly and does not go through the offline
            // handler, so setVelocityData is not updated here; Calculate then shows the results.
            offlineParameterControl0x500ASub15.ParameterValue = vsetOffline = e.SetVelocityOffline;
            Calculate();
            // Re-enabled only after the final Calculate, so a restore raises no ValuesChangedEvent
            // at all.
            canFireEvent = true;
        }

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // The services are static and outlive this control; unsubscribing stops them from
                // keeping it referenced and from calling into a disposed control.
                ConnectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                this.offlineParameterControl0x500ASub15.ValueChanged -= OfflineParameterControl0x2DD3Sub1_OnValueChanged;
                // Stopping the monitor ends the parameter readings that would otherwise keep
                // calling the handlers.
                parameterMonitorComponent.Stop();
            }
            base.Dispose(disposing);
        }

        #endregion IDisposable

        #endregion Private

        #endregion Methods
    }
}
