using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model
{
    /// <summary>
    /// A transfer that downloads the project files of a device application.
    /// </summary>
    public interface ILorlatixProjectsFilesDownloadTransfer : ITransfer
    {
    }
}
