/*
 * Copies controller firmware and a configuration file to a controller over FTP or OPC UA, and
 * reports status through events. Connect must run first. It picks the transport from the
 * communication type and stores the address, target folder, user, password and the config bytes
 * that Download later writes as FwDlConfig_new.cfrm. Download uses a single firmware file, an
 * archive or a list of external files, and sends them through TransferFile, TransferData or a
 * direct FTP write. It then sends the config data only if the last transfer succeeded. A
 * background thread, started in the constructor, drains queued status messages and raises NewMsg
 * for each one; Disconnect asks that thread to stop.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.OpcUaClient.Errors;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    public class FirmwareDownloadToController : IFirmwareDownload, IDisposable, IFirmwareDownloadTransferConnect
    {
        /// <summary>
        /// Shared by SetMessage, which enqueues, and the worker thread, which dequeues; both lock
        /// on the queue itself around those calls.
        /// </summary>
        readonly Queue<IMessageHandler> messageQueue = new Queue<IMessageHandler>();
        readonly Thread messageThread;
        /// <summary>
        /// Set only by Disconnect; tells MessageHandling to return once the queue is empty, or
        /// after five more messages have been handled.
        /// </summary>
        bool stopWorker;
        IMessageHandler message;
        uint downloadProgress;

        /// <summary>
        /// Starts the message worker at once and copies the creating thread's cultures to it, so
        /// text formatted by NewMsg subscribers on the worker uses the same culture.
        /// </summary>
        public FirmwareDownloadToController()
        {
            messageThread = new Thread(MessageHandling)
            {
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
            };
            messageThread.Start();
        }

        /// <summary>
        /// Polling loop run on messageThread. With an empty queue it sleeps 10 ms, or returns if
        /// stopWorker is set. Each dequeued item is assigned to Message, which raises NewMsg on
        /// this worker thread rather than the caller's. After stopWorker is set, each dequeue
        /// counts toward exitCount. For example, with 8 messages still queued, 5 are raised and the
        /// loop ends, leaving 3 in the queue.
        /// </summary>
        protected void MessageHandling()
        {
            int exitCount = 0;
            do
            {
                if (this.messageQueue == null)
                {
                    return;
                }

                if (this.messageQueue.Count == 0)
                {
                    if (stopWorker)
                    {
                        return;
                    }

                    Thread.Sleep(10);
                }
                else
                {
                    try
                    {
                        if (stopWorker)
                        {
                            ++exitCount;
                        }

                        Thread.Sleep(0);
                        // Dequeue throws InvalidOperationException if the queue is empty when the
                        // lock is taken; the catch below ignores that and the loop polls again.
                        lock (this.messageQueue)
                        {
                            Message = this.messageQueue.Dequeue();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            } while (exitCount < 5);
        }

        /// <summary>
        /// Queues a status message for the worker. A handler already in the queue, by the queue's
        /// equality check, is not added a second time.
        /// </summary>
        void SetMessage(MessageHandler messageHandler)
        {
            if (this.messageQueue == null)
            {
                return;
            }

            if (this.messageQueue.Contains(messageHandler))
            {
                return;
            }

            lock (this.messageQueue)
            {
                this.messageQueue.Enqueue(messageHandler);
            }
        }

        #region ThreadStuffForOnlineDownload  

        public event ProgressLimitsChangedEventHandler ProgressLimitsChanged;
        public event ProgressChangedFirmwareEventHandler ProgressChanged;
        public event NewMessageEventHandler NewMsg;

        /// <summary>
        /// Setting a non-null value raises NewMsg synchronously on the setting thread. With no
        /// subscriber the event is null, and the resulting NullReferenceException is swallowed.
        /// Setting null only clears the stored value.
        /// </summary>
        public IMessageHandler Message
        {
            get => this.message;
            set
            {
                this.message = value;
                if (this.message == null)
                {
                    return;
                }

                try
                {
                    this.NewMsg.Invoke(this.message);
                }
                catch (NullReferenceException)
                {
                }
            }
        }

        /// <summary>
        /// Stores the value and raises ProgressChanged, passing the new value as both arguments.
        /// </summary>
        public uint DownloadProgress
        {
            get => this.downloadProgress;
            set
            {
                this.downloadProgress = value;
                this.ProgressChanged?.Invoke(this.downloadProgress, value);
            }
        }
        #endregion

        /// <summary>
        /// Set by Connect. AddressObject holds the controller address string and IpcPath holds the
        /// target folder. The transfer methods join IpcPath to file names either with Path.Combine
        /// or by plain concatenation, so it is expected to end with a separator.
        /// </summary>
        object AddressObject { get; set; }
        string IpcPath { get; set; }
        string User { get; set; }
        string Password { get; set; }

        /// <summary>
        /// Config bytes taken from Connect's additionalData; Download writes them to the controller
        /// and Dispose releases them.
        /// </summary>
        System.IO.MemoryStream ConfigData { get; set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the config stream and aborts the worker if it is still alive; call Disconnect
        /// first to let queued messages be raised.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.ConfigData != null)
                {
                    this.ConfigData.Dispose();
                }

                if (this.messageThread != null && this.messageThread.IsAlive)
                {
                    this.messageThread.Abort();
                }
            }
        }

        public bool UsesBootLoaderCommunication
        {
            get { return false; }
        }

        /// <summary>
        /// Returns false without transferring anything when the firmware is not an
        /// IDownloadToController or reports download as unsupported. The result is that of the last
        /// transfer attempted, and the config file is written only when that result is true.
        /// Progress limits are set to 0..100; progress is set to 50 after a single-file transfer
        /// and to 100 at the end, whether or not the transfers succeeded.
        /// </summary>
        public bool Download(Engineering.Firmware.Contracts.Model.IFirmware firmware, Dictionary<string, int> timeouts, Engineering.Communication.Contracts.Model.Credentials credentials = null)
        {
            bool accessResult = false;
            bool useFirmwareFile = true;
            IDownloadToController dc = firmware as IDownloadToController;

            if (dc == null || !dc.DownloadToControllerSupported)
            {
                return false;
            }

            string fileName = firmware.FileName;
            string fileNamePath = firmware.FullFileName;

            // For firmware with external binaries the first usable source is taken: the raw file,
            // then the archive, then the external file list. If RawFirmwareArchive is null, the
            // default file names are kept. If no source is usable, the download is refused.
            IExternalBin externalBin = firmware as IExternalBin;
            if (externalBin != null)
            {
                if (externalBin.ExternalBinUsable)
                {
                    fileName = externalBin.RawFirmwareFile.Name;
                    fileNamePath = externalBin.RawFirmwareFile.FullName;
                }
                else if (externalBin.ExternalArchiveUsable)
                {
                    if (externalBin.RawFirmwareArchive != null)
                    {
                        fileName = externalBin.RawFirmwareArchive.Name;
                        fileNamePath = externalBin.RawFirmwareArchive.FullName;
                    }
                }
                else if (externalBin.ExternalFilesUsable)
                {
                    useFirmwareFile = false;
                }
                else
                {
                    return false;
                }
            }

            // Only FTP and OPC UA get the address. For SFTP or Invalid the path stays empty, and
            // the transfer methods, which have no branch for those types, return false.
            string targetPath = string.Empty;
            switch (TransferType)
            {
                case DataTransferType.ByNetFtp:
                    targetPath = Convert.ToString(this.AddressObject);
                    break;
                case DataTransferType.OpcUa:
                    targetPath = Convert.ToString(this.AddressObject);
                    break;
                default:
                    break;
            }
            this.ProgressLimitsChanged?.Invoke(0, 100, string.Empty);

            if (useFirmwareFile)
            {
                // targetPath, which holds the address string, is passed as TransferFile's address
                // argument.
                accessResult = TransferFile(TransferType, targetPath, fileName, fileNamePath, credentials);
                DownloadProgress = 50;
            }
            else
            {
                // Each external file is either an archive with entries, sent entry by entry from
                // memory, or a plain file written directly by FTP whatever TransferType is.
                IEnumerable<IExternalFile> files = externalBin.ListOfExternalFiles;
                foreach (IExternalFile file in files)
                {
                    string remotePath;
                    string usedName;

                    // A file flagged IsArchive but with no entries falls through to the plain FTP
                    // write below.
                    if (file.IsArchive && file.ArchiveFiles.Any())
                    {
                        foreach (ExternalArchiveFile archiveFile in file.ArchiveFiles)
                        {
                            if (!string.IsNullOrEmpty(archiveFile.ArchiveFilePath))
                            {
                                string[] elements = archiveFile.ArchiveFilePath.Split('/', '\\');
                                remotePath = string.Empty;
                                foreach (string element in elements)
                                {
                                    remotePath = Path.Combine(remotePath, element);
                                }
                            }
                        }

                        // Only entries with a non-empty ArchiveFilePath and IsFirmwareFile set are
                        // sent. The content entry is stored on the controller under
                        // externalBin.ContentFile instead of its own name.
                        foreach (ExternalArchiveFile archiveFile in file.ArchiveFiles)
                        {
                            usedName = archiveFile.ArchiveFileName;
                            if (!string.IsNullOrEmpty(archiveFile.ArchiveFilePath) && archiveFile.IsFirmwareFile)
                            {
                                if (archiveFile.IsContentFile)
                                {
                                    usedName = externalBin.ContentFile;
                                }

                                this.SetMessage(new MessageHandler(50, MessageQualityTypes.Information, string.Format(CultureInfo.InvariantCulture, "Write file: {0}", usedName), 99, usedName));

                                // An empty remote path is passed, so every entry lands directly in
                                // IpcPath.
                                accessResult = TransferData(TransferType, this.AddressObject, archiveFile.MemoryDataStream, string.Empty, usedName, credentials);
                                // A failed entry stops only this archive. The continue below moves
                                // on to the next external file, and a later transfer there
                                // overwrites accessResult.
                                if (!accessResult)
                                {
                                    break;
                                }
                            }
                        }
                        continue;
                    }

                    // Each file name is appended to the base folder held in IpcPath.
                    string filePath = Path.Combine(IpcPath, file.File.Name);
                    string targetFile = string.Format(CultureInfo.InvariantCulture, "ftp://{0}{1}", targetPath, filePath);
                    // Passes 5000 as the timeout argument and logs to the environment log file;
                    // the status message is queued after the write, whatever its result.
                    accessResult = CommunicationHelper.WriteFiletoFtpServer(new Uri(targetFile), file.File.FullName, User, Password, 5000, EnvironmentInitialisation.LogFile);
                    this.SetMessage(new MessageHandler(50, MessageQualityTypes.Information, string.Format(CultureInfo.InvariantCulture, "Write file: {0}", targetFile), 99, targetFile));
                    if (!accessResult)
                    {
                        break;
                    }
                }
            }

            // The config data is written as FwDlConfig_new.cfrm through TransferData, which
            // returns false if Connect stored no config stream.
            if (accessResult)
            {
                accessResult = TransferData(TransferType, this.AddressObject, this.ConfigData, string.Empty, "FwDlConfig_new.cfrm", credentials);
                this.SetMessage(new MessageHandler(51, MessageQualityTypes.Information, string.Format(CultureInfo.InvariantCulture, "Write file: {0}", "FwDlConfig_new.cfrm"), 99, "FwDlConfig_new.cfrm"));
                // Pauses 100 ms after queuing; the worker polls every 10 ms, so the message is
                // normally raised before Download returns.
                Thread.Sleep(100);
            }

            DownloadProgress = 100;

            return accessResult;
        }

        public int LastError { get; private set; }

        /// <summary>
        /// Signals the worker to stop and waits at most one second for it. Returns true even if the
        /// thread is still running.
        /// </summary>
        public bool Disconnect()
        {
            if (this.messageThread != null && this.messageThread.IsAlive)
            {
                this.stopWorker = true;
                this.messageThread.Join(1000);
            }

            return true; 
        }

        /// <summary>
        /// Connect sets this to Invalid first and replaces it only for a known communication type;
        /// while it is Invalid, both transfer methods return false.
        /// </summary>
        private DataTransferType TransferType { get; set; }

        /// <summary>
        /// Writes a stream to the controller under fileName. Returns false for a null stream or for
        /// a transport other than FTP or OPC UA.
        /// </summary>
        bool TransferData(DataTransferType transferType, object address, System.IO.Stream data, string remotePath, string fileName, Credentials credentials)
        {
            bool success = false;
            if (data == null)
            {
                return false;
            }

            switch (transferType)
            {
                case DataTransferType.ByNetFtp:
                    string ip = Convert.ToString(address);
                    string targetAddress = "ftp://" + ip + "/" + IpcPath;
                    string localPath = IpcPath;

                    if (!string.IsNullOrEmpty(remotePath))
                    {
                        localPath = Path.Combine(localPath, remotePath);
                    }

                    localPath = Path.Combine(localPath, fileName);

                    Uri targetFullAddress;
                    if (Uri.TryCreate(new Uri(targetAddress), localPath, out targetFullAddress))
                    {

                        // Reads data.Length bytes starting at the stream's current position;
                        // Connect creates ConfigData at position 0.
                        byte[] byteData = new byte[data.Length];
                        data.Read(byteData, 0, (int)data.Length);

                        success = CommunicationHelper.WriteDatatoFtpServer(targetFullAddress, byteData, User, Password, 5000, EnvironmentInitialisation.LogFile);
                    }
                    break;

                case DataTransferType.OpcUa:
                    {
                        IDeviceFileServicesAdapter fileAdapter;
                        IConnection connection;
                        OpcUaError error;
                        // success starts true, but every branch below reassigns it.
                        success = true;
                        string targetAddress1 = Convert.ToString(address);
                        // IpcPath and fileName are joined by plain concatenation, e.g.
                        // "/tmp/PlcBootProject/Firmware/" + "a.bin".
                        string localPath1 = string.Format(CultureInfo.InvariantCulture, "{0}{1}", this.IpcPath, fileName);

                        // Reuses an active connection on the "EASY OPC UA" channel for this
                        // address, and opens one with the given credentials only when none exists.
                        // An open error is not reported.
                        connection = CommunicationHelper.GetActiveConnection("EASY OPC UA", targetAddress1);
                        if (connection == null)
                        {
                            if (CommunicationHelper.OpenConnection("EASY OPC UA", targetAddress1, out error, credentials))
                            {
                                connection = CommunicationHelper.GetActiveConnection("EASY OPC UA", targetAddress1);
                            }
                        }

                        // A null connection, channel, adapter or file adapter yields null here,
                        // which fails the transfer.
                        fileAdapter = connection?.Channel?.CommunicationAdapter?.GetDeviceFileServicesAdapter(connection);
                        if (fileAdapter == null)
                        {
                            success = false;
                        }
                        else
                        {
                            bool isOpen = connection.IsOpen;
                            if (!isOpen)
                            {
                                success = false;
                            }
                            else
                            {
                                byte[] byteData = new byte[data.Length];
                                // The MemoryStream wraps a fixed buffer of data.Length bytes.
                                // CopyTo fills it from the source's current position, and ToArray
                                // returns data.Length bytes.
                                using (System.IO.MemoryStream tgtStream = new System.IO.MemoryStream(byteData))
                                {
                                    data.CopyTo(tgtStream);
                                    byteData = tgtStream.ToArray();
                                }

                                success = !fileAdapter.WriteFile(connection, localPath1, byteData, null).HasError;
                            }
                        }

                        // The connection is closed after each transfer, including one that was
                        // already open before this call.
                        CommunicationHelper.CloseConnection("EASY OPC UA", targetAddress1, true);
                    }
                    break;
                default:
                    break;
            }
            
            return success;
        }

        /// <summary>
        /// Sends a file from disk. Returns false for an empty source path or for a transport other
        /// than FTP or OPC UA. Only the FTP branch queues a status message.
        /// </summary>
        bool TransferFile(DataTransferType transferType, object address, string targetFileName, string sourceFilePath, Credentials credentials)
        {
            bool success = false;
            if (string.IsNullOrEmpty(sourceFilePath))
            {
                return false;
            }

            switch (transferType)
            {
                case DataTransferType.ByNetFtp:
                    string ip = Convert.ToString(address);
                    string targetFullPath = string.Format(CultureInfo.InvariantCulture, "ftp://{0}{1}{2}", ip, IpcPath, targetFileName);

                    success = CommunicationHelper.WriteFiletoFtpServer(new Uri(targetFullPath), sourceFilePath, User, Password, 5000, EnvironmentInitialisation.LogFile);
                    this.SetMessage(new MessageHandler(50, MessageQualityTypes.Information, string.Format(CultureInfo.InvariantCulture, "Write file: {0}", targetFullPath), 99, targetFullPath));
                    
                    break;

                case DataTransferType.OpcUa:
                    IDeviceFileServicesAdapter fileAdapter;
                    IConnection connection;
                    OpcUaError error;
                    // The OPC UA branch reads the file locally, so a missing file fails the
                    // transfer without opening a connection.
                    FileInfo fileInfo = new FileInfo(sourceFilePath);
                    if (!fileInfo.Exists)
                    {
                        success = false;
                    }
                    else
                    {
                        success = true;
                        string targetServer1 = Convert.ToString(address);
                        string localPath1 = string.Format(CultureInfo.InvariantCulture, "{0}{1}", this.IpcPath, targetFileName);

                        connection = CommunicationHelper.GetActiveConnection("EASY OPC UA", targetServer1);
                        if (connection == null)
                        {
                            if (CommunicationHelper.OpenConnection("EASY OPC UA", targetServer1, out error, credentials))
                            {
                                connection = CommunicationHelper.GetActiveConnection("EASY OPC UA", targetServer1);
                            }
                        }

                        fileAdapter = connection?.Channel?.CommunicationAdapter?.GetDeviceFileServicesAdapter(connection);
                        if (fileAdapter == null)
                        {
                            success = false;
                        }
                        else
                        {
                            bool isOpen = connection.IsOpen;
                            if (!isOpen)
                            {
                                success = false;
                            }
                            else
                            {
                                // Reads the whole file into memory in one call; disposing the
                                // reader closes the file.
                                byte[] byteData = new byte[fileInfo.Length];
                                using (BinaryReader input = new BinaryReader(fileInfo.OpenRead()))
                                {
                                    input.BaseStream.Position = 0;
                                    byteData = input.ReadBytes((int)fileInfo.Length);
                                }

                                success = !fileAdapter.WriteFile(connection, localPath1, byteData, null).HasError;
                            }
                        }

                        CommunicationHelper.CloseConnection("EASY OPC UA", targetServer1, true);
                    }
                    break;
                default:
                    break;
            }

            return success;
        }

        #region Connect

        /// <summary>
        /// Stores everything Download needs and returns it in a dictionary. TransferType is reset
        /// to Invalid first, so a failed call leaves no usable transport. additionalData must be
        /// non-empty; it becomes ConfigData and is returned under ConfigurationData. The password
        /// is taken from the authentication object only when that object is of the type matching
        /// the transport; otherwise it is empty.
        /// </summary>
        public IResult<IDictionary<ConnectionResultType, object>> Connect(string communicationType, string ipAddress, string path, string user, IAuthenticationObject authenticationObject, ReadOnlyCollection<byte> additionalData)
        {
            TransferType = DataTransferType.Invalid;
            Dictionary<ConnectionResultType, object> output = new Dictionary<ConnectionResultType, object>() {
                { ConnectionResultType.Server, ipAddress},
            };
            if (additionalData == null || !additionalData.Any())
            {
                return new Result<IDictionary<ConnectionResultType, object>>(null, "Config data missing");
            }
            try
            {
                ConfigData = new MemoryStream(additionalData.ToArray());
            }
            catch (ArgumentNullException)
            {
                return new Result<IDictionary<ConnectionResultType, object>>(null, "Config data exception");
            }
            output.Add(ConnectionResultType.ConfigurationData, ConfigData);
            switch (communicationType)
            {
                case "Controller_FTP":
                    TransferType = DataTransferType.ByNetFtp;
                    AddressObject = ipAddress;
                    if (string.IsNullOrEmpty(path))
                    {
                        // Default FTP target folder when none is given. It ends with '/' because
                        // file names are appended to it directly.
                        path = "/USBStorage/IPC/PLC/Firmware/";
                    }
                    IpcPath = path;
                    User = user;
                    Password = string.Empty;
                    if (authenticationObject != null)
                    {
                        SFftpAuthentication fa = authenticationObject as SFftpAuthentication;
                        if (fa != null)
                        {
                            Password = fa.AuthenticationPassword;
                        }
                    }
                    output.Add(ConnectionResultType.User, user);
                    output.Add(ConnectionResultType.Password, Password);
                    return new Result<IDictionary<ConnectionResultType, object>>(output, null);
                // SFTP only records the transfer type and returns success. Address, path and
                // credentials stay unset, and the transfer methods have no SFTP branch.
                case "Controller_SFTP":
                    TransferType = DataTransferType.BySshFtp;
                    return new Result<IDictionary<ConnectionResultType, object>>(output, null);
                case "Controller_OPCUA":
                    TransferType = DataTransferType.OpcUa;
                    AddressObject = ipAddress;
                    if (string.IsNullOrEmpty(path))
                    {
                        path = "/tmp/PlcBootProject/Firmware/";
                    }
                    IpcPath = path;
                    User = user;
                    Password = string.Empty;
                    if (authenticationObject != null)
                    {
                        OpcUaAuthentication ofa = authenticationObject as OpcUaAuthentication;
                        if (ofa != null)
                        {
                            Password = ofa.Password;
                        }
                    }
                    output.Add(ConnectionResultType.User, user);
                    output.Add(ConnectionResultType.Password, Password);
                    return new Result<IDictionary<ConnectionResultType, object>>(output, null);
                // Unknown types fail, but ConfigData has already been replaced by this call.
                default:
                    return new Result<IDictionary<ConnectionResultType, object>>(null, "Wrong communication type");
            }
        }
        #endregion Connect
    }
}
