namespace CommissioningSequence
{
    /// <summary>The outcome of a step (the wizard core is in no part; written from the steps' calls).</summary>
    public enum ResultValue
    {
        NotInitialized,
        Successful,
        Failed,
        Skipped
    }

    /// <summary>Why a step failed.</summary>
    public enum PredefinedError
    {
        CanceledByUser,
        CommunicationFault,
        DeviceFault,
        DeviceNotInRightState,
        InstableBehavior,
        InternalFault,
        MeasurementFailed,
        NotSupportedByFirmware,
        OscilloscopeInUse,
        OscilloscopeStartTriggerMissed,
        UnknownVariable
    }

    /// <summary>The result of a step: its value and, where it failed, the error.</summary>
    public class StepResult
    {
        public StepResult(ResultValue value, PredefinedError? error = null)
        {
            Value = value;
            Error = error;
        }

        public ResultValue Value { get; }

        public PredefinedError? Error { get; }

        public override string ToString() => Error == null ? Value.ToString() : Value + " (" + Error + ")";
    }

    /// <summary>Tells the developer why an import file was refused.</summary>
    public delegate void AnnounceImportDeveloperMessage(string message);
}
