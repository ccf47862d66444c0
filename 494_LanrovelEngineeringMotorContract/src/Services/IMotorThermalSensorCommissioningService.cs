/*
 * Declares the thermal sensor commissioning service. CreateSelectableMotor turns a motor
 * description index entry into the ISelectableMotor that ShowThermalSensorPage and
 * GetThermalSensorScenarioData take. The sensor-choice queries are each overloaded for an index
 * entry or for MotorThermalSensorDescriptionData. Revision comes in a sorted string-valued form
 * and in an object-valued form that matches IMotorThermalSensorCommissioningExtension.
 */
using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    [Service]
    public interface IMotorThermalSensorCommissioningService
    {
        bool ShowThermalSensorPage(
            IDevice device,
            ISelectableMotor selectableMotor);

        ThermalSensorScenarioData GetThermalSensorScenarioData(
            IDevice device,
            int parameterOffset,
            ISelectableMotor selectableMotor);

        /// <summary>
        /// SortedDictionary keeps its entries ordered by ParameterId. Since it also implements
        /// IDictionary, the choice between the two overloads rests on the IResult type argument:
        /// string here, object in the next overload.
        /// </summary>
        SortedDictionary<ParameterId, IResult<string, IParameterValue>> ReviseThermalSensorParameterization(
            IDevice device,
            int parameterOffset,
            ThermalSensorSettings thermalSensorSettings,
            SortedDictionary<ParameterId, IResult<string, IParameterValue>> inputParameterValues);

        IDictionary<ParameterId, IResult<object, IParameterValue>> ReviseThermalSensorParameterization(
            IDevice device,
            int parameterOffset,
            ThermalSensorSettings thermalSensorSettings,
            IDictionary<ParameterId, IResult<object, IParameterValue>> inputParameterValues);

        bool UserHasToSelectThermalSensor(IMotorDescriptionIndexEntry motorDescriptionIndexEntry);

        bool UserHasToSelectThermalSensor(MotorThermalSensorDescriptionData motorThermalSensorDescriptionData);

        IList<string> ThermalSensorOptions(IMotorDescriptionIndexEntry motorDescriptionIndexEntry);

        IList<string> ThermalSensorOptions(MotorThermalSensorDescriptionData motorThermalSensorDescriptionData);

        ISelectableMotor CreateSelectableMotor(IMotorDescriptionIndexEntry motorDescriptionIndexEntry);

        bool DeviceSupportsThermalSensorParameterization(IDevice device);
    }
}
