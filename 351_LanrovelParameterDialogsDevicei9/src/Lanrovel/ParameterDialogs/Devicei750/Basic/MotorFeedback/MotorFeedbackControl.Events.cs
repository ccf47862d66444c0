/*
 * Drives the motor feedback dialog: Initialize reads a set of device parameters through the index
 * parameter manager, caches their values in fields and sets the first expansion and visibility of
 * the panels. The parameter reader handlers then keep those cached values and the panel visibility
 * current as values arrive. RefreshControls is the one place that derives whether the
 * select-encoder, pole-position and cable-check buttons are enabled, from connection state, action
 * execution level, write protection and the cached feedback values. It runs at the end of
 * Initialize, on write-protection and connection changes and after several notifications. OnShow
 * subscribes to connection changes and OnHide removes that subscription, so the handler runs only
 * while the dialog is shown.
 */
namespace Lanrovel.ParameterDialogs.Devicei750.Basic.MotorFeedback
{
  using System;
  using System.Globalization;
  using System.Windows.Forms;
  using Engineering;
  using Engineering.ApplicationController.Contracts.Services;
  using Engineering.ConnectionManager.Contracts.Model;
  using Engineering.ConnectionManager.Contracts.Services;
  using Engineering.Device.ControllerPlatform.Gui;
  using Engineering.Encoder.Contracts.Services;
  using Engineering.Parameter.Contracts.Model;
  using Engineering.Parameter.Contracts.Services;
  using Engineering.WriteAccessProtection.Contracts.Model;
  using Gui.ParameterDialogs;
  using Model.Device;
  using ParameterDialogs.Devicei900.Basic.MotorFeedback;

