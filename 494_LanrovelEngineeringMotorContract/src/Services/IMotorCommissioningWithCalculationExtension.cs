using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;
using System.Collections.Generic;

namespace Lanrovel.Engineering.Motor.Contracts.Services
{
    /// <summary>
    /// Selects which controller initialization flags apply: a full motor assignment or a
    /// controller-settings-only run.
    /// </summary>
    public enum ControllerInitializationUseCase
    {
        AssignMotor,
        InitializeControllerSettingsOnly,
        // The names the motor implementation uses.
        RegularMotor = AssignMotor,
        ProprietaryMotor = InitializeControllerSettingsOnly,
        // The name the ixxx motor setup uses for the full initialization.
        NormalInitialization = AssignMotor,
        ControllerSettingsInitialization = InitializeControllerSettingsOnly,
        // The i500 commissioning steps (132).
        CoarseCommissioning,
        FineCommissioning,
        // The I900 use cases (327): a device of the project, and the connected device.
        SelectedProjectDevice,
        ConnectedDevice,
        // The I750 use cases (155): a servo drive, and a motion pack.
        ServoDriveInit,
        MotionpackInit
    }

    /// <summary>
    /// Device-specific strategy that tailors calculation-based commissioning.
    /// </summary>
    public interface IMotorCommissioningWithCalculationExtension : IFunctionStrategy
    {
        /// <summary>
        /// Flags are chosen per device, axis offset and use case, so the two use cases may
        /// initialize different controllers.
        /// </summary>
        InitializationFlags GetInitializationFlags(IDevice device, int parameterOffset, ControllerInitializationUseCase useCase);

        bool InitializeMonitoringSettings { get; }

        /// <summary>
        /// Parameters accepted even when their verified flag is not set.
        /// </summary>
        IList<ParameterId> AcceptRegardlessOfVerifiedFlag { get; }

        /// <summary>
        /// Maps an axis specifier to the parameter offset used by the strategy methods.
        /// </summary>
        int GetParameterOffset(string axisSpecifier);

        IList<ParameterId> ParametersWithPredefinedValueHandling { get; }

        IParameterValue GetParameterValueWithPredefinedHandling(IParameter parameter);

        bool InitializeInverterCharacteristic(IDevice device);

        IParameterValue GetMethodOfSettingIsSelectFromCatalogValue(IDevice device, int parameterOffset);

        IParameterValue GetLoadMomentOfInertiaValue(IDevice device, int parameterOffset);
    }
}
