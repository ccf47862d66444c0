namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Creates a device-specific scanner bound to the given root device.
    /// </summary>
    [_3S.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ICustomDeviceScannerFactory
    {
        ICustomDeviceScanner CreateDeviceScanner(_3S.ElreVia.DeviceObject.IDeviceObject rootdevice);
    }
}
