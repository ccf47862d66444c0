/*
 * Scans the devices reachable from a root device into ScannerDeviceItem entries, then identifies
 * or nominates one of them.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScannerGateway
    {
        List<ScannerDeviceItem> ScanForDevices(IDeviceObject rootdevice);

        /// <summary>
        /// bIdentifyOn selects whether identification is switched on or off.
        /// </summary>
        void IdentifyDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice, bool bIdentifyOn);

        void NominateDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice);
    }
}