  /// <summary>
  /// This is the main parameter dialog for configuring and controlling the motor feedback systems.
  /// </summary>
  public partial class MotorFeedbackControl : ParameterDialogBase
  {
    /// <exclude />
    public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
    {
      // Assigned before anything else because GetSupportedFeedbackType writes to this tracer when
      // a conversion fails.
      tracing = SystemManager.GetTracing(this);

      // Initialize
      base.Initialize(device, description, container);

      // Initialize Components
      this.calculationControlPanel0x2C40SubEq7.Initialize(device, "0x2C48:12", container);
      // These calculation panels also receive RefreshControls, OnShow and OnHide calls further
      // down, so a panel added here needs the same calls in each of those places.
      this.calculationControlFormula2Panel0x2C40Sub0Eq2.Initialize(device, "0x2C42:001", container);
      this.calculationControleExpandablePanelOct.Initialize(device, "0x2C4B:005", container);
      this.encoderMovementCalculationControlPanelEnDat.Initialize(device, "0x2C4C:007", container);

      this.devicei750VisualisationControl1.Initialize(device);

      this.indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
      this.applicationController = SystemManager.GetService<IApplicationController>();
      this.feedbackCommissioningService = SystemManager.GetService<IFeedbackCommissioningService>();
      this.connectionManager = SystemManager.GetService<IConnectionManager>();
      // Cached connection state. OnShow and the connection-changed handler refresh it, and
      // RefreshControls reads it for the pole-position and cable-check buttons, while the
      // select-encoder check queries the connection manager live.
      this.connectionState = this.connectionManager.GetConnectionState(device);
      this.parameter0x608FxSub1 = this.indexParameterManager.GetParameter(this.Device, new IndexId(24719, 1));

      // Disable button calculate if applies
      if (this.applicationController != null && this.applicationController.Switches.HasFlag(ApplicationSwitches.ViewOnlyMode))
      {
        // RefreshControls never sets Enabled on these calculate buttons, so in view-only mode they
        // stay disabled for the dialog's lifetime; the 0x2C40 handler changes only their Visible
        // state.
        this.buttonCalculate.Enabled = false;
        this.buttonCalculateP3.Enabled = false;
        this.buttonCalculateP4.Enabled = false;
        this.buttonCalculateP5.Enabled = false;
        this.buttonCalculateP7.Enabled = false;
      }

      // When this parameter does not exist, its panels are hidden and motorEncoderValue keeps its
      // initial value for all later visibility decisions.
      this.motorEncoderParameter = indexParameterManager.GetIndexParameter(device, 11330, 16);
      if (this.motorEncoderParameter != null)
      {
        this.GetMotorEncoderValue(this.indexParameterManager.Read(this.motorEncoderParameter));
      }
      else
      {
        this.panel0x2c48Sub16Eq0.Visible = false;
        this.panelParameter2C42Sub1AndCalculateButtonP7.Visible = this.panel_Eq7.Visible = false;
      }

      this.driveModeSelectionParameter = indexParameterManager.GetIndexParameter(device, 10277, 0);
      this.identificationStatusWordParameter = indexParameterManager.GetIndexParameter(device, 10290, 0);
      // The Get… helpers return without changing their field when the result is null, has an error
      // or carries no value, so a failed read leaves the status word at its previous value.
      var parameterResult = this.indexParameterManager.Read(this.identificationStatusWordParameter);
      this.GetIdentificationStatusWord(parameterResult);

      this.driveStatusWordParameter = indexParameterManager.GetIndexParameter(device, 24641, 0);
      parameterResult = this.indexParameterManager.Read(this.driveStatusWordParameter);
      this.GetDriveStatusWord(parameterResult);

      // for applying change update visibility of hipeface/DSL panel
      // Hiperface/DSL panel expandend only in one case
      bool tempBool = false;
      // Starts collapsed and is expanded only for a verified model value of 1 or for any
      // unverified value. For example, a verified DeviceValue of 4 leaves this panel collapsed and
      // sets tempBool, which later expands the SinCos panel, while an unverified value expands
      // this panel and leaves tempBool false.
      this.expandablePanelOctX109HiperfaceDsl.IsExpanded = false;
      IIndexParameter indexParameter = indexParameterManager.GetIndexParameter(device, 11743, 5);
      if (indexParameter != null)
      {
        var parameterResultTemp = indexParameterManager.Read(indexParameter);
        if (parameterResultTemp != null)
        {
          if (parameterResultTemp.ParameterValue?.Value != null && !parameterResultTemp.HasError)
          {
            if (parameterResultTemp.ParameterValue.IsVerified)
            {
              // The switch uses DeviceValue rather than Value, and only after IsVerified has been
              // checked.
              int encoderModelType = Convert.ToInt32(parameterResultTemp.ParameterValue.DeviceValue);
              switch (encoderModelType)
              {
                case 1:
                  // hiperface dsl
                  this.expandablePanelOctX109HiperfaceDsl.IsExpanded = true;
                  break;
                case 3:
                  // endat3
                case 4:
                  // ssi1V
                  tempBool = true;
                  break;
                default:
                  break;
              }
            }
            else
            {
              this.expandablePanelOctX109HiperfaceDsl.IsExpanded = true;
            }
          }
        }
      }

      IIndexParameter indexParameter1 = indexParameterManager.GetIndexParameter(device, 11743, 7);
      if (indexParameter1 != null)
      {
        var parameterResultTemp = indexParameterManager.Read(indexParameter1);
        if (parameterResultTemp != null)
        {
          if (parameterResultTemp.ParameterValue?.Value != null && !parameterResultTemp.HasError)
          {
            // Reached only with a non-null, error-free result.
            this.GetFunctionOfTerminalX109(parameterResultTemp);
          }
        }
      }

      // Due the compatibility reasons to GnC the ParameterReader behavior
      // the Parameter Display Names are directly assigned.
      this.parameterFormatter = SystemManager.GetService<IParameterFormater>();
      // The LED label text comes directly from the formatter rather than from the control's own
      // parameter binding.
      this.ledControl0x2C41Sub8P2.LabelText = this.parameterFormatter.GetParameterDisplayNameAfterColon(this.Device, new IndexId(11329, 8));

      this.expandablePanelCableCheck.IsExpanded = false;
      this.cableCheckIsSupportedParameter = this.indexParameterManager.GetIndexParameter(this.Device, 11364, 1);
      if (this.cableCheckIsSupportedParameter == null)
      {
        // The panel stays collapsed, gets the not-supported suffix on its title and is disabled,
        // so the user cannot open it on devices without this parameter.
        this.expandablePanelCableCheck.Text += " " + Resource.NotSupportedByThisDeviceVersion;
        this.expandablePanelCableCheck.Enabled = false;
      }

      this.expandablePanelPolePositionIdentification.IsExpanded = false;
      this.expandablePanelPolePositionMonitoring.IsExpanded = false;
      IIndexParameter parameter = indexParameterManager.GetIndexParameter(device, 11365, 1);
      // Shown only when the device exposes this parameter; no value is read.
      this.expandablePanelPolePositionMonitoring.Visible = parameter != null;

      // Show tooltips based on selected PPI method
      this.label360.Visible = true;
      // These defaults match the 360-electrical choice, and the next call resets panels and labels
      // from whichever radio button is actually checked.
      this.labelMinMovement.Visible = false;
      this.labelWithoutMovement.Visible = false;
      this.expandablePanel1SinCosHiperfaceSsiTtlX8.IsExpanded = tempBool;
      this.ChangePanelVisibilityBasedOnIdentificationMethod();

      IIndexParameter indexParameterI2tWaitingLevel = indexParameterManager.GetIndexParameter(device, 11361, 3);
      if (indexParameterI2tWaitingLevel != null)
      {
        var parameterResultI2tWaitingLevel = indexParameterManager.Read(indexParameterI2tWaitingLevel);
        // Called only when the parameter exists; ShowI2tWaitingLevel receives the result of the
        // read as returned.
        this.ShowI2tWaitingLevel(parameterResultI2tWaitingLevel);
      }

      if (this.motorEncoderParameter != null)
      {
        var parameterResult3 = this.indexParameterManager.Read(this.motorEncoderParameter);
        if (parameterResult3 != null)
        {
          if (parameterResult3.ParameterValue?.Value != null && !parameterResult3.HasError)
          {
            // Reads the same parameter a second time. On success it overwrites the value stored by
            // GetMotorEncoderValue, using an Int32 conversion instead of UInt16.
            this.motorEncoderValue = Convert.ToInt32(parameterResult3.ParameterValue.Value);
          }
        }
      }

      //Toggle of panels for EnDat3
      this.ToggleofPanelsforEnDat3();

      IIndexParameter indexParameter2 = indexParameterManager.GetIndexParameter(device, 11745, 1);
      if (indexParameter2 != null)
      {
        var parameterResultTemp = indexParameterManager.Read(indexParameter2);
        if (parameterResultTemp != null)
        {
          if (parameterResultTemp.ParameterValue?.Value != null && !parameterResultTemp.HasError)
          {
            // Stored before UpdateEnDat3AndHiperfaceDslExpansionState runs below; on a failed or
            // missing read the field keeps its previous value.
            this.parameter2DE1Sub1Value = Convert.ToInt32(parameterResultTemp.ParameterValue.Value);
          }
        }
      }

      this.UpdateEnDat3AndHiperfaceDslExpansionState();

      if (!Defines.ExistsParameter(this.Device, new IndexId(11339, 5)))
      {
        // Labels for a parameter the device does not have are hidden; otherwise they stay as
        // designed.
        this.labelMeasurementStep.Visible = false;
        this.label47.Visible = false;
      }

      if (!Defines.ExistsParameter(this.Device, new IndexId(11340, 9)))
      {
        this.label52.Visible = false;
        this.label56.Visible = false;
      }
      // Refresh controls
      this.RefreshControls();
    }

