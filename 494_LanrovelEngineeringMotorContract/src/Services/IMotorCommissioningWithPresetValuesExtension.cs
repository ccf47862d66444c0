/*
 * Declares a function strategy that returns a revised value for a preset per device and motor,
 * decides by parameter id and monitoring input whether to ignore a value, and supplies extra
 * monitoring settings.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    public interface IMotorCommissioningWithPresetValuesExtension : IFunctionStrategy
    {
        IParameterValue ReviseParameterPresetValue(IParameterValue presetValue, IDevice device, IMotorDescription motorDescription);

        bool IgnoreParameterValue(ParameterId parameterId, MonitoringUserInput monitoringUserInput);

        IEnumerable<IParameterValue> GetAdditionalMotorMonitoringSettings(MonitoringUserInput monitoringUserInput);
    }
}
