using Lanrovel.Communication.Ld2.Shared.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    /// <summary>
    /// Scan result with settings per device. The error constructor always uses the Soltano category.
    /// </summary>
    public class DeviceScanResultExtended
    {
        public DeviceScanResultExtended(SoltanoError errorCode)
        {
            Result = new DriverResult(errorCode, SoltanoErrorCategory.Soltano);
            ScanResultsPerDevice = new ISettings[0];
        }

        /// <summary>
        /// Result stays at its default value, which reads as success.
        /// </summary>
        public DeviceScanResultExtended(IEnumerable<ISettings> scanRes)
        {
            ScanResultsPerDevice = scanRes.ToArray();
        }

        public DriverResult Result { get; }
        public ISettings[] ScanResultsPerDevice { get; }
    }
}