    /// <summary>
    /// Handles the mouse move for tool tip of disabled buttons.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="mouseEventArgs">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    private void HandleMouseMoveForDisabledButtonsToolTip(object sender, MouseEventArgs mouseEventArgs)
    {
      // Disabled WinForms controls raise no mouse events, so this handler is wired to the
      // containing panel and finds the button under the cursor with GetChildAtPoint. A sender that
      // is not a Panel is ignored.
      Panel panel = sender as Panel;
      if (panel == null)
      {
        return;
      }

      // Abort if button isn't disabled.
      Button disabledButton = panel.GetChildAtPoint(mouseEventArgs.Location) as Button;
      // isShown stops the tooltip being shown again on every mouse move over the same button. It
      // is cleared, and the tooltip hidden, once the cursor is over no visible button.
      if (disabledButton != null && disabledButton.Visible)
      {
        // Abort if tool tip is already shown
        if (!this.isShown)
        {
          string tooltipText = null;

          // Check disabled buttons to display tool tip
          if (disabledButton == this.buttonSelectEncoder)
          {
            tooltipText = Resource.ToolTipBtnSelectEncoder;

            if (this.connectionManager.GetConnectionState(this.Device) == ConnectionState.Online)
            {
              switch (this.supportedFeedbackType)
              {
                case 0:
                case 1:
                case 2:
                  // parameter0x2DDFSub5name is filled by the 0x2DDF handler from the first
                  // notification that carries a name, so before that notification it may be empty.
                  tooltipText = string.Format("{0}\n{1} = {2}", Resource.disabledBecause, this.parameter0x2DDFSub5name, this.supportedFeedbackType);
                  break;
                default:
                  if (!this.parameter0x6041Sub0Bit2value)
                  {
                    tooltipText = Resource.controllerMustBeInhibited;
                  }

                  break;
              }
            }
          }
          else if (disabledButton == this.buttonIdentifyPolePosition)
          {
            tooltipText = Resource.ToolTipButtonStartPPI;
          }
          else if (disabledButton == this.buttonExecuteCableCheck)
          {
            tooltipText = Resource.ToolTipButtonExecuteCableCheck;
          }

          // Buttons other than the three above leave the text null, so nothing is shown and
          // isShown stays false.
          if (tooltipText != null)
          {
            // Shown 18 pixels below the cursor, relative to the panel.
            this.toolTipForDisabledButtons.Show(tooltipText, panel, mouseEventArgs.Location.X, mouseEventArgs.Location.Y + 18);
            this.isShown = true;
          }
        }
      }
      else
      {
        this.toolTipForDisabledButtons.Hide(panel);
        this.isShown = false;
      }
    }

