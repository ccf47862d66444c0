using System;

using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Strategies;
using Lanrovel.Model.Device;

using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.DeviceI900.Strategies.DeviceStrategies
{
    /// <summary>
    /// This strategy transfers the parameters and secure parameters of the safety parameterset.
    /// </summary>
    internal class SafetyParametersetiSeries : Engineering.SafetyEditor.Contracts.Strategies.ISafetyParametersetStrategy, IDeviceStrategy
    {
        /// <summary>
        /// Gets or sets the communication api.
        /// </summary>
        [Dependency]
        public IParameterCommunication ParameterCommunication { get; set; }

        /// <summary>
        /// Reads the safety parameterset version.
        /// </summary>
        /// <returns>Integer value of safety parameterset version or null in cas of error.</returns>
        public int? ReadSafetyParametersetVersion()
        {
            try
            {
                var result = this.ParameterCommunication.ReadUShort(this.Device, new IndexId(0x2114, 0x01));
                if (result != null && !result.HasError)
                {
                    // The 16-bit version is widened to int, so the result is always between 0 and
                    // 65535.
                    return Convert.ToInt32(result.ResultObject);
                }

                return null;
            }
            catch
            {
                // Communication exceptions are converted to null, so callers cannot tell a failure
                // from a missing value.
                return null;
            }
        }

        /// <summary>
        /// Gets or sets the device this strategy is working for.
        /// </summary>
        public IDevice Device { get; set; }
    }
}
