using System.ComponentModel;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemFacade;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Strategies
{
    /// <summary>
    /// Strategy of a device family for downloading the project files of a device application.
    /// </summary>
    [Strategy]
    public interface ILorlatixFilesDownload : IDeviceStrategy
    {
        [Browsable(false)]
        bool HasLorlatixProjectFilesDownload { get; }

        /// <summary>
        /// Gets the communication the user must set up before the download.
        /// </summary>
        [Browsable(false)]
        NonBusServerCommunication TypeOfDownloadCommunication { get; }

        /// <summary>
        /// Gets a value indicating whether the parameter set must not be saved after the download.
        /// </summary>
        [Browsable(false)]
        bool DontSaveParameterSetAfterDownload { get; }

        [Browsable(false)]
        bool SupportsDeviceApplicationDownloadInEasyStarter { get; }

        bool DownloadLorlatixProjectFiles(IApplicationDataFile applicationDataFile, ILorlatixProjectsFilesDownloadParameter parameter, ILorlatixProjectsFilesTransferNotification notification);

        /// <summary>
        /// Aborts any running activities of this strategy.
        /// </summary>
        void Abort();

        /// <summary>
        /// Runs what must follow the download, for example a restart request through the message handler.
        /// </summary>
        void PostTransferAction(ITransfer transfer, ITransferMessageHandler messageHandler);

        bool SaveParameterSetAvailable(IDevice device);

        bool OfferToEnableController(IDevice device);
    }
}