    /// <summary>
    /// Forwards to the shared tooltip handler, so any expandable panel wired here must hold the
    /// buttons as direct children for GetChildAtPoint to find them.
    /// </summary>
    private void ExpandablePanel_MouseMove(object sender, MouseEventArgs e)
    {
      this.HandleMouseMoveForDisabledButtonsToolTip(sender, e);
    }

    /// <summary>
    /// Expands the resolver panel from parameter0x2DDFSub6value when parameter0x2004Sub0value is 2,
    /// and from supportedFeedbackType otherwise. For example, parameter0x2004Sub0value 1 with
    /// supportedFeedbackType 2 expands it; parameter0x2004Sub0value 2 with parameter0x2DDFSub6value
    /// 0 collapses it.
    /// </summary>
    private void UpdateResolverPanel()
    {
      if (this.parameter0x2004Sub0value == 2)
      {
        if (this.parameter0x2DDFSub6value == 2)
        {
          this.expandablePanelResolverX7.IsExpanded = true;
        }
        else
        {
          this.expandablePanelResolverX7.IsExpanded = false;
        }
      }
      else
      {
        if (this.supportedFeedbackType == 2)
        {
          this.expandablePanelResolverX7.IsExpanded = true;
        }
        else
        {
          this.expandablePanelResolverX7.IsExpanded = false;
        }
      }
    }

    /// <summary>
    /// Called from parameter dialog framework when write protection state has change (and highers up to device offline)
    /// </summary>
    public override void OnUpdateWriteProtectionState()
    {
      base.OnUpdateWriteProtectionState();
      // Access is granted only with no write protection at all, and all three action buttons in
      // RefreshControls require it.
      this.isAccessGranted = this.ParameterDialogContainer.WriteProtectionState == WriteProtectionState.NoWriteProtection;          
      this.RefreshControls();
    }

    private Engineering.Action.Contracts.Services.IActionManager ActionManager
    {
      get
      {
        // Fetched lazily on first use and cached in actionManager afterwards.
        return this.actionManager ?? (this.actionManager = SystemManager.GetService<Engineering.Action.Contracts.Services.IActionManager>());
      }
    }
    
