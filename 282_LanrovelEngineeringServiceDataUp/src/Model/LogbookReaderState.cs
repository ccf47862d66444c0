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
        Aborted
    }
}
