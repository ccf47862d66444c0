/*
 * Picks the device transfer implementation for a safety option description. It reads the
 * description's DeviceFunction strategy entry and returns the first injected transfer whose Name
 * equals that entry's Implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.DeviceFunctions
{
    public class TransferManager: ITransferManager    {
        private IEnumerable<IDeviceTransfer> TransferStrategies;
        public TransferManager(IEnumerable<IDeviceTransfer> transferstrategies) {
            TransferStrategies = transferstrategies;
        }
        public IDeviceTransfer GetTransferStrategy(ISafetyOptionDescription safetyOptionDescription)
        {
            // A null strategy list or description gives null, as does a missing entry or a name
            // with no match.
            if (TransferStrategies!=null && safetyOptionDescription!=null)
            {
                ISafetyOptionStrategy strategy = safetyOptionDescription.GetStrategy(this.StrategyName);
                if (strategy!=null)
                {
                    // The comparison is ordinal, so names must match case exactly; the first match
                    // wins.
                    return TransferStrategies.FirstOrDefault(ts => strategy.Implementation.Equals(ts.Name, StringComparison.Ordinal));
                }
            }
            return null;
        }

        /// <summary>
        /// Key looked up in the description to find the transfer implementation name.
        /// </summary>
        public string StrategyName
        {
            get { return @"DeviceFunction"; }
        }

    }
}
