using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.SystemFacade;

namespace Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Strategies
{
    /// <summary>
    /// The device strategy that writes a curve (LC7) file to a device (053's CurveLC7FileDownloadDefault).
    /// </summary>
    public interface ICurveLC7FileDownload
    {
        bool HasCurveLC7FileDownload { get; }

        bool DownloadCurveLC7File(string curveLC7File, ICurveLC7FileTransferNotification notification);

        void Abort();
    }
}

namespace Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.SystemFacade
{
    /// <summary>
    /// Told of the progress of a curve file download.
    /// </summary>
    public interface ICurveLC7FileTransferNotification
    {
        void NotifyProgress(int current, int total, string message);
    }
}
