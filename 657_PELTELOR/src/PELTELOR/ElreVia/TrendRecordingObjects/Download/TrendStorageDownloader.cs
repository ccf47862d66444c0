/*
 * Decides, for each trend recording object, whether its trend storage file on the device must be
 * replaced by a fresh one or upgraded in place, and then runs the resulting downloads.
 * CollectDownloads lists the device root directory over a shared directory service connection.
 * GetDirectoryEntriesCB matches the .sqlite and .sqlite.metadata names it finds against each
 * object's expected file names, trying the newest storage version first. When metadata exists, it
 * is uploaded and parsed, and for storage version 2 or higher the data file is copied locally and
 * patched by updaters. _trendRecordingObjects and _lstDownloads carry state from collection to
 * evaluation, and DownloadTrendStorageFiles then performs everything that was queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;
using PELTELOR.ElreVia.TrendRecordingObjects.StorageUpdater;

namespace PELTELOR.ElreVia.TrendRecordingObjects.Download
{
   /// <summary>
   /// Downloads all required TrendStorage files to the device.
   /// </summary>
   internal class TrendStorageDownloader : TrendStorageDownloaderBase
   {
      /// <summary>
      /// Resolved once in the constructor from the device's object guid. Every upload, directory
      /// query and download in this class goes through it.
      /// </summary>
      private readonly IOnlineDevice3 _onlineDevice;

      /// <summary>
      /// Snapshot taken by the latest CollectDownloads call. GetDirectoryEntriesCB iterates it, so
      /// it must be set before the listing is evaluated.
      /// </summary>
      private TrendRecordingObject[] _trendRecordingObjects;
      /// <summary>
      /// Recreated on each CollectDownloads call, filled by GetDirectoryEntriesCB, and returned to
      /// the caller as the download list.
      /// </summary>
      private List<ITrendStorageDownload> _lstDownloads;

      /// <summary>
      /// Creates a TrendStorageDownloader.
      /// </summary>
      /// <param name="stRootDirectory">A Root directory on the device, where the files are stored.</param>
      /// <param name="bSupportsSynchronizedFileTransfer">True if the device profile contains the element "SupportsSynchronizedFileTransfer".</param>
      /// <param name="device">The online device this DirectoryFunctionService is updated for.</param>
      internal TrendStorageDownloader(string stRootDirectory, bool bSupportsSynchronizedFileTransfer, IDeviceObject5 device)
         : base(stRootDirectory, bSupportsSynchronizedFileTransfer, device)
      {
         Debug.Assert(device != null, "device != null");

         // The direct cast throws InvalidCastException if the online device object does not
         // implement IOnlineDevice3.
         _onlineDevice = (IOnlineDevice3)APEnvironment.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid);
      }

      /// <summary>
      /// Download all required TrendStorage files to the device.
      /// </summary>
      /// <param name="trendRecordingManager">The TrendRecordingManager object, where all TrendRecording
      /// Objects are collected from.</param>
      /// <param name="nProjectHandle">Project handle of project to be downloaded.</param>
      /// <param name="gdAppl">The Guid of an application that is needed to understand the structure  of a
      /// stored data packet for the offline modified data.</param>
      internal void DownloadTrendStorageFiles(TrendRecordingManagerObject trendRecordingManager, int nProjectHandle,
         Guid gdAppl)
      {
         // Collection finishes before this progress operation starts. The directory evaluation and
         // any table updates therefore run under their own lengthy operation, not this one.
         IEnumerable<ITrendStorageDownload> lstDownloads = CollectDownloads(trendRecordingManager, nProjectHandle, gdAppl);
         IProgressCallback engineProgressCallback = null;

         try
         {
            engineProgressCallback = APEnvironment.Engine.StartLengthyOperation();

            // Every download receives the same online device and progress callback, in the order
            // the downloads were collected.
            foreach (ITrendStorageDownload dwn in lstDownloads)
               dwn.Perform(_onlineDevice, engineProgressCallback);
         }
         finally
         {
            // The callback is finished even when a download throws; the exception still propagates
            // to the caller.
            if (engineProgressCallback != null)
               engineProgressCallback.Finish();
         }
      }

      /// <summary>
      /// Copies the metadata file into memory and reads two decimal numbers from it: the storage
      /// version before the first semicolon and the column count of the trend data table after it.
      /// Both outputs stay 0 if the file is empty.
      /// </summary>
      private void UploadTrendStorageMetaDataFile(string stMetaDataFilename,
                                                  out int iTrendStorageVersion,
                                                  out int iCountColumnsTblTrendData)
      {
         iTrendStorageVersion = 0;
         iCountColumnsTblTrendData = 0;

         MemoryStream ms = new MemoryStream();

         // A non-empty root directory is prefixed with the platform separator; with an empty root
         // the bare name is used.
         if (!string.IsNullOrEmpty(_stRootDirectory))
            stMetaDataFilename = string.Format("{0}{1}{2}", _stRootDirectory, Path.DirectorySeparatorChar, stMetaDataFilename);

         IFileUpload fileUpload = _onlineDevice.CreateFileUpload(ms, stMetaDataFilename);

         // Polls every 100 ms while pumping Windows Forms messages so the UI keeps responding.
         // EndUpload sits in finally, so it also runs if the wait loop is left by an exception.
         IAsyncResult async = fileUpload.BeginUpload(true, null, null);
         try
         {
            while (!async.IsCompleted)
            {
               System.Windows.Forms.Application.DoEvents();
               System.Threading.Thread.Sleep(100);
            }
         }
         finally
         {
            if (fileUpload != null)
               fileUpload.EndUpload(async);
         }

         // Rewinds before reading, because filling the stream moved its position to the end.
         ms.Seek(0, SeekOrigin.Begin);
         byte[] imBuffer = new byte[ms.Length];
         ms.Read(imBuffer, 0, (int)ms.Length);

         // Each byte is taken as a decimal digit without validation. For example, "3;12"
         // accumulates 3 into the version, then 1 and 2 into the column count, giving 12. Bytes
         // after any later semicolon keep adding to the column count.
         bool bWaitForSemicolon = true;
         bool bWaitForColon = true;
         for (int i = 0; i < imBuffer.Length; i++)
         {
            if (';' == imBuffer[i])
            {
               bWaitForSemicolon = false;
               bWaitForColon = true;
            }
            else if (bWaitForSemicolon)
               iTrendStorageVersion = (10 * iTrendStorageVersion) + (imBuffer[i] - '0');
            else if (bWaitForColon)
               iCountColumnsTblTrendData = (10 * iCountColumnsTblTrendData) + (imBuffer[i] - '0');
         }
      }

      #region First part of downloading TrendStorage files
      /// <summary>
      /// Returns a list of all TrendStorage files that need to be downloaded.
      /// </summary>
      /// <param name="trendRecordingManager">The TrendRecordingManager object, where all TrendRecording
      /// Objects are collected from.</param>
      /// <param name="nProjectHandle">Project handle of project to be downloaded.</param>
      /// <param name="gdAppl">The Guid of an application that is needed to understand the structure  of a
      ///  stored data packet for the offline modified data.</param>
      /// <returns>A list of all TrendRecordingObject TrendStorage files needed to be downloaded.</returns>
      internal override IEnumerable<ITrendStorageDownload> CollectDownloads(TrendRecordingManagerObject trendRecordingManager, int nProjectHandle, Guid gdAppl)
      {
         // A fresh list means an earlier call's results are never reused. With no objects, or when
         // the listing fails before evaluation, the returned list is empty.
         _lstDownloads = new List<ITrendStorageDownload>();

         List<TrendRecordingObject> lstTrendRecordingObjects = trendRecordingManager.CollectTrendRecordingObjects();
         _trendRecordingObjects = lstTrendRecordingObjects.ToArray();

         if (_trendRecordingObjects != null && _trendRecordingObjects.Length > 0)
         {
            APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, gdAppl);

            IDirectoryFunctionService directoryFunctionService = _onlineDevice.CreateDirFunctionService();
            try
            {
               // On success the connection stays open here, and GetDirectoryEntriesCB disconnects
               // it in its finally block. Only if CheckTrendStorageFileExist throws does this code
               // disconnect before rethrowing.
               _onlineDevice.SharedConnect(directoryFunctionService);
               try
               {
                  CheckTrendStorageFileExist(directoryFunctionService);
               }
               catch
               {
                  _onlineDevice.SharedDisconnect(directoryFunctionService);
                  throw;
               }
            }
            catch (Exception ex)    // Ok, let's catch all!
            {
               // Any failure, including the 10-second listing timeout, is shown to the user and
               // swallowed. The caller then gets whatever downloads were already queued.
               APEnvironment.MessageService.Error(ex.Message, string.Empty, null);
            }
         }

         return _lstDownloads;
      }

      #region Upload
      /// <summary>
      /// Copies a trend storage file from the device to its local file name, reporting progress
      /// through cb, and returns that local path. GetLocalFileName is applied to the same device
      /// name that the updater bundle uses, so the updaters work on this copy.
      /// </summary>
      private string UploadTrendStorageFile(string stFilenameOnPlc, IProgressCallback cb)
      {
         UploadProgress uploadProgress = default(UploadProgress);

         string stLocalFileName = TrendStorageDownloaderBase.GetLocalFileName(stFilenameOnPlc);

         AuthFileStream fs = new AuthFileStream(stLocalFileName, FileMode.Create);
         long lBytesDone = 0;
         long lBytesTotal = -1;
         long lBytesOld = 0;
         bool bFirstCall = true;
         string stFilenameOnPlc2 = stFilenameOnPlc;
         // With synchronized file transfer the device path is the root directory, a forward slash
         // and the name; otherwise the bare name is sent.
         if (_bSupportsSynchronizedFileTransfer)
            stFilenameOnPlc2 = string.Format("{0}/{1}", _stRootDirectory, stFilenameOnPlc);

         IFileUpload2 fileUpload = _onlineDevice.CreateFileUpload(fs, stFilenameOnPlc2) as IFileUpload2;

         // Exists a host path to store the file?
         IFileUpload3 fileUpload3 = fileUpload as IFileUpload3;
         // A host path is set only when the upload object also supports IFileUpload3.
         if (fileUpload3 != null)
            fileUpload3.SetHostPath(stLocalFileName);

         IAsyncResult async =
            fileUpload.BeginUpload(true, null, null);
         try
         {
            cb.NextTask(stFilenameOnPlc, 1, string.Empty);
            // Waits in 10 ms slices. On each pass it reads the upload phase and byte counts, maps
            // them to a progress message, and pumps UI messages.
            while (!async.AsyncWaitHandle.WaitOne(10, false))
            {
               fileUpload.GetProgress(async, out uploadProgress, out lBytesDone, out lBytesTotal);
               switch (uploadProgress)
               {
                  case UploadProgress.ReadingFileInfo:
                     cb.TaskProgress(Strings.ReadingFileInfo, 0);
                     break;

                  case UploadProgress.Initialize:
                     cb.TaskProgress(String.Format(Strings.UploadTrendStorageInitialize, stFilenameOnPlc), 0);
                     break;

                  case UploadProgress.Upload:
                     // On the first Upload phase the task is restarted with the byte total as its
                     // size. After that each report passes only the bytes added since the previous
                     // pass; for example, totals of 400 and then 1000 report 400 and then 600.
                     if (bFirstCall)
                     {
                        cb.NextTask(stFilenameOnPlc, (int)lBytesTotal, " bytes");
                        bFirstCall = false;
                     }
                     cb.TaskProgress(String.Format(Strings.UploadTrendStorageUpload, stFilenameOnPlc), (int)(lBytesDone - lBytesOld));
                     lBytesOld = lBytesDone;
                     break;

                  case UploadProgress.Finished:
                     cb.TaskProgress(String.Format(Strings.UploadTrendStorageFinish, stFilenameOnPlc), 0);
                     break;
               }
               System.Windows.Forms.Application.DoEvents();
            }
         }
         catch (Exception ex)
         {
            async = null;
            throw ex;
         }
         finally
         {
            if (fs != null)
               fs.Close();
         }
         // Reached only when the wait loop ends normally. By then the file stream has already been
         // closed by the finally block.
         fileUpload.EndUpload(async);

         return stLocalFileName;
      }
      #endregion

      #region Summing up the downloads
      /// <summary>
      /// Checks a single storage version. The object supplies the data file name for that version,
      /// and the metadata name is looked up only if the data file is in the listing. The method
      /// returns true on a data file match even when the metadata is absent, and in that case
      /// stTrendStorageMetaDataFileName stays null.
      /// </summary>
      private bool ExistsTrendRecordingFileOnPlc(TrendRecordingObject trendRecordingObject,
                                                 Dictionary<string, object> htAllFilesOnPlc,
                                                 ETrendStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange,
                                                 out string stTrendStorageFileName,
                                                 out string stTrendStorageMetaDataFileName)
      {
         bool bRetVal = false;
         stTrendStorageFileName = null;
         stTrendStorageMetaDataFileName = null;

         object objDummy = null;
         string stTrendStorageFileNameHelper = trendRecordingObject.GetTrendStorageFileName(eVersionOfIncompatibleChange);
         if (htAllFilesOnPlc.TryGetValue(stTrendStorageFileNameHelper, out objDummy))
         {
            bRetVal = true;
            stTrendStorageFileName = stTrendStorageFileNameHelper;

            stTrendStorageFileNameHelper = trendRecordingObject.GetTrendStorageMetaDataFileName(eVersionOfIncompatibleChange);
            if (htAllFilesOnPlc.TryGetValue(stTrendStorageFileNameHelper, out objDummy))
               stTrendStorageMetaDataFileName = stTrendStorageFileNameHelper;
         }

         return bRetVal;
      }

      /// <summary>
      /// Walks versions downward from the newest and stops at the first one whose data file is on
      /// the device. If the newest value is 2, it tries 2, then 1, then 0. It returns false once
      /// the value drops below zero.
      /// </summary>
      private bool ExistsTrendRecordingFileOnPlc(ETrendStorageVersionsIncompatibleChanges eNewestTrendStorageFileVersion,
                                                 TrendRecordingObject trendRecordingObject,
                                                 Dictionary<string, object> htAllFilesOnPlc,
                                                 out string stTrendStorageFileName,
                                                 out string stTrendStorageMetaDataFileName)
      {
         bool bRetVal = false;
         stTrendStorageFileName = null;
         stTrendStorageMetaDataFileName = null;

         // This loop detemines, if there is a matching storage object for the given trendRecordingObject
         ETrendStorageVersionsIncompatibleChanges eVersionOfCurrentSearch = eNewestTrendStorageFileVersion;
         while (!bRetVal && 0 <= (int)eVersionOfCurrentSearch)
         {
            bRetVal = ExistsTrendRecordingFileOnPlc(trendRecordingObject, htAllFilesOnPlc, eVersionOfCurrentSearch,
                                                    out stTrendStorageFileName, out stTrendStorageMetaDataFileName);
            if (!bRetVal)
               eVersionOfCurrentSearch--;
         }

         return bRetVal;
      }

      /// <summary>
      /// Evaluates a completed directory listing in two passes. The first pass builds the set of
      /// storage file names on the device. The second decides, for each trend recording object,
      /// whether it needs a new file, an in-place update or nothing. This method owns the end of
      /// the shared connection and disconnects it in every case.
      /// </summary>
      private void GetDirectoryEntriesCB(IAsyncResult asyncResult)
      {
         IDirectoryFunctionService asyncState = asyncResult.AsyncState as IDirectoryFunctionService;

         IProgressCallback engineProgressCallback = null;

         try
         {
            // evaluate list of all files of the root directory
            IDirInfo[] dirInfos = asyncState.EndGetDirectoryInfo(asyncResult);

            // Used as a set; only the keys matter.
            Dictionary<string, object> htAllFilesOnPlc = new Dictionary<string, object>();

            // Ok, I need 2 loops: With this first loop all files on the plc will be collected.
            if (dirInfos != null)
            {
               for (int i = 0; i < dirInfos.Length; i++)
               {
                  try
                  {
                     if (dirInfos[i].Name != null)
                     {
                        // Only names ending in .sqlite or .sqlite.metadata are kept. A duplicate
                        // name makes Add throw ArgumentException, which is ignored, so the first
                        // entry stands.
                        if (dirInfos[i].Name.EndsWith(".sqlite")
                           || dirInfos[i].Name.EndsWith(".sqlite.metadata"))
                        {
                           htAllFilesOnPlc.Add(dirInfos[i].Name, null);
                        }
                     }
                  }
                  catch (ArgumentException)
                  { }
               }
            }

            // With this second loop the TrendStorage files, that need to be downloaded will be determined
            if (_trendRecordingObjects != null)
            {
               // Started only when objects exist, and finished in the finally block together with
               // the disconnect.
               engineProgressCallback = APEnvironment.Engine.StartLengthyOperation();
               for (int t = 0; t < _trendRecordingObjects.Length; t++)
               {
                  // An object without a storage file name gets no download at all.
                  if (!string.IsNullOrEmpty(_trendRecordingObjects[t].TrendStorageFileName))
                  {
                     // Does a needed version of a TrendStorage file already exist on the the device?
                     bool bNewDownload = false;
                     bool bTableUpdated = false;
                     string stLocalFilename2 = null;
                     ETrendStorageVersionsIncompatibleChanges eNewestTrendStorageFileVersion = NewestTrendStorageFileVersion;
                     string stTrendStorageFileName = null;
                     string stTrendStorageMetaDataFileName = null;
                     // There are four outcomes. No match on any version queues a new download. A
                     // match whose metadata reports a version below 2 also queues a new download.
                     // A version of 2 or higher may queue an update. A match without metadata
                     // leaves both flags false, so nothing is queued for that object.
                     if (ExistsTrendRecordingFileOnPlc(eNewestTrendStorageFileVersion, _trendRecordingObjects[t], htAllFilesOnPlc,
                                                       out stTrendStorageFileName,
                                                       out stTrendStorageMetaDataFileName))
                     {
                        if (!string.IsNullOrEmpty(stTrendStorageMetaDataFileName))
                        {
                           int iTrendStorageVersion = 0;
                           int iCountColumnsTblTrendData = 0;
                           UploadTrendStorageMetaDataFile(stTrendStorageMetaDataFileName, out iTrendStorageVersion, out iCountColumnsTblTrendData);

                           // The parsed integer is cast to the enum without a range check, and the
                           // comparisons below work on its integer value.
                           ETrendStorageVersions eTrendStorageVersion = (ETrendStorageVersions)iTrendStorageVersion;
                           // Versions below 2 are not upgraded in place; those objects get a
                           // complete new download instead.
                           if (2 <= (int)eTrendStorageVersion)
                           {
                              stLocalFilename2 = TrendStorageDownloaderBase.GetLocalFileName(stTrendStorageFileName);

                              TrendStorageUpdaterBundle trendStorageUpdaterBundle = new TrendStorageUpdaterBundle(stLocalFilename2);

                              // The table is enlarged when it has fewer columns than the variable
                              // count plus one. With 5 variables, 5 columns need enlarging and 6
                              // do not.
                              if (iCountColumnsTblTrendData < _trendRecordingObjects[t].MaxNumberOfVariables + 1)
                                 trendStorageUpdaterBundle.AddTblTrendDataEnlarger(iCountColumnsTblTrendData, _trendRecordingObjects[t].MaxNumberOfVariables);
                              // Each check adds an updater only when the packet uses that feature
                              // and the stored version predates it. A file at version 4 can
                              // receive only the version 5 and version 6 updaters.
                              if ((int)eTrendStorageVersion < 3)
                              {
                                 if (UsesVariablesWithDescription(_trendRecordingObjects[t].Packet))
                                    trendStorageUpdaterBundle.Add(ETrendStorageVersions.Version3_TblTrendConfiguration);
                              }
                              if ((int)eTrendStorageVersion < 4)
                              {
                                 if (UsesVariablesWithAttachedYAxis(_trendRecordingObjects[t].Packet))
                                    trendStorageUpdaterBundle.Add(ETrendStorageVersions.Version4_TblDiagramConfiguration);
                              }
                              if ((int)eTrendStorageVersion < 5)
                              {
                                 if (UsesVariablesWithLineProperties(_trendRecordingObjects[t].Packet))
                                    trendStorageUpdaterBundle.Add(ETrendStorageVersions.Version5_TblTrendConfiguration);
                              }
                              if ((int)eTrendStorageVersion < 6)
                              {
                                 if (UsesVariablesWithAreaChartProperties(_trendRecordingObjects[t].Packet))
                                    trendStorageUpdaterBundle.Add(ETrendStorageVersions.Version6_TblTrendConfiguration);
                              }

                              // Adds whatever further updaters the bundle considers missing for
                              // the stored version, after the feature-driven ones.
                              trendStorageUpdaterBundle.AddMissingUpdaters(eTrendStorageVersion);

                              // Only when an update is pending is the file copied locally and the
                              // version table updater added. The updates are then sorted before
                              // any of them runs.
                              if (trendStorageUpdaterBundle.ContainsUpdates)
                              {
                                 // A new packet version or additional columns for TblTrendData should be downloaded
                                 trendStorageUpdaterBundle.AddTblVersionUpdater();
                                 trendStorageUpdaterBundle.SortUpdates();
                                 UploadTrendStorageFile(stTrendStorageFileName, engineProgressCallback);
                                 bTableUpdated = true;
                                 // After the first failing updater, bTableUpdated is false, so the
                                 // remaining updaters are skipped and no update download is queued
                                 // for this object; the error is shown to the user.
                                 foreach (var item in trendStorageUpdaterBundle.Updates)
                                 {
                                    try
                                    {
                                       if (bTableUpdated)
                                          item.PerformUpdate();
                                    }
                                    catch (Exception ex)
                                    {
                                       bTableUpdated = false;
                                       APEnvironment.MessageService.Error(ex.Message, string.Empty, null);
                                    }
                                 }
                              }
                           }
                           else
                              bNewDownload = true;
                        }
                     }
                     else
                        bNewDownload = true;

                     // A new download is built from the object and the page size. An update
                     // download carries the patched local copy and the device file name.
                     if (bNewDownload)
                     {
                        // We need to download a completely new TrendStorage file
                        _lstDownloads.Add(new InitialDownload(_trendRecordingObjects[t], _iPageSize));
                     }
                     else if (bTableUpdated)
                     {
                        // The TrendStorage file needs to be updated by more uploaded data
                        _lstDownloads.Add(new UpdateDownload(stLocalFilename2, stTrendStorageFileName));
                     }
                  }
               }
            }
         }
         catch (Exception ex)    // Ok, let's catch all! - I don't want, that anyhting goes wrong during this operation.
         {
            // Errors are reported and swallowed, so objects processed before the failure keep the
            // downloads already queued for them.
            APEnvironment.MessageService.Error(ex.Message, string.Empty, null);
         }
         finally
         {
            _onlineDevice.SharedDisconnect(asyncState);
            if (engineProgressCallback != null)
               engineProgressCallback.Finish();
         }
      }

      /// <summary>
      /// Starts the asynchronous listing of the root directory and passes the service as state so
      /// the evaluation can recover it. It pumps UI messages while waiting for completion.
      /// </summary>
      private void CheckTrendStorageFileExist(IDirectoryFunctionService directoryFunctionService)
      {
         IAsyncResult result = directoryFunctionService.BeginGetDirectoryInfos(null,
            directoryFunctionService, _stRootDirectory, true);
         // After 10 seconds the listing is cancelled and OnlineManagerException is thrown.
         // CollectDownloads then disconnects and reports the error.
         TimeSpan timeout = new TimeSpan(0, 0, 0, 10);
         DateTime dtStartTime = DateTime.Now;
         while (!result.IsCompleted)
         {
            System.Windows.Forms.Application.DoEvents();
            if (DateTime.Now - dtStartTime > timeout)
            {
               directoryFunctionService.CancelGetDirectoryInfo(result);
               throw new OnlineManagerException("Get directory infos failed!");
            }
         }
         // The completed result is evaluated here, on the calling thread, once it reports
         // completion.
         GetDirectoryEntriesCB(result);
      }
      #endregion
      #endregion
   }
}
