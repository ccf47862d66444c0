namespace PELTELOR.ElreVia.AlarmConfigurationObjects.RemoteAlarms
{
    /// <summary>
    /// Interface for a remote device.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IRemoteDevice
    {
        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the alarm configuration.
        /// </summary>
        /// <value>
        /// The alarm configuration.
        /// </value>
        IRemoteAlarmConfiguration AlarmConfiguration { get; set; }
    }
}
