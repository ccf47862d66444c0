/*
 * Picks a strategy for a safety device by matching its encoded type against the injected device
 * information entries, returning the first entry whose encoded type is a prefix of it.
 */
using Lanrovel.Safety.Integration.Adapters;
using Lanrovel.Safety.Services;
using Lanrovel.Safety.Strategies;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Lanrovel.Safety.DeviceStrategyManager
{
    [Export(typeof(IDeviceStrategyManager))]
    public class DeviceStrategyManager : IDeviceStrategyManager
    {
        private IEnumerable<IDeviceInformation> deviceInformation;

        public DeviceStrategyManager(IEnumerable<IDeviceInformation> deviceinformation)
        {

            this.deviceInformation = deviceinformation;
        }

        public IDeviceStrategy GetStrategy(ISafetyDeviceInformation device)
        {
            // A missing device, encoded type or entry list returns null, the same result as no
            // match.
            if (device == null || device.EncodedType == null || deviceInformation == null)
            {
                return null;
            }

            // List order decides ties: for device type "ABC1" with entries "AB" then "ABC", "AB"
            // is returned, and case is ignored.
            return deviceInformation.FirstOrDefault(t => device.EncodedType.StartsWith(t.EncodedType, StringComparison.OrdinalIgnoreCase));
        }
    }
}
