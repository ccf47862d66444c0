namespace Lanrovel.Engineering.ApplicationLogic.Contracts.Model
{
    /// <summary>
    /// Plain data holder with settable properties and no validation; every string may be null
    /// unless the provider that fills it sets it.
    /// </summary>
    public class DeviceDisplayInfo
    {
        /// <summary>
        /// Gets or sets the displayText for a user interface.
        /// </summary>
        public string DisplayText { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the device displayText.
        /// </summary>
        public string DeviceDisplayText { get; set; }

        /// <summary>
        /// Gets or sets the device product name.
        /// </summary>
        public string DeviceProductName { get; set; }

        /// <summary>
        /// Gets or sets if the device has a name.
        /// </summary>
        public bool HasName { get; set; }

        /// <summary>
        /// Gets or sets the device display mode.
        /// </summary>
        /// <value>
        /// The device display mode.
        /// </value>
        public DeviceDisplayMode DeviceDisplayMode { get; set; }
    }
}