    /// <summary>
    /// Refreshes the controls.
    /// </summary>
    private void RefreshControls()
    {           
      // isActive ends true only when feedback is supported, the execution level is ClassBFull and
      // the device is either offline or online with a feedback type of 3 or more and
      // parameter0x6041Sub0Bit2value true. For example, online, type 3, flag true gives true;
      // online, type 2 gives false.
      bool isActive = false;
      if (this.feedbackCommissioningService != null && this.feedbackCommissioningService.FeedbackSupported(this.Device))
      {
          if (this.ActionManager.ExecutionLevel.Equals(Engineering.Action.Contracts.Services.ActionManagerExecutionLevel.ClassBFull))
          {
              isActive = true;

              // This check uses the live connection state, while the two buttons below use the
              // cached connectionState field.
              if (this.connectionManager.GetConnectionState(this.Device) == ConnectionState.Online)
              {
                  switch (this.supportedFeedbackType)
                  {
                      case 0:
                      case 1:
                      case 2:
                          isActive = false;
                          break;
                      default:
                          if (!this.parameter0x6041Sub0Bit2value)
                          {
                              isActive = false;
                          }

                          break;
                  }
              }
          }
      }

      this.buttonSelectEncoder.Enabled = isActive && this.isAccessGranted;
      
      // Pole-position identification needs the cached state to be Online, ClassBFull execution
      // level, write access, and an active feedback system of Resolver or Encoder.
      this.buttonIdentifyPolePosition.Enabled = ((ConnectionState.Online == this.connectionState) && (this.ActionManager.ExecutionLevel.Equals(Engineering.Action.Contracts.Services.ActionManagerExecutionLevel.ClassBFull) && this.isAccessGranted) 
                                                && ((this.ActiveMotorFeedbackSystem == MotorFeedbackSystem.Resolver) || (this.ActiveMotorFeedbackSystem == MotorFeedbackSystem.Encoder)));

      this.buttonExecuteCableCheck.Enabled = ((ConnectionState.Online == this.connectionState)
                                              && (this.ActionManager.ExecutionLevel.Equals(Engineering.Action.Contracts.Services.ActionManagerExecutionLevel.ClassBFull) && this.isAccessGranted));

      // Recomputed on every refresh; isWritable uses the same test as isAccessGranted.
      this.isViewOnlyMode = Engineering.SystemManager.GetService<IApplicationController>()?.IsSwitchSet(ApplicationSwitches.ViewOnlyMode) ?? false;
      this.isWritable = this.ParameterDialogContainer.WriteProtectionState == WriteProtectionState.NoWriteProtection;
      // The child calculation panels are refreshed after this dialog's own flags have been
      // updated.
      this.calculationControleExpandablePanelOct.RefreshControls();
      this.calculationControlFormula2Panel0x2C40Sub0Eq2.RefreshControls();
      this.calculationControlPanel0x2C40SubEq7.RefreshControls();
      this.encoderMovementCalculationControlPanelEnDat.RefreshControls();
    }

    private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
    {
      // Re-queries the state for this dialog's device; the event arguments are not inspected.
      this.connectionState = this.connectionManager.GetConnectionState(this.Device);
      this.RefreshControls();
    }

    /// <summary>
    /// Changes the panel visibility based on identification method.
    /// </summary>
    private void ChangePanelVisibilityBasedOnIdentificationMethod()
    {
      // Exactly one branch runs, so one panel or neither panel shows, and exactly one of the three
      // hint labels is visible.
      if (this.radioButton360Electrical.Checked)
      {
        this.panel360Electrical.Visible = true;
        this.panelWithMinMovement.Visible = false;
        this.label360.Visible = true;
        this.labelMinMovement.Visible = false;
        this.labelWithoutMovement.Visible = false;
      }
      else if (this.radioButtonWithMinMovement.Checked)
      {
        this.panel360Electrical.Visible = false;
        this.panelWithMinMovement.Visible = true;
        this.label360.Visible = false;
        this.labelMinMovement.Visible = true;
        this.labelWithoutMovement.Visible = false;
      }
      else
      {
        this.panel360Electrical.Visible = false;
        this.panelWithMinMovement.Visible = false;
        this.label360.Visible = false;
        this.labelMinMovement.Visible = false;
        this.labelWithoutMovement.Visible = true;
      }
    }

