using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using System.Collections;
using Lanrovel.Engineering.Parameter.Contracts.Services;

namespace Lanrovel.Engineering.Device9400.Strategies.FunctionStrategies
{
    internal class MotorCommissioningWithPresetValuesExtension : IMotorCommissioningWithPresetValuesExtension
    {
        public object Context
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the preset value unchanged.
        /// </summary>
        /// <param name="presetValue"></param>
        /// <param name="device"></param>
        /// <param name="motorDescription"></param>
        /// <returns></returns>
        public IParameterValue ReviseParameterPresetValue(IParameterValue presetValue, IDevice device, IMotorDescription motorDescription)
        {
            // The preset values need no adjustment for this family, so they pass through
            // unchanged.
            return presetValue;
        }

        public bool IgnoreParameterValue(ParameterId parameterId, MonitoringUserInput monitoringUserInput)
        {
            // No parameter is ever skipped during monitoring commissioning.
            return false;
        }

        /// <summary>
        /// Returns a list with additional parameter values.
        /// </summary>
        /// <param name="monitoringUserInput">
        /// This value can be null, if the server has responded not as expected.
        /// </param>
        /// <returns></returns>
        public IEnumerable<IParameterValue> GetAdditionalMotorMonitoringSettings(
            MonitoringUserInput monitoringUserInput)
        {
            // Returns null rather than an empty list when the input or the I2xt selection is
            // missing, so callers must check for null.
            if (monitoringUserInput?.UserSelectionI2XtMonitoring == null)
            {
                return null;
            }
            return new List<IParameterValue> { monitoringUserInput.UserSelectionI2XtMonitoring };
        }
    }
}
