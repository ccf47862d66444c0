namespace PELTELOR.ElreVia.TextList.SyncDownload
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.TargetSettings;
    using PELTELOR.ElreVia.Utilities;

    [TypeGuid("{192BEC4F-CFAB-444D-9EBE-4A3CCADE1D78}")]
    internal sealed class SyncTextListDownloadProvider : ISyncOnlineFileProvider2, ITextListDownloadProcessor, ISyncOnlineFileProviderWithOfflineSupport
    {
        /// <summary>
        /// Set by PrepareTransferHelp and reset to null by CleanUpTransfer. A null value means no
        /// transfer is active, or the runtime is too old.
        /// </summary>
        private TransferContext _transferContext;

        public string Name { get => Strings.TextListDownload_SyncProviderName; }

        /// <summary>
        /// Always reports not up to date.
        /// </summary>
        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        /// <summary>
        /// Returns an empty array when no transfer is prepared or the runtime is below 3.5.8.0.
        /// Otherwise it appends one sync file per temporary file to the context list and returns
        /// that same list.
        /// </summary>
        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            if (_transferContext == null)
            {
                return Array.Empty<ISyncOnlineFile>();
            }

            Version ver = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);
            if (ver >= DownloadTransferHelper.RTS_VERSION_3580)
            {
                foreach (TemporaryFile temporaryFile in _transferContext.TemporaryFiles)
                {
                    // Each file uses the factory given to ProcessStream, if any, and the plain
                    // visu factory otherwise.
                    ISyncOnlineFileFactory syncOnlineFileFactory = temporaryFile.ConditionalFileFactory;
                    if (syncOnlineFileFactory == null)
                    {
                        syncOnlineFileFactory = new StandardSyncVisuFileFactory();
                    }

                    // The temporary file is passed as the local filename, so GetStream later
                    // receives it back as the tag.
                    _transferContext.SyncFiles.Add(syncOnlineFileFactory.CreateSyncOnlineFile(this, guidDeviceObject, _transferContext.Application, ver, temporaryFile.TargetFile, temporaryFile.TempFile));
                }

                return _transferContext.SyncFiles;
            }

            return Array.Empty<ISyncOnlineFile>();
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // The plain overload always counts as a non-online-change transfer.
            return PrepareTransfer(guidDeviceObject, guidApplication, timing, false);
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            if (_transferContext == null)
            { // This handles the offline case, CleanUpTransfer can be called multiple times
                return;
            }

            _transferContext.DeleteTempFiles();
            // OnlineChange is true only for an online transfer that was also marked as an online
            // change.
            if (_transferContext.OnlineChange)
            {
                InvalidateIfNecessary(guidDeviceObject);
            }

            // Clearing the context makes a repeated call return early.
            _transferContext = null;
        }

        /// <summary>
        /// Returns null. Content is supplied through GetStream instead.
        /// </summary>
        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            return null;
        }

        // these values only make sense when using LegacyOnlineFileProvider
        public bool IsVisible { get => false; }

        /// <summary>
        /// Opens the temporary file read-only. The tag must be its path, as recorded for each sync
        /// file.
        /// </summary>
        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            string stTempFileName = tag as string;
            Debug.Assert(!string.IsNullOrEmpty(stTempFileName), "!string.IsNullOrEmpty(stTempFileName)");
            return new AuthFileStream(stTempFileName, FileMode.Open, FileAccess.Read);
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return PrepareTransferHelp(guidDeviceObject, guidApplication, true, bIsOnlineChange);
        }

        /// <summary>
        /// Needs an active context. The whole download stream is copied into a new temporary file,
        /// which is then recorded with its target name and optional factory. bAborted is always
        /// false and the result is always true.
        /// </summary>
        public bool ProcessStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFactory, out bool bAborted)
        {
            Debug.Assert(this._transferContext != null, "_transferContext != null");
            bAborted = false;
            string stTempFileName = APEnvironment.Engine.TemporaryFileService.GetTempFile("VisuTextListTemp");
            using (AuthFileStream os = new AuthFileStream(stTempFileName, FileMode.Create, FileAccess.Write))
            {
                downloadStream.CopyTo(os);
            }

            _transferContext.TemporaryFiles.Add(new TemporaryFile(stTempFileName, stTargetFileName, optFactory));
            return true;
        }

        public bool PrepareTransferOffline(Guid guidDeviceObject, Guid guidApplication)
        {
            // Offline preparation uses the offline download variant and never counts as an online
            // change.
            return PrepareTransferHelp(guidDeviceObject, guidApplication, false, false);
        }

        /// <summary>
        /// Always returns true, even when nothing was prepared because the runtime is old or there
        /// is no project.
        /// </summary>
        private bool PrepareTransferHelp(Guid guidDeviceObject, Guid guidApplication, bool online, bool bIsOnlineChange)
        {
            // do nothing for old RTS versions, just leave the optional sync handling
            Version ver = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            // With an older runtime the context stays as it was, so the other methods find nothing
            // to transfer.
            if (ver >= DownloadTransferHelper.RTS_VERSION_3580 && project != null)
            {
                int handle = project.Handle;
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(handle, guidApplication);
                string stApp = mosApp.Name;

                // The context is replaced before the download runs, so files recorded through
                // ProcessStream during Download go into this new context.
                this._transferContext = new TransferContext(guidApplication, stApp, online, bIsOnlineChange);

                using (TextListDownloadBase textListDownload = this.GetTextListDownload(mosApp, online))
                {
                    textListDownload.Download();
                }
            }

            return true;
        }

        /// <summary>
        /// Picks the online or offline download class; both receive this provider.
        /// </summary>
        private TextListDownloadBase GetTextListDownload(IMetaObjectStub mosApp, bool online)
        {
            if (online)
            {
                return new TextListDownloadBase.TextListDownloadSyncOnline(mosApp, this);
            }

            return new TextListDownloadBase.TextListDownloadSyncOffline(mosApp, this);
        }

        /// <summary>
        /// Treats the set as up to date unless some sync file implements ISyncOnlineFile2 and
        /// reports AlreadyUpToDate as false. Files of other types do not count.
        /// </summary>
        private void InvalidateIfNecessary(Guid guidDeviceObject)
        {
            bool bUpToDate = true;
            foreach (ISyncOnlineFile item in _transferContext.SyncFiles)
            {
                if (item is ISyncOnlineFile2 syncOnlineFile2 && !syncOnlineFile2.AlreadyUpToDate)
                {
                    bUpToDate = false;
                    break;
                }
            }

            if (!bUpToDate)
            {
                IOnlineDevice onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(guidDeviceObject);
                // Clients are invalidated only through a connected IOnlineDevice3, identified by
                // the application name.
                if (onlineDevice is IOnlineDevice3 oDev && oDev.IsConnected)
                {
                    TextListDownloadBase.TextListDownloadOnlineBase.SendInvalidateClients(oDev, this._transferContext.ApplicationName);
                }
            }
        }

        #region types

        /// <remarks>Responsible for file transfer indepentend from valid or invalid download, that's why it's not located in <see cref="TextListDownloadBase"/>.</remarks>
        private class TransferContext
        {
            /// <summary>
            /// Application, name and flags are fixed when the context is created. The two lists
            /// grow during the transfer.
            /// </summary>
            private readonly Guid _guidApplication;
            /// <summary>
            /// Temporary files written by ProcessStream, in the order they were received.
            /// </summary>
            private readonly LList<TemporaryFile> _lstTemporaryFiles = new LList<TemporaryFile>();
            /// <summary>
            /// Sync file objects built by UpdateFileInformation. CleanUpTransfer checks them to
            /// decide on invalidation.
            /// </summary>
            private readonly LList<ISyncOnlineFile> _syncOnlineFiles = new LList<ISyncOnlineFile>();
            private readonly bool _online;
            private readonly bool _onlineChange;
            private readonly string _stApplicationName;

            internal TransferContext(Guid app, string appName, bool online, bool onlineChange)
            {
                Debug.Assert(app != Guid.Empty, "app != Guid.Empty");
                Debug.Assert(!string.IsNullOrEmpty(appName), "!string.IsNullOrEmpty(appName)");
                _guidApplication = app;
                _stApplicationName = appName;
                _online = online;
                _onlineChange = onlineChange;
            }

            internal Guid Application { get => _guidApplication; }

            internal bool OnlineChange { get => _online && _onlineChange; }

            internal string ApplicationName { get => _stApplicationName; }

            internal IList<TemporaryFile> TemporaryFiles { get => _lstTemporaryFiles; }

            internal IList<ISyncOnlineFile> SyncFiles { get => _syncOnlineFiles; }

            /// <summary>
            /// Deletes each temporary file that has a non-empty path and ignores any exception. The
            /// list itself is not cleared.
            /// </summary>
            internal void DeleteTempFiles()
            {
                foreach (TemporaryFile temporaryFile in _lstTemporaryFiles)
                {
                    string stTempFile = temporaryFile.TempFile;
                    if (!string.IsNullOrEmpty(stTempFile))
                    {
                        try
                        {
                            AuthFile.Delete(stTempFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        [DebuggerDisplay("Method: {_stTemporaryFile} -> {_stTargetFile}")]
        private class TemporaryFile
        {
            private readonly string _stTemporaryFile;
            private readonly string _stTargetFile;

            /// <summary>
            /// Null when no conditional factory was given; UpdateFileInformation then uses the
            /// plain visu factory.
            /// </summary>
            private readonly ISyncOnlineFileFactory _optConditionalFileFactory;

            internal TemporaryFile(string stTemporaryFile, string stTargetFile, ISyncOnlineFileFactory optConditionalFileFactory = null)
            {
                this._stTemporaryFile = stTemporaryFile;

                this._stTargetFile = stTargetFile;

                this._optConditionalFileFactory = optConditionalFileFactory;
            }

            internal string TempFile { get => _stTemporaryFile; }

            internal string TargetFile { get => _stTargetFile; }

            internal ISyncOnlineFileFactory ConditionalFileFactory => _optConditionalFileFactory;
        }

        #endregion types
    }
}
