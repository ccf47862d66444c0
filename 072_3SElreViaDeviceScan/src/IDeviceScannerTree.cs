using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    [_3S.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerTree
    {
        /// <summary>
        /// Inserts the selected scanned devices into the device tree and returns a device list.
        /// </summary>
        List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices);
    }
}
