/*
 * Per-device service: checks for service-data upload, gets an upload transfer and writes it to a
 * named file, gets a logbook reader, and turns raw data into a logbook item.
 */
using Lanrovel.Engineering.ServiceDataUpload.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ServiceDataUpload.Contracts.Services
{
    [Service]
    public interface IServiceDataUpload
    {
        bool HasServiceDataUpload(IDevice device);
        IServiceDataUploadTransfer GetServiceDataUploadTransfer(IDevice device);
        void WriteServiceDataFile(IServiceDataUploadTransfer transfer, string filename);
        ILogbookReader GetLogbookReader(IDevice device);
        ILogbookItem ConvertToLogbookItem(object data, IDevice device);
    }
}
