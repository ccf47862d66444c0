using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model
{
    /// <summary>
    /// A transfer that downloads the project files of a device application.
    /// </summary>
    public interface ILorlatixProjectsFilesDownloadTransfer : ITransfer
    {
        /// <summary>
        /// Runs the action that follows the transfer, for example after a device reset.
        /// </summary>
        /// <param name="messageHandler">The message handler to use.</param>
        void PostTransferAction(ITransferMessageHandler messageHandler);
    }
}
