/*
 * Downloads the firmware by uploading the file to an FTP server at the connection's address.
 * Connect stores address, folder, user and password, and succeeds only if a connection check on
 * the folder URI passes. Download writes the file to the address plus folder plus file name.
 * Progress goes straight to 100 after the write, and failures set LastError and raise NewMsg.
 * Disconnect and Dispose do nothing, as only these fields are kept between calls.
 */
namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Model;
    using Lanrovel.Engineering.Firmware.Contracts.Strategies;

    /// <summary>
    /// Download over FTP on TCP (the "Ethernet NRT" channel): the firmware file is written to the
    /// device's FTP server at the address and folder given on connecting.
    /// </summary>
    public class FirmwareDownloadFtpTcp : IFirmwareDownload, IFirmwareDownloadTransferConnect
    {
        /// <summary>
        /// Used for both the connection check and the file write.
        /// </summary>
        private const int WriteTimeout = 5000;
        private string address;
        private string path;
        private string user;
        private string password;

        public bool UsesBootLoaderCommunication => false;

        public event ProgressLimitsChangedEventHandler ProgressLimitsChanged;

        public event ProgressChangedFirmwareEventHandler ProgressChanged;

        public event NewMessageEventHandler NewMsg;

        public uint DownloadProgress { get; private set; }

        public IMessageHandler Message { get; private set; } = new MessageHandler();

        public int LastError { get; private set; }

        public IResult<IDictionary<ConnectionResultType, object>> Connect(string communicationType, string ipAddress, string path, string user, IAuthenticationObject authenticationObject, ReadOnlyCollection<byte> additionalData)
        {
            this.address = ipAddress;
            this.path = path ?? string.Empty;
            this.user = user;
            // A null authentication object leaves the password null.
            this.password = authenticationObject?.Password;
            if (!CommunicationHelper.CheckFtpConnection(this.ServerUri(string.Empty), this.user, this.password, WriteTimeout, EnvironmentInitialisation.LogFile))
            {
                this.LastError = (int)FirmwareDownloadError.EConnectingFtp;
                return new Result<IDictionary<ConnectionResultType, object>>(null, FirmwareDownloadError.EConnectingFtp);
            }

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
            var file = firmware is ILfwFile lfw && !string.IsNullOrEmpty(lfw.FullFileName) ? new FileInfo(lfw.FullFileName) : null;
            // A firmware that is not an ILfwFile with a file name counts as missing.
            if (file == null || !file.Exists)
            {
                return this.Fail(FirmwareDownloadError.EFtpLoadFile, "The firmware file is missing");
            }

            this.ProgressLimitsChanged?.Invoke(0, 100, file.Name);
            // On failure the message is just the file name; the reason is whatever
            // CommunicationHelper wrote to the log.
            if (!CommunicationHelper.WriteFiletoFtpServer(this.ServerUri(file.Name), file.FullName, this.user, this.password, WriteTimeout, EnvironmentInitialisation.LogFile))
            {
                return this.Fail(FirmwareDownloadError.EFtpLoadFile, file.Name);
            }

            // No intermediate progress is reported; the bar jumps from its last value to 100.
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

        private Uri ServerUri(string fileName)
        {
            return new Uri("ftp://" + this.address + "/" + Path.Combine(this.path, fileName).Replace('\\', '/'));
        }

        /// <summary>
        /// Stores the error for LastError and raises NewMsg with text and code.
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
