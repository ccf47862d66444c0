/*
 * Lists the motor commissioning tasks that can be run and the outcomes a run may end with,
 * starting from Undefined.
 */
namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal enum UseCase
    {
        AssignMotor,
        EstimateMotorParameters,
        InitializeControllerSettings,
        InitializeSpeedControllerOnly,
        InitializeMonitoringSettings
    }

    internal enum UseCaseResult
    {
        Undefined,
        Success,
        WithErrors,
        Aborted
    }
}
