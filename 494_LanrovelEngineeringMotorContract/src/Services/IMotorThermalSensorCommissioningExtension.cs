/*
 * Declares a function strategy for thermal sensor commissioning that works from
 * MotorThermalSensorDescriptionData and an int parameter offset.
 * IMotorThermalSensorCommissioningService's scenario query takes an ISelectableMotor instead. The
 * revise method here has exactly the object-valued signature of one service overload, and
 * DeviceSupportsThermalSensorParameterization appears unchanged in both.
 */
using System.Collections.Generic;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    public interface IMotorThermalSensorCommissioningExtension : IFunctionStrategy
    {
        ThermalSensorScenarioData GetThermalSensorScenarioData(
            IDevice device,
            int parameterOffset,
            MotorThermalSensorDescriptionData thermalSensorDescriptionData);

        /// <summary>
        /// Takes and returns the same dictionary type, keyed by ParameterId with object-typed
        /// IResult values, so a result can be passed straight into another revision.
        /// </summary>
        IDictionary<ParameterId,IResult<object, IParameterValue>> ReviseThermalSensorParameterization(
            IDevice device,
            int parameterOffset,
            ThermalSensorSettings thermalSensorSettings,
            IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues);

        bool DeviceSupportsThermalSensorParameterization(IDevice device);

        bool DeviceSupportsThermalSensor(IDevice device, string thermalSensor);

        ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000 { get; }

        ThermalSensorSettings.ApproximatedLinearCharacteristic SpecificCharacteristicForPt1000And2Ptc { get; }
    }
}
