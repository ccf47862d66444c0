/*
 * Open loop motion function that passes every setting and action to its IManualMOLProfile
 * strategy. Direction and Profile read and write the strategy directly and keep no local copy.
 * StartAsync runs the strategy on the selected axis in a worker thread, and the keep-alive and
 * take-control hooks the base class calls forward to the same axis. The strategy's
 * IsRunningChanged event is subscribed in the constructor and removed in Dispose; it feeds the
 * base class's running state together with that axis's keep-alive interval.
 */
using System;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.OpenLoop.Process
{
    /// <summary>
    /// Open loop function: runs the selected axis along one of the device's open loop profiles, in
    /// the normal or inverse direction, through its open loop strategy.
    /// </summary>
    public class Controller : DeviceFunctionBase<IManualMOLProfile>
    {
        public Controller(IDeviceInformation deviceInfo, IManualMOLProfile strategy, Action<RequestControlEventArguments> requestCallback)
            : base(strategy, deviceInfo, requestCallback)
        {
            // The strategy holds this handler until Dispose removes it. Without that removal, a
            // disposed controller would still get running-state updates.
            this.Strategy.IsRunningChanged += this.OnIsRunningChanged;
        }

        public override string Description => this.DisplayName;

        public override string DisplayName => "Open loop";

        public MoveDirection Direction
        {
            get => this.Strategy.GetDirection();
            set => this.Strategy.SetDirection(value);
        }

        public OpenLoopProfile Profile
        {
            get => this.Strategy.GetProfile();
            set => this.Strategy.SetProfile(value);
        }

        public override bool GetIsAvailable()
        {
            return this.Strategy.IsSupported();
        }

        public override void Dispose()
        {
            this.Strategy.IsRunningChanged -= this.OnIsRunningChanged;
            base.Dispose();
        }

        public void StartAsync()
        {
            this.RunInThread(RunOption.SignalBusy, () =>
            {
                // Checked on the worker just before the strategy runs, so the operation mode is
                // tested at the moment the run starts.
                this.Validate(DeviceOperationMode.ReadyToRun);
                this.Strategy.Run(this.SelectedAxisNumber, this.DisposeCancelToken);
            });
        }

        protected override IFunctionGuiProvider GetGuiProvider()
        {
            return new UiProvider<OpenLoopControl>(this);
        }

        protected override void KeepAliveAction()
        {
            this.Strategy.KeepAlive(this.SelectedAxisNumber);
        }

        protected override void TakeControlAction()
        {
            this.Strategy.TakeControl(this.SelectedAxisNumber, this.DisposeCancelToken);
        }

        private void OnIsRunningChanged(object sender, IsRunningChangedEventArguments e)
        {
            // An event without an axis falls back to the selected axis. With e.Axis null and
            // SelectedAxisNumber 2, axis 2's running state and keep-alive interval are set.
            int axis = e.Axis?.Number ?? this.SelectedAxisNumber;
            this.SetIsRunning(e.IsRunning, axis, this.Strategy.GetKeepAliveInterval(axis));
        }
    }
}
