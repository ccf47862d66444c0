/*
 * Moves visualization files either to a connected device or into a local folder, as variants of a
 * shared download base class. The online variants take a shared connection to the device in their
 * constructor and give it back in Dispose. The legacy variant streams each file through the
 * device's file-download service. The sync variants hand each stream to an injected processor
 * instead. The offline variants never report a user-management file on a target, and one of them
 * writes the collected on-disk and in-memory files below a chosen path. MemoryDataFile carries a
 * name and an optional stream from the collecting steps to these writers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.SyncDownload;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Base for every variant that talks to a live device. The connection is opened when the object
    /// is built and is released in Dispose, so an instance must be disposed to let go of its share
    /// of the connection.
    /// </summary>
    internal abstract class VisuDownloadOnlineBase : VisuDownloadBase
    {
        /// <summary>
        /// Resolved from the device GUID of the base class and kept for the life of the object; the
        /// directory, file and notify services are all created from it.
        /// </summary>
        protected readonly IOnlineDevice3 _onlineDevice;
        /// <summary>
        /// Only the legacy variant reads this, to decide whether web clients are told to reload
        /// after the download.
        /// </summary>
        protected readonly bool _onlineChange;

        internal VisuDownloadOnlineBase(VisualManagerObject vmo, bool onlineChange)
          : base(vmo)
        {
            _onlineChange = onlineChange;
            // This is a hard cast, so it throws InvalidCastException if the online device for this
            // GUID does not implement IOnlineDevice3.
            _onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(DeviceGuid);
            // Registers this object as a sharer of the connection; the matching SharedDisconnect
            // is in Dispose.
            _onlineDevice.SharedConnect(this);
        }

        /// <summary>
        /// Builds one service request with two data tags and executes it on the device. Tag 1
        /// carries the application name and tag 2 carries the number 3. The call does not wait for
        /// or read any reply.
        /// </summary>
        internal static void SendInvalidateClients(IOnlineDevice3 onlineDevice, string stApplicationName)
        {
            //invalidate all web clients - send notify-service
            var service = onlineDevice.CreateService(4L, 16);
            var appNameTagWriter = service.AddDataTag(1, ContentAlignment.Align40);
            appNameTagWriter.Write(stApplicationName, System.Text.Encoding.ASCII);
            // Pads the ASCII name with zero bytes up to the tag's alignment boundary.
            appNameTagWriter.AlignWithFillByte(0);
            var reloadSettingsTagWriter = service.AddDataTag(2, ContentAlignment.Align40);
            reloadSettingsTagWriter.Write(3u);
            onlineDevice.ExecuteService(service);
        }

        #region VisuDownload members

        /// <summary>
        /// Lists the default visu directory on the device asynchronously and returns true only if
        /// an entry's name equals the file-name part of stFile after lower-casing. A failed or
        /// cancelled listing leaves files null, and the method then returns false. dir.Name is
        /// compared exactly, so an entry whose name has upper-case letters does not match.
        /// </summary>
        protected override bool ExistsUserMgmtFile(string stFile, IProgressCallback callback)
        {
            bool bResult = false;

            IProgressCallback cb = callback;
            string stDir = DownloadTransferHelper.GetDefaultVisuDir(DeviceGuid);
            string stFileTarget = stFile.ToLowerInvariant();
            IDirectoryFunctionService dirService = _onlineDevice.CreateDirFunctionService();

            cb.TaskProgress(Strings.ReadingFileInfo);//Reading File Informations
            var asyncresult = dirService.BeginGetDirectoryInfos(null, null, stDir, true);
            IDirInfo[] files = null;
            try
            {
                // Polls every 100 ms and pumps the UI message loop so the window stays responsive.
                // After a cancel request the loop still waits for the call to complete.
                while (!asyncresult.IsCompleted)//wait
                {
                    if (cb.Aborting)
                        dirService.CancelGetDirectoryInfo(asyncresult);
                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                // Throws if the listing failed or was cancelled; the catch below turns that into a
                // result of false.
                files = dirService.EndGetDirectoryInfo(asyncresult);
            }
            catch (System.Exception)
            {
                files = null;
            }
            finally
            {
                // The finally block runs after the catch, so the search is skipped whenever files
                // was reset to null.
                if (files != null)
                {
                    cb.NextTask(stFileTarget, -1, string.Empty);
                    foreach (IDirInfo dir in files)
                    {
                        string s = System.IO.Path.GetFileName(stFileTarget).Replace("\\", "/");
                        if (dir.Name == s)
                        {
                            bResult = true;
                            break;
                        }
                    }
                }
            }

            return bResult;
        }

        /// <summary>
        /// The download is abandoned as soon as the device connection is lost.
        /// </summary>
        protected override bool Abort()
        {
            return !_onlineDevice.IsConnected;
        }

        /// <summary>
        /// Gives back the connection share taken in the constructor, but only while the device is
        /// still connected, and then lets the base class clean up.
        /// </summary>
        public override void Dispose()
        {
            if (_onlineDevice.IsConnected)
            {
                _onlineDevice.SharedDisconnect(this);
            }
            base.Dispose();
        }
        #endregion
    }

    /// <summary>
    /// With no device behind it, the existence check for a user-management file always answers
    /// false.
    /// </summary>
    internal abstract class VisuDownloadOfflineBase : VisuDownloadBase
    {
        internal VisuDownloadOfflineBase(VisualManagerObject vmo) : base(vmo)
        {
        }

        protected override bool ExistsUserMgmtFile(string stFile, IProgressCallback callback)
        {
            return false;
        }
    }

    internal class VisuDownloadLegacyPLC : VisuDownloadOnlineBase
    {
        /// <summary>
        /// Stays null until a download reports through IFileDownload3. It becomes true once a file
        /// was actually transferred and is left unchanged for files that were already up to date.
        /// </summary>
        private bool? _anyDownloaded;

        internal VisuDownloadLegacyPLC(VisualManagerObject vmo, bool onlineChange)
            : base(vmo, onlineChange)
        {
        }

        /// <summary>
        /// Creates the visu directory, then runs the base download, which calls DownloadStream for
        /// each file. During an online change it then tells web clients to reload.
        /// </summary>
        internal override void Download()
        {
            CreateVisuDirectory();
            base.Download();

            if (_onlineChange)
            {
                // A null value means no download reported its up-to-date state, and it is treated
                // as changed.
                if (_anyDownloaded == null || _anyDownloaded.Value == true)
                    SendInvalidateClients(_onlineDevice, _vmo.ApplicationName);
            }
        }

        /// <summary>
        /// Starts one asynchronous file download and polls it every 10 ms. Each pass forwards the
        /// progress phase to the callback and reports bytes as increments. For example, read totals
        /// of 0, 400 and 1000 are reported as 0, 400 and 600, with dlOld holding the last total.
        /// Returns false on abort or error, and bAborted tells the two cases apart.
        /// </summary>
        protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
        {
            DownloadProgress dlProgress;
            long dlRead = 0;
            long dlAll = -1;
            long dlOld = 0;

            bool bAbort = false;
            bool bResult = true;

            // The stream length is cast to int for the progress range.
            cb.NextTask(stLocalFileName, (int)downloadStream.Length, " bytes");
            var objDownload = (IOnlineDevice2)_onlineDevice;
            var objectResult = objDownload.CreateFileDownload(downloadStream, stTargetFileName);
            var serviceDownload = objectResult as IFileDownload2;
            if (serviceDownload is ICheckedFileTransfer)
            {
                ((ICheckedFileTransfer)serviceDownload).DisableCheckedFileTransfer();
            }
            // Checked transfer is switched off above, when the service supports it, before the
            // download starts.
            var asyncresult = serviceDownload.BeginDownload(true, null, null);
            try
            {
                while (!asyncresult.AsyncWaitHandle.WaitOne(10, false))
                {
                    serviceDownload.GetProgress(asyncresult, out dlProgress, out dlRead, out dlAll);

                    switch (dlProgress)
                    {
                        case DownloadProgress.Init:
                            cb.TaskProgress("Initialize", 0);
                            break;

                        case DownloadProgress.Download:
                            cb.TaskProgress("Download", (int)(dlRead - dlOld));
                            dlOld = dlRead;
                            break;

                        case DownloadProgress.Finish:
                            cb.TaskProgress("Finish", 0);
                            break;
                    }

                    // Cancelling does not leave the loop; the loop goes on until the wait handle
                    // signals that the download has ended.
                    if (cb.Aborting)
                    {
                        serviceDownload.CancelDownload(asyncresult);
                        bAbort = true;
                        bResult = false;
                    }

                    System.Windows.Forms.Application.DoEvents();
                }
                var fileDownload3 = serviceDownload as IFileDownload3;
                if (fileDownload3 != null)
                {
                    // A file that was already up to date keeps the previous value, so a single
                    // real transfer is enough to mark the download as changed.
                    _anyDownloaded = fileDownload3.AlreadyUpToDate ? _anyDownloaded : true;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "VisualObject");
                bResult = false;
            }
            bAborted = bAbort;
            // EndDownload is outside the try, so an exception it raises goes up to the caller
            // instead of being shown as a message.
            serviceDownload.EndDownload(asyncresult);
            return bResult;
        }

        /// <summary>
        /// Makes sure a "visu" directory exists on the device before the files are sent. Any
        /// failure is ignored, and the download goes on.
        /// </summary>
        private void CreateVisuDirectory()
        {
            var objDirAccess = _onlineDevice.CreateDirFunctionService();
            try
            {
                // open connection
                _onlineDevice.SharedConnect(this);

                // create visu directory
                string stDir = "visu";
                stDir = stDir.Replace('\\', '/');
                objDirAccess.CreateDirectory(stDir);
            }
            catch (Exception)
            {
            }
            finally
            {
                // Pairs with the SharedConnect in the try; the connection share taken in the
                // constructor stays open.
                _onlineDevice.SharedDisconnect(this);
            }
        }
    }

    /// <summary>
    /// Online variant that hands each file to the injected processor instead of sending it itself.
    /// It also downloads the runtime-based user management according to the user-data download
    /// option.
    /// </summary>
    internal class VisuDownloadSyncOnline : VisuDownloadOnlineBase
    {
        private readonly IVisuDownloadProcessor _visuDownloadProcessor;

        internal VisuDownloadSyncOnline(VisualManagerObject vmo, IVisuDownloadProcessor downloadProcessor)
            : base(vmo, false)
        {
            Debug.Assert(downloadProcessor != null, "downloadProcessor != null");
            _visuDownloadProcessor = downloadProcessor;
        }

        protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName,
            string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
        {
            return _visuDownloadProcessor.ProcessStream(cb, downloadStream, stLocalFileName, stTargetFileName, optFileFactory, out bAborted);
        }
        /// <summary>
        /// Acts only when the user management is IVisuUserManagement4 and runtime-based. The option
        /// decides whether groups and rights are sent. Ask and Never may prompt the user, and any
        /// other option value leaves bDownLoad false.
        /// </summary>
        internal override void DownloadUserMgntRts()
        {
            var userMgmt = _vmo.VisuUserMgmt as IVisuUserManagement4;
            if (userMgmt != null && userMgmt.RtsBased)
            {
                RtsUserManagementOnLine rtsOnLineHelper = new RtsUserManagementOnLine();
                rtsOnLineHelper.Initialize(_onlineDevice, _vmo);

                bool bDownLoad = false;
                switch (VisualOptionsWatcher.Singleton.UserDataDownload)
                {
                    case VisuUserDataDownload.Ask:
                        {
                            bDownLoad = DownloadUserMgntRts_Ask(rtsOnLineHelper);
                            break;
                        }
                    case VisuUserDataDownload.Always:
                        {
                            bDownLoad = true;
                            break;
                        }
                    case VisuUserDataDownload.Never:
                        {
                            bDownLoad = DownloadUserMgntRts_Never(rtsOnLineHelper);
                            break;
                        }
                }

                if (bDownLoad)
                {
                    try
                    {
                        // Groups are sent before rights; an exception from either step is reported
                        // and ends the attempt.
                        rtsOnLineHelper.DownloadGroups();
                        rtsOnLineHelper.SetRights();
                    }
                    catch (Exception e)
                    {
                        APEnvironment.MessageService.Error(e.Message, "VisualObject_DownloadUserMgntRts_Error");
                    }
                }
            }
        }

        /// <summary>
        /// Calls TestRights(false). The user is prompted only when that test fails, and true is
        /// returned only on a Yes. If the test passes, or it throws, nothing is downloaded.
        /// </summary>
        private bool DownloadUserMgntRts_Ask(RtsUserManagementOnLine rtsOnLineHelper)
        {
            try
            {
                bool bCanDownload = rtsOnLineHelper.TestRights(false);
                if (!bCanDownload)
                {
                    if (APEnvironment.MessageService.Prompt(Strings.VisuUserMgmt_DownloadUser_Hint2, PromptChoice.YesNo, PromptResult.Yes, "VisualObject_VisuUserMgmt_DownloadUser_Hint_Prompt") == PromptResult.Yes)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "VisualObject_DownloadUserMgntRts_Error");
            }
            return false;
        }

        /// <summary>
        /// Mirror of the Ask case: calls TestRights(true) and prompts only when that test passes.
        /// True is returned only if the user then answers Yes.
        /// </summary>
        private bool DownloadUserMgntRts_Never(RtsUserManagementOnLine rtsOnLineHelper)
        {
            try
            {
                bool bCanDownload = rtsOnLineHelper.TestRights(true);
                if (bCanDownload)
                {
                    if (APEnvironment.MessageService.Prompt(Strings.VisuUserMgmt_DownloadUser_NotYet2, PromptChoice.YesNo, PromptResult.Yes, "VisualObject_VisuUserMgmt_DownloadUser_Hint_Prompt") == PromptResult.Yes)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                APEnvironment.MessageService.Error(e.Message, "VisualObject_DownloadUserMgntRts_Error");
            }
            return false;
        }
    }

    /// <summary>
    /// Online variant that only runs the collecting steps for web visualization files. It never
    /// sends a file stream itself.
    /// </summary>
    internal class VisuDownloadWebvisuOnlinemode : VisuDownloadOnlineBase
    {
        public VisuDownloadWebvisuOnlinemode(VisualManagerObject vmo)
            : base(vmo, false)
        {
        }

        /// <summary>
        /// Returns early without collecting when no client needs a file download; the finally block
        /// still ends the progress operation. The collected lists are thrown away afterwards.
        /// </summary>
        internal void FillWebvisuFiles()
        {
            IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
            try
            {
                cb.NextTask(Strings.CollectingWebvisuFiles, 1, "");
                ClientsCollection clientsCollection = new ClientsCollection(VisuMgrMetaObject.ProjectHandle, VisuMgrMetaObject.ObjectGuid);
                if (!clientsCollection.AnyRequiresFilesDownload)
                    return;

                // The provider is reset for the parent application before the collecting steps
                // run.
                WebvisuFileProvider.Singleton.ResetApplication(_vmo.MetaObject.ParentObjectGuid);

                var memoryDataFiles = new System.Collections.Generic.List<MemoryDataFile>();
                var files = new System.Collections.Generic.List<string>();

                CollectWebVisuOnlyFiles(files, memoryDataFiles, clientsCollection, cb);
                CollectDownloadFilesForTargetAndWebVisu(files, memoryDataFiles, false, true);

                // Nothing is written here, so the streams of the in-memory files are disposed
                // right after collecting.
                foreach (MemoryDataFile memDataFile in memoryDataFiles)
                {
                    if (memDataFile.Stream != null)
                        memDataFile.Stream.Dispose();
                }
            }
            finally
            {
                cb?.Finish();
            }
        }

        /// <summary>
        /// This variant never takes the stream path; the call is treated as unexpected and reported
        /// as aborted.
        /// </summary>
        protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
        {
            Debug.Fail("Unexpected call to DownloadStream (" + GetType().Name + ")");
            bAborted = true;
            return false;
        }
    }

    internal class VisuDownloadSyncOffline : VisuDownloadOfflineBase
    {
        private readonly IVisuDownloadProcessor _visuDownloadProcessor;

        internal VisuDownloadSyncOffline(VisualManagerObject vmo, IVisuDownloadProcessor downloadProcessor)
            : base(vmo)
        {
            Debug.Assert(downloadProcessor != null, "downloadProcessor != null");
            _visuDownloadProcessor = downloadProcessor;
        }

        protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName,
            string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
        {
            return _visuDownloadProcessor.ProcessStream(cb, downloadStream, stLocalFileName, stTargetFileName, optFileFactory, out bAborted);
        }
    }

    internal class VisuDownloadOffline : VisuDownloadOfflineBase
    {
        internal VisuDownloadOffline(VisualManagerObject vmo) : base(vmo)
        {
        }

        /// <summary>
        /// Writes all visualization files for the project below stPath and returns false when no
        /// client needs file downloads. A missing trailing backslash is added first, so "C:\out"
        /// becomes "C:\out\".
        /// </summary>
        internal bool CreateVisualizationFiles(string stPath, bool bWithSubDirectory, bool bUsePLCLogicFolder)
        {
            if (!stPath.EndsWith(@"\"))
                stPath += @"\";

            var clientsCollection = new ClientsCollection(VisuMgrMetaObject.ProjectHandle, VisuMgrMetaObject.ObjectGuid);
            if (!clientsCollection.AnyRequiresFilesDownload)
                return false;

            WebvisuFileProvider.Singleton.ResetApplication(_vmo.MetaObject.ParentObjectGuid);

            // The lengthy operation starts only after the early return, so every operation that is
            // started is also finished in the finally block.
            IProgressCallback cb = APEnvironment.Engine.StartLengthyOperation();
            cb.NextTask(Strings.CreatingAllVisualizationFiles, 1, "");

            try
            {
                var memoryDataFiles = new System.Collections.Generic.List<MemoryDataFile>();
                var files = new System.Collections.Generic.List<string>();

                CollectWebVisuOnlyFiles(files, memoryDataFiles, clientsCollection, cb);
                // The user-management and font files are added only to the in-memory list, so they
                // are written out like the other collected memory files.
                CollectDownloadFilesForTargetAndWebVisu(files, memoryDataFiles, clientsCollection.ContainsTargetvisu, false);
                CollectUserMgmtUserFile(memoryDataFiles, cb);
                CollectFontDownloadFiles(memoryDataFiles, cb);
                CreateBootAppFiles(stPath, bWithSubDirectory, bUsePLCLogicFolder, memoryDataFiles, files);
            }
            finally
            {
                cb.Finish();
            }
            return true;
        }

        /// <summary>
        /// Copies each on-disk file and writes each in-memory file into stPath, optionally moving
        /// into a subfolder first. With stPath "C:\out\", GetDirectoryName gives "C:\out", and the
        /// target becomes "C:\out\PlcLogic\visu\" or "C:\out\visu\". Files already present are
        /// overwritten.
        /// </summary>
        private static void CreateBootAppFiles(string stPath, bool bWithSubDirectory, bool bUsePLCLogicFolder, System.Collections.Generic.List<MemoryDataFile> memoryDataFiles, System.Collections.Generic.List<string> files)
        {
            Debug.Assert(!string.IsNullOrEmpty(stPath), "!string.IsNullOrEmpty(stPath)");
            Debug.Assert(memoryDataFiles != null, "memoryDataFiles != null");
            Debug.Assert(files != null, "files != null");
            if (bWithSubDirectory)
            {
                if (bUsePLCLogicFolder)
                    stPath = Path.Combine(Path.GetDirectoryName(stPath), @"PlcLogic\visu");
                else
                    stPath = Path.Combine(Path.GetDirectoryName(stPath), @"visu");
                stPath += @"\";
                Directory.CreateDirectory(stPath);
            }

            foreach (string file in files)
            {
                // Both paths are lower-cased before they are compared, so a file that already sits
                // at its target is not copied onto itself.
                string sourcePath = file.ToLowerInvariant();
                string destinationPath = Path.Combine(stPath, Path.GetFileName(file)).ToLowerInvariant();
                if (!sourcePath.Equals(destinationPath))
                {
                    AuthFile.Copy(sourcePath, destinationPath, true);
                }
            }

            foreach (var memDataFile in memoryDataFiles)
            {
                var stream = memDataFile.Stream;
                string destinationPath = Path.Combine(stPath, Path.GetFileName(memDataFile.FileName)).ToLowerInvariant();
                // The stream was read while collecting, so it is rewound before writing. A
                // MemoryDataFile built from null or empty data has no stream, and an empty file
                // is then written.
                using (AuthFileStream afs = new AuthFileStream(destinationPath, FileMode.Create, FileAccess.Write))
                {
                    if (stream != null)
                    {
                        stream.Position = 0;
                        Utilities.CopyStream(stream, afs);
                    }
                }
            }
        }

        protected override bool DownloadStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFileFactory, out bool bAborted)
        {
            Debug.Fail("Unexpected call to DownloadStream (" + GetType().Name + ")");
            bAborted = true;
            return false;
        }
    }

    /// <summary>
    /// Wraps a directory function service behind a read-only property.
    /// </summary>
    internal class DirServiceStateInformation
    {
        private IDirectoryFunctionService _dirService;
        public DirServiceStateInformation(IDirectoryFunctionService dirService)
        {
            _dirService = dirService;
        }

        public IDirectoryFunctionService DirService { get { return _dirService; } }
    }

    /// <summary>
    /// Pairs a target file name with an optional content stream, and optionally with a file factory
    /// for sync downloads.
    /// </summary>
    internal class MemoryDataFile
    {
        private string _stFileName = string.Empty;
        private System.IO.Stream _stream;
        private ISyncOnlineFileFactory _optSpecializedSyncFileFactory;

        public MemoryDataFile(string stFileName, byte[] data)
        {
            _stFileName = stFileName;
            // A null or empty byte array leaves Stream null, and the writer then creates an empty
            // file.
            if (data != null && data.Length > 0)
            {
                _stream = new ChunkedMemoryStream(data);
            }
        }

        public MemoryDataFile(string stFileName, Stream stream)
        {
            Debug.Assert(stFileName != null, "stFileName != null");
            Debug.Assert(stream != null, "stream != null");
            _stFileName = stFileName;
            _stream = stream;
        }

        public string FileName => _stFileName;

        public Stream Stream => _stream;

        /// <summary>
        /// Null unless a caller sets it; it is never set from this class.
        /// </summary>
        public ISyncOnlineFileFactory ConditionalSyncVisuFileFactory
        {
            get { return _optSpecializedSyncFileFactory; }
            set { _optSpecializedSyncFileFactory = value; }
        }
    }
}
