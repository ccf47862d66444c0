using System.Drawing;

namespace Lanrovel.Model.ServiceDataUpload
{

    /// <summary>
    /// State reported to observers through OnStateChanged; Finished, Failed and Aborted end a
    /// reading, while Monitoring repeats reading every MonitorPeriod.
    /// </summary>
    public enum LogbookReaderState
    {
        /// <summary>
        /// The value before any reading has started.
        /// </summary>
        None,
        Initializing,
        Reading,
        Finished,
        /// <summary>
        /// Entered through StartMonitor and left through StopMonitor.
        /// </summary>
        Monitoring,
        Failed,
        /// <summary>
        /// Entered after Abort stops a running upload.
        /// </summary>
        Aborted
    }

    /// <summary>
    /// This interface observes a ILogbookReader
    /// </summary>
    public interface ILogbookReaderObserver
    {
        /// <summary>
        /// Callback function at state changed
        /// </summary>
        /// <param name="state">Logbook reading state.</param>
        /// <param name="text">Additional text description (i.e. error description).</param>
        /// <param name="stateImage">Current symbol.</param>
        void OnStateChanged(LogbookReaderState state, string text, Image stateImage);

        /// <summary>
        /// Callback function at progress changed
        /// </summary>
        /// <param name="maximum">Maximum value.</param>
        /// <param name="progressValue">Current progress value.</param>
        void OnProgressChanged(int maximum, int progressValue);

        /// <summary>
        /// Callback function at item read.
        /// </summary>
        /// <param name="logbookItem">Logbookitem.</param>
        void OnItemRead(ILogbookItem logbookItem);
    }
}
