/*
 * Takes the list of scanned devices and returns the list of scanned devices to put into the device
 * tree.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IDeviceScannerTree
    {
        List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices);
    }
}
