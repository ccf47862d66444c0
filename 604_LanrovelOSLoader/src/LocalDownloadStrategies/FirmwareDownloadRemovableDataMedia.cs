/*
 * Prepares the firmware by copying the file into a folder on a removable medium, without talking
 * to a device. Connect checks that the destination exists and remembers the destination joined
 * with the store path as the target. Download creates that folder when needed and copies the file
 * into it, replacing a file of the same name. Without a successful Connect, Download fails with
 * the data-medium error. Disconnect and Dispose have nothing to release.
 */
namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Strategies;

    /// <summary>
    /// Preparation on a removable data medium: the firmware file is copied into the store path of
    /// the medium (a USB flash drive or a memory card), from which the device loads it.
    /// </summary>
    public class FirmwareDownloadRemovableDataMedia : IFirmwareDownload, IFirmwareDownloadConnectRemovableMediaData
    {
        private DirectoryInfo target;

        public bool UsesBootLoaderCommunication => false;

        public event ProgressLimitsChangedEventHandler ProgressLimitsChanged;

        public event ProgressChangedFirmwareEventHandler ProgressChanged;

        public event NewMessageEventHandler NewMsg;

        public uint DownloadProgress { get; private set; }

        public IMessageHandler Message { get; private set; } = new MessageHandler();

        public int LastError { get; private set; }

        public bool Connect(IFirmware firmware, DirectoryInfo destination, string storePath, bool isRemovableMedia, bool copyToArchive)
        {
            if (destination == null || !destination.Exists)
            {
                // Only LastError is set here; no message is raised.
                this.LastError = (int)FirmwareDownloadError.EDataMediaOrTargetDirNotFound;
                return false;
            }

            // A null store path makes the medium's root the target. The target itself need not
            // exist yet, only the destination.
            this.target = new DirectoryInfo(Path.Combine(destination.FullName, storePath ?? string.Empty));
            return true;
        }

        public bool Download(IFirmware firmware, Dictionary<string, int> timeouts, Credentials credentials = null)
        {
            var file = firmware is ILfwFile lfw && !string.IsNullOrEmpty(lfw.FullFileName) ? new FileInfo(lfw.FullFileName) : null;
            // Checked before the file, so a missing medium is reported first.
            if (this.target == null)
            {
                return this.Fail(FirmwareDownloadError.EDataMediaOrTargetDirNotFound, "No data medium");
            }

            if (file == null || !file.Exists)
            {
                return this.Fail(FirmwareDownloadError.ELoadingToRemovableDevice, "The firmware file is missing");
            }

            this.ProgressLimitsChanged?.Invoke(0, 100, file.Name);
            // Create does nothing when the folder already exists.
            this.target.Create();
            // Overwrite is on, so an earlier copy is replaced. A failing copy throws instead of
            // returning false, and the connection page's catch reports it.
            file.CopyTo(Path.Combine(this.target.FullName, file.Name), true);
            this.DownloadProgress = 100;
            this.ProgressChanged?.Invoke(100, 100);
            return true;
        }

        public bool Disconnect()
        {
            return true;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Sets LastError and raises NewMsg with the text and the error code.
        /// </summary>
        private bool Fail(FirmwareDownloadError error, string text)
        {
            this.LastError = (int)error;
            this.Message = new MessageHandler(text, (int)error);
            this.NewMsg?.Invoke(this.Message);
            return false;
        }
    }
}
