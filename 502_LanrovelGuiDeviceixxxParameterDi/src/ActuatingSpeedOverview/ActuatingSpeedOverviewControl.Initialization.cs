/*
 * Sets up the actuating speed overview dialog and keeps its buttons and indicators in step with
 * device events while it is shown. Initialize checks which device parameters exist and reads the
 * motor control mode and, where available, the CiA operation mode. It gives the navigation link
 * labels a dialog id in Tag and a display name, then enables or hides controls based on connection
 * state, write access protection, customization and plug-and-work mode. OnShow and OnHide attach
 * and detach the connection, write protection, controller state and digital input warning events,
 * and the isShown flag turns a repeated call into a no-op. The handlers recompute button states
 * from the shared connectionState and WapState fields, and two parameter notifications together
 * decide the first switch image.
 */
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Windows.Forms;

  using Lanrovel.Engineering;
  using Lanrovel.Engineering.ApplicationController.Contracts.Services;
  using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
  using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
  using Lanrovel.Engineering.Customization.Contracts.Services;
  using Lanrovel.Engineering.Device.Contracts.Services;
  using Lanrovel.Engineering.Parameter.Contracts.Model;
  using Lanrovel.Engineering.Parameter.Contracts.Services;
  using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
  using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
  using Lanrovel.Gui.ParameterDialogs;
  using Lanrovel.Model.Device;

  public sealed partial class ActuatingSpeedOverviewControl : ParameterDialogBase
  {
    public override void Initialize(
        Lanrovel.Model.Device.IDevice device,
        Lanrovel.Gui.ParameterDialogs.IParameterDialogDescription description,
        Lanrovel.Gui.ParameterDialogs.IParameterDialogContainer container)
    {
      // Exists 0x2917:0
      this.par0x2917Sub0Exists = Defines.ExistsParameter(
          device,
          new IndexId(0x2917, 0));
      // When 0x2917:0 is absent, both controls are pointed at subindices 1 and 2 of 0x291D
      // instead. This happens before base.Initialize, so anything the base does with these
      // controls sees the replacement ids.
      if (!this.par0x2917Sub0Exists)
      {
        this.parameterControl0x2917Sub0.ParameterId = "I291D:1";
        this.parameterControl0x2918Sub0.ParameterId = "I291D:2";
      }

      // this.Device, which the write protection query reads further down, is only used after this
      // call.
      base.Initialize(device, description, container);

      // Store access to the parameter dialog container
      this._container = container;

      // Create tracing instance.
      this.tracing = SystemManager.GetTracing(this);

      // If the support for the motor selection should be removed completely,
      // it can be done with the following code.
      ICustomization customization = SystemManager.GetService<ICustomization>();
      // If there is no customization service or no EasyStarter section, the null-conditional check
      // fails and the motor selection button stays visible.
      if (customization?.EasyStarter != null)
      {
        if (!customization.EasyStarter.MotorSelectionEnabled)
        {
          this.buttonSelectMotor.Visible = false;
        }
      }

      // get service ApplicationController
      this.ApplicationController =
          SystemManager.GetService<IApplicationController>();

      // get IndexParameterManager service
      this.indexParameterManager =
          SystemManager.GetService<IIndexParameterManager>();

      // Get ConnectionManager Services
      this.connectionManager = SystemManager.GetService<IConnectionManager>();

      // Get Connection State
      this.connectionState = this.connectionManager.GetConnectionState(device);

      // Records subindex 110 of 0x2630, which is a different entry from the subindex 10 tested
      // just below.
      this.par0x2630Sub110Exists = Defines.ExistsParameter(
          device,
          new IndexId(0x2630, 110));

      // Hide the guided basic commissioning panel if 0x2630:10 exists
      if (Defines.ExistsParameter(device, new IndexId(0x2630, 10)))
      {
        this.expandablePanelGuidedBasicCommissioning.Visible = false;
      }

      // The expansion state and the commissioning button follow the connection here. The write
      // protection and plug-and-work checks further down can still disable the button again.
      if (this.connectionState == ConnectionState.Online)
      {
        this.expandablePanelGuidedBasicCommissioning.IsExpanded = true;
        this.btnBasicCommissioning.Enabled = true;
      }
      else
      {
        this.expandablePanelGuidedBasicCommissioning.IsExpanded = false;
        this.btnBasicCommissioning.Enabled = false;
      }

      // Get WriteAccessProtectionManager service
      this.WriteAccessProtectionManager =
          SystemManager.GetService<IWriteAccessProtectionManager>();

      // Get Write Access Protection State
      this.WapState = this.WriteAccessProtectionManager
          .GetWriteAccessProtectionState(this.Device);

      // Any protection state other than None disables all three buttons. When the device is
      // unprotected but offline, only energize needs disabling, because commissioning was already
      // disabled by the offline branch above and motor selection stays usable offline.
      if (this.WapState != WriteProtectionState.None)
      {
        this.buttonEnergized.Enabled = false;
        this.buttonSelectMotor.Enabled = false;
        this.btnBasicCommissioning.Enabled = false;
      }
      else if (this.connectionState != ConnectionState.Online)
      {
        this.buttonEnergized.Enabled = false;
      }

      // Initialize all panels of the Signal Flow Block diagram to invisible.
      this.panelI6060.Visible = false;
      // These signal flow panels start hidden. HandlePanelVisibility, called at the end of
      // Initialize, decides which of them to show once all existence flags are known.
      this.panel6060_minus2.Visible = false;
      this.panel6060_minus1.Visible = false;
      this.panel6060_plus2.Visible = false;

      // Setup the Visibility of various Panels in the Signal Flow
      this.linkLabelSignalFlow.Visible = false;
      this.expandablePanelSignalFlow.Visible = false;

      this.panelI6060Equal2.Visible = false;
      this.parameterControlI2631_37.Visible = false;
      this.parameterControl0x2860Sub1.Visible = false;
      this.parameterControl0x2860Sub3.Visible = false;
      this.parameterControlI2601_1.Visible = false;

      this.linkLabelSetpointSource.Visible = false;

      this.panelFunctionAndIoCia.Visible = false;
      this.panelFunctionAndIoDefault.Visible = false;
      this.Panel6060_minus3.Visible = false;

      // With no fieldbus, each numbered link label is swapped for a plain label with the same text
      // so nothing can be clicked. linkLabelFieldbusSetup has no plain counterpart and is simply
      // hidden.
      if (Defines.GetFieldBusType(device) == FieldbusTypes.None)
      {
        this.linkLabelFieldbusSetup.Visible = false;
        this.linkLabelFieldBusSetup1.Visible = false;
        this.labelFieldBusSetup1.Visible = true;
        this.linkLabelFieldBusSetup2.Visible = false;
        this.labelFieldBusSetup2.Visible = true;
        this.linkLabelFieldBusSetup3.Visible = false;
        this.labelFieldBusSetup3.Visible = true;
      }
      else
      {
        this.linkLabelFieldbusSetup.Visible = true;
        this.linkLabelFieldBusSetup1.Visible = true;
        this.labelFieldBusSetup1.Visible = false;
        this.linkLabelFieldBusSetup2.Visible = true;
        this.labelFieldBusSetup2.Visible = false;
        this.linkLabelFieldBusSetup3.Visible = true;
        this.labelFieldBusSetup3.Visible = false;
      }

      // Initialize Switch Dialog
      this.i401FS3Bit0Value = null;
      // The switch shows the unknown image until SetSwitch1 has received both the 0x4020:1 value
      // and bit 0 of 0x401F:3.
      this.pictureBoxSwitch1.Image = Resource.Switch_2_unknown_50x75;

      this.myDevice = device;
      // With the offset at 0, the index arguments below resolve to the plain indices, for example
      // 0x6041 and 0x2C00.
      this.myOffset = 0;
      this.driveStatusWordParameter = this.indexParameterManager.GetIndexParameter(
          this.myDevice,
          0x6041 + myOffset,
          0);
      this.motorControlModeParameter = this.indexParameterManager.GetIndexParameter(
          this.myDevice,
          0x2C00 + myOffset,
          0);
      // The control mode is read once here and the result is handed to GetMotorControlMode, which
      // interprets it.
      IParameterResult motorControlModeParameterResult =
          this.indexParameterManager.Read(this.motorControlModeParameter);
      this.GetMotorControlMode(motorControlModeParameterResult);

      // Check if 0x6060:0 exists.
      this.par0x6060Sub0Exists = Defines.ExistsParameter(
          device,
          new IndexId(0x6060, 0));

      // Check if 0x401F:1 exists.
      this.par0x401FSub1Exists = Defines.ExistsParameter(
          device,
          new IndexId(0x401F, 1));

      // Check if 0x2630:10 exists
      this.par0x2630Sub10Exists = Defines.ExistsParameter(
          device,
          new IndexId(0x2630, 10));

      // Check if 0x2864:0 exists
      this.par0x2864Sub0Exists = Defines.ExistsParameter(
          device,
          new IndexId(0x2864, 0));

      // Setup visibility of the configure terminal button in the Easy
      // selection.
      this.panelBtnConfigureTerminals.Visible = this.par0x2630Sub10Exists;

      // The CiA mode is read only when both 0x6060:0 and 0x401F:1 exist. Otherwise
      // GetCiAOperationMode is not called here and value6060 keeps whatever value it already had.
      if (this.par0x6060Sub0Exists && this.par0x401FSub1Exists)
      {
        this.ciAOperationModeParameter = this.indexParameterManager
            .GetIndexParameter(this.myDevice, 0x6060, 0);
        IParameterResult ciAOperationModeParameterResult =
            this.indexParameterManager.Read(this.ciAOperationModeParameter);
        this.GetCiAOperationMode(ciAOperationModeParameterResult);

        // Only modes -2 and -1 show the signal flow panel and set up its keypad and digital input
        // links.
        if (this.value6060 == -2 || this.value6060 == -1)
        {
          this.expandablePanelSignalFlow.Visible = true;
          if (this.par0x2864Sub0Exists)
          {
            // The chained assignment gives all three keypad labels the same dialog id and text.
            // Only the first two have their visibility set here.
            this.linkLabelKeypadSetup2.Tag =
                this.linkLabelKeypadSetup1.Tag =
                this.linkLabelKeypadSetup.Tag = "PdIdKeypadSetup";
            this.linkLabelKeypadSetup1.Text =
                this.linkLabelKeypadSetup.Text =
                this.linkLabelKeypadSetup2.Text =
                Defines.GetDisplayName("PdIdKeypadSetup");
            this.linkLabelKeypadSetup.Visible = true;
            this.linkLabelKeypadSetup1.Visible = true;
          }
          else
          {
            this.linkLabelKeypadSetup.Visible = false;
            this.linkLabelKeypadSetup1.Visible = false;
          }

          // When 0x2630:10 exists, the digital input links are hidden. The same flag later sends
          // the setpoint links to the input and output configuration dialog instead of the analog
          // input dialog.
          if (this.par0x2630Sub10Exists)
          {
            this.linkLabelDigitalInputSetup.Visible = false;
            this.linkLabelDigitalInputSetup1.Visible = false;
          }
          else
          {
            this.linkLabelDigitalInputSetup2.Tag =
                this.linkLabelDigitalInputSetup1.Tag =
                this.linkLabelDigitalInputSetup.Tag =
                "PdIdDigitalInputConfiguration";
            this.linkLabelDigitalInputSetup1.Text =
                this.linkLabelDigitalInputSetup.Text =
                this.linkLabelDigitalInputSetup2.Text =
                Defines.GetDisplayName("PdIdDigitalInputConfiguration");
            this.linkLabelDigitalInputSetup.Visible = true;
            this.linkLabelDigitalInputSetup1.Visible = true;
          }
        }
      }

      this.motorDesignationParameter = this.indexParameterManager.GetIndexParameter(
          this.myDevice,
          0x2C01 + this.myOffset,
          10);
      this.inertiaMomentOfLoadParameter = this.indexParameterManager.GetIndexParameter(
        this.myDevice,
        0x2910,
        2);

      // Plug-and-work mode disables these four buttons whatever the connection or protection
      // state. The connection and protection handlers below check this switch again before
      // re-enabling commissioning.
      if (this.ApplicationController.IsSwitchSet(ApplicationSwitches.WorkInPlugAndWorkMode))
      {
        this.buttonEnergized.Enabled = false;
        this.buttonSelectMotor.Enabled = false;
        this.btnBasicCommissioning.Enabled = false;
        this.btnConfigureTerminals.Enabled = false;
      }

      this.linkLabelBasicSetup.Tag = "PdIdBasicSetup";
      this.linkLabelBasicSetup.Text = Defines.GetDisplayName("PdIdBasicSetup");
      // Chooses the shared target of the three setpoint/analog links: analog input setup when
      // 0x2630:10 is missing, otherwise input and output configuration.
      if (!this.par0x2630Sub10Exists)
      {
        this.linkLabelAnalogInputSetup2.Tag =
            this.linkLabelAnalogInputSetup1.Tag =
            this.linkLabelSetpointSource.Tag =
            "PdIdAnalogInputSetup";
        this.linkLabelAnalogInputSetup1.Text =
            this.linkLabelSetpointSource.Text =
            this.linkLabelAnalogInputSetup2.Text =
            Defines.GetDisplayName("PdIdAnalogInputSetup");
      }
      else
      {
        this.linkLabelAnalogInputSetup2.Tag =
            this.linkLabelAnalogInputSetup1.Tag =
            this.linkLabelSetpointSource.Tag =
            "PdIdInputAndOutputConfiguration";
        this.linkLabelAnalogInputSetup1.Text =
            this.linkLabelSetpointSource.Text =
            this.linkLabelAnalogInputSetup2.Text =
            Defines.GetDisplayName("PdIdInputAndOutputConfiguration");
      }

      this.linkLabelVfcSetup.Tag =
          this.linkLabelVfcSetup2.Tag =
          "PdIdVfShapeSelectionAndSetup";
      this.linkLabelVfcSetup.Text =
          this.linkLabelVfcSetup2.Text =
          Defines.GetDisplayName("PdIdVfShapeSelectionAndSetup");
      this.linkLabelMotorControl4.Tag =
          this.linkLabelMotorControl3.Tag =
          this.linkLabelMotorControl2.Tag =
          this.linkLabelMotorControl.Tag =
          this.linkLabelMotorControl.Tag =
          "PdIdMotorControl";
      this.linkLabelMotorControl.Text =
          this.linkLabelMotorControl.Text =
          this.linkLabelMotorControl2.Text =
          this.linkLabelMotorControl3.Text =
          this.linkLabelMotorControl4.Text =
          Defines.GetDisplayName("PdIdMotorControl");

      // Check if the parameter I2630 Sub 2 exists and set the
      // visibility of the encoder setup link label accordingly.
      if (Defines.ExistsParameter(device, new IndexId(0x2630, 2)))
      {
        this.linkLabelEncoderSetup.Tag = "PdIdEncoderSetup";
        this.linkLabelEncoderSetup.Text =
          Defines.GetDisplayName("PdIdEncoderSetup");
      }
      else
      {
        this.linkLabelEncoderSetup.Visible = false;
      }

      this.linkLabelFuncIOSetup.Tag = "PdIdFunctionAndIoSetup";
      this.linkLabelFuncIOSetup.Text =
        Defines.GetDisplayName("PdIdFunctionAndIoSetup");

      this.linkLabelFieldBusSetup3.Tag =
          this.linkLabelFieldBusSetup2.Tag =
          this.linkLabelFieldBusSetup1.Tag =
          this.linkLabelFieldbusSetup.Tag =
          "PdIdFieldbusSetup";
      this.linkLabelFieldbusSetup.Text =
          this.linkLabelFieldBusSetup1.Text =
          this.linkLabelFieldBusSetup2.Text =
          this.linkLabelFieldBusSetup3.Text =
          Defines.GetDisplayName("PdIdFieldbusSetup");
      this.labelFieldBusSetup3.Text =
          this.labelFieldBusSetup2.Text =
          this.labelFieldBusSetup1.Text =
          Defines.GetDisplayName("PdIdFieldbusSetup");

      this.linkLabelProcessControllerSetup.Tag =
          this.linkLabelProcessController.Tag =
          "PdIdProcessControllerSetup";
      this.linkLabelProcessControllerSetup.Text =
          this.linkLabelProcessController.Text =
          Defines.GetDisplayName("PdIdProcessControllerSetup");

      this.linkLabelAdvancedSetup.Tag = "PdIdAdvanced";
      this.linkLabelAdvancedSetup.Text = Defines.GetDisplayName("PdIdAdvanced");

      this.linkLabelAdditionalFunctionsForPanel6060Minus3.Tag = "PdIdAdvanced";
      this.linkLabelAdditionalFunctionsForPanel6060Minus3.Text = Defines.GetDisplayName("PdIdAdvanced");

      // This link is shown only if the container actually contains the advanced dialog, so a click
      // never navigates to a missing page.
      this.linkLabelAdditionalFunctionsForPanel6060Minus3.Visible = container.ExistsDialog("PdIdAdvanced");
      // The process controller link depends on the same 0x401F:1 check that gates the CiA mode
      // read above.
      this.linkLabelProcessController.Visible = this.par0x401FSub1Exists; // Only if this parameter exists

      this.linkLabelSetpointSelection1.Tag =
          this.linkLabelSetpointSelection.Tag =
          "PdIdSetpointSelection";
      this.linkLabelSetpointSelection.Text =
          this.linkLabelSetpointSelection1.Text =
          Defines.GetDisplayName("PdIdSetpointSelection");
      this.linkLabelSleepAndRinseSetup.Tag = "PdIdSleepAndRinseSetup";
      this.linkLabelSleepAndRinseSetup.Text =
          Defines.GetDisplayName("PdIdSleepAndRinseSetup");
      this.linkLabelAccDecFreLimits.Tag = "PdIdAccelerationDecelerationAndFrequencyLimits";
      this.linkLabelAccDecFreLimits.Text =
          Defines.GetDisplayName("PdIdAccelerationDecelerationAndFrequencyLimits");

      this.linkLabeEncoderSetup.Tag = "PdIdEncoderSetup";
      this.linkLabeEncoderSetup.Text =
          Defines.GetDisplayName("PdIdEncoderSetup");

      this.linkLabelFieldBusSetup3.Tag =
          this.linkLabelFieldBusSetup2.Tag =
          this.linkLabelFieldBusSetup1.Tag =
          this.linkLabelFieldBusSetup2.Tag =
          "PdIdFieldbusSetup";
      this.linkLabelFieldBusSetup2.Text =
          this.linkLabelFieldBusSetup1.Text =
          this.linkLabelFieldBusSetup3.Text =
          Defines.GetDisplayName("PdIdFieldbusSetup");

      // The label takes the part of the parameter's display name in front of the colon, so it
      // matches the naming the device uses for 0x6048:1.
      this.labelAcceleration.Text =
          Defines.GetParameterDisplayNameInFrontOfColon(
              device,
              ParameterId6048Sub1);

      this.labelDeceleration.Text =
          Defines.GetParameterDisplayNameInFrontOfColon(
              device,
              ParameterId6049Sub1);

      // The sequencer link is set up and shown only when 0x4025:0 exists on the device.
      if (Defines.ExistsParameter(device, new IndexId(0x4025, 0)))
      {
        this.linkLabelSequencerSetup.Tag = "PdIdSequencer";
        this.linkLabelSequencerSetup.Text =
            Defines.GetDisplayName("PdIdSequencer");
        this.linkLabelSequencerSetup.Visible = true;
      }
      else
      {
        this.linkLabelSequencerSetup.Visible = false;
      }

      // When 0x500A:30 exists, both positioning links are configured. The one on the -3 panel
      // additionally requires the container to provide the positioning dialog.
      if (Defines.ExistsParameter(device, new IndexId(0x500A, 30)))
      {
        this.linkLabelPositioningSetup.Tag = "PdIdPositioning";
        this.linkLabelPositioningSetup.Text =
            Defines.GetDisplayName("PdIdPositioning");
        this.linkLabelPositioningSetup.Visible = true;

        this.linkLabelPositioningForPanel6060minus3.Tag = "PdIdPositioning";
        this.linkLabelPositioningForPanel6060minus3.Text =
            Defines.GetDisplayName("PdIdPositioning");
        this.linkLabelPositioningForPanel6060minus3.Visible = container.ExistsDialog("PdIdPositioning");
      }
      else
      {
        this.linkLabelPositioningSetup.Visible = false;
        this.linkLabelPositioningForPanel6060minus3.Visible = false;
      }

      // If the parameter is missing or its option is not a bit field, the null-conditional and the
      // as cast leave row null, and labelBitText keeps its designer text.
      var row = this.indexParameterManager
          .GetIndexParameter(device, ParameterId401FSub3.Index, ParameterId401FSub3.SubIndex)?
          .Option as IBitField;

      if (row != null)
      {
        // Shows the text that the bit field defines for bit 5 of 0x401F:3.
        labelBitText.Text = row.GetBitText(5);
      }

      this.linkLabelTorqueControlFreqLim.Tag = "PdIdTorqueCtrlFreqLim";
      this.linkLabelTorqueControlFreqLim.Text =
          Defines.GetDisplayName("PdIdTorqueCtrlFreqLim");

      // If parameter 0x2DB8:1 does not exist, do not use the image with the
      // marking for the 2x150W variant.
      if (!Defines.ExistsParameter(device, ParameterId2DB8Sub1))
      {
        // This replaces the image that was set a few lines above for switch 1, but only for
        // picture box 2, and only when 0x2DB8:1 is absent.
        this.pictureBoxSwitch2.Image = Resource.Switch_2_unknown_50x75_160301;
      }

      // Create the warning indicator for the digital inputs
      this.warningIndicator = new MultipleDigitalInputWarningIndicator(device);

      // Ready is the default. The device is queried only when the configure terminals panel is
      // visible and the service exists, and a null result also falls back to Ready.
      this.currentControllerState = ControllerState.Ready;
      this.controllerStateService =
          SystemManager.GetService<IControllerState>();

      if (this.panelBtnConfigureTerminals.Visible && this.controllerStateService != null)
      {
        var controllerStateResult = this.controllerStateService.GetControllerState(device, false);

        this.currentControllerState = controllerStateResult?.Result ?? ControllerState.Ready;
      }

      // Runs last so that it can use every existence flag and mode value gathered above.
      this.HandlePanelVisibility();

      // Derives the configure terminals button state from the controller state and the other
      // fields set during initialization.
      this.EnableConfigureTerminalButton();
    }

    public override void OnShow()
    {
      // OnShow can run repeatedly. The flag makes sure each event is subscribed only once,
      // matching the single unsubscribe in OnHide.
      if (this.isShown)
      {
        return;
      }

      // The button is disabled and repainted right away, so it looks inactive while the
      // subscriptions below are made. It is re-evaluated at the end of this method.
      this.EnableConfigureTerminalButton(false);
      this.btnConfigureTerminals.Refresh();

      this.isShown = true;

      this.connectionManager.ConnectionStateChanged +=
          this.connectionManager_ConnectionStateChanged;
      this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged +=
          this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

      this.warningIndicator.IndicateWarning +=
        this.WarningIndicator_OnIndicateWarning;
      // After activation the picture box is updated from the current canIndicateWarning value, so
      // the dialog does not wait for the first event.
      this.warningIndicator.Activate();
      this.UpdateWarningPictureBoxVisibility();

      if (this.controllerStateService != null)
      {
        this.controllerStateService.ControllerStateChanged +=
            this.ControllerState_ControllerStateChanged;
      }

      base.OnShow();

      this.EnableConfigureTerminalButton();
    }

    /// <summary>
    /// The indicator may raise this event off the UI thread. The flag is stored first, and the
    /// update is invoked on the picture box's thread so the control is touched only there.
    /// </summary>
    private void WarningIndicator_OnIndicateWarning(
      object sender,
      IndicateWarningEventArgs e)
    {
      this.canIndicateWarning = e.CanIndicateWarning;

      if (pictureBoxWarning.InvokeRequired)
      {
        pictureBoxWarning.Invoke(new Action(this.UpdateWarningPictureBoxVisibility));
      }
      else
      {
        this.UpdateWarningPictureBoxVisibility();
      }
    }

    private void UpdateWarningPictureBoxVisibility()
    {
      this.pictureBoxWarning.Visible = this.canIndicateWarning;
    }

    /// <summary>
    /// Does nothing if the dialog is not shown, so a hide without a preceding show does not
    /// unsubscribe handlers that were never added.
    /// </summary>
    public override void OnHide()
    {
      if (!this.isShown)
      {
        return;
      }

      this.connectionManager.ConnectionStateChanged -=
          this.connectionManager_ConnectionStateChanged;
      this.WriteAccessProtectionManager.WriteAccessProtectionStateChanged -=
          this.WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged;

      // The indicator is deactivated before its handler is removed, mirroring the order used in
      // OnShow.
      this.warningIndicator.Deactivate();
      this.warningIndicator.IndicateWarning -=
        this.WarningIndicator_OnIndicateWarning;

      if (this.controllerStateService != null)
      {
        this.controllerStateService.ControllerStateChanged -=
            this.ControllerState_ControllerStateChanged;
      }

      this.isShown = false;

      base.OnHide();
    }

    private void connectionManager_ConnectionStateChanged(
        object sender,
        DeviceEventArgs e)
    {
      // The event is shared by all devices. Only events for this dialog's own device instance,
      // compared by reference, are handled.
      if (
          e == null ||
          !ReferenceEquals(e.Device, base.Device))
      {
        return;
      }

      ConnectionState state = this.connectionManager.GetConnectionState(
          base.Device);
      // The state is fetched again rather than taken from the event. If it has not changed,
      // nothing is recomputed.
      if (state == this.connectionState)
      {
        return;
      }

      this.connectionState = state;

      // Energize needs the device online and unprotected. Commissioning additionally needs
      // plug-and-work mode to be off. Every other state disables both buttons, and motor selection
      // is left as it was.
      if (this.connectionState == ConnectionState.Online && this.WapState == WriteProtectionState.None)
      {
        this.buttonEnergized.Enabled = true;

        if (!this.ApplicationController.IsSwitchSet(ApplicationSwitches.WorkInPlugAndWorkMode))
        {
          this.btnBasicCommissioning.Enabled = true;
        }
      }
      else
      {
        this.buttonEnergized.Enabled = false;
        this.btnBasicCommissioning.Enabled = false;
      }

      this.EnableConfigureTerminalButton();
    }

    private void linkLabel_LinkClicked(
        object sender,
        LinkLabelLinkClickedEventArgs e)
    {
      // The Tag holds the dialog id assigned during Initialize. A sender that is not a LinkLabel,
      // or whose Tag is not a string, is ignored.
      string pdId = (sender as LinkLabel)?.Tag as string;
      if (pdId == null)
      {
        return;
      }

      this.ParameterDialogContainer.NavigateTo(pdId);
    }

    private void WriteAccessProtectionManagerOnWriteAccessProtectionStateChanged(
        object sender,
        DeviceEventArgs deviceEventArgs)
    {
      // As with connection events, notifications for other device instances are ignored.
      if (!ReferenceEquals(deviceEventArgs.Device, this.Device))
      {
        return;
      }

      this.WapState = this.WriteAccessProtectionManager
          .GetWriteAccessProtectionState(this.Device);

      // Protection disables the same three buttons as in Initialize. Lifting it re-enables motor
      // selection regardless of connection, while energize and commissioning come back only when
      // online, and commissioning only outside plug-and-work mode.
      if (this.WapState != WriteProtectionState.None)
      {
        this.buttonEnergized.Enabled = false;
        this.buttonSelectMotor.Enabled = false;
        this.btnBasicCommissioning.Enabled = false;
      }
      else
      {
        this.buttonSelectMotor.Enabled = true;

        if (this.connectionState == ConnectionState.Online)
        {
          this.buttonEnergized.Enabled = true;

          if (!this.ApplicationController.IsSwitchSet(ApplicationSwitches.WorkInPlugAndWorkMode))
          {
            this.btnBasicCommissioning.Enabled = true;
          }
        }
      }

      this.EnableConfigureTerminalButton();
    }

    private void parameterValueComponentI401F_3_ParameterResultNotified(
        object sender,
        ParameterResultEventArgs e)
    {
      // A notification with no value or with an error leaves the stored bit unchanged, so the
      // switch image is not updated.
      if (e?.ParameterResult?.ParameterValue?.Value == null)
      {
        return;
      }

      if (e.ParameterResult.HasError)
      {
        return;
      }

      // Convert.ToByte throws OverflowException for values above 255. BitArray numbers bits from
      // the least significant bit, so for a value of 6 (binary 110), bit 0 is false.
      byte value = Convert.ToByte(e.ParameterResult.ParameterValue.Value);
      var bits = new BitArray(new [] { value });

      this.i401FS3Bit0Value = bits.Get(0);
      this.SetSwitch1();
    }

    private void parameterValueComponentI4020_1_ParameterResultNotified(
        object sender,
        ParameterResultEventArgs e)
    {
      if (e?.ParameterResult?.ParameterValue?.Value == null)
      {
        return;
      }

      if (e.ParameterResult.HasError)
      {
        return;
      }

      // A null value is caught above. Otherwise the stored value is replaced and the switch is
      // re-evaluated.
      this.i4020S1Value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);

      this.SetSwitch1();
    }

    private void SetSwitch1()
    {
      // The image stays as it is until both parameters have reported at least once.
      if (!this.i4020S1Value.HasValue || !this.i401FS3Bit0Value.HasValue)
      {
        return;
      }

      // The switch shows on only when 0x4020:1 is positive and bit 0 of 0x401F:3 is clear. For
      // example, 3 with a clear bit gives on, while 0, or any value with bit 0 set, gives off.
      if (this.i4020S1Value > 0 && this.i401FS3Bit0Value == false)
      {
        this.pictureBoxSwitch1.Image = Resource.Switch_2_on_50x75;
      }
      else
      {
        this.pictureBoxSwitch1.Image = Resource.Switch_2_off_50x75;
      }
    }
  }

}
