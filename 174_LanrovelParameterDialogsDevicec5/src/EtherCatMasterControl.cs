#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Lanrovel.Engineering;
using Lanrovel.Engineering.Action.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.WinForms;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.WinForms.ParameterComponents;
using Lanrovel.Engineering.Device.ControllerPlatform.Gui.WinForms.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.Common;
using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Model.Device;
using global::ParameterDialogs.Devicec500.Properties;

#endregion

namespace Lanrovel.ParameterDialogs.Devicec500.Communication
{
    /// <summary>
    /// Parameter dialog for 11.3 EtherCAT-Master parameters
    /// </summary>
    public partial class EtherCatMasterControl : ParameterDialogBase
    {
        #region 11.3 EtherCAT Master (C530 - system variable only)

        /// <summary>
        /// Assign the slave parameter names
        /// </summary>
        private void AssignParameterNamesForSlaveParameters()
        {
            // we need the parameter manager
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

            // read the name for the parameter 585x Sub1
            IParameter tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 1));
            this.label585xSub1.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub2
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 2));
            this.label585xSub2.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub3
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 3));
            this.label585xSub3.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub4
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 4));
            this.label585xSub4.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub5
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 5));
            this.label585xSub5.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub6
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 6));
            this.label585xSub6.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub7
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 7));
            this.label585xSub7.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub8
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 8));
            this.label585xSub8.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub10
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 10));
            this.label585xSub10.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub11
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 11));
            this.label585xSub11.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub14
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 14));
            this.label585xSub14.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub15
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 15));
            this.label585xSub15.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub17
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 17));
            this.label585xSub17.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));

            // read the name for the parameter 585x Sub18
            tempParameter = parameterManager.GetParameter(device, new IndexId(22620, 18));
            this.label585xSub18.Text = TextLengthCorrection(GetShortDisplayName(tempParameter));
        }

        #region Service access

        /// <summary>
        /// Returns the Action manager
        /// </summary>
        private IActionManager ActionManager
        {
            get
            {
                // The service is looked up on first use and cached in the field, so later calls
                // reuse the same instance.
                return this.actionManager ?? (this.actionManager = SystemManager.GetService<IActionManager>());
            }
        }

        /// <summary>
        /// Called when execution level changes
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A ActionManagerEventArgs that contains the event data.</param>
        private void ActionManager_ExecutionLevelChanged(object sender, ActionManagerEventArgs e)
        {
            // The command buttons also depend on the execution level, so a level change must
            // refresh them just like a connection change does.
            this.RefreshControls();
        }

        #endregion

        #region i nitialization
        /// <summary>
        /// Perform initialization after the dialog is made visible.
        /// </summary>
        public override void OnShow()
        {
            base.OnShow();

            this.deviceVisualizationControl.OnShow();

            // The state is read before subscribing so that RefreshControls has a current value
            // even if no change event arrives while the dialog is visible.
            this.connectionState = this.connectionManager.GetConnectionState(this.Device);

            this.RefreshControls();

            // This subscription is paired with the unsubscribe in OnHide. Each show adds exactly
            // one handler, so showing and hiding repeatedly never stacks handlers.
            this.connectionManager.ConnectionStateChanged += this.connectionManager_ConnectionStateChanged;
        }

        /// <summary>
        /// Perform deinitialization after the dialog is hidden.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();

            this.deviceVisualizationControl.OnHide();

            // After this the dialog no longer follows connection changes while hidden. OnShow
            // reads the state again, so nothing that happens while hidden is carried over stale.
            this.connectionManager.ConnectionStateChanged -= this.connectionManager_ConnectionStateChanged;
        }

        /// <summary>
        /// Handles the connection state changed event and updates the UI.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A DeviceEventArgs that contains the event data.</param>
        private void connectionManager_ConnectionStateChanged(object sender, DeviceEventArgs e)
        {
            this.connectionState = this.connectionManager.GetConnectionState(this.Device);
            this.RefreshControls();
        }

        #endregion

        #region preview parametervalue events

        /// <summary>
        /// handles the preview event of the 585x Sub 0 parameter
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">ParameterResultEventArgs</param>
        private void parameterValueComponent0x5850Sub1_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // check for nullreference
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                // With no value at all, every LED is switched off but the colours are left as they
                // are. A red background from an earlier error therefore stays until a valid result
                // arrives.
                this.ledControlInProgress.LedState = false;

                this.ledControlCanceled.LedState = false;

                this.ledControlError.LedState = false;

                return;
            }

            // handle error case
            if (e.ParameterResult.HasError)
            {
                // On an error all LEDs are turned off and their backgrounds turn red. The red is
                // cleared again only by the colour reset below, which runs for the next result
                // that gets past both checks.
                this.ledControlInProgress.LedState = false;
                this.ledControlInProgress.BackColor = Color.Red;

                this.ledControlCanceled.LedState = false;
                this.ledControlCanceled.BackColor = Color.Red;

                this.ledControlError.LedState = false;
                this.ledControlError.BackColor = Color.Red;

                return;
            }

            // check if device supplied current value
            int parameterValue = -1;

            // An unverified value stays at -1, which falls into the default case and switches all
            // three LEDs off.
            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                parameterValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
            }

            // This resets any red background left by an earlier error before the LEDs are set for
            // the new state.
            this.ledControlInProgress.BackColor = SystemColors.Control;
            this.ledControlCanceled.BackColor = SystemColors.Control;
            this.ledControlError.BackColor = SystemColors.Control;

            // Exactly one LED is lit for 10, 11 or 12. Any other value, including 0 or the -1 for
            // an unverified value, leaves all three off.
            switch (parameterValue)
            {
                case 10: // parameter writing is in progress
                    this.ledControlInProgress.LedState = true;
                    this.ledControlCanceled.LedState = false;
                    this.ledControlError.LedState = false;
                    break;

                case 11: // cancelled
                    this.ledControlInProgress.LedState = false;
                    this.ledControlCanceled.LedState = true;
                    this.ledControlError.LedState = false;
                    break;

                case 12: // error
                    this.ledControlInProgress.LedState = false;
                    this.ledControlCanceled.LedState = false;
                    this.ledControlError.LedState = true;
                    break;

                default: // unknown value
                    this.ledControlInProgress.LedState = false;
                    this.ledControlCanceled.LedState = false;
                    this.ledControlError.LedState = false;
                    break;
            }
        }

        #endregion

        #region RefreshControls

        /// <summary>
        /// Refresh the controls based on current condition
        /// </summary>
        private void RefreshControls()
        {
            // Commands and editing are allowed only when the device is online and the action
            // manager is at the Execute or Update level. Any other combination disables all of
            // them together.
            if (this.connectionState == ConnectionState.Online && (this.ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.Execute) || this.ActionManager.ExecutionLevel.Equals(ActionManagerExecutionLevel.Update)))
            {
                
                this.buttonRestart.Enabled = true;
                this.buttonClearMasterCounters.Enabled = true;
                this.buttonClearSlaveCounters.Enabled = true;
                this.buttonClearAllCounters.Enabled = true;
                this.buttonLogbook.Enabled = true;
                this.buttonPrevious.Enabled = true;
                this.buttonNext.Enabled = true;
                this.parameterControl0x585CSub1.AllowEdit = true;
                this.parameterControl0x585DSub1.AllowEdit = true;
                this.parameterControl0x585ESub1.AllowEdit = true;
                this.parameterControl0x585FSub1.AllowEdit = true;
            }
            else
            {
                this.buttonRestart.Enabled = false;
                this.buttonClearMasterCounters.Enabled = false;
                this.buttonClearSlaveCounters.Enabled = false;
                this.buttonClearAllCounters.Enabled = false;
                this.buttonLogbook.Enabled = false;
                this.buttonPrevious.Enabled = false;
                this.buttonNext.Enabled = false;
                this.parameterControl0x585CSub1.AllowEdit = false;
                this.parameterControl0x585DSub1.AllowEdit = false;
                this.parameterControl0x585ESub1.AllowEdit = false;
                this.parameterControl0x585FSub1.AllowEdit = false;

            }
        }

        #endregion

        /// <summary>
        /// Handles the restart button click event and executes the master restart command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void buttonRestart_Click(object sender, EventArgs e)
        {
            // Without the index parameter manager there is nothing to write to, so the click does
            // nothing.
            if (this.indexParameterManager == null)
            {
                return;
            }

            IIndexParameter value = this.indexParameterManager.GetIndexParameter(
                this.Device,        // Device
                22608,              // Index
                1);                 // Subindex
            // Writing "1" to index 22608 subindex 1 triggers the restart. The value is parsed with
            // the invariant culture, so the text is read the same way in every locale.
            this.WriteParameterValue(value, "1");
        }

        /// <summary>
        /// Writing a parameter value
        /// </summary>
        /// <param name="parameter">Parameter to write to</param>
        /// <param name="valueString">Value to write</param>
        /// <returns>IResult</returns>
        private IResult<IParameterValue> WriteParameterValue(IParameter parameter, string valueString)
        {
            // Every failure path returns a result with a null value and a message instead of
            // throwing. Callers must check the result to learn whether the write happened.
            if (parameter == null)
            {
                return new Result<IParameterValue>(null, "Parameter not found.");
            }

            // The invariant culture keeps the parse independent of the user's number format,
            // because callers pass values built with ToString or literal text.
            IParseResult parseResult = this.indexParameterManager.Parse(parameter, valueString, CultureInfo.InvariantCulture);
            if (!parseResult.Successful)
            {
                return new Result<IParameterValue>(null, parseResult.Message);
            }

            IParameterResult result = this.indexParameterManager.Write(parseResult.Value);
            if (result.HasError)
            {
                return new Result<IParameterValue>(null, result.Error);
            }

            // On success the written value is returned together with whatever error text the write
            // reported, which may be empty.
            return new Result<IParameterValue>(result.ParameterValue, result.Error);
        }

        #region Command CLEARMASTERCOUNTERS(1)

        /// <summary>
        /// Handles the clear master counters button click event and starts the clear counter command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void buttonClearMasterCounters_Click(object sender, EventArgs e)
        {
            // The command numbers select what to clear: 1 clears master counters, 2 clears slave
            // counters and 3 clears all counters. Each is written as is to index 22608 subindex 2.
            this.StartClearCounterCommand(1);
        }

        /// <summary>
        /// Handles the clear slave counters button click event and starts the clear counter command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void buttonClearSlaveCounters_Click(object sender, EventArgs e)
        {
            this.StartClearCounterCommand(2);
        }

        /// <summary>
        /// Handles the clear all counters button click event and starts the clear counter command.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void buttonClearAllCounters_Click(object sender, EventArgs e)
        {
            this.StartClearCounterCommand(3);
        }

        /// <summary>
        /// Queues the clear counter command to the background worker.
        /// </summary>
        /// <param name="commandNumber">The clear counter command number (Master, Slave, or Both).</param>
        private void StartClearCounterCommand(ushort commandNumber)
        {
            // A BackgroundWorker throws InvalidOperationException when RunWorkerAsync is called
            // while it is still busy. A second clear command can only start after the first one
            // has completed.
            if (this.backgroundWorkerClearCounters.IsBusy)
            {
                return;
            }

            this.backgroundWorkerClearCounters.RunWorkerAsync(commandNumber);
        }

        /// <summary>
        /// Runs the clear counter command in the background and disables command buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A DoWorkEventArgs that contains the event data.</param>
        private void backgroundWorkerClearCounters_DoWork(object sender, DoWorkEventArgs e)
        {
            // The check is repeated here because the connection may have dropped between the click
            // and the moment the worker runs. If it is offline, the worker ends without writing
            // and the completion handler runs.
            if (this.connectionManager.GetConnectionState(this.Device) != ConnectionState.Online)
            {
                return;
            }

            this.Invoke((MethodInvoker)delegate
            {
                this.buttonClearMasterCounters.Enabled = false;
                this.buttonClearSlaveCounters.Enabled = false;
                this.buttonClearAllCounters.Enabled = false;
                this.ledControlCounterInProgress.LedState = true;
                this.ledControlCounterCanceled.LedState = false;
                this.ledControlCounterError.LedState = false;
            });

            // The argument is boxed as a ushort by StartClearCounterCommand, so this cast must
            // match that type exactly.
            ushort commandNumber = (ushort)e.Argument;

            IParameter parameter = this.indexParameterManager.GetParameter(
                this.Device,
                new IndexId(22608, 2));
            if (parameter == null)
            {
                return;
            }

            // The command number is passed both as the value and as its second argument, so both
            // carry the same number.
            IParameterValue value = this.indexParameterManager.CreateParameterValue(
                parameter,
                commandNumber,
                commandNumber);
            IParameterResult result = this.indexParameterManager.Write(value);
            if (result.HasError)
            {
                this.Invoke((MethodInvoker)(() => this.ledControlCounterError.LedState = true));
            }

            // The poll runs at most 10 times with a 200 ms pause each time, about 2 seconds in
            // total. It stops early when the device reports 0 (done), 11 (cancelled) or 12
            // (error).
            int tries = 10;
            // On entry the command number is 1, 2 or 3, so the loop always polls at least once.
            // After the first read the condition tests the device's status, not the command that
            // was sent.
            while (commandNumber != 0
                && commandNumber != 11
                && commandNumber != 12
                && tries > 0)
            {
                result = this.indexParameterManager.Read(parameter);

                if (result.HasError)
                {
                    this.Invoke((MethodInvoker)(() => this.ledControlCounterError.LedState = true));
                    // A failed read ends the poll at once with the error LED on. The completion
                    // handler still re-enables the buttons.
                    return;
                }

                // From this point on the variable holds the status the device reports. The loop
                // condition relies on that reuse.
                commandNumber = (ushort)result.ParameterValue.DeviceValue;

                if (commandNumber == 11)
                {
                    this.Invoke((MethodInvoker)(() => this.ledControlCounterCanceled.LedState = true));
                }
                else if (commandNumber == 12)
                {
                    this.Invoke((MethodInvoker)(() => this.ledControlCounterError.LedState = true));
                }

                // Wait a little bit before retrying
                Thread.Sleep(200);
                tries--;
            }
        }

        /// <summary>
        /// Handles the clear counter worker completion and re-enables command buttons.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A RunWorkerCompletedEventArgs that contains the event data.</param>
        private void backgroundWorkerClearCounters_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // This runs after every worker run, including the early returns in DoWork, so the
            // buttons never stay disabled. It only clears the in-progress LED and leaves the
            // cancelled and error LEDs showing the outcome.
            this.buttonClearMasterCounters.Enabled = true;
            this.buttonClearSlaveCounters.Enabled = true;
            this.buttonClearAllCounters.Enabled = true;
            this.ledControlCounterInProgress.LedState = false;
        }

        /// <summary>
        /// Preview event handler for EtherCAT master command mode status (Sub2).
        /// Resets LEDs and sets in-progress, canceled, or error state based on the parameter value.
        /// </summary>
        private void parameterValueComponent_0x5850Sub2_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // All three LEDs are cleared first, so every early return below leaves them off rather
            // than keeping an earlier state.
            this.ledControlCounterInProgress.LedState = false;
            this.ledControlCounterCanceled.LedState = false;
            this.ledControlCounterError.LedState = false;

            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                return;
            }

            if (e.ParameterResult.HasError)
            {
                return;
            }

            // An unverified value stays at -1 and ends in the default case with all LEDs off.
            int parameterValue = -1;
            if (e.ParameterResult.ParameterValue.IsVerified)
            {
                parameterValue = Convert.ToInt32(e.ParameterResult.ParameterValue.DeviceValue);
            }

            switch (parameterValue)
            {
                case 10: // in progress
                    this.ledControlCounterInProgress.LedState = true;
                    this.ledControlCounterCanceled.LedState = false;
                    this.ledControlCounterError.LedState = false;
                    break;
                case 11: // cancelled
                    this.ledControlCounterInProgress.LedState = false;
                    this.ledControlCounterCanceled.LedState = true;
                    this.ledControlCounterError.LedState = false;
                    break;
                case 12: // error
                    this.ledControlCounterInProgress.LedState = false;
                    this.ledControlCounterCanceled.LedState = false;
                    this.ledControlCounterError.LedState = true;
                    break;
                default:
                    this.ledControlCounterInProgress.LedState = false;
                    this.ledControlCounterCanceled.LedState = false;
                    this.ledControlCounterError.LedState = false;
                    break;
            }
        }

        /// <summary>
        /// Handles mouse movement over the counter panel to show disabled button tooltips when offline.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        private void panelCounter_MouseMove(object sender, MouseEventArgs e)
        {
            // Disabled buttons do not receive mouse events in Windows Forms, so the hover is
            // detected on the parent panel and the child under the pointer is looked up there.
            Panel panel = sender as Panel;
            if (panel == null)
            {
                return;
            }

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();

            // Invisible and transparent children are skipped, so only a visible button can trigger
            // the hint.
            Control control = panel.GetChildAtPoint(e.Location, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent);

            if (control != null)
            {
                if ((control == this.buttonClearMasterCounters
                    || control == this.buttonClearSlaveCounters
                    || control == this.buttonClearAllCounters)
                    && connectionManager.GetConnectionState(this.Device) != ConnectionState.Online)
                {
                    // The flag stops the tooltip from being shown again on every mouse move while
                    // the pointer stays over a button. It is reset once the pointer leaves the
                    // buttons or the panel.
                    if (this.tooltipShown)
                    {
                        return;
                    }

                    if (!control.Visible)
                    {
                        return;
                    }

                    this.toolTipForDisabledCounterButtons.ShowAlways = true;
                    // The hint is placed 18 pixels below the pointer and closes by itself after
                    // 5000 ms.
                    this.toolTipForDisabledCounterButtons.Show(Resources.OnlineConnectionNecessary, control, e.Location.X, e.Location.Y + 18, 5000);
                    this.tooltipShown = true;
                    return;
                }
            }

            // Reached when the pointer is over no button, or when the device is online. All three
            // tooltips are hidden and the flag is reset, so the next offline hover shows the hint
            // again.
            this.toolTipForDisabledCounterButtons.Hide(this.buttonClearMasterCounters);
            this.toolTipForDisabledCounterButtons.Hide(this.buttonClearSlaveCounters);
            this.toolTipForDisabledCounterButtons.Hide(this.buttonClearAllCounters);
            this.tooltipShown = false;
        }

        /// <summary>
        /// Handles mouse leaving the counter panel and hides disabled button tooltips.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void panelCounter_MouseLeave(object sender, EventArgs e)
        {
            Panel panel = sender as Panel;
            if (panel == null)
            {
                return;
            }

            // Leaving the panel hides the hint and resets the flag. Without the reset, re-entering
            // the panel would never show the hint again.
            this.toolTipForDisabledCounterButtons.Hide(this.buttonClearMasterCounters);
            this.toolTipForDisabledCounterButtons.Hide(this.buttonClearSlaveCounters);
            this.toolTipForDisabledCounterButtons.Hide(this.buttonClearAllCounters);
            this.tooltipShown = false;
        }

        /// <summary>
        /// Handles mouse movement over the buttons panel to show disabled button tooltips when offline.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A MouseEventArgs that contains the event data.</param>
        private void panelButtons_MouseMove(object sender, MouseEventArgs e)
        {
            Panel panel = sender as Panel;
            if (panel == null)
            {
                return;
            }

            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();

            Control control = panel.GetChildAtPoint(e.Location, GetChildAtPointSkip.Invisible | GetChildAtPointSkip.Transparent);

            if (control != null)
            {
                if (control == this.buttonRestart
                    && connectionManager.GetConnectionState(this.Device) != ConnectionState.Online)
                {
                    // This uses its own flag, separate from the counter panel, so the two hints
                    // can be shown and reset independently.
                    if (this.tooltipShown2)
                    {
                        return;
                    }

                    if (!control.Visible)
                    {
                        return;
                    }
                    this.toolTipForDisabledButtons.ShowAlways = true;
                    this.toolTipForDisabledButtons.Show(Resources.OnlineConnectionNecessary, control, e.Location.X, e.Location.Y + 18, 5000);
                    this.tooltipShown2 = true;
                    return;
                }
            }

            // Reached when the pointer is not over the restart button or the device is online.
            this.toolTipForDisabledButtons.Hide(this.buttonRestart);
            this.tooltipShown2 = false;
        }

        /// <summary>
        /// Handles mouse leaving the buttons panel and hides disabled button tooltips.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void panelButtons_MouseLeave(object sender, EventArgs e)
        {
            Panel panel = sender as Panel;
            if (panel == null)
            {
                return;
            }

            this.toolTipForDisabledButtons.Hide(this.buttonRestart);
            this.tooltipShown2 = false;
        }

        #endregion

        #region Command Next and Previous

        #region readParameterValue

        /// <summary>
        /// Reads a parameter value by index and subindex from the device.
        /// </summary>
        /// <param name="index">The index of the parameter.</param>
        /// <param name="subindex">The subindex of the parameter.</param>
        /// <returns>The parameter result, or null if not found.</returns>
        protected IParameterResult ReadParameterValue(int index, int subindex)
        {
            // Returns null both when the parameter does not exist and when the read gives no
            // value. Callers therefore cannot tell these two cases apart.
            IParameterResult result = null;
            IIndexParameter value = indexParameterManager.GetIndexParameter(device, index, subindex);
            if (value != null)
            {
                result = indexParameterManager.Read(value);
            }

            if (result?.ParameterValue?.Value == null)
            {
                return null;
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Gets the short display name of a parameter (part after ": " in the full display name).
        /// </summary>
        /// <param name="parameter">The parameter to get the name from.</param>
        /// <returns>The short display name.</returns>
        internal static string GetShortDisplayName(IParameter parameter)
        {
            // The text after the last ": " is used, for example "Group: Name" gives "Name". If
            // there is no separator, or it is at the very end as in "Name: ", the whole display
            // name is returned. A null parameter throws here.
            string displayName = parameter.DisplayName;
            int colonAndSpaceIndex = displayName.LastIndexOf(": ", StringComparison.OrdinalIgnoreCase);
            if (colonAndSpaceIndex >= 0 && colonAndSpaceIndex + 2 < displayName.Length)
            {
                return displayName.Substring(colonAndSpaceIndex + 2);
            }

            return displayName;
        }

        /// <summary>
        /// Truncate the passed string to fit into the 585x Sub 1 label and add three points.
        /// </summary>
        /// <param name="text">string</param>
        /// <returns>Truncated string</returns>
        private string TextLengthCorrection(string text)
        {
            // Every slave label is measured against the width and font of label585xSub1. The
            // labels are assumed to share that size.
            int labelSize = label585xSub1.Width;
            int textWidth = TextRenderer.MeasureText(text, label585xSub1.Font).Width;
            if (textWidth > labelSize)
            {
                int threePointsWidth = TextRenderer.MeasureText(threePoints, label585xSub1.Font).Width;
                // The loop finds the first prefix that no longer fits when "..." is appended and
                // keeps one character less. If even a single character does not fit, only "..." is
                // returned.
                for (int i = 1; i < text.Length; i++)
                {
                    if (TextRenderer.MeasureText(text.Substring(0, i), label585xSub1.Font).Width + threePointsWidth > labelSize)
                    {
                        return text.Substring(0, i - 1) + threePoints;
                    }
                }
            }

            // Text that already fits is returned unchanged. This is also the result if no prefix
            // in the loop went over the width.
            return text;
        }

        /// <summary>
        /// Write the param values for parameter 585C, 585D, 585E and 585F Sub 1
        /// </summary>
        /// <param name="n">int</param>
        private void WriteParamValuesTo585xSub1(long n)
        {
            // The four entries shown are indices 22620 to 22623, each at subindex 1. They receive
            // consecutive numbers starting at n.
            IIndexParameter parameter585xSub1 = this.indexParameterManager.GetIndexParameter(
                this.Device,        // Device
                22620,              // Index
                1);                 // Subindex
            IIndexParameter parameter585xSub2 = this.indexParameterManager.GetIndexParameter(
                this.Device,        // Device
                22621,              // Index
                1);                 // Subindex
            IIndexParameter parameter585xSub3 = this.indexParameterManager.GetIndexParameter(
                this.Device,        // Device
                22622,              // Index
                1);                 // Subindex
            IIndexParameter parameter585xSub4 = this.indexParameterManager.GetIndexParameter(
                this.Device,        // Device
                22623,              // Index
                1);                 // Subindex

            // For example n = 8 writes 8, 9, 10 and 11. The results of the four writes are not
            // checked, so a failed write leaves the others in place.
            this.WriteParameterValue(parameter585xSub1, (n).ToString());
            this.WriteParameterValue(parameter585xSub2, (n + 1).ToString());
            this.WriteParameterValue(parameter585xSub3, (n + 2).ToString());
            this.WriteParameterValue(parameter585xSub4, (n + 3).ToString());
        }

        /// <summary>
        /// Click event handler for 585x Sub 1 next button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // read in first values
            IParameterResult result585xSub1 = this.ReadParameterValue(
                22620,  // Index
                1);     // Subindex
            if (result585xSub1 != null)
            {
                if (result585xSub1.ParameterValue?.Value != null)
                {
                    long value585xSub1 = Convert.ToInt64(result585xSub1.ParameterValue.Value);

                    // The cap keeps n + 3 within Int32.MaxValue (2147483647). For example a
                    // current value of 2147483642 gives 2147483646, which is capped to 2147483644,
                    // so the writes are 2147483644 to 2147483647.
                    long n = Math.Min(2147483644, value585xSub1 + 4);

                    this.WriteParamValuesTo585xSub1(n);
                }
            }
        }

        /// <summary>
        /// Click event handler for 585x Sub 1 previous button
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A EventArgs that contains the event data.</param>
        private void buttonPrevious_Click(object sender, EventArgs e)
        {
            // read in first values
            IParameterResult result585xSub1 = this.ReadParameterValue(
                22620,  // Index
                1);     // Subindex
            if (result585xSub1 != null)
            {
                if (result585xSub1.ParameterValue?.Value != null)
                {
                    long value585xSub1 = Convert.ToInt64(result585xSub1.ParameterValue.Value);

                    // The floor stops n from going below Int32.MinValue. For example a current
                    // value of -2147483646 gives -2147483650, which becomes -2147483648, so the
                    // writes are -2147483648 to -2147483645.
                    long n = Math.Max(-2147483648, value585xSub1 - 4);

                    this.WriteParamValuesTo585xSub1(n);
                }
            }
        }

        #endregion

        #region 585xSub1
        /// <summary>
        /// Calculate the value of the bits of the BitArray from startIndex to endIndex
        /// </summary>
        /// <param name="startIndex">start index</param>
        /// <param name="endIndex">end index</param>
        /// <param name="bits">BitArray need to been calculated</param>
        /// <returns>value</returns>
        private decimal Calculate(int startIndex, int endIndex, BitArray bits)
        {
            // The eight bits from startIndex up to endIndex form one byte. The range must be at
            // most 8 wide, because index goes past the 8-bit temp array otherwise.
            BitArray bitArray = new BitArray(8);  // temp for store BitArray since the startIndex
            int index = 0;

            for (int i = startIndex; i < endIndex; ++i)
            {
                bitArray[index] = bits[i];
                index++;
            }

            // convert bitArray to byte data[]
            byte[] data = new byte[bitArray.Length];
            bitArray.CopyTo(data, 0);
            int result = BitConverter.ToInt32(data, 0);

            return result;
        }

        /// <summary>
        /// Set the background color of text box
        /// </summary>
        /// <param name="textBox1">text box</param>
        /// <param name="color">background color</param>
        private void SetTextBoxBackColor(
            TextBox textBox1,
            TextBox textBox2,
            TextBox textBox3,
            TextBox textBox4,
            TextBox textBox5,
            TextBox textBox6,
            TextBox textBox7,
            TextBox textBox8,
            Color color)
        {
            textBox1.BackColor = color;
            textBox2.BackColor = color;
            textBox3.BackColor = color;
            textBox4.BackColor = color;
            textBox5.BackColor = color;
            textBox6.BackColor = color;
            textBox7.BackColor = color;
            textBox8.BackColor = color;
        }

        /// <summary>
        /// Set the background color of text box (four boxes overload).
        /// </summary>
        /// <param name="textBox1">First textbox</param>
        /// <param name="textBox2">Second textbox</param>
        /// <param name="textBox3">Third textbox</param>
        /// <param name="textBox4">Fourth textbox</param>
        /// <param name="color">Background color</param>
        private void SetTextBoxBackColor(
            TextBox textBox1,
            TextBox textBox2,
            TextBox textBox3,
            TextBox textBox4,
            Color color)
        {
            textBox1.BackColor = color;
            textBox2.BackColor = color;
            textBox3.BackColor = color;
            textBox4.BackColor = color;
        }

        /// <summary>
        /// Set the value for BitXX_BitXX according to paramValue, for 585xSub2, this parameter has 8 subparameters(VisibleString8)
        /// </summary>
        /// <param name="paramValue">parameter value</param>
        /// <param name="textBox1">bit0_7 box</param>
        /// <param name="textBox2">bit8_15 box</param>
        /// <param name="textBox3">bit16_23 box</param>
        /// <param name="textBox4">bit24_31 box</param>
        /// <param name="textBox5">bit32_39 box</param>
        /// <param name="textBox6">bit40_47 box</param>
        /// <param name="textBox7">bit48_55 box</param>
        /// <param name="textBox8">bit56_63 box</param>
        private void SetValueForTextBox(ulong paramValue, TextBox textBox1, TextBox textBox2, TextBox textBox3, TextBox textBox4,
            TextBox textBox5, TextBox textBox6, TextBox textBox7, TextBox textBox8)
        {
            // BitConverter.GetBytes yields the bytes in machine order, which is little-endian on
            // Windows. Bit 0 is therefore the lowest bit of the lowest byte.
            BitArray bits = new BitArray(BitConverter.GetBytes(paramValue));

            // for visible string8, it spans 8 subindex
            int startIndex = 0;
            int endIndex = startIndex + 8;

            // Each pass turns the next 8 bits into one byte, lowest first. For example
            // 0x0000000000000102 shows 2 in the first box, 1 in the second and 0 in the other six.
            for (int j = 0; j < 8; j++)
            {
                switch (j)
                {
                    case 0:
                        textBox1.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 1:
                        textBox2.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 2:
                        textBox3.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 3:
                        textBox4.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 4:
                        textBox5.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 5:
                        textBox6.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 6:
                        textBox7.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 7:
                        textBox8.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;

                    default:
                        break;
                }

                // The window moves 8 bits per pass: 0-8, 8-16 and so on up to 56-64. This covers
                // the 64 bits of a ulong exactly.
                startIndex = endIndex;
                endIndex = startIndex + 8;
            }
        }

        /// <summary>
        /// Set the value for BitXX_BitXX according to paramValue, for 585xSub1(Unsigned32), 585xSub3(Unsigned32),
        /// 585xSub4(Unsigned32), this parameter has 4 subparameters
        /// </summary>
        /// <param name="paramValue">parameter value</param>
        /// <param name="textBox1">bit0_7 box</param>
        /// <param name="textBox2">bit8_15 box</param>
        /// <param name="textBox3">bit16_23 box</param>
        /// <param name="textBox4">bit24_31 box</param>
        private void SetValueForTextBox(uint paramValue, TextBox textBox1, TextBox textBox2, TextBox textBox3, TextBox textBox4)
        {
            BitArray bits = new BitArray(BitConverter.GetBytes(paramValue));

            // each box spans 8 bits
            int startIndex = 0;
            int endIndex = startIndex + 8;

            // This is the same byte split as the 64-bit overload. For example 0x01020304 shows 4,
            // 3, 2 and 1 in boxes one to four.
            for (int j = 0; j < 4; j++)
            {
                switch (j)
                {
                    case 0:
                        textBox1.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 1:
                        textBox2.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 2:
                        textBox3.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;
                    case 3:
                        textBox4.Text = this.Calculate(startIndex, endIndex, bits).ToString();
                        break;

                    default:
                        break;
                }

                startIndex = endIndex;
                endIndex = startIndex + 8;
            }
        }

        /// <summary>
        /// handles the ParameterResultNotified event of the parameterValueComponent0x585CSub12 control
        /// to validate format the value.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">ParameterResultEventArgs</param>
        private void parameterValueComponent0x585CSub12_ParameterResultNotified(object sender, ParameterResultEventArgs e)
        {
            // check for nulllreference
            if (e == null || e.ParameterResult == null || e.ParameterResult.ParameterValue == null || e.ParameterResult.ParameterValue.Value == null)
            {
                this.SetTextBoxBackColor(
                    this.textBox585CSub12Bit0_Bit7,
                    this.textBox585CSub12Bit8_Bit15,
                    this.textBox585CSub12Bit16_Bit23,
                    this.textBox585CSub12Bit24_Bit31,
                    this.textBox585CSub12Bit32_Bit39,
                    this.textBox585CSub12Bit40_Bit47,
                    this.textBox585CSub12Bit48_Bit55,
                    this.textBox585CSub12Bit56_Bit63,
                    Gui.Common.Colors.ReadError);
                return;
            }

            // Handle error case.
            if (e.ParameterResult.HasError)
            {
                this.SetTextBoxBackColor(
                    this.textBox585CSub12Bit0_Bit7,
                    this.textBox585CSub12Bit8_Bit15,
                    this.textBox585CSub12Bit16_Bit23,
                    this.textBox585CSub12Bit24_Bit31,
                    this.textBox585CSub12Bit32_Bit39,
                    this.textBox585CSub12Bit40_Bit47,
                    this.textBox585CSub12Bit48_Bit55,
                    this.textBox585CSub12Bit56_Bit63,
                    Gui.Common.Colors.ReadError);
                return;
            }

            // The colour shows where the value came from. Values from the device get the read-only
            // device colour and all other sources get the normal control colour.
            if (e.ParameterResult.DataSource == ParameterValueDataSource.Device)
            {
                this.SetTextBoxBackColor(
                    this.textBox585CSub12Bit0_Bit7,
                    this.textBox585CSub12Bit8_Bit15,
                    this.textBox585CSub12Bit16_Bit23,
                    this.textBox585CSub12Bit24_Bit31,
                    this.textBox585CSub12Bit32_Bit39,
                    this.textBox585CSub12Bit40_Bit47,
                    this.textBox585CSub12Bit48_Bit55,
                    this.textBox585CSub12Bit56_Bit63,
                    Gui.Common.Colors.DeviceReadOnlyValue);
            }
            else
            {
                this.SetTextBoxBackColor(
                    this.textBox585CSub12Bit0_Bit7,
                    this.textBox585CSub12Bit8_Bit15,
                    this.textBox585CSub12Bit16_Bit23,
                    this.textBox585CSub12Bit24_Bit31,
                    this.textBox585CSub12Bit32_Bit39,
                    this.textBox585CSub12Bit40_Bit47,
                    this.textBox585CSub12Bit48_Bit55,
                    this.textBox585CSub12Bit56_Bit63,
                    SystemColors.Control);
            }

            // check if device supplied current value
            if (!e.ParameterResult.ParameterValue.IsVerified)
            {
                return;
            }

            // The value is converted to an unsigned 64-bit number so that all eight bytes can be
            // split out. A negative or non-numeric value makes Convert throw here.
            ulong paramValue = Convert.ToUInt64(e.ParameterResult.ParameterValue.Value);

            this.SetValueForTextBox(
                paramValue,
                this.textBox585CSub12Bit0_Bit7,
                this.textBox585CSub12Bit8_Bit15,
                this.textBox585CSub12Bit16_Bit23,
                this.textBox585CSub12Bit24_Bit31,
                this.textBox585CSub12Bit32_Bit39,
                this.textBox585CSub12Bit40_Bit47,
                this.textBox585CSub12Bit48_Bit55,
                this.textBox585CSub12Bit56_Bit63);
        }

        #endregion

        #endregion
    }
}
