/*
 * Shows a device's rated velocity and its computed quickstop time and distance in read-only text
 * boxes, and recalculates them whenever an input changes. Monitored parameter values arrive
 * through the ParameterResultNotified handlers, which store each verified value in a field and
 * call Calculation. Connection-state changes, radio-button changes and edits of the offline set
 * velocity also call Calculation. Initialize must run after construction: it binds the monitor,
 * subscribes to connection and write-protection events, and restores per-device set-velocity state
 * from the shared BasicControl.setVelocityData dictionary. Dispose removes those subscriptions and
 * stops the monitor.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
{
	 public  class HaltControl1 : UserControl
	{
		 /// <summary>
		 /// Shared by every instance. IndexParameterManager fills it lazily, and each Initialize
		 /// call replaces it with a fresh service lookup.
		 /// </summary>
		 private static IIndexParameterManager indexParameterManager;

		 private IConnectionManager connectionManager;
		 
		 private IWriteAccessProtectionManager writeAccessProtectionManager;

		 /// <summary>
		 /// Last state read for Device. It decides which set-velocity control is visible and the
		 /// text box colours, and it is passed to the stop time and distance calculations.
		 /// </summary>
		 private ConnectionState connectionState;
		 
		 /// <summary>
		 /// Read only for its Unit, which RefreshGui shows next to the rated velocity, so it must
		 /// be assigned before RefreshGui runs.
		 /// </summary>
		 private Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter0x500aSub11;

		 /// <summary>
		 /// Inputs to Calculations.RatedVelocity, each filled by one parameter handler. They stay 0
		 /// until a verified value arrives, so early results are computed from zeros.
		 /// </summary>
		 private double nN;
		 
		 private double z1;
		 
		 private double z2;
		 
		 private double z3;
		 
		 private double z4;
		 
		 private double cv;
		 
		 /// <summary>
		 /// Passed to the stop time and distance calculations, and filled from the I500A:186
		 /// component through the handler named Sub48.
		 /// </summary>
		 private double a;
		 
		 private double j;

		 /// <summary>
		 /// Result of the rated velocity calculation, refreshed first in Calculation because the
		 /// stop time and distance take it as input.
		 /// </summary>
		 private double vN;
		 
		 private double t0;
		 
		 private double s0;

		 /// <summary>
		 /// Set velocity from the online monitor (I500A:15) and from the offline editor; both are
		 /// handed to the stop calculations together with connectionState.
		 /// </summary>
		 private double setVelocityOnline;
		 
		 private double setVelocityOffline;

		 private System.ComponentModel.IContainer components;

		 private RadioButton radioButtonRatedVelocity;

		 private RadioButton radioButtonSetVelocity;

		 private ParameterMonitorComponent parameterMonitorComponent;

		 private ParameterControl parameterControl0x500ASub15;

		 private TextBox textBoxRatedVelocity;

		 private Label labelRatedVelocityUnit;

		 private PictureBox pictureBox1;

		 private Label labelQuickstopDistanceUnit;

		 private TextBox textBoxQuickstopDistance;

		 private Label labelQuickstopTimeUnit;

		 private TextBox textBoxQuickstopTime;

		 private Label labelQuickstopDistanceDisplayName;

		 private Label labelQuickstopTimeDisplayName;

		 private Label labelRatedVelocity;

		 private OfflineParameterControl offlineParameterControl0x500ASub15;

		 private PictureBox pictureBoxRamp;

		 private ParameterValueComponent parameterValueComponent0x2C01Sub4;

		 private ParameterValueComponent parameterValueComponent0x500ASub34;

		 private ParameterValueComponent parameterValueComponent0x500ASub33;

		 private ParameterValueComponent parameterValueComponent0x500ASub26;

		 private ParameterValueComponent parameterValueComponent0x500ASub25;

		 private ParameterValueComponent parameterValueComponent0x500ASub32;

		 private ParameterValueComponent parameterValueComponent0x500ASub186;

		 private ParameterValueComponent parameterValueComponent0x500ASub187;

		 private ParameterValueComponent parameterValueComponent0x500ASub15;

		 /// <summary>
		 /// Raised by Calculation with the selected velocity mode and the offline set velocity, and
		 /// suppressed while SetValues runs.
		 /// </summary>
		 public event EventHandler<StopEventArgs> ChangedEvent;
		
		 private IDevice Device { get; set; }
		
		 [Dependency]
		 private static IIndexParameterManager IndexParameterManager
		 {
			 get
			 {
				 // Returns the cached service, or looks it up and stores it on first use; a null
				 // lookup is retried on the next access.
				 return indexParameterManager ?? (indexParameterManager = global::Lanrovel.Engineering.SystemManager.GetService<IIndexParameterManager>());
			 }
		 }

		 /// <summary>
		 /// Cleared only inside SetValues, so values pushed in from outside do not echo back as
		 /// ChangedEvent.
		 /// </summary>
		 private bool fireEvent = true;

		 public HaltControl1()
		 {
			 InitializeComponent();
		 }

		 public void Initialize(IDevice device)
		 {
			 Device = device;

			 parameterMonitorComponent.Initialize(device);
			 // The ParameterValueComponents and the online ParameterControl are attached to this
			 // monitor in InitializeComponent, so their updates depend on it being initialized and
			 // started here.
			 parameterMonitorComponent.Start();

			 parameter0x500aSub11 = IndexParameterManager.GetParameter(device, new IndexId(0x500a, 11));

			 this.connectionManager = global::Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>();
			 // Without a connection manager, connectionState keeps its default value and
			 // RefreshGui is not called here.
			 if (this.connectionManager != null)
			 {
				 this.connectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
				 this.connectionState = this.connectionManager.GetConnectionState(device);

				 this.RefreshGui();
			 }

			 this.offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
			 this.offlineParameterControl0x500ASub15.ValueChanged += this.OfflineParameterControl0X500ASub15OnValueChanged;
			 parameterControl0x500ASub15.LabelText = Resource.SetVelocity; 
			 
			 indexParameterManager = global::Lanrovel.Engineering.SystemManager.GetService<IIndexParameterManager>();
			 if (indexParameterManager != null)
			 {
				 var parameter = indexParameterManager.GetIndexParameter(device, 0x500a, 15);

				 // The limits are set before Initialize, so they are in place when the control is
				 // bound to the parameter.
				 this.offlineParameterControl0x500ASub15.MaxValue = 214748.3647;
				 this.offlineParameterControl0x500ASub15.MinValue = -214748.3648;
				 this.offlineParameterControl0x500ASub15.Initialize(device, parameter);
				 this.offlineParameterControl0x500ASub15.ParameterUnit = parameter.Unit;

				 // A null or failed read leaves the offline value as it was.
				 IParameterResult result = indexParameterManager.Read(parameter);
				 if ((result != null) && (!result.HasError))
				 {
					 this.offlineParameterControl0x500ASub15.ParameterValue = Convert.ToDouble(result.ParameterValue.Value);
				 }
			 }

			 string id = device.Id;
			 // Per-device state outlives this control: a stored entry wins over the value just
			 // read from the device, so a reopened dialog shows the last entered set velocity and
			 // mode. Without an entry, the current values are recorded.
			 if (BasicControl.setVelocityData.ContainsKey(id))
			 {
				 var storedVelocityData = BasicControl.setVelocityData[id];
				 // The value is set before the radio button, because its CheckedChanged handler
				 // writes the control's current value back into the dictionary.
				 this.offlineParameterControl0x500ASub15.ParameterValue = storedVelocityData.Item1;
				 this.radioButtonSetVelocity.Checked = storedVelocityData.Item2;
				 // Called directly so that setVelocityOffline, the dictionary entry and the
				 // displayed results all match the restored state.
				 this.OfflineParameterControl0X500ASub15OnValueChanged(null, null);
			 }
			 else
			 {
				 BasicControl.setVelocityData.Add(id, new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked));
			 }
			 IApplicationController applicationController = global::Lanrovel.Engineering.SystemManager.GetService<IApplicationController>();
			 if (applicationController != null)
			 {
				 // In simple view both mode buttons are disabled. UpdateWriteAccessProtectionState
				 // repeats this check, so later protection changes do not re-enable them.
				 if (applicationController.Switches.HasFlag(ApplicationSwitches.IsInSimpleView))
				 {
					 radioButtonRatedVelocity.Enabled = false;
					 radioButtonSetVelocity.Enabled = false;
				 }
			 }

			 // write access protection
			 writeAccessProtectionManager =
				 global::Lanrovel.Engineering.SystemManager.GetService<IWriteAccessProtectionManager>();
			 if (this.writeAccessProtectionManager != null)
			 {
				 this.writeAccessProtectionManager.WriteAccessProtectionStateChanged +=
					 WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
				 UpdateWriteAccessProtectionState();
			 }
		 }

		 private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
		 {
			 // The event is raised for any device, and only this control's device is handled.
			 if (deviceEventArgs.Device != Device)
			 {
				 return;
			 }

			 this.UpdateWriteAccessProtectionState();
		 }

		 private void UpdateWriteAccessProtectionState()
		 {
			 bool isInSimpleView = global::Lanrovel.Engineering.SystemManager.GetService<IApplicationController>()?.IsSwitchSet(ApplicationSwitches.IsInSimpleView) ?? false;

			 // The buttons are enabled only when protection is Off and simple view is not active;
			 // any other protection state disables them.
			 if (this.writeAccessProtectionManager.GetWriteAccessProtectionState(this.Device) == WriteProtectionState.Off && !isInSimpleView)
			 {
				 this.EnableDisableRadioButtons(true);
				 return;
			 }

			 this.EnableDisableRadioButtons(false);
		 }

		 private void EnableDisableRadioButtons(bool enabled)
		 {
			 this.radioButtonRatedVelocity.Enabled = this.radioButtonSetVelocity.Enabled = enabled;
		 }
		 
		 private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
		 {
			 // Raised for any device. The state of this control's own device is re-read whichever
			 // device changed, and then visibility, colours and results are refreshed.
			 this.connectionState = this.connectionManager.GetConnectionState(this.Device);
			 this.RefreshGui();
			 this.Calculation();
		 }

		 private void RefreshGui()
		 {
			 // Only Connected shows the online, non-editable ParameterControl; every other state
			 // shows the offline editor.
			 if (connectionState == ConnectionState.Connected)
			 {
				 this.offlineParameterControl0x500ASub15.Visible = false;
				 ((Control)this.parameterControl0x500ASub15).Visible = true;
			 }
			 else
			 {
				 this.offlineParameterControl0x500ASub15.Visible = true;
				 ((Control)this.parameterControl0x500ASub15).Visible = false;
			 }

			 this.SetBackColor(textBoxQuickstopDistance);
			 this.SetBackColor(textBoxQuickstopTime);
			 this.SetBackColor(textBoxRatedVelocity);

			 this.labelRatedVelocityUnit.Text = this.parameter0x500aSub11.Unit;
		 }

		 private void SetBackColor(TextBox textbox)
		 {
		   // The read-error colour is used for CommunicationError and the offline colour for
		   // Disconnected. Every other state, including Connected, gets the device read-only
		   // colour.
		   if (connectionState == ConnectionState.CommunicationError)
			 {
				 textbox.BackColor = Colors.ReadError;
			 }
			 else if (connectionState == ConnectionState.Disconnected)
			 {
				 textbox.BackColor = Colors.OfflineReadOnlyValue;
			 }
			 else
			 {
				 textbox.BackColor = Colors.DeviceReadOnlyValue;
			 }
		 }

		 private void OfflineParameterControl0X500ASub15OnValueChanged(object sender, EventArgs eventArgs)
		 {
			 setVelocityOffline = this.offlineParameterControl0x500ASub15.ParameterValue;
			 // Keeps the shared per-device entry in step with each edit, storing the value
			 // together with the current mode.
			 BasicControl.setVelocityData[Device.Id] = new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked);
			 this.Calculation();
		 }

		 private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		 {
			 // Every parameter handler follows this pattern: a missing, failed or unverified
			 // result is ignored, so the field keeps its previous value and no recalculation
			 // happens.
			 if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
			 {
				 return;
			 }

			 if (e.ParameterResult.HasError)
			 {
				 return;
			 }

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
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

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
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

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
		 }

		 private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		 {
			 if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
			 {
				 return;
			 }

			 if (e.ParameterResult.HasError)
			 {
				 return;
			 }

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
		 }

		 private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		 {
			 if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
			 {
				 return;
			 }

			 if (e.ParameterResult.HasError)
			 {
				 return;
			 }

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
		 }
		 
		 private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		 {
			 if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
			 {
				 return;
			 }

			 if (e.ParameterResult.HasError)
			 {
				 return;
			 }

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
		 }

		 /// <summary>
		 /// Wired in InitializeComponent to the I500A:186 component, so the value stored in a comes
		 /// from subindex 186.
		 /// </summary>
		 private void parameterValueComponent0x500ASub48_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		 {
			 if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
			 {
				 return;
			 }

			 if (e.ParameterResult.HasError)
			 {
				 return;
			 }

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
		 }
		 
		 /// <summary>
		 /// Wired in InitializeComponent to the I500A:187 component.
		 /// </summary>
		 private void parameterValueComponent0x500ASub49_ParameterResultNotified(object sender, ParameterResultEventArgs e)
		 {
			 if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
			 {
				 return;
			 }

			 if (e.ParameterResult.HasError)
			 {
				 return;
			 }

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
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

			 if (!e.ParameterResult.ParameterValue.IsVerified)
			 {
				 return;
			 }

			 this.setVelocityOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);

			 this.Calculation();
		 }

		 private void Calculation()
		 {
			 // The order matters: vN must be refreshed before the stop time and distance use it.
			 // Arguments are built only when ChangedEvent has subscribers, and OnChangedEvent
			 // still drops them while fireEvent is false.
			 this.CalculationRatedVelocity();
			 this.CalculationStopTime();
			 this.CalculationStopDistance();

			 if (ChangedEvent != null)
			 {
				 var e = new StopEventArgs();
				 // If neither button is checked, VelocityMode keeps the StopEventArgs default.
				 if (this.radioButtonRatedVelocity.Checked)
				 {
					 e.VelocityMode = StopEventArgs.VelocityModes.Rated;
				 }
				 if (this.radioButtonSetVelocity.Checked)
				 {
					 e.VelocityMode = StopEventArgs.VelocityModes.Set;
				 }
				 e.SetVelocityOffline = setVelocityOffline;
				 OnChangedEvent(this, e);
			 }
		 }

		 private void CalculationRatedVelocity()
		 {
			 this.vN = Calculations.RatedVelocity(this.nN, this.cv, this.z1, this.z2, this.z3, this.z4);

			 // Shown with three decimals in the current culture; for example, 1.23456 is displayed
			 // as 1.235, or 1,235 where the decimal separator is a comma.
			 this.textBoxRatedVelocity.Text = string.Format("{0:0.000}", this.vN);
		 }

		 private void CalculationStopTime()
		 {
			 // Both mode flags, both set velocities and connectionState are passed, and no
			 // velocity is chosen in this control.
			 t0 = Calculations.StopTime(a, this.radioButtonRatedVelocity.Checked, this.radioButtonSetVelocity.Checked, setVelocityOnline, vN, setVelocityOffline, connectionState);

			 this.textBoxQuickstopTime.Text = string.Format("{0:0.000}", t0);
		 }

		 private void CalculationStopDistance()
		 {
			 s0 = Calculations.StopDistance(a, this.radioButtonRatedVelocity.Checked, this.radioButtonSetVelocity.Checked, setVelocityOnline, vN, setVelocityOffline, connectionState);

			 this.textBoxQuickstopDistance.Text = string.Format("{0:0.000}", s0);
		 }

		 private void radioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
		 {
			 // Switching modes raises CheckedChanged on both buttons, so one switch recalculates
			 // twice, and the second run sees the final state.
			 this.Calculation();
		 }

		 private void radioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
		 {
			 this.Calculation();
			 // Stored after recalculating, pairing the current offline value with the new mode for
			 // this device.
			 BasicControl.setVelocityData[Device.Id] = new Tuple<double, bool>(this.offlineParameterControl0x500ASub15.ParameterValue, this.radioButtonSetVelocity.Checked);
		 }

		 protected virtual void OnChangedEvent(object sender, StopEventArgs e)
		 {
			 if (!fireEvent)
			 {
				 return;
			 }
			 ChangedEvent?.Invoke(sender, e);
		 }

		 /// <summary>
		 /// Pushes the mode and the offline set velocity in from outside without raising
		 /// ChangedEvent. A mode other than Rated or Set leaves both buttons unchecked.
		 /// </summary>
		 public void SetValues(StopEventArgs args)
		 {
			 fireEvent = false;
			 this.radioButtonRatedVelocity.Checked = (args.VelocityMode == StopEventArgs.VelocityModes.Rated);
			 this.radioButtonSetVelocity.Checked = (args.VelocityMode == StopEventArgs.VelocityModes.Set);
			 // The field is set here and again by the handler call below, which also updates the
			 // dictionary and recalculates.
			 this.offlineParameterControl0x500ASub15.ParameterValue = setVelocityOffline = args.SetVelocityOffline;
			 this.OfflineParameterControl0X500ASub15OnValueChanged(null, null);
			 fireEvent = true;
		 }

		 protected override void Dispose(bool disposing)
		 {
			 if (disposing && this.components != null)
			 {
				 this.components.Dispose();
				 // The manager is fetched again rather than relying on the field, which is null
				 // when no service was found at Initialize. Each unsubscribe is skipped when its
				 // service is not available.
				 this.connectionManager = global::Lanrovel.Engineering.SystemManager.GetService<IConnectionManager>();
				 if (this.connectionManager != null)
				 {
					 this.connectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
				 }
				 // Uses the field from Initialize, which is null when the service was not found or
				 // Initialize never ran.
				 if (this.writeAccessProtectionManager != null)
				 {
					 this.writeAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
				 }
				 // Runs only in the disposing branch, and only when components is present.
				 this.parameterMonitorComponent.Stop();
			 }
			 base.Dispose(disposing);
		 }

		 /// <summary>
		 /// Creates and lays out the child controls from resources, attaches each
		 /// ParameterValueComponent and the online ParameterControl to the one shared monitor with
		 /// its parameter id, and wires the value and radio-button handlers. The rated-velocity
		 /// button starts checked and the offline set velocity starts at 0, so a control that has
		 /// not been initialized computes with rated mode.
		 /// </summary>
		 private void InitializeComponent()
		 {
			 this.components = new System.ComponentModel.Container();
			 System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HaltControl1));
			 this.radioButtonRatedVelocity = new RadioButton();
			 this.radioButtonSetVelocity = new RadioButton();
			 this.parameterMonitorComponent = new ParameterMonitorComponent(this.components);
			 this.parameterControl0x500ASub15 = new ParameterControl();
			 this.textBoxRatedVelocity = new TextBox();
			 this.labelRatedVelocityUnit = new Label();
			 this.pictureBox1 = new PictureBox();
			 this.labelQuickstopDistanceUnit = new Label();
			 this.textBoxQuickstopDistance = new TextBox();
			 this.labelQuickstopTimeUnit = new Label();
			 this.textBoxQuickstopTime = new TextBox();
			 this.labelQuickstopDistanceDisplayName = new Label();
			 this.labelQuickstopTimeDisplayName = new Label();
			 this.labelRatedVelocity = new Label();
			 this.offlineParameterControl0x500ASub15 = new OfflineParameterControl();
			 this.pictureBoxRamp = new PictureBox();
			 this.parameterValueComponent0x2C01Sub4 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub34 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub33 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub26 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub25 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub32 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub186 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub187 = new ParameterValueComponent(this.components);
			 this.parameterValueComponent0x500ASub15 = new ParameterValueComponent(this.components);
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
			 // parameterControl0x500ASub15
			 // 
			 this.parameterControl0x500ASub15.AllowEdit = false;
			 resources.ApplyResources(this.parameterControl0x500ASub15, "parameterControl0x500ASub15");
			 ((Control)this.parameterControl0x500ASub15).Name = "parameterControl0x500ASub15";
			 this.parameterControl0x500ASub15.ParameterId = "I500A:15";
			 this.parameterControl0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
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
			 // offlineParameterControl0x500ASub15
			 // 
			 resources.ApplyResources(this.offlineParameterControl0x500ASub15, "offlineParameterControl0x500ASub15");
			 this.offlineParameterControl0x500ASub15.Name = "offlineParameterControl0x500ASub15";
			 this.offlineParameterControl0x500ASub15.ParameterName = "$DISPLAYNAME$";
			 this.offlineParameterControl0x500ASub15.ParameterUnit = "$UNIT$";
			 this.offlineParameterControl0x500ASub15.ParameterValue = 0D;
			 // 
			 // pictureBoxRamp
			 // 
			 this.pictureBoxRamp.Image = Resource.stop_ramp1_300x225;
			 resources.ApplyResources(this.pictureBoxRamp, "pictureBoxRamp");
			 this.pictureBoxRamp.Name = "pictureBoxRamp";
			 this.pictureBoxRamp.TabStop = false;
			 // 
			 // parameterValueComponent0x2C01Sub4
			 // 
			 this.parameterValueComponent0x2C01Sub4.ParameterId = "I2C01:4";
			 this.parameterValueComponent0x2C01Sub4.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x2C01Sub4.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x2C01Sub4_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub34
			 // 
			 this.parameterValueComponent0x500ASub34.ParameterId = "I500A:34";
			 this.parameterValueComponent0x500ASub34.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub34.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub34_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub33
			 // 
			 this.parameterValueComponent0x500ASub33.ParameterId = "I500A:33";
			 this.parameterValueComponent0x500ASub33.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub33.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub33_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub26
			 // 
			 this.parameterValueComponent0x500ASub26.ParameterId = "I500A:26";
			 this.parameterValueComponent0x500ASub26.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub26.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub26_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub25
			 // 
			 this.parameterValueComponent0x500ASub25.ParameterId = "I500A:25";
			 this.parameterValueComponent0x500ASub25.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub25.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub25_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub32
			 // 
			 this.parameterValueComponent0x500ASub32.ParameterId = "I500A:32";
			 this.parameterValueComponent0x500ASub32.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub32.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub32_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub186
			 // 
			 this.parameterValueComponent0x500ASub186.ParameterId = "I500A:186";
			 this.parameterValueComponent0x500ASub186.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub186.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub48_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub187
			 // 
			 this.parameterValueComponent0x500ASub187.ParameterId = "I500A:187";
			 this.parameterValueComponent0x500ASub187.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub187.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub49_ParameterResultNotified);
			 // 
			 // parameterValueComponent0x500ASub15
			 // 
			 this.parameterValueComponent0x500ASub15.ParameterId = "I500A:15";
			 this.parameterValueComponent0x500ASub15.ParameterMonitor = this.parameterMonitorComponent;
			 this.parameterValueComponent0x500ASub15.ParameterResultNotified += new EventHandler<ParameterResultEventArgs>(this.parameterValueComponent0x500ASub15_ParameterResultNotified);
			 // 
			 // HaltControl1
			 // 
			 resources.ApplyResources(this, "$this");
			 this.AutoScaleMode = AutoScaleMode.Font;
			 this.Controls.Add(this.pictureBoxRamp);
			 this.Controls.Add(this.offlineParameterControl0x500ASub15);
			 this.Controls.Add(this.labelRatedVelocity);
			 this.Controls.Add(this.labelQuickstopTimeDisplayName);
			 this.Controls.Add(this.labelQuickstopDistanceDisplayName);
			 this.Controls.Add(this.labelQuickstopTimeUnit);
			 this.Controls.Add(this.textBoxQuickstopTime);
			 this.Controls.Add(this.labelQuickstopDistanceUnit);
			 this.Controls.Add(this.textBoxQuickstopDistance);
			 this.Controls.Add(this.pictureBox1);
			 this.Controls.Add(this.labelRatedVelocityUnit);
			 this.Controls.Add(this.textBoxRatedVelocity);
			 this.Controls.Add(this.parameterControl0x500ASub15);
			 this.Controls.Add(this.radioButtonSetVelocity);
			 this.Controls.Add(this.radioButtonRatedVelocity);
			 this.Name = "HaltControl1";
			 ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			 ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRamp)).EndInit();
			 this.ResumeLayout(false);
			 this.PerformLayout();
		 }
	 }
}
