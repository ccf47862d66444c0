/*
 * Reads the device's safety parameter set version as an unsigned 16-bit value from index 0x2114,
 * subindex 1. A read that reports an error, returns no result or throws all give null, so callers
 * cannot tell these cases apart. Otherwise the value, from 0 to 65535, is widened to an int.
 */
using System;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Strategies;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.StrategyLibrary.SafetyParameterset
{
    /// <summary>
    /// Strategy for read safety parameterset version
    /// </summary>
    [StrategyComponent]
    public class SafetyParametersetiSeries : ISafetyParametersetStrategy
    {
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Reads the safety parameterset version.
        /// </summary>
        /// <returns>Version</returns>
        public int? ReadSafetyParametersetVersion()
        {
            try
            {
                // Device must be set before this call; the read goes through
                // ParameterCommunication, not through a cached parameter value.
                IResult<ParameterId, ushort> parameter = ParameterCommunication.ReadUShort(Device, new IndexId(0x2114, 1));
                if (parameter != null && !parameter.HasError)
                {
                    return Convert.ToInt32(parameter.ResultObject);
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Target device for the read, supplied by the caller, not by the dependency container.
        /// </summary>
        public IDevice Device { get; set; }
    }
}
