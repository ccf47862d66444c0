namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl
{
    using System.Threading;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Engineering.ManualDeviceControl.Strategies.Contracts.RotationIndication;
    using Engineering.Parameter.Contracts.Services;

    /// <summary>
    /// Base of the manual controls by speed (rotation indication): a run is started once the
    /// preconditions for running hold; speed and current are set through the derived steps.
    /// </summary>
    public abstract class ManualControlBaseStrategy : RemoteBaseStrategy, IManualControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManualControlBaseStrategy"/> class.
        /// </summary>
        /// <param name="parameterManager">The parameter access of the devices.</param>
        /// <param name="axes">The axis detector of the device.</param>
        protected ManualControlBaseStrategy(IParameterManager parameterManager, IAxisDetector axes)
            : base(parameterManager, axes)
        {
        }

        /// <inheritdoc />
        public abstract string ElectricalUnit { get; }

        /// <inheritdoc />
        public abstract double MaxSpeed { get; }

        /// <inheritdoc />
        public abstract double MinSpeed { get; }

        /// <inheritdoc />
        public abstract string SpeedUnit { get; }

        /// <inheritdoc />
        public abstract double[] SpeedValues { get; }

        /// <inheritdoc />
        public abstract bool SupportsElectricalCurrent { get; }

        /// <inheritdoc />
        public abstract double GetElectricalCurrent(int axis);

        /// <inheritdoc />
        public abstract double GetElectricalMaxCurrent(int axis);

        /// <summary>
        /// Starts the axis at the speed once the preconditions for running hold.
        /// </summary>
        public void Run(int axisNumber, double speed, CancellationToken cancelToken)
        {
            CancellationToken token = CancellationTokenSource.CreateLinkedTokenSource(this.RecreateRunCancelSource(), cancelToken).Token;
            lock (this.ActionLock)
            {
                this.ClearCache();
                this.CheckPreconditions(PreconditionType.ForRunning, axisNumber);
                this.RunAction(axisNumber, speed, token);
                this.UpdateIsRunning(axisNumber);
            }
        }

        /// <inheritdoc />
        public void SetCurrent(int axisNumber, double current, CancellationToken cancelToken)
        {
            lock (this.ActionLock)
            {
                this.ClearCache();
                this.SetCurrentAction(axisNumber, current, cancelToken);
            }
        }

        /// <inheritdoc />
        public void SetSpeed(int axisNumber, double current, CancellationToken cancelToken)
        {
            lock (this.ActionLock)
            {
                this.ClearCache();
                this.SetSpeedAction(axisNumber, current, cancelToken);
            }
        }

        /// <summary>
        /// Starts the axis at the speed.
        /// </summary>
        protected abstract void RunAction(int axisNumber, double speed, CancellationToken token);

        /// <summary>
        /// Sets the electrical current of the axis.
        /// </summary>
        protected abstract void SetCurrentAction(int axisNumber, double current, CancellationToken token);

        /// <summary>
        /// Sets the speed of the axis.
        /// </summary>
        protected abstract void SetSpeedAction(int axisNumber, double current, CancellationToken token);
    }
}
