/*
 * Creates a custom device scanner for a given root device of the configuration tree.
 */
namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ICustomDeviceScannerFactory
    {
        ICustomDeviceScanner CreateDeviceScanner(PELTELOR.ElreVia.DeviceObject.IDeviceObject rootdevice);
    }
}
