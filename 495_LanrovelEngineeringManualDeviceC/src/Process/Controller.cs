/*
 * Drives a rotation test of one axis of a device: the view asks it for speed and current limits,
 * starts the axis, changes its speed while it runs and is told when the running state changes.
 * Device calls go through the strategy on worker threads via RunInThread. The only state the class
 * keeps itself is the last loading current it sent. The strategy's running event is subscribed in
 * the constructor and removed in Dispose.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Process
{
    using System;

    using Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.UserControls;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Movement;
    using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
    using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;

    /// <summary>
    /// Rotation indication function: runs the selected axis at a chosen speed (and, where the
    /// strategy supports it, with a loading current) through the device's manual control strategy.
    /// </summary>
    public class Controller : DeviceFunctionBase<IManualControl>, IFunctionController
    {
        /// <summary>
        /// Stays 0 until StartAsync sends a current, and while it is 0 GetElectricalCurrentData
        /// reads the current from the device; after a start with 2.5 the view is given 2.5 without
        /// a device read.
        /// </summary>
        private double lastCurrent;

        public Controller(IDeviceInformation deviceInfo, IManualControl strategy, Action<RequestControlEventArguments> requestCallback)
            : base(strategy, deviceInfo, requestCallback)
        {
            // Paired with the removal in Dispose; without it the strategy would still hold and
            // call this controller after disposal.
            this.Strategy.IsRunningChanged += this.OnIsRunningChanged;
        }

        public override string Description => this.DisplayName;

        public override string DisplayName => "Rotation indication";

        public double MaxSpeed => this.Strategy.MaxSpeed;

        public double MinSpeed => this.Strategy.MinSpeed;

        public override bool GetIsAvailable()
        {
            return true;
        }

        public override void Dispose()
        {
            this.Strategy.IsRunningChanged -= this.OnIsRunningChanged;
            base.Dispose();
        }

        /// <summary>
        /// The callback runs on a worker thread with the axis' current data; it is not called when
        /// reading the data fails.
        /// </summary>
        public void GetElectricalCurrentData(Action<ElectricalCurrentInfo> callback)
        {
            this.RunInThread(RunOption.None, () =>
            {
                bool supported = this.Strategy.SupportsElectricalCurrent;
                // An unsupported strategy yields a maximum of 0 and, since lastCurrent is set only
                // when supported, a current of 0.
                double maxCurrent = supported ? this.Strategy.GetElectricalMaxCurrent(this.SelectedAxisNumber) : 0;
                // A start with a current of 0 leaves lastCurrent at 0, so the next read queries
                // the device again.
                double current = supported && this.lastCurrent == 0 ? this.Strategy.GetElectricalCurrent(this.SelectedAxisNumber) : this.lastCurrent;
                callback?.Invoke(new ElectricalCurrentInfo(supported, maxCurrent, this.Strategy.ElectricalUnit, current));
            });
        }

        public string GetSpeedUnit()
        {
            return this.Strategy.SpeedUnit;
        }

        public double[] GetSpeedValues()
        {
            return this.Strategy.SpeedValues;
        }

        /// <summary>
        /// A new speed reaches the device only while the axis is running; otherwise the next start
        /// passes it.
        /// </summary>
        public void SetSpeed(double speedValue)
        {
            // The mode check runs on the caller's thread, before anything is queued.
            if (this.OperationMode != DeviceOperationMode.Running)
            {
                return;
            }

            this.RunInThread(RunOption.SignalBusy, () => this.Strategy.SetSpeed(this.SelectedAxisNumber, speedValue, this.DisposeCancelToken));
        }

        public void StartAsync(double speedValue, double electricalCurrent, Action successCallback)
        {
            this.RunInThread(RunOption.SignalBusy, () =>
            {
                // Runs on the worker thread; if this or any later step throws, the remaining steps
                // and successCallback are skipped.
                this.Validate(DeviceOperationMode.ReadyToRun);
                if (this.Strategy.SupportsElectricalCurrent)
                {
                    // The current is set before Run so the axis starts with it, and lastCurrent
                    // changes only after SetCurrent returns.
                    this.Strategy.SetCurrent(this.SelectedAxisNumber, electricalCurrent, this.DisposeCancelToken);
                    this.lastCurrent = electricalCurrent;
                }

                this.Strategy.Run(this.SelectedAxisNumber, speedValue, this.DisposeCancelToken);
                successCallback?.Invoke();
            });
        }

        protected override IFunctionGuiProvider GetGuiProvider()
        {
            return new UiProvider<ManualControlStarterControl>(this);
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
            // Uses the event's axis when it names one and the selected axis otherwise; the
            // keep-alive interval is looked up for that same axis.
            int axis = e.Axis?.Number ?? this.SelectedAxisNumber;
            this.SetIsRunning(e.IsRunning, axis, this.Strategy.GetKeepAliveInterval(axis));
        }
    }
}
