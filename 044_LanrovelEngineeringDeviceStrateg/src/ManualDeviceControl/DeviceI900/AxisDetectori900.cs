namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI900
{
    using System.Collections.Generic;
    using Engineering.Device.Contracts.Strategies;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Model.Device;

    /// <summary>
    /// Axis detector strategy to detect axis on a device i900.
    /// </summary>
    public class AxisDetectori900 : IAxisDetector
    {
        /// <summary>
        /// Gets the axes.
        /// </summary>
        /// <value>
        /// Collection of axis information.
        /// </value>
        public IEnumerable<AxisInfo> Axes
        {
            // This detector always reports no axes. Callers that enumerate Axes get an empty
            // sequence, never null.
            get
            {
                return new AxisInfo[] { };
            }
        }

        /// <inheritdoc />
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has multiple axes.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has multiple axes; otherwise, <c>false</c>.
        /// </value>
        public bool HasMultipleAxes
        {
            // Always false, so the i900 is treated as a single-axis device regardless of Device.
            get
            {
                return false;
            }
        }
    }
}
