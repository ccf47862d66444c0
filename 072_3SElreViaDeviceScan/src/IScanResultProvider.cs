/*
 * Turns the connectors of a scan result into scanned device items.
 */
using System.Collections.Generic;

namespace _3S.ElreVia.DeviceScan
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanResultProvider
    {
        List<ScannerDeviceItem> ReadResult(List<IScanConnector> connectors);
    }
}
