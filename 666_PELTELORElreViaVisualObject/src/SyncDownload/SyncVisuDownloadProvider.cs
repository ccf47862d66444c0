/*
 * Feeds visualization files into a device's synchronized online file transfer and removes the
 * temporary copies afterwards. PrepareTransfer or PrepareTransferOffline looks for the single
 * visual manager object of the application, creates the shared _transferContext and runs a visu
 * download that is given this provider. ProcessStream copies each stream it receives into a
 * temporary file and records it in that context. UpdateFileInformation turns the recorded files
 * into sync files, and GetStream opens the temporary path passed as its tag. CleanUpTransfer
 * deletes the temporaries, may tell connected clients to invalidate, and clears the context.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualObject.SyncDownload
{
    [TypeGuid("{D15EA80E-C894-452E-BEAA-EE6A633444EA}")]
    sealed class SyncVisuDownloadProvider : ISyncOnlineFileProvider2, IVisuDownloadProcessor, ISyncOnlineFileProviderWithOfflineSupport
    {
        public string Name
        {
            get { return Strings.VisuDownload_SyncProviderName; }
        }

        public bool IsUpToDate(Guid guidDeviceObject)
        {
            return false;
        }

        public IList<ISyncOnlineFile> UpdateFileInformation(Guid guidDeviceObject)
        {
            if (_transferContext == null) return null;

            // Sync files are built only for devices whose runtime version, read from the device
            // description, is at least RTS_VERSION_3580; older devices get null.
            var deviceVersion = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);
            if (deviceVersion >= DownloadTransferHelper.RTS_VERSION_3580)
            {
                foreach (var temporaryFile in _transferContext.TemporaryFiles)
                {
                    // A factory that came with the stream takes precedence; otherwise the standard
                    // visu file factory builds the entry.
                    ISyncOnlineFileFactory fileFactory = temporaryFile.ConditionalFileFactory ?? new StandardSyncVisuFileFactory();
                    // Appends to the context list that the invalidation check in CleanUpTransfer
                    // later inspects.
                    _transferContext.SyncFiles.Add(fileFactory.CreateSyncOnlineFile(this,
                                                                                    guidDeviceObject,
                                                                                    _transferContext.Application,
                                                                                    deviceVersion,
                                                                                    temporaryFile.TargetFile,
                                                                                    temporaryFile.TempFile));
                }
                return _transferContext.SyncFiles;
            }

            return null;
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing)
        {
            // Plain preparation is treated as an online transfer that is not an online change.
            return this.PrepareTransfer(guidDeviceObject, guidApplication, timing, false);
        }

        public void CleanUpTransfer(Guid guidDeviceObject, Guid guidApplication)
        {
            if (_transferContext == null) return;

            // Temporary files go first; the sync file list stays available for the invalidation
            // check below.
            _transferContext.DeleteTempFiles();

            // OnlineChange holds only when the transfer was prepared online and flagged as an
            // online change.
            if (_transferContext.OnlineChange)
                this.InvalidateIfNecessary(guidDeviceObject);

            // After this, UpdateFileInformation and CleanUpTransfer return early until the next
            // preparation.
            _transferContext = null;
        }

        public FileStream GetFileStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            return null;
        }

        public bool IsVisible
        {
            get { return false; }
        }

        public Stream GetStream(Guid guidDeviceObject, Guid guidApplication, string stFileName, object tag)
        {
            // The tag carries the temporary file path recorded when the stream was processed; it
            // is opened read only.
            var tmpFileName = tag as string;
            Debug.Assert(!String.IsNullOrEmpty(tmpFileName), "!string.IsNullOrEmpty(stTempFileName)");
            return new AuthFileStream(tmpFileName, FileMode.Open, FileAccess.Read);
        }

        public bool PrepareTransfer(Guid guidDeviceObject, Guid guidApplication, SyncOnlineFileTiming timing, bool bIsOnlineChange)
        {
            return this.PrepareTransferHelp(guidDeviceObject, guidApplication, true, bIsOnlineChange);
        }

        public bool ProcessStream(IProgressCallback cb, Stream downloadStream, string stLocalFileName, string stTargetFileName, ISyncOnlineFileFactory optFactory, out bool bAborted)
        {
            // A transfer must have been prepared, because the temporary file is recorded in the
            // context.
            Debug.Assert(this._transferContext != null, "_transferContext != null");

            bAborted = false;
            // The whole download stream is copied into a fresh temporary file, which the using
            // block closes before the file is recorded.
            string stTempFile = ((IEngine8)APEnvironment.Engine).TemporaryFileService.GetTempFile("VisuDownloadTemp");
            using (var fs = new AuthFileStream(stTempFile, FileMode.Create, FileAccess.Write))
            {
                downloadStream.CopyTo(fs);
            }

            // Keeps the temporary path, target name and optional factory together for
            // UpdateFileInformation and for deletion at cleanup; this method never reports an
            // abort.
            this._transferContext.TemporaryFiles.Add(new TemporaryFile(stTempFile, stTargetFileName, optFactory));
            return true;
        }

        public bool PrepareTransferOffline(Guid guidDeviceObject, Guid guidApplication)
        {
            return this.PrepareTransferHelp(guidDeviceObject, guidApplication, false, false);
        }

        bool PrepareTransferHelp(Guid guidDeviceObject, Guid guidApplication, bool online, bool bIsOnlineChange)
        {
            var deviceVersion = DownloadTransferHelper.GetRtsVersionFromDevdesc(guidDeviceObject);
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            // An older runtime or a missing primary project prepares nothing, yet the method still
            // returns true.
            if (deviceVersion >= DownloadTransferHelper.RTS_VERSION_3580 && project != null)
            {
                int pProject = project.Handle;
                var objs = APEnvironment.ObjectManagerUtilities.GetAllObjects(pProject, typeof(IVisualManagerObject), guidApplication);
                // Exactly one visual manager object below the application is required; with none
                // or several, the context is not replaced.
                if (objs.Count == 1 && objs[0] is VisualManagerObject) 
                {
                    var vmo = (VisualManagerObject) objs[0];
                    // The context is created before the download runs, so that streams processed
                    // during the download have a place to be recorded.
                    _transferContext = new TransferContext(guidApplication, vmo.ApplicationName, online, bIsOnlineChange);
                    // The download object is disposed as soon as Download returns.
                    using (var visuDownload = GetVisuDownload(vmo, online))
                    {
                        visuDownload.Download();
                    }
                }
            }

            return true;
        }

        VisuDownloadBase GetVisuDownload(VisualManagerObject vmo, bool online)
        {
            // The online flag alone decides between the online and the offline download variant.
            if (online)
                return new VisuDownloadSyncOnline(vmo, this);
            else
                return new VisuDownloadSyncOffline(vmo, this);
        }

        void InvalidateIfNecessary(Guid guidDeviceObject)
        {            
            // Stays true only while every sync file that implements ISyncOnlineFile2 is already up
            // to date; files without that interface are not counted.
            var newFiles = true;
            foreach (ISyncOnlineFile syncFile in _transferContext.SyncFiles)
            {
                ISyncOnlineFile2 sf2 = syncFile as ISyncOnlineFile2;
                if (sf2 != null && !sf2.AlreadyUpToDate)
                {
                    newFiles = false;
                    break;
                }
            }

            // Clients are told to invalidate only when some file changed and the device is
            // connected.
            if (!newFiles)
            {
                var onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(guidDeviceObject) as IOnlineDevice3;
                if (onlineDevice != null && onlineDevice.IsConnected)
                {
                    VisuDownloadOnlineBase.SendInvalidateClients(onlineDevice, _transferContext.ApplicationName);
                }                
            }
        }

        TransferContext _transferContext;
        class TransferContext
        {
            private readonly Guid _guidApplication;
            private readonly bool _online;
            private readonly bool _onlineChange;
            private readonly string _stApplicationName;
            /// <summary>
            /// Temporary files in the order ProcessStream added them.
            /// </summary>
            private readonly LList<TemporaryFile> _lstTemporaryFiles = new LList<TemporaryFile>();
            private readonly LList<ISyncOnlineFile> _syncOnlineFiles = new LList<ISyncOnlineFile>();

            internal TransferContext(Guid app, string appName, bool online, bool onlineChange)
            {
                Debug.Assert(app != Guid.Empty, "app != Guid.Empty");
                Debug.Assert(!String.IsNullOrEmpty(appName), "!string.IsNullOrEmpty(appName)");

                _guidApplication = app;
                _stApplicationName = appName;
                _online = online;
                _onlineChange = onlineChange;
            }

            internal Guid Application
            {
                get { return _guidApplication; }
            }

            internal bool OnlineChange 
            { 
                get { return _online && _onlineChange; }
            }

            internal string ApplicationName
            {
                get { return _stApplicationName; }
            }

            internal IList<TemporaryFile> TemporaryFiles
            {
                get { return _lstTemporaryFiles; }
            }

            internal IList<ISyncOnlineFile> SyncFiles 
            {
                get { return _syncOnlineFiles; }
            }

            /// <summary>
            /// Empty paths are skipped, and a failed delete is swallowed so that cleanup goes on
            /// with the remaining files.
            /// </summary>
            internal void DeleteTempFiles()
            {
                foreach (TemporaryFile tmp in _lstTemporaryFiles)
                {
                    string tmpFile = tmp.TempFile;
                    if (!String.IsNullOrEmpty(tmpFile))
                    {
                        try
                        {
                            AuthFile.Delete(tmpFile);
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }

        [DebuggerDisplay("Method: {_stTemporaryFile} -> {_stTargetFile}")]
        class TemporaryFile
        {
            private readonly string _stTemporaryFile;
            private readonly string _stTargetFile;
            /// <summary>
            /// Null when the stream came without a factory, in which case UpdateFileInformation
            /// falls back to the standard factory.
            /// </summary>
            private readonly ISyncOnlineFileFactory _optConditionalFileFactory = null;

            internal TemporaryFile(string stTemporaryFile, string stTargetFile, ISyncOnlineFileFactory optConditionalFileFactory = null)
            {
                _stTemporaryFile = stTemporaryFile;
                _stTargetFile = stTargetFile;
                _optConditionalFileFactory = optConditionalFileFactory;
            }

            internal string TempFile
            {
                get { return _stTemporaryFile; }
            }

            internal string TargetFile
            {
                get { return _stTargetFile; }
            }

            internal ISyncOnlineFileFactory ConditionalFileFactory
            {
                get { return _optConditionalFileFactory; }
            }
        }
    }
}
