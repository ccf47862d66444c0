/*
 * Shows the quickstop time and distance for one device, computed from drive parameters that
 * ParameterValueComponents report through a shared ParameterMonitorComponent, plus a set velocity
 * that comes either from the monitored online parameter or from an offline editor. Initialize must
 * be called once after construction: it starts the monitor, subscribes to connection and
 * write-protection events, reads 0x500C sub 15, and restores the per-device set velocity and radio
 * choice from the static BasicControlVM.quickStopSetVelocityData dictionary. Every verified
 * parameter notification, radio change, offline edit or connection change runs Calculation, which
 * refreshes the read-only text boxes and raises ChangedEvent. SetValues pushes values in from
 * outside with that event suppressed.
 */
#region Using directives

using System;
using System.Resources;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.ParameterDialogs.Devicei900.Motion.Basic;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Model.ProjectManager;
using Lanrovel.Model.Device;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;

#endregion

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.BasicVM
{
    /// <summary>
    /// The device specific control for the i900 Quickstop parameter dialog.
    /// </summary>
    public class QuickstopVmControl1 : UserControl
    {
        #region field declaration

        /// <summary>
        /// Fetched in Initialize; when the service is missing the offline editor is never bound to
        /// a parameter and keeps its designer default of 0.
        /// </summary>
        private IIndexParameterManager indexParameterManager;
        private IConnectionManager connectionManager;
        private IWriteAccessProtectionManager writeAccessProtectionManager;
        /// <summary>
        /// Cached last connection state of Device; it decides which set-velocity control is visible
        /// and the text box colours, and it is passed to Calculations on every recomputation.
        /// </summary>
        private ConnectionState connectionState;

        /// <summary>
        /// Each of these holds the last verified value from its ParameterValueComponent handler and
        /// stays 0 until the first such notification arrives.
        /// </summary>
        private double nN;  // motor.rated speed
        private double z1;  // pairs of poles
        private double z2;  // numerator term for speed reference
        private double z3;  // number of thousandths of a rev. / rev. of encoder
        private double z4;  // denominator term for speed reference

        private double cv;  // velocity loop ratio
        /// <summary>
        /// Ramp value passed as the first argument to both Calculations.StopTime and
        /// Calculations.StopDistance.
        /// </summary>
        private double a;   // set quickstop ramp
        private double j;   // acceleratiion dead time 
        /// <summary>
        /// Filled from parameter 0x5045 sub 11; it is both shown in textBoxRatedVelocity and passed
        /// to Calculations.
        /// </summary>
        private double vN;  // rated velocity
        /// <summary>
        /// t0 and s0 keep the last computed results so they can be formatted into the text boxes.
        /// </summary>
        private double t0;   // declaration for Calculation Stop Time; in CalculationStopTime()
        private double s0;   // declaration for Calculation Stop Distance; in CalculationStopDistance();
        /// <summary>
        /// The online and offline set velocities are kept separately and both are handed to
        /// Calculations together with connectionState, so a connection change does not overwrite
        /// either one.
        /// </summary>
        private double setVelocityOnline;
        private double setVelocityOffline;
        #endregion

        /// <summary>
        /// Gets or sets the IDevice.
        /// </summary>
        /// <value>The device.</value>
        private IDevice Device { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="QuickstopVmControl1"/> class.
        /// </summary>
        public QuickstopVmControl1(): base()
        {
    
            // The designer code starts radioButtonRatedVelocity checked, so rated velocity is the
            // mode until Initialize restores or forces otherwise.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        public void Initialize(IDevice device)
        {
            // Device must be set first: the event handlers compare against it and use Device.Id as
            // the cache key.
            Device = device;
            // Starting the monitor lets the ParameterValueComponents wired to it in
            // InitializeComponent begin raising ParameterResultNotified, which each leads to
            // Calculation.
            parameterMonitorComponent.Initialize(device);
            parameterMonitorComponent.Start();
           
            // Without this service connectionState keeps its default value and the control never
            // reacts to connection changes.
            connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager != null)
            {
                connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
                connectionState = connectionManager.GetConnectionState(device);
                // Sets control visibility and text box colours for the current state before any
                // value is restored below.
                RefreshGui();
           
            }
            offlineParameterControl0x500CSub15.ParameterName = Resource.SetVelocity;
            // From here on every offline edit stores the value in the per-device cache and
            // recalculates.
            offlineParameterControl0x500CSub15.ValueChanged += OfflineParameterControl0X500ASub15OnValueChanged;

            parameterControl0x500CSub15.LabelText = Resource.SetVelocity;

            indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

            if (indexParameterManager != null)
            {

                IIndexParameter parameter = indexParameterManager.GetIndexParameter(device, 0x500C, 15);
               
                // Range limits are applied before the editor is bound to the parameter.
                offlineParameterControl0x500CSub15.MaxValue = 214748.3647;
                offlineParameterControl0x500CSub15.MinValue = -214748.3648;
                offlineParameterControl0x500CSub15.Initialize(device, parameter);
                offlineParameterControl0x500CSub15.ParameterUnit = parameter.Unit;

                // Synchronous read of the current value; on a null or failed result the editor
                // keeps its previous value.
                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                if (parameterResult != null && !parameterResult.HasError)
                {
                    offlineParameterControl0x500CSub15.ParameterValue = Convert.ToDouble(parameterResult.ParameterValue.Value);

                }
            }
            // The dictionary is reached through the type name, so it outlives this control; a
            // stored entry for this device overrides the value just read, keeping the user's
            // offline choice when the dialog is rebuilt.
            string deviceName = device.Id;
            if (BasicControlVM.quickStopSetVelocityData.ContainsKey(deviceName))
            {
                var storedVelocityData = BasicControlVM.quickStopSetVelocityData[deviceName];
                offlineParameterControl0x500CSub15.ParameterValue = storedVelocityData.Item1;
                // Setting Checked may raise CheckedChanged on both radio buttons, which
                // recalculates and rewrites the cache entry.
                radioButtonSetVelocity.Checked= storedVelocityData.Item2;
                // The handler ignores its arguments, so calling it with nulls just re-stores the
                // tuple and recalculates with the restored value.
                OfflineParameterControl0X500ASub15OnValueChanged(null, null);

            }
            else
            {
                // First visit for this device: seed the cache with the value read above (or 0) and
                // the current radio state.
                BasicControlVM.quickStopSetVelocityData.Add(deviceName, new Tuple<double, bool>(offlineParameterControl0x500CSub15.ParameterValue, radioButtonSetVelocity.Checked));
            }
            writeAccessProtectionManager = SystemManager.GetService<IWriteAccessProtectionManager>();
            if (writeAccessProtectionManager != null)
            {
                writeAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                // Applies the current protection state immediately instead of waiting for the
                // first change event.
                UpdateWriteAccessProtectionState();
            }
            // When the device has no 0x5045 sub 11 there is no rated velocity source, so set
            // velocity is forced and the rated-velocity controls are hidden.
            if (!Defines.ExistsParameter(Device, new IndexId(0x5045, 11)))
            {
                radioButtonSetVelocity.Checked = true;
                radioButtonRatedVelocity.Visible = false;
                labelRatedVelocity.Visible = false;
                textBoxRatedVelocity.Visible = false;
                labelQuickstopDistanceUnit.Visible = false;
            }
 

        }
    /// <summary>
    /// The event is raised for every device, so notifications for other devices are dropped by
    /// reference comparison.
    /// </summary>
    private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            if (deviceEventArgs.Device != Device)
            {
                return;
            }

            UpdateWriteAccessProtectionState();
        }

        private void UpdateWriteAccessProtectionState()
        {
            // Planning mode counts as protected too; when no application controller is registered
            // the null-conditional chain yields false.
            bool planningMode = SystemManager.GetService<Lanrovel.Engineering.ApplicationController.Contracts.Services.IApplicationController>()?.IsSwitchSet(Engineering.ApplicationController.Contracts.Services.ApplicationSwitches.PlanningMode) ?? false;

            // Any protection state other than Disabled locks the mode choice.
            bool isWriteAccessProtectionEnabled = writeAccessProtectionManager.GetWriteAccessProtectionState(Device) != WriteProtectionState.Disabled || planningMode;

            if (isWriteAccessProtectionEnabled)
            {
                this.EnableDisableRadioButtons(false);
            }
            else
            {
                this.EnableDisableRadioButtons(true);
            }
        }

        /// <summary>
        /// Only the two radio buttons are toggled; the set-velocity editors are left as they are.
        /// </summary>
        private void EnableDisableRadioButtons(bool enabled)
        {
           this.radioButtonRatedVelocity.Enabled=this.radioButtonSetVelocity.Enabled = enabled;
        }


        /// <summary>
        /// Not filtered by device: it re-queries the state of its own Device anyway, then refreshes
        /// the layout before recomputing with the new state.
        /// </summary>
        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            connectionState = connectionManager.GetConnectionState(Device);
            RefreshGui();
            Calculation();
        }

        /// <summary>
        /// Online the monitored read-only parameterControl is shown; in every other state the
        /// editable offline control takes its place at the same spot.
        /// </summary>
        private void RefreshGui()
        {
            if (connectionState == ConnectionState.OpenOnline)
            {
                offlineParameterControl0x500CSub15.Visible = false;
                parameterControl0x500CSub15.Visible = true;
               
            }
            else
            {
                offlineParameterControl0x500CSub15.Visible = true;
                parameterControl0x500CSub15.Visible = false;             
            }
            SetBackColor(textBoxQuickstopDistance);
            SetBackColor(textBoxQuickstopTime);
            SetBackColor(textBoxRatedVelocity);
        }


        /// <summary>
        /// Three cases: ConnectOnline gives the read-error colour, OpenOffline the offline
        /// read-only colour, and every other state, including OpenOnline, the device read-only
        /// colour.
        /// </summary>
        private void SetBackColor(TextBox textbox)
        {
            if (connectionState == ConnectionState.ConnectOnline)
            {
                textbox.BackColor = Colors.ReadError;
            }
            else if (connectionState == ConnectionState.OpenOffline)
            {
                textbox.BackColor = Colors.OfflineReadOnlyValue;
            }
            else
            {
                textbox.BackColor = Colors.DeviceReadOnlyValue;
            }
        }
        /// <summary>
        /// Despite its name this handles the 0x500C sub 15 offline editor: it copies the value into
        /// setVelocityOffline, updates the device's cache tuple, then recalculates.
        /// </summary>
        private void OfflineParameterControl0X500ASub15OnValueChanged(object sender, EventArgs eventArgs)
        {

            setVelocityOffline = offlineParameterControl0x500CSub15.ParameterValue;
            BasicControlVM.quickStopSetVelocityData[Device.Id] = new Tuple<double, bool>(offlineParameterControl0x500CSub15.ParameterValue, radioButtonSetVelocity.Checked);
            Calculation();
        }

        /// <summary>
        /// Null, failed or unverified results are ignored, so the field keeps its last good value
        /// and no recalculation happens.
        /// </summary>
        private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub48_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        private void parameterValueComponent0x500ASub49_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        /// <summary>
        /// Supplies the online set velocity, which Calculations receives alongside the offline one.
        /// </summary>
        private void parameterValueComponent0x500ASub15_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;

            setVelocityOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        /// <summary>
        /// The three steps run in this order, each reading the current fields; event arguments are
        /// built only when someone is subscribed.
        /// </summary>
        private void Calculation()
        {
            CalculationRatedVelocity();
            CalculationStopTime();
            CalculationStopDistance();

            if (ChangedEvent != null)
            {
                var stopEventArgs = new StopEventArgs();
                // If neither button is checked, VelocityMode keeps its default value.
                if (radioButtonRatedVelocity.Checked)
                    stopEventArgs.VelocityMode = StopEventArgs.VelocityModes.Rated;
                if (radioButtonSetVelocity.Checked)
                    stopEventArgs.VelocityMode = StopEventArgs.VelocityModes.Set;

                // Only the offline set velocity travels in the event; the online value comes from
                // the device itself.
                stopEventArgs.SetVelocityOffline = setVelocityOffline;
                OnChangedEvent(this, stopEventArgs);
            }
        }

        private void CalculationRatedVelocity()
        {
            // Formatted with two decimals in the current culture, e.g. 3000 becomes "3000.00".
            textBoxRatedVelocity.Text = string.Format("{0:0.00}", vN);
        }

        private void CalculationStopTime()
        {
            // Both radio states are passed, so Calculations decides which velocity applies for the
            // given connection state.
            t0 = Calculations.StopTime(a, radioButtonRatedVelocity.Checked, radioButtonSetVelocity.Checked, setVelocityOnline, vN, setVelocityOffline, connectionState);
            // Three decimals, e.g. 0.1234 s is shown as "0.123".
            textBoxQuickstopTime.Text = string.Format("{0:0.000}", t0);
        }

        private void CalculationStopDistance()
        {
            s0 = Calculations.StopDistance(a, radioButtonRatedVelocity.Checked, radioButtonSetVelocity.Checked, setVelocityOnline, vN, setVelocityOffline, connectionState);
            textBoxQuickstopDistance.Text = string.Format("{0:0.000}", s0);
        }


        /// <summary>
        /// Switching modes raises CheckedChanged on both sibling buttons (one unchecks, one
        /// checks), so Calculation can run twice per click.
        /// </summary>
        private void radioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
        {
            Calculation();
        }

        private void radioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
        {            
            Calculation();
            // The new radio state is cached after recalculating, paired with the current offline
            // value.
            BasicControlVM.quickStopSetVelocityData[Device.Id] = new Tuple<double, bool>(offlineParameterControl0x500CSub15.ParameterValue, radioButtonSetVelocity.Checked);
        }

        private void parameterValueComponent0X5045Sub11_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null) return;
            if (e.ParameterResult == null) return;
            if (e.ParameterResult.ParameterValue == null) return;
            if (e.ParameterResult.ParameterValue.Value == null) return;
            if (e.ParameterResult.HasError) return;
            if (!e.ParameterResult.ParameterValue.IsVerified) return;


            // Besides feeding Calculations, this value is what textBoxRatedVelocity shows.
            vN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
            Calculation();
        }

        /// <summary>
        /// False only while SetValues is applying external values.
        /// </summary>
        private bool fireEvent = true;
        public event EventHandler<StopEventArgs> ChangedEvent;

        protected virtual void OnChangedEvent(object sender, StopEventArgs e)
        {
            // Suppression keeps values pushed in through SetValues from being reported back
            // through ChangedEvent.
            if (!fireEvent) return;

            ChangedEvent?.Invoke(sender, e);
        }



        /// <summary>
        /// The radio assignments raise CheckedChanged, so Calculation and the cache write run with
        /// the event suppressed; the offline value is stored in both the editor and the field
        /// before the final Calculation.
        /// </summary>
        public void SetValues(StopEventArgs args)
        {
            fireEvent = false;
            radioButtonRatedVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Rated;
            radioButtonSetVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Set;
            offlineParameterControl0x500CSub15.ParameterValue = setVelocityOffline = args.SetVelocityOffline;
            Calculation();

            fireEvent = true;
        }
     
        /// <summary>
        /// Releases resources that are used by this instance.
        /// </summary>
        /// <param name="disposing">true if called from Dispose(); false if called by the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            // Removes this control's handlers from the long-lived services so a disposed control
            // no longer receives their events.
            if (disposing && components != null)
            {
                components.Dispose();

                if (writeAccessProtectionManager != null)
                {
                    writeAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
                }

                if (connectionManager != null)
                {
                    connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private RadioButton radioButtonRatedVelocity;
        private RadioButton radioButtonSetVelocity;
        private ParameterMonitorComponent parameterMonitorComponent;
        private ParameterControl parameterControl0x500CSub15;
        private TextBox textBoxRatedVelocity;
        private Label labelRatedVelocityUnit;
        private PictureBox pictureBox1;
        private LedControl ledControl0x500CSub5Bit13;
        private Label labelQuickstopDistanceUnit;
        private TextBox textBoxQuickstopDistance;
        private Label labelQuickstopTimeUnit;
        private TextBox textBoxQuickstopTime;
        private Label labelQuickstopDistanceDisplayName;
        private Label labelQuickstopTimeDisplayName;
        private Label labelRatedVelocity;
        private Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl offlineParameterControl0x500CSub15;
        private PictureBox pictureBoxRamp;
        private ParameterValueComponent parameterValueComponent0x2C01Sub4;
        private ParameterValueComponent parameterValueComponent0x500ASub34;
        private ParameterValueComponent parameterValueComponent0x500ASub33;
        private ParameterValueComponent parameterValueComponent0x500ASub26;
        private ParameterValueComponent parameterValueComponent0x500ASub25;
        private ParameterValueComponent parameterValueComponent0x500ASub32;
        private ParameterValueComponent parameterValueComponent0x500ASub48;
        private ParameterValueComponent parameterValueComponent0x500ASub49;
        private ParameterValueComponent parameterValueComponent0x500ASub15;
        private ParameterValueComponent parameterValueComponent0X5045Sub11;
        /// <summary>
        /// Each ParameterValueComponent is bound to the shared monitor by an "Iindex:sub"
        /// ParameterId and to its handler; layout and texts come from the resource file.
        /// </summary>
        void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuickstopVmControl1));
            this.radioButtonRatedVelocity = new RadioButton();
            this.radioButtonSetVelocity = new RadioButton();
            this.parameterMonitorComponent = new ParameterMonitorComponent(this.components);
            this.parameterControl0x500CSub15 = new ParameterControl();
            this.textBoxRatedVelocity = new TextBox();
            this.labelRatedVelocityUnit = new Label();
            this.pictureBox1 = new PictureBox();
            this.ledControl0x500CSub5Bit13 = new LedControl();
            this.labelQuickstopDistanceUnit = new Label();
            this.textBoxQuickstopDistance = new TextBox();
            this.labelQuickstopTimeUnit = new Label();
            this.textBoxQuickstopTime = new TextBox();
            this.labelQuickstopDistanceDisplayName = new Label();
            this.labelQuickstopTimeDisplayName = new Label();
            this.labelRatedVelocity = new Label();
            this.offlineParameterControl0x500CSub15 = new Lanrovel.ParameterDialogs.Devicei900.Motion.Basic.OfflineParameterControl();
            this.pictureBoxRamp = new PictureBox();
            this.parameterValueComponent0x2C01Sub4 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub34 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub33 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub26 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub25 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub32 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub48 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub49 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0x500ASub15 = new ParameterValueComponent(this.components);
            this.parameterValueComponent0X5045Sub11 = new ParameterValueComponent(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRamp)).BeginInit();
            this.SuspendLayout();
            // 
            // radioButtonRatedVelocity
            // 
            resources.ApplyResources(this.radioButtonRatedVelocity, "radioButtonRatedVelocity");
            this.radioButtonRatedVelocity.Checked = true;
            this.radioButtonRatedVelocity.Name = "radioButtonRatedVelocity";
            this.radioButtonRatedVelocity.TabStop = true;
            this.radioButtonRatedVelocity.UseVisualStyleBackColor = true;
            this.radioButtonRatedVelocity.CheckedChanged += new EventHandler(this.radioButtonRatedVelocity_CheckedChanged);
            // 
            // radioButtonSetVelocity
            // 
            resources.ApplyResources(this.radioButtonSetVelocity, "radioButtonSetVelocity");
            this.radioButtonSetVelocity.Name = "radioButtonSetVelocity";
            this.radioButtonSetVelocity.UseVisualStyleBackColor = true;
            this.radioButtonSetVelocity.CheckedChanged += new EventHandler(this.radioButtonSetVelocity_CheckedChanged);
            // 
            // parameterControl0x500CSub15
            // 
            this.parameterControl0x500CSub15.AllowEdit = false;
            resources.ApplyResources(this.parameterControl0x500CSub15, "parameterControl0x500CSub15");
            this.parameterControl0x500CSub15.Name = "parameterControl0x500CSub15";
            this.parameterControl0x500CSub15.ParameterId = "I500C:15";
            this.parameterControl0x500CSub15.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // textBoxRatedVelocity
            // 
            resources.ApplyResources(this.textBoxRatedVelocity, "textBoxRatedVelocity");
            this.textBoxRatedVelocity.Name = "textBoxRatedVelocity";
            this.textBoxRatedVelocity.ReadOnly = true;
            // 
            // labelRatedVelocityUnit
            // 
            resources.ApplyResources(this.labelRatedVelocityUnit, "labelRatedVelocityUnit");
            this.labelRatedVelocityUnit.Name = "labelRatedVelocityUnit";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Resource.reference_1_16x16;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // ledControl0x500CSub5Bit13
            // 
            this.ledControl0x500CSub5Bit13.BitExpression = null;
            this.ledControl0x500CSub5Bit13.BitIndex = 13;
            resources.ApplyResources(this.ledControl0x500CSub5Bit13, "ledControl0x500CSub5Bit13");
            this.ledControl0x500CSub5Bit13.Name = "ledControl0x500CSub5Bit13";
            this.ledControl0x500CSub5Bit13.ParameterId = "I500C:5";
            this.ledControl0x500CSub5Bit13.ParameterMonitor = this.parameterMonitorComponent;
            // 
            // labelQuickstopDistanceUnit
            // 
            resources.ApplyResources(this.labelQuickstopDistanceUnit, "labelQuickstopDistanceUnit");
            this.labelQuickstopDistanceUnit.Name = "labelQuickstopDistanceUnit";
            // 
            // textBoxQuickstopDistance
            // 
            resources.ApplyResources(this.textBoxQuickstopDistance, "textBoxQuickstopDistance");
            this.textBoxQuickstopDistance.Name = "textBoxQuickstopDistance";
            this.textBoxQuickstopDistance.ReadOnly = true;
            // 
            // labelQuickstopTimeUnit
            // 
            resources.ApplyResources(this.labelQuickstopTimeUnit, "labelQuickstopTimeUnit");
            this.labelQuickstopTimeUnit.Name = "labelQuickstopTimeUnit";
            // 
            // textBoxQuickstopTime
            // 
            resources.ApplyResources(this.textBoxQuickstopTime, "textBoxQuickstopTime");
            this.textBoxQuickstopTime.Name = "textBoxQuickstopTime";
            this.textBoxQuickstopTime.ReadOnly = true;
            // 
            // labelQuickstopDistanceDisplayName
            // 
            resources.ApplyResources(this.labelQuickstopDistanceDisplayName, "labelQuickstopDistanceDisplayName");
            this.labelQuickstopDistanceDisplayName.Name = "labelQuickstopDistanceDisplayName";
            // 
            // labelQuickstopTimeDisplayName
            // 
            resources.ApplyResources(this.labelQuickstopTimeDisplayName, "labelQuickstopTimeDisplayName");
            this.labelQuickstopTimeDisplayName.Name = "labelQuickstopTimeDisplayName";
            // 
            // labelRatedVelocity
            // 
            resources.ApplyResources(this.labelRatedVelocity, "labelRatedVelocity");
            this.labelRatedVelocity.Name = "labelRatedVelocity";
            // 
            // offlineParameterControl0x500CSub15
            // 
            resources.ApplyResources(this.offlineParameterControl0x500CSub15, "offlineParameterControl0x500CSub15");
            this.offlineParameterControl0x500CSub15.Name = "offlineParameterControl0x500CSub15";
            this.offlineParameterControl0x500CSub15.ParameterName = "$DISPLAYNAME$";
            this.offlineParameterControl0x500CSub15.ParameterUnit = "$UNIT$";
            this.offlineParameterControl0x500CSub15.ParameterValue = 0D;
            // 
            // pictureBoxRamp
            // 
            this.pictureBoxRamp.Image = Resource.quick_stop_ramp1_300x225;
            resources.ApplyResources(this.pictureBoxRamp, "pictureBoxRamp");
            this.pictureBoxRamp.Name = "pictureBoxRamp";
            this.pictureBoxRamp.TabStop = false;
            // 
            // parameterValueComponent0x2C01Sub4
            // 
            this.parameterValueComponent0x2C01Sub4.ParameterId = "I2C01:4";
            this.parameterValueComponent0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x2C01Sub4.ParameterResultNotified += this.parameterValueComponent0x2C01Sub4_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub34
            // 
            this.parameterValueComponent0x500ASub34.ParameterId = "I500A:34";
            this.parameterValueComponent0x500ASub34.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub34.ParameterResultNotified += this.parameterValueComponent0x500ASub34_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub33
            // 
            this.parameterValueComponent0x500ASub33.ParameterId = "I500A:33";
            this.parameterValueComponent0x500ASub33.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub33.ParameterResultNotified += this.parameterValueComponent0x500ASub33_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub26
            // 
            this.parameterValueComponent0x500ASub26.ParameterId = "I500A:26";
            this.parameterValueComponent0x500ASub26.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub26.ParameterResultNotified += this.parameterValueComponent0x500ASub26_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub25
            // 
            this.parameterValueComponent0x500ASub25.ParameterId = "I500A:25";
            this.parameterValueComponent0x500ASub25.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub25.ParameterResultNotified += this.parameterValueComponent0x500ASub25_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub32
            // 
            this.parameterValueComponent0x500ASub32.ParameterId = "I500A:32";
            this.parameterValueComponent0x500ASub32.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub32.ParameterResultNotified += this.parameterValueComponent0x500ASub32_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub48
            // 
            this.parameterValueComponent0x500ASub48.ParameterId = "I500C:48";
            this.parameterValueComponent0x500ASub48.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub48.ParameterResultNotified += this.parameterValueComponent0x500ASub48_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub49
            // 
            this.parameterValueComponent0x500ASub49.ParameterId = "I500C:49";
            this.parameterValueComponent0x500ASub49.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub49.ParameterResultNotified += this.parameterValueComponent0x500ASub49_ParameterResultNotified;
            // 
            // parameterValueComponent0x500ASub15
            // 
            this.parameterValueComponent0x500ASub15.ParameterId = "I500C:15";
            this.parameterValueComponent0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0x500ASub15.ParameterResultNotified += this.parameterValueComponent0x500ASub15_ParameterResultNotified;
            // 
            // parameterValueComponent0X5045Sub11
            // 
            this.parameterValueComponent0X5045Sub11.ParameterId = "I5045:11";
            this.parameterValueComponent0X5045Sub11.ParameterMonitor = this.parameterMonitorComponent;
            this.parameterValueComponent0X5045Sub11.ParameterResultNotified += this.parameterValueComponent0X5045Sub11_ParameterResultNotified;
            // 
            // QuickstopVmControl1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxRamp);
            this.Controls.Add(this.offlineParameterControl0x500CSub15);
            this.Controls.Add(this.labelRatedVelocity);
            this.Controls.Add(this.labelQuickstopTimeDisplayName);
            this.Controls.Add(this.labelQuickstopDistanceDisplayName);
            this.Controls.Add(this.labelQuickstopTimeUnit);
            this.Controls.Add(this.textBoxQuickstopTime);
            this.Controls.Add(this.labelQuickstopDistanceUnit);
            this.Controls.Add(this.textBoxQuickstopDistance);
            this.Controls.Add(this.ledControl0x500CSub5Bit13);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.labelRatedVelocityUnit);
            this.Controls.Add(this.textBoxRatedVelocity);
            this.Controls.Add(this.parameterControl0x500CSub15);
            this.Controls.Add(this.radioButtonSetVelocity);
            this.Controls.Add(this.radioButtonRatedVelocity);
            this.Name = "QuickstopVmControl1";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRamp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
