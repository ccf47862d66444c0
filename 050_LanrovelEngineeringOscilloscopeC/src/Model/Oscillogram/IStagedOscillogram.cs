namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    /// <summary>
    /// Stage of a staged recording.
    /// </summary>
    public enum Stage
    {
        /// <summary>
        /// Recording without a control stage.
        /// </summary>
        FreeRecordingStage,
        /// <summary>
        /// Position control stage.
        /// </summary>
        PositionControlStage,
        /// <summary>
        /// Speed control stage.
        /// </summary>
        SpeedControlStage,
        /// <summary>
        /// Current control stage.
        /// </summary>
        CurrentControlStage,

        // The i750 tool's (603) stages: the device state a recording is taken in.
        OperationEnabled,
        NoFault,
        FaultReactionActiveOrPassive,
        FaultDetectedAndError
    }

    /// <summary>
    /// Online oscillogram recorded in a selected stage.
    /// </summary>
    public interface IStagedOscillogram : IOnlineOscillogram
    {
        /// <summary>
        /// ActiveStage is meant to be one of SelectableStages.
        /// </summary>
        Stage ActiveStage { get; set; }
        /// <summary>
        /// Stages the user can choose from.
        /// </summary>
        System.Collections.ObjectModel.Collection<Stage> SelectableStages { get; set; }
    }
}
