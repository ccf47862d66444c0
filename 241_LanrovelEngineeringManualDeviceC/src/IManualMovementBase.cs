namespace Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts
{
    using Lanrovel.Engineering.Device.Contracts.Strategies;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Axis is stored as given by the constructor, so listeners should expect a possibly null
    /// value.
    /// </summary>
    public class IsRunningChangedEventArguments : EventArgs
    {
        /* Qualities */
        public readonly AxisInfo Axis;

        public readonly bool IsRunning;

        /* Construction */
        public IsRunningChangedEventArguments(AxisInfo axis, bool isRunning)
        {
            this.IsRunning = isRunning;
            this.Axis = axis;
        }
    }

    /// <summary>
    /// Common contract for every manual movement strategy; most operations take an axis number, so
    /// each axis is addressed separately.
    /// </summary>
    public interface IManualMovementBase : IDeviceStrategy
    {
        /* Events */
        event EventHandler<IsRunningChangedEventArguments> IsRunningChanged;

        event EventHandler<PreconditionChangedEventArgs> PreconditionChanged;

        /* Qualities */
        IAxisDetector Axes
        {
            get;
        }

        /// <summary>
        /// The interval at which KeepAlive is expected to be called for the given axis.
        /// </summary>
        TimeSpan GetKeepAliveInterval(int axisnumber);

        ///<summary>
        /// Returns the list of preconditions.
        ///</summary>
        IEnumerable<IPrecondition> GetPreconditions(int axis);

        /* Commands */
        ///<summary>
        /// Initializes the IManualMovement interface.
        ///</summary>
        void Initialize(int axis);

        /// <summary>
        /// Meant to be called repeatedly, at the interval from GetKeepAliveInterval, while the axis
        /// is under manual control.
        /// </summary>
        void KeepAlive(int axisNumber);

        /// <summary>
        /// Entry point for reacting when an axis stopped without a Stop request.
        /// </summary>
        void OnUnexpectedStop(int axisNumber);

        ///<summary>
        /// Releases control of the drive and its values.
        ///</summary>
        void ReleaseControl();

        ///<summary>
        /// Stops the drive.
        ///</summary>
        void Stop(int axisNumber);

        ///<summary>
        /// Takes control of the drive and its values.
        ///</summary>
        void TakeControl(int axis, System.Threading.CancellationToken cancelToken);
    }
}
