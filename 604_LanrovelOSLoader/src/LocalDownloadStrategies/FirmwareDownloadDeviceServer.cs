/*
 * Uploads firmware files to a device's file server over OPC UA or SFTP, then starts and supervises
 * the device's internal programming over a separate parameter connection until the device restarts
 * and reconnects. The constructor picks the transfer object and wires its progress event, and
 * Connect must run before Download because it sets Ip and opens the server session. Download
 * writes every external file, disconnects the file server, and then loops reading a status
 * parameter, moving between status polling and waiting for the device after a reset. User messages
 * are queued by SetMessage and raised as NewMsg by a worker thread running MessageHandling, which
 * Download starts and stops. LastError holds the reason whenever Download or Connect report
 * failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Services;
using Lanrovel.Engineering.Firmware.Contracts.Strategies;
using Lanrovel.OSLoader.Properties;
using Microsoft.Practices.Unity;

namespace Lanrovel.OSLoader.LocalDownloadStrategies
{
    /// <summary>
    /// Implements the firmware by server based download.
    /// Used DLLs
    /// - EASY Server Download Libraries
    /// - Xceed Zip Contking SSH
    /// </summary>
    public partial class FirmwareDownloadDeviceServer : IFirmwareDownload, IDisposable, IFirmwareDownloadTransferConnect
    {
        #region FirmwareProvider

        /// <summary>
        /// Backing field for FirmwareProvider; it can be filled by the setter or by the injection
        /// that the getter asks for.
        /// </summary>
        private IFirmwareProvider firmwareProvider;

        /// <summary>
        /// Resolved lazily, so the provider can be injected after construction or on first use.
        /// </summary>
        [Dependency]
        public IFirmwareProvider FirmwareProvider
        {
            get
            {
                // A provider is looked up only while the field is still null, so after a
                // successful injection the getter no longer calls into SystemManager.
                if (firmwareProvider == null)
                {
                    try
                    {
                        // Asks SystemManager.InjectServices to fill this instance's dependencies,
                        // which reaches the field through the setter below.
                        SystemManager.InjectServices(this);
                    }
                    catch (ResolutionFailedException)
                    {
                        // When resolution fails the getter returns null instead of throwing, and
                        // the next read tries again because the field is still null.
                        return null;
                    }
                }
                return firmwareProvider;
            }
            set => firmwareProvider = value;
        }
        #endregion

        /// <summary>
        /// Backing value for DownloadProgress, which is used only in the activation phase and holds
        /// a percentage from 0 to 100.
        /// </summary>
        private uint downloadProgress;

        /// <summary>
        /// Last message taken from the queue by the worker thread; the Message setter raises NewMsg
        /// on that thread.
        /// </summary>
        private IMessageHandler message;

        /// <summary>
        /// Worker that runs MessageHandling; a new one is created at the start of each Download
        /// call.
        /// </summary>
        private Thread messageThread;

        /// <summary>
        /// Set at the end of Download to tell MessageHandling to stop once the queue is empty, or
        /// after at most five more messages.
        /// </summary>
        private bool stopWorker;

        /// <summary>
        /// Transfer engine chosen in the constructor; it stays null when the download communication
        /// is neither "OPCUA" nor "SFTP".
        /// </summary>
        private IServerDownload ServerDownload { get; }

        /// <summary>
        /// Holds "EASY OPC UA" or "Ethernet NRT" and stays null for any other value; it selects the
        /// connection used for status reads, start writes and resets.
        /// </summary>
        private string ParameterCommunication { get; }

        /// <summary>
        /// Shared by SetMessage on the download thread and MessageHandling on the worker; both take
        /// a lock on it to enqueue and dequeue.
        /// </summary>
        private readonly Queue<IMessageHandler> messageQueue = new Queue<IMessageHandler>();

        /// <summary>
        /// Remember the progress across transfers to report the actual progress and not itemized.
        /// </summary>
        private uint CurrentProgress { get; set; }

        /// <summary>
        /// Parameterize the server based download.
        /// </summary>
        /// <param name="parameterCommunication">Used online communicatiom for reset and status reading, supported OPC UA</param>
        /// <param name="downloadCommunication">Used kind of file transfer, supported OPC UA or SFTP</param>
        public FirmwareDownloadDeviceServer(string parameterCommunication, string downloadCommunication)
        {
            //Parameter communication
            switch (parameterCommunication)
            {
                // Only these two parameter communication names are accepted, and each is stored
                // exactly as given.
                case "EASY OPC UA":
                    ParameterCommunication = parameterCommunication;
                    break;
                case "Ethernet NRT":
                    ParameterCommunication = parameterCommunication;
                    break;
            }

            //Downloadcommunication
            switch (downloadCommunication)
            {
                case "OPCUA":
                    // The OPC UA transfer is handed the parameter communication name, which is
                    // null when that name was not recognised.
                    ServerDownload = new ServerDownloadOpcUa(ParameterCommunication);
                    break;
                case "SFTP":
                    ServerDownload = new ServerDownloadSftp();
                    break;
            }

            //Handling of download progress
            if (ServerDownload != null)
            {
                // Exactly one progress handler is subscribed, and its unit (percent or bytes) must
                // match the limits Download later sends through ProgressLimitsChanged.
                if (ServerDownload.UsePercentageProgress)
                {
                    ServerDownload.PercentageProgress += PercentageProgress;
                }
                else
                {
                    ServerDownload.IncrementProgress += IncrementProgress;
                }
            }
        }

        /// <summary>
        /// Adds each reported portion to the running byte total; for example, portions of 4096 and
        /// 2048 bytes leave CurrentProgress at 6144.
        /// </summary>
        private void IncrementProgress(object sender, long e)
        {
            //OPC UA transfer: sum the ammount of bytes per portion
            CurrentProgress += (uint)e;
            // The same running total is passed as both arguments to ProgressChanged.
            ProgressChanged?.Invoke(CurrentProgress, CurrentProgress);
        }

        /// <summary>
        /// Replaces the running value instead of adding to it, because the transfer reports an
        /// absolute percentage such as 75.
        /// </summary>
        private void PercentageProgress(object sender, int e)
        {
            // EASY or SFTP transfer: represent the progress in percent
            CurrentProgress = (uint)e;
            ProgressChanged?.Invoke(CurrentProgress, CurrentProgress);
        }

        /// <summary>
        /// Dispose the server download.
        /// </summary>
        public void Dispose()
        {
            // Releases resources in this order: the file server session, then the parameter
            // connection for Ip, then the message worker if it is still running.
            ServerDownload?.DisconnectServer();

            // The trailing true requests a full close, the same flag ResetConnection passes for
            // parameter communications other than "EASY OPC UA".
            CommunicationHelper.CloseConnection(ParameterCommunication, Ip, true);

            if (messageThread != null && messageThread.IsAlive)
            {
                messageThread.Abort();
            }
        }

        /// <summary>
        /// Indicates if the firmware uses boot loader communication.
        /// </summary>
        public bool UsesBootLoaderCommunication { get; private set; }

        #region DLL FIRMWARE CONTRACT MEMBER

        /// <summary>
        /// Changing the progress object
        /// </summary>
        public event ProgressLimitsChangedEventHandler ProgressLimitsChanged;

        /// <summary>
        ///  Notification if the status of the progress was changed.
        /// </summary>
        public event ProgressChangedFirmwareEventHandler ProgressChanged;

        /// <summary>
        /// 	Inform about new Message
        /// </summary>
        public event NewMessageEventHandler NewMsg;

        /// <summary>
        /// Represents the Downloadprogress.
        /// </summary>
        public uint DownloadProgress
        {
            get => downloadProgress;
            set
            {
                downloadProgress = value;
                // The field is assigned first, so both event arguments carry the new value.
                ProgressChanged?.Invoke(downloadProgress, value);
            }
        }

        /// <summary>
        /// 	Represents the last Message from DLL
        /// </summary>
        public IMessageHandler Message
        {
            get => message;
            set
            {
                // The value is stored even when it is null, but only a non-null message raises
                // NewMsg.
                message = value;

                if (message == null)
                {
                    return;
                }

                try
                {
                    // Runs on whichever thread assigns Message, which is normally the message
                    // worker, so subscribers must tolerate being called off the download thread.
                    NewMsg?.Invoke(message);
                }
                catch (NullReferenceException)
                {
                    //not necessary exception handling
                }
            }
        }

        /// <summary>
        /// Strategy for transmission on the server.
        /// - Connect to the server.
        /// - Use server related API calls to transmit test.
        /// - After the transmission and disconnection from the server, start the internal device programming.
        /// - Read the error status as long as the internal device programming is running.
        /// - At successful completion disconnect and restart the device.
        /// </summary>
        /// <param name="firmware">Reference to the firmware.</param>
        /// <param name="timeouts">Container to transport the dedicated timeout values.</param>
        /// <param name="credentials">Transfer of credention from not yet only to ethernet extended connection a feature of ethernet network devices.</param>
        /// <returns>Indicates if everything worked under the abstraction of witch kind of download path and kind of strategy.</returns>
        public bool Download(IFirmware firmware, Dictionary<string, int> timeouts, Credentials credentials = null)
        {
            //interval starting for message handling
            messageThread = new Thread(MessageHandling)
            {
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };
            // The worker starts before any input is checked, so messages queued later in this
            // method are delivered while the download is still running.
            messageThread.Start();

            //Supported  is the External Raw File Interface presented to OsLoader directly from the firmware model without intermediate converting.
            if (!(firmware is IExternalBin externalBin))
            {
                // Only firmware that exposes IExternalBin is supported; in this case the method
                // returns false without setting LastError.
                return false;
            }

            #region Timeouts

            //Shortcuts for timeout values
            var serverWriteTimeout = ServerDownload.WriteTimeout;
            // Each timeout falls back to the transfer engine's default unless the dictionary
            // contains the matching key; a null dictionary keeps every default.
            if (timeouts != null && timeouts.ContainsKey("ServerWriteTimeout"))
            {
                serverWriteTimeout = timeouts["ServerWriteTimeout"];
            }

            var serverReadTimeout = ServerDownload.ReadTimeout;
            if (timeouts != null && timeouts.ContainsKey("ServerReadTimeout"))
            {
                serverReadTimeout = timeouts["ServerReadTimeout"];
            }

            // A value of -1 or any value up to 0 disables the limit on waiting for reconnection
            // after a reset, because that limit is checked only when the value is above 0.
            var resetConnectionTimeout = -1;
            if (timeouts != null && timeouts.ContainsKey("ResetConnectionTimeout"))
            {
                resetConnectionTimeout = timeouts["ResetConnectionTimeout"];
            }

            #endregion

            //Firmware is loaded by a file of a serial internal flash memory
            if (externalBin.RawFirmwareFile != null)
            {
                // Firmware given as a single raw file is rejected; only the list of external files
                // is transferred by this strategy.
                return false;
            }

            //Provide the raw content of the parameter description
            //use the first parameter set from the first device in the device list
            #region File transfer

            //Content of the external files
            string parameterSet;
            // These activation-phase locals are assigned only after the transfer succeeds, just
            // before the status loop begins.
            IDictionary<string, IRawCodeDescription> setOfControlCodes;

            bool result;

            bool start;

            bool isCommunicationLost;
            bool isProgrammingRunning;
            bool isReset;

            byte statusProgramming;

            DateTime startTime;

            //Transmit the files
            if (externalBin.ListOfExternalFiles != null && externalBin.ListOfExternalFiles.Any())
            {
                // The progress range is 0 to 100 for percentage reporting, or 0 to the total byte
                // size for incremental reporting, matching the handler wired in the constructor.
                if (ProgressLimitsChanged != null)
                {
                    if (ServerDownload.UsePercentageProgress)
                    {
                        ProgressLimitsChanged(0, 100, string.Empty);
                    }
                    else
                    {
                        ProgressLimitsChanged(0, (uint)externalBin.TotalDataSize, string.Empty);
                        EnvironmentInitialisation.LogFile.WriteLogLine(
                            99,
                            (byte)CommunicationTrace.Action,
                            DateTime.Now,
                            string.Format("Complete data size: {0} byte", externalBin.TotalDataSize));
                    }
                }

                // Resets both the listener and the running counter, so a second Download call does
                // not continue from the previous total.
                ProgressChanged?.Invoke(0, 0);
                CurrentProgress = 0;

                EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(0, string.Format("Start transfer: {0}", DateTime.Now), 0, string.Empty);

                //Try to transmit the external files as given
                foreach (var externalFile in externalBin.ListOfExternalFiles)
                {
                    // One external file with a failed checksum stops the whole download before
                    // anything else from that file is written.
                    if (externalFile.ChecksumCheck == false)
                    {
                        LastError = (int)FirmwareDownloadError.InvalidChecksum;
                        EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", LastError), LastError);
                        return false;
                    }

                    // Tracks the folders already erased for the current external file, so each
                    // target folder is emptied at most once per archive.
                    var emptyFolders = new List<string>();

                    //For TwinCAT bins, check if an archive dearchives to a single file. Then copy the file. If more then one have to deas with all following files.
                    if (externalFile.IsArchive && externalFile.ArchiveFiles.Any())
                    {
                        foreach (var archiveFile in externalFile.ArchiveFiles)
                        {
                            // Only entries with a path that are not the firmware root have their
                            // folder erased under "/tmp/tmp.firmware", and a folder is recorded
                            // only when EraseFolder returns true, so a failed erase is attempted
                            // again for the next entry with the same path.
                            if (string.IsNullOrEmpty(archiveFile.ArchiveFilePath) == false && archiveFile.IsFirmwareRoot == false
                                && emptyFolders.Contains(archiveFile.ArchiveFilePath) == false
                                && ServerDownload.EraseFolder("/tmp/tmp.firmware", archiveFile.ArchiveFilePath, serverWriteTimeout, true))
                            {
                                emptyFolders.Add(archiveFile.ArchiveFilePath);

                                EnvironmentInitialisation.LogFile.WriteLogLine(
                                    99,
                                    (byte)CommunicationTrace.Action,
                                    DateTime.Now,
                                    "Empty folder: " + archiveFile.ArchiveFilePath,
                                    0,
                                    string.Empty);
                            }

                            // Every archive entry needs its data already in memory; a missing
                            // stream ends the download with ParameterSetMissing.
                            var ms = archiveFile.MemoryDataStream;

                            if (ms == null)
                            {
                                LastError = (int)FirmwareDownloadError.ParameterSetMissing;
                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "No data for file: {0}", archiveFile.ArchiveFileName), LastError);
                                return false;
                            }

                            EnvironmentInitialisation.LogFile.WriteLogLine(
                                99,
                                (byte)CommunicationTrace.Action,
                                DateTime.Now,
                                string.Format("{0}: {1} byte", archiveFile.ArchiveFileName, ms.Length),
                                0,
                                string.Empty);

                            // Writes the entry to "/tmp/tmp.firmware" plus its own relative path
                            // and file name, using the write timeout that may have come from the
                            // dictionary.
                            if (ServerDownload.WriteMemoryDataToServer(ms, "/tmp/tmp.firmware", archiveFile.ArchiveFilePath, archiveFile.ArchiveFileName, serverWriteTimeout,
                                    EnvironmentInitialisation.LogFile) == false)
                            {
                                // The error code records which transfer kind failed, based on the
                                // engine's DownloadCommunication rather than on the name given to
                                // the constructor.
                                LastError = ServerDownload.DownloadCommunication == "OPCUA"
                                    ? (int)FirmwareDownloadError.OpcUaParameterDownloadFailed
                                    : (int)FirmwareDownloadError.SftpParameterDownloadFailed;

                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12,
                                    string.Format(CultureInfo.InvariantCulture, "Error during file transfer: {0}", archiveFile.ArchiveFileName), LastError);
                                //Do not show as error message but only internally
                                Main.DownloadWarning = false;
                                // The stream is closed on both the failure path and the success
                                // path below.
                                ms.Close();
                                return false;
                            }

                            ms.Close();
                        }

                        // Archive files are fully handled through their entries, so the plain file
                        // write is skipped; an archive with no entries falls through to the plain
                        // file write instead.
                        continue;
                    }

                    // Non-archive files are sent whole from disk into "/tmp/tmp.firmware".
                    ServerDownload.WriteFileToServer("/tmp/tmp.firmware", externalFile.File.FullName, serverWriteTimeout, EnvironmentInitialisation.LogFile);
                    // Adds the file's size in bytes; for example, two plain files of 1000 and 500
                    // bytes take CurrentProgress from 0 to 1500.
                    CurrentProgress += (uint)externalFile.File.Length;
                    ProgressChanged?.Invoke(CurrentProgress, CurrentProgress);
                }

                EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(0, string.Format("End transfer: {0}", DateTime.Now), 0, string.Empty);

                // Queued rather than raised directly, so the worker thread delivers it through
                // Message and NewMsg.
                SetMessage(new MessageHandler(35,
                    MessageQualityTypes.Success | MessageQualityTypes.Status | MessageQualityTypes.Occurred, string.Format(CultureInfo.InvariantCulture, FirmwareLoaderInfo.Info_0035), 0));
            }
            else
            {
                // An empty or missing file list fails with ParameterSetMissing before any server
                // write is attempted.
                LastError = (int)FirmwareDownloadError.ParameterSetMissing;
                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "No data to send"), LastError);
                Main.DownloadWarning = false;
                return false;
            }

            #endregion File transfer

            // The file server session is closed before activation; from here on only the parameter
            // connection is used.
            ServerDownload.DisconnectServer();
            Main.DownloadWarning = false;

            #region Activation by reset (and reconnection)

            //Activation of the firmware by restart
            ProgressLimitsChanged?.Invoke(0, 100, Resources.FirmwareDownloadDeviceServer_Download_Update_of_the_firmware_and_activation_by_automatic_restart_);
            // The activation phase reports progress through DownloadProgress as 0 to 100 after new
            // limits are sent with the restart text.
            DownloadProgress = 0;

            parameterSet = string.Empty;

            // The control codes must include "StatusProgramming" for the loop to run;
            // "StartProgramming" and "StatusProcess" are read from the same set when the matching
            // states occur.
            setOfControlCodes = FirmwareProvider.GetSetOfControlCodes(firmware, "InternalDeviceProgramming", parameterSet);

            // isProgrammingRunning becomes true when a progress state of 20 to 100 is seen, and
            // the method returns true only if it is still true when the loop ends with result set.
            isCommunicationLost = false;
            isProgrammingRunning = false;
            isReset = false;
            result = false;

            start = true;

            // Starting value for change detection, so a status log line is written only when the
            // state read differs from the previous one.
            statusProgramming = 99;

            startTime = DateTime.Now;

            // If the control codes lack the status entry or the parameter connection cannot be
            // opened, the loop is skipped and the method returns false.
            if (setOfControlCodes != null && setOfControlCodes.ContainsKey("StatusProgramming") && CommunicationHelper.OpenConnection(ParameterCommunication, Ip, out var errorObject, credentials))
            {
                //Acknowledgment flag of open connection
                var sendAcknowledge = false;

                // Each pass is in one of two modes: waiting for the device to come back after a
                // reset (isReset true) or polling the programming status every 200 ms.
                do
                {
                    // isReset is set by ResetConnection calls below and cleared once the
                    // connection is available again.
                    if (isReset)
                    {
                        //Except OPC UA use for the existence detection a legacy service
                        if (start)
                        {
                            // Only the first pass after a reset waits: ResetTimeout milliseconds
                            // if given, otherwise 1500 ms, before the first reconnection attempt.
                            var sleep = 1500;

                            if (timeouts != null && timeouts.ContainsKey("ResetTimeout"))
                            {
                                sleep = timeouts["ResetTimeout"];
                            }

                            Thread.Sleep(sleep);
                            start = false;
                        }

                        // Communications other than "EASY OPC UA" try to reopen the connection on
                        // every pass, while "EASY OPC UA" only checks whether its active
                        // connection is open and waits 1 s between checks.
                        if (ParameterCommunication != "EASY OPC UA")
                        {
                            isReset = !CommunicationHelper.OpenConnection(ParameterCommunication, Ip, out errorObject, credentials);
                        }
                        else
                        {
                            isReset = !CommunicationHelper.GetActiveConnection(ParameterCommunication, Ip).IsOpen;
                            if (isReset)
                            {
                                Thread.Sleep(1000);
                            }
                        }

                        var resetMessage = string.Format(CultureInfo.InvariantCulture, "Try open connection after reset: {0} - {1}", isReset, errorObject?.GetErrorMessage());
                        EnvironmentInitialisation.LogFile.WriteLogLine(99, (byte)CommunicationTrace.Action, DateTime.Now, resetMessage);

                        // Reconnection switches back to status polling and marks the restart as
                        // seen, which lets a later state 0 count as success.
                        if (isReset == false)
                        {
                            EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(12, "Communication restored", (int)InternalProcessTrace.CommunicationRestored, string.Empty);
                            isCommunicationLost = true;

                            ProgressLimitsChanged?.Invoke(0, 100, Resources.FirmwareDownloadDeviceServer_Download_Reconnect_device_);
                        }
                        else
                        {
                            //OPC UA: fixed timeout to wait until a pseudo reset indication (isReset false) is send
                            if (resetConnectionTimeout > 0)
                            {
                                // The limit is compared in seconds since the reset began; with a
                                // value of 120, the wait ends with ResetTimeoutPassed once more
                                // than 120 s have passed, and the method returns false.
                                if ((DateTime.Now - startTime).TotalSeconds > resetConnectionTimeout)
                                {
                                    LastError = (int)FirmwareDownloadError.ResetTimeoutPassed;
                                    isProgrammingRunning = false;
                                    result = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The delay sets the polling interval for the status parameter.
                        Thread.Sleep(200);

                        //Evaluate the status of the programming chain
                        var readStatus = CommunicationHelper.ReadSingleParameter(ParameterCommunication, Ip, setOfControlCodes["StatusProgramming"], EnvironmentInitialisation.LogFile);

                        // A failed read while programming is running is treated as the device
                        // restarting; otherwise it ends the loop with ReadStateFailed.
                        if (readStatus.HasError)
                        {
                            try
                            {
                                // Only after a progress state has been seen does a lost connection
                                // count as the expected restart rather than an error.
                                if (isProgrammingRunning && isReset == false)
                                {
                                    //Start of device reset
                                    EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(12, "Communication lost", (int)InternalProcessTrace.CommunicationLost, string.Empty);
                                    var deep = ParameterCommunication != "EASY OPC UA";
                                    ResetConnection(timeouts, deep);
                                    startTime = DateTime.Now;
                                    isReset = true;
                                    // In a do-while loop, continue goes straight to the loop
                                    // condition, which stays true because result is still false.
                                    continue;
                                }

                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12,
                                    string.Format(CultureInfo.InvariantCulture, "Internal device programming failed {0}", readStatus.ErrorObject), 0);
                                LastError = (int)FirmwareDownloadError.ReadStateFailed;
                            }
                            catch (Exception)
                            {
                                LastError = (int)FirmwareDownloadError.ReadStateFailed;
                            }

                            isProgrammingRunning = false;
                            result = true;
                        }
                        else
                        {
                            try
                            {
                                // A value that cannot be converted to a byte throws and ends up in
                                // the catch below, which records StartProgrammingFailed.
                                var state = Convert.ToByte(readStatus.ResultObject, CultureInfo.InvariantCulture);

                                if (statusProgramming != state)
                                {
                                    statusProgramming = state;
                                    var message = string.Format(CultureInfo.InvariantCulture, "Download chain result = {0}", state);
                                    EnvironmentInitialisation.LogFile.WriteLogLine(99, (byte)CommunicationTrace.Action, DateTime.Now, message);
                                }

                                // States 20, 40, 60, 80 and 100 and anything from 21 to 99 are
                                // progress values; 0, 1, 2 and 4 are handled on their own; any
                                // other value ends the loop as an error.
                                switch (state)
                                {
                                    // Before the start command has been sent, state 0 means the
                                    // device is idle and ready for StartProgramming; after it,
                                    // state 0 is expected only once the device has restarted.
                                    case 0:
                                        if (sendAcknowledge == false)
                                        {
                                            // Without a start code nothing is written and the loop
                                            // keeps polling, ending only on another state or when
                                            // the form closes.
                                            if (setOfControlCodes.ContainsKey("StartProgramming") == false)
                                            {
                                                break;
                                            }

                                            // On a successful write, messages 81 and 1000 are
                                            // queued and sendAcknowledge is set, so later progress
                                            // states are accepted.
                                            if (CommunicationHelper.WriteSingleParameter(ParameterCommunication, Ip, setOfControlCodes["StartProgramming"]))
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(12, "Start check of transmitted data",
                                                    (int)InternalProcessTrace.StartOfInternalDeviceProgramming, string.Empty);
                                                SetMessage(new MessageHandler(81,
                                                    MessageQualityTypes.Success | MessageQualityTypes.Status | MessageQualityTypes.Occurred,
                                                    string.Format(CultureInfo.InvariantCulture, FirmwareLoaderInfo.Info_0081), 0));

                                                sendAcknowledge = true;

                                                SetMessage(new MessageHandler(1000, MessageQualityTypes.None, string.Empty, 0));
                                            }
                                            else
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, "Error starting internal device programming",
                                                    (int)FirmwareDownloadError.StartProgrammingFailed);
                                                LastError = (int)FirmwareDownloadError.StartProgrammingFailed;

                                                CommunicationHelper.CloseConnection(ParameterCommunication, Ip, true);

                                                // A failed start closes the parameter connection and
                                                // returns immediately, without the worker shutdown
                                                // done at the end of the method.
                                                return false;
                                            }
                                        }
                                        else
                                        {
                                            // Success path: for example, states 20, 40, 60, 80 and
                                            // 100 lead to a reset; after reconnection a state 0
                                            // sets progress to 100 and ends the loop with both
                                            // flags true, so Download returns true.
                                            if (isCommunicationLost)
                                            {
                                                DownloadProgress = 100;
                                                //Stop
                                                result = true;
                                                continue;
                                            }

                                            // With an OPC UA transfer a state 0 during programming
                                            // is only logged and polling continues; with other
                                            // transfers it ends the loop as
                                            // Status0WhileProgramming.
                                            if (ServerDownload.DownloadCommunication == "OPCUA")
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state),
                                                    (int)InternalProcessTrace.Status0WhileProgramming,
                                                    Convert.ToString(FirmwareDownloadError.Status0WhileProgramming, CultureInfo.InvariantCulture));
                                            }
                                            else
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state),
                                                    (int)FirmwareDownloadError.Status0WhileProgramming);
                                                LastError = (int)FirmwareDownloadError.Status0WhileProgramming;

                                                //Error device does not run
                                                isProgrammingRunning = false;
                                                result = true;
                                            }
                                        }

                                        break;

                                    // State 1 is accepted only after the start command; before it,
                                    // the state is treated as an error.
                                    case 1:
                                        if (sendAcknowledge == false)
                                        {
                                            EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state),
                                                (int)FirmwareDownloadError.Status0WhileProgramming);
                                            LastError = (int)FirmwareDownloadError.Status0WhileProgramming;

                                            //Error device does not run
                                            isProgrammingRunning = false;
                                            result = true;
                                        }

                                        break;

                                    // State 2 needs no action; polling simply continues.
                                    case 2:
                                        break;

                                    // State 4 means programming failed on the device: the process
                                    // status is read to pick the error code, a device log upload
                                    // is attempted, and the loop ends with a false result.
                                    case 4:
                                        var readError = CommunicationHelper.ReadSingleParameter(ParameterCommunication, Ip, setOfControlCodes["StatusProcess"], EnvironmentInitialisation.LogFile);
                                        if (readError.HasError)
                                        {
                                            try
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12,
                                                    string.Format(CultureInfo.InvariantCulture, "Internal device programming failed {0}", readError.ErrorObject), (int)FirmwareDownloadError.ReadProcessStatusFailed);
                                                LastError =
                                                    (int)
                                                        FirmwareDownloadError.ReadProcessStatusFailed;
                                            }
                                            catch (Exception)
                                            {
                                                LastError = (int)FirmwareDownloadError.ReadProcessStatusFailed;
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(12,
                                                    string.Format(CultureInfo.InvariantCulture, "Device status of internal programming: {0}", Convert.ToString(readError.ResultObject, CultureInfo.InvariantCulture)),
                                                    (int)InternalProcessTrace.InternalProgrammingAborted, Convert.ToString(readError.ResultObject, CultureInfo.InvariantCulture));
                                                LastError = (int)FirmwareDownloadError.InternalDevProgFailed;
                                            }
                                            catch (Exception)
                                            {
                                                LastError = (int)FirmwareDownloadError.InternalDevProgFailed;
                                            }
                                        }

                                        //Upload log file from device
                                        var logFileInfo = new FileInfo(EnvironmentInitialisation.LogFile.LogFilePath);
                                        var directory = logFileInfo.Directory;

                                        var downloadLogFilePath = TryUploadOfDeviceLog(directory.FullName, Ip.Replace('.', '_'), serverReadTimeout);
                                        if (string.IsNullOrEmpty(downloadLogFilePath) == false)
                                        {
                                            try
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalInfo(12, string.Format(CultureInfo.InvariantCulture, "Upload device log file: {0}", downloadLogFilePath),
                                                    (int)InternalProcessTrace.UploadFile, downloadLogFilePath);
                                            }
                                            catch (Exception)
                                            {
                                                //Do nothing
                                            }
                                        }

                                        //error device does not run
                                        isProgrammingRunning = false;
                                        result = true;
                                        break;

                                    // Each step sets DownloadProgress to the state value and marks
                                    // programming as running, but only after the start command has
                                    // been acknowledged.
                                    case 20:
                                    case 40:
                                    case 60:
                                    case 80:
                                    case 100:
                                        DownloadProgress = state;
                                        isProgrammingRunning = true;

                                        // Progress reported before the start command was sent is
                                        // an error, and the running flag set just above is cleared
                                        // again.
                                        if (sendAcknowledge == false)
                                        {
                                            EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state),
                                                (int)FirmwareDownloadError.Status0WhileProgramming);
                                            LastError = (int)FirmwareDownloadError.Status0WhileProgramming;

                                            //Error device does not run
                                            isProgrammingRunning = false;
                                            result = true;
                                            break;
                                        }

                                        // At 100 the device is expected to restart, so the
                                        // connection is closed and the loop switches to
                                        // reconnection mode with a fresh start time.
                                        if (state == 100)
                                        {
                                            //Start of device reset
                                            var deep = ParameterCommunication != "EASY OPC UA";
                                            ResetConnection(timeouts, deep);
                                            startTime = DateTime.Now;
                                            isReset = true;
                                        }

                                        break;

                                    default:

                                        // Values between 21 and 99 are treated as progress, for
                                        // example 55 sets DownloadProgress to 55; values of 3, 5
                                        // to 19 and above 100 fall through and end the loop.
                                        if (state > 20 && state < 100)
                                        {
                                            DownloadProgress = state;

                                            if (sendAcknowledge == false)
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state),
                                                    (int)FirmwareDownloadError.Status0WhileProgramming);
                                                LastError = (int)FirmwareDownloadError.Status0WhileProgramming;

                                                //Error device does not run
                                                isProgrammingRunning = false;
                                                result = true;
                                            }

                                            break;
                                        }

                                        //Error device does not run
                                        isProgrammingRunning = false;
                                        result = true;

                                        // States above 100 are looked up as a device error for the
                                        // status parameter's code and subcode; only a known error
                                        // replaces the generic Status0WhileProgramming.
                                        if (state > 100)
                                        {
                                            var lookUp = new DeviceParameterErrorLookUp();
                                            var errorState = lookUp.GetErrorForParameterSelectListValue(setOfControlCodes["StatusProgramming"].Code,
                                                setOfControlCodes["StatusProgramming"].SubCode, state);
                                            if (errorState != FirmwareDownloadError.DefaultValue)
                                            {
                                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state), (int)errorState);
                                                LastError = (int)errorState;
                                                break;
                                            }
                                        }

                                        EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, string.Format(CultureInfo.InvariantCulture, "Unexpected value: {0}", state),
                                            (int)FirmwareDownloadError.Status0WhileProgramming);
                                        LastError = (int)FirmwareDownloadError.Status0WhileProgramming;

                                        break;
                                }
                            }
                            catch (Exception)
                            {
                                // Any exception while handling a state, including a failed byte
                                // conversion, ends the loop with StartProgrammingFailed.
                                EnvironmentInitialisation.LogFile.WriteLogLineInternalError(12, "Error starting internal device programming",
                                    (int)FirmwareDownloadError.StartProgrammingFailed);
                                LastError = (int)FirmwareDownloadError.StartProgrammingFailed;

                                isProgrammingRunning = false;
                                result = true;
                            }
                        }
                    }
                } while (result == false && Main.SignalFormClosed == false);

                // Reached after the loop ends either way: a result was set, or
                // Main.SignalFormClosed became true.
                CommunicationHelper.CloseConnection(ParameterCommunication, Ip, true);
            }

            // Closing the form also drops the file server session, which was already disconnected
            // after the transfer.
            if (Main.SignalFormClosed)
            {
                ServerDownload.DisconnectServer();
            }

            // Signals the worker to stop and waits up to 1 s, so messages still queued can be
            // delivered before the method returns.
            if (messageThread != null && messageThread.IsAlive)
            {
                stopWorker = true;
                // Wait for the child thread to terminate.
                messageThread.Join(1000);
            }

            // True only when the device was seen programming and the loop ended through a result;
            // every error path clears isProgrammingRunning, and leaving because the form closed
            // gives false.
            return isProgrammingRunning && result;

            #endregion Activation by reset (and reconnection)
        }

        /// <summary>
        /// Depending on available reset service in the parameter communication engines, try to get a new connection.
        /// </summary>
        /// <param name="timeoutDictionary">Previously to reset timeout in milliseconds.</param>
        /// <param name="deep">Depending on network library perform a </param>
        private void ResetConnection(IDictionary<string, int> timeoutDictionary, bool deep)
        {
            // Sends empty limits with a fixed identifier string in place of display text before
            // the connection is dropped.
            ProgressLimitsChanged?.Invoke(0, 0, "4BEC8C7D-C1CA-4389-BF9E-F23D5F3DC4D4");

            // deep is true for parameter communications other than "EASY OPC UA", as chosen by
            // both callers in Download.
            CommunicationHelper.CloseConnection(ParameterCommunication, Ip, deep);
            // The wait after closing defaults to 1000 ms and is replaced by the
            // "BeforeResetTimeout" entry when the dictionary contains it.
            var before = 1000;

            if (timeoutDictionary != null && timeoutDictionary.TryGetValue("BeforeResetTimeout", out var beforeValue))
            {
                before = beforeValue;
            }

            Thread.Sleep(before);
        }

        /// <summary>
        /// Contains the last error if methods return false.
        /// </summary>
        public int LastError { get; private set; }

        /// <summary>
        /// Disconnect connection explicit
        /// </summary>
        public bool Disconnect()
        {
            // Aborts the worker instead of signalling stopWorker, so messages still queued are not
            // delivered.
            if (messageThread != null && messageThread.IsAlive)
            {
                messageThread.Abort();
            }

            // Only the file server session is closed here, and the method always returns true.
            ServerDownload.DisconnectServer();
            return true;
        }

        #region Firmware Download Connection Contract

        /// <summary>
        /// Represents the ip address of the device if the path information indicate a file transfer based firmware download.
        /// </summary>
        private string Ip { get; set; }

        /// <summary>
        /// Connecting to the device, available in conjunction with file transfer.
        /// </summary>
        /// <param name="communicationType">Parameter for the communication type.</param>
        /// <param name="ipAddress">Parameter for the ip address.</param>
        /// <param name="path">Parameter for the path</param>
        /// <param name="user">Parameter for the user</param>
        /// <param name="authenticationObject">Parameter for the authentication object</param>
        /// <param name="additionalData"></param>
        /// <returns></returns>
        public IResult<IDictionary<ConnectionResultType, object>> Connect(string communicationType, string ipAddress, string path, string user,
            IAuthenticationObject authenticationObject, ReadOnlyCollection<byte> additionalData)
        {
            //Determine valid port number from connection data.
            var port = 0;

            // The accepted type names match the ones the constructor uses to pick the transfer
            // engine; any other name fails with ConnectionFailed before Ip is set.
            switch (communicationType)
            {
                case "OPCUA":
                    Ip = ipAddress;
                    break;
                case "SFTP":
                    Ip = ipAddress;

                    // SFTP needs an authentication object because its port is read from it; OPC UA
                    // connects with port 0.
                    if (authenticationObject == null)
                    {
                        return new Result<IDictionary<ConnectionResultType, object>>(null, FirmwareDownloadError.ConnectionFailed);
                    }
                    port = authenticationObject.Port;
                    break;
                default:
                    return new Result<IDictionary<ConnectionResultType, object>>(null, FirmwareDownloadError.ConnectionFailed);
            }

            //Connecting to the server dependent on the type of demanded communication
            if (ServerDownload.ConnectServer(ipAddress, port, user, authenticationObject, ServerDownload.ConnectTimeout,
                    EnvironmentInitialisation.LogFile) == false)
            {
                // Failure codes differ by type: NoConnectionPossible for OPC UA and
                // ConnectionFailed for SFTP.
                return communicationType == "OPCUA"
                    ? new Result<IDictionary<ConnectionResultType, object>>(null, FirmwareDownloadError.NoConnectionPossible)
                    : new Result<IDictionary<ConnectionResultType, object>>(null, FirmwareDownloadError.ConnectionFailed);
            }

            // On success the connection data is echoed back, with AdditionalData always null even
            // when the caller passed some.
            return new Result<IDictionary<ConnectionResultType, object>>(
                new Dictionary<ConnectionResultType, object>
                {
                    { ConnectionResultType.IpAddress, ipAddress },
                    { ConnectionResultType.User, user },
                    { ConnectionResultType.AuthenticationObject, authenticationObject },
                    { ConnectionResultType.AdditionalData, null }
                },
                null
            );
        }
        #endregion

        #endregion

        protected void MessageHandling()
        {
            // Counts messages taken after stopWorker was set; the loop ends after five of them or
            // when the queue is empty with stop requested.
            int i = 0;
            do
            {
                //Try generic catching
                if (messageQueue == null)
                {
                    return;
                }

                try
                {
                    // Count is read without the lock; an empty queue either ends the worker, if a
                    // stop was requested, or waits 10 ms and polls again.
                    if (messageQueue.Count == 0)
                    {
                        if (stopWorker)
                        {
                            break;
                        }
                        Thread.Sleep(10);
                        continue;
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    // Once a stop is requested, each further dequeue counts toward the limit of
                    // five, so a long queue cannot keep the worker alive indefinitely.
                    if (stopWorker)
                    {
                        i++;
                    }
                    Thread.Sleep(0);
                    // Assigning Message raises NewMsg on this worker thread; an
                    // InvalidOperationException from an empty queue is ignored and the loop polls
                    // again.
                    lock (messageQueue)
                    {
                        Message = messageQueue.Dequeue();
                    }
                }
                catch (InvalidOperationException)
                {

                }
            } while (i < 5);
        }

        /// <summary>
        /// Producer side of the message queue, used by Download for user-visible status messages.
        /// </summary>
        private void SetMessage(MessageHandler messageHandler)
        {
            if (messageQueue == null)
            {
                return;
            }

            // A handler that the queue already contains, as judged by Queue.Contains, is not added
            // again; this check runs outside the lock.
            if (messageQueue.Contains(messageHandler))
            {
                return;
            }

            // Enqueues under the same lock that MessageHandling uses when it dequeues.
            lock (messageQueue)
            {
                messageQueue.Enqueue(messageHandler);
            }
        }
    }
}
