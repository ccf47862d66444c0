/*
 * Keeps the panels and controls of the actuating speed overview in step with values read from the
 * device. Result notifications for parameter 2946 subindex 3 and subindex 4 each hide their group
 * of dependent controls, then show the one control that matches the read value. A notification for
 * 2DB8 sub 1 picks the image for switch 2 from one bit, and HandlePanelVisibility picks one of
 * three function-and-IO panels from the 6060 fields. EnableConfigureTerminalButton recomputes the
 * 'Configure Terminals' button state from shared fields: the assistant flag, view-only switch,
 * write protection, connection state and controller state. The reason text it leaves in
 * toolTipForDisabledBtnConfigureTerminals is what the panel mouse handlers show over the disabled
 * button.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Model;
using Lanrovel.Engineering.IoLink.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.WriteAccessProtection.Contracts.Model;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview;
using Lanrovel.Gui.Deviceixxx.ParameterDialogs.BasicCommissioningWizard;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ActuatingSpeedOverview
{
    /// <summary>
    /// Benutzeroberfläche für diverse Implementierung
    /// </summary>
    public sealed partial class ActuatingSpeedOverviewControl : ParameterDialogBase
    {
        #region HIDE  control section PANELS BECAUSE OF PARAMETER 2946 SUB 3

        /// <summary>
        /// Blendet alle von Parameter 2946 Subindex 3 abhängigen Steuerelemente aus.
        /// </summary>
        private void hideAllParametersDependentOnI2946_3()
        {
            // The 2946 sub 3 group has five controls for the values 0 and 2 to 5, and eight for
            // 210 to 217, matching the switch cases in the result handler; a control added to that
            // switch must also be hidden here.
            parCtrlDepOn2946Sub3_2916.Visible = false;
            parCtrlDepOn2946Sub3_2DA4Sub2.Visible = false;
            parCtrlDepOn2946Sub3_2DA5Sub2.Visible = false;
            parCtrlDepOn2946Sub3_2946Sub5.Visible = false;
            parCtrlDepOn2946Sub3_2946Sub1.Visible = false;

            parCtrlDepOn2946Sub3_2652Sub4.Visible = false; 
            parCtrlDepOn2946Sub3_2652Sub19.Visible = false;
            parCtrlDepOn2946Sub3_2652Sub34.Visible = false;
            parCtrlDepOn2946Sub3_2652Sub49.Visible = false;
            parCtrlDepOn2946Sub3_2652Sub64.Visible = false;
            parCtrlDepOn2946Sub3_2652Sub79.Visible = false;
            parCtrlDepOn2946Sub3_2652Sub94.Visible = false;
            parCtrlDepOn2946Sub3_2652Sub109.Visible = false;
        }
        /// <summary>
        /// Display corresponding controls according to parameter 2946 sub3 value
        /// </summary>
        /// <param name="sender">The control that has been triggered the event</param>
        /// <param name="e">The event data</param>
        private void parameterValueComponentI2946_3_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {

            // hide all 2946 sub3 dependent panel
            hideAllParametersDependentOnI2946_3();

            // if result invalid --> return
            if (e?.ParameterResult == null)
            { return; }
            // Everything was hidden first, so each early return below leaves all dependent
            // controls hidden, and an error or invalid value shows none of them.
            if (e.ParameterResult.HasError)
            { return; }
            if (e.ParameterResult.ParameterValue == null)
            { return; }
            if (!e.ParameterResult.ParameterValue.IsValid)
            { return; }

            int value;
            try
            {
                // Convert.ToInt32 throws for values it cannot convert or that lie outside the int
                // range; the catch then returns with everything still hidden.
                value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            }
            catch
            {
                return;
            }



            // At most one control becomes visible. Example: a read value of 213 shows
            // parCtrlDepOn2946Sub3_2652Sub49, while a value such as 1 or 100 falls to default and
            // leaves all of them hidden.
            switch (value)
            {
                case 0:
                    parCtrlDepOn2946Sub3_2916.Visible = true;
                    break;
                case 2:
                    parCtrlDepOn2946Sub3_2DA4Sub2.Visible = true;
                    break;
                case 3:
                    parCtrlDepOn2946Sub3_2DA5Sub2.Visible = true;
                    break;
                case 4:
                    parCtrlDepOn2946Sub3_2946Sub5.Visible = true;
                    break;
                case 5:
                    parCtrlDepOn2946Sub3_2946Sub1.Visible = true;
                    break;
                case 210:
                    parCtrlDepOn2946Sub3_2652Sub4.Visible = true;
                    break;
                case 211:
                    parCtrlDepOn2946Sub3_2652Sub19.Visible = true;
                    break;
                case 212:
                    parCtrlDepOn2946Sub3_2652Sub34.Visible = true;
                    break;
                case 213:
                    parCtrlDepOn2946Sub3_2652Sub49.Visible = true;
                    break;
                case 214: 
                    parCtrlDepOn2946Sub3_2652Sub64.Visible = true;
                    break;
                case 215: 
                    parCtrlDepOn2946Sub3_2652Sub79.Visible = true;
                    break;
                case 216: 
                    parCtrlDepOn2946Sub3_2652Sub94.Visible = true; 
                    break;
                case 217: 
                    parCtrlDepOn2946Sub3_2652Sub109.Visible = true;
                    break;
                default:
                    hideAllParametersDependentOnI2946_3();
                    break;
            }

        }

        #endregion

        #region HIDE  control section PANELS BECAUSE OF PARAMETER 2946 SUB 4

        /// <summary>
        /// Blendet alle von Parameter 2946 Subindex 4 abhängigen Steuerelemente aus.
        /// </summary>
        private void hideAllParametersDependentOnI2946_4()
        {
            // Same layout as the subindex 3 group, except that the slots for the values 4 and 5
            // hold 2946Sub6 and 2946Sub2.
            parCtrlDepOn2946Sub4_2916.Visible = false;
            parCtrlDepOn2946Sub4_2DA4Sub2.Visible = false;
            parCtrlDepOn2946Sub4_2DA5Sub2.Visible = false;
            parCtrlDepOn2946Sub4_2946Sub6.Visible = false;
            parCtrlDepOn2946Sub4_2946Sub2.Visible = false;

            parCtrlDepOn2946Sub4_2652Sub4.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub19.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub34.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub49.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub64.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub79.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub94.Visible = false;
            parCtrlDepOn2946Sub4_2652Sub109.Visible = false;
        }
        /// <summary>
        /// Display corresponding controls according to parameter 2946 sub4 value
        /// </summary>
        /// <param name="sender">The control that has been triggered the event</param>
        /// <param name="e">The event data</param>
        private void parameterValueComponentI2946_4_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {

            // hide all 2946 sub4 dependent panel
            hideAllParametersDependentOnI2946_4();

            // if result invalid --> return
            if (e?.ParameterResult == null)
            { return; }
            // As in the subindex 3 handler, every early return leaves the whole group hidden.
            if (e.ParameterResult.HasError)
            { return; }
            if (e.ParameterResult.ParameterValue == null)
            { return; }
            if (!e.ParameterResult.ParameterValue.IsValid)
            { return; }

            int value;
            try
            {
                value = Convert.ToInt32(e.ParameterResult.ParameterValue.Value);
            }
            catch
            {
                return;
            }



            // Same mapping as the subindex 3 handler for 0, 2, 3 and 210 to 217, but 4 shows
            // 2946Sub6 and 5 shows 2946Sub2 instead of Sub5 and Sub1. Example: 5 makes
            // parCtrlDepOn2946Sub4_2946Sub2 the only visible control.
            switch (value)
            {
                case 0:
                    parCtrlDepOn2946Sub4_2916.Visible = true;
                    break;
                case 2:
                    parCtrlDepOn2946Sub4_2DA4Sub2.Visible = true;
                    break;
                case 3:
                    parCtrlDepOn2946Sub4_2DA5Sub2.Visible = true;
                    break;
                case 4:
                    parCtrlDepOn2946Sub4_2946Sub6.Visible = true;
                    break;
                case 5:
                    parCtrlDepOn2946Sub4_2946Sub2.Visible = true;
                    break;           
              
                case 210:
                    parCtrlDepOn2946Sub4_2652Sub4.Visible = true;
                    break;
                case 211:
                    parCtrlDepOn2946Sub4_2652Sub19.Visible = true;
                    break;
                case 212:
                    parCtrlDepOn2946Sub4_2652Sub34.Visible = true;
                    break;
                case 213:
                    parCtrlDepOn2946Sub4_2652Sub49.Visible = true;
                    break;
                case 214:
                    parCtrlDepOn2946Sub4_2652Sub64.Visible = true;
                    break;
                case 215:
                    parCtrlDepOn2946Sub4_2652Sub79.Visible = true;
                    break;
                case 216:
                    parCtrlDepOn2946Sub4_2652Sub94.Visible = true;
                    break;
                case 217:
                    parCtrlDepOn2946Sub4_2652Sub109.Visible = true;
                    break;


                default:
                    hideAllParametersDependentOnI2946_4();
                    break;



            }

        }
        #endregion

        #region SWITCH ON/SWITCH OFF STATE OF SWITCH 1 TO 4
        private void parameterValueComponentI2DB8S1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // Returns without touching the image when the event, result, value or its raw value is
            // null, or when the read failed.
            if ( e == null || e.ParameterResult?.ParameterValue?.Value == null)
            { return; }
            if (e.ParameterResult.HasError)
            { return; }
            // The raw device value is cast to uint and split into its four bytes. BitArray numbers
            // bits from the least significant bit of the first byte, so on a little-endian
            // platform index 12 is bit 12 of the value. Example: 0x1000 (4096) sets it and shows
            // the on image, while 0x0FFF shows the off image.
            BitArray bitArray = new BitArray(BitConverter.GetBytes((uint)e.ParameterResult.ParameterValue.DeviceValue));
            if (bitArray.Count >= 12)
            {
                if (bitArray[12] == true)
                {
                    pictureBoxSwitch2.Image = Resource.Switch_2_on_50x75;
                }
                else
                {
                    pictureBoxSwitch2.Image = Resource.Switch_2_off_50x75;
                }
            }
        }

        #endregion

        #region CIA402 Panel Control

    

        /// <summary>
        /// Liefert den aktuellen Motorbezeichnungstext.
        /// </summary>
        private string GetCurrentMotorDesignation()
        {
            // Returns null when no motor designation parameter has been set.
            if (motorDesignationParameter == null) { return null; }

            // Reads synchronously through indexParameterManager. A missing result, an error flag,
            // an error object, a missing value, or a value that is not both valid and verified all
            // yield null, so callers must handle null rather than an empty text.
            IParameterResult result = indexParameterManager.Read(motorDesignationParameter);
            if (result is null) { return null; }
            if (result.HasError) { return null; }
            if (result.Error != null) { return null; }
            if (result.ParameterValue == null) { return null; }
            if (result.ParameterValue.IsValid == false) { return null; }
            if (result.ParameterValue.IsVerified == false) { return null; }

            return result.ParameterValue.ValueText;
        }



        #endregion
        /// <summary>
        /// Handling Konfigurationsassistent
        /// </summary>
        /// <param name="sender">Die Instanz, die das Ereignis ausgelöst hat</param>
        /// <param name="e">Ereignisdaten</param>
        private void btnBasicCommissioning_Click(object sender, EventArgs e)
        {
            tracing.EnterMethod(sender, e);
            // The button stays disabled while the modal wizard is open and is re-enabled after
            // ShowDialog returns.
            btnBasicCommissioning.Enabled = false;
            BasicCommissioningWizardControl bc = new Lanrovel.Gui.Deviceixxx.ParameterDialogs.BasicCommissioningWizard.BasicCommissioningWizardControl(myDevice);
            bc.ShowDialog();
            btnBasicCommissioning.Enabled = true;
        }

        private void btnConfigureTerminals_Click(object sender, EventArgs e)
        {
            // Nothing happens while online; EnableConfigureTerminalButton also keeps the button
            // disabled in that state.
            if (connectionState == ConnectionState.ConnectedOnline)
                return;

            // caps is null when no IO-Link function strategy exists for the device or the strategy
            // returns no capabilities; that case shows the unsupported-function message instead of
            // the assistant.
            IDeviceCapabilities caps = SystemManager.FunctionStrategyManager.
                    GetFunctionStrategy<IIoLinkFunctionStrategy>(Device)?.GetDeviceCapabilities(Device);
            if (caps != null)
            {
                try
                {
                    // Forces the button off and sets the running flag before the modal dialog
                    // opens; Refresh repaints the button at once so the disabled look is visible
                    // before the dialog appears.
                    EnableConfigureTerminalButton(false);
                    configurationAssistantRunning = true;
                    btnConfigureTerminals.Refresh();

                    SequenceForm2 sequenceForm = new SequenceForm2();
                    sequenceForm.Initialize(Device);
                    sequenceForm.ShowDialog(this);
                    sequenceForm.Dispose();
                    Cursor = Cursors.WaitCursor;
                }
                finally
                {
                    // The flag is cleared before EnableConfigureTerminalButton(null) re-evaluates,
                    // since a set flag would keep the button disabled; the finally also resets the
                    // cursor even if the dialog throws.
                    configurationAssistantRunning = false;
                    EnableConfigureTerminalButton(null);
                    Cursor = Cursors.Default;
                }
            }
            else
            {
                // Starts with the generic message, which is replaced by the variant naming a type
                // only if parameter 0x2000 sub 5 can be read and has a text.
                string errorMessage = Resource.ThisToolDoesNotSupportTheRequestedFunction;
                try
                {
                    /// read device type for workaround
                    IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                    IParameter parameter = parameterManager?.GetParameter(Device, new IndexId(0x2000, 5));
                    if (parameter != null)
                    {
                        IParameterResult result = parameterManager.Read(parameter);
                        if (result != null)
                        {
                            if (result.ParameterValue?.ValueText != null)
                                errorMessage = string.Format(Resource.ThisToolDoesNotSupportTheRequestedFunctionWithType, result.ParameterValue.ValueText);
                        }
                    }
                }
                catch
                { }

                // Any exception from the lookup is ignored and the generic text is kept; the hint
                // to install a newer version is appended after a blank line in both cases.
                errorMessage = errorMessage + "\n\n" + Resource.InstallANewerToolVersionAndTryAgain;

                System.Windows.Forms.MessageBox.Show(errorMessage, Resource.Attention, System.Windows.Forms.MessageBoxButtons.OK);
            }
        }

        #region HANDLING PANEL VISIBILITY
        /// <summary>
        /// Bestimmung des darzustellenden Panes.
        /// </summary>
        private void HandlePanelVisibility()
        {
            // 6060 == 2 => panelFunctionAndIoCia, 6060 == -3 => Panel6060_minus3
            // default => panelFunctionAndIoDefauil
            if (par0x6060Sub0Exists && (value6060 == 2 || value6060 == -3))
            {
                //verstecke Default-Layout
                panelFunctionAndIoDefault.Visible = false;
                // When par0x6060Sub0Exists is false, the default panel is shown whatever value6060
                // holds. The outer test already limits value6060 to 2 or -3, so one of these two
                // branches runs, and every path leaves exactly one of the three panels visible.
                if (value6060 == 2)
                {
                    //zeige CIA-402-Layout
                    panelFunctionAndIoCia.Visible = true;
                    Panel6060_minus3.Visible = false;
                }
                else if (value6060 == -3)
                {
                    //verstecke CIA-402-Layout
                    panelFunctionAndIoCia.Visible = false;
                    Panel6060_minus3.Visible = true;
                }
            }
            else
            {
                //zeige Default-Layout
                panelFunctionAndIoDefault.Visible = true;
                //verstecke CIA-402-Layout
                panelFunctionAndIoCia.Visible = false;
                Panel6060_minus3.Visible = false;
            }
        }


        #endregion
        /// <summary>
        /// Event des ControllerState-Interfaces.
        /// </summary>
        /// <param name="sender">Die Instanz, die das Ereignis ausgelöst hat</param>
        /// <param name="e">Ereignisdaten mit dem neuen Controllerstatus</param>
        private void ControllerState_ControllerStateChanged(object sender, ControllerStateEventArgs e)
        {
            // Repeated notifications with an unchanged state are ignored; only a change is stored
            // in currentControllerState, which EnableConfigureTerminalButton reads.
            if (e.ControllerState == currentControllerState)
                return; // already up2date

            currentControllerState = e.ControllerState;

            /// evalutae relevant controller states
            EnableConfigureTerminalButton(null);
        }

        /// <summary>
        /// Enable the 'Configure Terminals' button. If 'force' is not specified
        /// the button is enabled with regard to the assistant state, view only mode,
        /// user rights, connection state and controller state.
        /// </summary>
        /// <param name="forceEnable">Erzwungener Zustand oder <c>null</c></param>
        private void EnableConfigureTerminalButton(bool? forceEnable = null)
        {
            // The reason text is cleared first, so a forced state or an enabled button carries no
            // stale tooltip from an earlier call.
            toolTipForDisabledBtnConfigureTerminals = null;

            if (forceEnable.HasValue)
            {
                btnConfigureTerminals.Enabled = forceEnable.Value;
                return;
            }
            // The checks run in priority order, and only the first match sets the tooltip.
            // Example: offline, read-write access and controller state Enabled disables the button
            // with the controller-inhibit tooltip; the same case with any other controller state
            // leaves it enabled.
            bool enable = true;
            if (configurationAssistantRunning)
            {
                /// some other task outside of idle is in progress...
                enable = false; // no, ignore
            }
            else
            {
                if (ApplicationController.IsSwitchSet(ApplicationSwitches.ViewOnlyMode))
                {
                    toolTipForDisabledBtnConfigureTerminals = Resource.NotAvailableInViewOnlyMode;
                    enable = false;
                }
                else if (WapState != WriteProtectionState.ReadWrite)
                {
                    toolTipForDisabledBtnConfigureTerminals = Resource.NotAvailableDueToMissingUserRights;
                    enable = false;
                }
                else if (connectionState == ConnectionState.ConnectedOnline)
                {
                    // Online disables the button without a reason text, so the mouse handler shows
                    // no tooltip in that state.
                    enable = false;
                }
                else if (connectionState == ConnectionState.ConnectedOffline
                        && currentControllerState == ControllerState.Enabled)
                {
                    toolTipForDisabledBtnConfigureTerminals = Resource.AvailableOnlyIfControllerInhibitIsSet;
                    enable = false;
                }
            }
            btnConfigureTerminals.Enabled = enable;
        }

        /// <summary>
        /// Handle MouseMove event of 'Configure Terminals' button placed on panelBtnConfigureTerminals.
        /// will serve disabled button tooltip.
        /// </summary>
        /// <param name="sender">The control that has been triggered the event</param>
        /// <param name="e">The event data</param>
        private void PanelBtnConfigureTerminals_MouseMove(object sender, MouseEventArgs e)
        {
            // Disabled controls do not receive mouse events in Windows Forms, so the surrounding
            // panel's MouseMove drives the tooltip instead.
            HandleMouseMoveForDisabledButtonsToolTip(sender, e);
        }

        /// <summary>
        /// Tooltip on MouseMove auf eine disabled Schaltfläche des Panels anzeigen.
        /// </summary>
        /// <param name="sender">The control that has been triggered the event</param>
        /// <param name="e">The event data</param>
        private void HandleMouseMoveForDisabledButtonsToolTip(object sender, MouseEventArgs e)
        {
            Panel panel = sender as Panel;
            if (panel == null)
                return;

            // Finds the child under the pointer. The tooltip is shown only for a visible, disabled
            // btnConfigureTerminals with a reason text set, and the shown flag stops it from being
            // shown again on every move.
            if (panel.GetChildAtPoint(e.Location) is Button button
                && (button).Visible && !(button).Enabled)
            {
                if (button == btnConfigureTerminals && !toolTipBtnConfigureTerminalsIsShown && toolTipForDisabledBtnConfigureTerminals != null)
                {
                    // Placed 18 pixels below the pointer, relative to the panel.
                    toolTipBtnConfigureTerminals.Show(toolTipForDisabledBtnConfigureTerminals, panel, e.Location.X, e.Location.Y + 18);
                    toolTipBtnConfigureTerminalsIsShown = true;
                }
            }
            else
            {
                // When the pointer is not over a visible, disabled button, the tooltip is hidden
                // and the flag reset so it can appear again.
                toolTipBtnConfigureTerminals.Hide(panel);
                toolTipBtnConfigureTerminalsIsShown = false;
            }
        }

        /// <summary>
        /// Tooltip beim Verlassen des Panels ausblenden.
        /// </summary>
        /// <param name="sender">Die Instanz, die das Ereignis ausgelöst hat</param>
        /// <param name="e">Ereignisdaten</param>
        private void PanelBtnConfigureTerminals_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip when the pointer leaves the panel and clears the flag, so the next
            // move over the disabled button shows it again.
            toolTipBtnConfigureTerminals.Hide(panelBtnConfigureTerminals);
            toolTipBtnConfigureTerminalsIsShown = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases warningIndicator and the designer components container only on an
                // explicit Dispose call, not from a finalizer; the base class cleans up afterwards
                // in both cases.
                warningIndicator?.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
