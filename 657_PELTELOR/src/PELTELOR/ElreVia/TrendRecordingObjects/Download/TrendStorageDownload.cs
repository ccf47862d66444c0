/*
 * Sends a local SQLite trend storage file to an online device under a given file name, reports the
 * transfer stages to an optional progress callback and deletes the local file afterwards.
 * UpdateDownload sends a file that already exists. InitialDownload first builds that file in the
 * temporary directory from an embedded template database and then hands over to the same transfer
 * code. Perform opens the file, creates the device download, starts it asynchronously and polls it
 * every 10 ms until it completes. After the poll loop it closes the stream, ends the download and
 * deletes the file. InitialDownload sets _stLocalFilePath only when the build succeeds, and both
 * of its overrides check that before calling the base.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Data.SQLite;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
    [DebuggerDisplay("UpdateDownload: {_stLocalFilePath} -> {_stTrendStorageFileName}")]
    internal class UpdateDownload : ITrendStorageDownload
    {
        /// <summary>
        /// Path of the local file that is sent; Perform deletes this file when it finishes.
        /// </summary>
        protected string _stLocalFilePath;
        /// <summary>
        /// Name the file gets on the device; it is also inserted into the progress messages.
        /// </summary>
        protected string _stTrendStorageFileName;

        internal UpdateDownload(string stLocalFilePath, string stTrendStorageFileName)
        {
            _stLocalFilePath = stLocalFilePath;
            _stTrendStorageFileName = stTrendStorageFileName;
        }

        public virtual void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb)
        {
            AuthFileStream afs = null;
            IFileDownload2 objDownload = null;
            IAsyncResult objresult = null;
            try
            {
                afs = AuthFile.Open(_stLocalFilePath, FileMode.Open);
                DownloadProgress eProgress;
                // ulBytesOldSend holds the byte count seen at the previous WriteData poll, so the
                // callback gets only the increase: polls reporting 4096 and then 10240 produce
                // callbacks with 4096 and then 6144.
                long ulBytesSend = 0, ulBytesTotal = -1, ulBytesOldSend = 0;

                objDownload = onlineDevice.CreateFileDownload(afs, _stTrendStorageFileName) as IFileDownload2;

                // the trend storage "file download" does not need to be checked!
                if (objDownload is ICheckedFileTransfer)
                {
                    ((ICheckedFileTransfer)objDownload).DisableCheckedFileTransfer();
                }

                // No completion callback is passed; completion is detected only by polling the
                // wait handle below.
                objresult = objDownload.BeginDownload(true, null, null);
                // Each pass waits up to 10 ms; the loop ends as soon as the handle is signalled,
                // so a stage that starts and finishes between two polls is never reported.
                while (!objresult.AsyncWaitHandle.WaitOne(10, false))
                {
                    objDownload.GetProgress(objresult, out eProgress, out ulBytesSend, out ulBytesTotal);

                    switch (eProgress)
                    {
                        case DownloadProgress.ReadFlagsAndSize:
                            if (null != cb)
                            {
                                cb.TaskProgress(Strings.ReadingFileInfo, 0);
                            }
                            break;

                        case DownloadProgress.CreateFile:
                            if (null != cb)
                            {
                                cb.TaskProgress(string.Format(Strings.DownloadTrendStorageInitialize, _stTrendStorageFileName), 0);
                            }
                            break;

                        case DownloadProgress.WriteData:
                            if (null != cb)
                            {
                                // Only this stage passes a byte amount; every other stage passes
                                // 0, so the callback can add up the increments to get the bytes
                                // written.
                                cb.TaskProgress(string.Format(Strings.DownloadTrendStorageDownload, _stTrendStorageFileName), (int)(ulBytesSend - ulBytesOldSend));
                            }
                            ulBytesOldSend = ulBytesSend;
                            break;

                        case DownloadProgress.Close:
                            if (null != cb)
                            {
                                cb.TaskProgress(string.Format(Strings.DownloadTrendStorageFinish, _stTrendStorageFileName), 0);
                            }
                            break;

                        default:
                            break;
                    }

                    // Pumps pending window messages on this thread so the UI keeps responding
                    // while the loop blocks.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // The failure is shown to the user, not rethrown; execution still reaches
                // EndDownload and the delete below.
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
            }
            finally
            {
                if (null != afs)
                {
                    // The stream is closed before EndDownload is called.
                    afs.Close();
                }
            }

            // This call is outside the try block, so an exception thrown by EndDownload reaches
            // the caller and the temporary file is not deleted.
            if (null != objDownload && null != objresult)
            {
                objDownload.EndDownload(objresult);
            }

            // the temporary file is not needed anymore
            AuthFile.Delete(_stLocalFilePath);
        }

        public string TrendStorageFileName
        {
            get
            {
                return _stTrendStorageFileName;
            }
        }

        /// <summary>
        /// Each call opens a new stream on the local file, and the caller must close it. After
        /// Perform has deleted the file, opening it with FileMode.Open fails.
        /// </summary>
        public virtual FileStream GetFileStream()
        {
            return new AuthFileStream(_stLocalFilePath, FileMode.Open);
        }
    }

    /// <summary>
    /// Starts without a local file; Perform and GetFileStream each build a new one from the
    /// embedded template before delegating to the base class.
    /// </summary>
    [DebuggerDisplay("InitialDownload: -> {_trendRecordingObject.TrendStorageFileName}")]
    internal sealed class InitialDownload : UpdateDownload, ITrendStorageDownload
    {
        private readonly TrendRecordingObject _trendRecordingObject;
        /// <summary>
        /// Page size for the new database; when it has a value, the Version1_PageSize file name is
        /// used and the page size is applied while the file is built.
        /// </summary>
        private readonly int? _iPageSize;

        internal InitialDownload(TrendRecordingObject trendRecordingObject, int? iPageSize)
            : base(null, null)
        {
            Debug.Assert(null != trendRecordingObject, "trendRecordingObject != null");

            _trendRecordingObject = trendRecordingObject;
            _iPageSize = iPageSize;
            if (null != _iPageSize)
            {
                _stTrendStorageFileName = _trendRecordingObject.GetTrendStorageFileName(ETrendStorageVersionsIncompatibleChanges.Version1_PageSize);
            }
            else
            {
                _stTrendStorageFileName = _trendRecordingObject.TrendStorageFileName;
            }
        }

        /// <summary>
        /// Copies the template and then creates TblTrendData, TblVersion and the page size,
        /// refreshing TblRootPages last. _stLocalFilePath is set only on success, and after a
        /// failure it is null.
        /// </summary>
        internal void CreateLocalTrendStorageFile(string stDirectory)
        {
            Assembly a;
            Stream sEmbeddedBase;
            a = Assembly.GetAssembly(GetType());
            sEmbeddedBase = a.GetManifestResourceStream("PELTELOR.ElreVia.TrendRecordingObjects.Resources.TrendStorage.sqlite");
            
            // The local copy has the same name as the target on the device, inside stDirectory.
            string stFilePath = Path.Combine(stDirectory, _stTrendStorageFileName);
            SQLiteConnection con = null;
            try
            {
                // FileMode.Create overwrites a file of the same name left in the directory by an
                // earlier run.
                using (AuthFileStream afsTrendStorage = new AuthFileStream(stFilePath, FileMode.Create, FileAccess.Write))
                {
                    int nCount = 0;
                    byte[] arData = new byte[4096];

                    // Copies the template in 4096-byte chunks until Read returns 0 at end of
                    // stream.
                    while ((nCount = sEmbeddedBase.Read(arData, 0, 4096)) != 0)
                    {
                        afsTrendStorage.Write(arData, 0, nCount);
                    }
                }

                // The connection is opened only after the using block has disposed the write
                // stream, so SQLite sees the complete copy.
                con = StorageUpdater.TrendStorageUpdater.OpenConnection(stFilePath);
                StorageUpdater.TrendStorageUpdater.CreateTblTrendData(con, _trendRecordingObject.MaxNumberOfVariables);
                StorageUpdater.TrendStorageUpdater.CreateTblVersion(con);
                if (null != _iPageSize)
                {
                    StorageUpdater.TrendStorageUpdater.SetPageSize(con, _iPageSize);
                }
                // Runs last because SetPageSize vacuums the database, which can move tables to
                // other root pages; TblRootPages then matches the final layout.
                StorageUpdater.TrendStorageUpdater.UpdateTblRootPages(con);
                // CloseConnection returns null, so the second call in the finally block does
                // nothing after a successful build.
                con = StorageUpdater.TrendStorageUpdater.CloseConnection(con);

                Thread.Sleep(10);

                _stLocalFilePath = stFilePath;
            }
            catch (Exception ex)
            {
                _stLocalFilePath = null;
                APEnvironment.MessageService.Error(ex.Message, string.Empty);
            }
            finally
            {
                if (null != sEmbeddedBase)
                {
                    sEmbeddedBase.Close();
                }
                // After a failure this closes a connection that was still open; after success con
                // is already null.
                con = StorageUpdater.TrendStorageUpdater.CloseConnection(con);
            }
        }

        public override void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb)
        {
            // The file is rebuilt in the temporary directory on every call; if the build failed,
            // the error has already been shown and nothing is sent.
            CreateLocalTrendStorageFile(Utilities.TemporaryPath);
            if (null == _stLocalFilePath)
            {
                return;
            }
            base.Perform(onlineDevice, cb);
        }

        public override FileStream GetFileStream()
        {
            // Unlike Perform, a failed build throws here, because a stream must be returned.
            CreateLocalTrendStorageFile(Utilities.TemporaryPath);
            if (null == _stLocalFilePath)
            {
                throw new InvalidOperationException("The local trend storage file could not be created.");
            }
            return base.GetFileStream();
        }
    }
}
