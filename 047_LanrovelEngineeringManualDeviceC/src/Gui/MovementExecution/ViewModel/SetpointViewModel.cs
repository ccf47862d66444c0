/*
 * Keeps the constant setpoint view's status line in step with a function controller.
 * SetMovementFunction attaches handlers to the controller's OperationModeChanged and to its
 * strategy's SetpointValueChanged, and detaches them from the previous controller. Dispose
 * detaches them by passing null. Both event paths build status messages and send them through the
 * controller's device control. Initialize and OnLeaving bracket the time the view is shown;
 * outside that window, status texts are dropped. Validation errors from the view's controls are
 * counted separately to expose IsValidControlContent.
 */
using System;
using System.Windows.Controls;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.Resources;
using Lanrovel.Engineering.ManualDeviceControl.Gui.Common;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Exceptions;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.ViewModel
{
    /// <summary>
    /// View model of the constant setpoint view: follows the function controller's operation mode
    /// and reports it, and the setpoint the strategy runs, as status texts while the view is shown.
    /// </summary>
    internal class SetpointViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Set only through SetMovementFunction, so each subscription made here has a matching
        /// removal.
        /// </summary>
        private IFunctionController control;

        /// <summary>
        /// True from Initialize until OnLeaving; UpdateStatusText and OnSetpointValueChanged send
        /// nothing while it is false.
        /// </summary>
        private bool isDisplayed;

        /// <summary>
        /// Net count of added minus removed validation errors reported by the view.
        /// </summary>
        private int validationErrorCount;

        public IAxisInformation CurrentAxis { get; private set; }

        public bool IsBusy { get; private set; }

        public bool IsValidControlContent => this.validationErrorCount == 0;

        public void Dispose()
        {
            // Passing null detaches both handlers from the current controller and leaves no
            // controller set.
            this.SetMovementFunction(null);
        }

        public void HandleValidationError(ValidationErrorEventArgs e)
        {
            // Added and removed errors are counted, so the content is valid again once every
            // control has dropped its error.
            this.validationErrorCount += e.Action == ValidationErrorEventAction.Added ? 1 : -1;
            this.OnPropertyChanged(nameof(this.IsValidControlContent));
        }

        public void Initialize()
        {
            this.isDisplayed = true;
            // Sends the text for the current mode at once, because mode changes that happened
            // while hidden produced no text.
            this.UpdateStatusText();
        }

        public void OnLeaving()
        {
            // Only silences status texts; the event subscriptions stay in place.
            this.isDisplayed = false;
        }

        public void SetAxis(IAxisInformation axis)
        {
            this.CurrentAxis = axis;
            this.OnPropertyChanged(nameof(this.CurrentAxis));
        }

        public void SetMovementFunction(IFunctionController c)
        {
            // The old controller is detached first, so a replaced controller no longer calls into
            // this view model.
            if (this.control != null)
            {
                this.control.OperationModeChanged -= this.OnOperationModeChanged;
                if (this.control.StrategyInfo != null)
                {
                    this.control.StrategyInfo.SetpointValueChanged -= this.OnSetpointValueChanged;
                }
            }

            this.control = c;

            if (this.control != null)
            {
                // The strategy's setpoint event is subscribed only when the controller has
                // StrategyInfo at this moment.
                this.control.OperationModeChanged += this.OnOperationModeChanged;
                if (this.control.StrategyInfo != null)
                {
                    this.control.StrategyInfo.SetpointValueChanged += this.OnSetpointValueChanged;
                }
            }
        }

        private void OnOperationModeChanged(object sender, OperationModeEventArgs e)
        {
            // The property change and the status text are produced inside the delegate handed to
            // ViewModelBase's Synchronize.
            this.Synchronize(
                () =>
                {
                    this.IsBusy = e.IsBusy;
                    this.OnPropertyChanged(nameof(this.IsBusy));
                    this.UpdateStatusText();
                    // An InvalidOperationModeException only updates busy state and text; any other
                    // error is reported as a DeviceError with its full text and the current mode.
                    if (e.Error != null && !(e.Error is InvalidOperationModeException))
                    {
                        this.FireStatus(new StatusMessageEventArguments(e.Error.GetFullExceptionText(), this.control?.OperationMode, StatusMessageType.DeviceError, e.Error));
                    }
                });
        }

        /// <summary>
        /// While running, the setpoint the strategy reports is shown with the text of its mode.
        /// </summary>
        private void OnSetpointValueChanged(object sender, SetpointValueChangedEventArgs e)
        {
            // A null controller also returns here, since null never equals Running, so the code
            // below can use this.control.
            if (!this.isDisplayed || this.control?.OperationMode != DeviceOperationMode.Running)
            {
                return;
            }

            string format;
            // The setpoint mode picks the format text; any mode other than the three listed uses
            // the generic running text.
            switch (e.Mode)
            {
                case Strategies.Contracts.SetpointMode.Velocity:
                    format = TextData.ProgressOnRunningFrequency;
                    break;
                case Strategies.Contracts.SetpointMode.Torque:
                    format = TextData.ProgressOnRunningTorque;
                    break;
                case Strategies.Contracts.SetpointMode.PidSet:
                    format = TextData.ProgressOnRunningPid;
                    break;
                default:
                    format = TextData.ProgressOnRunning;
                    break;
            }

            // Example: value 50 with format "F1" and unit "Hz" gives "50.0 Hz". With a null unit
            // it gives "50.0 ", and Trim removes the trailing space.
            var value = e.SetpointValue.ToString(this.control.StrategyInfo?.SetpointFormat) + " " + this.control.StrategyInfo?.SetpointUnit;
            this.FireStatus(new StatusMessageEventArguments(string.Format(format, value.Trim()), DeviceOperationMode.Running));
        }

        private void UpdateStatusText()
        {
            if (!this.isDisplayed)
            {
                return;
            }

            string statusText = null;
            // Only these three modes yield a text; any other mode, or no controller, sends
            // nothing.
            switch (this.control?.OperationMode)
            {
                case DeviceOperationMode.RunningConditionCheck:
                    statusText = TextData.StatusNotReadyToRun;
                    break;
                case DeviceOperationMode.ReadyToRun:
                    statusText = TextData.StatusReadyToRun;
                    break;
                case DeviceOperationMode.Running:
                    statusText = TextData.StatusRunning;
                    break;
            }

            if (statusText != null)
            {
                // Sent with a null mode, unlike the setpoint and error messages, which carry a
                // mode.
                this.FireStatus(new StatusMessageEventArguments(statusText, null));
            }
        }

        private void FireStatus(StatusMessageEventArguments e)
        {
            // If the controller or any link in this chain is null, the message is dropped
            // silently.
            this.control?.DeviceInfo?.Control?.FireStatus(e);
        }
    }
}
