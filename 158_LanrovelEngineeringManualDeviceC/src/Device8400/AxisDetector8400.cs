using System.Collections.Generic;

using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ManualDeviceControl.StrategyLibrary.Device8400
{
    /// <summary>
    /// Implementation of the <see cref="IAxisDetector"/> for the device 8400.
    /// </summary>
    [StrategyComponent]
    public class AxisDetector8400 : IAxisDetector
    {
        /// <summary>
        /// Gets the list of available axis to select in selection strategies.
        /// </summary>
        public IEnumerable<AxisInfo> Axes => new AxisInfo[0];

        /// <summary>
        /// Gets or sets the device model instance that uses the strategy components.
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// Gets a value that indicates if the device have multiple axes
        /// </summary>
        public bool HasMultipleAxes => false;
    }
}
