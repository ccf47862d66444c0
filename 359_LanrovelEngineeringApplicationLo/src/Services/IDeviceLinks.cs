namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;

    using Lanrovel.Model.Device;

    /// <summary>
    /// Interface of a mechanizm to store the links between online and offline devices.
    /// </summary>
    [Service]
    public interface IDeviceLinks
    {
        /// <summary>
        /// Adds a link.
        /// </summary>
        /// <param name="device1">The first device.</param>
        /// <param name="device2">The other device.</param>
        /// <param name="useSharedDeviceDescription">The use of the device description has to be synchronized.</param>
        void AddDeviceLink(IDevice device1, IDevice device2, bool useSharedDeviceDescription = false);

        /// <summary>
        /// Removes a link.
        /// </summary>
        /// <param name="device">The device.</param>
        void RemoveLink(IDevice device);

        /// <summary>
        /// Is raised after a new device link was added.
        /// </summary>
        event EventHandler<DeviceLinksEventArgs> DeviceLinkAdded;

        /// <summary>
        /// Is raised after a device link was removed.
        /// </summary>
        event EventHandler<DeviceLinksEventArgs> DeviceLinkRemoved;

        /// <summary>
        /// Determines if the device has a link.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if device has a link; otherwise <c>false</c>.</returns>
        bool HasLink(IDevice device);

        /// <summary>
        /// Gets the currently linked device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The linked device or <c>null</c>.</returns>
        IDevice GetLinkedDevice(IDevice device);

        /// <summary>
        /// Determines if the device using the shared device description of its link.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns><c>true</c> if the device using the shared device description; otherwise <c>false</c>.</returns>
        bool UseSharedDeviceDescription(IDevice device);
    }
}
