/*
 * Talks to a runtime device's license service through tagged online services. It lists dongle
 * containers and reads their licenses, and it moves context and update files between the device
 * and the local machine. Each operation opens a shared connection through Connect under a fresh
 * token and sends one request in service group 0x1D. It examines the answer only when the header
 * carries group 0x9D and the same command, then releases the token in a finally block through
 * Disconnect. CreateContextFile uploads a device file into a local temporary file, and
 * ActivateUpdatedContextFile downloads a local file and asks the device to apply it.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device.Security;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Device.Security;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.Utilities;
using ExceptionHelper=PELTELOR.ElreVia.Utilities.ExceptionHelper;
using PELTELOR.ElreVia.CodeMeter;
using GuidT = System.Guid;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    public class RTSCommunicationManager : IDisposable
    {
        /// <summary>
        /// Downloads the local file stFilename to the device under a fixed name, then asks the
        /// device (command 4) to activate it for container nContainerHanlde. It throws
        /// FileNotFoundException for a missing file and ActivationFailedException when no
        /// connection is made or a status is non-zero. It throws NotSupportedException on tag
        /// 0xFF7F, and the connection is released in every case.
        /// </summary>
        internal void ActivateUpdatedContextFile(string stFilename, long nContainerHanlde, out bool bDeviceAvailable)
        {
            // Needs an initial value because the && below skips Connect when the file does not
            // exist.
            bool bDevAvailable = true;
            bool downloaded = false;
            // Stays null when Connect is skipped, which turns the Disconnect in the finally block
            // into a no-op.
            object connect = null;
            try
            {
                // connect
                if (AuthFile.Exists(stFilename) && Connect(out bDevAvailable, out connect))
                {
                    // The device stores the download under this name, and the same name is sent in
                    // the activate request so the device applies that file.
                    string stDownloadFilename = "CMLicenseNew.WibuCmRaU";
                    Stream file = new AuthFileStream(stFilename, FileMode.Open);
                    // download the file
                    IFileDownload2 download2 = _onlineDevice.CreateFileDownload(file, stDownloadFilename) as IFileDownload2;
                    // Without IFileDownload2 nothing is transferred, downloaded stays false and
                    // the method returns without sending an activate request.
                    if (download2 != null)
                    {
                        AsyncCallback callback = DownloadCallback;
                        // The callback has an empty body; completion is detected by polling the
                        // wait handle in the loop below.
                        IAsyncResult result = download2.BeginDownload(true, callback, null);


                        // progress callback
                        IProgressCallback info = APEnvironment.Engine.StartLengthyOperation();

                        info.Abortable = true;

                        try
                        {

                            long actual = 0;
                            long max = -1;
                            // before holds the byte count of the previous poll so that
                            // TaskProgress receives only the increment.
                            long before = 0;

                            while (result.AsyncWaitHandle.WaitOne(10, false) == false)
                            {
                                DownloadProgress progress;
                                download2.GetProgress(result, out progress, out actual, out max);

                                switch (progress)
                                {
                                    case DownloadProgress.Initialize: info.TaskProgress("Initialize", 0); break;
                                    // For example, if actual reads 100 and then 250, TaskProgress
                                    // reports 100 and then 150.
                                    case DownloadProgress.Download: info.TaskProgress("Download", (int)(actual - before)); before = actual; break;
                                    case DownloadProgress.Finish: info.TaskProgress("Finish", 0); break;
                                }

                                // An abort only requests cancellation: the loop keeps polling
                                // until the wait handle signals, and EndDownload is still called
                                // afterwards.
                                if (info.Aborting)
                                    download2.CancelDownload(result);

                                // Pumping the message loop keeps the UI and its abort button
                                // responsive while this thread waits in 10 ms steps.
                                Application.DoEvents();
                            }
                            download2.EndDownload(result);

                            // Set only when EndDownload returns normally; an exception skips the
                            // activate request and passes through both finally blocks.
                            downloaded = true;
                        }
                        finally
                        {
                            // Runs on success, failure or abort, so the lengthy operation is ended
                            // and the local stream closed.
                            info.Finish();
                            file.Close();
                        }
                    }
                    else
                    {
                        file.Close();
                    }

                    if (downloaded)
                    {
                        // ask to activate the local file
                        ITaggedServiceWriter msgWriteActivate = _onlineDevice.CreateService(0x1D, 4);
                        // Tag 0x01 carries the device-side file name in ASCII and tag 0x02 the
                        // container handle, each padded with zero fill bytes.
                        IDataNodeWriter nodeWriteFilename = msgWriteActivate.AddDataTag(0x01, ContentAlignment.Align42);
                        nodeWriteFilename.Write(stDownloadFilename, System.Text.Encoding.ASCII);
                        nodeWriteFilename.AlignWithFillByte(0);
                        IDataNodeWriter nodeWriteContainerHandle = msgWriteActivate.AddDataTag(0x02, ContentAlignment.Align42);
                        nodeWriteContainerHandle.Write(nContainerHanlde);
                        nodeWriteContainerHandle.AlignWithFillByte(0);

                        IServiceReader msgAnswer = _onlineDevice.ExecuteService(msgWriteActivate);

                        // An answer with any other header is not examined and raises no error.
                        if (msgAnswer.Header.CommandGroup == 0x9D &&
                            msgAnswer.Header.Command == 4)
                        {
                            // UInt32.MaxValue marks a status the device did not send. Together
                            // with 0, it counts as success in the check below.
                            UInt32 nStatus = UInt32.MaxValue;
                            UInt32 nApplyStatus = UInt32.MaxValue;
                            string stStatusDescription = string.Empty;

                            foreach (IServiceTagReader answerTag in msgAnswer)
                            {
                                if (answerTag.TagId == 0x01)
                                    nStatus = answerTag.ReadUInt();
                                else if (answerTag.TagId == 0x02)
                                    nApplyStatus = answerTag.ReadUInt();
                                else if (answerTag.TagId == 0x03)
                                    stStatusDescription = answerTag.ReadString(System.Text.Encoding.ASCII);
                                else if (answerTag.TagId == 0xFF7F)
                                {
                                    // Tag 0xFF7F means the device does not support this service,
                                    // so the device is flagged unavailable.
                                    bDeviceAvailable = false;
                                    throw new NotSupportedException(Strings.Lic_NotSupported);
                                }

                                // The check runs after every tag, so a failing status throws as
                                // soon as it is read, carrying whatever description has been read
                                // so far. For example, nStatus 0 with nApplyStatus 5 throws
                                // ActivationFailedException.
                                if ((nStatus != 0 && nStatus != UInt32.MaxValue) || (nApplyStatus != 0 && nApplyStatus != UInt32.MaxValue))
                                {
                                    bDeviceAvailable = false;
                                    throw new ActivationFailedException(nStatus, nApplyStatus, stStatusDescription);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Reached when the file is missing or Connect failed. A missing file is
                    // reported as such because Connect was never tried for it.
                    if (!AuthFile.Exists(stFilename))
                        throw new System.IO.FileNotFoundException(stFilename);
                    else
                        throw new ActivationFailedException("No connection to the device.");
                }
            }
            finally
            {
                // Releases only the token this call obtained from Connect.
                Disconnect(connect);
            }
            // Copies the Connect result on the path that ends without an exception.
            bDeviceAvailable = bDevAvailable;
        }

        private static void DownloadCallback(IAsyncResult asyncResult)
        {

        }
         
        /// <summary>
        /// Asks the device (command 3) for a context file covering container nContainerHandle and
        /// the given firm codes, uploads it into a local temporary file and returns that path. The
        /// path is empty when the connection fails, the answer names no file or the upload fails.
        /// rtsFirmCodes receives the firm codes the device reported, or null.
        /// </summary>
        internal string CreateContextFile(long nContainerHandle, IEnumerable<uint> firmCodes, out bool bDeviceAvailable, out IEnumerable<uint> rtsFirmCodes)
        {
            rtsFirmCodes = null;
            string stTragetFilename = string.Empty;
            string stCurrentTempFile = string.Empty;

            // connect
            bool connected = Connect(out bool bDevAvailable, out object connect);
            bDeviceAvailable = bDevAvailable;
            // A null firmCodes becomes an empty set, so the request then sends a count of 0 and no
            // firm code tags.
            if (firmCodes == null)
                firmCodes = new HashSet<uint>();
            try
            { 
                if (connected)
                {
                    // ask for the context file
                    ITaggedServiceWriter msgWrite = _onlineDevice.CreateService(0x1D, 3);
                    // The request holds the handle in tag 0x01, the firm code count in tag 0x02
                    // and one tag 0x03 per code. Codes {10, 20} give a count of 2 followed by two
                    // 0x03 tags.
                    IDataNodeWriter nodeWriteHandle = msgWrite.AddDataTag(0x01, ContentAlignment.Align42);
                    nodeWriteHandle.Write(nContainerHandle);
                    nodeWriteHandle.AlignWithFillByte(0);
                    IDataNodeWriter nodeWriteFirmCodeCount = msgWrite.AddDataTag(0x02, ContentAlignment.Align42);
                    nodeWriteFirmCodeCount.Write(firmCodes.Count());
                    nodeWriteFirmCodeCount.AlignWithFillByte(0);
                    // firmCodes is enumerated twice, once for the count and once here, so both
                    // passes must yield the same sequence.
                    foreach (uint nFirmCode in firmCodes)
                    {
                        IDataNodeWriter nodeWriteFirmCode = msgWrite.AddDataTag(0x03, ContentAlignment.Align42);
                        nodeWriteFirmCode.Write(nFirmCode);
                        nodeWriteFirmCode.AlignWithFillByte(0);
                    }

                    IServiceReader msgAnswer = _onlineDevice.ExecuteService(msgWrite);
                    // Fills stTragetFilename from the answer. It stays empty when the header
                    // differs or tag 0x01 is absent, and the upload step then does nothing.
                    rtsFirmCodes = CreateContextFile_ReadFileName(msgAnswer, ref stTragetFilename, ref bDevAvailable);
                    System.Windows.Forms.Cursor old = System.Windows.Forms.Cursor.Current;
                    // The current cursor is handed through as the state object of BeginUpload.
                    stCurrentTempFile = CreateContextFile_Upload(stTragetFilename, stCurrentTempFile, old);
                } 
            }
            finally
            {
                Disconnect(connect);
            }
            bDeviceAvailable = bDevAvailable;

            return stCurrentTempFile;
        }

        /// <summary>
        /// Reads the context-file answer: tag 0x01 gives the file name, tag 0x02 the announced firm
        /// code count and each tag 0x03 one firm code. For example, count 2 with two 0x03 tags
        /// returns both codes. A missing tag 0x02 leaves the count at uint.MaxValue, so the result
        /// is null.
        /// </summary>
        private static IEnumerable<uint> CreateContextFile_ReadFileName(IServiceReader serviceReader, ref string stTargetFilename, ref bool bDevAvailable)
        {
            IList<uint> fcs = new List<uint>();
            uint numFcs = uint.MaxValue;
            if (serviceReader.Header.CommandGroup == 0x9D &&
                serviceReader.Header.Command == 3)
            {
                foreach (IServiceTagReader answerTag in serviceReader)
                {
                    if (answerTag.TagId == 0x01)
                        stTargetFilename = answerTag.ReadString(System.Text.Encoding.ASCII);
                    else if (answerTag.TagId == 0x03)
                        fcs.Add(answerTag.ReadUInt());
                    else if (answerTag.TagId == 0x02)
                        numFcs = answerTag.ReadUInt();
                    else if (answerTag.TagId == 0xFF7F)
                    {
                        bDevAvailable = false;
                        throw new NotSupportedException(Strings.Lic_NotSupported);
                    }

                    // handle other tags if we need needed them
                }
            }

            // The int length and the uint count are compared as numbers, so the list survives only
            // when tag 0x02 announced exactly as many codes as arrived.
            if (fcs.Count() != numFcs)
                fcs = null;

            return fcs;
        }


        /// <summary>
        /// Creates a local temporary file derived from the device file name and, when the device
        /// offers IFileUpload2, uploads into it. It returns the incoming stCurrentTempFile
        /// unchanged when stTargetFilename is empty.
        /// </summary>
        private string CreateContextFile_Upload(string stTargetFilename, string stCurrentTempFile, System.Windows.Forms.Cursor old)
        {
            if (stTargetFilename != string.Empty)
            {
                // get temporary filename and set current to invalid
                stCurrentTempFile = LicenseHelper.GetTemporaryAbsoluteFilename(stTargetFilename);
                // FileMode.Create truncates an existing file of that name before the upload writes
                // into it.
                Stream file = new AuthFileStream(stCurrentTempFile, FileMode.Create);

                // upload the file
                IFileUpload2 upload2 = _onlineDevice.CreateFileUpload(file, stTargetFilename) as IFileUpload2;
                if (upload2 != null)
                {
                    AsyncCallback callback = UploadCallback;
                    // The UploadCallback passed here has an empty body; completion is detected by
                    // polling in CreateContextFile_EndUpload.
                    IAsyncResult result = upload2.BeginUpload(true, callback, old);


                    // progress callback
                    IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();

                    cb.Abortable = true;
                    // Ownership of the stream and the progress callback passes to
                    // CreateContextFile_EndUpload, which closes and finishes both.
                    stCurrentTempFile = CreateContextFile_EndUpload(stCurrentTempFile, file, upload2, result, cb);
                }
                else
                {
                    file.Close();
                }
            }

            return stCurrentTempFile;
        }

        /// <summary>
        /// Polls the upload every 10 ms, feeds progress increments to cb and cancels on abort. Any
        /// exception from polling or EndUpload clears the returned path, is written to debug output
        /// and is shown as an upload error instead of propagating.
        /// </summary>
        private static string CreateContextFile_EndUpload(string stCurrentTempFile, Stream file, IFileUpload2 upload2, IAsyncResult result, IProgressCallback cb)
        {
            try
            {
                long actual = 0;
                long max = -1;
                long before = 0;
                while (result.AsyncWaitHandle.WaitOne(10, false) == false)
                {
                    UploadProgress progress;
                    upload2.GetProgress(result, out progress, out actual, out max);

                    switch (progress)
                    {
                        case UploadProgress.Initialize: cb.TaskProgress("Initialize", 0); break;
                        // As in the download loop, only the bytes since the last poll are
                        // reported: reads of 400 and then 1000 report 400 and then 600.
                        case UploadProgress.Upload: cb.TaskProgress("Upload", (int)(actual - before)); before = actual; break;
                        case UploadProgress.Finish: cb.TaskProgress("Finish", 0); break;
                    }

                    if (cb.Aborting)
                        upload2.CancelUpload(result);

                    Application.DoEvents();
                }
                upload2.EndUpload(result);
            }
            catch (Exception ex)
            {
                // An empty path tells CreateContextFile that no usable context file exists.
                stCurrentTempFile = string.Empty;
                System.Diagnostics.Debug.WriteLine(ex);
                APEnvironment.MessageService.Error(Strings.Lic_UploadFailed, "Lic_UploadFailed");
            }
            finally
            {
                // Runs whether the upload succeeded or not, so the progress operation always ends
                // and the stream is closed.
                cb.Finish();
                file.Close();
            }


            return stCurrentTempFile;
        }


        private void UploadCallback(IAsyncResult asyncResult)
        {
 
        }
        /// <summary>
        /// Set only by the constructor, which rejects null, so every method can use it without a
        /// null check.
        /// </summary>
        private readonly IOnlineDevice5 _onlineDevice;
        private readonly object _owner;

        /// <summary>
        /// OnlineManager2Exception error code that both connect paths answer by enabling encrypted
        /// communication and connecting once more.
        /// </summary>
        private const int CHSProtocol = 0x183;

        /// <summary>
        /// Connects at once if the device is not connected yet. Any other error, or this code on a
        /// device without IOnlineDeviceSecurity, propagates out of the constructor.
        /// </summary>
        public RTSCommunicationManager(IOnlineDevice5 onlineDevice)
        {
            if (onlineDevice == null)
                throw new ArgumentNullException(nameof(onlineDevice));
            _onlineDevice = onlineDevice;
            if (!_onlineDevice.IsConnected)
            {
                try
                {
                    _onlineDevice.SharedConnect(_owner);
                }
                catch (OnlineManager2Exception ex)
                {
                    if (ex.ErrorCode == CHSProtocol)
                    {
                        if (_onlineDevice is IOnlineDeviceSecurity ods)
                        {
                            // Encryption is switched on before the single retry; if the retry also
                            // fails, its exception escapes.
                            ods.TryEncryptedCommunication = true;
                            _onlineDevice.SharedConnect(_owner);
                        }
                        else
                            throw;
                    }
                    else
                        throw;
                }
            }
        }

        
        /// <summary>
        /// Requests the dongle list (command 1) and returns it read-only; the list is empty when no
        /// connection is made. A status tag 0x01 holding 0 throws a no-dongle exception, and tag
        /// 0xFF7F throws NotSupportedException.
        /// </summary>
        internal IList<DongleItem> ReadListOfDongles(out bool bDeviceAvailable)
        {
            // connect
            bool connected = Connect(out bool bDevAvailable, out object connect);
            bDeviceAvailable = bDevAvailable;

            LList<DongleItem> donglelist = new LList<DongleItem>();
            try
            {
                if (connected)
                {
                    // ask for the list of dongles
                    ITaggedServiceWriter msgWrite = _onlineDevice.CreateService(0x1D, 1);

                    IServiceReader msgAnswer = _onlineDevice.ExecuteService(msgWrite);


                    if (msgAnswer.Header.CommandGroup == 0x9D &&
                        msgAnswer.Header.Command == 1)
                    {
                        foreach (IServiceTagReader answerTag in msgAnswer)
                        {
                            if (answerTag.TagId == 0x01)
                            {
                                // Any non-zero value counts as success; only 0 stops the parse.
                                bool bResult = 0 != answerTag.ReadShort();
                                if (bResult == false)
                                {
                                    // The device did answer, so it is reported available even
                                    // though the call fails.
                                    bDeviceAvailable = true;
                                    throw new System.Exception(Strings.Lic_NoDongleFoundOnDevice);
                                }
                            }
                            else
                            if (answerTag.IsDataTag == false && answerTag.TagId == 0x81)
                            {
                                DongleItem item = new DongleItem();

                                // Every two child tags of a structured 0x81 tag form one dongle,
                                // whatever their IDs. Children 0x01, 0x02, 0x01, 0x02 give two
                                // dongles, and a trailing single child is dropped.
                                int i = 0;
                                foreach (IServiceTagReader licenseTag in answerTag)
                                {
                                    ++i;
                                    if (licenseTag.TagId == 0x01)
                                    {
                                        item.Handle = licenseTag.ReadLong();
                                    }
                                    else if (licenseTag.TagId == 0x02)
                                    {
                                        item.InfoText = licenseTag.ReadString(System.Text.Encoding.ASCII);
                                    }

                                    if (i == 2)
                                    {
                                        donglelist.Add(item);
                                        item = new DongleItem();
                                        i = 0;
                                    }
                                }
                            }
                            else if (answerTag.TagId == 0xFF7F)
                            {
                                bDeviceAvailable = false;
                                throw new NotSupportedException(Strings.Lic_NotSupported);
                            }
                        }
                    }

                }
            }
            finally
            {
                Disconnect(connect);
            }
            // On normal return this overrides the earlier value: true exactly when Connect
            // succeeded.
            bDeviceAvailable = connected;
            return donglelist.AsReadOnly();
        }

        /// <summary>
        /// Releases the shared connection held by the given token. A null token or a device that is
        /// no longer connected makes this a no-op.
        /// </summary>
        private void Disconnect(object connect)
        {
            if (_onlineDevice != null && _onlineDevice.IsConnected && connect != null)
                _onlineDevice.SharedDisconnect(connect);
        }

        /// <summary>
        /// Requests the licenses of container nContainerHandle (command 2) and turns each
        /// structured 0x81 tag into a LicenseItem. The list is returned read-only and is empty when
        /// not connected.
        /// </summary>
        internal IList<LicenseItem> ReadLicenses(long nContainerHandle, out bool bDeviceAvailable)
        {
            // connect
            bool connected = Connect(out bool bDevAvailable, out object connect);
            bDeviceAvailable = bDevAvailable;


            LList<LicenseItem> licenselist = new LList<LicenseItem>();
            try
            {
                if (connected)
                {
                    // ask for the licenses
                    ITaggedServiceWriter msgWrite = _onlineDevice.CreateService(0x1D, 2);
                    IDataNodeWriter nodeWriteHandle = msgWrite.AddDataTag(0x01, ContentAlignment.Align42);
                    nodeWriteHandle.Write(nContainerHandle);
                    nodeWriteHandle.AlignWithFillByte(0);

                    IServiceReader msgAnswer = _onlineDevice.ExecuteService(msgWrite);

                    if (msgAnswer.Header.CommandGroup == 0x9D &&
                        msgAnswer.Header.Command == 2)
                    {
                        foreach (IServiceTagReader answerTag in msgAnswer)
                        {
                            if (answerTag.TagId == 0x01)
                            {
                                // The status is read and discarded, so unlike ReadListOfDongles a
                                // zero status does not stop the parse.
                                answerTag.ReadShort();
                            }
                            else 
                            if (answerTag.IsDataTag == false && answerTag.TagId == 0x81)
                            {
                                // These are the defaults for fields the device leaves out.
                                // uint.MaxValue in the time fields becomes DateTime.MinValue or a
                                // usage period of 0 inside LicenseItem.
                                string pcProductName = string.Empty;
                                string pcCompany = string.Empty;
                                uint pFirmCode = uint.MaxValue;      //! Licensee firm code
                                uint pProductCode = uint.MaxValue;  //! Product code
                                uint pFeatureMap = uint.MaxValue;   //! Product feature map

                                ushort pwState = ushort.MaxValue;    //! State of the license
                                string pcURL = string.Empty;       //! License Server URL

                                string pcDescription = string.Empty; //! License Description
                                uint nUsagePeriodStartTimeInSeconds = uint.MaxValue;
                                uint nUsagePeriodInSeconds = uint.MaxValue;
                                uint nMaintenancePeriodStartInSeconds = uint.MaxValue;
                                uint nMaintenancePeriodEndInSeconds = uint.MaxValue;
                                uint nExpirationTimeActivation = uint.MaxValue;
                                uint nExpirationTimeAfterFirstStart = uint.MaxValue;

                                // Child tags are matched by ID, so their order does not matter and
                                // unknown IDs are skipped. For tag 0x06, only the high word of the
                                // value is kept as the state.
                                foreach (IServiceTagReader licenseTag in answerTag)
                                {
                                    if (licenseTag.TagId == 0x01)
                                        pcProductName = licenseTag.ReadString(System.Text.Encoding.ASCII);
                                    else if (licenseTag.TagId == 0x02)
                                        pcCompany = licenseTag.ReadString(System.Text.Encoding.ASCII);
                                    else if (licenseTag.TagId == 0x03)
                                        pFirmCode = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x04)
                                        pProductCode = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x05)
                                        pFeatureMap = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x06)
                                        pwState = Extensions.GetHighWord(licenseTag.ReadUInt());
                                    else if (licenseTag.TagId == 0x07)
                                        pcURL = licenseTag.ReadString(System.Text.Encoding.ASCII);
                                    else if (licenseTag.TagId == 0x08)
                                        pcDescription = licenseTag.ReadString(System.Text.Encoding.ASCII);
                                    else if (licenseTag.TagId == 0x09)
                                        nUsagePeriodStartTimeInSeconds = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x0a)
                                        nUsagePeriodInSeconds = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x0b)
                                        nMaintenancePeriodStartInSeconds = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x0c)
                                        nMaintenancePeriodEndInSeconds = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x0d)
                                        nExpirationTimeActivation = licenseTag.ReadUInt();
                                    else if (licenseTag.TagId == 0x0e)
                                        nExpirationTimeAfterFirstStart = licenseTag.ReadUInt();
                                }
                                // A state of 1 maps to Inactive, and every other value, including
                                // the unset ushort.MaxValue, maps to Active. The tag 0x0e value
                                // becomes the expiration date, and the tag 0x0d value goes to the
                                // activation-expiration parameter.
                                LicenseItem item = new LicenseItem(pcProductName, pcCompany, pFirmCode, pProductCode,
                                                                   pFeatureMap, pwState == 1 ? PELTELOR.ElreVia.CodeMeter.LicenseState.Inactive : PELTELOR.ElreVia.CodeMeter.LicenseState.Active,
                                                                   pcURL, pcDescription, nUsagePeriodStartTimeInSeconds, nUsagePeriodInSeconds,
                                                                   nMaintenancePeriodStartInSeconds, nMaintenancePeriodEndInSeconds, nExpirationTimeActivation, nExpirationTimeAfterFirstStart);
                                licenselist.Add(item);
                            }
                            else if (answerTag.TagId == 0xFF7F)
                            {
                                bDeviceAvailable = false;
                                throw new NotSupportedException(Strings.Lic_NotSupported);
                            }
                        }
                    }
                }
            }
            finally
            {
                Disconnect(connect);
            }
            // As in ReadListOfDongles, this reports the Connect result on normal return.
            bDeviceAvailable = connected;
            return licenselist.AsReadOnly();
        }
        

        /// <summary>
        /// Returns true at once when the device is already connected. Otherwise it connects under a
        /// fresh token and returns IsConnected afterwards. It returns false after showing an error
        /// message when the device address is invalid or connecting fails.
        /// </summary>
        private bool Connect(out bool bDeviceAvailable, out object connect)
        {
            // Each call gets its own token, which the caller later hands to Disconnect.
            connect = new object();
            if (!_onlineDevice.IsConnected)
            {
                // Do not connect for invalid address like '$'
                if (!DeviceAddressHandler.CheckIfValidAddressForConnection(_onlineDevice.GetDeviceAddressInUse()))
                {
                    // The user sees the message here; callers only receive false.
                    APEnvironment.MessageService.Error(Strings.InvalidAddressSpecification, "Error_InvalidAddressSpecification");
                    bDeviceAvailable = false;
                    return false;
                }
                try
                {
                    try
                    {
                        _onlineDevice.SharedConnect(connect);
                    }
                    catch (OnlineManager2Exception ex)
                    {
                        // Same encrypted-retry rule as in the constructor.
                        if (ex.ErrorCode == CHSProtocol)
                        {
                            if (_onlineDevice is IOnlineDeviceSecurity ods)
                            {
                                ods.TryEncryptedCommunication = true;
                                _onlineDevice.SharedConnect(connect);
                            }
                            else
                                throw;
                        }
                        else
                            throw;
                    }
                }
                catch
                {
                    // Any failure, including a failed encrypted retry, ends here. It is reported
                    // as a dongle loading error joined with a not-connected text.
                    APEnvironment.MessageService.Error(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LoadingDeviceDonglesFailed") + " " +
                        APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ErrNotConnected"),
                        "Error_LoadingDeviceDonglesFailed");
                    bDeviceAvailable = false;
                    return false;
                }
                // The result is read back from IsConnected rather than assumed after SharedConnect
                // returns.
                bDeviceAvailable = _onlineDevice.IsConnected;
                return _onlineDevice.IsConnected;
            }

            bDeviceAvailable = true;
            return true;
        }

        #region IDisposable Members

        /// <summary>
        /// Disconnects with _owner, the token the constructor connected with; does nothing when the
        /// device is no longer connected.
        /// </summary>
        public void Dispose()
        {
            if (_onlineDevice != null && _onlineDevice.IsConnected)
                _onlineDevice.SharedDisconnect(_owner);
        }

        #endregion
    }
}
