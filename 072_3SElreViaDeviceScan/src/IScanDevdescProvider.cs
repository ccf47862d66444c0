/*
 * Finds the device descriptions that match a scanned device item, given a scan index.
 */
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanDevdescProvider
    {
        List<IDeviceDescription> FindMatchingDevdescs(int scanIndex, ScannerDeviceItem scannerItem);
    }
}
