/*
 * Declares the device-level motor commissioning service. Every method takes an IDevice, most take
 * a string axis specifier, and most end with an optional IRtfReport. The IMotorCommissioning
 * strategy works on an int parameter offset and returns dictionaries keyed by ParameterId. Most
 * commissioning methods here instead return a flat IList of IParameterValue inside an IResult.
 * DeviceSupportsDesignatedControlMode and CalculateSpeedFilterTime repeat the strategy's
 * signatures exactly, and GetCalculationsDllFileName is the per-device counterpart of its
 * CalculationsDllFileName property.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    [Service]
    public interface IMotorCommissioningWithCalculationService
    {
        #region methods

        /// <summary>
        /// Interface default arguments are taken from the type the call goes through, so omitting
        /// report through this interface passes null whatever an implementation declares.
        /// </summary>
        IResult<IList<IParameterValue>> AssignMotor(
            IDevice device, 
            string axisSpecifier, 
            IMotorDescription motorDescription, 
            ThermalSensorSettings thermalSensorSettings,
            MonitoringUserInput monitoringUserInput,
            bool? ignoreLoadMomentOfInertiaForSpeedController,
            List<IParameterizationStep> additionalParameterizationSteps,
            IRtfReport report = null);

        IResult<IList<IParameterValue>> EstimateMotorParameters(
            IDevice device, 
            string axisSpecifier,
            IRtfReport report = null);

        IResult<IList<IParameterValue>> CalibrateMotorNonEnergized(
            IDevice device,
            string axisSpecifier,
            IMotorDescription motorDescription,
            IRtfReport report = null);

        IResult<IList<IParameterValue>> InitializeControllerSettings(
            IDevice device,
            string axisSpecifier,
            IMotorDescription motorDescription,
            IRtfReport report = null);

        IResult<IList<IParameterValue>> InitializeSpeedControllerSettings(
            IDevice device,
            string axisSpecifier,
            IMotorDescription motorDescription,
            IRtfReport report = null);

        IResult<IList<IParameterValue>> InitializeMonitoringSettings(
            IDevice device,
            string axisSpecifier,
            IMotorDescription motorDescription,
            MonitoringUserInput monitoringUserInput,
            IRtfReport report = null);

        string GetCalculationsDllFileName(IDevice device);

        /// <summary>
        /// Unlike the commissioning methods, report has no default here. The collection and result
        /// types match the WriteParameterValues delegate, which takes an IParameterManager instead
        /// of the device.
        /// </summary>
        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> WriteParameterValues(
            IDevice device, 
            ICollection<KeyValuePair<ParameterId, IResult<object, IParameterValue>>> parameterValueList, 
            IRtfReport report);

        IResult<bool> DeviceSupportsDesignatedControlMode(
            IDevice device,
            IMotorDescription motorDescription);

        /// <summary>
        /// Takes a c86Code and SupplyVoltage, the same pair
        /// IMotorDescriptionManager.SearchLanrovelMotor accepts. That search answers with a list of
        /// index entries that may be empty or hold several.
        /// </summary>
        IResult<IList<IParameterValue>> AssignLanrovelMotor(
            IDevice device,
            string axisSpecifier,
            int c86Code, 
            SupplyVoltage supplyVoltage, 
            ThermalSensor thermalSensor, 
            bool? useLinearApproximationForPt1000And2Ptc, 
            MonitoringUserInput monitoringUserInput,
            IRtfReport report = null);

        IResult<IParameterValue> CalculateSpeedFilterTime(
            IDevice device, 
            IParameterValue motorInertia, 
            IParameterValue ratedSpeed, 
            IParameterValue ratedTorque, 
            IParameterValue controlMode);

        IResult<IMotorDescription, IList<IParameterValue>> AssignLanrovelMotor(
            IDevice device,
            string axisSpecifier,
            IMotorDescriptionIndexEntry motorDescriptionIndexEntry, 
            ThermalSensor thermalSensor, 
            bool? useLinearApproximationForPt1000And2Ptc, 
            MonitoringUserInput monitoringUserInput,
            IRtfReport report = null);
        #endregion
    }
}
