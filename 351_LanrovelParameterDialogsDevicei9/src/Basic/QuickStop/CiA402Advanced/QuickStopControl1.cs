/*
 * Shows a quick stop time and distance for a device, computed from drive parameters that a
 * parameter monitor reports while online and from a speed setpoint the user enters while offline.
 * Initialize binds the control to a device, starts the monitor and subscribes to connection and
 * write-protection changes. Each parameter notification, radio button change or offline edit
 * stores its input in a field and reruns Calculate, which derives velocities, time and distance in
 * a fixed order and raises ValuesChangedEvent. The offline setpoint and radio choice are mirrored
 * into a per-device store kept on QuickStopControl, so they are restored when the control is
 * rebuilt, and SetValues pushes state in from outside without raising the event again.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using Microsoft.Practices.Unity;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.QuickStop.CiA402Advanced
{
    public class QuickStopControl1 : UserControl
    {
        /// <summary>
        /// Each service is fetched from SystemManager on first access and cached in a static field,
        /// so all instances of this control share one reference per service.
        /// </summary>
        [Dependency]
        private static IConnectionManager ConnectionManager => connectionManager ??
                                                               (connectionManager = SystemManager
                                                                   .GetService<IConnectionManager>());

        [Dependency]
        private static IIndexParameterManager IndexParameterManager => indexParameterManager ??
                                                                       (indexParameterManager = SystemManager
                                                                           .GetService<IIndexParameterManager>());

        [Dependency]
        private static IApplicationController ApplicationController => applicationController ??
                                                                       (applicationController = SystemManager
                                                                           .GetService<IApplicationController>());

        [Dependency]
        private static IWriteAccessProtectionManager WriteAccessProtectionManager => writeAccessProtectionManager ??
                                                                                     (writeAccessProtectionManager =
                                                                                         SystemManager
                                                                                             .GetService<
                                                                                                 IWriteAccessProtectionManager>());

        /// <summary>
        /// Raised at the end of every Calculate unless SetValues has suppressed it through
        /// canFireEvent.
        /// </summary>
        public event EventHandler<ApplicationQuickStopStateEventArgs> ValuesChangedEvent;

        public QuickStopControl1()
        {
            InitializeComponent();
            // Replaces the designer text for the time unit with the constant "s", since the
            // computed time is always shown in seconds.
            labelQuickStopTimeUnit.Text = labelQuickStopTimeUnitText;
        }

        /// <summary>
        /// Must run before any event handler fires, because every handler reads device. The
        /// connection state is read before RefreshGui, which depends on it, and the offline control
        /// is filled after that.
        /// </summary>
        public void Initialize(IDevice currentDevice)
        {
            device = currentDevice;

            parameter0x6062Sub0 = IndexParameterManager.GetParameter(device, new IndexId(0x6062, 0));

            parameterMonitorComponent.Initialize(device);
            // Starting the monitor drives the ParameterValueComponents and ParameterControls that
            // the designer wired to it, and their notifications feed the Calculate inputs.
            parameterMonitorComponent.Start();

            ConnectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            WriteAccessProtectionManager.WriteAccessProtectionStateChanged +=
                WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

            connectionState = ConnectionManager.GetConnectionState(device);

            RefreshGui();

            // The distance unit label comes from the unit of parameter 0x6062 sub 0, which is read
            // only for this label.
            labelQuickStopDistanceUnit.Text = parameter0x6062Sub0.Unit;

            InitializeOfflineParameterControl0x2DD3Sub1();

            UpdateWriteAccessProtectionState();
        }

        private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            // The service raises this event for every device, so changes to other devices are
            // ignored here.
            if (deviceEventArgs.Device != device)
                return;

            UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            // The radio buttons can be changed only when the device is ReadWrite and drag-and-drop
            // mode is off. Any other protection state, or an active drag, disables both buttons.
            var dragAndDropMode = ApplicationController.Switches.HasFlag(ApplicationSwitches.DragAndDropModeActive);

            if (WriteAccessProtectionManager.GetWriteAccessProtectionState(device) ==
                WriteProtectionState.ReadWrite && !dragAndDropMode)
            {
                EnableDisableRadioButtons(true);
            }
            else
            {
                EnableDisableRadioButtons(false);
            }
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // Reads through the cached static field, which is already filled because Initialize
            // subscribed through the property. The result is recomputed because offline, online
            // and error change both the visible setpoint control and the velocity that
            // GetSetVelocity uses.
            connectionState = connectionManager.GetConnectionState(device);
            RefreshGui();
            Calculate();
        }

        private void RefreshGui()
        {
            // Online shows the live, read-only parameter control for 0x2DD3 sub 1. Offline and
            // Error both show the editable offline control instead.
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
        }

        private void SetBackColor(Control textBox)
        {
            // States other than these three leave the text box colour unchanged.
            switch (connectionState)
            {
                case ConnectionState.Error:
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

        private void InitializeOfflineParameterControl0x2DD3Sub1()
        {
            // 11731 is the decimal form of 0x2DD3, so this is the same parameter that the online
            // control watches through "I2DD3:1".
            var indexParameter = IndexParameterManager.GetIndexParameter(device, 11731, 1);

            // The range is set before Initialize is called on the offline control.
            offlineParameterControl0x2DD3Sub1.MaxValue = 480000;
            offlineParameterControl0x2DD3Sub1.MinValue = -480000;
            offlineParameterControl0x2DD3Sub1.Initialize(device, indexParameter);
            offlineParameterControl0x2DD3Sub1.ParameterName = Resource.SpeedSetpoint;
            offlineParameterControl0x2DD3Sub1.ParameterUnit = indexParameter.Unit;

            var parameterResult = IndexParameterManager.Read(indexParameter);
            // If the read fails or returns null, the value stays at the designer default of 0.
            if (parameterResult != null && !parameterResult.HasError)
            {
                offlineParameterControl0x2DD3Sub1.ParameterValue =
                    Convert.ToDouble(parameterResult.ParameterValue.Value);
            }

            var projectId = device.Id;

            // A stored entry for this device overrides the value just read and restores the radio
            // selection. The handler is then called by hand because ValueChanged is subscribed
            // only at the end, so nsetOffline and the outputs are synced here.
            if (QuickStopControl.CiaAdvancedSpeedSetPointData.ContainsKey(projectId))
            {
                offlineParameterControl0x2DD3Sub1.ParameterValue = QuickStopControl.CiaAdvancedSpeedSetPointData[projectId].Item1;
                radioButtonSpeedSetpoint.Checked = QuickStopControl.CiaAdvancedSpeedSetPointData[projectId].Item2;

                OfflineParameterControl0x2DD3Sub1_OnValueChanged(null, null);
            }
            else
                QuickStopControl.CiaAdvancedSpeedSetPointData.Add(projectId,
                    new Tuple<double, bool>(offlineParameterControl0x2DD3Sub1.ParameterValue,
                        radioButtonSpeedSetpoint.Checked));

            // Subscribed last so the values set above do not fire the handler while the store is
            // still being filled.
            offlineParameterControl0x2DD3Sub1.ValueChanged += OfflineParameterControl0x2DD3Sub1_OnValueChanged;
        }

        private void OfflineParameterControl0x2DD3Sub1_OnValueChanged(object sender, EventArgs e)
        {
            nsetOffline = offlineParameterControl0x2DD3Sub1.ParameterValue;

            // Writes the value back to the shared store so the setpoint is restored the next time
            // a control is created for this device.
            QuickStopControl.CiaAdvancedSpeedSetPointData[device.Id] = new Tuple<double, bool>(
                offlineParameterControl0x2DD3Sub1.ParameterValue, radioButtonSpeedSetpoint.Checked);

            Calculate();
        }

        /// <summary>
        /// The order matters. GetVelocity consumes vN and vset, the time uses v and the value in a,
        /// and the distance uses v and t0, so a step run early would read stale values.
        /// </summary>
        private void Calculate()
        {
            CalculateRatedVelocity();
            CalculateSetVelocity();
            CalculateVelocity();
            CalculateQuickStopTime();
            CalculateQuickStopDistance();

            RaiseValuesChangedEvent();
        }

        private void CalculateRatedVelocity()
        {
            vN = QuickStopCalculations.GetRatedVelocity(nN, Pres);
        }

        private void CalculateSetVelocity()
        {
            vset = QuickStopCalculations.GetSetVelocity(nsetOnline, nsetOffline, connectionState, Pres);
        }

        private void CalculateVelocity()
        {
            v = QuickStopCalculations.GetVelocity(radioButtonRatedSpeed.Checked, vN, vset);
        }

        private void CalculateQuickStopTime()
        {
            t0 = QuickStopCalculations.GetQuickStopTime(v, a);
            // Three decimals using the current culture, so 0.12345 shows as "0.123", or "0,123"
            // under a comma-decimal culture.
            textBoxQuickStopTime.Text = $"{t0:0.000}";
        }

        private void CalculateQuickStopDistance()
        {
            s0 = QuickStopCalculations.GetQuickStopDistance(v, t0);
            textBoxQuickStopDistance.Text = $"{s0:0.000}";
        }

        protected virtual void RaiseValuesChangedEvent()
        {
            // False only while SetValues runs, so state applied from outside is not echoed back to
            // its source.
            if (canFireEvent)
            {
                var eventArgs =
                    new ApplicationQuickStopStateEventArgs(radioButtonRatedSpeed.Checked, nsetOffline);

                ValuesChangedEvent?.Invoke(this, eventArgs);
            }
        }

        private void EnableDisableRadioButtons(bool enabled)
        {
            radioButtonRatedSpeed.Enabled = radioButtonSpeedSetpoint.Enabled = enabled;
        }

        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            // Null, errored or unverified results are dropped, so the previous value of nN is kept
            // and no recalculation happens. The four handlers below follow the same pattern for
            // their own parameters.
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;

            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x608FSub1_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;

            Pres = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x2DD3Sub1_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;

            nsetOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500DSub48_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;

            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        private void parameterValueComponent0x500DSub49_ParameterResultNotified(object sender,
            ParameterResultEventArgs e)
        {
            if (e?.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError ||
                !e.ParameterResult.ParameterValue.IsVerified)
                return;

            j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculate();
        }

        /// <summary>
        /// Switching the selection fires CheckedChanged on both radio buttons, so Calculate runs
        /// twice per switch. Only the setpoint handler updates the store.
        /// </summary>
        private void RadioButtonRatedSpeed_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();
        }

        private void RadioButtonSpeedSetPoint_CheckedChanged(object sender, EventArgs e)
        {
            Calculate();

            QuickStopControl.CiaAdvancedSpeedSetPointData[device.Id] = new Tuple<double, bool>(
                offlineParameterControl0x2DD3Sub1.ParameterValue, radioButtonSpeedSetpoint.Checked);
        }

        /// <summary>
        /// Checking one button unchecks the other, and their CheckedChanged handlers recalculate
        /// and update the store. Calculate is then run once more with the new offline setpoint
        /// before events are enabled again.
        /// </summary>
        public void SetValues(ApplicationQuickStopStateEventArgs e)
        {
            canFireEvent = false;

            if (e.IsRatedSpeedSelected)
                radioButtonRatedSpeed.Checked = true;
            else
                radioButtonSpeedSetpoint.Checked = true;
            nsetOffline = e.SpeedSetPointOffline;
            offlineParameterControl0x2DD3Sub1.ParameterValue = nsetOffline;
            Calculate();

            canFireEvent = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // These services are static and outlive the control, so their events are
                // unsubscribed to stop them keeping a disposed control referenced and calling into
                // it.
                ConnectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                WriteAccessProtectionManager.WriteAccessProtectionStateChanged -=
                    WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                offlineParameterControl0x2DD3Sub1.ValueChanged -= OfflineParameterControl0x2DD3Sub1_OnValueChanged;

                // Stops the parameter monitor that Initialize started.
                parameterMonitorComponent.Stop();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(QuickStopControl1));
            this.radioButtonRatedSpeed = new RadioButton();
            this.radioButtonSpeedSetpoint = new RadioButton();
            this.parameterMonitorComponent = new ParameterMonitorComponent(this.components);
            this.parameterControl0x2DD3Sub1 = new ParameterControl();
            this.ledControl0x500DSub5Bit13 = new LedControl();
            this.labelQuickStopDistanceUnit = new Label();
            this.textBoxQuickStopDistance = new TextBox();
            this.labelQuickStopTimeUnit = new Label();
            this.textBoxQuickStopTime = new TextBox();
            this.labelQuickStopDistance = new Label();
            this.labelQuickStopTime = new Label();
            this.offlineParameterControl0x2DD3Sub1 = new OfflineParameterControl();
            this.pictureBoxQuickStop = new PictureBox();
            this.parameterValueComponent0x2C01Sub4 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500DSub48 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500DSub49 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x2DD3Sub1 = new ParameterValueComponent(this.components);
            this.referenceNumberControl1 = new ReferenceNumberControl();
            this.parameterControl0x2C01Sub4 = new ParameterControl();
            this.parameterValueComponent0x608FSub1 = new ParameterValueComponent(this.components);
            ((ISupportInitialize)(this.pictureBoxQuickStop)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonRatedSpeed
            // 
            resources.ApplyResources(this.radioButtonRatedSpeed, "radioButtonRatedSpeed");
            this.radioButtonRatedSpeed.Checked = true;
            this.radioButtonRatedSpeed.Name = "radioButtonRatedSpeed";
            this.radioButtonRatedSpeed.TabStop = true;
            this.radioButtonRatedSpeed.UseVisualStyleBackColor = true;
            this.radioButtonRatedSpeed.CheckedChanged += this.RadioButtonRatedSpeed_CheckedChanged;
            // 
            // radioButtonSpeedSetpoint
            // 
            resources.ApplyResources(this.radioButtonSpeedSetpoint, "radioButtonSpeedSetpoint");
            this.radioButtonSpeedSetpoint.Name = "radioButtonSpeedSetpoint";
            this.radioButtonSpeedSetpoint.TabStop = true;
            this.radioButtonSpeedSetpoint.UseVisualStyleBackColor = true;
            this.radioButtonSpeedSetpoint.CheckedChanged += this.RadioButtonSpeedSetPoint_CheckedChanged;
            // 
            // parameterControl0x2DD3Sub1
            // 
            this.parameterControl0x2DD3Sub1.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2DD3Sub1, "parameterControl0x2DD3Sub1");
            this.parameterControl0x2DD3Sub1.Name = "parameterControl0x2DD3Sub1";
            this.parameterControl0x2DD3Sub1.ParameterId = "I2DD3:1";
            this.parameterControl0x2DD3Sub1.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // ledControl0x500DSub5Bit13
            // 
            this.ledControl0x500DSub5Bit13.BitExpression = null;
            this.ledControl0x500DSub5Bit13.BitIndex = 13;
            this.ledControl0x500DSub5Bit13.LedColor = LedColorStyle.Green;
            resources.ApplyResources(this.ledControl0x500DSub5Bit13, "ledControl0x500DSub5Bit13");
            this.ledControl0x500DSub5Bit13.Name = "ledControl0x500DSub5Bit13";
            this.ledControl0x500DSub5Bit13.ParameterId = "I500D:5";
            this.ledControl0x500DSub5Bit13.ParameterMonitor = this.parameterMonitorComponent;
            this.ledControl0x500DSub5Bit13.TabStop = false;
            // 
            // labelQuickStopDistanceUnit
            // 
            resources.ApplyResources(this.labelQuickStopDistanceUnit, "labelQuickStopDistanceUnit");
            this.labelQuickStopDistanceUnit.Name = "labelQuickStopDistanceUnit";
            // 
            // textBoxQuickStopDistance
            // 
            resources.ApplyResources(this.textBoxQuickStopDistance, "textBoxQuickStopDistance");
            this.textBoxQuickStopDistance.Name = "textBoxQuickStopDistance";
            this.textBoxQuickStopDistance.ReadOnly = true;
            // 
            // labelQuickStopTimeUnit
            // 
            resources.ApplyResources(this.labelQuickStopTimeUnit, "labelQuickStopTimeUnit");
            this.labelQuickStopTimeUnit.Name = "labelQuickStopTimeUnit";
            // 
            // textBoxQuickStopTime
            // 
            resources.ApplyResources(this.textBoxQuickStopTime, "textBoxQuickStopTime");
            this.textBoxQuickStopTime.Name = "textBoxQuickStopTime";
            this.textBoxQuickStopTime.ReadOnly = true;
            // 
            // labelQuickStopDistance
            // 
            resources.ApplyResources(this.labelQuickStopDistance, "labelQuickStopDistance");
            this.labelQuickStopDistance.Name = "labelQuickStopDistance";
            // 
            // labelQuickStopTime
            // 
            resources.ApplyResources(this.labelQuickStopTime, "labelQuickStopTime");
            this.labelQuickStopTime.Name = "labelQuickStopTime";
            // 
            // offlineParameterControl0x2DD3Sub1
            // 
            resources.ApplyResources(this.offlineParameterControl0x2DD3Sub1, "offlineParameterControl0x2DD3Sub1");
            this.offlineParameterControl0x2DD3Sub1.Name = "offlineParameterControl0x2DD3Sub1";
            this.offlineParameterControl0x2DD3Sub1.ParameterName = "$DISPLAYNAME$";
            this.offlineParameterControl0x2DD3Sub1.ParameterUnit = "$UNIT$";
            this.offlineParameterControl0x2DD3Sub1.ParameterValue = 0D;
            // 
            // pictureBoxQuickStop
            // 
            this.pictureBoxQuickStop.Image = Resource.quick_stop_ramp1_300x225;
            resources.ApplyResources(this.pictureBoxQuickStop, "pictureBoxQuickStop");
            this.pictureBoxQuickStop.Name = "pictureBoxQuickStop";
            this.pictureBoxQuickStop.TabStop = false;
            // 
            // parameterValueComponent0x2C01Sub4
            // 
            this.parameterValueComponent0x2C01Sub4.ParameterId = "I2C01:4";
            this.parameterValueComponent0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C01Sub4.ParameterResultNotified += this.parameterValueComponent0x2C01Sub4_ParameterResultNotified;
            // 
            // parameterValueComponent0x500DSub48
            // 
            this.parameterValueComponent0x500DSub48.ParameterId = "I500D:48";
            this.parameterValueComponent0x500DSub48.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500DSub48.ParameterResultNotified += this.parameterValueComponent0x500DSub48_ParameterResultNotified;
            // 
            // parameterValueComponent0x500DSub49
            // 
            this.parameterValueComponent0x500DSub49.ParameterId = "I500D:49";
            this.parameterValueComponent0x500DSub49.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500DSub49.ParameterResultNotified += this.parameterValueComponent0x500DSub49_ParameterResultNotified;
            // 
            // parameterValueComponent0x2DD3Sub1
            // 
            this.parameterValueComponent0x2DD3Sub1.ParameterId = "I2DD3:1";
            this.parameterValueComponent0x2DD3Sub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2DD3Sub1.ParameterResultNotified += this.parameterValueComponent0x2DD3Sub1_ParameterResultNotified;
            // 
            // referenceNumberControl1
            // 
            resources.ApplyResources(this.referenceNumberControl1, "referenceNumberControl1");
            this.referenceNumberControl1.Name = "referenceNumberControl1";
            this.referenceNumberControl1.ReferenceNumber = 1;
            // 
            // parameterControl0x2C01Sub4
            // 
            this.parameterControl0x2C01Sub4.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x2C01Sub4, "parameterControl0x2C01Sub4");
            this.parameterControl0x2C01Sub4.Name = "parameterControl0x2C01Sub4";
            this.parameterControl0x2C01Sub4.ParameterId = "I2C01:4";
            this.parameterControl0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // parameterValueComponent0x608FSub1
            // 
            this.parameterValueComponent0x608FSub1.ParameterId = "I608F:1";
            this.parameterValueComponent0x608FSub1.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x608FSub1.ParameterResultNotified += this.parameterValueComponent0x608FSub1_ParameterResultNotified;
            // 
            // QuickStopControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.parameterControl0x2C01Sub4);
            this.Controls.Add(this.referenceNumberControl1);
            this.Controls.Add(this.pictureBoxQuickStop);
            this.Controls.Add(this.offlineParameterControl0x2DD3Sub1);
            this.Controls.Add(this.labelQuickStopTime);
            this.Controls.Add(this.labelQuickStopDistance);
            this.Controls.Add(this.labelQuickStopTimeUnit);
            this.Controls.Add(this.textBoxQuickStopTime);
            this.Controls.Add(this.labelQuickStopDistanceUnit);
            this.Controls.Add(this.textBoxQuickStopDistance);
            this.Controls.Add(this.ledControl0x500DSub5Bit13);
            this.Controls.Add(this.parameterControl0x2DD3Sub1);
            this.Controls.Add(this.radioButtonSpeedSetpoint);
            this.Controls.Add(this.radioButtonRatedSpeed);
            this.Name = "QuickStopControl1";
            ((ISupportInitialize)(this.pictureBoxQuickStop)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Backing fields for the lazily fetched services, shared by every instance.
        /// </summary>
        private static IConnectionManager connectionManager;
        private static IIndexParameterManager indexParameterManager;
        private static IApplicationController applicationController;
        private static IWriteAccessProtectionManager writeAccessProtectionManager;
        
        private IDevice device;
        /// <summary>
        /// nN, Pres, nsetOnline, a and j are filled from verified parameter notifications, and
        /// nsetOffline from the offline control or SetValues. vN, vset, v, t0 and s0 are derived by
        /// Calculate. All of them start at 0 until data arrives.
        /// </summary>
        private double nN = 0;
        private double Pres = 0;
        private double vN = 0;
        private double nsetOnline = 0;
        private double nsetOffline = 0;
        private double vset = 0;
        private double v = 0;
        private double a = 0;
        private double j = 0;
        private double t0 = 0;
        private double s0 = 0;
        /// <summary>
        /// Written in Initialize and on every connection change, and read by RefreshGui,
        /// SetBackColor and the set-velocity step.
        /// </summary>
        private ConnectionState connectionState;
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
        private Label labelQuickStopTimeUnit;
        private TextBox textBoxQuickStopTime;
        private Label labelQuickStopDistance;
        private Label labelQuickStopTime;
        private OfflineParameterControl offlineParameterControl0x2DD3Sub1;
        private PictureBox pictureBoxQuickStop;
        private ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private ParameterValueComponent parameterValueComponent0x500DSub48;
        private ParameterValueComponent parameterValueComponent0x500DSub49;
        private ParameterValueComponent parameterValueComponent0x2DD3Sub1;
        private ReferenceNumberControl referenceNumberControl1;
        private ParameterControl parameterControl0x2C01Sub4;
        private ParameterValueComponent parameterValueComponent0x608FSub1;

        #endregion

        /// <summary>
        /// Defaults to true, so events fire normally outside SetValues.
        /// </summary>
        private bool canFireEvent = true;
    }
}
