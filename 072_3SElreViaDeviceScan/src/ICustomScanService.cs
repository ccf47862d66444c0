using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceScan
{
    /// <summary>
    /// Implementation of a customer specific way to interface the device scanner service
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ICustomScanService : System.IDisposable
    {
        /// <summary>
        /// Connects using the device scanner service in the root device
        /// </summary>
        /// <param name="rootDevice"></param>
        /// <returns></returns>
        bool Connect(IDeviceObject rootDevice);
        /// <summary>
        /// Counterpart of Connect; since the interface is IDisposable, Dispose is a second point
        /// where the connection can be released.
        /// </summary>
        void Disconnect();
        /// <summary>
        /// The type value selects which scan service is opened; the returned reader feeds
        /// ParseScanResult.
        /// </summary>
        IServiceReader OpenScanService(ushort type);
        /// <summary>
        /// Turns the raw service response into one connector per scanned entry.
        /// </summary>
        List<IScanConnector> ParseScanResult(IServiceReader reader);
    }
}