    /// <summary>
    /// Called from framework when the dialog is showed.
    /// </summary>
    public override void OnShow()
    {
      // The visualisation control is shown before the base dialog and the calculation panels.
      this.devicei750VisualisationControl1.OnShow();

      base.OnShow();
      this.calculationControleExpandablePanelOct.OnShow();
      this.calculationControlFormula2Panel0x2C40Sub0Eq2.OnShow();
      this.calculationControlPanel0x2C40SubEq7.OnShow();
      this.encoderMovementCalculationControlPanelEnDat.OnShow();
      // Each OnShow adds one handler and each OnHide removes one, so the two must stay paired to
      // avoid duplicate calls. The state is then re-read because changes made while hidden were
      // not received.
      this.connectionManager.ConnectionStateChanged += this.ConnectionManager_ConnectionStateChanged;
      this.connectionState = this.connectionManager.GetConnectionState(this.Device);
    }

    /// <summary>
    /// Called from framework when the dialog is hidded.
    /// </summary>
    public override void OnHide()
    {
      this.devicei750VisualisationControl1.OnHide();

      base.OnHide();
      this.calculationControleExpandablePanelOct.OnHide();
      this.calculationControlFormula2Panel0x2C40Sub0Eq2.OnHide();
      this.calculationControlPanel0x2C40SubEq7.OnHide();
      this.encoderMovementCalculationControlPanelEnDat.OnHide();
      this.connectionManager.ConnectionStateChanged -= this.ConnectionManager_ConnectionStateChanged;
    }

    /// <summary>
    /// Called from parameter reader framework when a parameter has a valid value in editmode.
    /// </summary>
    /// <param name="sender">object that has sent the event</param>
    /// <param name="e">all event data to parameter value, type, index, subindex, value</param>
    private void ParameterValueComponent0x2C40Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      // Missing or erroneous results leave every panel as it is.
      if (e == null || e.ParameterResult?.ParameterValue?.Value == null)
      {
        return;
      }

      if (e.ParameterResult.HasError)
      {
        return;
      }

      int parametervalue = -1;
      if (e.ParameterResult.ParameterValue.IsVerified)
      {
        // An unverified value leaves parametervalue at -1, which reaches the default case unless a
        // MotorFeedbackProcessingType member has that value.
        parametervalue = System.Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
      }

      // Each case sets the visibility of every Eq panel, so a panel added later must be set in
      // every case. The default case and a few others leave some calculate buttons unchanged,
      // so those keep their earlier state.
      switch (parametervalue)
      {
        case (int)MotorFeedbackProcessingType.SinCosAbsolute:
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = true;
          // The 2C46 panel and the calculate button are mutually exclusive on motorEncoderValue.
          // For example, a value of 1 shows the button and hides the panel, and any other value
          // does the reverse.
          this.panelParameter2C46Sub0.Visible = this.motorEncoderValue != 1;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;

          this.buttonCalculate.Visible = this.motorEncoderValue == 1;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;
        case (int)MotorFeedbackProcessingType.Resolver:
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = true;
          this.buttonCalculate.Visible = this.motorEncoderValue == 1;
          this.panelParameter2C46Sub0.Visible = this.motorEncoderValue != 1;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;

          // Only the resolver case switches this pair of 0x2C42 sub 16 panels, again split on
          // motorEncoderValue == 1.
          this.panel2C42Sub16VisibleElseP2.Visible = this.motorEncoderValue == 1;
          this.panel2C42Sub16EqRotaryOrNotExist.Visible = this.motorEncoderValue != 1;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;
        case (int)MotorFeedbackProcessingType.hallSensorsAndEncoderTracks:
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = false;
          this.panelParameter2C46Sub0.Visible = this.motorEncoderValue != 1;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
          this.buttonCalculateP3.Visible = this.motorEncoderValue == 1;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;
        case (int)MotorFeedbackProcessingType.Hall:
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = true;
          this.panelParameter2C46Sub0.Visible = false;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = false;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
          this.buttonCalculateP4.Visible = this.motorEncoderValue == 1;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;

        case (int)MotorFeedbackProcessingType.SinCosIncremental:
          // This is the one case that hides the common parameters panel, and it uses the P5
          // variant of the 2C42 panel instead of the standard one.
          this.panelCommonParameters.Visible = false;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = false;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = true;
          this.buttonCalculateP5.Visible = this.motorEncoderValue == 1;
          this.panelParameter2C46Sub0.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;

        case (int)MotorFeedbackProcessingType.EncoderEnDat3:
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
          this.panelParameter2C46Sub0.Visible = this.motorEncoderValue != 1;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;

        case (int)MotorFeedbackProcessingType.TemperatureSensor:
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = false;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
          this.buttonCalculateP7.Visible = this.motorEncoderValue == 1;
          this.panelParameter2C46Sub0.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = false;
          break;

        default:
        {
          this.panelCommonParameters.Visible = true;
          this.panel0x2C40Sub0Eq1.Visible = false;
          this.panel0x2C40Sub0Eq2.Visible = false;
          this.panel0x2C40Sub0Eq3.Visible = false;
          this.panel0x2C40Sub0Eq4.Visible = false;
          this.panel0x2C40Sub0Eq5.Visible = false;
          this.panel0x2C40Sub0Eq6.Visible = false;
          this.panel0x2C40Sub0Eq7.Visible = false;
          this.panel0x2C40Sub0EqElse.Visible = true;
          this.panelParameter2C42Sub1AndCalculateButton.Visible = false;
          this.panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
          // Unlike the other cases, the default shows the 2C46 panel when motorEncoderValue equals
          // 1.
          this.panelParameter2C46Sub0.Visible = this.motorEncoderValue == 1;
          break;
        }
      }

