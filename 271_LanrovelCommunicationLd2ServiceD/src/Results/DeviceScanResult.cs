/*
 * Scan outcome: either the connection addresses found, with a default result, or a driver result
 * with no connections.
 */
using Lanrovel.Communication.Ld2.Service.Contracts;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results
{
    public class DeviceScanResult
    {
        public DeviceScanResult(IEnumerable<IConnectionAddress> connections)
        {
            // The default DriverResult has ErrorCode None, so Success is true and ErrorClass is
            // Undefined.
            Result = default;
            Connections = connections.ToArray();
        }

        public DeviceScanResult(DriverResult res)
        {
            Result = res;
            Connections = new IConnectionAddress[0];
        }

        public IConnectionAddress[] Connections { get; }

        public DriverResult Result { get; }
    }
}
