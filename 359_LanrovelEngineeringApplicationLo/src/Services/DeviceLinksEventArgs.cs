namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;

    using Lanrovel.Model.Device;

    /// <summary>
    /// Arguments for an event associated with device links.
    /// </summary>
    public class DeviceLinksEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes new instance of the <see cref="DeviceLinksEventArgs"/> class.
        /// </summary>
        /// <param name="device1">
        /// The first linked device.
        /// </param>
        /// <param name="device2">
        /// The second linked device.
        /// </param>
        public DeviceLinksEventArgs(
            IDevice device1,
            IDevice device2)
        {
            // Neither device is checked for null, and the order of the two devices carries no
            // meaning enforced here.
            Device1 = device1;
            // Both properties are get-only, so the pair stays fixed for every handler of one
            // raised event.
            Device2 = device2;
        }

        /// <summary>
        /// Gets the first linked device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDevice Device1 { get; }

        /// <summary>
        /// Gets the second linked device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDevice Device2 { get; }
    }
}
