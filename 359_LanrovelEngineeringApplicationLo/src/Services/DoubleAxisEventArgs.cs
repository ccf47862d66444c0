namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;

    using Lanrovel.Model.Device;

    /// <summary>
    /// Event arguments representing the axes which are linked together to form a double axis.
    /// </summary>
    public class DoubleAxisEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleAxisEventArgs"/> class.
        /// </summary>
        /// <param name="axisA">The first axis of the double axes.</param>
        /// <param name="axisB">The second axis of the double axes.</param>
        public DoubleAxisEventArgs(IDevice axisA, IDevice axisB) 
        {
            // The axes are stored without null checks or any test that they can form a double
            // axis; the raiser is responsible for that.
            this.AxisA = axisA;
            // Get-only properties keep both axes fixed for all handlers of the same event.
            this.AxisB = axisB;
        }

        /// <summary>
        /// Gets the first axis of the double axes.
        /// </summary>
        /// <value>
        /// The axis.
        /// </value>
        public IDevice AxisA { get; }

        /// <summary>
        /// Gets the second axis of the double axes.
        /// </summary>
        /// <value>
        /// The axis.
        /// </value>
        public IDevice AxisB { get; }
    }
}
