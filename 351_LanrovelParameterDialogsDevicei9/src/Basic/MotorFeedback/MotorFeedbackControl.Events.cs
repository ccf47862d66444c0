/*
 * Builds and keeps up to date a motor feedback parameter dialog for one device. Initialize reads a
 * series of device parameters through the index parameter manager and stores their values in
 * fields, then uses them to set images, label texts and which panels are visible or expanded.
 * RefreshControls then works out from those fields which buttons are enabled. OnShow and OnHide
 * pass showing and hiding on to the embedded calculation controls and attach or detach the
 * connection state handler. RefreshControls runs again on connection changes, write-protection
 * changes and movement strategy notifications. Initialize must run before OnShow, because it is
 * what assigns connectionManager.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.GuiToolbox;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Windows.Media;
using Lanrovel.Engineering.Action.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Encoder.Contracts.Services;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.Common;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using CheckBox = System.Windows.Forms.CheckBox;
using ColorConverter = System.Windows.Media.ColorConverter;
using DataGrid = System.Windows.Controls.DataGrid;
using Panel = System.Windows.Forms.Panel;
using PictureBox = System.Windows.Forms.PictureBox;
using RadioButton = System.Windows.Forms.RadioButton;
using Size = System.Drawing.Size;
using Label = System.Windows.Forms.Label;
using Lanrovel.Engineering.ApplicationController.Contracts;
using Lanrovel.Engineering.Motor.Contracts;
using Lanrovel.Engineering.Encoder.Contracts;
using Lanrovel.Engineering.Action.Contracts;
using Variant = Lanrovel.ParameterDialogs.Devicei900.Variant;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Model;
using Lanrovel.Gui.ApplicationDialogs;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorFeedback
{
    public partial class MotorFeedbackControl : ParameterDialogBase
    {
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            // The tracing object is fetched before base initialization, so it is already set while
            // the base class initializes.
            tracing = SystemManager.GetTracing(this);

            base.Initialize(device, description, container);

            // Each embedded calculation control is given the device, the parameter index it works
            // on and the container. These same four controls later receive OnShow, OnHide and
            // RefreshControls in turn.
            calculationControlPanel0x2C40SubEq7.Initialize(device, "0x2C48:12", container);
            calculationControlFormula2Panel0x2C40Sub0Eq2.Initialize(device, "0x2C42:001", container);
            calculationControleExpandablePanelOct.Initialize(device, "0x2C4B:005", container);
            encoderMovementCalculationControlPanelEnDat.Initialize(device, "0x2C4C:007", container);

            devicei900VisualizationControl.Initialize(Device);

            // The service references are stored in fields for later use. applicationController and
            // feedbackCommissioningService are null-checked where they are used, while
            // connectionManager is used directly on the next line.
            indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
            applicationController = SystemManager.GetService<IApplicationController>();
            feedbackCommissioningService = SystemManager.GetService<IFeedbackCommissioningService>();
            connectionManager = SystemManager.GetService<IConnectionManager>();
            // The connection state is captured here so that RefreshControls has a value before
            // OnShow runs. It is read again in OnShow and whenever the ConnectionStateChanged
            // handler fires.
            connectionState = connectionManager.GetConnectionState(device);

            // Only the DC variant gets the DC image. Every other variant falls to the standard
            // X109 image, and both picture boxes always show the same image.
            deviceVarient = i950VariantProvider.GetVariant(device);
            if (deviceVarient == Variant.i950DC)
            {
                pictureBox19.Image = Resource.i900_DC_X109_125x150;
                pictureBoxI900X109.Image = Resource.i900_DC_X109_125x150;
            }
            else
            {
                pictureBox19.Image = Resource.i900_X109_125x150;
                pictureBoxI900X109.Image = Resource.i900_X109_125x150;
            }

            // The text before the colon of each parameter's display name becomes the label text.
            label39.Text = Defines.GetParameterDisplayNameInFrontOfColon(device, new IndexId(NM_0x2DE1.Index, 1));
            label46.Text = Defines.GetParameterDisplayNameInFrontOfColon(device, new IndexId(NM_0x2DDF.Index, 7));

            // The label's current text is the format template, and its placeholders receive the
            // name after the colon of 0x2DE1:1 and the full name of value 10 (value 11 for
            // label24). Because the template is replaced by the result, the placeholders are gone
            // after this call.
            labelMessageInfo.Text = string.Format(labelMessageInfo.Text,
                                                  Defines.GetParameterDisplayNameAfterColon(Device, new IndexId(NM_0x2DE1.Index, 1)),
                                                  Defines.GetParameterFullValueName(Device, new IndexId(NM_0x2DE1.Index, 1), 10));
            label24.Text = string.Format(label24.Text,
                                         Defines.GetParameterDisplayNameAfterColon(Device, new IndexId(NM_0x2DE1.Index, 1)),
                                         Defines.GetParameterFullValueName(Device, new IndexId(NM_0x2DE1.Index, 1), 11));

            // Storing here the 0x608F:001 parameter
            parameter0x608FxSub1 = indexParameterManager.GetParameter(Device, new IndexId(NM_0x608F.Index, 1));

            // In view-only mode all five calculate buttons are disabled here. Their visibility is
            // still decided later by the movement strategy handler.
            if (applicationController != null)
            {
                if (applicationController.Switches.HasFlag(ApplicationSwitches.ViewOnly))
                {
                    buttonCalculate.Enabled = false;
                    buttonCalculateP3.Enabled = false;
                    buttonCalculateP4.Enabled = false;
                    buttonCalculateP5.Enabled = false;
                    buttonCalculateP7.Enabled = false;
                }
            }

            // Sub-index 16 of 0x2C42 supplies motorEncoderValue. When that parameter does not
            // exist, the panels that depend on it are hidden and motorEncoderValue keeps its
            // previous value.
            motorEncoderParameter = indexParameterManager.GetIndexParameter(device, 0x2C42, 16);
            if (motorEncoderParameter != null)
            {
                GetMotorEncoderValue(indexParameterManager.Read(motorEncoderParameter));
            }
            else
            {
                panel0x2c48Sub16Eq0.Visible = false;
                panelParameter2C42Sub1AndCalculateButtonP7.Visible = panel_Eq7.Visible = false;
            }

            // The drive mode parameter is only stored here; it is not read in this method.
            driveModeSelectionParameter = indexParameterManager.GetIndexParameter(device, 0x2825, 0);

            // GetIdentificationStatusWord ignores a null or failed result, so
            // identificationStatusWord keeps its previous value in that case.
            identificationStatusWordParameter = indexParameterManager.GetIndexParameter(device, 0x2832, 0);
            IParameterResult statusWordResult = indexParameterManager.Read(identificationStatusWordParameter);
            GetIdentificationStatusWord(statusWordResult);

            // The drive status word from 0x6041 is read the same way into driveStatusWord.
            driveStatusWordParameter = indexParameterManager.GetIndexParameter(device, NM_0x6041.Index, NM_0x6041.Sub0);
            statusWordResult = indexParameterManager.Read(driveStatusWordParameter);
            GetDriveStatusWord(statusWordResult);

            // Initialize panel visibility and 0x2DDF:005 value 
            var isSlotAResolverExpaned = false;
            // Only a verified, error-free value of 0x2DDF:5 changes the panels. A null parameter,
            // a null result, a null value or an error leaves the resolver panel as it is, and the
            // local flag stays false.
            IIndexParameter parameter = indexParameterManager.GetIndexParameter(device, NM_0x2DDF.Index, NM_0x2DDF.Sub5);
            if (parameter != null)
            {
                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                if (parameterResult != null)
                {
                    if (parameterResult.ParameterValue?.Value != null &&
                        !parameterResult.HasError)
                    {
                        if (parameterResult.ParameterValue.IsVerified)
                        {
                            GetSupportedFeedbackType(parameterResult);
                            // The switch uses supportedFeedbackType after GetSupportedFeedbackType
                            // has been called. With 2 the resolver panel expands. With 3 or 4 the
                            // resolver panel collapses and the flag is set so that the
                            // SinCos/Hiperface/SSI/TTL panel expands further down. Any other value
                            // just collapses the resolver panel.
                            switch (supportedFeedbackType)
                            {
                                case 2:
                                    expandablePanelSlotAResolver.IsExpanded = true;
                                    break;
                                case 3:
                                case 4:
                                    expandablePanelSlotAResolver.IsExpanded = false;
                                    isSlotAResolverExpaned = true;
                                    break;
                                default:
                                    expandablePanelSlotAResolver.IsExpanded = false;
                                    break;
                            }

                        }
                        else
                        {
                            // An unverified value collapses the resolver panel without setting the
                            // flag.
                            expandablePanelSlotAResolver.IsExpanded = false;
                        }
                    }
                }
            }

            // Sub-index 7 of 0x2DDF is passed to GetFunctionOfTerminalX109 only when it was read
            // without error and has a value.
            parameter = indexParameterManager.GetIndexParameter(device, NM_0x2DDF.Index, NM_0x2DDF.Sub7);
            if (parameter != null)
            {
                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                if (parameterResult != null)
                {
                    if (parameterResult.ParameterValue?.Value != null &&
                        !parameterResult.HasError)
                    {
                        GetFunctionOfTerminalX109(parameterResult);
                    }
                }
            }

            ledControl0x2C41Sub8P2.LabelText = Defines.GetParameterDisplayNameAfterColon(Device, new IndexId(NM_0x2C41.Index, NM_0x2C41.Sub8));

            expandablePanelCableCheck.IsExpanded = false;

            // When 0x2C64:1 is missing, the cable check panel gets a not-supported suffix on its
            // title and is disabled. The suffix is appended once for each time Initialize runs.
            cableCheckIsSupportedParameter = indexParameterManager.GetIndexParameter(Device, 0x2C64, 1);
            if (cableCheckIsSupportedParameter == null)
            {
                expandablePanelCableCheck.Text += " " + Resource.NotSupportedByThisDeviceVersion;
                expandablePanelCableCheck.Enabled = false;
            }

            expandablePanelPolePositionIdentification.IsExpanded = false;
            expandablePanelPolePositionMonitoring.IsExpanded = false;
            // The pole position monitoring panel is shown only when parameter 0x2C65:1 exists on
            // this device.
            expandablePanelPolePositionMonitoring.Visible = indexParameterManager.GetIndexParameter(device, 0x2C65, 1) != null;

            // These default label states are overwritten by
            // ChangePanelVisibilityBasedOnIdentificationMethod two lines further on, according to
            // which radio button is checked.
            label360.Visible = true;
            labelMinMovement.Visible = false;
            labelWithoutMovement.Visible = false;

            // The flag set by the 0x2DDF:5 switch is applied here, so feedback types 3 and 4 open
            // this panel.
            expandablePanelSlotASinCosHiperfaceSsiTtl.IsExpanded = isSlotAResolverExpaned;
            ChangePanelVisibilityBasedOnIdentificationMethod();

            // The result of 0x2C61:3 is passed to ShowI2tWaitingLevel without any null or error
            // check here.
            parameter = indexParameterManager.GetIndexParameter(device, 0x2C61, 3);
            if (parameter != null)
            {
                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                ShowI2tWaitingLevel(parameterResult);
            }

            // Whether 0x2630:3 exists decides whether the HTL panel is shown at all. Its value
            // goes into parameter2630Sub3Value; if conversion fails, the exception is swallowed
            // and the field keeps its previous value.
            parameter = indexParameterManager.GetIndexParameter(device, 0x2630, 3);
            if (parameter != null)
            {
                expandablePanelSlotAHTL.Visible = true;

                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                if (parameterResult != null)
                {
                    if (parameterResult.ParameterValue?.Value != null &&
                        !parameterResult.HasError)
                    {
                        try
                        {
                            parameter2630Sub3Value = Convert.ToInt32(parameterResult.ParameterValue.Value);
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }
            }
            else
            {
                expandablePanelSlotAHTL.Visible = false;
            }

            // The text is reset first so that it stays empty when 0x2DDF:5 does not exist.
            parameter0x2DDFSub005ValueTextOfValue7 = string.Empty;
            parameter = indexParameterManager.GetIndexParameter(device, NM_0x2DDF.Index, NM_0x2DDF.Sub5);
            if (parameter != null)
            {
                // GetValueText returns the allowed-value text whose device value is 7. If there is
                // none, it returns the digit 7 in regional formatting.
                parameter0x2DDFSub005ValueTextOfValue7 = GetValueText(parameter, 7);

                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                if (parameterResult != null)
                {
                    if (parameterResult.ParameterValue?.Value != null &&
                        !parameterResult.HasError)
                    {
                        try
                        {
                            parameter2DDFSub5Value = Convert.ToInt32(parameterResult.ParameterValue.Value);
                            // The HTL panel is expanded only when 0x2DDF:5 equals 7. This does not
                            // depend on the visibility set from 0x2630:3 above.
                            expandablePanelSlotAHTL.IsExpanded = parameter2DDFSub5Value == 7;
                        }
                        catch
                        {
                            // ignored
                        }
                    }
                }
            }

            // The motor encoder parameter is read a second time and motorEncoderValue is
            // overwritten, now through Int32 conversion, before ToggleofPanelsforEnDat3 runs.
            if (motorEncoderParameter != null)
            {
                IParameterResult parameterResult = indexParameterManager.Read(motorEncoderParameter);
                if (parameterResult != null)
                {
                    if (parameterResult.ParameterValue?.Value != null &&
                        !parameterResult.HasError)
                    {
                        motorEncoderValue = Convert.ToInt32(parameterResult.ParameterValue.Value);
                    }
                }
            }
            ToggleofPanelsforEnDat3();

            // parameter2DE1Sub1Value is filled only from an error-free result that has a value;
            // otherwise it keeps its previous value.
            parameter = indexParameterManager.GetIndexParameter(device, NM_0x2DE1.Index, NM_0x2DE1.Sub1);
            if (parameter != null)
            {
                IParameterResult parameterResult = indexParameterManager.Read(parameter);
                if (parameterResult != null)
                {
                    if (parameterResult.ParameterValue?.Value != null
                        && !parameterResult.HasError)
                    {
                        parameter2DE1Sub1Value= Convert.ToInt32(parameterResult.ParameterValue.Value);
                    }
                }
            }

            // This call runs after every cached field above has been assigned.
            UpdateEnDat3AndHiperfaceDslExpansionState();

            // When these parameters are absent, their labels are hidden rather than left showing
            // without a value.
            if (!Defines.ExistsParameter(Device, new IndexId(0x2C4B, 5)))
            {
                labelMeasurementStep.Visible = false;
                label47.Visible = false;
            }

            if (!Defines.ExistsParameter(Device, new IndexId(0x2C4C, 9)))
            {
                label52.Visible = false;
                label56.Visible = false;
            }

            // A final refresh makes the button states match the fields collected above and the
            // current write-protection state.
            RefreshControls();
        }

        public override void OnShow()
        {
            // The visualization control is shown before the base dialog, and the calculation
            // controls after it.
            devicei900VisualizationControl.OnShow();

            base.OnShow();

            calculationControleExpandablePanelOct.OnShow();
            calculationControlFormula2Panel0x2C40Sub0Eq2.OnShow();
            calculationControlPanel0x2C40SubEq7.OnShow();
            encoderMovementCalculationControlPanelEnDat.OnShow();
            // Each OnShow adds one subscription, and OnHide removes one. Calling OnShow twice
            // without OnHide in between would attach the handler twice, so RefreshControls would
            // run twice for each event.
            connectionManager.ConnectionStateChanged += ConnectionManager_ConnectionStateChanged;
            // The state is read again because it may have changed while the dialog was hidden.
            // RefreshControls is not called here, so the buttons pick up the new state at the next
            // refresh.
            connectionState = connectionManager.GetConnectionState(Device);
        }

        public override void OnHide()
        {
            // This mirrors OnShow in the same order and detaches the handler that OnShow attached.
            devicei900VisualizationControl.OnHide();

            base.OnHide();

            calculationControleExpandablePanelOct.OnHide();
            calculationControlFormula2Panel0x2C40Sub0Eq2.OnHide();
            calculationControlPanel0x2C40SubEq7.OnHide();
            encoderMovementCalculationControlPanelEnDat.OnHide();
            connectionManager.ConnectionStateChanged -= ConnectionManager_ConnectionStateChanged;
        }

        public override void OnUpdateWriteProtectionState()
        {
            base.OnUpdateWriteProtectionState();
            // Button enabled states depend on the write-protection state, so they are recomputed
            // after the base class updates it.
            RefreshControls();
        }

        internal static string GetValueText(IParameter parameter, int selectionValue)
        {
            // The fallback text is the number formatted with the regional culture. It is returned
            // when the parameter is null, has no allowed-value list, or no allowed value matches.
            string valueText = selectionValue.ToString(CultureSettings.RegionalSettings);

            if (parameter?.Option is IAllowedValueList parameterOptions && parameterOptions.AllowedValues != null)
            {
                // The first key whose device value converts to selectionValue supplies the text.
                // Keys that cannot be converted to Int32 are skipped. For example, with
                // selectionValue 7 and keys whose device values are 3 and 7, the text of the
                // second key is returned.
                foreach (var allowedValue in parameterOptions.AllowedValues.Keys)
                {
                    try
                    {
                        int value = Convert.ToInt32(allowedValue.DeviceValue);

                        if (value != selectionValue)
                        {
                            continue;
                        }

                        valueText = allowedValue.ValueText;
                        break;
                    }
                    catch
                    {
                        // ignored
                    }
                }
            }
            return valueText;
        }

        /// <summary>
        /// The action manager is fetched on first access and cached. If the service lookup returns
        /// null, it is looked up again on the next access.
        /// </summary>
        private IActionManager ActionManager => actionManager ?? (actionManager = SystemManager.GetService<IActionManager>());


        //This function is used to set the states of the relevant controls on this config.based on the conditions
        private void RefreshControls()
        {
            // Both flags start false. They can become true only when feedback is supported, the
            // execution level is EnabledByAllowedRoles, and the connection state is Connected or
            // Disconnected. Any other connection state leaves both false.
            bool enabledHTLencoder = false;
            bool enabledSinCos = false;
            bool writable = ParameterDialogContainer.WriteProtectionState == WriteProtectionState.NoProtection;

            if (feedbackCommissioningService != null && feedbackCommissioningService.FeedbackSupported(Device))
            {
                if (ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.EnabledByAllowedRoles))
                {
                    if (connectionState == ConnectionState.Connected)
                    {
                        // Online, this flag (which enables buttonSelectEncoder) ends up true only
                        // when supportedFeedbackType is not 0, 1 or 2 and isControllerInhibited is
                        // true. For example, type 3 with the controller inhibited gives true, type
                        // 3 without inhibit gives false, and type 2 always gives false.
                        enabledHTLencoder = true;

                        if (supportedFeedbackType == 0 || supportedFeedbackType == 1 || supportedFeedbackType == 2)
                        {
                            enabledHTLencoder = false;
                        }
                        else
                        {
                            if (isControllerInhibited == false)
                            {
                                enabledHTLencoder = false;
                            }
                        }
                        // Online, this flag (which enables buttonSelectHtlEncoder) ends up true
                        // only when supportedFeedbackType is 7 and the controller is inhibited.
                        enabledSinCos = true;

                        if (supportedFeedbackType != 7)
                        {
                            enabledSinCos = false;
                        }
                        else
                        {
                            if (isControllerInhibited == false)
                            {
                                enabledSinCos = false;
                            }
                        }

                    }
                    else if (connectionState == ConnectionState.Disconnected)
                    {
                        // When disconnected, both buttons are enabled whatever the feedback type,
                        // still subject to write protection.
                        enabledHTLencoder = true;
                        enabledSinCos = true;
                    }
                }
            }

            // The non-short-circuit & on two bools gives the same result as &&; both operands are
            // evaluated.
            buttonSelectEncoder.Enabled = enabledHTLencoder & writable;
            buttonSelectHtlEncoder.Enabled = enabledSinCos & writable;
            // Pole position identification needs a connected device, the allowed execution level,
            // no write protection, and an active feedback system of Resolver or Encoder.
            buttonIdentifyPolePosition.Enabled =
                (connectionState == ConnectionState.Connected && ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.EnabledByAllowedRoles)) & writable
                && (MotorFeedbackSystem.Resolver == this.ActiveMotorFeedbackSystem || MotorFeedbackSystem.Encoder == this.ActiveMotorFeedbackSystem);

            // & binds tighter than &&, so this reads as Connected && (level & writable), which has
            // the same truth value as requiring all three.
            buttonExecuteCableCheck.Enabled = connectionState == ConnectionState.Connected && ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.EnabledByAllowedRoles) & writable;
            // These two fields are recomputed on every refresh. A missing application controller
            // counts as not view-only.
            isViewOnlyMode = SystemManager.GetService<IApplicationController>()?.IsSwitchSet(ApplicationSwitches.ViewOnly) ?? false;

            isWritable = ParameterDialogContainer.WriteProtectionState == WriteProtectionState.NoProtection;
            // The embedded calculation controls refresh after this dialog's own buttons have been
            // set.
            calculationControleExpandablePanelOct.RefreshControls();
            calculationControlFormula2Panel0x2C40Sub0Eq2.RefreshControls();
            calculationControlPanel0x2C40SubEq7.RefreshControls();
            encoderMovementCalculationControlPanelEnDat.RefreshControls();
        }

        private void ConnectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            // The state is read from the connection manager rather than from the event arguments,
            // then every button state is recomputed.
            connectionState = connectionManager.GetConnectionState(Device);
            RefreshControls();
        }

        //Show the respective visibility of panel based on mentioned condition
        private void ParameterValueComponent0x2C40Sub0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Null or failed results are ignored and leave the panels as they are.
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            int movementStrategy = -1;

            // An unverified value keeps movementStrategy at -1, which selects the default branch.
            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                movementStrategy = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
            }

            // Each case shows exactly one of the 0x2C40 strategy panels (Eq1 to Eq7 or EqElse).
            // Controls that a case does not assign keep their previous visibility; for example,
            // case 1 does not touch the panel2C42Sub16 panels or buttonCalculateP3. Example:
            // strategy 2 with motorEncoderValue equal to Resolver shows buttonCalculate and
            // panel2C42Sub16VisibleElseP2, and hides panelParameter2C46Sub0.
            switch (movementStrategy)
            {
                case 1:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = true;
                    panelParameter2C42Sub1AndCalculateButton.Visible = true;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    panelParameter2C46Sub0.Visible = motorEncoderValue != (int)MotorFeedbackSystem.Resolver;
                    buttonCalculate.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                case 2:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = true;
                    panelParameter2C42Sub1AndCalculateButton.Visible = true;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    buttonCalculate.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panelParameter2C46Sub0.Visible = motorEncoderValue != (int)MotorFeedbackSystem.Resolver;
                    panel2C42Sub16VisibleElseP2.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panel2C42Sub16EqRotaryOrNotExist.Visible = motorEncoderValue != (int)MotorFeedbackSystem.Resolver;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                case 3:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = true;
                    panelParameter2C42Sub1AndCalculateButton.Visible = false;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    panelParameter2C46Sub0.Visible = motorEncoderValue != (int)MotorFeedbackSystem.Resolver;
                    buttonCalculateP3.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                case 4:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = true;
                    // Strategy 4 hides the 0x2C46 panel whatever the encoder type.
                    panelParameter2C46Sub0.Visible = false;
                    panelParameter2C42Sub1AndCalculateButton.Visible = false;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    buttonCalculateP4.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                case 5:
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = true;
                    // Strategy 5 is the only case that hides the common parameter panel; it uses
                    // the P5 variant of the 0x2C42 panel instead.
                    panelCommonParameters.Visible = false;
                    panelParameter2C42Sub1AndCalculateButton.Visible = false;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = true;
                    buttonCalculateP5.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    // This can keep or hide the 0x2C46 panel but never show it. It stays visible
                    // only if it was already visible and the encoder is not a resolver.
                    panelParameter2C46Sub0.Visible = motorEncoderValue != (int)MotorFeedbackSystem.Resolver && panelParameter2C46Sub0.Visible;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                case 6:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = true;
                    panelParameter2C42Sub1AndCalculateButton.Visible = true;
                    buttonCalculate.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    panelParameter2C46Sub0.Visible = motorEncoderValue != (int)MotorFeedbackSystem.Resolver;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                case 7:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = true;
                    panelParameter2C42Sub1AndCalculateButton.Visible = false;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    buttonCalculateP7.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    // Strategy 7 also hides the 0x2C46 panel whatever the encoder type.
                    panelParameter2C46Sub0.Visible = false;
                    panel0x2C40Sub0EqElse.Visible = false;
                    break;
                default:
                    panelCommonParameters.Visible = true;
                    panel0x2C40Sub0Eq1.Visible = false;
                    panel0x2C40Sub0Eq2.Visible = false;
                    panel0x2C40Sub0Eq3.Visible = false;
                    panel0x2C40Sub0Eq4.Visible = false;
                    panel0x2C40Sub0Eq5.Visible = false;
                    panel0x2C40Sub0Eq6.Visible = false;
                    panel0x2C40Sub0Eq7.Visible = false;
                    panelParameter2C42Sub1AndCalculateButton.Visible = false;
                    panelParameter2C42Sub1AndCalculateButtonP5.Visible = false;
                    // The default branch shows the 0x2C46 panel for a resolver, the reverse of the
                    // numbered strategies.
                    panelParameter2C46Sub0.Visible = motorEncoderValue == (int)MotorFeedbackSystem.Resolver;
                    panel0x2C40Sub0EqElse.Visible = true;
                    break;
            }

            // Buttons are recomputed after the layout change.
            RefreshControls();
        }

        //This method is used to Refreshing the LedControl based on the corresponding parameter(0x2C41:008)
        private void ParameterValueComponent0x2C41Sub8_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // An unverified value becomes -1 and is compared in the same way, so the LED is lit
            // only when the verified value equals the integer value of
            // MotorFeedbackSystem.Resolver.
            int digitalInputsSupportedValue = -1;

            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                digitalInputsSupportedValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
            }

            ledControl0x2C41Sub8P2.LedState = digitalInputsSupportedValue == (int)MotorFeedbackSystem.Resolver;
        }


        /// <summary>
        /// Method to change the state and visibility of panels based on the selected radioButton
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Determine the panels visibility based on the mentioned radio button checked state
            ChangePanelVisibilityBasedOnIdentificationMethod();
        }

        //Identification for methods based on respective checked radio buttons
        private void ChangePanelVisibilityBasedOnIdentificationMethod()
        {
            // 360-degree electrical takes precedence, then minimum movement, and any other
            // selection falls through to without-movement. Exactly one of the three labels ends up
            // visible, and at most one of the two panels.
            if (radioButton360Electrical.Checked)
            {
                panel360Electrical.Visible = true;
                panelWithMinMovement.Visible = false;
                label360.Visible = true;
                labelMinMovement.Visible = false;
                labelWithoutMovement.Visible = false;
                return;
            }

            if (radioButtonWithMinMovement.Checked)
            {
                panel360Electrical.Visible = false;
                panelWithMinMovement.Visible = true;
                label360.Visible = false;
                labelMinMovement.Visible = true;
                labelWithoutMovement.Visible = false;
                return;
            }

            panel360Electrical.Visible = false;
            panelWithMinMovement.Visible = false;
            label360.Visible = false;
            labelMinMovement.Visible = false;
            labelWithoutMovement.Visible = true;
        }

        private void GetIdentificationStatusWord(IParameterResult parameterResult)
        {
            if (parameterResult == null
                || parameterResult.ParameterValue?.Value == null
                || parameterResult.HasError)
            {
                return;
            }

            try
            {
                // Conversion uses the invariant culture. A value outside the UInt16 range throws,
                // the exception is swallowed, and the previous status word is kept.
                identificationStatusWord = Convert.ToUInt16(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                // ignored
            }
        }


        private void GetMotorEncoderValue(IParameterResult parameterResult)
        {
            if (parameterResult == null
                || parameterResult.ParameterValue?.Value == null
                || parameterResult.HasError)
            {
                return;
            }

            try
            {
                // Unlike the two status words, this conversion uses no explicit culture. A failure
                // leaves motorEncoderValue unchanged.
                motorEncoderValue = Convert.ToUInt16(parameterResult.ParameterValue.Value);
            }
            catch
            {
                // ignored
            }
        }

        private void GetDriveStatusWord(IParameterResult parameterResult)
        {
            if (parameterResult == null
                || parameterResult.ParameterValue?.Value == null
                || parameterResult.HasError)
            {
                return;
            }

            try
            {
                // Same rules as the identification status word: invariant culture, and a failed
                // conversion keeps the previous value.
                driveStatusWord = Convert.ToUInt16(parameterResult.ParameterValue.Value, CultureInfo.InvariantCulture);
            }
            catch
            {
                // ignored
            }
        }

        private void ButtonSelectEncoder_Click(object sender, EventArgs e)
        {
            // The encoder button passes encoderInterfaceHtl as the second argument with null
            // first. The HTL button below passes the same interface as the first argument with
            // null second.
            ButtonEncoderClicked(null, encoderInterfaceHtl);
        }

        private void ButtonSelectHtlEncoder_Click(object sender, EventArgs e)
        {

            ButtonEncoderClicked(encoderInterfaceHtl, null);
        }
    }

}
