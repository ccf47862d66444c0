/*
 * Logbook access for one device: Read returns a whole logbook, ReadAsync, Abort and the monitor
 * calls return nothing, Subscribe and Unsubscribe manage observers, and SearchStrategy takes a
 * strategy name.
 */
using System.Collections.ObjectModel;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Model
{
    public interface ILogbookReader
    {
        bool HasStrategy { get; }
        ILogbook Read();
        void ReadAsync();
        void Abort();
        void StartMonitor();
        void StopMonitor();
        int MonitorPeriod { get; set; }
        IDevice Device { get; }
        ReadOnlyCollection<LogbookColumn> LogbookColumns { get; }
        void Subscribe(ILogbookReaderObserver client);
        void Unsubscribe(ILogbookReaderObserver client);
        void SearchStrategy(string strategyName);
        bool CanDeleteLogbook { get; }
        IResult<bool> DeleteLogbook();
    }
}
