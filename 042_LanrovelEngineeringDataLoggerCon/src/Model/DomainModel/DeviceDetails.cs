namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    /// <summary>
    /// DeviceDetails class.
    /// </summary>
    public class DeviceDetails
    {
        /// <summary>
        /// Gets or sets DeviceName.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets DevicePrefix.
        /// </summary>
        public string DevicePrefix { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether connection status.
        /// </summary>
        public bool ConnectionStatus { get; set; }

        /// <summary>
        /// Gets or sets DeviceSystemName.
        /// </summary>
        public string DeviceSystemName { get; set; }
    }
}
