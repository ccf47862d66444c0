/*
 * Reacts to device parameter results by showing or hiding the panels, signal-flow pictures and
 * parameter controls of the setpoint overview dialog, and starts motor selection and motor
 * identification from its two buttons. The operation mode from 0x6060 is stored in value6060 and
 * the motor control mode from 0x2C00 in motorControlMode. Both handlers end by calling
 * SetSignalFlowLinkLabelText, which reads those two fields to build the link text and the dialog
 * id kept in its Tag. ShowSetpointSourceControls is driven by the 0x2860/1 result and is run again
 * from the 0x6060 handler with the stored value2860Sub1, so it overrides the visibility that the
 * operation-mode switch just set. The 0x2949/1 and 0x2949/2 handlers first hide all of their
 * dependent controls and then reveal at most one. buttonSelectMotor_Click checks the drive status
 * when connected and repeats a motor selection dialog until a motor is accepted, then writes it
 * through a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Lanrovel.Common.Resources;
using Lanrovel.DriveCommissioningData.Gui;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.GraphicsToolbox;
using Lanrovel.Gui.ParameterDialogs;
using IParameter = Lanrovel.Engineering.Parameter.Contracts.Model.IParameter;
using SystemManager = Lanrovel.Engineering.SystemManager;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.AdvMotSetup;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview
{
    /// <summary>
    /// Control for the "Process setpoint generation" dialog.
    /// This window will show global speed reference information for the device parameters
    /// i6060 OpModeSel and i2C00 OpMode.
    /// </summary>
    public sealed partial class ActuatingSpeedOverviewControl : ParameterDialogBase
    {
        /// <summary>
        /// Handle result of OpModeSelector i6060
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">event args which contain results</param>
        private void parameterValueComponentI6060_0_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // if EventData is null, cancel.
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            // if no valid value, cancel.
            if (e.ParameterResult.HasError)
            {
                return;
            }

            // The raw DeviceValue is converted, the same property GetCiAOperationMode reads, so
            // both paths store value6060 on the same scale; the invariant culture keeps the
            // conversion independent of the user's locale.
            int value = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue, CultureInfo.InvariantCulture);
            // The field is updated before the calls below, because ShowSetpointSourceControls and
            // SetSignalFlowLinkLabelText at the end of this method both read value6060 rather than
            // the local value.
            value6060 = value; //update class controling the logic for linklabel SignalFlowControl

            // The switch below runs after this call, so for any control that both of them set, the
            // value chosen in the switch is the one that stays.
            HandlePanelVisibility();

            // set the visibility of the operation modes panels 
            switch (value)
            {
                // Mode 2 hides the mode selector and all setpoint-source controls and shows only
                // the two mode-2 panels; whether linkLabelSignalFlow appears is left to
                // SetSignalFlowLinkLabelText, the only path that can make it visible.
                case 2:
                    panelI6060.Visible = false; // hide mode selector
                    panel6060_minus2.Visible = false;
                    panel6060_minus1.Visible = false;
                    panel6060_plus2.Visible = true;
                    expandablePanelSignalFlow.Visible = false;
                    panelI6060Equal2.Visible = true;
                    parameterControlI2631_37.Visible = false;
                    parameterControl0x2860Sub1.Visible = false;
                    parameterControl0x2860Sub3.Visible = false;
                    parameterControlI2601_1.Visible = false;
                    linkLabelSetpointSource.Visible = false;
                    break;
                // Mode -2 picks one of two signal-flow pictures depending on the
                // par0x2630Sub10Exists flag, then shows the -2 panel and hides the panels of the
                // other modes.
                case -2:
                    panelI6060.Visible = true;
                    if (par0x2630Sub10Exists)
                    {
                        pictureBox_6060EqualsMinus2.Image = Resource.SignalFlowLanrovel6060_2_motec_1950x500;
                    }
                    else
                    {
                        pictureBox_6060EqualsMinus2.Image = Resource.SignalFlowLanrovel6060_2_cabinet_1950x500;
                    }
                    panel6060_minus1.Visible = false;
                    panel6060_minus2.Visible = true;
                    panel6060_plus2.Visible = false;
                    panelI6060Equal2.Visible = false;

                    // Hiding the link here has no lasting effect on its own, because
                    // SetSignalFlowLinkLabelText hides it again for every mode other than 2.
                    linkLabelSignalFlow.Visible = false;
                    // The expandable signal-flow panel is shown only when both 0x401F/1 and
                    // 0x6060/0 exist; if either is missing, this branch leaves its current
                    // visibility unchanged instead of forcing it to false.
                    if (par0x401FSub1Exists && par0x6060Sub0Exists)
                    {
                        expandablePanelSignalFlow.Visible = true;
                    }
                    // The device is queried on every result, so the 0x2631/37 control appears only
                    // on devices that have that parameter.
                    parameterControlI2631_37.Visible = Defines.ExistsParameter(Device, new IndexId(0x2631, 37));
                    // Modes -2 and the default case show the 0x2860/1 control and hide 0x2860/3;
                    // mode -1 does the reverse.
                    parameterControl0x2860Sub1.Visible = true;
                    parameterControl0x2860Sub3.Visible = false;
                    parameterControlI2601_1.Visible = true;
                    linkLabelSetpointSource.Visible = true;
                    break;
                // Mode -1 follows the -2 layout, but uses its own picture and panel and swaps
                // which 0x2860 subindex control is visible.
                case -1:
                    panelI6060.Visible = true;
                    if (par0x2630Sub10Exists)
                    {
                        pictureBox_6060EqualsMinus1.Image = Resource.SignalFlowLanrovel6060_1_motec_1225x500;
                    }
                    else
                    {
                        pictureBox_6060EqualsMinus1.Image = Resource.SignalFlowLanrovel6060_1_cabinet_1225x500;
                    }
                    panel6060_minus2.Visible = false;
                    panel6060_minus1.Visible = true;
                    panel6060_plus2.Visible = false;
                    panelI6060Equal2.Visible = false;
                    linkLabelSignalFlow.Visible = false;
                    if (par0x401FSub1Exists && par0x6060Sub0Exists)
                    {
                        expandablePanelSignalFlow.Visible = true;
                    }
                    parameterControlI2631_37.Visible = Defines.ExistsParameter(Device, new IndexId(0x2631, 37));
                    parameterControl0x2860Sub1.Visible = false;
                    parameterControl0x2860Sub3.Visible = true;
                    parameterControlI2601_1.Visible = true;
                    linkLabelSetpointSource.Visible = true;
                    break;
                // Any other value, including 0 and 1, shows the mode selector, hides every
                // per-mode panel and the signal-flow panel, and keeps the same setpoint controls
                // as mode -2.
                default:
                    panelI6060.Visible = true;
                    panel6060_minus2.Visible = false;
                    panel6060_minus1.Visible = false;
                    panel6060_plus2.Visible = false;
                    panelI6060Equal2.Visible = false;
                    linkLabelSignalFlow.Visible = false;
                    expandablePanelSignalFlow.Visible = false;
                    parameterControlI2631_37.Visible = Defines.ExistsParameter(Device, new IndexId(0x2631, 37));
                    parameterControl0x2860Sub1.Visible = true;
                    parameterControl0x2860Sub3.Visible = false;
                    parameterControlI2601_1.Visible = true;
                    // This setting is only provisional: ShowSetpointSourceControls, called next,
                    // decides the final visibility of this link and of parameterControlI2601_1.
                    linkLabelSetpointSource.Visible = true;
                    break;
            }

            // The last stored 0x2860/1 value is applied again. For example, with value2860Sub1 = 5
            // in mode -1, parameterControlI2601_1 ends hidden and the link points to the fieldbus
            // dialog. If no 0x2860/1 result has been stored yet, the field keeps its initial value
            // and the else branch hides both controls.
            ShowSetpointSourceControls(value2860Sub1);

            // Runs after value6060 is updated, so the link text and Tag match the new operation
            // mode.
            SetSignalFlowLinkLabelText();
        }

        /// <summary>
        /// Handle result of motor control mode selection.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Event arguments which contain results.</param>
        private void parameterValueComponentI2C00_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // if EventData is null, cancel.
            if (e == null || e.ParameterResult?.ParameterValue?.Value == null)
            {
                return;
            }

            // if no valid value, cancel.
            if (e.ParameterResult.HasError)
            {
                return;
            }

            // Updates the motorControlMode field. If the value is missing or cannot be converted,
            // the old mode stays and the switch below uses it.
            this.GetMotorControlMode(e.ParameterResult);

            switch (this.motorControlMode)
            {
                // Servo shows the encoder-setup link and the 0x2630/2 control only when the device
                // has 0x2630/2; otherwise both keep whatever visibility they already had.
                case (byte)MotorControlMode.Servo:
                    this.panelI2C00.Visible = true;
                    this.panelAsm.Visible = true;
                    this.panelVfcSetup.Visible = false;
                    this.panelVfcClosedLoop.Visible = false;
                    if (Defines.ExistsParameter(this.Device, new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x2630, 2)))
                    {
                        this.linkLabeEncoderSetup.Visible = true; // show link label to the encoder signal source configuration dialog
                        this.parameterControlI2630_2.Visible = true; // show parameter I2630/2 to select the active encoder
                    }
                    this.parameterControlI2C42_1.Visible = true; // show parameter I2C42/1 to select the commutation control method
                    this.parameterControl_6072_000_CiA_Dep.Visible = true;
                    this.parameterControl_60E0_000_CiA_Dep.Visible = true;
                    this.parameterControl_60E1_000_CiA_Dep.Visible = true;
                    break;
                // The three sensorless torque-control modes share one layout: the ASM panel is
                // shown, but its encoder and commutation controls are hidden.
                case (byte)MotorControlMode.TorqueControlSensorless:
                case (byte)MotorControlMode.TorqueControlSensorlessIMPEC:
                case (byte)MotorControlMode.TorqueControlIPMSynchMachine:
                    this.panelI2C00.Visible = true;
                    this.panelAsm.Visible = true;
                    this.panelVfcSetup.Visible = false;
                    this.panelVfcClosedLoop.Visible = false;
                    this.linkLabeEncoderSetup.Visible = false; // hide link label to the encoder signal source configuration dialog
                    this.parameterControlI2630_2.Visible = false; // hide parameter I2630/2 to select the active encoder
                    this.parameterControlI2C42_1.Visible = false; // hide parameter I2C42/1 to select the commutation control method
                    this.parameterControl_6072_000_CiA_Dep.Visible = true;
                    this.parameterControl_60E0_000_CiA_Dep.Visible = true;
                    this.parameterControl_60E1_000_CiA_Dep.Visible = true;
                    break;

                // Open-loop V/f swaps the ASM panel for the V/f setup panel and hides the three
                // CiA controls; the encoder and commutation controls are not touched here.
                case (byte)MotorControlMode.V_FControlOpenLoop:
                    this.panelI2C00.Visible = true;
                    this.panelAsm.Visible = false;
                    this.panelVfcSetup.Visible = true;
                    this.panelVfcClosedLoop.Visible = false;
                    this.parameterControl_6072_000_CiA_Dep.Visible = false;
                    this.parameterControl_60E0_000_CiA_Dep.Visible = false;
                    this.parameterControl_60E1_000_CiA_Dep.Visible = false;
                    break;

                // Closed-loop V/f differs from open loop only in which V/f panel is shown.
                case (byte)MotorControlMode.V_FControlClosedLoop:
                    this.panelI2C00.Visible = true;
                    this.panelAsm.Visible = false;
                    this.panelVfcSetup.Visible = false;
                    this.panelVfcClosedLoop.Visible = true;
                    this.parameterControl_6072_000_CiA_Dep.Visible = false;
                    this.parameterControl_60E0_000_CiA_Dep.Visible = false;
                    this.parameterControl_60E1_000_CiA_Dep.Visible = false;
                    break;

                // An unrecognised control mode hides the whole 0x2C00 area, including all four
                // mode panels.
                default:
                    this.panelI2C00.Visible = false;
                    this.panelAsm.Visible = false;
                    this.panelVfcSetup.Visible = false;
                    this.panelVfcClosedLoop.Visible = false;
                    this.parameterControl_6072_000_CiA_Dep.Visible = false;
                    this.parameterControl_60E0_000_CiA_Dep.Visible = false;
                    this.parameterControl_60E1_000_CiA_Dep.Visible = false;
                    break;
            }

            // The link's text and Tag include the control mode, so they are rebuilt after each
            // 0x2C00 result.
            this.SetSignalFlowLinkLabelText();
        }

        /// <summary>
        /// Sets the signal flow link label text according to the current op mode and motor control mode.
        /// </summary>
        private void SetSignalFlowLinkLabelText()
        {
            // Only operation mode 2 gets a label. The text has the form "<SignalFlow>: <value name
            // of 0x6060> - <value name of 0x2C00>", using the names the device defines for the
            // current numeric values.
            if (this.value6060 == 2)
            {
                this.linkLabelSignalFlow.Text =
                    string.Format(
                        "{0}: {1} - {2}",
                        Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview.Resource.SignalFlow,
                        Defines.GetParameterValueName(
                            this.Device,
                            new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x6060, 0),
                            this.value6060),
                        Defines.GetParameterValueName(
                            this.Device,
                            new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x2C00, 0),
                            this.motorControlMode));

                // The Tag holds the dialog id later checked with _container.ExistsDialog; a
                // control mode not listed here leaves the Tag null, which hides the link.
                switch (this.motorControlMode)
                {
                    case (byte)MotorControlMode.Servo:
                        this.linkLabelSignalFlow.Tag = "PdIdSignalFlowCiAVelocityModeServoControl";
                        break;
                    case (byte)MotorControlMode.TorqueControlSensorless:
                        this.linkLabelSignalFlow.Tag = "PdIdSignalFlowCiAVelocityModeSensorlessControl";
                        break;
                    case (byte)MotorControlMode.TorqueControlSensorlessIMPEC:
                        this.linkLabelSignalFlow.Tag = "PdIdSignalFlowCiAVelocityModeSensorlessVector";
                        break;
                    case (byte)MotorControlMode.V_FControlOpenLoop:
                        this.linkLabelSignalFlow.Tag = "PdIdSignalFlowCiAVelocityModeVfControlOpenLoop";
                        break;
                    case (byte)MotorControlMode.V_FControlClosedLoop:
                        this.linkLabelSignalFlow.Tag = "PdIdSignalFlowCiAVelocityModeVfControlClosedLoop";
                        break;
                    case (byte)MotorControlMode.TorqueControlIPMSynchMachine:
                        this.linkLabelSignalFlow.Tag = "PdIdSignalFlowCiAVelocityModeSLSMPSM";
                        break;

                    default:
                        this.linkLabelSignalFlow.Tag = null;
                        break;
                }
            }
            else
            {
                // In other op modes the label is hidden here and the Tag is cleared.
                // Visibility is then recomputed again from the Tag further down.
                this.linkLabelSignalFlow.Visible = false;
                this.linkLabelSignalFlow.Tag = null;
            }

            // Final visibility depends only on the Tag. With a null Tag the link is hidden;
            // otherwise it is shown only if the container knows a dialog with that id, so a mode-2
            // label whose dialog is absent stays hidden even though its text was set.
            if (this.linkLabelSignalFlow.Tag == null)
            {
                this.linkLabelSignalFlow.Visible = false;
            }
            else
            {
                this.linkLabelSignalFlow.Visible =
                    this._container.ExistsDialog(this.linkLabelSignalFlow.Tag.ToString());
            }
        }

        /// <summary>
        /// Handles the click event of the <see cref="buttonSelectMotor"/> control.
        /// It will open the choose motor dialog.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void buttonSelectMotor_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the method runs so it cannot be clicked again; every
            // exit path below enables it again.
            this.tracing.EnterMethod(sender, e);
            this.buttonSelectMotor.Enabled = false;

            // start with importing motor from drive commissioning data
            SelectMotorOptionsForm.Options driveCommissingData = DcdImportProvider.HandleDriveCommissioningData(Device, this);
            // The method continues only when the import step returns
            // Options.drivecommissioningdata; any other option ends it at once, before any device
            // access.
            if (SelectMotorOptionsForm.Options.drivecommissioningdata != driveCommissingData)
            {
                buttonSelectMotor.Enabled = true;
                return;
            }
            
            // The drive status is checked only while connected; offline, the flow goes straight to
            // motor selection.
            if (connectionState == ConnectionState.Connected)
            {
                tracing.Info("Connection state Ok.");
                string abortReason = null;

                // A failed read of the status word ends the method; only a trace entry records the
                // reason.
                var resultDriveStatusWord = indexParameterManager.Read(driveStatusWordParameter);
                if (resultDriveStatusWord.HasError)
                {
                    tracing.Error("Error while reading drive status word, identification status word or drive mode selection.");
                    this.buttonSelectMotor.Enabled = true;
                    this.tracing.LeaveMethod();
                    return;
                }

                try
                {
                    // Convert.ToUInt16 throws for non-numeric values and for values outside
                    // 0..65535; the catch below turns this into a traced early exit.
                    driveStatusWord = Convert.ToUInt16(resultDriveStatusWord.ParameterValue.Value, CultureInfo.InvariantCulture);
                }
                catch (Exception exception)
                {
                    tracing.Exception("Exception while interpreting drive status word, identification status word or drive mode selection.", exception);
                    this.buttonSelectMotor.Enabled = true;
                    this.tracing.LeaveMethod();
                    return;
                }

                // The motor is assigned only if one of three bit patterns holds: no bit of mask
                // 0x4F is set, only bit 6 of that mask is set, or under mask 0x6F exactly bits 0
                // and 5 are set. Example: 0x0031 gives 0x01 under 0x4F, which fails the first two
                // tests, but 0x21 under 0x6F, so it is accepted. 0x0003 gives 0x03 under both
                // masks and aborts.
                if ((driveStatusWord & 0x4F) != 0 &&
                    (driveStatusWord & 0x4F) != 0x40 &&
                    (driveStatusWord & 0x6F) != 0x21)
                {
                    abortReason = AdvMotSetupResources.AbortReasonDriveStatus;
                }

                // abortReason is only set by the status check above; the dialog shows a fixed
                // lead-in, a blank line and then the reason.
                if (abortReason != null)
                {
                    var abortDialog = new AbortMessageForm();
                    abortDialog.SetMessage(AdvMotSetupResources.CurrentlyParameterizationCanNotBeDone + "\n\n" + abortReason);
                    abortDialog.ShowDialog(this);
                    abortDialog.Dispose();
                    this.tracing.Info("Abort with reason: {0}", abortReason);
                    this.buttonSelectMotor.Enabled = true;
                    this.tracing.LeaveMethod();
                    return;
                }
            }

            // speed closed loop motor from catalog
            // just prepare here, the motor description gets written to the device in his dialog
            if (null != inertiaMomentOfLoadParameter)
            {
                // The load inertia is read only when its parameter object exists. After a read
                // error the field keeps its previous value, and that value is passed to the
                // selection dialog.
                IParameterResult resultInertiaMomentOfLoad = indexParameterManager.Read(inertiaMomentOfLoadParameter);
                if (!resultInertiaMomentOfLoad.HasError)
                {
                    inertiaMomentOfLoad = Convert.ToDouble(resultInertiaMomentOfLoad.ParameterValue.Value);
                }
            }

            // The loop keeps running while repeat is false; setting repeat to true ends the loop
            // and goes on to writing the motor.
            bool repeat = false;
            bool ignoreInertiaMoment = false;
            while (!repeat)
            {
                // clear variable to select the motor from caller
                RecentlySelectedMotor = null;

                // get motor type based on control mode
                string currentMotorType = GetCurrentMotorDesignation();

                // call select motor dialog for the specific control mode
                SelectMotorFromIndexForm selectMotorDialog = new SelectMotorFromIndexForm();
                selectMotorDialog.Initialize(currentMotorType, inertiaMomentOfLoad, inertiaMomentOfLoadParameter);
                // A motor is taken only if the dialog returns OK, an index entry is selected, the
                // motor description manager service exists and it returns a description.
                if (DialogResult.OK == selectMotorDialog.ShowDialog())
                {
                    if (null != selectMotorDialog.SelectedMotorDescriptionIndexEntry)
                    {
                        // execute select motor from overview
                        Lanrovel.Engineering.Motor.Contracts.Services.IMotorDescriptionManager motorDescriptionManager =
                            SystemManager.GetService<Lanrovel.Engineering.Motor.Contracts.Services.IMotorDescriptionManager>();

                        if (null != motorDescriptionManager)
                        {
                            // get selected motor description to forward it to ldp dialog for use
                            RecentlySelectedMotor = motorDescriptionManager.GetMotorDescription(selectMotorDialog.SelectedMotorDescriptionIndexEntry);
                            if (null == RecentlySelectedMotor)
                            {
                                // The message box is informational only; the null check after the
                                // dialog is disposed is what stops the method.
                                System.Windows.Forms.MessageBox.Show("The motor description could not be loaded completely.\n\nClose your application, check & update your data in EASY Package Manager and try again!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }

                //get selected setting for ldp dialog to reuse
                ignoreInertiaMoment = selectMotorDialog.IgnoreLoadMomentOfInertiaForSpeedController;

                //free unused resources
                selectMotorDialog.Dispose();

                // Leaving the selection dialog without a loaded motor ends the whole method, and
                // nothing is written to the device.
                if (null == RecentlySelectedMotor)
                {
                    tracing.Error("Selected motor description is null.");
                    this.buttonSelectMotor.Enabled = true;
                    this.tracing.LeaveMethod();
                    return;
                }

                // The result defaults to false without an error, so if the commissioning service
                // is missing, the motor is treated as unsupported and the warning below appears.
                Lanrovel.Engineering.IResult<bool> resultDeviceSupportsDesignatedControlMode = new Result<bool>(false, null);

                // call service to evaluate devicce and motor description supports this control mode -> return ResultObject true or false
                var motorComissioningService = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Motor.Contracts.Services.IMotorCommissioningWithCalculationService>();
                if (null != motorComissioningService)
                {
                    resultDeviceSupportsDesignatedControlMode = motorComissioningService.DeviceSupportsDesignatedControlMode(Device, RecentlySelectedMotor);
                }

                // Answering Yes to the warning ends the loop and writes the unsupported motor
                // anyway; any other answer opens the selection dialog again.
                if (resultDeviceSupportsDesignatedControlMode.HasError || !resultDeviceSupportsDesignatedControlMode.ResultObject)
                {
                    WarningUnsupportedMotorForm unsupportedMotorDialog = new WarningUnsupportedMotorForm();
                    if (DialogResult.Yes == unsupportedMotorDialog.ShowDialog(this))
                    {
                        repeat = true;
                    }
                }
                else
                {
                    repeat = true;
                }
            }

            //finally write motor description to device
            ReportWithProgressForm parameterizationDialog = new ReportWithProgressForm();
            // The worker gets everything it needs to assign the motor. The strategy is null if the
            // device strategy manager service is not registered, because of the null-conditional
            // call.
            parameterizationDialog.Initialize(new WorkerInput
            {
                UseCase = UseCase.AssignMotor,
                Device = myDevice,
                Offset = myOffset,
                IndexParameterManager = indexParameterManager,
                MotorCommissioningStrategy = SystemManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IDeviceStrategyManager>()?.GetStrategy<Lanrovel.Engineering.Motor.Contracts.Strategies.IMotorCommissioning>(myDevice),
                RecentlySelectedMotor = RecentlySelectedMotor,
                IgnoreLoadMomentOfInertiaForSpeedController = ignoreInertiaMoment
            });
            // The modal progress dialog carries out the write; its outcome is not examined here,
            // and the button is enabled again afterwards.
            parameterizationDialog.ShowDialog();
            parameterizationDialog.Dispose();
            this.buttonSelectMotor.Enabled = true;
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Handles the click event of the <see cref="buttonEnergized"/> control.
        /// It will open the wizard for motor parameter identification.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void buttonEnergized_Click(object sender, EventArgs e)
        {
            this.tracing.EnterMethod(sender, e);
            this.buttonEnergized.Enabled = false;
            // Only TorqueControlSensorless counts as ASM here; the other sensorless modes and the
            // servo mode pass false to the wizard.
            bool isAsm = (int)MotorControlMode.TorqueControlSensorless == this.motorControlMode;

            // initialize wizard a first time for concrete preparation based on current settings
            IdentifyMotorParameterWizardForm wizard = new IdentifyMotorParameterWizardForm();
            // Initialize returns the names of required parameters it could not find; an empty list
            // means the wizard can run.
            IList<string> missingParameters = wizard.Initialize(
                this.myDevice,
                this.myOffset,
                CalibrationType.Energized,
                isAsm);
            if (missingParameters.Count == 0)
            {
                // all necessary base parameters found
                wizard.ShowDialog();
                wizard.Dispose();
            }
            else
            {
                wizard.Dispose();
                AbortMessageForm abortDialog = new AbortMessageForm();
                // This branch runs only when the list has at least one entry, so index 0 always
                // exists. The names are joined with commas, so ["A", "B", "C"] becomes "A, B, C".
                string missing = missingParameters[0];
                for (int i = 1; i < missingParameters.Count; i++)
                {
                    missing = missing + ", " + missingParameters[i];
                }

                // The joined names fill the {0} placeholder of the combined message and request
                // text.
                abortDialog.SetMessage(string.Format(AdvMotSetupResources.ParametersMissingMessage + "\n\n" + AdvMotSetupResources.ParametersMissingRequest, missing));
                abortDialog.ShowDialog(this);
            }

            this.buttonEnergized.Enabled = true;
            this.tracing.LeaveMethod();
        }

        /// <summary>
        /// Gets the motor control mode.
        /// </summary>
        /// <param name="parameterResult">
        /// The parameter result.
        /// </param>
        private void GetMotorControlMode(IParameterResult parameterResult)
        {
            // if no parameterResult, quit
            if (null == parameterResult || parameterResult.ParameterValue?.Value == null || parameterResult.HasError)
            {
                return;
            }

            try
            {
                // Convert.ToByte reads Value, not DeviceValue, and throws for non-numeric values
                // or values outside 0..255; in that case the exception is traced and the old mode
                // stays.
                this.motorControlMode =
                    Convert.ToByte(
                        parameterResult.ParameterValue.Value,
                        CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Gets the CiA operation mode
        /// </summary>
        /// <param name="parameterResult">
        /// The parameter result.
        /// </param>
        private void GetCiAOperationMode(IParameterResult parameterResult)
        {
            // if no parameterResult, quit
            if (null == parameterResult || parameterResult.ParameterValue?.Value == null || parameterResult.HasError)
            {
                return;
            }

            try
            {
                // DeviceValue is read here, matching the 0x6060 result handler, so both store the
                // operation mode the same way.
                this.value6060 =
                    Convert.ToInt32(
                        parameterResult.ParameterValue.DeviceValue,
                        CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                this.tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Handle result of I2860/1 Setpoint Source.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">event args which contain results</param>
        private void parameterValueComponentI2860_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // A null result, an error, a null value or an invalid value each leave value2860Sub1
            // and all visibility unchanged.
            if (e?.ParameterResult == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue == null)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsValid)
            {
                return;
            }

            int value;

            try
            {
                // value2860Sub1 is stored only after a successful conversion, so the 0x6060
                // handler always reapplies the last value that could be read.
                value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
                this.value2860Sub1 = value;
            }
            catch
            {
                return;
            }

            // The freshly parsed value is passed directly, but the method still reads value6060 at
            // its end to apply the mode-2 override.
            this.ShowSetpointSourceControls(value);
        }

        /// <summary>
        /// Shows the setpoint source controls.
        /// </summary>
        /// <param name="par2860Sub1Value">The par2860 sub1 value.</param>
        private void ShowSetpointSourceControls(int par2860Sub1Value)
        {
            // 1 = Controlword (Velocity)
            if (1 == par2860Sub1Value)
            {
                this.parameterControlI2601_1.Visible = true;
                this.linkLabelSetpointSource.Visible = false;
            }
            // 2 = AIN1, 3 = AIN2 ("Analog input")
            else if (2 == par2860Sub1Value || 3 == par2860Sub1Value)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Tag = "PdIdAnalogInputSetup";
                this.linkLabelSetpointSource.Text = Defines.GetDisplayName("PdIdAnalogInputSetup");
                this.linkLabelSetpointSource.Visible = true;
            }

            // 5 = Fieldbus 1, ("Fieldbus")
            else if (5 == par2860Sub1Value)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Tag = "PdIdFieldbusSetup";
                this.linkLabelSetpointSource.Text = Defines.GetDisplayName("PdIdFieldbusSetup");
                this.linkLabelSetpointSource.Visible = true;
            }
            // 11 = FS1, 12 = FS2, 13 = FS3, 14 = FS4, 15 = FS5, 16 = FS6, 17 = FS7, 18 = FS8,
            // 19 = FS9, 20 = FS10, 21 = FS11, 22 = FS12, 23 = FS13, 24 = FS14, 25 = FS15 ("Fixed setpoints")
            else if (11 <= par2860Sub1Value && 25 >= par2860Sub1Value)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Tag = "PdIdSetpointSelection";
                this.linkLabelSetpointSource.Text = Defines.GetDisplayName("PdIdSetpointSelection");
                this.linkLabelSetpointSource.Visible = true;
            }
            // 31 = Sequencer, 32 = Sequencer_1, 33 = Sequencer_2, 34 = Sequencer_3, 35 = Sequencer_4, 36 = Sequencer_5,
            // 37 = Sequencer_6, 38 = Sequencer_7 ("Sequencer")
            else if (31 <= par2860Sub1Value && 38 >= par2860Sub1Value)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Tag = "PdIdSequencer";
                this.linkLabelSetpointSource.Text = Defines.GetDisplayName("PdIdSequencer");
                this.linkLabelSetpointSource.Visible = true;
            }
            // 50 = MC Control ("MotionControl")
            else if (50 == par2860Sub1Value)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Tag = "PdIdSetpointSelection";
                this.linkLabelSetpointSource.Text = Defines.GetDisplayName("PdIdSetpointSelection");
                this.linkLabelSetpointSource.Visible = true;
            }
            // 210 = Constant_1, 211 = Constant_2, 212 = Constant_3, 213 = Constant_4 ("Setpoint Selection Matrix")
            // 214 = Constant_5, 215 = Constant_6, 216 = Constant_7, 217 = Constant_8
            else if (par2860Sub1Value >= 210 && par2860Sub1Value <= 217)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Tag = "PdIdInputAndOutputConfiguration";
                this.linkLabelSetpointSource.Text = Defines.GetDisplayName("PdIdInputAndOutputConfiguration");
                this.linkLabelSetpointSource.Visible = true;
            }
            else
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Visible = false;
            }

            // In op mode 2 the setpoint source controls are hidden
            if (this.value6060 == 2)
            {
                this.parameterControlI2601_1.Visible = false;
                this.linkLabelSetpointSource.Visible = false;
            }
        }

        /// <summary>
        /// Hides all parameter controls that depend on the position setpoint source parameter.
        /// </summary>
        private void hideAllParametersDependentOnI2949_1()
        {
            // Resets all eleven controls that the 0x2949/1 handler can reveal; the handler calls
            // this first, so at most one of them is visible afterwards.
            this.parCtrlDepOn2949Sub1_2DA4Sub4.Visible = false;
            this.parCtrlDepOn2949Sub1_2DA5Sub4.Visible = false;
            this.parCtrlDepOn2949Sub1_60E0.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub4.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub19.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub34.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub49.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub64.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub79.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub94.Visible = false;
            this.parCtrlDepOn2949Sub1_2652Sub109.Visible = false;
        }

        /// <summary>
        /// Handle result of I2949/1 Position Setpoint Source
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">event args which contain results</param>
        private void parameterValueComponentI2949_1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Hiding comes first, so every early return below, whether for null, error, invalid or
            // non-numeric input, leaves all dependent controls hidden.
            this.hideAllParametersDependentOnI2949_1();

            // if no data then leave method
            if (e?.ParameterResult == null)
            {
                return;
            }

            // if value is not valid result then leave method
            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue == null)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsValid)
            {
                return;
            }

            // try parse to int
            int value;
            try
            {
                // The conversion uses the current culture because no format provider is given; a
                // failure simply leaves everything hidden.
                value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            }
            catch
            {
                return;
            }

            // check state of result and show/hide controls depending on the current value
            // The value 1 ("Controlword (Position)") is covered by the standard control I2949/1
            switch (value)
            {
                case 2:  // Analog Input 1
                    this.parCtrlDepOn2949Sub1_2DA4Sub4.Visible = true;
                    break;
                case 3:  // Analog Input 2
                    this.parCtrlDepOn2949Sub1_2DA5Sub4.Visible = true;
                    break;
                case 4:  // Sampled value
                    this.parCtrlDepOn2949Sub1_60E0.Visible = true;
                    break;

                case 210:  // Constant_1
                    this.parCtrlDepOn2949Sub1_2652Sub4.Visible = true;
                    break;
                case 211:  // Constant_2
                    this.parCtrlDepOn2949Sub1_2652Sub19.Visible = true;
                    break;
                case 212:  // Constant_3
                    this.parCtrlDepOn2949Sub1_2652Sub34.Visible = true;
                    break;
                case 213:  // Constant_4
                    this.parCtrlDepOn2949Sub1_2652Sub49.Visible = true;
                    break;
                case 214:  // Constant_5
                    this.parCtrlDepOn2949Sub1_2652Sub64.Visible = true;
                    break;
                case 215:  // Constant_6
                    this.parCtrlDepOn2949Sub1_2652Sub79.Visible = true;
                    break;
                case 216:  // Constant_7
                    this.parCtrlDepOn2949Sub1_2652Sub94.Visible = true;
                    break;
                case 217: // Constant_8
                    this.parCtrlDepOn2949Sub1_2652Sub109.Visible = true;
                    break;

                default:
                    // This repeats the reset done at the start of the handler, so an unlisted
                    // value ends with no dependent control shown.
                    this.hideAllParametersDependentOnI2949_1();
                    break;
            }
        }

        /// <summary>
        /// Hides all parameter controls that depend on the velocity setpoint source parameter.
        /// </summary>
        private void hideAllParametersDependentOnI2949_2()
        {
            // Same reset as for 0x2949/1, but for the velocity-source controls; the sampled-value
            // entry here is 0x60E1 instead of 0x60E0.
            this.parCtrlDepOn2949Sub2_2DA4Sub4.Visible = false;
            this.parCtrlDepOn2949Sub2_2DA5Sub4.Visible = false;
            this.parCtrlDepOn2949Sub2_60E1.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub4.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub19.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub34.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub49.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub64.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub79.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub94.Visible = false;
            this.parCtrlDepOn2949Sub2_2652Sub109.Visible = false;
        }

        /// <summary>
        /// Handle result of I2949/2 Velocity Setpoint Source
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">event args which contain results</param>
        private void parameterValueComponentI2949_2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Resetting first keeps the velocity-source controls hidden whenever the result below
            // is rejected or cannot be parsed.
            this.hideAllParametersDependentOnI2949_2();

            // if no data then leave method
            if (e?.ParameterResult == null)
            {
                return;
            }

            // if value is not valid result then leave method
            if (e.ParameterResult.HasError)
            {
                return;
            }

            if (e.ParameterResult.ParameterValue == null)
            {
                return;
            }

            if (!e.ParameterResult.ParameterValue.IsValid)
            {
                return;
            }

            // try parse to int
            int value;
            try
            {
                value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            }
            catch
            {
                return;
            }

            // check state of result and show/hide controls depending on the current value
            // The value 1 ("Controlword (Velocity)") is covered by the standard control I2949/2
            switch (value)
            {
                case 2:  // Analog Input 1
                    this.parCtrlDepOn2949Sub2_2DA4Sub4.Visible = true;
                    break;
                case 3:  // Analog Input 2
                    this.parCtrlDepOn2949Sub2_2DA5Sub4.Visible = true;
                    break;
                case 4:  // Sampled value
                    this.parCtrlDepOn2949Sub2_60E1.Visible = true;
                    break;

                case 210:  // Constant_1
                    this.parCtrlDepOn2949Sub2_2652Sub4.Visible = true;
                    break;
                case 211:  // Constant_2
                    this.parCtrlDepOn2949Sub2_2652Sub19.Visible = true;
                    break;
                case 212:  // Constant_3
                    this.parCtrlDepOn2949Sub2_2652Sub34.Visible = true;
                    break;
                case 213:  // Constant_4
                    this.parCtrlDepOn2949Sub2_2652Sub49.Visible = true;
                    break;
                case 214:  // Constant_5
                    this.parCtrlDepOn2949Sub2_2652Sub64.Visible = true;
                    break;
                case 215:  // Constant_6
                    this.parCtrlDepOn2949Sub2_2652Sub79.Visible = true;
                    break;
                case 216:  // Constant_7
                    this.parCtrlDepOn2949Sub2_2652Sub94.Visible = true;
                    break;
                case 217: // Constant_8
                    this.parCtrlDepOn2949Sub2_2652Sub109.Visible = true;
                    break;

                default:
                    // Anything not listed, including 1, leaves all eleven velocity-source controls
                    // hidden.
                    this.hideAllParametersDependentOnI2949_2();
                    break;
            }
        }
    }
}
