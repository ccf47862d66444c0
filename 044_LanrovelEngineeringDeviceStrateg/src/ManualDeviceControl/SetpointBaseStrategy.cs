namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl
{
    using System;
    using System.Threading;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Engineering.ManualDeviceControl.Strategies.Contracts.Setpoint;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;

    /// <summary>
    /// Base of the manual controls by a constant setpoint: a run is started once the
    /// preconditions for running hold; changes of the current setpoint and of the stop method
    /// that the device notifies are handed on.
    /// </summary>
    public abstract class SetpointBaseStrategy : RemoteBaseStrategy, ISetpointBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SetpointBaseStrategy"/> class.
        /// </summary>
        /// <param name="parameterManager">The parameter access of the devices.</param>
        /// <param name="axes">The axis detector of the device.</param>
        protected SetpointBaseStrategy(IParameterManager parameterManager, IAxisDetector axes)
            : base(parameterManager, axes)
        {
        }

        /// <inheritdoc />
        public event EventHandler<SetpointValueChangedEventArgs> SetpointValueChanged;

        /// <inheritdoc />
        public event EventHandler<StopMethodChangedEventArgs> StopMethodChanged;

        /// <inheritdoc />
        public abstract double[] AvailableSetpointValues { get; }

        /// <inheritdoc />
        public abstract double MaxRampValue { get; }

        /// <inheritdoc />
        public abstract double MinRampValue { get; }

        /// <inheritdoc />
        public abstract SetpointMode Mode { get; }

        /// <inheritdoc />
        public abstract string RampUnit { get; }

        /// <inheritdoc />
        public abstract string SetpointFormat { get; }

        /// <inheritdoc />
        public abstract string SetpointUnit { get; }

        /// <summary>
        /// Gets the parameter that holds the setpoint the axis runs at.
        /// </summary>
        protected abstract IndexId SetpointCurrentParameter { get; }

        /// <summary>
        /// Gets the value of the device's operation mode that selects this setpoint.
        /// </summary>
        protected abstract byte SetpointModeValue { get; }

        /// <summary>
        /// Gets the parameter that holds the setpoint to run at.
        /// </summary>
        protected abstract IndexId SetpointTargetParameter { get; }

        /// <summary>
        /// Gets the parameter that holds the stop method.
        /// </summary>
        protected abstract IndexId StopMethodParameter { get; }

        /// <inheritdoc />
        public abstract double GetRampValue(int axisNumber);

        /// <inheritdoc />
        public abstract void GetSetpointBorders(out double min, out double max);

        /// <inheritdoc />
        public abstract string GetStopMethodDescription();

        /// <inheritdoc />
        public abstract double GetTargetSetpoint(int axisNumber);

        /// <inheritdoc />
        public abstract bool IsSupported();

        /// <summary>
        /// Starts the axis at the setpoint once the preconditions for running hold.
        /// </summary>
        public void Run(int axisNumber, double setpoint, CancellationToken cancelToken)
        {
            CancellationToken token = CancellationTokenSource.CreateLinkedTokenSource(this.RecreateRunCancelSource(), cancelToken).Token;
            lock (this.ActionLock)
            {
                this.ClearCache();
                this.CheckPreconditions(PreconditionType.ForRunning, axisNumber);
                this.RunAction(axisNumber, setpoint, token);
                this.UpdateIsRunning(axisNumber);
            }
        }

        /// <inheritdoc />
        public abstract void SetRampValue(int axisNumber, double value, CancellationToken cancelToken);

        /// <inheritdoc />
        public abstract void SetTargetSetpoint(int axisNumber, double setpoint, CancellationToken cancelToken);

        /// <summary>
        /// Hands on the current setpoint and the stop method that the device notifies.
        /// </summary>
        protected override void OnNotification(IParameterResult parameterResult)
        {
            ParameterId id = parameterResult.Parameter.Id;
            object value = parameterResult.HasError ? null : parameterResult.ParameterValue?.DeviceValue;
            if (value == null)
            {
                return;
            }

            if (id == this.SetpointCurrentParameter)
            {
                this.SetpointValueChanged?.Invoke(this, new SetpointValueChangedEventArgs(Convert.ToDouble(value), this.Mode));
            }
            else if (id == this.StopMethodParameter)
            {
                this.StopMethodChanged?.Invoke(this, new StopMethodChangedEventArgs(Convert.ToByte(value), parameterResult.ParameterValue.ValueText));
            }
        }

        /// <summary>
        /// Starts the axis at the setpoint.
        /// </summary>
        protected abstract void RunAction(int axisNumber, double setpoint, CancellationToken token);
    }
}
