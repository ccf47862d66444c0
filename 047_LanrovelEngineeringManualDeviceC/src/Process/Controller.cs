/*
 * Runs one axis at a constant frequency, torque or PID setpoint through an ISetpointBase strategy,
 * on top of DeviceFunctionBase. Reads such as GetRampValue call the strategy directly. Writes and
 * StartAsync are queued through RunInThread with SignalBusy, and all of them act on
 * SelectedAxisNumber with DisposeCancelToken. The strategy's IsRunningChanged is forwarded to the
 * base class's SetIsRunning together with the axis's keep-alive interval. Dispose removes that
 * subscription before the base class is disposed.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.Resources;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.UserControls;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Process
{
    /// <summary>
    /// Constant setpoint function: runs the selected axis at one frequency, torque or PID setpoint
    /// with a ramp, through the setpoint strategy it was created for.
    /// </summary>
    public class Controller : DeviceFunctionBase<ISetpointBase>, IFunctionController
    {
        public Controller(IDeviceInformation deviceInfo, ISetpointBase strategy, Action<RequestControlEventArguments> requestCallback)
            : base(strategy, deviceInfo, requestCallback)
        {
            // Paired with the removal in Dispose.
            this.Strategy.IsRunningChanged += this.OnIsRunningChanged;
        }

        /// <summary>
        /// Description reuses the mode-dependent DisplayName.
        /// </summary>
        public override string Description => this.DisplayName;

        /// <summary>
        /// The name follows the setpoint mode, so a device with several setpoint strategies shows
        /// one function per mode.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                switch (this.Strategy.Mode)
                {
                    case SetpointMode.Velocity:
                        return TextData.LabelSetFrequency;
                    case SetpointMode.Torque:
                        return TextData.LabelSetTorque;
                    case SetpointMode.PidSet:
                        return TextData.LabelSetPid;
                    default:
                        return TextData.LabelSetpointUndefined;
                }
            }
        }

        /// <summary>
        /// The view model reads the setpoint format, the unit and SetpointValueChanged through this
        /// property.
        /// </summary>
        public ISetpointInfo StrategyInfo => this.Strategy;

        /// <summary>
        /// Availability depends only on whether the strategy reports support.
        /// </summary>
        public override bool GetIsAvailable()
        {
            return this.Strategy.IsSupported();
        }

        public override void Dispose()
        {
            // Detached before base.Dispose, so no running-state change reaches a disposed base.
            this.Strategy.IsRunningChanged -= this.OnIsRunningChanged;
            base.Dispose();
        }

        public double GetRampValue()
        {
            // Read synchronously on the caller's thread, unlike the setters, which are queued.
            return this.Strategy.GetRampValue(this.SelectedAxisNumber);
        }

        public double GetTargetSetpoint()
        {
            return this.Strategy.GetTargetSetpoint(this.SelectedAxisNumber);
        }

        public void SetRampTime(double value)
        {
            // Queued with SignalBusy, so the ramp write runs off the caller's thread and can be
            // cancelled through DisposeCancelToken.
            this.RunInThread(RunOption.SignalBusy, () => this.Strategy.SetRampValue(this.SelectedAxisNumber, value, this.DisposeCancelToken));
        }

        public void SetTargetSetpointValue(double value)
        {
            this.RunInThread(RunOption.SignalBusy, () => this.Strategy.SetTargetSetpoint(this.SelectedAxisNumber, value, this.DisposeCancelToken));
        }

        public void StartAsync(double setpointValue)
        {
            this.RunInThread(RunOption.SignalBusy, () =>
            {
                // The ReadyToRun check runs in the same queued job, so Run starts only after
                // Validate returns.
                this.Validate(DeviceOperationMode.ReadyToRun);
                this.Strategy.Run(this.SelectedAxisNumber, setpointValue, this.DisposeCancelToken);
            });
        }

        protected override IFunctionGuiProvider GetGuiProvider()
        {
            // The view created for this function is ManualSetpointControl, wrapped in UiProvider
            // with this controller.
            return new UiProvider<ManualSetpointControl>(this);
        }

        protected override void KeepAliveAction()
        {
            // Base class hook; the strategy is told to keep the selected axis alive.
            this.Strategy.KeepAlive(this.SelectedAxisNumber);
        }

        protected override void TakeControlAction()
        {
            // Base class hook; asks the strategy for control of the selected axis, cancellable on
            // dispose.
            this.Strategy.TakeControl(this.SelectedAxisNumber, this.DisposeCancelToken);
        }

        private void OnIsRunningChanged(object sender, IsRunningChangedEventArguments e)
        {
            // Example: an event for axis 2 uses axis 2; an event without an axis falls back to the
            // selected axis.
            int axis = e.Axis?.Number ?? this.SelectedAxisNumber;
            this.SetIsRunning(e.IsRunning, axis, this.Strategy.GetKeepAliveInterval(axis));
        }
    }
}
