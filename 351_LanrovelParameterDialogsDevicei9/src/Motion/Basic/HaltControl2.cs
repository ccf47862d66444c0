/*
 * Computes and shows the rated velocity and the quickstop times and distance for a device, from
 * drive parameters that arrive through parameter value components. Each ParameterResultNotified
 * handler keeps only verified, error-free values in a field and calls Calculation, which
 * recomputes every displayed result through Calculations and raises ChangedEvent. The set velocity
 * comes from the live parameter control when online, or from the offline editor otherwise. The
 * offline value and the radio selection are kept per device id in BasicControl.setVelocityData.
 * Initialize must run after construction, since the handlers rely on Device; SetValues applies
 * values from elsewhere without raising ChangedEvent.
 */
using System;
using System.Windows.Forms;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.ParameterDialogs.Devicei900.Motion.Basic
{
   public partial class HaltControl2 : UserControl
   {

      #region Properties

      /// <summary>
      /// get or sets the device object
      /// </summary>
      private IDevice Device { get; set; }

      /// <summary>
      /// Private static property resolved lazily: on first access it fetches the service from
      /// SystemManager and caches it in the static field, so every instance shares one manager.
      /// </summary>
      [Dependency]
      private static IIndexParameterManager IndexParameterManager
      {
         get { return indexParameterManager ?? (indexParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>()); }
      }

      #endregion

      #region Fields

      /// <summary>
      /// Static cache behind IndexParameterManager; Initialize reassigns it on each call, for all
      /// instances.
      /// </summary>
      private static IIndexParameterManager indexParameterManager;
      private IConnectionManager connectionManager;
      private ConnectionState connectionState;
      private IWriteAccessProtectionManager writeAccessProtectionManager;
      /// <summary>
      /// Parameter 0x500A:11 (20490 is 0x500A); RefreshGui uses only its Unit, as the unit label of
      /// the rated velocity.
      /// </summary>
      private IParameter parameter0x500aSub11;

      /// <summary>
      /// Inputs to Calculations, each written only by its notification handler and 0 until the
      /// first verified value arrives: nN from I2C01:4, z1 to z4 from I500A:34, 33, 26 and 25, and
      /// cv from I500A:32.
      /// </summary>
      private double nN;
      private double z1;
      private double z2;
      private double z3;
      private double z4;
      private double cv;
      /// <summary>
      /// a comes from I500A:186 and j from I500A:187, through the handlers wired in
      /// InitializeComponent.
      /// </summary>
      private double a;
      private double j;
      /// <summary>
      /// Never read from the device; CalculationRatedVelocity derives it from nN, cv and z1 to z4.
      /// </summary>
      private double vN; // Bemessungsdrehzahl
      private double setVelocityOnline; // aktuelle Drehzahl des Motors
      private double setVelocityOffline; // Drehzahl vom Motor für Berechnung Dauer

      #endregion

      #region Constructor

      /// <summary>
      /// constructor
      /// </summary>
      public HaltControl2()
      {
         InitializeComponent();
      }
      #endregion

      #region Public Methods

      /// <summary>
      /// initializes the instance of the controls
      /// </summary>
      /// <param name="device">The device.</param>
      public void Initialize(IDevice device)
      {
         // Set first, because the handlers called later in this method (directly or through the
         // radio buttons) read Device.Id.
         Device = device;

         // The monitor is the ParameterMonitor of every parameter control and value component, so
         // it is initialized and started before any other step.
         parameterMonitorComponent.Initialize(device);
         parameterMonitorComponent.Start();

         parameter0x500aSub11 = IndexParameterManager.GetParameter(device, new IndexId(20490, 11));

         connectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
         // Without a connection manager, connectionState keeps its default and RefreshGui is not
         // called here.
         if (connectionManager is not null)
         {
            connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            connectionState = connectionManager.GetConnectionState(device);
            // RefreshGui reads parameter0x500aSub11.Unit, so that parameter must already be
            // fetched.
            RefreshGui();
         }

         offlineParameterControl0x500ASub15.ParameterName = Resource.SetVelocity;
         // Subscribed before the stored value is restored further down, so the restore path goes
         // through the same handler.
         offlineParameterControl0x500ASub15.ValueChanged += OfflineParameterControl0X500ASub15OnValueChanged;

         parameterControl0x500ASub15.LabelText = Resource.SetVelocity;

         // Replaces the cached static instance; the null check guards only the offline editor
         // setup.
         indexParameterManager = Engineering.SystemManager.GetService<IIndexParameterManager>();
         if (indexParameterManager is not null)
         {
            IIndexParameter parameter = indexParameterManager.GetIndexParameter(device, 20490, 15);
            // Bounds are set before Initialize.
            offlineParameterControl0x500ASub15.MaxValue = 214748.3647;
            offlineParameterControl0x500ASub15.MinValue = -214748.3648;
            offlineParameterControl0x500ASub15.Initialize(device, parameter);
            offlineParameterControl0x500ASub15.ParameterUnit = parameter.Unit;

            // Seeds the offline editor with the device value of 0x500A:15; on a null or failed
            // result it keeps its designer value of 0.
            IParameterResult response = IndexParameterManager.Read(parameter);
            if ((response is not null) && !response.HasError)
            {
               offlineParameterControl0x500ASub15.ParameterValue = Convert.ToDouble(response.ParameterValue.Value);
            }
         }

         string id = device.Id;
         // A stored entry for this device takes precedence over the value just read, so a user's
         // offline entry survives when the control is recreated. The direct handler call
         // recalculates and rewrites the entry.
         if (BasicControl.setVelocityData.ContainsKey(id))
         {
            var storedVelocityData = BasicControl.setVelocityData[id];
            offlineParameterControl0x500ASub15.ParameterValue = storedVelocityData.Item1;
            radioButtonSetVelocity.Checked = storedVelocityData.Item2;
            OfflineParameterControl0X500ASub15OnValueChanged(null, null);
         }
         else
         {
            // First visit for this device: the current value and selection become the stored
            // entry.
            BasicControl.setVelocityData.Add(id, new(offlineParameterControl0x500ASub15.ParameterValue, radioButtonSetVelocity.Checked));
         }

         IApplicationController applicationController = Engineering.SystemManager.GetService<IApplicationController>();
         // Offline mode disables both radio buttons; UpdateWriteAccessProtectionState below
         // applies the same rule again.
         if ((applicationController is not null) && applicationController.Switches.HasFlag(ApplicationSwitches.OfflineMode))
         {
            radioButtonRatedVelocity.Enabled = false;
            radioButtonSetVelocity.Enabled = false;
         }

         writeAccessProtectionManager = Engineering.SystemManager.GetService<IWriteAccessProtectionManager>();
         writeAccessProtectionManager.WriteAccessProtectionStateChanged += WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
         UpdateWriteAccessProtectionState();
      }

      private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
      {
         // The event is raised for any device, so events whose device is not this instance's
         // Device object are ignored.
         if (!ReferenceEquals(deviceEventArgs.Device, Device))
         {
            return;
         }

         UpdateWriteAccessProtectionState();
      }

      private void UpdateWriteAccessProtectionState()
      {
         var applicationController = Engineering.SystemManager.GetService<IApplicationController>();
         bool offlineMode = applicationController?.IsSwitchSet(ApplicationSwitches.OfflineMode) ?? false;

         // Any state other than NotProtected, or active offline mode, locks both radio buttons.
         if (!(writeAccessProtectionManager.GetWriteAccessProtectionState(Device) == WriteProtectionState.NotProtected) || offlineMode)
         {
            // Device is locked or offline mode is active
            EnableDisableRadioButtons(false);
         }
         else
         {
            // Device is not locked
            EnableDisableRadioButtons(true);
         }
      }


      private void EnableDisableRadioButtons(bool enabled)
      {
         radioButtonRatedVelocity.Enabled = radioButtonSetVelocity.Enabled = enabled;
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// handles the connection manager connection state changed event
      /// </summary>
      /// <param name="sender">The sender of the event.</param>
      /// <param name="e">Information about the device.</param>
      private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
      {
         // The state is re-read for this control's own Device whichever device raised the event.
         connectionState = connectionManager.GetConnectionState(Device);
         RefreshGui();
         // Runs after RefreshGui because the stop results depend on connectionState.
         Calculation();
      }

      /// <summary>
      /// refreshes the form controls
      /// </summary>
      private void RefreshGui()
      {
         // Only Online shows the live parameter control; Offline and Error both show the offline
         // editor.
         if (connectionState == ConnectionState.Online)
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

         // Dereferences parameter0x500aSub11, so this needs Initialize to have fetched it.
         labelRatedVelocityUnit.Text = parameter0x500aSub11.Unit;
      }

      /// <summary>
      /// Sets the back color of the textbox depending on the connection state.
      /// </summary>
      /// <param name="textbox">The textbox.</param>
      private void SetBackColor(TextBox textbox)
      {
         // Error takes the read-error color, Offline the offline read-only color, and every other
         // state the device read-only color.
         if (connectionState == ConnectionState.Error)
         {
            textbox.BackColor = Colors.ReadError;
            return;
         }
         if (connectionState == ConnectionState.Offline)
         {
            textbox.BackColor = Colors.OfflineReadOnlyValue;
            return;
         }
         textbox.BackColor = Colors.DeviceReadOnlyValue;
      }

      #endregion

      #region event handler

      private void OfflineParameterControl0X500ASub15OnValueChanged(object sender, EventArgs eventArgs)
      {
         // Keeps the value for the offline calculation, stores it with the current radio selection
         // under the device id, then recalculates. Sender and eventArgs are not used, so
         // Initialize can call this with nulls.
         setVelocityOffline = offlineParameterControl0x500ASub15.ParameterValue;
         BasicControl.setVelocityData[Device.Id] = new(offlineParameterControl0x500ASub15.ParameterValue, radioButtonSetVelocity.Checked);
         Calculation();
      }

      private void parameterValueComponent0x2C01Sub4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         // A null anywhere in the chain, an error result or an unverified value leaves the
         // previous nN in place and skips recalculation.
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         nN = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      private void parameterValueComponent0x500ASub34_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         // Same filtering as above; only a verified value replaces z1.
         z1 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      private void parameterValueComponent0x500ASub33_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         // Same filtering; updates z2.
         z2 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      private void parameterValueComponent0x500ASub26_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         // Same filtering; updates z3.
         z3 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      private void parameterValueComponent0x500ASub25_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         // Same filtering; updates z4.
         z4 = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      private void parameterValueComponent0x500ASub32_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         // Same filtering; updates cv.
         cv = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      /// <summary>
      /// Wired to I500A:186; stores the value in a.
      /// </summary>
      private void parameterValueComponent0x500ASub48_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         a = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      /// <summary>
      /// Wired to I500A:187; stores the value in j.
      /// </summary>
      private void parameterValueComponent0x500ASub49_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         j = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }
      private void parameterValueComponent0x500ASub15_ParameterResultNotified(object sender, ParameterResultEventArgs e)
      {
         if ((e is null) || (e.ParameterResult is null) || (e.ParameterResult.ParameterValue is null) || (e.ParameterResult.ParameterValue.Value is null))
         {
            return;
         }
         if (e.ParameterResult.HasError) { return; }
         if (!e.ParameterResult.ParameterValue.IsVerified) { return; }
         // Live set velocity, read from the same parameter the online parameter control shows.
         setVelocityOnline = Convert.ToDouble(e.ParameterResult.ParameterValue.Value);
         Calculation();
      }

      private void Calculation()
      {
         // Runs first because both stop computations take the fresh vN.
         CalculationRatedVelocity();

         // Both calls get both radio states, the online and offline velocities and the connection
         // state, so the choice of velocity is made inside Calculations.
         double StopTime = Calculations.StopTime(a, radioButtonRatedVelocity.Checked, radioButtonSetVelocity.Checked, setVelocityOnline, vN, setVelocityOffline, connectionState);
         CalculationResult result = Calculations.StopTime2(a, radioButtonRatedVelocity.Checked, radioButtonSetVelocity.Checked, setVelocityOnline, vN, setVelocityOffline, j, connectionState);

         textBoxQuickstopTime.Text = $"{StopTime:0.000}";
         textBoxQuickstopTime2.Text = $"{result.StopTime:0.000}";
         textBoxQuickstopDistance.Text = $"{result.StopDistance:0.000}";

         // Event arguments are built only when there are subscribers; OnChangedEvent also drops
         // them while fireEvent is false.
         if (ChangedEvent is not null)
         {
            StopEventArgs args = new();
            if (radioButtonRatedVelocity.Checked) { args.VelocityMode = StopEventArgs.VelocityModes.Rated; }
            if (radioButtonSetVelocity.Checked) { args.VelocityMode = StopEventArgs.VelocityModes.Set; }
            args.SetVelocityOffline = setVelocityOffline;
            OnChangedEvent(this, args);
         }
      }

      private void CalculationRatedVelocity()
      {
         vN = Calculations.RatedVelocity(nN, cv, z1, z2, z3, z4);
         // Rated velocity is shown with two decimals, the stop results with three.
         textBoxRatedVelocity.Text = $"{vN:0.00}";
      }

      private void radioButtonRatedVelocity_CheckedChanged(object sender, EventArgs e)
      {
         Calculation();
         // Toggling one radio button also changes the other, so this handler runs on every switch
         // and keeps the stored selection current.
         BasicControl.setVelocityData[Device.Id] = new(offlineParameterControl0x500ASub15.ParameterValue, radioButtonSetVelocity.Checked);
      }
      private void radioButtonSetVelocity_CheckedChanged(object sender, EventArgs e)
      {
         Calculation();
      }

      #endregion

      #region Events

      /// <summary>
      /// occures when the parameter value is changed
      /// </summary>
      public event EventHandler<StopEventArgs> ChangedEvent;

      protected virtual void OnChangedEvent(object sender, StopEventArgs e)
      {
         // SetValues clears this flag so that applying outside values does not raise ChangedEvent
         // back to the sender.
         if (!fireEvent) { return; }
         ChangedEvent?.Invoke(sender, e);
      }

      #endregion

      #region Public Methods

      public void SetValues(StopEventArgs args)
      {
         // Radio changes and the final Calculation below would otherwise raise ChangedEvent; the
         // flag stays off until all values are applied.
         fireEvent = false;
         radioButtonRatedVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Rated;
         radioButtonSetVelocity.Checked = args.VelocityMode == StopEventArgs.VelocityModes.Set;
         // Sets both the editor and the field, because Calculation reads the field.
         offlineParameterControl0x500ASub15.ParameterValue = setVelocityOffline = args.SetVelocityOffline;
         Calculation();
         fireEvent = true;
      }


      #endregion

      /// <summary>
      /// True except while SetValues is running.
      /// </summary>
      private bool fireEvent = true;

      #region Dispose

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         // Besides the designer components, this unhooks the connection and write-protection
         // handlers and stops the monitor that Initialize started.
         if (disposing && (components != null))
         {
            components.Dispose();
            connectionManager = Engineering.SystemManager.GetService<IConnectionManager>();
            connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
            if (writeAccessProtectionManager is not null)
            {
               writeAccessProtectionManager.WriteAccessProtectionStateChanged -= WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;
            }
            parameterMonitorComponent.Stop();
         }
         base.Dispose(disposing);
      }

      #endregion

   }
}
