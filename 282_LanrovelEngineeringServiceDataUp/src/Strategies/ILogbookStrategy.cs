/*
 * Device strategy that reads a logbook while reporting to one observer, exposes its columns, can
 * abort, converts raw data to items, and deletes the logbook when CanDeleteLogbook allows.
 */
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Strategies
{
    [Strategy]
    public interface ILogbookStrategy:IDeviceStrategy
    {
        ILogbook Read(ILogbookReaderObserver subscriber);

        ReadOnlyCollection<LogbookColumn> LogbookColumns { get; }

        void Abort();

        ILogbookItem ConvertToLogbookItem(object data);

        bool CanDeleteLogbook { get; }

        IResult<bool> DeleteLogbook();
    }
}
