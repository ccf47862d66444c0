using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// The safety address held by the device beside the one in the parameter set.
    /// </summary>
    public class SafetyAddressPair
    {
        public SafetyAddressPair(ushort deviceSafetyAddress, ushort parametersetSafetyAddress)
        {
            DeviceSafetyAddress = deviceSafetyAddress;
            ParametersetSafetyAddress = parametersetSafetyAddress;
        }

        public ushort DeviceSafetyAddress { get; private set; }

        public ushort ParametersetSafetyAddress { get; private set; }
    }
}
