using Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Services
{
    /// <summary>
    /// Creates and sets up the curve file download transfers of a device.
    /// </summary>
    public interface ICurveLC7FileDownload
    {
        bool HasCurveLC7FileDownload(IDevice device);

        ICurveLC7FileDownloadTransfer GetCurveLC7FileDownloadTransfer(IDevice device);

        void SetStartStopOptions(ICurveLC7FileDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController);

        void SetValuesToDownload(ICurveLC7FileDownloadTransfer transfer, string curveFile);
    }
}
