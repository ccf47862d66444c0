/*
 * Backs up files from a connected device into a zip archive with a text manifest named meta.info,
 * and restores such archives to the device. Invoke must run first; it stores the device and, in UI
 * mode, builds the control, while the NoUI wrappers reach the same internal methods directly.
 * Entries are found either by listing the $PlcLogic$ tree (Simple mode) or by a fragmented tagged
 * service exchange, then travel through meta.info into the archive and back. Files are staged in a
 * temp directory named by the session id, which several methods renew. Methods that talk to the
 * device wrap their work in SharedConnect and SharedDisconnect with a fresh token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Holds one device and one staging session at a time; calling Invoke again replaces both.
    /// </summary>
    [TypeGuid("{C3FD6E5F-695D-46E9-8998-E63453418287}")]
    [SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "FENVAVEL-83319")]
    public class BackupAndRestoreService : IBackupAndRestoreService
    {
        /// <summary>
        /// Set by Invoke; when true no control is created, the NoUI methods are allowed, and
        /// SelectBackupFileToLoadFromDevice picks the first backup without showing a dialog.
        /// </summary>
        private bool _bRunNoUI;
        /// <summary>
        /// Null until Invoke runs in UI mode, so Control returns null in NoUI mode.
        /// </summary>
        private BackupAndRestoreControl _control;

        /// <summary>
        /// Set only by Invoke; every other device method dereferences it, so they all need Invoke
        /// to have run first with a non-null device.
        /// </summary>
        private IOnlineDevice11 _online;
        /// <summary>
        /// First eight characters of a new GUID string (its leading hex group); names the temp
        /// subdirectory used for staging. Renewed by Invoke, StartCreatingBackupFile,
        /// LoadBackupFileFromDevice and LoadBackupFileFromDisc, but reused as is by
        /// StartRestoreToDevice and GetInformationFromBackupFile.
        /// </summary>
        private string _stSessionGuid = string.Empty;

        public Control Control
        {
            get { return _control; }
        }


        /// <summary>
        /// A null device throws ArgumentException before any field changes; otherwise the device,
        /// the mode and a fresh session id are stored, and the control, which receives this
        /// service, is built only in UI mode.
        /// </summary>
        public void Invoke(IOnlineDevice11 online, bool bRunNoUI)
        {
            _online = online ?? throw new ArgumentException("Online device must not be null.", nameof(online));
            _bRunNoUI = bRunNoUI;

            _stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);

            if (!_bRunNoUI)
            {
                _control = new BackupAndRestoreControl(online, true, this);
            }
        }

        /// <summary>
        /// Shuts the control down first, then recursively deletes the directory
        /// BRHelper.GetTempDirectory returns for an empty session argument; any failure during that
        /// deletion, such as a locked file, is ignored.
        /// </summary>
        public void Shutdown()
        {
            if (_control != null)
            { _control.Shutdown(); }

            try
            {
                string sPath = BRHelper.GetTempDirectory("");
                if (Directory.Exists(sPath))
                {
                    Directory.Delete(sPath, true);
                }
            }
            catch { }
        }

        /// <summary>
        /// Each NoUI wrapper first throws InvalidOperationException unless Invoke was given
        /// bRunNoUI = true, then delegates to the internal method with no progress callback.
        /// </summary>
        public IBackupAndRestoreInformation ReadBackupInformationFromDeviceNoUI()
        {
            CheckInvalidUIMode();
            return ReadBackupInformationFromDevice();
        }

        public void StartCreatingBackupFileNoUI(IBackupAndRestoreInformation info, string stPathAndFileName)
        {
            CheckInvalidUIMode();
            StartCreatingBackupFile(info, stPathAndFileName, null);
        }

        public void EndCreatingBackupFileNoUI(bool bError)
        {
            CheckInvalidUIMode();
            EndCreatingBackupFile(bError);
        }

        public void StartRestoreToDeviceNoUI(bool bForce, bool bActivateBootApps, IBackupAndRestoreInformation info)
        {
            CheckInvalidUIMode();
            // The activated-applications text produced by the restore is discarded on this path.
            StartRestoreToDevice(bForce, bActivateBootApps, info, null, out _);
        }

        public void EndRestoreToDeviceNoUI(bool bError)
        {
            CheckInvalidUIMode();
            EndRestoreToDevice(bError);
        }

        /// <summary>
        /// Unlike the NoUI wrappers this works in either mode; it extracts meta.info into the
        /// current session directory without renewing the session id.
        /// </summary>
        public IBackupAndRestoreInformation GetInformationFromBackupFile(string stPathAndFileName)
        {
            return ExtractMetaInfoFromBackupFile(stPathAndFileName);
        }

        /// <summary>
        /// Writes meta.info, downloads every entry into a fresh session directory, then zips
        /// meta.info plus the downloaded files into stPathAndFileName. Both info checks throw
        /// before any connection is made, so an empty entry list never touches the device.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        internal void StartCreatingBackupFile(IBackupAndRestoreInformation info, string stPathAndFileName, IProgressCallback callback)
        {
            Debug.WriteLine("START BACKUP");

            if (info == null || info.DeviceIdentification == null)
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
            }

            if (info.FileEntries == null || info.FileEntries.Count == 0)
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_NoFilesToBackup);
            }

            // Token passed to SharedConnect; the same instance is passed to SharedDisconnect in
            // the finally block, pairing the two calls.
            object guid = new object();

            // A new session id gives this backup its own staging directory, separate from earlier
            // sessions.
            _stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);
            string tempDirectory = BRHelper.GetTempDirectory(_stSessionGuid);
            string metaInfoFile = Path.Combine(tempDirectory, "meta.info");
            // meta.info is written before connecting and before any download; the cast throws
            // InvalidCastException if info is another IBackupAndRestoreInformation implementation,
            // while write failures inside SaveMetaInfoFile are swallowed there.
            SaveMetaInfoFile(metaInfoFile, (BackupAndRestoreInformation)info);

            try
            {
                _online.SharedConnect(guid);

                if (callback != null)
                { callback.Abortable = true; }

                // Retains are saved before any transfer and again after the archive is complete;
                // the second save is skipped if anything throws earlier.
                BRHelper.SaveRetains(_online, RetainState.BeforeFileTransfer);

                foreach (IBackupFileEntry be in info.FileEntries)
                {
                    // Device paths use '/', so they are converted to '\\' and resolved under the
                    // temp directory; a path such as "../x" that resolves outside it yields null
                    // and ends the backup before the archive is created.
                    string stDownloadFilename = GetPathInsideDirectory(tempDirectory, be.Path.Replace("/", "\\"));
                    if (stDownloadFilename == null)
                    {
                        throw new BackupAndRestoreException(Strings.InvalidFileName);
                    }
                    if (!Directory.Exists(Path.GetDirectoryName(stDownloadFilename)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(stDownloadFilename));
                    }
                    BRHelper.ExecuteFileTransferFromDevice(_online, stDownloadFilename, be.Path, callback);
                }

                // FileMode.Create replaces an existing file. The archive is told to leave the
                // stream open, so disposing the archive writes its central directory and the outer
                // using then closes the stream.
                using (AuthFileStream fs = new AuthFileStream(stPathAndFileName, FileMode.Create))
                using (ZipArchive archive = new ZipArchive(fs, ZipArchiveMode.Create, true))
                {
                    // meta.info is always the first archive entry; ExtractMetaInfoFromBackupFile
                    // looks it up by exactly this name.
                    BRHelper.AddFileToZip(archive, metaInfoFile, "meta.info", callback);

                    foreach (IBackupFileEntry be in info.FileEntries)
                    {
                        if (callback != null)
                        { callback.NextTask(Strings.BackupAndRestore_BackupInProgress + ": " + be.Path, (int)be.FileSize, " bytes"); }

                        // The entry name keeps the backslash form of the device path, which is why
                        // restore and LoadMetaInfoFile retry lookups with '\\' when the '/' form
                        // is missing.
                        string fileName = Path.Combine(tempDirectory, be.Path.Replace("/", "\\"));
                        BRHelper.AddFileToZip(archive, fileName, be.Path.Replace("/", "\\"), callback);

                        // Abort is polled only between files; the exception passes out through
                        // both using blocks, which still dispose, and skips the AfterFileTransfer
                        // retain save.
                        if (callback != null && callback.Aborting)
                        { throw new CancelledByUserException(); }
                    }
                }

                BRHelper.SaveRetains(_online, RetainState.AfterFileTransfer);
            }
            finally
            {
                // Disconnect runs only while the device is still connected, and its errors are
                // swallowed so they never replace the exception that ended the try block.
                try
                {
                    if (_online.IsConnected)
                    { _online.SharedDisconnect(guid); }
                }
                catch { }
            }
        }

        /// <summary>
        /// Only writes a trace line; staged files are not removed here.
        /// </summary>
        internal void EndCreatingBackupFile(bool bError)
        {
            Debug.WriteLine("END BACKUP");
        }

        /// <summary>
        /// Validates the archive against info, optionally resets the device when boot applications
        /// are present, then extracts each entry to the session directory and transfers it, finally
        /// activating boot applications and retains. The current session id is not renewed here.
        /// stActivatedApps is only assigned when the method completes; any exception propagates to
        /// the caller.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        internal void StartRestoreToDevice(bool bForce, bool bActivateBootApps, IBackupAndRestoreInformation info, IProgressCallback callback, out string stActivatedApps)
        {
            Debug.WriteLine("START RESTORE");

            // Becomes true when any entry carries AfterReset; only then is the running-application
            // check considered.
            bool bFirmware = false;
            object guid = new object();

            if (info == null || info.DeviceIdentification == null)
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
            }
            // The archive's existence is checked before connecting, so a missing file fails
            // without touching the device.
            if (!AuthFile.Exists(info.FileName))
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_NoBackupsFound);
            }
            if (info.FileEntries == null || info.FileEntries.Count == 0)
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_NoFilesToBackup);
            }

            long nMaxFileSize = 0;

            try
            {
                _online.SharedConnect(guid);
                // Runtimes older than BRHelper.MINIMUM_REQUIRED_VERSION are refused in every mode.
                Version currentRevision = BRHelper.GetTargetRuntimeVersion(_online);
                if (currentRevision < BRHelper.MINIMUM_REQUIRED_VERSION)
                {
                    throw new BackupAndRestoreException(Strings.BackupAndRestore_NotSupported);
                }

                // Simple-mode archives skip the capability query; other modes need
                // ReadBackupCapabilities to report something other than Disabled.
                if (info.Mode != BackupAndRestoreMode.Simple)
                {
                    if (this.ReadBackupCapabilities() == BackupAndRestoreMode.Disabled)
                    {
                        throw new BackupAndRestoreException(Strings.BackupAndRestore_NotSupported);
                    }
                }

                using (AuthFileStream zipStream = AuthFile.OpenRead(info.FileName))
                {
                    ZipArchive archive = new ZipArchive(zipStream);

                    // First pass only validates: every listed entry must exist under its '/' path
                    // or, failing that, its '\\' path, otherwise the restore stops before anything
                    // is written to the device. This guarantees the lookups in the second pass
                    // find an entry.
                    foreach (IBackupFileEntry be in info.FileEntries)
                    {
                        ZipArchiveEntry zae = archive.GetEntry(be.Path);
                        if (zae is null)
                        { zae = archive.GetEntry(be.Path.Replace("/", "\\")); }

                        if (zae is null)
                        { throw new BackupAndRestoreException(Strings.BackupAndRestore_IncosistentBackupFile); }

                        nMaxFileSize = Math.Max(zae.Length, nMaxFileSize);
                        bFirmware |= (be.Flags & BackupAndRestoreFlags.AfterReset) == BackupAndRestoreFlags.AfterReset;
                    }

                    if (callback != null)
                    { callback.Abortable = true; }

                    // Applies only to firmware entries, without bForce and outside Simple mode; as
                    // the last operand it is evaluated only when the first three hold, so running
                    // apps are queried only then.
                    if (bFirmware &&
                       !bForce &&
                        info.Mode != BackupAndRestoreMode.Simple &&
                       BRHelper.CheckIfAnyAppIsRunning(_online, out IList<string> lstAppsRunning, out IList<string> lstStates))
                    {
                        string stMsg = Strings.BackupAndRestore_RestoreAborted_WrongAppState + System.Environment.NewLine;
                        // lstStates is indexed in step with lstAppsRunning, adding one line per
                        // application: its name followed by its state in parentheses.
                        for (int i = 0; i < lstAppsRunning.Count; i++)
                        {
                            stMsg += System.Environment.NewLine + lstAppsRunning[i] + " (" + lstStates[i] + ")";
                        }

                        stMsg += System.Environment.NewLine + System.Environment.NewLine + Strings.BackupAndRestore_PleaseStopApplications;
                        throw new BackupAndRestoreException(stMsg);
                    }

                    // One 16 KB buffer is reused for every entry extracted below.
                    byte[] buffer = new byte[16384];

                    // When the archive holds valid boot applications the device origin is reset
                    // before any file is written; IOnlineDevice20 devices also get the flags to
                    // unload and end all apps and reset their global data, other devices use the
                    // parameterless reset.
                    IList<string> lstValidApps = BRHelper.GetValidBootApplications(info);
                    if (lstValidApps != null && lstValidApps.Count > 0)
                    {
                        IOnlineDevice20 od20 = _online as IOnlineDevice20;
                        if (od20 != null)
                        {
                            od20.ResetOrigin(ResetOriginConfigurations.UnloadAndEndAllApps |
                                     ResetOriginConfigurations.ResetGlobalDataOfApps);
                        }
                        else
                        {
                            _online.ResetOrigin();
                        }
                    }

                    foreach (IBackupFileEntry be in info.FileEntries)
                    {
                        // Second pass: these lookups mirror the first pass, so zae is non-null
                        // here.
                        ZipArchiveEntry zae = archive.GetEntry(be.Path);
                        if (zae is null)
                        { zae = archive.GetEntry(be.Path.Replace("/", "\\")); }

                        Stream fis = zae.Open();

                        // An entry whose path resolves outside the session directory gets null and
                        // is skipped silently, with no transfer to the device.
                        string stUploadFilename = GetPathInsideDirectory(BRHelper.GetTempDirectory(_stSessionGuid), be.Path.Replace("/", "\\"));
                        if (stUploadFilename != null)
                        {
                            if (!Directory.Exists(Path.GetDirectoryName(stUploadFilename)))
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(stUploadFilename));
                            }

                            using (AuthFileStream fos = AuthFile.Open(stUploadFilename, FileMode.Create))
                            {
                                int iLength = 0;

                                if (callback != null)
                                { callback.NextTask(Strings.BackupAndRestore_RestoreInProgress + ": " + zae.Name, (int)zae.Length, " bytes"); }

                                // Copies in chunks of up to 16384 bytes until Read returns 0; each
                                // chunk advances task progress by its length, and an abort request
                                // stops copying mid-file.
                                while (true)
                                {
                                    iLength = fis.Read(buffer, 0, 16384);
                                    if (iLength == 0)
                                    { break; }

                                    if (callback != null)
                                    {
                                        if (callback.Aborting)
                                        { break; }

                                        callback.TaskProgress(Strings.BackupAndRestore_UnzippingFile, iLength);
                                    }

                                    fos.Write(buffer, 0, iLength);
                                }

                                fis.Close();
                                // SetLength fixes the staged file at the entry's uncompressed
                                // length, truncating or zero-padding it if the copy ended early.
                                fos.SetLength(zae.Length);
                                fos.Flush();
                                fos.Close();
                            }

                            // Abort is checked after the staged file is closed, so a cancelled
                            // entry is never transferred; entries sent before it remain on the
                            // device.
                            if (callback != null && callback.Aborting)
                            { throw new CancelledByUserException(); }

                            BRHelper.ExecuteFileTransferToDevice(_online, stUploadFilename, be.Path, callback);
                        }
                    }

                    // Runs only after every entry has been transferred; bActivateBootApps is
                    // passed through to BRHelper, which reports the activated applications through
                    // stActivatedApps.
                    BRHelper.ActivateBootApplicationsAndRetains(_online, lstValidApps, bActivateBootApps, out stActivatedApps);
                }
            }
            finally
            {
                try
                {
                    if (_online.IsConnected)
                    { _online.SharedDisconnect(guid); }
                }
                catch { }
            }
        }

        internal void EndRestoreToDevice(bool bError)
        {
            Debug.WriteLine("END RESTORE");
        }


        /// <summary>
        /// Builds a BackupAndRestoreInformation describing what the device can back up. Simple mode
        /// takes the identity from GetTargetIdent and entries from a recursive $PlcLogic$ listing,
        /// other enabled modes get both from the tagged service exchange, and Disabled returns the
        /// info with that mode and no entries added, without an exception.
        /// </summary>
        internal IBackupAndRestoreInformation ReadBackupInformationFromDevice()
        {
            Debug.WriteLine("READ BACKUP INFO FROM DEVICE");

            object guid = new object();
            BackupAndRestoreInformation info = new BackupAndRestoreInformation();

            try
            {
                _online.SharedConnect(guid);
                // A runtime below the minimum version throws before any mode detection.
                Version currentRevision = BRHelper.GetTargetRuntimeVersion(_online);
                if (currentRevision < BRHelper.MINIMUM_REQUIRED_VERSION)
                {
                    throw new BackupAndRestoreException(Strings.BackupAndRestore_NotSupported);
                }

                info.Mode = this.ReadBackupCapabilities();
                if (info.Mode == BackupAndRestoreMode.Simple)
                {
                    try
                    {
                        // Errors from GetTargetIdent are swallowed; the null check below turns
                        // them into InvalidDeviceIdent.
                        info.DeviceIdentification = this._online.GetTargetIdent(out _, out _, out _);
                    }
                    catch { }

                    if (info.DeviceIdentification == null)
                    {
                        throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
                    }

                    // Retains are saved before the directory listing in Simple mode only.
                    BRHelper.SaveRetains(_online, RetainState.BeforeGetDirInfo);

                    IDirectoryFunctionService dfs = _online.CreateDirFunctionService();
                    ReadSimpleBackupDetailsRecursively(dfs, info, "$PlcLogic$");
                }
                else if (info.Mode != BackupAndRestoreMode.Disabled)
                {
                    // ReadBackupDetails fills both DeviceIdentification and FileEntries; an answer
                    // without the identity block leaves it null and fails here.
                    ReadBackupDetails(info);
                    if (info.DeviceIdentification == null)
                    {
                        throw new BackupAndRestoreException(Strings.BackupAndRestore_InvalidDeviceIdent);
                    }
                }
            }
            finally
            {
                try
                {
                    if (_online.IsConnected)
                    { _online.SharedDisconnect(guid); }
                }
                catch { }
            }

            return info;
        }

        /// <summary>
        /// Picks a .tbf file under $TBF$ on the device, downloads it into a fresh session directory
        /// and returns its parsed meta information with FileName set to the local temp copy.
        /// Returns null when the chosen name is empty; a failed transfer throws NoInformation.
        /// </summary>
        internal IBackupAndRestoreInformation LoadBackupFileFromDevice(IProgressCallback callback)
        {
            Debug.WriteLine("READ BACKUP FILE FROM DEVICE");

            object guid = new object();
            IBackupAndRestoreInformation info = null;

            try
            {
                _online.SharedConnect(guid);

                // Selection happens while connected because it lists the device directory; a
                // cancelled dialog throws OperationCanceledException out through the finally
                // block.
                string stFileName = SelectBackupFileToLoadFromDevice();

                if (callback != null)
                { callback.Abortable = true; }

                if (stFileName != string.Empty)
                {
                    _stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);
                    // The device file "$TBF$/" + stFileName maps to a temp file of the same name
                    // in the new session directory.
                    string stTempFile = Path.Combine(BRHelper.GetTempDirectory(_stSessionGuid), stFileName);

                    if (BRHelper.ExecuteFileTransferFromDevice(_online, stTempFile, "$TBF$/" + stFileName, callback))
                    {
                        info = ExtractMetaInfoFromBackupFile(stTempFile);
                    }
                    else
                    {
                        throw new BackupAndRestoreException(Strings.BackupAndRestore_NoInformation);
                    }
                }
            }
            finally
            {
                try
                {
                    if (_online.IsConnected)
                    { _online.SharedDisconnect(guid); }
                }
                catch { }
            }

            return info;
        }

        /// <summary>
        /// Lists $TBF$ and keeps only entries with Flag 0 whose names end in ".tbf", compared
        /// case-sensitively. A missing or empty listing, or no matching file, throws
        /// NoBackupsFound. In NoUI mode the first match is returned without a dialog.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        private string SelectBackupFileToLoadFromDevice()
        {
            IDirInfo[] infos = BRHelper.GetDirectoryInfos(_online.CreateDirFunctionService(), "$TBF$");

            if (infos == null || infos.Length == 0)
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_NoBackupsFound);
            }

            IList<IDirInfo> lstFiles = new PELTELOR.ElreVia.Utilities.LList<IDirInfo>();
            foreach (IDirInfo dirInfo in infos)
            {
                if (dirInfo.Flag == 0 && dirInfo.Name.EndsWith(".tbf"))
                {
                    lstFiles.Add(dirInfo);
                }
            }

            if (lstFiles.Count == 0)
            {
                throw new BackupAndRestoreException(Strings.BackupAndRestore_NoBackupsFound);
            }

            string stResult = lstFiles[0].Name;
            // Count > 0 always holds here after the check above, so only the UI mode decides
            // whether the dialog appears; cancelling throws OperationCanceledException and OK
            // without a usable name throws InvalidFileName.
            if (lstFiles.Count > 0 && !_bRunNoUI)
            {
                BackupAndRestoreSelectionDialog dlg = new BackupAndRestoreSelectionDialog(lstFiles);
                if (DialogResult.OK == dlg.ShowDialog(APEnvironment.FrameForm))
                {
                    if (dlg.SelectedDirInfo != null && !String.IsNullOrEmpty(dlg.SelectedDirInfo.Name))
                    {//name, date/time and comment may vary, e.g. when comment changed or info is reloaded by a restore dialog
                        stResult = dlg.SelectedDirInfo.Name;
                    }
                    else
                    { throw new BackupAndRestoreException(Strings.InvalidFileName); }
                }
                else
                { throw new OperationCanceledException(); }
            }
            return stResult;
        }

        /// <summary>
        /// Shows a file dialog filtered to .tbf; returns null when the user cancels or the chosen
        /// file does not exist, otherwise starts a new session so meta.info is extracted into a
        /// fresh directory.
        /// </summary>
        internal IBackupAndRestoreInformation LoadBackupFileFromDisc()
        {
            Debug.WriteLine("READ BACKUP FILE FROM DISC");

            IBackupAndRestoreInformation bri = null;
            OpenFileDialog dr = new OpenFileDialog();
            dr.Filter = "Backup Files|*.tbf|All files|*.*";
            dr.DefaultExt = ".tbf";

            if (dr.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                if (AuthFile.Exists(dr.FileName))
                {
                    _stSessionGuid = Guid.NewGuid().ToString().Substring(0, 8);
                    bri = ExtractMetaInfoFromBackupFile(dr.FileName);
                }
            }
            return bri;
        }

        /// <summary>
        /// Copies the archive's meta.info entry into the current session directory, parses that
        /// copy, looking up entry lengths in the archive, and records the archive path in FileName.
        /// Any failure inside, including a missing meta.info entry or the BackupAndRestoreException
        /// raised by LoadMetaInfoFile, is rethrown as a BackupAndRestoreException carrying only the
        /// FileNotValid message.
        /// </summary>
        private IBackupAndRestoreInformation ExtractMetaInfoFromBackupFile(string stZipFileAndPath)
        {
            IBackupAndRestoreInformation bri = null;
            try
            {
                using (AuthFileStream fis = AuthFile.OpenRead(stZipFileAndPath))
                using (ZipArchive archive = new ZipArchive(fis))
                {
                    Stream fisMetaInfo = archive.GetEntry("meta.info").Open();

                    string stTempMetaInfo = Path.Combine(BRHelper.GetTempDirectory(_stSessionGuid), "meta.info");
                    using (AuthFileStream fos = AuthFile.Open(stTempMetaInfo, FileMode.Create))
                    {
                        fisMetaInfo.CopyTo(fos, 4096);
                        fisMetaInfo.Close();
                        fos.Flush();
                        fos.Close();
                    }

                    fis.Close();

                    bri = LoadMetaInfoFile(stTempMetaInfo, archive);
                    bri.FileName = stZipFileAndPath;
                }
            }
            catch
            {
                throw new BackupAndRestoreException(Strings.FileNotValid);
            }

            return bri;
        }

        /// <summary>
        /// Drives the fragmented exchange: the first request opens the series, each later one
        /// passes back the handle from the previous answer, and the loop ends when an answer yields
        /// handle 0. Entries accumulate in info.FileEntries across all fragments.
        /// </summary>
        private void ReadBackupDetails(IBackupAndRestoreInformation info)
        {
            bool bStart = true;
            int nHandle = 0;

            do
            {
                nHandle = ReadBackupDetailsRecursively(info, bStart, nHandle);
                bStart = false;
                //nHandle == 0 => last answer telegram (handle==0, state==0)
                //nHandle > 0 => fragmented answer telegram (handle!=0, state==24736)
            }
            while (nHandle != 0);
        }

        /// <summary>
        /// Sends one request with service group 0x20, command 2 and parses its answer into info.
        /// The first request carries 1 in tag 0x0f; continuations carry 2 plus the previous handle
        /// in tag 0x17. Returns the handle from tag 0x17, 0 on the END tag, and the incoming
        /// nHandle otherwise, including when the reply header is not 0xA0/0x02.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        private int ReadBackupDetailsRecursively(IBackupAndRestoreInformation info, bool bStart, int nHandle)
        {
            ITaggedServiceWriter serviceWriter = _online.CreateService(0x20, 2);

            IDataNodeWriter dataNode = serviceWriter.AddDataTag(0x0f, ContentAlignment.Align40);
            //bStart = true  => first call in a series of calls
            //bStart = false => continuation of the above calls
            if (bStart)
                dataNode.Write(1u);
            else
            {
                dataNode.Write(2u);
                dataNode = serviceWriter.AddDataTag(0x17, ContentAlignment.Align40);
                dataNode.Write(nHandle);
            }

            IServiceReader response = _online.ExecuteService(serviceWriter);

            if ((response.Header.CommandGroup == 0xA0) && (response.Header.Command == 0x02))
            {
                // Read IdentBlock telegram.
                foreach (IServiceTagReader tagReader in response)
                {
                    switch (tagReader.TagId)
                    {
                        // Values inside tag 0x8e are read but not kept.
                        case 0x8e:
                            IServiceTagEnumerator tagEnumerator = tagReader.GetEnumerator();
                            while (tagEnumerator.MoveNext())
                            {
                                switch (tagEnumerator.Current.TagId)
                                {
                                    case 0x10:
                                        tagEnumerator.Current.ReadUInt();
                                        break;
                                }
                            }
                            break;

                        // Tag 0x91 carries the device identity (tag 0x14: three uints read in
                        // order as device id, device version and version id) and file entries.
                        case 0x91:
                            tagEnumerator = tagReader.GetEnumerator();

                            while (tagEnumerator.MoveNext())
                            {
                                switch (tagEnumerator.Current.TagId)
                                {
                                    case 0x10:
                                        tagEnumerator.Current.ReadUInt();
                                        break;

                                    case 0x14:
                                        uint deviceid = tagEnumerator.Current.ReadUInt();
                                        uint version_dev = tagEnumerator.Current.ReadUInt();
                                        uint version_id = tagEnumerator.Current.ReadUInt();
                                        info.DeviceIdentification = BRHelper.CreateDeviceIdentification(deviceid, version_dev, version_id);
                                        break;

                                    // Each 0x15 record is read as size, flags, a checksum that is
                                    // discarded, and an ASCII path; records with an empty path are
                                    // dropped.
                                    case 0x15:
                                        BackupFileEntry fileEntry = new BackupFileEntry();
                                        fileEntry.FileSize = tagEnumerator.Current.ReadUInt();
                                        fileEntry.Flags = (BackupAndRestoreFlags)tagEnumerator.Current.ReadUInt();
                                        tagEnumerator.Current.ReadUInt(); // checksum
                                        fileEntry.Path = tagEnumerator.Current.ReadString(Encoding.ASCII);

                                        if (!string.IsNullOrEmpty(fileEntry.Path))
                                        { info.FileEntries.Add(fileEntry); }

                                        break;
                                }
                            }
                            break;

                        // Tags 0x92 and 0x93 hold further file entries with the same 0x15 layout
                        // but no identity; 0x16 strings are read and ignored.
                        case 0x92:
                        case 0x93:
                            tagEnumerator = tagReader.GetEnumerator();

                            while (tagEnumerator.MoveNext())
                            {
                                switch (tagEnumerator.Current.TagId)
                                {
                                    case 0x10:
                                        tagEnumerator.Current.ReadUInt();
                                        break;

                                    case 0x16:
                                        tagEnumerator.Current.ReadString(Encoding.ASCII);
                                        break;

                                    case 0x15:
                                        BackupFileEntry fileEntry = new BackupFileEntry();
                                        fileEntry.FileSize = tagEnumerator.Current.ReadUInt();
                                        fileEntry.Flags = (BackupAndRestoreFlags)tagEnumerator.Current.ReadUInt();
                                        tagEnumerator.Current.ReadUInt(); // checksum
                                        fileEntry.Path = tagEnumerator.Current.ReadString(Encoding.ASCII);

                                        if (!string.IsNullOrEmpty(fileEntry.Path))
                                        { info.FileEntries.Add(fileEntry); }
                                        break;
                                }
                            }
                            break;

                        // answer handle
                        case 0x17:
                            // A later 0x17 tag in the same answer overwrites this value, and the
                            // END tag forces 0.
                            nHandle = tagReader.ReadInt();
                            break;

                        // service type END tag
                        case 0xFF7F:
                            // Returning here ignores any tags after END.
                            nHandle = 0;
                            return nHandle;
                    }
                }
            }
            return nHandle;
        }

        /// <summary>
        /// Walks the tree below stPath depth-first and adds one entry per file (Flag 0) with
        /// component BackupAndRestore_FileSystem, a '/'-joined path such as "$PlcLogic$/sub/file",
        /// its size and no flags. Flag 2 entries other than "." and ".." are descended into unless
        /// they are IDirInfo2 with bit 2 of AdditionalDirInfoFlags set. A null listing adds
        /// nothing.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        private void ReadSimpleBackupDetailsRecursively(IDirectoryFunctionService dfs, IBackupAndRestoreInformation info, string stPath)
        {
            IDirInfo[] infos = BRHelper.GetDirectoryInfos(dfs, stPath);
            // The culture's decimal separator is stripped from size text so the remaining digits
            // parse as one integer.
            string sDecSep = ComponentManager.Singleton.EffectiveCulture.NumberFormat.NumberDecimalSeparator;

            if (infos != null)
            {
                foreach (IDirInfo dirInfo in infos)
                {
                    if (dirInfo.Flag == 2 && dirInfo.Name != "." && dirInfo.Name != "..")
                    {
                        // Directories reported through IDirInfo2 with that bit set are skipped
                        // together with their contents.
                        if (!(dirInfo is IDirInfo2 dirInfo2) || ((uint)dirInfo2.AdditionalDirInfoFlags & 2) <= 0)
                        { ReadSimpleBackupDetailsRecursively(dfs, info, stPath + "/" + dirInfo.Name); }
                    }
                    else if (dirInfo.Flag == 0)
                    {
                        long nFileSize = 0;

                        // Temporary workaround for avoiding THE 2GB PROBLEM
                        if (dirInfo is IDirInfo3 dirInfo3)
                        {
                            nFileSize = dirInfo3.Size;
                        }
                        else
                        {
                            string sz = dirInfo.GetFileSize();

                            // Example: "1,5 KB (1.536 Bytes)" is cut after '(' to "1.536 Bytes)",
                            // then before the space to "1.536", and dots and decimal separators
                            // are removed, giving 1536. Without '(' a text like "512 Bytes" is cut
                            // at the first space to "512"; with neither, the whole text must
                            // parse.
                            if (sz.Contains("("))
                            {
                                sz = sz.Substring(sz.IndexOf("(") + 1);
                                if (sz.Contains(" "))
                                {
                                    sz = sz.Substring(0, sz.IndexOf(" "));
                                    sz = sz.Replace(".", "");
                                    sz = sz.Replace(sDecSep, "");
                                }
                            }
                            else if (sz.Contains(" "))
                            {
                                sz = sz.Substring(0, sz.IndexOf(" "));
                            }

                            // Text that is still not a plain integer throws
                            // InvalidOperationException naming the file, which ends the whole
                            // listing.
                            if (!long.TryParse(sz, out nFileSize))
                            {
                                throw new InvalidOperationException(Strings.FileSizeError + " (" + dirInfo.Name + ")");
                            }
                        }

                        string stPathAndName = stPath + "/" + dirInfo.Name;
                        BackupAndRestoreFlags nFlags = 0;

                        BackupFileEntry fileEntry = new BackupFileEntry(Strings.BackupAndRestore_FileSystem, stPathAndName, nFileSize, nFlags);
                        info.FileEntries.Add(fileEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Returns Simple when a $PlcLogic$ listing exists and config SysFile/PlcLogicPrefix reads
        /// "1"; any exception in that probe is swallowed. Otherwise it asks the device with service
        /// group 0x20, command 1 and maps tag 0x10 value 1 to AppFiles, 2 to Firmware and 3 to
        /// FirmwareAndApps; any other value, an unexpected reply header or no 0x10 tag leaves
        /// Disabled.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        private BackupAndRestoreMode ReadBackupCapabilities()
        {
            uint nBackupCapabilites = 0;
            BackupAndRestoreMode bam = BackupAndRestoreMode.Disabled;

            // since V4.4 (rev 40500) there is a new simplified backup/restore mode where rt provides read/write access for files under the PlcLogicPrefix directory
            // This is default behaviour for Linux targets via config entry "PlcLogicPrefix"
            try
            {
                if (BRHelper.GetDirectoryInfos(_online.CreateDirFunctionService(), "$PlcLogic$") != null) //check whether PlcLogic exists
                {
                    if (GatewayConfig.ConfigHandler.ReadConfigString(_online, "SysFile", "PlcLogicPrefix") == "1")
                    { bam = BackupAndRestoreMode.Simple; }
                }
                else
                {
                    //Either (old runtime, not supports PlcLogic access at all) or (no bootapp on device)
                    bam = BackupAndRestoreMode.Disabled;
                }
            }
            catch
            { }

            if (bam != BackupAndRestoreMode.Simple)
            {
                ITaggedServiceWriter serviceWriter = _online.CreateService(0x20, 1);

                IServiceReader response = _online.ExecuteService(serviceWriter);
                if ((response.Header.CommandGroup == 0xA0) && (response.Header.Command == 0x01))
                {
                    foreach (IServiceTagReader tagReader in response)
                    {
                        switch (tagReader.TagId)
                        {
                            case 0x10:
                                nBackupCapabilites = tagReader.ReadUInt();
                                if (nBackupCapabilites == 0x01)
                                { bam = BackupAndRestoreMode.AppFiles; }
                                else if (nBackupCapabilites == 0x02)
                                { bam = BackupAndRestoreMode.Firmware; }
                                else if (nBackupCapabilites == 0x03)
                                { bam = BackupAndRestoreMode.FirmwareAndApps; }
                                break;
                        }
                    }
                }
            }

            return bam;
        }

        /// <summary>
        /// Parses the text written by SaveMetaInfoFile. The first four lines must be DEVICE_TYPE,
        /// DEVICE_ID, DEVICE_VERSION and BACKUP_MODE in that order, with spaces removed before the
        /// key is stripped. Every exception, including too few lines, is rethrown as
        /// InconsistentMetaInfoFile with the original message appended.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "FENVAVEL-83319")]
        private IBackupAndRestoreInformation LoadMetaInfoFile(string stMetaInfoFilePath, ZipArchive zip)
        {
            IBackupAndRestoreInformation bri = new BackupAndRestoreInformation();

            try
            {
                string[] lstLines = AuthFile.ReadAllLines(stMetaInfoFilePath, Encoding.UTF8);

                string sz = (lstLines[0]).Replace(" ", "").Replace("DEVICE_TYPE=", "");
                string id = (lstLines[1]).Replace(" ", "").Replace("DEVICE_ID=", "");
                string version = (lstLines[2]).Replace(" ", "").Replace("DEVICE_VERSION=", "");
                bri.DeviceIdentification = BRHelper.CreateDeviceIdentification(sz, id, version);

                // SIMPLE wins over everything; otherwise APP and FW are matched as substrings, so
                // "APP|FW" gives FirmwareAndApps, "FW" Firmware and "APP" AppFiles. Any other text
                // leaves Mode as the new object set it.
                string stIndicator = (lstLines[3]).Replace(" ", "").Replace("BACKUP_MODE=", "").ToUpperInvariant();
                bool bApps = stIndicator.Contains("APP");
                bool bFirmware = stIndicator.Contains("FW");

                if (stIndicator.Contains("SIMPLE"))
                {
                    bri.Mode = BackupAndRestoreMode.Simple;
                }
                else if (bApps && bFirmware)
                {
                    bri.Mode = BackupAndRestoreMode.FirmwareAndApps;
                }
                else if (bFirmware)
                {
                    bri.Mode = BackupAndRestoreMode.Firmware;
                }
                else if (bApps)
                {
                    bri.Mode = BackupAndRestoreMode.AppFiles;
                }

                bool bComments = false;
                string stComponent = string.Empty;

                // "[Name]" lines set the component for the entries that follow, and once {COMMENT}
                // is seen in any case every later line, brackets and blanks included, belongs to
                // the comment.
                for (int lineNo = 4; lineNo < lstLines.Length; lineNo++)
                {
                    string stLine = lstLines[lineNo].Trim();

                    // search for '{COMMENT}'
                    if (stLine.ToUpperInvariant() == "{COMMENT}")
                    {
                        bComments = true;
                        continue;
                    }

                    if (!bComments && stLine.StartsWith("[") && stLine.EndsWith("]"))
                    {
                        stComponent = stLine.Substring(1, stLine.Length - 2);
                        continue;
                    }

                    if (bComments)
                    {
                        // Comment lines are trimmed and rejoined with newlines, none after the
                        // last line of the file; concatenation treats a null Comment as empty.
                        bri.Comment += stLine;
                        if (lineNo < lstLines.Length - 1)
                        { bri.Comment += System.Environment.NewLine; }
                        continue;
                    }

                    if (string.IsNullOrEmpty(stLine))
                    {
                        continue;
                    }

                    // read entries until separator [] or '{COMMENT}'
                    BackupAndRestoreFlags bar = 0;
                    // A line like "MANDATORY|STOP|dir/f.bin" yields Mandatory | AfterReset and
                    // path "dir/f.bin"; only fields before the last are flags, unknown words such
                    // as OPTIONAL add nothing, and a line without '|' is all path.
                    string[] szBackupLine = stLine.Split('|');
                    if (szBackupLine.Length == 1)
                    {
                        stLine = szBackupLine[0].Trim();
                    }
                    else if (szBackupLine.Length > 1)
                    {
                        for (int i = 0; i < szBackupLine.Length - 1; i++)
                        {
                            if (szBackupLine[i].Trim().ToUpperInvariant() == "MANDATORY")
                            {
                                bar |= BackupAndRestoreFlags.Mandatory;
                            }
                            else if (szBackupLine[i].Trim().ToUpperInvariant() == "STOP")
                            {
                                bar |= BackupAndRestoreFlags.AfterReset;
                            }
                        }
                        stLine = szBackupLine[szBackupLine.Length - 1].Trim();
                    }
                    // The recorded size is the archive entry's length, not anything in the text;
                    // when neither the '/' nor the '\\' name exists, zo is null and the resulting
                    // exception becomes InconsistentMetaInfoFile.
                    ZipArchiveEntry zo = zip.GetEntry(stLine);
                    if (zo is null)
                    { zo = zip.GetEntry(stLine.Replace("/", "\\")); }
                    bri.FileEntries.Add(new BackupFileEntry(stComponent, stLine, (uint)zo.Length, bar));
                }
            }
            catch (Exception e)
            {
                throw new BackupAndRestoreException(Strings.Error_BR_InconsistentMetaInfoFile + System.Environment.NewLine + e.Message);
            }

            return bri;
        }

        /// <summary>
        /// Writes the manifest format LoadMetaInfoFile reads: identity and mode lines, then entries
        /// under "[Component]" headers, then an optional comment block. Any exception, such as a
        /// null DeviceIdentification or a version string System.Version cannot parse, is swallowed,
        /// so callers see no error.
        /// </summary>
        private void SaveMetaInfoFile(string stMetaInfoFilePath, IBackupAndRestoreInformation info)
        {
            try
            {
                IList<string> lstLines = new PELTELOR.ElreVia.Utilities.LList<string>();

                lstLines.Add("DEVICE_TYPE=" + info.DeviceIdentification.Type.ToString());
                // Spaces are removed from the ID before BRHelper converts it; the version goes
                // through System.Version, so it must parse as one.
                lstLines.Add("DEVICE_ID=" + BRHelper.GetRawIDfromIDString(info.DeviceIdentification.Id.Replace(" ", "")));
                lstLines.Add("DEVICE_VERSION=" + BRHelper.GetRawStringFromVersion(new Version(info.DeviceIdentification.Version)));
                // Modes other than the four listed, Disabled included, write no BACKUP_MODE line.
                if (info.Mode == BackupAndRestoreMode.Simple)
                {
                    lstLines.Add("BACKUP_MODE=SIMPLE");
                }
                else if (info.Mode == BackupAndRestoreMode.FirmwareAndApps)
                {
                    lstLines.Add("BACKUP_MODE=APP|FW");
                }
                else if (info.Mode == BackupAndRestoreMode.AppFiles)
                {
                    lstLines.Add("BACKUP_MODE=APP");
                }
                else if (info.Mode == BackupAndRestoreMode.Firmware)
                {
                    lstLines.Add("BACKUP_MODE=FW");
                }

                string stComponent = string.Empty;

                // A header is emitted whenever the component differs from the previous entry's, so
                // each run of entries with the same component gets one header; the typed loop
                // variable makes any entry that is not a BackupFileEntry raise
                // InvalidCastException, which is swallowed below.
                foreach (BackupFileEntry be in info.FileEntries)
                {
                    if (be.Component != stComponent)
                    {
                        lstLines.Add("[" + be.Component + "]");
                        stComponent = be.Component;
                    }
                    string szBakupFileLine = be.Path;
                    // Flags are compared for exact equality: Mandatory|AfterReset, Mandatory alone
                    // and AfterReset alone get their prefixes, and every other value, 0 included,
                    // is written as OPTIONAL, which the reader maps back to no flags.
                    if (be.Flags == (BackupAndRestoreFlags.Mandatory | BackupAndRestoreFlags.AfterReset))
                    {
                        szBakupFileLine = "MANDATORY|STOP|" + szBakupFileLine;
                    }
                    else if (be.Flags == BackupAndRestoreFlags.Mandatory)
                    {
                        szBakupFileLine = "MANDATORY|" + szBakupFileLine;
                    }
                    else if (be.Flags == BackupAndRestoreFlags.AfterReset)
                    {
                        szBakupFileLine = "STOP|" + szBakupFileLine;
                    }
                    else
                    {
                        szBakupFileLine = "OPTIONAL|" + szBakupFileLine;
                    }
                    lstLines.Add(szBakupFileLine);
                }

                // The comment follows {COMMENT} as one element; any newlines inside it become
                // separate lines in the file, which LoadMetaInfoFile rejoins with
                // Environment.NewLine.
                if (!string.IsNullOrEmpty(info.Comment))
                {
                    lstLines.Add("{COMMENT}");
                    lstLines.Add(info.Comment);
                }

                AuthFile.WriteAllLines(stMetaInfoFilePath, lstLines, Encoding.UTF8);
            }
            catch
            { }
        }

        /// <summary>
        /// Guards the NoUI entry points so they work only after Invoke with bRunNoUI = true.
        /// </summary>
        private void CheckInvalidUIMode()
        {
            if (!_bRunNoUI) { throw new InvalidOperationException("It's not allowed to call this method when the service is invoked with '_bRunNoUI = false'!"); }
        }

        /// <summary>
        /// Returns the full path of stRelativePath under stBaseDirectory, or null when it resolves
        /// elsewhere; the trailing separator stops C:\tmp\ab counting as inside C:\tmp\a. Example:
        /// base C:\tmp\s1 with "..\x.bin" gives C:\tmp\x.bin, lacking the prefix C:\tmp\s1\, so
        /// null; "d\x.bin" gives C:\tmp\s1\d\x.bin. A rooted path replaces the base in Path.Combine
        /// and passes only if it lies inside; case is ignored.
        /// </summary>
        private static string GetPathInsideDirectory(string stBaseDirectory, string stRelativePath)
        {
            string stBase = Path.GetFullPath(stBaseDirectory);
            if (!stBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            { stBase += Path.DirectorySeparatorChar; }

            string stFullPath = Path.GetFullPath(Path.Combine(stBase, stRelativePath));
            return stFullPath.StartsWith(stBase, StringComparison.OrdinalIgnoreCase) ? stFullPath : null;
        }


    }
}
