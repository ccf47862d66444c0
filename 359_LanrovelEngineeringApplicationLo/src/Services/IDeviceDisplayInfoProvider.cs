namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Services
{
    using System;
    using System.Collections.Generic;

    using Lanrovel.Engineering.ApplicationLogic.Contracts.Model;
    using Lanrovel.Model.Device;

    /// <summary>
    /// Interface of a display mode provider.
    /// </summary>
    [Service]
    public interface IDeviceDisplayInfoProvider
    {
        /// <summary>
        /// Gets or sets the current device display mode.
        /// </summary>
        /// <value>
        /// The current display mode.
        /// </value>
        DeviceDisplayMode CurrentDeviceDisplayMode { get; set; }

        /// <summary>
        /// Gets the available device display modes.
        /// </summary>
        IEnumerable<DeviceDisplayMode> AvailableDeviceDisplayModes { get; }

        /// <summary>
        /// Tries to transform the specified string to a <see cref="DeviceDisplayMode"/>.
        /// </summary>
        /// <param name="value">The value to convert.</param>
        /// <param name="deviceDisplayMode">The result.</param>
        /// <returns>
        /// <c>true</c> if the string could be converted; otherwise <c>false</c>
        /// </returns>
        bool TryParse(string value, out DeviceDisplayMode deviceDisplayMode);

        /// <summary>
        /// Is raised if device display mode has changed.
        /// </summary>
        event EventHandler DeviceDisplayModeChanged;

        /// <summary>
        /// Gets the device display mode text.
        /// </summary>
        /// <param name="deviceDisplayMode">The device display mode.</param>
        /// <returns>The translated text of <see cref="DeviceDisplayMode" />.</returns>
        string GetDeviceDisplayModeText(DeviceDisplayMode deviceDisplayMode);

        /// <summary>
        /// Gets the DeviceDisplayInfo associated with the device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// DeviceDisplayInfoOclass for Display purposes.
        /// </returns>
        DeviceDisplayInfo GetDeviceDisplayInfo(IDevice device);
    }
}
