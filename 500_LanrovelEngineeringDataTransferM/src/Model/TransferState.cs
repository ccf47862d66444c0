namespace Lanrovel.Engineering.DataTransferManager.Contracts.Model
{
    /// <summary>
    /// The transfer state.
    /// </summary>
    public enum TransferState
    {
        /// <summary>
        /// The status is Initialized
        /// </summary>
        Initialized,

        /// <summary>
        /// The status is launched
        /// </summary>
        Running,

        /// <summary>
        /// The status is successfully
        /// </summary>
        Successful,

        /// <summary>
        /// The status is failed
        /// </summary>
        Failed,

        /// <summary>
        /// The status is aborted
        /// </summary>
        Aborted,

        /// <summary>The names the service data upload (063) sets its transfer states under.</summary>
        Ok = Successful,
        Error = Failed,

        /// <summary>The names the upload dialog of the parameter list printing reports under.</summary>
        Done = Successful,
        Cancel = Aborted,

        /// <summary>The names the i500 factory settings transfer (132) sets.</summary>
        RUNNING = Running,
        FINISHED = Successful,
        ERROR = Failed,

        // The i900 add-in's factory settings transfer (009) names these.
        Active = Running,
        Finished = Successful,

        // The i400/i500 device application upload transfers (008, 307) name these.
        InProgress = Running,
        Working = Running,
        Executing = Running,
        Cancelled = Aborted,
        WasAborted = Aborted,
        WasSuccessful = Successful,
        FinishedWithError = Failed,
        HadErrors = Failed
    }
}
