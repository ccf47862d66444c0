namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Optional per-root-device scanner, for scans that cannot be done through the standard
    /// connector path.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ICustomDeviceScanner
    {
        /// <summary>
		/// Scans the network for devices the in configuration tree configurated root device knows.
		/// This method only needs to be implemented if the devicescanner works device-specific.
		/// Else use the devicescanner's standard connections of connectors
		/// </summary>
		/// <param name="rootdevice">The root device</param>
        void ScanDevice(PELTELOR.ElreVia.DeviceObject.IDeviceObject rootdevice);
    }
}
