using System.Collections.Generic;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Converts the connectors from a custom scan service into scanner items.
    /// </summary>
    [_3S.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface IScanResultProvider
    {
        List<ScannerDeviceItem> ReadResult(List<IScanConnector> connectors);
    }
}
