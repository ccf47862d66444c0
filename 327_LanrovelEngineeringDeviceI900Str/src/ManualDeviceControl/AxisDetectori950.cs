namespace Lanrovel.Engineering.DeviceI900.Strategies.ManualDeviceControl
{
    using System.Collections.Generic;
    using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Axis detector of the i950: a single-axis device, with no axis to choose.
    /// </summary>
    public class AxisDetectori950 : IAxisDetector
    {
        /// <inheritdoc />
        public IEnumerable<AxisInfo> Axes => new AxisInfo[0];

        /// <summary>
        /// Gets or sets the device the strategy works on.
        /// </summary>
        public IDevice Device { get; set; }

        /// <inheritdoc />
        public bool HasMultipleAxes => false;
    }
}
