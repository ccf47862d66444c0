using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Receives the connectors found by ScanAsync together with a status code, so one callback
    /// reports both results and failure.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedDelegateAttribute]
    public delegate void CustomScanResultCallback(IList<IScanConnector> scanConnectors, ushort errorCode);

    /// <summary>
    /// Extends <see cref="ICustomScanService"/> to enable customer specific asynchronous scanning
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ICustomScanService2 : ICustomScanService
    {
        /// <summary>
        /// Scans the network asynchronously
        /// </summary>
        /// <param name="type"></param>
        /// <param name="callback"></param>
        void ScanAsync(ushort type, CustomScanResultCallback callback);
    }
}
