namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI900
{
    using System.Collections.Generic;
    using System.Threading;
    using Device.Contracts.Strategies;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Engineering.ManualDeviceControl.Strategies.Contracts;

    /// <summary>
    /// Manual Device Control Strategy for i900 device.
    /// </summary>
    /// <seealso cref="ManualControlBaseStrategy" />
    public class ManualControlI900 : DeviceI700.ManualControli700
    {
        /// <summary>
        /// The axis command value that RunAction requires before the inherited run sequence starts.
        /// </summary>
        private const byte InverterEnableValue = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualControlI900"/> class.
        /// </summary>
        public ManualControlI900()
            : base(new AxisDetectori900())
        {
        }

        /// <summary>
        /// Creates the preconditions.
        /// </summary>
        /// <returns>
        /// A collection of <see cref="IPrecondition" />.
        /// </returns>
        protected override IEnumerable<IPrecondition> CreatePreconditions()
        {
            // Only axis 1 gets preconditions. The base class builds them for both axis 1 and axis
            // 2.
            return this.CreatePreconditions(1);
        }

        /// <summary>
        /// Gets a value which tells whether <paramref name="axis" /> is currently running.
        /// </summary>
        /// <param name="axis">Axis number.</param>
        /// <returns>
        /// A value indicating whether the device is running.
        /// </returns>
        protected override bool GetIsRunning(int axis)
        {
            // The requested axis is ignored, and the status and drive mode of axis 1 are always
            // checked.
            return base.GetIsRunning(1);
        }

        /// <summary>
        /// Run strategy action.
        /// </summary>
        /// <param name="axisNumber">Number of axis.</param>
        /// <param name="requestedSpeed">Speed to set.</param>
        /// <param name="token">Cancellation token.</param>
        protected override void RunAction(int axisNumber, double requestedSpeed, CancellationToken token)
        {
            // The axis command is read and stored before it is overwritten, so StopAction can
            // write back the original value.
            IParameter axisCommand = this.ParameterManager.GetParameter(
            this.Device,
            Parameters.GetAxisCommandCode(axisNumber));

            DeviceStateInfo.AxisCommand = this.Read<byte>(axisCommand);
            // The parameter is written only when it differs, which avoids an extra write when it
            // already holds the enable value.
            if (DeviceStateInfo.AxisCommand != InverterEnableValue)
            {
                this.Write(axisCommand, InverterEnableValue);
            }

            // The base sequence runs only after the axis command is enabled.
            base.RunAction(axisNumber, requestedSpeed, token);
        }

        /// <summary>
        /// Stop axis.
        /// </summary>
        /// <param name="axisNumber">Number of axis.</param>
        protected override void StopAction(int axisNumber)
        {
            // The base stop runs first, so the axis is brought down before the axis command is
            // changed back.
            base.StopAction(axisNumber);

            // If RunAction never stored a value, nothing is restored. The base RestoreDeviceState
            // clears this stored value, so that call must come after this method.
            if (DeviceStateInfo.IsAxisCommandSet)
            {
                this.Write(
                    this.ParameterManager.GetParameter(
                        this.Device,
                        Parameters.GetAxisCommandCode(DeviceStateInfo.Axis)),
                    DeviceStateInfo.AxisCommand);
            }
        }
    }
}
