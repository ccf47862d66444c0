namespace Lanrovel.AddIn.Oscilloscope2
{
	/// <summary>
	/// Enumeration for identifying the devices that can be recorded.
	/// </summary>
	enum RecordableDevice
    {
        /// <summary>
        /// Zero is the default, so an unset field reads as no recordable device.
        /// </summary>
        None = 0,
        Device8400,
        Device9400,
        DeviceI500,
        DeviceI700,
        DeviceI750,
        DeviceI950
    }
}
