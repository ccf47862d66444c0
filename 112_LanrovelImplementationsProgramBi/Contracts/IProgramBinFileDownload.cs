/*
 * Declares a device service that reports which program bin download features a device offers and
 * hands out a download transfer for it. Callers then set the transfer's start and stop options and
 * the program bin and application data files it sends.
 */
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services
{
    /// <summary>
    /// Creates and sets up the program bin file download transfers of a device.
    /// </summary>
    public interface IProgramBinFileDownload
    {
        bool HasProgramBinFileDownload(IDevice device);

        bool HasCurveDataSupport(IDevice device);

        bool HasSecondFlash(IDevice device);

        IProgramBinFileDownloadTransfer GetProgramBinFileDownloadTransfer(IDevice device);

        void SetStartStopOptions(IProgramBinFileDownloadTransfer transfer, bool inhibitController, bool stopApplication, bool startApplication, bool enableController);

        void SetValuesToDownload(IProgramBinFileDownloadTransfer transfer, string programBinFile, string applicationDataLC9File);
    }
}
