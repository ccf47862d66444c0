/*
 * Declares the per-device motor commissioning strategy, addressed by an int parameter offset
 * rather than an axis specifier. Controller settings initialization and motor parameter estimation
 * each come as three members. One returns the input parameter definitions keyed by ParameterId,
 * one takes a list of input values and returns results keyed by ParameterId, and one returns the
 * output parameter definitions. Common parameterization and monitoring initialization have only
 * the input and calculation members. The service's DeviceSupportsDesignatedControlMode and
 * CalculateSpeedFilterTime share these exact signatures.
 */
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Strategies
{
    [Strategy]
    public interface IMotorCommissioning
    {
        #region methods

        IResult<bool> DeviceSupportsDesignatedControlMode(
            IDevice device,
            IMotorDescription motorDescription);

        IResult<IDictionary<ParameterId, IParameter>> GetInputParametersCommonMotorParameterization(
            IDevice device,
            int parameterOffset);

        /// <summary>
        /// The motor description precedes the input value list only here; the estimation,
        /// controller and monitoring members take it after the list.
        /// </summary>
        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> GetCommonMotorParameterization(
            IDevice device,
            int parameterOffset,
            IMotorDescription motorDescription,
            IList<IParameterValue> inputParameterValueList);

        /// <summary>
        /// Like the InitializationFlags enum, this member and the next two, the only ones taking
        /// that type, silence the CA1726 naming rule. The flags are a long-based Flags enum, so one
        /// argument can select several initializations at once.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
        IResult<IDictionary<ParameterId, IParameter>> GetInputParametersControllerSettingsInitialization(
            IDevice device,
            int parameterOffset,
            InitializationFlags initializationFlags);

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> InitializeControllerSettings(
            IDevice device,
            int parameterOffset,
            InitializationFlags initializationFlags,
            IList<IParameterValue> inputParameterValueList,
            IMotorDescription motorDescription);

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726")]
        IResult<IDictionary<ParameterId, IParameter>> GetOutputParametersControllerSettingsInitialization(
            IDevice device,
            int parameterOffset,
            InitializationFlags initializationFlags);

        IResult<IDictionary<ParameterId, IParameter>> GetInputParametersMotorParameterEstimation(
            IDevice device,
            int parameterOffset);

        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> EstimateMotorParameters(
                  IDevice device,
                  int parameterOffset,
                  IList<IParameterValue> inputParameterValueList,
                  IMotorDescription motorDescription);

        IResult<IDictionary<ParameterId, IParameter>> GetOutputParametersMotorParameterEstimation(
            IDevice device,
            int parameterOffset);

        IResult<IDictionary<ParameterId, IParameter>> GetInputParametersMonitoringSettingsInitialization(
            IDevice device,
            int parameterOffset);

        IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> InitializeMonitoringSettings(
            IDevice device,
            int parameterOffset,
            IList<IParameterValue> inputParameterValueList,
            IMotorDescription motorDescription,
            MonitoringUserInput monitoringUserInput);

        IResult<IParameterValue> CalculateSpeedFilterTime(
            IDevice device,
            IParameterValue motorInertia,
            IParameterValue ratedSpeed,
            IParameterValue ratedTorque,
            IParameterValue controlMode);

        /// <summary>
        /// The service counterpart, GetCalculationsDllFileName, takes a device; this property takes
        /// none.
        /// </summary>
        string CalculationsDllFileName { get; }
        #endregion
    }
}
