using System;
using System.Collections.Generic;

namespace Lanrovel.Safety.Model
{
    /// <summary>
    /// The safety address held by the device beside the one in the parameter set.
    /// </summary>
    public class SafetyAddressPair
    {
        public SafetyAddressPair(uint deviceSafetyAddress, uint parametersetSafetyAddress)
        {
            DeviceSafetyAddress = deviceSafetyAddress;
            ParametersetSafetyAddress = parametersetSafetyAddress;
        }

        public uint DeviceSafetyAddress { get; private set; }

        public uint ParametersetSafetyAddress { get; private set; }
    }
}
