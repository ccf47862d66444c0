/*
 * Lets a caller ask whether a device supports a project files download and which non-bus-server
 * communication it uses. The caller can obtain the download transfer for the device. It can then
 * set on that transfer the controller and application start/stop flags and the archive file and
 * parameter to download.
 */
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services
{
    /// <summary>
    /// Creates and sets up the project files download transfers of a device.
    /// </summary>
    public interface ILorlatixProjectFilesDownload
    {
        bool HasLorlatixProjectFilesDownload(IDevice device);

        NonBusServerCommunication NonBusServerCommunicationType(IDevice device);

        ILorlatixProjectsFilesDownloadTransfer GetLorlatixProjectFilesDownloadTransfer(IDevice device);

        void SetStartStopOptions(ILorlatixProjectsFilesDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController);

        void SetValuesToDownload(ILorlatixProjectsFilesDownloadTransfer transfer, IApplicationDataFile applicationDataFile, ILorlatixProjectsFilesDownloadParameter parameter);
    }
}
