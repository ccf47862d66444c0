using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model
{
    /// <summary>
    /// A transfer that downloads a program bin file (and its curve data) to a device.
    /// </summary>
    public interface IProgramBinFileDownloadTransfer : ITransfer
    {
    }
}
