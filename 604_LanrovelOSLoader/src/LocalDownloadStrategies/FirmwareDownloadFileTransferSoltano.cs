/*
 * Downloads the firmware by writing the file through the device file services of a connection that
 * is already open, instead of opening one itself. Connect only finds which channel holds an active
 * connection with the given id and remembers channel, id and target folder. Download fetches that
 * connection again, writes the file bytes and relays the adapter's percentage progress as events.
 * Disconnect closes the connection on that channel. Every failure sets LastError and raises NewMsg
 * with the error code.
 */
namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Communication.Contracts.Services;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Strategies;
    using Lanrovel.Engineering.Infrastructure.ProgressNotification;

    /// <summary>
    /// Download by the device's own file transfer: the firmware file is written into the device
    /// through the file services of the connection's communication adapter (the Soltano
    /// Ethernet or onboard USB connection the wizard opened).
    /// </summary>
    public class FirmwareDownloadFileTransferSoltano : IFirmwareDownload, IFirmwareDownloadTransferConnect
    {
        /// <summary>
        /// Set by Connect. Download reads all three fields, and Disconnect reads channel and id.
        /// </summary>
        private string channelName;
        private string connectionId;
        private string targetPath;

        public bool UsesBootLoaderCommunication => false;

        public event ProgressLimitsChangedEventHandler ProgressLimitsChanged;

        public event ProgressChangedFirmwareEventHandler ProgressChanged;

        public event NewMessageEventHandler NewMsg;

        public uint DownloadProgress { get; private set; }

        public IMessageHandler Message { get; private set; } = new MessageHandler();

        public int LastError { get; private set; }

        /// <summary>
        /// The transfer runs on the connection the wizard opened to the address: the channel
        /// that holds an open connection of that id. The path is the folder on the device the
        /// firmware is written to.
        /// </summary>
        public IResult<IDictionary<ConnectionResultType, object>> Connect(string communicationType, string ipAddress, string path, string user, IAuthenticationObject authenticationObject, ReadOnlyCollection<byte> additionalData)
        {
            this.connectionId = ipAddress;
            // A null path becomes empty, so the file lands in the device's root: "" combined with
            // a.lfw gives a.lfw.
            this.targetPath = path ?? string.Empty;
            var pool = SystemManager.GetService<ICommunicationAdapterPool>();
            // The first channel, in pool order, that reports an active connection for the id is
            // used. A missing pool also gives null and so the same error.
            this.channelName = pool?.GetAvailableChannels().Select(channel => channel.Name)
                .FirstOrDefault(name => CommunicationHelper.GetActiveConnection(name, ipAddress) != null);
            if (this.channelName == null)
            {
                this.LastError = (int)FirmwareDownloadError.EConnectSoltano;
                return new Result<IDictionary<ConnectionResultType, object>>(null, FirmwareDownloadError.EConnectSoltano);
            }

            // The dictionary only echoes the inputs; nothing is opened here.
            return new Result<IDictionary<ConnectionResultType, object>>(
                new Dictionary<ConnectionResultType, object>
                {
                    { ConnectionResultType.IpAddress, ipAddress },
                    { ConnectionResultType.User, user },
                    { ConnectionResultType.AuthenticationObject, authenticationObject },
                    { ConnectionResultType.AdditionalData, additionalData }
                },
                null);
        }

        public bool Download(IFirmware firmware, Dictionary<string, int> timeouts, Credentials credentials = null)
        {
            // The connection is looked up again rather than kept, so one closed since Connect
            // leaves the adapter null and fails with the connection error.
            IConnection connection = CommunicationHelper.GetActiveConnection(this.channelName, this.connectionId);
            IDeviceFileServicesAdapter fileAdapter = connection?.Channel?.CommunicationAdapter?.GetDeviceFileServicesAdapter(connection);
            // Only an ILfwFile with a file name yields a file; any other firmware fails as a
            // missing file.
            var file = firmware is ILfwFile lfw && !string.IsNullOrEmpty(lfw.FullFileName) ? new FileInfo(lfw.FullFileName) : null;
            // The adapter is checked before the file, so when both are missing the connection
            // error is reported.
            if (fileAdapter == null)
            {
                return this.Fail(FirmwareDownloadError.EConnectSoltano, "The connection offers no file transfer");
            }

            if (file == null || !file.Exists)
            {
                return this.Fail(FirmwareDownloadError.EWritingFirmwareFile, "The firmware file is missing");
            }

            this.ProgressLimitsChanged?.Invoke(0, 100, file.Name);
            // Progress<T> runs the handler on the synchronization context current at its creation,
            // or on the thread pool when there is none.
            var progress = new Progress<Percentage>();
            progress.ProgressChanged += (sender, percentage) =>
            {
                // The same value is passed as both arguments of ProgressChanged.
                this.DownloadProgress = (uint)percentage.Value;
                this.ProgressChanged?.Invoke(this.DownloadProgress, this.DownloadProgress);
            };
            // The whole file is read into memory and written in one call, to the target folder
            // joined with the file's name.
            IResult result = fileAdapter.WriteFile(connection, Path.Combine(this.targetPath, file.Name), File.ReadAllBytes(file.FullName), progress);
            if (result.HasError)
            {
                return this.Fail(FirmwareDownloadError.EWritingFirmwareFile, Convert.ToString(result.ErrorObject));
            }

            // Completion is forced to 100 whatever the adapter last reported.
            this.DownloadProgress = 100;
            this.ProgressChanged?.Invoke(100, 100);
            // On success the message carries the file name with code 0.
            this.Message = new MessageHandler(file.Name, 0);
            this.NewMsg?.Invoke(this.Message);
            return true;
        }

        public bool Disconnect()
        {
            // Closes the wizard's connection on the channel Connect found, and always reports
            // true.
            CommunicationHelper.CloseConnection(this.channelName, this.connectionId);
            return true;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Records the error for LastError and hands the text with the error code to NewMsg
        /// subscribers.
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
