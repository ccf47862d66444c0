using Lanrovel.Engineering;
using Lanrovel.Model.Device;

namespace Lanrovel.Model.ServiceDataUpload
{
    /// <summary> This interface provides method for reading logbook. </summary>
    public interface ILogbookReader
    {
        /// <summary>
        /// Indicates if strategy file is available and this reader is able to read logbook item informations.
        /// </summary>
        bool HasStrategy { get; }

        /// <summary>
        /// Reads logbook items from device.
        /// </summary>
        /// <returns>Logbook with items.</returns>
        ILogbook Read();

        /// <summary>
        /// Service data upload asynchronous.
        /// </summary>
        void ReadAsync();

        /// <summary>
        /// Aborts a current service data upload.
        /// </summary>
        void Abort();

        /// <summary>
        /// Starts monitor reading from device.
        /// </summary>
        void StartMonitor();

        /// <summary>
        /// Stops monitor reading from device.
        /// </summary>
         void StopMonitor();

        /// <summary>
        /// Indicates the monitor period in [ms].
        /// </summary>
        /// <remarks>Possible values: 1000 ms, 5000 ms, 10000 ms, 600000 ms.</remarks>
        int MonitorPeriod { get; set; }

        /// <summary>
        /// Gets the device this logbook shall read.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// Gets all logbook columns.
        /// </summary>
        ReadOnlyCollection<LogbookColumn> LogbookColumns { get; }

        /// <summary>
        /// Subscribes the specified client.
        /// </summary>
        /// <param name="client">The client.</param>
        void Subscribe(ILogbookReaderObserver client);

        /// <summary>
        /// Unsubscribes the specified client.
        /// </summary>
        /// <param name="client">The client.</param>
        void Unsubscribe(ILogbookReaderObserver client);

        /// <summary>
        /// Searches strategy file for logbook reading by given strategy name.
        /// </summary>
        /// <param name="strategyName">Strategy name as searching parameter.</param>
        void SearchStrategy(string strategyName);
        /// <summary>
        /// Callers should check this before calling DeleteLogbook.
        /// </summary>
        bool CanDeleteLogbook { get; }
        /// <summary>
        /// The result carries whether the logbook was deleted, plus any failure, instead of
        /// throwing.
        /// </summary>
        IResult<bool> DeleteLogbook();
    }
}
