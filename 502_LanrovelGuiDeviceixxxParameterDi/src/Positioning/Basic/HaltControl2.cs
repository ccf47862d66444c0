/*
 * Shows stop-time figures for a device by combining live parameter readings with a velocity mode
 * chosen by radio button. The designer-wired value components deliver each verified reading into a
 * field, and every change reruns Calculation. Calculation derives the rated velocity and two
 * stop-time results and writes them into read-only text boxes. Initialize must be called after
 * construction: it starts the parameter monitor, subscribes to connection and write-protection
 * events, and restores the offline set velocity and the set-velocity selection from
 * BasicControl.setVelocityData. ChangedEvent publishes the chosen mode, and SetValues applies such
 * a state back without re-raising it.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Gui.Common;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.Positioning.Basic
{
    public partial class HaltControl2 : UserControl
    {
        /// <summary>
        /// Static, so one manager instance is shared by every HaltControl2. It is filled lazily by
        /// IndexParameterManager and reassigned in Initialize.
        /// </summary>
        static IIndexParameterManager indexParameterManager;

        IConnectionManager connectionManager;
        
        /// <summary>
        /// Last state read for Device. It decides which set-velocity editor is visible, the text
        /// box colors, and which set velocity the stop-time calculations receive.
        /// </summary>
        ConnectionState connectionState;

        IWriteAccessProtectionManager writeAccessProtectionManager;

        /// <summary>
        /// Assigned once in Initialize. It is compared by reference in the write-protection handler
        /// and re-queried for every connection change.
        /// </summary>
        IDevice Device { get; set; }

        [Dependency]
        static IIndexParameterManager IndexParameterManager
        {
            get
            {
                // The null-coalescing assignment fetches the service only while the static field
                // is still null, so later calls reuse the cached instance.
                return indexParameterManager ?? (indexParameterManager = SystemManager.GetService<IIndexParameterManager>());
            }
        }

        /// <summary>
        /// Raised from Calculation with the current velocity mode and offline set velocity. It is
        /// suppressed while SetValues runs.
        /// </summary>
        public event EventHandler<StopEventArgs> ChangedEvent;

        /// <summary>
        /// Only its Unit is used, to label the rated velocity in RefreshGui.
        /// </summary>
        IParameter parameter0x500aSub11;

        /// <summary>
        /// nN, z1, z2 and cv are the inputs of Calculations.RatedVelocity. Each stays 0 until its
        /// first verified reading arrives, so early results are computed from zeros.
        /// </summary>
        double nN;

        double z1;

        double z2;

        double cv;

        /// <summary>
        /// a, j, vMax and the two set velocities feed StopTime and StopTime2. Like the fields
        /// above, each starts at 0 until a reading or user input replaces it.
        /// </summary>
        double a;

        double j;

        double vN;

        double vMax;

        /// <summary>
        /// Live set velocity from the device, which is shown while online.
        /// </summary>
        double setVelocityOnline;

        /// <summary>
        /// Set velocity typed into the offline editor. It is persisted per device through
        /// BasicControl.setVelocityData.
        /// </summary>
        double setVelocityOffline;

        public HaltControl2()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cleared only inside SetValues so that programmatic updates do not echo back through
        /// ChangedEvent.
        /// </summary>
        bool fireEvent = true;

        public void Initialize(IDevice device)
        {
            Device = device;
            // The monitor must be initialized and started before the value components bound to it
            // can report results to the handlers below.
            parameterMonitorComponent.Initialize(device);
            parameterMonitorComponent.Start();

            // The parameter is fetched through the lazy property because the static field may not
            // be set yet at this point.
            parameter0x500aSub11 = IndexParameterManager.GetParameter(device, new IndexId(20490, 11));

            connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager != null)
            {
                connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;

                connectionState = connectionManager.GetConnectionState(device);

                // Picks the visible editor and the box colors for the state just read. This
                // happens only when a connection manager exists.
                RefreshGui();
            }

            offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
            offlineParameterControl0x500ASub15.ValueChanged += OfflineParameterControl0X500ASub15OnValueChanged;
            parameterControl0x500ASub15.LabelText = Resource.SetVelocity;

            indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            if (indexParameterManager != null)
            {
                var p = indexParameterManager.GetIndexParameter(device, 20490, 15);

                // The bounds are set before Initialize(device, p), so the editor is configured
                // with its range before it takes the parameter.
                offlineParameterControl0x500ASub15.MaxValue = 214748.3647;
                offlineParameterControl0x500ASub15.MinValue = -214748.3648;

                offlineParameterControl0x500ASub15.Initialize(device, p);

                offlineParameterControl0x500ASub15.ParameterUnit = p.Unit;

                // Seeds the offline editor with the stored parameter value. On a read error or a
                // null result, the editor keeps its designer default of 0.
                var result = indexParameterManager.Read(p);

                if (result != null && !result.HasError)
                {
                    offlineParameterControl0x500ASub15.ParameterValue = Convert.ToDouble(result.ParameterValue.Value);
                }
            }

            var id = device.Id;

            // A stored entry from an earlier visit overrides the value just read. The direct call
            // then copies it into setVelocityOffline and recalculates. Setting Checked to true
            // also unchecks the sibling radio buttons, as WinForms radio buttons do within one
            // container.
            if (BasicControl.setVelocityData.ContainsKey(id))
            {
                var storedVelocityData = BasicControl.setVelocityData[id];
                offlineParameterControl0x500ASub15.ParameterValue = storedVelocityData.Item1;
                radioButtonSetVelocity.Checked = storedVelocityData.Item2;
                OfflineParameterControl0X500ASub15OnValueChanged(null, null);
            }
            else
            {
                // Records the initial value and selection on the first visit. The ContainsKey
                // check keeps Add from throwing on a duplicate device id.
                BasicControl.setVelocityData.Add(id, new Tuple<double, bool>(offlineParameterControl0x500ASub15.ParameterValue, radioButtonSetVelocity.Checked));
            }

            var applicationController = SystemManager.GetService<IApplicationController>();
            if (applicationController != null && applicationController.Switches.HasFlag(ApplicationSwitches.BlockParameterSet))
            {
                radioButtonRatedVelocity.Enabled = false;
                radioButtonSetVelocity.Enabled = false;
                radioButtonMaxVelocity.Enabled = false;
            }

            writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            writeAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            // Runs once now, because the event handler only reacts to later changes.
            UpdateWriteAccessProtectionState();
        }

        void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // Write-protection events arrive for every device. The reference comparison ignores
            // those that are not for this control's Device.
            if (deviceEventArgs.Device != Device)
            {
                return;
            }
            UpdateWriteAccessProtectionState();
        }

        void UpdateWriteAccessProtectionState()
        {
            // The switch counts as set only when the service exists and reports true. A missing
            // service leaves the buttons governed by the write-protection state alone.
            bool setViaApplicationController = SystemManager.GetService<IApplicationController>()?.IsSwitchSet(ApplicationSwitches.BlockParameterSet) == true;

            // Any state other than Deactivated locks the mode selection. Both paths go through
            // EnableDisableRadioButtons, so the three buttons always share one Enabled value.
            if (writeAccessProtectionManager.GetWriteAccessProtectionState(Device) != WriteProtectionState.Deactivated
                || setViaApplicationController)
            {
                EnableDisableRadioButtons(false);
            }
            else
            {
                EnableDisableRadioButtons(true);
            }
        }

        void EnableDisableRadioButtons(bool enabled)
        {
            radioButtonMaxVelocity.Enabled = radioButtonSetVelocity.Enabled = radioButtonRatedVelocity.Enabled = enabled;
        }

        /// <summary>
        /// The event's device is not checked. Any device's change re-reads the state for this
        /// control's own Device, refreshes the view and recomputes.
        /// </summary>
        void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            connectionState = connectionManager.GetConnectionState(Device);
            
            RefreshGui();
            Calculation();
        }

        void RefreshGui()
        {
            // Error and Offline both show the offline editor; only Online shows the live parameter
            // control.
            if (this.connectionState == ConnectionState.Online)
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
            SetBackColor(textBoxQuickstopTime2);
            SetBackColor(textBoxRatedVelocity);

            labelRatedVelocityUnit.Text = parameter0x500aSub11.Unit;
        }

        void SetBackColor(TextBox textbox)
        {
            // Error and Offline get their own colors; Online and any other state fall through to
            // the device read-only color.
            if (this.connectionState == ConnectionState.Error)
            {
                textbox.BackColor = Colors.ReadError;
            }
            else if (this.connectionState == ConnectionState.Offline)
            {
                textbox.BackColor = Colors.OfflineReadOnlyValue;
            }
            else
            {
                textbox.BackColor = Colors.DeviceReadOnlyValue;
            }
        }

        void OfflineParameterControl0X500ASub15OnValueChanged(object sender, EventArgs eventArgs)
        {
            setVelocityOffline = offlineParameterControl0x500ASub15.ParameterValue;
            // Keeps the shared dictionary in step with the editor, so that reopening the control
            // for the same device restores this value.
            BasicControl.setVelocityData[Device.Id] = new Tuple<double, bool>(offlineParameterControl0x500ASub15.ParameterValue, radioButtonSetVelocity.Checked);

            Calculation();
        }

        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // The first three guards in this handler reject missing, failed and unverified
            // results. The field then keeps its last good value instead of dropping to 0. The same
            // pattern is repeated in each handler below.
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }
        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }

        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }


        void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }

        void parameterValueComponent0x500ASub186_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }

        void parameterValueComponent0x500ASub187_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }

        private void parameterValueComponent0x500ASub15_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            setVelocityOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }

        void Calculation()
        {
            // This must run first because StopTime and StopTime2 read the vN it produces.
            CalculationRatedVelocity();

            // Both calls receive the online and offline set velocities together with
            // connectionState and the three radio flags, and Calculations selects among them.
            var stopTime = Calculations.StopTime(a, radioButtonRatedVelocity.Checked, radioButtonMaxVelocity.Checked, radioButtonSetVelocity.Checked, setVelocityOnline, vN, vMax, setVelocityOffline, connectionState);
            var result = Calculations.StopTime2(a, radioButtonRatedVelocity.Checked, radioButtonMaxVelocity.Checked, radioButtonSetVelocity.Checked, setVelocityOnline, vN, vMax, setVelocityOffline, j, connectionState);

            // Three decimals in the current culture; for example, 1.23456 is shown as "1.235".
            textBoxQuickstopTime.Text = string.Format("{0:0.000}", stopTime);

            textBoxQuickstopTime2.Text = string.Format("{0:0.000}", result.StopTime);
            textBoxQuickstopDistance.Text = string.Format("{0:0.000}", result.StopDistance);

            if (ChangedEvent != null)
            {
                var args = new StopEventArgs();

                // The checks run in order and the last checked button wins. Normally only one of
                // them is checked, so exactly one mode is set.
                if (radioButtonRatedVelocity.Checked)
                {
                    args.VelocityMode = StopEventArgs.VelocityModes.Rated;
                }

                if (radioButtonMaxVelocity.Checked)
                {
                    args.VelocityMode = StopEventArgs.VelocityModes.Max;
                }

                if (radioButtonSetVelocity.Checked)
                {
                    args.VelocityMode = StopEventArgs.VelocityModes.Set;
                }

                args.SetVelocityOffline = setVelocityOffline;

                OnChangedEvent(this, args); 
            }
        }

        void CalculationRatedVelocity()
        {
            // The rated velocity is shown with two decimals, while the stop figures use three.
            vN = Calculations.RatedVelocity(nN, cv, z1, z2);
            this.textBoxRatedVelocity.Text = string.Format("{0:0.00}", vN);
        }

        /// <summary>
        /// Switching buttons raises CheckedChanged on both the old and the new button, so
        /// Calculation can run twice for one click. Only this handler also persists the selection
        /// to the dictionary.
        /// </summary>
        private void radioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculation();
            BasicControl.setVelocityData[Device.Id] = new Tuple<double, bool>(offlineParameterControl0x500ASub15.ParameterValue, radioButtonSetVelocity.Checked);
        }

        private void radioButtonMaxVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculation();
        }

        private void radioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculation();
        }

        protected virtual void OnChangedEvent(object sender, StopEventArgs e)
        {
            if (!fireEvent)
            {
                return;
            }

            // Copying the delegate to a local means a concurrent unsubscribe cannot null it
            // between the check and the call.
            var handler = ChangedEvent;
            if (handler != null)
                handler(sender, e);
        }

        /// <summary>
        /// Each radio button is set from the mode, so exactly one of them ends up checked for any
        /// listed mode. A mode matching none of them leaves all three unchecked.
        /// </summary>
        public void SetValues(StopEventArgs args)
        {
            fireEvent = false;

            radioButtonRatedVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Rated;
            radioButtonMaxVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Max;
            radioButtonSetVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Set;

            // The field is assigned directly as well as the editor, so Calculation uses the new
            // value even if no ValueChanged fires.
            offlineParameterControl0x500ASub15.ParameterValue = setVelocityOffline = args.SetVelocityOffline;
            Calculation();

            // Re-enabled only after Calculation, so this recalculation raises no ChangedEvent.
            fireEvent = true;
        }

        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent, so this branch runs on every disposing
            // call.
            if (disposing && (components != null))
            {
                components.Dispose();

                // The manager is fetched again so that the handler is removed from the current
                // service instance.
                connectionManager = SystemManager.GetService<IConnectionManager>();
                if (connectionManager != null)
                {
                    // Unsubscribing stops the long-lived services from keeping this control alive
                    // and calling handlers on a disposed control.
                    connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                }

                if (writeAccessProtectionManager != null)
                {
                    writeAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                }

                parameterMonitorComponent.Stop();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Provides vMax, which is used when the maximum velocity mode is selected.
        /// </summary>
        private void parameterValueComponent0x500ASub45_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue.IsVerified == false)
            {
                return;
            }

            vMax = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

            Calculation();
        }
    }
}
