namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    /// <summary>
    /// Reader lifecycle; Finished, Failed and Aborted end a read.
    /// </summary>
    public enum LogbookReaderState
    {
        None,
        Initializing,
        Reading,
        Finished,
        Monitoring,
        Failed,
        Aborted,
        // The names the 9400 strategy library (651) reports the same states under.
        Starting = Initializing,
        Completed = Finished,
        Faulted = Failed,
        Aborting = Aborted,
        // The names the device strategies library (044) reports under.
        Calculating,
        Reloading,
        Success = Finished,
        Error = Failed,
        Initialize = Initializing,
        Loading = Reading,
        Idle = None,
        // The name the logbook controls (380) wait for at the end of a read.
        Ready = Finished
    }
}
