namespace Lanrovel.Engineering.DeviceStrategies.Strategies.ManualDeviceControl.DeviceI700
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Device.Contracts.Services;
    using Device.Contracts.Strategies;
    using Engineering.ManualDeviceControl.Strategies.Contracts;
    using Model.Device;
    using Properties;

    /// <summary>
    /// Axis detector strategy to detect axis on a device i700.
    /// </summary>
    public class AxisDetectori700 : IAxisDetector
    {
        /// <summary>
        /// Product name for i700 with double axes.
        /// </summary>
        private const string DoubleAxesProductName = "Double Inverter";

        /// <summary>
        /// The axes.
        /// </summary>
        private readonly Lazy<IEnumerable<AxisInfo>> axes;

        /// <summary>
        /// The description manager.
        /// </summary>
        private readonly Lazy<ILxdDescriptionManager> descriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisDetectori700"/> class.
        /// </summary>
        public AxisDetectori700()
        {
            // The description service is fetched on first use only, not when the detector is
            // built.
            this.descriptionManager = new Lazy<ILxdDescriptionManager>(SystemManager.GetService<ILxdDescriptionManager>);
            // ToArray makes the iterator run once. The axis list is then fixed, even if Device
            // changes later.
            this.axes = new Lazy<IEnumerable<AxisInfo>>(() => this.GetAxes().ToArray());
        }

        /// <summary>
        /// Gets the axes.
        /// </summary>
        /// <value>
        /// Collection of axis information.
        /// </value>
        public IEnumerable<AxisInfo> Axes
        {
            get
            {
                // The first read needs Device to be set. Otherwise GetAxes throws, and because the
                // value is Lazy, that same exception is rethrown on every later access.
                return this.axes.Value;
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
            get
            {
                // Always true, even when the product name shows only one axis. The number of real
                // axes comes from Axes.
                return true;
            }
        }

        /// <summary>
        /// Gets the axes.
        /// </summary>
        /// <returns>Axes of device.</returns>
        private IEnumerable<AxisInfo> GetAxes()
        {
            // This check runs on the first enumeration, not on the call, because the method is an
            // iterator.
            if (this.Device == null)
            {
                throw new InvalidOperationException(Errors.ErrorReadAxes);
            }

            // Axis 1 is always present. A second axis depends only on the product name.
            yield return new AxisInfo(Resources.AxisName1, 1);

            // Any missing link in the description chain falls back to an empty string, so Contains
            // returns false and only axis 1 is reported.
            string productName = this.descriptionManager.Value?.GetLxd(this.Device)?.Identity?.ProductName ?? string.Empty;

            // The match is a case-sensitive substring test against the product name.
            if (productName.Contains(DoubleAxesProductName))
            {
                yield return new AxisInfo(Resources.AxisName2, 2);
            }
        }
    }
}
