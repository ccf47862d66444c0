namespace Lanrovel.AddIn.I700MotorCommissioning.Motor
{
    /// <summary>
    /// Enumeration for the use cases
    /// </summary>
    internal enum UseCase
    {
        AssignMotor,
        EstimateMotorParameters,
        InitializeControllerSettings,
        InitializeSpeedControllerOnly,
        InitializeMonitoringSettings,
    }

    /// <summary>
    /// Enumeration for the result of use cases
    /// </summary>
    internal enum UseCaseResult
    {
        /// <summary>
        /// Initial state set by the WorkerReport constructor until a run ends.
        /// </summary>
        Undefined,
        Success,
        WithErrors,
        /// <summary>
        /// Set by WorkerReport.Abort.
        /// </summary>
        Aborted,
    }
}
