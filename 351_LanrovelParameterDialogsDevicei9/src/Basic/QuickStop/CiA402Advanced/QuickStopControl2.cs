/*
 * Builds a user control that shows quick-stop times and a distance for one device, recomputed from
 * monitored parameter values. Initialize binds it to a device, starts the parameter monitor,
 * subscribes to connection and write-protection changes, and restores the offline speed setpoint
 * from the shared QuickStopControl.CiaAdvancedSpeedSetPointData dictionary keyed by device id.
 * Each verified parameter notification, radio-button change, offline value edit or connection
 * change stores its input in a field and runs Calculate. Calculate feeds those fields through
 * QuickStopCalculations in a fixed order and writes the formatted results. ValuesChangedEvent
 * reports the speed choice and offline setpoint, and SetValues applies such a state with the event
 * muted.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering.ApplicationController.Contracts;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using Lanrovel.Engineering;
using Microsoft.Practices.Unity;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced
{
    public class QuickStopControl2 : UserControl
    {
        private IDevice device;
        /// <summary>
        /// Inputs and results of the Calculate chain. nN, pres, nsetOnline, a and j come from
        /// parameter notifications, nsetOffline comes from the offline editor, and vN, vset, v, t0
        /// and s0 are recomputed by Calculate; all stay 0 until their first verified value or
        /// calculation.
        /// </summary>
        private double nN, pres, vN, nsetOnline, nsetOffline, vset, v, a, j, t0, s0;
        private ConnectionState connectionState;
        /// <summary>
        /// These service references are static, so they are fetched once through the properties
        /// below and shared by every instance of this control.
        /// </summary>
        private static IConnectionManager connectionManager;
        private static IIndexParameterManager indexParameterManager;
        private static IApplicationController applicationController;
        private static IWriteAccessProtectionManager writeAccessProtectionManager;
        /// <summary>
        /// Read only in Initialize, to take its unit for the distance label.
        /// </summary>
        private IParameter parameter0x6062Sub0;

        private const string labelQuickStopTimeUnitText = "s";

        private IContainer components;
        private RadioButton radioButtonRatedSpeed;
        private RadioButton radioButtonSpeedSetpoint;
        private ParameterMonitorComponent parameterMonitorComponent;
        private ParameterControl parameterControl0x2DD3Sub1;
        private LedControl ledControl0x500DSub5Bit13;
        private Label labelQuickStopDistanceUnit;
        private TextBox textBoxQuickStopDistance;
        private Label labelQuickStopTimeUnit1;
        private TextBox textBoxQuickStopTime1;
        private Label labelQuickStopDistance;
        private Label labelQuickStopTime;
        private OfflineParameterControl offlineParameterControl0x2DD3Sub1;
        private PictureBox pictureBoxRamp;
        private ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private ParameterValueComponent parameterValueComponent0x2DD3Sub1;
        private Label labelQuickStopTimeUnit2;
        private TextBox textBoxQuickStopTime2;
        private ReferenceNumberControl referenceNumberControl1;
        private ReferenceNumberControl referenceNumberControl2;
        private ParameterControl parameterControl0x2C01Sub4;
        private ParameterValueComponent parameterValueComponent0x608FSub1;
        private ParameterValueComponent parameterValueComponent0x500DSub48;
        private ParameterValueComponent parameterValueComponent0x500DSub49;

        /// <summary>
        /// Lazy getter that returns the cached static field, or on first use fetches the service
        /// from SystemManager and stores it; the other three properties follow the same pattern.
        /// </summary>
        [Microsoft.Practices.Unity.Dependency] private static IConnectionManager ConnectionManager
            => connectionManager ?? (connectionManager = SystemManager.GetService<IConnectionManager>());

        [Microsoft.Practices.Unity.Dependency]
        private static IIndexParameterManager IndexParameterManager =>
            indexParameterManager ?? (indexParameterManager = SystemManager.GetService<IIndexParameterManager>());

        [Microsoft.Practices.Unity.Dependency]
        private static IApplicationController ApplicationController => applicationController ??
                                                                       (applicationController =
                                                                           SystemManager
                                                                               .GetService<IApplicationController>());

        [Microsoft.Practices.Unity.Dependency]
        private static IWriteAccessProtectionManager WriteAccessProtectionManager => writeAccessProtectionManager ??
                                                                                     (writeAccessProtectionManager =
                                                                                         SystemManager
                                                                                             .GetService<
                                                                                                 IWriteAccessProtectionManager>());

        public event EventHandler<ApplicationQuickStopStateEventArgs> ValuesChangedEvent;
        /// <summary>
        /// Cleared by SetValues while it applies outside values, so RaiseValuesChangedEvent stays
        /// quiet during that update.
        /// </summary>
        private bool canFireEvent = true;

        public QuickStopControl2()
        {
            InitializeComponent();

            // Set after InitializeComponent so the constant replaces whatever text the resources
            // applied.
            labelQuickStopTimeUnit1.Text = labelQuickStopTimeUnitText;
            labelQuickStopTimeUnit2.Text = labelQuickStopTimeUnitText;
        }

        /// <summary>
        /// Must run before the user interacts with the control, since handlers such as the
        /// radio-button ones read device.Id.
        /// </summary>
        public void Initialize(IDevice currentDevice)
        {
            device = currentDevice;
            parameterMonitorComponent.Initialize(device);
            // Starting the monitor lets the bound value components begin raising
            // ParameterResultNotified, which drives Calculate.
            parameterMonitorComponent.Start();

            parameter0x6062Sub0 =
                IndexParameterManager.GetParameter(device, new IndexId(0x6062, 0x00)); /* QS distance unit */

            // The handler reads the static connectionManager field directly; the ConnectionManager
            // property access on this line fills it before any event can arrive.
            ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged +=
                WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            // The state must be known before RefreshGui chooses which speed control to show.
            connectionState = ConnectionManager.GetConnectionState(device);

            RefreshGui();

            labelQuickStopDistanceUnit.Text = parameter0x6062Sub0.Unit;

            // Runs after RefreshGui and may restore a stored setpoint, which triggers a first
            // Calculate.
            InitializeOfflineParameterControl0x2DD3Sub1();

            UpdateWriteAccessProtectionState();
        }

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // The manager raises one event for all devices, and only this control's device matters
            // here.
            if (deviceEventArgs.Device != device)
                return;

            UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            // The radio buttons are enabled only when the device state is Modifiable and the
            // stateful GSDML project switch is not set; any other combination disables both.
            var isApplictionStatefulModelGsdmlProjectLoaded = ApplicationController.Switches.HasFlag(
                ApplicationSwitches.ApplicationStatefulGsdmlProjectLoaded);

            //Check whether the device write access state is read-only or modifiable.
            if (WriteAccessProtectionManager.GetWriteAccessProtectionState(device) !=
                WriteProtectionState.Modifiable ||
                isApplictionStatefulModelGsdmlProjectLoaded)
            {
                EnableDisableRadioButtons(false);
            }
            else
            {
                EnableDisableRadioButtons(true);
            }
        }

        void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Reacts to a change on any device by re-reading this device's state. Calculate runs
            // again because vset depends on connectionState.
            connectionState = connectionManager.GetConnectionState(device);
            RefreshGui();
            Calculate();
        }

        private void RefreshGui()
        {
            // Online shows the live, non-editable speed setpoint; every other state shows the
            // offline editor instead.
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
            SetBackColor(textBoxQuickStopTime1);
            SetBackColor(textBoxQuickStopTime2);
        }

        private void SetBackColor(Control textBox)
        {
            // States other than the three listed leave the current colour unchanged.
            switch (connectionState)
            {
                case ConnectionState.OnlineCommunicationError:
                    textBox.BackColor = Colors.ReadError;
                    break;
                case ConnectionState.Offline:
                    textBox.BackColor = Colors.OfflineReadOnlyValue;
                    break;
                case ConnectionState.Online:
                    textBox.BackColor = Colors.DeviceReadOnlyValue;
                    break;
                default:
                    break;
            }
        }

        private void InitializeOfflineParameterControl0x2DD3Sub1()
        {
            var indexParameter0x2DD3Sub1 = IndexParameterManager.GetIndexParameter(device, 0x2DD3, 1);
            // The editor accepts values from -480000 to 480000, set before Initialize binds it to
            // the parameter.
            offlineParameterControl0x2DD3Sub1.MaxValue = 480000;
            offlineParameterControl0x2DD3Sub1.MinValue = -480000;
            offlineParameterControl0x2DD3Sub1.Initialize(device, indexParameter0x2DD3Sub1);
            offlineParameterControl0x2DD3Sub1.ParameterName = Resource.SpeedSetpoint;
            offlineParameterControl0x2DD3Sub1.ParameterUnit = indexParameter0x2DD3Sub1.Unit;

            var parameterResult = IndexParameterManager.Read(indexParameter0x2DD3Sub1);
            // A null result or one with HasError leaves the designer default of 0.
            if (parameterResult != null)
            {
                if (!parameterResult.HasError)
                {
                    offlineParameterControl0x2DD3Sub1.ParameterValue =
                        Convert.ToDouble(parameterResult.ParameterValue.Value);
                }
            }

            // The dictionary is static on QuickStopControl and outlives this instance, so a stored
            // entry for the same device id takes precedence over the value just read.
            string key = device.Id;
            if (QuickStopControl.CiaAdvancedSpeedSetPointData.ContainsKey(key))
            {
                offlineParameterControl0x2DD3Sub1.ParameterValue =
                    QuickStopControl.CiaAdvancedSpeedSetPointData[key].Item1;
                // Changing Checked raises the radio-button handlers, which call Calculate and
                // rewrite the entry.
                radioButtonSpeedSetpoint.Checked = QuickStopControl.CiaAdvancedSpeedSetPointData[key].Item2;

                // Called by hand because the ValueChanged subscription is added only afterwards.
                // It copies the value into nsetOffline, writes the entry back and runs Calculate.
                OfflineParameterControl0x2DD3Sub1_OnValueChanged(null, null);
            }
            else
            {
                // First visit for this device: store the read value and current selection for
                // later instances.
                QuickStopControl.CiaAdvancedSpeedSetPointData.Add(key,
                    new Tuple<double, bool>(offlineParameterControl0x2DD3Sub1.ParameterValue,
                        radioButtonSpeedSetpoint.Checked));
            }

            offlineParameterControl0x2DD3Sub1.ValueChanged += OfflineParameterControl0x2DD3Sub1_OnValueChanged;
        }

        private void OfflineParameterControl0x2DD3Sub1_OnValueChanged(object sender, EventArgs e)
        {
            nsetOffline = offlineParameterControl0x2DD3Sub1.ParameterValue;

            // Keeps the shared entry in step with every edit, together with the current radio
            // selection.
            QuickStopControl.CiaAdvancedSpeedSetPointData[device.Id] = new Tuple<double, bool>(
                offlineParameterControl0x2DD3Sub1.ParameterValue, radioButtonSpeedSetpoint.Checked);

            Calculate();
        }

        /// <summary>
        /// Order matters: vN and vset feed v, and both time steps use v, so reordering would
        /// compute with stale values.
        /// </summary>
        private void Calculate()
        {
            CalculateRatedVelocity();
            CalculateSetVelocity();
            CalculateVelocity();

            CalculateQuickStopTime1();
            CalculateQuickStopTime2AndQuickStopDistance();

            RaiseValuesChangedEvent();
        }

        private void CalculateRatedVelocity()
        {
            vN = QuickStopCalculations.GetRatedVelocity(nN, pres);
        }

        private void CalculateSetVelocity()
        {
            vset = QuickStopCalculations.GetSetVelocity(nsetOnline, nsetOffline, connectionState, pres);
        }

        private void CalculateVelocity()
        {
            v = QuickStopCalculations.GetVelocity(radioButtonRatedSpeed.Checked, vN, vset);
        }

        private void CalculateQuickStopTime1()
        {
            t0 = QuickStopCalculations.GetQuickStopTime(v, a);
            // Shows three decimals in the current culture; for example, 1.23456 becomes 1.235.
            textBoxQuickStopTime1.Text = string.Format("{0:0.000}", t0);
        }

        private void CalculateQuickStopTime2AndQuickStopDistance()
        {
            var calculationResult =
                QuickStopCalculations.GetQuickStopTime2AndQuickStopDistance(a, v, j);

            // t0 is overwritten here, so after Calculate it holds the second time, while
            // textBoxQuickStopTime1 keeps showing the first.
            t0 = calculationResult.QuickStopTime;
            textBoxQuickStopTime2.Text = string.Format("{0:0.000}", t0);

            s0 = calculationResult.QuickStopDistance;
            textBoxQuickStopDistance.Text = string.Format("{0:0.000}", s0);
        }

        protected virtual void RaiseValuesChangedEvent()
        {
            if (!canFireEvent)
                return;

            // Carries the rated-speed choice and nsetOffline, the same pair SetValues takes back.
            var eventArgs = new ApplicationQuickStopStateEventArgs(radioButtonRatedSpeed.Checked, nsetOffline);
            this.ValuesChangedEvent?.Invoke(this, eventArgs);
        }

        private void EnableDisableRadioButtons(bool enabled)
        {
            radioButtonRatedSpeed.Enabled = radioButtonSpeedSetpoint.Enabled = enabled;
        }
        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Ignores null, erroneous or unverified results, so nN keeps its last good value; the
            // four handlers below apply the same filter for pres, nsetOnline, a and j.
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }
        private void parameterValueComponent0x608FSub1_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            pres = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x2DD3Sub1_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            nsetOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500DSub48_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }
        private void parameterValueComponent0x500DSub49_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }
            j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Checking one radio button unchecks the other, so one click raises both handlers and
        /// Calculate runs twice.
        /// </summary>
        private void RadioButtonRatedSpeed_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();
        }

        private void RadioButtonSpeedSetPoint_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();

            // Stores the selection with the current offline value so a later instance for this
            // device restores it.
            QuickStopControl.CiaAdvancedSpeedSetPointData[device.Id] = new Tuple<double, bool>(
                offlineParameterControl0x2DD3Sub1.ParameterValue, radioButtonSpeedSetpoint.Checked);
        }

        public void SetValues(ApplicationQuickStopStateEventArgs e)
        {
            // The radio-button assignments below can raise CheckedChanged and Calculate. Muting
            // keeps those runs and the final one from raising ValuesChangedEvent back to the
            // sender.
            canFireEvent = false;

            if (e.IsRatedSpeedSelected)
                radioButtonRatedSpeed.Checked = true;
            else
                radioButtonSpeedSetpoint.Checked = true;

            // nsetOffline is assigned directly as well as on the editor, so Calculate uses the new
            // value whether or not the editor raises ValueChanged.
            offlineParameterControl0x2DD3Sub1.ParameterValue = nsetOffline = e.SpeedSetPointOffline;
            Calculate();

            canFireEvent = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();

                // The managers are static and long-lived; unsubscribing keeps them from calling
                // into a disposed control and from holding it in memory.
                ConnectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -=
                    WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                offlineParameterControl0x2DD3Sub1.ValueChanged -= OfflineParameterControl0x2DD3Sub1_OnValueChanged;
                parameterMonitorComponent.Stop();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the child controls, and the ParameterId strings tie each display
        /// and value component to parameterMonitorComponent. radioButtonRatedSpeed starts checked,
        /// and that is set before its CheckedChanged handler is attached, so construction runs no
        /// Calculate.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(QuickStopControl2));
            radioButtonRatedSpeed = new RadioButton();
            radioButtonSpeedSetpoint = new RadioButton();
            parameterMonitorComponent = new ParameterMonitorComponent(components);
            parameterControl0x2DD3Sub1 = new ParameterControl();
            ledControl0x500DSub5Bit13 = new LedControl();
            labelQuickStopDistanceUnit = new Label();
            textBoxQuickStopDistance = new TextBox();
            labelQuickStopTimeUnit1 = new Label();
            textBoxQuickStopTime1 = new TextBox();
            labelQuickStopDistance = new Label();
            labelQuickStopTime = new Label();
            offlineParameterControl0x2DD3Sub1 = new OfflineParameterControl();
            pictureBoxRamp = new PictureBox();
            parameterValueComponent0x2C01Sub4 = new ParameterValueComponent(components);
            parameterValueComponent0x2DD3Sub1 = new ParameterValueComponent(components);
            labelQuickStopTimeUnit2 = new Label();
            textBoxQuickStopTime2 = new TextBox();
            referenceNumberControl1 = new ReferenceNumberControl();
            referenceNumberControl2 = new ReferenceNumberControl();
            parameterControl0x2C01Sub4 = new ParameterControl();
            parameterValueComponent0x608FSub1 = new ParameterValueComponent(components);
            parameterValueComponent0x500DSub48 = new ParameterValueComponent(components);
            parameterValueComponent0x500DSub49 = new ParameterValueComponent(components);
            ((ISupportInitialize)pictureBoxRamp).BeginInit();
            SuspendLayout();

            resources.ApplyResources(radioButtonRatedSpeed, "radioButtonRatedSpeed");
            radioButtonRatedSpeed.Checked = true;
            radioButtonRatedSpeed.Name = "radioButtonRatedSpeed";
            radioButtonRatedSpeed.TabStop = true;
            radioButtonRatedSpeed.UseVisualStyleBackColor = true;
            radioButtonRatedSpeed.CheckedChanged += RadioButtonRatedSpeed_CheckedChanged;

            resources.ApplyResources(radioButtonSpeedSetpoint, "radioButtonSpeedSetpoint");
            radioButtonSpeedSetpoint.Name = "radioButtonSpeedSetpoint";
            radioButtonSpeedSetpoint.TabStop = true;
            radioButtonSpeedSetpoint.UseVisualStyleBackColor = true;
            radioButtonSpeedSetpoint.CheckedChanged += RadioButtonSpeedSetPoint_CheckedChanged;

            parameterControl0x2DD3Sub1.AllowEdit = false;
            resources.ApplyResources(parameterControl0x2DD3Sub1, "parameterControl0x2DD3Sub1");
            parameterControl0x2DD3Sub1.Name = "parameterControl0x2DD3Sub1";
            parameterControl0x2DD3Sub1.ParameterId = "I2DD3:1";
            parameterControl0x2DD3Sub1.ParameterMonitor = parameterMonitorComponent;

            ledControl0x500DSub5Bit13.BitExpression = null;
            ledControl0x500DSub5Bit13.BitIndex = 13;
            ledControl0x500DSub5Bit13.LedColor = LedColorStyle.Red;
            resources.ApplyResources(ledControl0x500DSub5Bit13, "ledControl0x500DSub5Bit13");
            ledControl0x500DSub5Bit13.Name = "ledControl0x500DSub5Bit13";
            ledControl0x500DSub5Bit13.ParameterId = "I500D:5";
            ledControl0x500DSub5Bit13.ParameterMonitor = parameterMonitorComponent;
            ledControl0x500DSub5Bit13.TabStop = false;

            resources.ApplyResources(labelQuickStopDistanceUnit, "labelQuickStopDistanceUnit");
            labelQuickStopDistanceUnit.Name = "labelQuickStopDistanceUnit";

            resources.ApplyResources(textBoxQuickStopDistance, "textBoxQuickStopDistance");
            textBoxQuickStopDistance.Name = "textBoxQuickStopDistance";
            textBoxQuickStopDistance.ReadOnly = true;

            resources.ApplyResources(labelQuickStopTimeUnit1, "labelQuickStopTimeUnit1");
            labelQuickStopTimeUnit1.Name = "labelQuickStopTimeUnit1";

            resources.ApplyResources(textBoxQuickStopTime1, "textBoxQuickStopTime1");
            textBoxQuickStopTime1.Name = "textBoxQuickStopTime1";
            textBoxQuickStopTime1.ReadOnly = true;

            resources.ApplyResources(labelQuickStopDistance, "labelQuickStopDistance");
            labelQuickStopDistance.Name = "labelQuickStopDistance";

            resources.ApplyResources(labelQuickStopTime, "labelQuickStopTime");
            labelQuickStopTime.Name = "labelQuickStopTime";

            resources.ApplyResources(offlineParameterControl0x2DD3Sub1, "offlineParameterControl0x2DD3Sub1");
            offlineParameterControl0x2DD3Sub1.Name = "offlineParameterControl0x2DD3Sub1";
            offlineParameterControl0x2DD3Sub1.ParameterName = "$DISPLAYNAME$";
            offlineParameterControl0x2DD3Sub1.ParameterUnit = "$UNIT$";
            offlineParameterControl0x2DD3Sub1.ParameterValue = 0d;

            pictureBoxRamp.Image = Resource.quick_stop_ramp2_300x225;
            resources.ApplyResources(pictureBoxRamp, "pictureBoxRamp");
            pictureBoxRamp.Name = "pictureBoxRamp";
            pictureBoxRamp.TabStop = false;

            parameterValueComponent0x2C01Sub4.ParameterId = "I2C01:4";
            parameterValueComponent0x2C01Sub4.ParameterMonitor = parameterMonitorComponent;
            parameterValueComponent0x2C01Sub4.ParameterResultNotified +=
                parameterValueComponent0x2C01Sub4_ParameterResultNotified;

            parameterValueComponent0x2DD3Sub1.ParameterId = "I2DD3:1";
            parameterValueComponent0x2DD3Sub1.ParameterMonitor = parameterMonitorComponent;
            parameterValueComponent0x2DD3Sub1.ParameterResultNotified +=
                parameterValueComponent0x2DD3Sub1_ParameterResultNotified;

            resources.ApplyResources(labelQuickStopTimeUnit2, "labelQuickStopTimeUnit2");
            labelQuickStopTimeUnit2.Name = "labelQuickStopTimeUnit2";

            resources.ApplyResources(textBoxQuickStopTime2, "textBoxQuickStopTime2");
            textBoxQuickStopTime2.Name = "textBoxQuickStopTime2";
            textBoxQuickStopTime2.ReadOnly = true;

            resources.ApplyResources(referenceNumberControl1, "referenceNumberControl1");
            referenceNumberControl1.Name = "referenceNumberControl1";
            referenceNumberControl1.ReferenceNumber = 1;

            resources.ApplyResources(referenceNumberControl2, "referenceNumberControl2");
            referenceNumberControl2.Name = "referenceNumberControl2";
            referenceNumberControl2.ReferenceNumber = 2;

            parameterControl0x2C01Sub4.AllowEdit = false;
            resources.ApplyResources(parameterControl0x2C01Sub4, "parameterControl0x2C01Sub4");
            parameterControl0x2C01Sub4.Name = "parameterControl0x2C01Sub4";
            parameterControl0x2C01Sub4.ParameterId = "I2C01:4";
            parameterControl0x2C01Sub4.ParameterMonitor = parameterMonitorComponent;

            parameterValueComponent0x608FSub1.ParameterId = "I608F:1";
            parameterValueComponent0x608FSub1.ParameterMonitor = parameterMonitorComponent;
            parameterValueComponent0x608FSub1.ParameterResultNotified +=
                parameterValueComponent0x608FSub1_ParameterResultNotified;

            parameterValueComponent0x500DSub48.ParameterId = "I500D:48";
            parameterValueComponent0x500DSub48.ParameterMonitor = parameterMonitorComponent;
            parameterValueComponent0x500DSub48.ParameterResultNotified +=
                parameterValueComponent0x500DSub48_ParameterResultNotified;

            parameterValueComponent0x500DSub49.ParameterId = "I500D:49";
            parameterValueComponent0x500DSub49.ParameterMonitor = parameterMonitorComponent;
            parameterValueComponent0x500DSub49.ParameterResultNotified +=
                parameterValueComponent0x500DSub49_ParameterResultNotified;

            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(parameterControl0x2C01Sub4);
            Controls.Add(referenceNumberControl2);
            Controls.Add(referenceNumberControl1);
            Controls.Add(labelQuickStopTimeUnit2);
            Controls.Add(textBoxQuickStopTime2);
            Controls.Add(pictureBoxRamp);
            Controls.Add(offlineParameterControl0x2DD3Sub1);
            Controls.Add(labelQuickStopTime);
            Controls.Add(labelQuickStopDistance);
            Controls.Add(labelQuickStopTimeUnit1);
            Controls.Add(textBoxQuickStopTime1);
            Controls.Add(labelQuickStopDistanceUnit);
            Controls.Add(textBoxQuickStopDistance);
            Controls.Add(ledControl0x500DSub5Bit13);
            Controls.Add(parameterControl0x2DD3Sub1);
            Controls.Add(radioButtonSpeedSetpoint);
            Controls.Add(radioButtonRatedSpeed);
            Name = "QuickStopControl2";
            ((ISupportInitialize)pictureBoxRamp).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