      // Refreshed afterwards so button enabling reflects the newly visible panels.
      this.RefreshControls();
    }

    /// <summary>
    /// Called from parameter reader framework when a parameter has a valid value in editmode.
    /// </summary>
    /// <param name="sender">object that has sent the event</param>
    /// <param name="e">all event data to parameter value, type, index, subindex, value</param>
    private void ParameterValueComponent0x2C41Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError)
      {
        return;
      }

      int parametervalue = -1;
      if (e.ParameterResult.ParameterValue.IsVerified)
      {
        parametervalue = System.Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
      }

      // Only a verified value of exactly 1 turns the LED on; unverified values map to -1 and
      // switch it off.
      this.ledControl0x2C41Sub8P2.LedState = parametervalue == 1;
    }

    /// <summary>
    /// Called from parameter reader framework when a parameter has a valid value in editmode.
    /// </summary>
    /// <param name="sender">object that has sent the event</param>
    /// <param name="e">all event data to parameter value, type, index, subindex, value</param>
    private void ParameterValueComponent0x2DDFSub5_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      if (e?.ParameterResult == null || e.ParameterResult.HasError || e.ParameterResult.ParameterValue?.Value == null)
      {
        return;
      }

      // Any exception from the conversion, the resolver update or the refresh is swallowed, so the
      // visibility block below still runs.
      try
      {
        this.GetSupportedFeedbackType(e.ParameterResult);
        this.UpdateResolverPanel();

        if (string.IsNullOrWhiteSpace(this.parameter0x2DDFSub5name))
        {
          // The name is captured from the first notification only and reused for the
          // disabled-button tooltip.
          this.parameter0x2DDFSub5name = e.ParameterResult.Parameter.FullName;
        }

        this.RefreshControls();
      }
      catch
      {
      }

      try
      {
        // These controls show when the value is unverified or the feedback type is 1, and are
        // hidden for every other verified type.
        if ((!e.ParameterResult.ParameterValue.IsVerified) || this.supportedFeedbackType == 1)
        {
          this.parameterControl0x2DE1Sub1.Visible = true;
          this.parameterControl0x2DDFSub7.Visible = true;
          this.panel2DE1Sub1Information.Visible = true;
        }
        else
        {
          this.parameterControl0x2DE1Sub1.Visible = false;
          this.parameterControl0x2DDFSub7.Visible = false;
          this.panel2DE1Sub1Information.Visible = false;
        }
      } 
      catch
      {
      }
    }

    /// <summary>
    /// Called from parameter reader framework when a parameter has a valid value in editmode.
    /// </summary>
    /// <param name="sender">object that has sent the event</param>
    /// <param name="e">all event data to parameter value, type, index, subindex, value</param>
    private void ParameterValueComponent0x6041Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
    {
      // Only verified values are used here; an unverified value leaves the previous flag in place.
      if (e == null || e.ParameterResult?.ParameterValue?.Value == null || e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
      {
        return;
      }

      // Shift binds tighter than the AND, so this extracts bit 2. For example, 39 gives 39 >> 2 =
      // 9 and 9 & 1 = 1, so the flag is false; 35 gives 8 & 1 = 0, so the flag is true.
      // RefreshControls then enables encoder selection only while the flag is true.
      uint parametervalue = Convert.ToUInt32(e.ParameterResult.ParameterValue.Value, CultureInfo.InvariantCulture) >> 2 & 1;
      this.parameter0x6041Sub0Bit2value = parametervalue == 0;
      this.RefreshControls();
    }

    /// <summary>
    /// Reads the motor encoder value from the given parameter result.
    /// </summary>
    /// <param name="parameterResult">The parameter result.</param>
    private void GetMotorEncoderValue(IParameterResult parameterResult)
    {
      if (parameterResult == null || parameterResult.ParameterValue?.Value == null || parameterResult.HasError)
      {
        return;
      }

      try
      {
        // Negative values, values above 65535 or non-numeric values throw, and the catch keeps the
        // previous motorEncoderValue.
        this.motorEncoderValue = Convert.ToUInt16(parameterResult.ParameterValue.Value);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Reads the identification status word from the given parameter result.
    /// </summary>
    /// <param name="parameterResult">The parameter result.</param>
    private void GetIdentificationStatusWord(IParameterResult parameterResult)
    {
      if (parameterResult == null || parameterResult.ParameterValue?.Value == null || parameterResult.HasError)
      {
        return;
      }

      try
      {
        // The conversion uses the invariant culture; a value that does not fit a 16-bit unsigned
        // word keeps the previous status word.
        this.identificationStatusWord = Convert.ToUInt16(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Reads the drive status word from the given parameter result.
    /// </summary>
    /// <param name="parameterResult">The parameter result.</param>
    private void GetDriveStatusWord(IParameterResult parameterResult)
    {
      if (parameterResult == null || parameterResult.ParameterValue?.Value == null || parameterResult.HasError)
      {
        return;
      }

      try
      {
        // Same pattern as the identification word: a failed conversion keeps the previous drive
        // status word.
        this.driveStatusWord = Convert.ToUInt16(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Reads the supported feedback type from the given parameter result.
    /// </summary>
    /// <param name="parameterResult">The parameter result.</param>
    private void GetSupportedFeedbackType(IParameterResult parameterResult)
    {
      try
      {
        // The method relies on the caller's null and error checks. Values outside 0 to 255 or
        // non-numeric values are traced at debug level, and supportedFeedbackType keeps its
        // previous value.
        this.supportedFeedbackType = Convert.ToByte(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
      }
      catch
      {
        tracing.Debug("Value conversion error related to: {0}", new object[] { "supportedFeedbackType" });
      }
    }

    /// <summary>
    /// Gets the display text of a selection value of the given parameter.
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    /// <param name="selectionValue">The selection value.</param>
    /// <returns>The value text, or the value itself if no text is found.</returns>
    internal static string GetValueText(IParameter parameter, int selectionValue)
    {
      // Falls back to the number formatted with the regional settings when the parameter is null,
      // has no allowed-value list, or no entry matches.
      string valueText = selectionValue.ToString(CultureSettings.RegionalSettings);
      IAllowedValueList allowedValueList = parameter?.Option as IAllowedValueList;
      if (allowedValueList == null || allowedValueList.AllowedValues == null)
      {
        return valueText;
      }

      // The first allowed value whose DeviceValue converts to selectionValue supplies the text.
      // For example, with selection 3 and an entry whose DeviceValue is 3, that entry's ValueText
      // is returned; entries whose DeviceValue cannot be converted are skipped.
      foreach (IParameterValue allowedValue in allowedValueList.AllowedValues.Keys)
      {
        try
        {
          if (Convert.ToInt32(allowedValue.DeviceValue) == selectionValue)
          {
            valueText = allowedValue.ValueText;
            break;
          }
        }
        catch
        {
        }
      }

      return valueText;
    }
  }
}
