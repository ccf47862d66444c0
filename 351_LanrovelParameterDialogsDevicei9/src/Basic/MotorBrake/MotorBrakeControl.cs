/*
 * Drives the motor brake parameter dialog. Its handlers receive verified parameter results, cache
 * selected values in fields and swap images, LED bit indices and warning panels to match them.
 * RefreshControls combines write protection, the Pico switch, offline selection, the cached
 * connection state and the motion status word. From these it enables the edit controls and both
 * Start and Abort pairs, then calls UpdateButtonState for buttonRight. The two brake test progress
 * handlers share the cached start and abort flags with RefreshControls, so a finished test
 * restores Start from whatever RefreshControls last computed. Three text boxes check integers
 * against fixed ranges, revert to a last valid value and recalculate on/off time and cycle values
 * when an edit is committed.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake
{
    using System;
    using Defines = Lanrovel.Engineering.Device.ControllerPlatform.Gui.Defines;

    /// <summary>
    /// MotorBrakeControl class to display Motor Brake parameters
    /// </summary>
    public partial class MotorBrakeControl : Lanrovel.Gui.ParameterDialogs.ParameterDialogBase
    {
        #region Overridden Methods

        /// <inheritdoc />
        public override void OnHide()
        {
            // The base hide runs first. The handler is then detached so a hidden dialog no longer
            // re-reads the connection state or re-enables buttons when the connection changes.
            base.OnHide();
            connectionManager.ConnectionStateChanged -= this.connectionManager_ConnectionStateChanged;
        }

        /// <inheritdoc />
        public override void OnUpdateWriteProtectionState()
        {
            base.OnUpdateWriteProtectionState();
            // Write protection feeds isEditApplicable in RefreshControls, so every edit control
            // and button state is recomputed after the base class has updated the protection
            // state.
            RefreshControls();
        }

        #endregion Overridden Methods

        #region Private Event Methods

        /// <summary>
        /// Called when [connection state changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Lanrovel.Model.Device.DeviceEventArgs" /> instance containing the event data.</param>
        private void connectionManager_ConnectionStateChanged(object sender, Lanrovel.Model.Device.DeviceEventArgs e)
        {
            // Caches the state for this dialog's device. RefreshControls and both brake test
            // progress handlers compare it against Connected when deciding whether Start and Abort
            // may be enabled.
            this.connectionState = this.connectionManager.GetConnectionState(this.Device);
            this.RefreshControls();
        }
        #endregion Private Event Methods

        #region Private Class Methods

        /// <summary>
        /// Refresh Controls available in View
        /// </summary>
        private void RefreshControls()
        {
            // The controller service may be absent. The null-conditional call plus ?? false treats
            // a missing service as not Pico, so editing then depends on write protection alone.
            var applicationController = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.ApplicationController.Contracts.Services.IApplicationController>();
            bool isPico = applicationController?.IsSwitchSet(Lanrovel.Engineering.ApplicationController.Contracts.Services.ApplicationSwitches.Pico) ?? false;

            // Editing needs write protection Disabled and the Pico switch off. This flag gates the
            // invert bit control, the online-only checkbox, both Start buttons and both Abort
            // buttons below.
            var isEditApplicable = this.ParameterDialogContainer.WriteProtectionState == Lanrovel.Engineering.WriteAccessProtection.Contracts.Model.WriteProtectionState.Disabled && !isPico;
            this.invertBitControl_2820Sub5.Enabled = isEditApplicable;

            //OFFLINE DEVICES
            var navigator = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.Navigator.Contracts.Services.INavigator>();
            // While any offline device is selected, the checkbox is disabled regardless of edit
            // rights and a tooltip says it works online only. Otherwise it follows
            // isEditApplicable and any earlier tooltip is removed.
            if (navigator.SelectedOfflineDevices.Count > 0)
            {
                this.bitCheckboxControl0x2820Sub20Bit0.Enabled = false;
                this.toolTipbitCheckboxControl0x2820Sub20Bit0.SetToolTip(this.bitCheckboxControl0x2820Sub20Bit0, Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.OnlineOnly);
            }
            else
            {
                this.bitCheckboxControl0x2820Sub20Bit0.Enabled = isEditApplicable;
                this.toolTipbitCheckboxControl0x2820Sub20Bit0.RemoveAll();
            }
            // Without a bit option helper the status word stays null, and the Start condition
            // below then fails, so both Start buttons are turned off.
            var motionStatusWord = this._bitOption?.GetBitArray(this._motionStatusWord);
            // Sub 0 of parameterIndex is the connection status word. A missing result or a null
            // value leaves motStatBitword0_0 null, which also blocks Start below.
            var parameterConnectionStatus = this.ReadParameterValue(this.parameterIndex, (ushort)0);
            int? motStatBitword0_0 = null;
            if (parameterConnectionStatus != null)
            {
                if (parameterConnectionStatus.ParameterValue?.Value != null)
                {
                    // The raw value is narrowed to an unsigned 16-bit word. Only whether it is
                    // zero matters further down.
                    motStatBitword0_0 = Convert.ToUInt16(parameterConnectionStatus.ParameterValue.Value);
                }
            }

            // Start is considered only when connected and editable, both words were read, and the
            // status word has bit 1 set with bits 11 and 13 clear. For example, a word with only
            // bits 1 and 11 set fails, and both Start buttons and their cached flags are cleared.
            if (((this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected) && isEditApplicable) && (motionStatusWord != null) && (motStatBitword0_0 != null) && (motionStatusWord.Get(01) == true && motionStatusWord.Get(11) == false && motionStatusWord.Get(13) == false))
            {
                // ON and ready for BO
                if (motStatBitword0_0 != 0 && this._param0x500xSub4Value == 2)
                {
                    // Reached only when the status word is non-zero and _param0x500xSub4Value is
                    // 2. Sub 123 and sub 124 of the same parameter index then decide whether the
                    // first Start button is allowed.
                    var parameter0x500xSub123 = this.ReadParameterValue(this.parameterIndex, (ushort)123);
                    // Sub 123 is read as a double and sub 124 as a 16-bit integer. Each stays null
                    // if its read returns nothing or carries no value.
                    double? propertyValue = null;
                    if (parameter0x500xSub123 != null)
                    {
                        if (parameter0x500xSub123.ParameterValue?.Value != null)
                        {
                            propertyValue = Convert.ToDouble(parameter0x500xSub123.ParameterValue.Value);
                        }
                    }

                    var parameter0x500xSub124 = this.ReadParameterValue(this.parameterIndex, (ushort)124);
                    int? selectTripSource = null;
                    if (parameter0x500xSub124 != null)
                    {
                        if (parameter0x500xSub124.ParameterValue?.Value != null)
                        {
                            selectTripSource = Convert.ToInt16(parameter0x500xSub124.ParameterValue.Value);
                        }
                    }

                    // Start button is enabled if  HoldingBrakeMode != FOC only reaction
                    this.isStartEnabled = ((this.buttonStart.Enabled = propertyValue != 0 || selectTripSource != 0) == true);
                    // The second Start button does not depend on sub 123 or sub 124. In this
                    // branch it is always enabled and cached as enabled.
                    this.isStart1Enabled = this.buttonStart1.Enabled = true;
                }
                else
                {
                    // The chained assignment clears both buttons and both cached flags, so a later
                    // idle progress result cannot switch Start back on.
                    this.buttonStart1.Enabled = this.buttonStart.Enabled = this.isStart1Enabled = this.isStartEnabled = false;
                }
            }
            else
            {
                // Any failed precondition clears buttons and cached flags the same way: not
                // connected, not editable, a missing word or wrong status bits.
                this.buttonStart1.Enabled = this.buttonStart.Enabled = this.isStart1Enabled = this.isStartEnabled = false;
            }

            if (isEditApplicable)
            {
                // Inside this branch the isEditApplicable term is always true, so the connection
                // state and the handler-owned flag decide. The flag is true while the sub 121
                // handler reports progress and false after an error or an idle result.
                this.buttonAbort.Enabled = ((this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected) && ((isEditApplicable) && (this._isAbortEnabled)));
                this.buttonAbort1.Enabled = ((this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected) && ((isEditApplicable) && (this._isAbort1Enabled)));
            }
            else
            {
                // Without edit rights both Abort buttons are disabled, even while a test is
                // reported as running.
                this.buttonAbort.Enabled = false;
                this.buttonAbort1.Enabled = false;
            }

            // Runs last so buttonRight reflects the same protection and Pico state that governed
            // the controls above.
            this.UpdateButtonState();
        }

        /// <summary>
        /// Method to Update Button State
        /// </summary>
        private void UpdateButtonState()
        {
            var applicationController = Lanrovel.Engineering.SystemManager.GetService<Lanrovel.Engineering.ApplicationController.Contracts.Services.IApplicationController>();
            // Pico is evaluated again here rather than passed in. A missing controller again
            // counts as not Pico.
            bool isPico = applicationController?.IsSwitchSet(Lanrovel.Engineering.ApplicationController.Contracts.Services.ApplicationSwitches.Pico) ?? false;

            // Checks run in priority order. Write protection comes first and sets the login
            // tooltip. Pico comes next and disables the button with the tooltip text left as it
            // was. The on-time and off-time warning icons come last.
            if (this.ParameterDialogContainer.WriteProtectionState != Lanrovel.Engineering.WriteAccessProtection.Contracts.Model.WriteProtectionState.Disabled)
            {
                this.tooltipButtonRightText = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.LoginToRemoveAccessProtection;
                this.buttonRight.Enabled = false;
            }
            else if (isPico)
            {
                this.buttonRight.Enabled = false;
            }
            else
            {
                // Either warning icon being visible disables the button and switches the tooltip
                // text to the value-too-small message. When both are hidden the button is enabled,
                // but the tooltip text is not reset.
                if (this.pictureBoxOnTimeWarning.Visible == true || this.pictureBoxOffTimeWarning.Visible == true)
                {
                    this.buttonRight.Enabled = false;
                    this.tooltipButtonRightText = Resource.ValueTooSmallCheckTheSettings;
                }
                else
                {
                    this.buttonRight.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Handles the ParameterResultNotified event of the parameterValueComponent0x2820Sub1 control
        /// Parameter in dialog: 0x2820 SubIndex 01 -- HoldingBrakeMode
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x2820Sub1_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            // Results without a value, with an error, or not yet verified leave the images
            // untouched, so the pictures keep showing the last verified mode.
            if ((e == null) || (e.ParameterResult == null) || (e.ParameterResult.ParameterValue == null) || (e.ParameterResult.ParameterValue.Value == null))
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

            // update devgui parameter dialog image
            switch (Convert.ToUInt16(e.ParameterResult.ParameterValue.Value))
            {
                // Modes 0 and 1 differ only in the mode switch image, while mode 2 also swaps both
                // brake images. Any other value, for example 5, falls back to the mode 0 images.
                case 0: this.pictureBox4.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_mode_switch_0_50x55;
                    this.pictureBox6.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_1_70x30;
                    this.pictureBox7.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_1_70x30;
                    break;
                case 1: this.pictureBox4.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_mode_switch_1_50x55;
                    this.pictureBox6.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_1_70x30;
                    this.pictureBox7.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_1_70x30;
                    break;
                case 2: this.pictureBox4.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_mode_switch_2_50x55;
                    this.pictureBox6.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_2_70x30;
                    this.pictureBox7.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_2_70x30;
                    break;
                default: this.pictureBox4.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_mode_switch_0_50x55;
                    this.pictureBox6.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_1_70x30;
                    this.pictureBox7.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_1_70x30;
                    break;
            }
        }

        /// <summary>
        /// Parameter in dialog: 0x2820 SubIndex 11 -- HoldingBrakeMode
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x2820Sub11_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            // Same filtering as the sub 1 handler: only verified, error-free values change the
            // picture.
            if ((e == null) || (e.ParameterResult == null) || (e.ParameterResult.ParameterValue == null) || (e.ParameterResult.ParameterValue.Value == null))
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

            // update devgui parameter dialog image
            switch (Convert.ToUInt16(e.ParameterResult.ParameterValue.Value))
            {
                // Each value from 0 to 3 selects its own control switch image for pictureBox5. Any
                // other value shows the value 0 image.
                case 0:
                    this.pictureBox5.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_control_switch_0_50x55;
                    break;
                case 1:
                    this.pictureBox5.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_control_switch_1_50x55;
                    break;
                case 2:
                    this.pictureBox5.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_control_switch_2_50x55;
                    break;
                case 3:
                    this.pictureBox5.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_control_switch_3_50x55;
                    break;
                default:
                    this.pictureBox5.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_control_switch_0_50x55;
                    break;
            }
        }

        /// <summary>
        /// Parameter in dialog: 0x2870 SubIndex 02 -- R2b
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x2870Sub2_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            // These chained null checks, plus the error and verification checks, ensure Value is
            // non-null when it is cast below.
            if ((e == null) || (e.ParameterResult?.ParameterValue?.Value == null))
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

            // On devices without parameter 0x28E4/0 the R2 picture is left as it is, whatever
            // 0x2870/2 reports.
            if (!Defines.ExistsParameter(this.device, new Lanrovel.Engineering.Parameter.Contracts.Model.IndexId(0x28E4, 0)))
            {
                // Parameter 28E4/0 not available on the connected device
                return;
            }

            // The value is unboxed as uint, split into bytes by BitConverter and wrapped in a
            // BitArray. On a little-endian machine index 19 is the bit with mask 0x80000. For
            // example, 0x80000 shows the R2a image and 0x7FFFF shows R2b.
            var motorBrakeSwitchStateR2b = new System.Collections.BitArray(BitConverter.GetBytes((uint)e.ParameterResult.ParameterValue.Value));
            if (motorBrakeSwitchStateR2b.Get(19 /* bit19 */) == true)
            {
                this.pictureBox2.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_switch_R2a_70x30;
            }
            else
            {
                this.pictureBox2.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Motor_brake_switch_R2b_70x30;
            }
        }

        /// <summary>
        /// Parameter in dialog: 0x28E4 SubIndex 00 -- OUT_DIS
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x28E4Sub0_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if ((e == null) || (e.ParameterResult?.ParameterValue?.Value == null))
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

            // The verified value is cached first so that safetyErrorMessageVisibility, called at
            // the end, sees it together with the cached 0x2820/5 and 0x28E5/0 values.
            this.parameterValue0x28E4Sub0 = e.ParameterResult.ParameterValue;
            var portyImpulsBlocking = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);

            // The LED is made visible up front and hidden again only in the default branch. Values
            // 1 to 4 select LED bit index 0 to 3, so 3 selects bit 2. Zero or anything above 4
            // hides it.
            this.ledControl0x2870Sub3.Visible = true;
            switch (portyImpulsBlocking)
            {
                case 1:
                    this.ledControl0x2870Sub3.BitIndex = 0;
                    break;
                case 2:
                    this.ledControl0x2870Sub3.BitIndex = 1;
                    break;
                case 3:
                    this.ledControl0x2870Sub3.BitIndex = 2;
                    break;
                case 4:
                    this.ledControl0x2870Sub3.BitIndex = 3;
                    break;
                default:
                    this.ledControl0x2870Sub3.Visible = false;
                    break;
            }

            this.safetyErrorMessageVisibility();
        }

        /// <summary>
        /// Parameter in dialog: 0x28E5 SubIndex 00 -- Delete_Imp
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x28E5Sub0_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if ((e == null) || (e.ParameterResult?.ParameterValue?.Value == null))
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

            // Cached for the safety message check at the end of this handler.
            this.parameterValue0x28E5Sub0 = e.ParameterResult.ParameterValue;
            var deleteImp = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            if (deleteImp == 1)
            {
                // delete impuls is to be displayed only if value is equal to 1
                this.ledControl0x2874Sub0.Visible = true;
                // When shown, the LED watches bit 25 of its source and displays it inverted.
                this.ledControl0x2874Sub0.BitIndex = 25;
                this.ledControl0x2874Sub0.BitInverted = true;
            }
            else
            {
                // Any value other than 1, including 0, hides the LED.
                this.ledControl0x2874Sub0.Visible = false;
            }

            this.safetyErrorMessageVisibility();
        }

        /// <summary>
        /// Parameter in dialog: 0x2820 SubIndex 05 -- InvertBit
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x2820Sub5_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if ((e == null) || (e.ParameterResult?.ParameterValue?.Value == null))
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

            // The invert bit has no picture of its own here. Caching it and re-evaluating the
            // safety panel is all this handler does.
            this.parameterValue0x2820Sub5 = e.ParameterResult.ParameterValue;
            this.safetyErrorMessageVisibility();
        }

        /// <summary>
        /// Method to change visibility of Safety Error Message pannel.
        /// </summary>
        private void safetyErrorMessageVisibility()
        {
            // The panel is hidden first and only switched on below, so missing cached values leave
            // it hidden. It shows only when 0x2820/5 equals 1 and either 0x28E4/0 or 0x28E5/0 is
            // non-zero. For example, 1, 0, 1 shows it while 0, 3, 1 does not. All three handlers
            // call this after caching, so the result depends on the latest cached trio, not on
            // arrival order.
            this.pnlSafetyErrMsg.Visible = false;
            if (this.parameterValue0x2820Sub5 != null && Convert.ToUInt16(this.parameterValue0x2820Sub5.Value) == 1)
            {
                if (this.parameterValue0x28E4Sub0 != null && Convert.ToUInt16(this.parameterValue0x28E4Sub0.Value) != 0)
                {
                    this.pnlSafetyErrMsg.Visible = true;
                }
                else if (this.parameterValue0x28E5Sub0 != null && Convert.ToUInt16(this.parameterValue0x28E5Sub0.Value) != 0)
                {//then verify parameter 28E5/0 Delete_Imp
                    this.pnlSafetyErrMsg.Visible = true;
                }
            }
        }

        /// <summary>
        /// Handles the LinkClicked event of the linkLabel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The Tag of the clicked link label holds the navigation target. Null senders, senders
            // that are not a LinkLabel and labels without a Tag are ignored.
            if (sender == null)
            {
                return;
            }

            var linkLabel = sender as System.Windows.Forms.LinkLabel;
            if (linkLabel == null)
            {
                return;
            }

            if (linkLabel.Tag == null)
            {
                return;
            }

            // The Tag's string form becomes the navigation key handed to the dialog container.
            this.ParameterDialogContainer.NavigateTo(linkLabel.Tag.ToString());
        }

        /// <summary>
        /// Method to change visibility of digital output paramater pannel.
        /// </summary>
        private void digitalOutputWarningPanleVisibility()
        {
            // Hidden by default, and stays hidden until both the 0x2820/23 and 0x2634/2 values
            // have been cached.
            this.panelDigitalOutputWarning.Visible = false;

            if ((this.parameterValue0x2820Sub23 == null) || (this.parameterValue0x2634Sub2 == null))
            {
                return;
            }

            // visiblity logic is updated based on the task 22467 "0x2820 Sub23 is set to Parameter 0x2634 Sub2 = 115 (select IO OUT X107/o2)" [Digital output warning panel]
            if ((Convert.ToUInt16(this.parameterValue0x2820Sub23.Value) == 2) && (Convert.ToUInt16(this.parameterValue0x2634Sub2.Value) != 115))
            {
                // The warning appears only when 0x2820/23 equals 2 and 0x2634/2 is not 115. For
                // example, 2 and 100 shows it, while 2 and 115, or 1 and 100, do not.
                this.panelDigitalOutputWarning.Visible = true;
            }
        }

        /// <summary>
        /// Parameter in dialog: 0x2820 SubIndex 23
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x2820Sub23_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if ((e == null) || (e.ParameterResult?.ParameterValue?.Value == null))
            {
                return;
            }

            // Error and verification checks are merged into one condition here. Either failure
            // keeps the previously cached value.
            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // Caches the value and then re-evaluates, so the warning reacts to whichever of the
            // two parameters changed last.
            this.parameterValue0x2820Sub23 = e.ParameterResult.ParameterValue;
            this.digitalOutputWarningPanleVisibility();
        }

        /// <summary>
        /// Parameter in dialog: 0x2634 SubIndex 2 -- AppIosel_Outp
        /// </summary>
        /// <param name="sender">The to which parameter is bound.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x2634Sub2_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if ((e == null) || (e.ParameterResult?.ParameterValue?.Value == null))
            {
                return;
            }

            if (e.ParameterResult.HasError || !e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // Stored for the same warning check, which needs both cached values before it can show
            // the panel.
            this.parameterValue0x2634Sub2 = e.ParameterResult.ParameterValue;
            this.digitalOutputWarningPanleVisibility();
        }

        /// <summary>
        /// Get Parameter short display name.
        /// </summary>
        /// <returns>Short display name.</returns>
        internal static string GetShortDisplayName(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter)
        {
            // Keeps only the text after the last ': ' separator, so 'Brake: Mode' gives 'Mode'. A
            // name without the separator is returned unchanged, and so is one ending in it: in
            // 'Brake: ' the separator is at 5, and 5 + 2 = 7 equals the length. A null parameter
            // or display name throws.
            var parameterDisplayName = parameter.DisplayName;
            var lastIndex = parameterDisplayName.LastIndexOf(": ", StringComparison.OrdinalIgnoreCase);

            if (lastIndex < 0 || lastIndex + 2 >= parameterDisplayName.Length)
            {
                return parameterDisplayName;
            }

            return parameterDisplayName.Substring(lastIndex + 2);
        }

        /// <summary>
        /// Handles the ParameterResultNotified event of the parameterValueComponent0x500xSub121 control
        /// Parameter in dialog: 0x2824 SubIndex 01 -- PS_SetbrakesuspendT_SH_BC
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x500xSub121_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            // Only null and error results are filtered. Unlike the 0x2820 handlers, IsVerified is
            // not checked, so every reported status is shown.
            if ((e == null) || (e.ParameterResult == null) || (e.ParameterResult.ParameterValue == null) || (e.ParameterResult.ParameterValue.Value == null))
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            var psSetbrakesuspendTSHBC = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            // Defaults assume no error and an abortable test. The branches below override them and
            // return early.
            this.panelError1.Visible = false;
            this._isAbortEnabled = true;

            // mainswitch: Status Card - Brake - BO with REL contact
            if (psSetbrakesuspendTSHBC == 2)
            {
                // Value 2 shows the smallest progress image. Start stays off while the test runs,
                // and Abort follows the cached connection state.
                this.pictureBoxProgressxSub121.Visible = true;
                this.pictureBoxProgressxSub121.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_1_250x20;
                this.buttonStart.Enabled = false;
                this.buttonAbort.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            // QswitchRel is compared after 2 and before the error range, so a value equal to it
            // always shows the 20 progress image.
            if (psSetbrakesuspendTSHBC == this.QswitchRel)
            {
                this.pictureBoxProgressxSub121.Visible = true;
                this.pictureBoxProgressxSub121.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_20_250x20;
                this.buttonStart.Enabled = false;
                this.buttonAbort.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            // Values 40, 60 and 80 each map to the progress image of the same number, with the
            // same button handling as the earlier steps.
            if (psSetbrakesuspendTSHBC == 40)
            {
                this.pictureBoxProgressxSub121.Visible = true;
                this.pictureBoxProgressxSub121.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_40_250x20;
                this.buttonStart.Enabled = false;
                this.buttonAbort.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            if (psSetbrakesuspendTSHBC == 60)
            {
                this.pictureBoxProgressxSub121.Visible = true;
                this.pictureBoxProgressxSub121.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_60_250x20;
                this.buttonStart.Enabled = false;
                this.buttonAbort.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            if (psSetbrakesuspendTSHBC == 80)
            {
                this.pictureBoxProgressxSub121.Visible = true;
                this.pictureBoxProgressxSub121.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_80_250x20;
                this.buttonStart.Enabled = false;
                this.buttonAbort.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            // Values 3, 4, 5 and anything above 100 are treated as errors. The progress bar is
            // hidden, label16 shows the device's name for that value, and the flag RefreshControls
            // uses for Abort is cleared. The Abort button itself keeps its state until the next
            // refresh.
            if (psSetbrakesuspendTSHBC == 3 || psSetbrakesuspendTSHBC == 4 || psSetbrakesuspendTSHBC == 5 || psSetbrakesuspendTSHBC > 100)
            {
                this.pictureBoxProgressxSub121.Visible = false;
                this.label16.Text = Defines.GetParameterValueName(this.device, e.ParameterResult.Parameter.Id, Convert.ToInt32(psSetbrakesuspendTSHBC));
                this.panelError1.Visible = true;
                this._isAbortEnabled = false;
                return;
            }

            // Any other value counts as idle, for example 0 or 10 unless it equals QswitchRel.
            // Error and progress are hidden, Start returns to the value RefreshControls cached,
            // and Abort is disabled along with its flag.
            this.panelError1.Visible = false;
            this.pictureBoxProgressxSub121.Visible = false;
            this.buttonStart.Enabled = this.isStartEnabled;
            this._isAbortEnabled = this.buttonAbort.Enabled = false;
        }

        /// <summary>
        /// Handles the ParameterResultNotified event of the parameterValueComponent0x500xSub140 control
        /// Parameter in dialog: 0x2824 SubIndex 02 -- PS_SetBrakesuspendT_SIN_BC
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs"/> instance containing the event data.</param>
        private void parameterValueComponent0x500xSub140_ParameterResultNotified(object sender, Lanrovel.Engineering.Parameter.Contracts.Model.ParameterResultEventArgs e)
        {
            if ((e == null) || (e.ParameterResult == null) || (e.ParameterResult.ParameterValue == null) || (e.ParameterResult.ParameterValue.Value == null))
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // Mirrors the sub 121 handler for the second Start and Abort pair. It uses
            // isStart1Enabled, _isAbort1Enabled, panelError, label15 and
            // pictureBoxProgressxSub140.
            var psSetbrakesuspendTSINBC = Convert.ToUInt16(e.ParameterResult.ParameterValue.Value);
            this.panelError.Visible = false;
            this._isAbort1Enabled = true;

            // mainswitch: Status Card - Brake - BO with REL contact
            if (psSetbrakesuspendTSINBC == 2)
            {
                this.pictureBoxProgressxSub140.Visible = true;
                this.pictureBoxProgressxSub140.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_1_250x20;
                // Value 2 puts the second progress bar at its smallest image and keeps Start1 off
                // during the test.
                this.buttonStart1.Enabled = false;
                this.buttonAbort1.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            // Same ordering rule as the first handler: a value equal to QswitchRel is shown as
            // progress before the error range is tested.
            if (psSetbrakesuspendTSINBC == this.QswitchRel)
            {
                this.pictureBoxProgressxSub140.Visible = true;
                this.pictureBoxProgressxSub140.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_20_250x20;
                this.buttonStart1.Enabled = false;
                this.buttonAbort1.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            if (psSetbrakesuspendTSINBC == 40)
            {
                this.pictureBoxProgressxSub140.Visible = true;
                this.pictureBoxProgressxSub140.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_40_250x20;
                this.buttonStart1.Enabled = false;
                this.buttonAbort1.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            if (psSetbrakesuspendTSINBC == 60)
            {
                this.pictureBoxProgressxSub140.Visible = true;
                this.pictureBoxProgressxSub140.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_60_250x20;
                this.buttonStart1.Enabled = false;
                this.buttonAbort1.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            if (psSetbrakesuspendTSINBC == 80)
            {
                this.pictureBoxProgressxSub140.Visible = true;
                this.pictureBoxProgressxSub140.Image = Lanrovel.ParameterDialogs.Devicei900.Basic.MotorBrake.Resource.Progressbar_80_250x20;
                this.buttonStart1.Enabled = false;
                this.buttonAbort1.Enabled = this.connectionState == Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected;
                return;
            }

            // Error branch: label15 receives the device's name for the value and _isAbort1Enabled
            // is cleared. buttonAbort1 keeps its current state until RefreshControls runs.
            if (psSetbrakesuspendTSINBC == 3 || psSetbrakesuspendTSINBC == 4 || psSetbrakesuspendTSINBC == 5 || psSetbrakesuspendTSINBC > 100)
            {
                this.pictureBoxProgressxSub140.Visible = false;
                this.label15.Text = Defines.GetParameterValueName(this.device, e.ParameterResult.Parameter.Id, (int)psSetbrakesuspendTSINBC);
                this.panelError.Visible = true;
                this._isAbort1Enabled = false;
                return;
            }

            // An idle result restores Start1 from isStart1Enabled. RefreshControls leaves that
            // flag cleared unless the motion status allowed a test.
            this.panelError.Visible = false;
            this.pictureBoxProgressxSub140.Visible = false;
            this.buttonStart1.Enabled = this.isStart1Enabled;
            this._isAbort1Enabled = this.buttonAbort1.Enabled = false;
        }

        /// <summary>
        /// Validates the Text Input in TextBox
        /// </summary>
        /// <param name="textBox">TextBox for Validation</param>
        /// <param name="highLimit">Higher Limit</param>
        /// <param name="lowLimit">Lower Limit</param>
        /// <returns>true, if validated</returns>
        private bool CheckText(System.Windows.Forms.TextBox textBox, int highLimit, int lowLimit)
        {
            // Marks the box with the editing font before validation. Callers restore the normal
            // font when the edit is committed or reverted.
            this.SetFont(textBox, true);
            // Parsing uses the application's regional settings with NumberStyles.Integer, so text
            // with decimals or group separators fails and is colored as invalid.
            if (!int.TryParse(textBox.Text, System.Globalization.NumberStyles.Integer, Lanrovel.Engineering.CultureSettings.RegionalSettings, out var i))
            {
                textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditInvalid;
                return false;
            }
            else
            {
                // The parameter order is high then low, and both limits are inclusive. With (0,
                // -25), for example, -10 passes while -30 and 5 fail.
                if (i < lowLimit || i > highLimit)
                {
                    textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditInvalid;
                    return false;
                }

                // A valid value is colored as changed rather than reset, because it is not
                // committed until Leave or Return.
                textBox.ForeColor = Lanrovel.Gui.Common.Colors.EditChanged;
                return true;
            }
        }

        /// <summary>
        /// Function to write the Parameter Value to Device
        /// </summary>
        /// <param name="parameter">Target Parameter</param>
        /// <param name="valueString">Value for writing</param>
        /// <returns>Parameter Value after Writing</returns>
        private Lanrovel.Engineering.IResult<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> WriteParameterValue(Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, string valueString)
        {
            // This function tries to write the new value to the device.The new written value is
            // returned by the parameter dialog after the write process has been finished,
            // otherwise a message is returned with the reason, why the parameter could not be written.
            if (parameter == null)
            {
                // Every failing step returns a Result with a null value and a message: parameter
                // missing, parse failed, or write failed.
                return new Lanrovel.Engineering.Result<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>(null, "Parameter not found.");
            }

            // Parsing uses the invariant culture, unlike the text box validation, so callers pass
            // valueString in invariant format, for example '1.5' rather than a comma decimal.
            var parseResult = this.indexParameterManager.Parse(parameter, valueString, System.Globalization.CultureInfo.InvariantCulture);
            if (!parseResult.Successful)
            {
                return new Lanrovel.Engineering.Result<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>(null, parseResult.Message);
            }

            // Only a successfully parsed value reaches the write.
            var writeResult = this.indexParameterManager.Write(parseResult.Value);
            if (writeResult.HasError)
            {
                return new Lanrovel.Engineering.Result<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>(null, writeResult.Error);
            }

            // On success, the value returned by the write is passed through together with the
            // write's error field.
            return new Lanrovel.Engineering.Result<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue>(writeResult.ParameterValue, writeResult.Error);
        }

        /// <summary>
        /// Textbox Text Change Event Handler for Brake Energy.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxBrakeEnergy_TextChanged(object sender, System.EventArgs e)
        {
            // While typing, only valid input in 0..1000 updates the working value. Invalid text
            // keeps the previous working value and only changes the color.
            if (this.CheckText(this.textBoxBrakeEnergy, 1000, 0))
            {
                this.txtboxBrakeEnergyVal = Convert.ToInt32(this.textBoxBrakeEnergy.Text);
            }
        }

        /// <summary>
        /// Textbox Lost focus Event Handler for Brake Energy.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxBrakeEnergy_Leave(object sender, System.EventArgs e)
        {
            if (this.CheckText(this.textBoxBrakeEnergy, 1000, 0))
            {
                // On leaving, valid text becomes the new last valid value and is re-rendered with
                // regional formatting, so '007' becomes '7'. Invalid text is replaced by the last
                // valid value. When the text changes, setting Text raises TextChanged again, which
                // re-validates the shown value.
                this.lastValidValueBrakeEnergy = this.txtboxBrakeEnergyVal = Convert.ToInt32(this.textBoxBrakeEnergy.Text);
                this.textBoxBrakeEnergy.Text = this.txtboxBrakeEnergyVal.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            }
            else
            {
                this.textBoxBrakeEnergy.Text = this.lastValidValueBrakeEnergy.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                this.txtboxBrakeEnergyVal = this.lastValidValueBrakeEnergy;
            }

            // Whether committed or reverted, the box leaves its editing color and font, its
            // tooltip is hidden and the on/off time and cycle values are recalculated.
            this.textBoxBrakeEnergy.ForeColor = System.Drawing.Color.Empty;
            this.SetFont(this.textBoxBrakeEnergy, false);

            this.toolTip1.Hide(this.textBoxBrakeEnergy);
            this.CalculateValueForOnOffTimeAndCycle();
        }

        /// <summary>
        /// Textbox Key down Event Handler for Brake Energy.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxBrakeEnergy_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Escape restores the last valid text without recalculating. If the text actually
            // changes, the resulting TextChanged also resets the working value.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.textBoxBrakeEnergy.Text = this.lastValidValueBrakeEnergy.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                return;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Return commits like Leave but recalculates only for valid input. Invalid input
                // is reverted without a recalculation, and the tooltip is not hidden.
                if (this.CheckText(this.textBoxBrakeEnergy, 1000, 0))
                {
                    this.lastValidValueBrakeEnergy = this.txtboxBrakeEnergyVal = Convert.ToInt32(this.textBoxBrakeEnergy.Text);
                    this.textBoxBrakeEnergy.Text = this.txtboxBrakeEnergyVal.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                    this.CalculateValueForOnOffTimeAndCycle();
                }
                else
                {
                    this.textBoxBrakeEnergy.Text = this.lastValidValueBrakeEnergy.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                    this.txtboxBrakeEnergyVal = this.lastValidValueBrakeEnergy;
                }

                this.SetFont(this.textBoxBrakeEnergy, false);
                this.textBoxBrakeEnergy.ForeColor = System.Drawing.Color.Empty;
            }
        }

        /// <summary>
        /// Textbox Text Change Event Handler for Dynamic Brake Torque.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxDynamicBrakeTorque_TextChanged(object sender, System.EventArgs e)
        {
            // Dynamic brake torque accepts 1..1000, so 0 is rejected here, unlike brake energy.
            if (this.CheckText(this.textBoxDynamicBrakeTorque, 1000, 1))
            {
                this.txtboxDynamicBrakeTorqueVal = Convert.ToInt32(this.textBoxDynamicBrakeTorque.Text);
            }
        }

        /// <summary>
        /// Textbox Lost focus Event Handler for Dynamic Brake Torque.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxDynamicBrakeTorque_Leave(object sender, System.EventArgs e)
        {
            if (this.CheckText(this.textBoxDynamicBrakeTorque, 1000, 1))
            {
                // Same commit-or-revert pattern as brake energy, with lastValidValueDynamicBrake
                // as the fallback.
                this.lastValidValueDynamicBrake = this.txtboxDynamicBrakeTorqueVal = Convert.ToInt32(this.textBoxDynamicBrakeTorque.Text);
                this.textBoxDynamicBrakeTorque.Text = this.txtboxDynamicBrakeTorqueVal.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            }
            else
            {
                this.textBoxDynamicBrakeTorque.Text = this.lastValidValueDynamicBrake.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                this.txtboxDynamicBrakeTorqueVal = this.lastValidValueDynamicBrake;
            }

            this.textBoxDynamicBrakeTorque.ForeColor = System.Drawing.Color.Empty;
            this.SetFont(this.textBoxDynamicBrakeTorque, false);

            this.toolTip1.Hide(this.textBoxDynamicBrakeTorque);
            this.CalculateValueForOnOffTimeAndCycle();
        }

        /// <summary>
        /// Textbox Key down Event Handler for Dynamic Brake Torque.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxDynamicBrakeTorque_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                // Escape reverts to the last valid torque without recalculating.
                this.textBoxDynamicBrakeTorque.Text = this.lastValidValueDynamicBrake.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                return;
            }

            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Return commits valid input and recalculates. Invalid input reverts to the last
                // valid torque without a recalculation.
                if (this.CheckText(this.textBoxDynamicBrakeTorque, 1000, 1))
                {
                    this.lastValidValueDynamicBrake = this.txtboxDynamicBrakeTorqueVal = Convert.ToInt32(this.textBoxDynamicBrakeTorque.Text);
                    this.textBoxDynamicBrakeTorque.Text = this.txtboxDynamicBrakeTorqueVal.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                    this.CalculateValueForOnOffTimeAndCycle();
                }
                else
                {
                    this.textBoxDynamicBrakeTorque.Text = this.lastValidValueDynamicBrake.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                    this.txtboxDynamicBrakeTorqueVal = this.lastValidValueDynamicBrake;
                }

                this.textBoxDynamicBrakeTorque.ForeColor = System.Drawing.Color.Empty;
                this.SetFont(this.textBoxDynamicBrakeTorque, false);
            }
        }

        /// <summary>
        /// Textbox Text Change Event Handler for Min Static Brake Torque Tolerance.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxMinStaticBrakeTorqueTol_TextChanged(object sender, System.EventArgs e)
        {
            // The tolerance range is -25..0, so only zero or negative integers are accepted. For
            // example, -5 passes and 5 fails.
            if (this.CheckText(this.textBoxMinStaticBrakeTorqueTol, 0, -25))
            {
                this.txtboxMinStaticBrakeTorqTolVal = Convert.ToInt32(this.textBoxMinStaticBrakeTorqueTol.Text);
            }
        }

        /// <summary>
        /// Textbox Lost focus Event Handler for Min Static Brake Torque Tolerance.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event args</param>
        private void textBoxMinStaticBrakeTorqueTol_Leave(object sender, System.EventArgs e)
        {
            if (this.CheckText(this.textBoxMinStaticBrakeTorqueTol, 0, -25))
            {
                // Commit or revert with lastValidValueMinStaticBrakeTorq. Reformatting drops
                // leading zeros from committed input.
                this.lastValidValueMinStaticBrakeTorq = this.txtboxMinStaticBrakeTorqTolVal = Convert.ToInt32(this.textBoxMinStaticBrakeTorqueTol.Text);
                this.textBoxMinStaticBrakeTorqueTol.Text = this.txtboxMinStaticBrakeTorqTolVal.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
            }
            else
            {
                this.textBoxMinStaticBrakeTorqueTol.Text = this.lastValidValueMinStaticBrakeTorq.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
                this.txtboxMinStaticBrakeTorqTolVal = this.lastValidValueMinStaticBrakeTorq;
            }

            // Restores normal appearance, hides the tooltip and recalculates, even when the input
            // was reverted.
            this.textBoxMinStaticBrakeTorqueTol.ForeColor = System.Drawing.Color.Empty;
            this.SetFont(this.textBoxMinStaticBrakeTorqueTol, false);

            this.toolTip1.Hide(this.textBoxMinStaticBrakeTorqueTol);
            this.CalculateValueForOnOffTimeAndCycle();
        }
        #endregion Private Class Methods
    }
}
