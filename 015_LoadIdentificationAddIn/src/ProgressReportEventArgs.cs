using System;

namespace LoadIdentificationAddIn
{
    /// <summary>
    /// the Event that is fired when the analysis reports progress.
    /// Can be used to update the gui while analysing.
    /// </summary>
    public class ProgressReportEventArgs : EventArgs
    {
        /// <summary>
        /// The stage that is currently active e.g. FirmwareCheck. This will not fire for every completed
        /// Identification but only if the stage moves on to the next e.g. from WriteParameter to PrbsExcite.
        /// </summary>
        public readonly Stages ActiveStage;

        /// <summary>
        /// A value between 0% and 100% indicating the completion for the current stage
        /// </summary>
        public readonly Int32 StageCompletion;

        /// <summary>
        /// stageCompletion is stored without range checking; callers must keep it within 0 to 100.
        /// </summary>
        public ProgressReportEventArgs(Stages activeStage, Int32 stageCompletion)
        {
            this.ActiveStage = activeStage;
            this.StageCompletion = stageCompletion;
        }
    }
}
