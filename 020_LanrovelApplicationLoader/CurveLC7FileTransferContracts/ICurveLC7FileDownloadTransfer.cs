using Lanrovel.Engineering.DataTransferManager.Contracts.Model;

namespace Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Model
{
    /// <summary>
    /// A transfer that downloads a curve (LC7) file to a device.
    /// </summary>
    public interface ICurveLC7FileDownloadTransfer : ITransfer
    {
    }
}
