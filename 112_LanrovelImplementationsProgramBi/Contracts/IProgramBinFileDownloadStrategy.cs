using System.ComponentModel;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.SystemFacade;

namespace Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies
{
    /// <summary>
    /// Strategy of a device family for downloading a program bin file and its application data.
    /// </summary>
    [Strategy]
    public interface IProgramBinFileDownload : IDeviceStrategy
    {
        [Browsable(false)]
        bool HasProgramBinFileDownload { get; }

        [Browsable(false)]
        bool HasCurveDataSupport { get; }

        [Browsable(false)]
        bool HasSecondFlash { get; }

        /// <summary>
        /// Downloads the files to the device; either file may be null or empty.
        /// </summary>
        /// <returns>True when the download succeeded.</returns>
        bool DownloadProgramBinFile(string programBinFile, string applicationDataLC9File, IProgramBinFileTransferNotification notification);

        /// <summary>
        /// Aborts any running activities of this strategy.
        /// </summary>
        void Abort();
    }
}
