/*
 * Inspects the PLC to decide which alarm storage database download is needed, then performs it.
 * DetermineDownload connects a directory service, lists the root directory within a time limit and
 * hands the listing to GetDirectoryEntriesCB. That method looks for an existing .sqlite file,
 * newest naming version first. If none exists, an InitialDownload is chosen. Otherwise the
 * optional metadata is parsed for the version and latch variable count; when updates are needed,
 * the file is uploaded, updated locally and an UpdateDownload is chosen. DownloadAlarmStorageFile
 * performs the result kept in _downloadToPerform.
 */
#region using
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Threading;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.StorageUpdater;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
  internal class AlarmStorageDownloader : AlarmStorageDownloaderBase
  {
    #region attributes
    private readonly IOnlineDevice3 _onlineDevice;
    /// <summary>
    /// Result of the last DetermineDownload. It stays null when the PLC file needs no update, an
    /// update failed, or an error occurred.
    /// </summary>
    private IAlarmStorageDownload _downloadToPerform;
    #endregion attributes

    #region Constructor

    internal AlarmStorageDownloader(
        string stRootDirectory,
        string stOptionalSubdirectory,
        string stApplication,
        DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject,
        bool bSupportsSynchronizedFileTransfer,
        int? iPageSize,
        IOnlineDevice3 onlineDevice)
      : base(
        stRootDirectory,
        stOptionalSubdirectory,
        stApplication,
        databaseFileAlarmStorageObject,
        bSupportsSynchronizedFileTransfer,
        iPageSize)
    {
      System.Diagnostics.Debug.Assert(null != onlineDevice, "onlineDevice != null");
      _onlineDevice = onlineDevice;
    }
    #endregion

    #region methods

    /// <summary>
    /// Resets the result, connects the shared directory service and runs the check. On the normal
    /// path GetDirectoryEntriesCB disconnects in its finally block. If the check throws, the inner
    /// catch disconnects and rethrows, and the outer catch only reports the message.
    /// </summary>
    internal override IAlarmStorageDownload DetermineDownload()
    {
      _downloadToPerform = null;
      IDirectoryFunctionService directoryFunctionService = _onlineDevice.CreateDirFunctionService();

      try
      {
        _onlineDevice.SharedConnect(directoryFunctionService);

        try
        {
          CheckAlarmStorageFileExist(directoryFunctionService);
        }
        catch
        {
          _onlineDevice.SharedDisconnect(directoryFunctionService);
          throw;
        }
      }
      catch (System.Exception e)
      {
        APEnvironment.MessageService.Error(e.Message, string.Empty);
      }

      return _downloadToPerform;
    }

    /// <summary>
    /// Does nothing when DetermineDownload found nothing to do. Otherwise it performs the chosen
    /// download under a lengthy-operation callback, which is finished even if Perform throws.
    /// </summary>
    internal void DownloadAlarmStorageFile()
    {
      DetermineDownload();
      if (null != _downloadToPerform)
      {
        IProgressCallback cb = null;
        try
        {
          cb = APEnvironment.Engine.StartLengthyOperation();
          _downloadToPerform.Perform(_onlineDevice, cb);
        }
        finally
        {
          if (null != cb)
          {
            cb.Finish();
          }
        }
      }
    }
    #endregion methods

    #region helper

    /// <summary>
    /// Uploads the metadata file from the alarm storage directory into memory and reads its bytes
    /// as decimal digits. Digits before the ';' form the storage version and digits after it the
    /// latch variable count. For the bytes "7;3" this yields version 7 and count 3; an empty file
    /// leaves both at 0.
    /// </summary>
    private void UploadAlarmStorageMetaDataFile(string stMetaDataFilename, out int iAlarmStorageVersion, out int iCountLatchVariablesTblAlarm)
    {
      iAlarmStorageVersion = 0;
      iCountLatchVariablesTblAlarm = 0;

      MemoryStream streamMetaData = new MemoryStream();
      stMetaDataFilename = CombineWithAlarmStorageDirectory(stMetaDataFilename);
      IFileUpload fileUploadMetaData = _onlineDevice.CreateFileUpload(streamMetaData, stMetaDataFilename);
      IAsyncResult asyncResultUpload = fileUploadMetaData.BeginUpload(true, null, null);

      try
      {
        // Waits for the upload while pumping Windows messages, sleeping 100 ms per round.
        // EndUpload runs in finally, so the upload is ended even if the loop throws.
        while (!asyncResultUpload.IsCompleted)
        {
          System.Windows.Forms.Application.DoEvents();
          System.Threading.Thread.Sleep(10 * 10);
        }
      }
      finally
      {
        if (null != fileUploadMetaData)
        {
          fileUploadMetaData.EndUpload(asyncResultUpload);
        }
      }

      // read meta data information
      streamMetaData.Seek(0, SeekOrigin.Begin);
      byte[] vecBytes = new byte[streamMetaData.Length];
      streamMetaData.Read(vecBytes, 0, (int)streamMetaData.Length);

      bool bReadVersionOfTblVersion = true;
      bool bReadCountLatchVariables = true;
      for (int i = 0; i < vecBytes.Length; i++)
      {
        // 59 = ";"
        if (59 == vecBytes[i])
        {
          bReadVersionOfTblVersion = false;
          bReadCountLatchVariables = true;
        }
        else if (bReadVersionOfTblVersion)
        {
          iAlarmStorageVersion = 10 * iAlarmStorageVersion + (vecBytes[i] - Convert.ToByte('0'));
        }
        else if (bReadCountLatchVariables)
        {
          iCountLatchVariablesTblAlarm = 10 * iCountLatchVariablesTblAlarm + (vecBytes[i] - Convert.ToByte('0'));
        }
      }
    }

    /// <summary>
    /// Prefixes the name with the alarm storage directory, adding '/' only when the directory does
    /// not already end in a separator. For example, "alarms" and "a.sqlite" give "alarms/a.sqlite",
    /// and "alarms\" gives "alarms\a.sqlite". An empty or null directory leaves the name unchanged.
    /// </summary>
    private string CombineWithAlarmStorageDirectory(string stFilename)
    {
      if (!string.IsNullOrEmpty(_stAlarmStorageDirectory))
      {
        if (_stAlarmStorageDirectory.EndsWith("/") || _stAlarmStorageDirectory.EndsWith(@"\"))
        {
          stFilename = _stAlarmStorageDirectory + stFilename;
        }
        else
        {
          stFilename = _stAlarmStorageDirectory + "/" + stFilename;
        }
      }
      return stFilename;
    }

    private string GetLocalFileName(string stFilenameOnPlc)
    {
      return Path.Combine(AlarmCommon.TemporaryPath, stFilenameOnPlc);
    }

    /// <summary>
    /// Copies a file from the PLC's alarm storage directory into a newly created local file of the
    /// same bare name and returns the local path. Progress starts as a one-step task. Once the
    /// Upload phase appears, the task restarts with the total byte count and each poll reports only
    /// the new bytes: readings of 4096 then 10240 report 4096 then 6144.
    /// </summary>
    private string UploadAlarmStorageFile(string stFilenameOnPlc, IProgressCallback cb)
    {
      UploadProgress up;

      string stFilenameLocal = GetLocalFileName(stFilenameOnPlc);
      AuthFileStream stream = new AuthFileStream(stFilenameLocal, FileMode.Create);

      long lBytesUploaded = 0;
      long lTotalBytes = -1;
      long lBytesUploadedLastOutput = 0;

      bool bSetTotalBytesMessage = true;

      stFilenameOnPlc = CombineWithAlarmStorageDirectory(stFilenameOnPlc);
      IFileUpload fileUpload = _onlineDevice.CreateFileUpload(stream, stFilenameOnPlc);
      IFileUpload2 fileUpload2 = fileUpload as IFileUpload2;
      IFileUpload3 fileUpload3 = fileUpload as IFileUpload3;
      if (null != fileUpload3)
      {
        fileUpload3.SetHostPath(stFilenameLocal);
      }
      IAsyncResult asyncResultUpload = fileUpload.BeginUpload(true, null, null);

      try
      {

        cb.NextTask(stFilenameOnPlc, 1, string.Empty);
        while (!asyncResultUpload.AsyncWaitHandle.WaitOne(10, false))
        {
          fileUpload2.GetProgress(asyncResultUpload, out up, out lBytesUploaded, out lTotalBytes);

          switch (up)
          {
            case UploadProgress.GetInfo:
              cb.TaskProgress(Strings.ReadingFileInfo, 0);
              break;
            case UploadProgress.Initialize:
              cb.TaskProgress(string.Format(Strings.UploadAlarmStorageInitialize, stFilenameOnPlc), 0);
              break;
            case UploadProgress.Upload:
              if (bSetTotalBytesMessage)
              {
                cb.NextTask(stFilenameOnPlc, (int)lTotalBytes, " bytes");
                bSetTotalBytesMessage = false;
              }
              cb.TaskProgress(string.Format(Strings.UploadAlarmStorageUpload, stFilenameOnPlc), (int)(lBytesUploaded - lBytesUploadedLastOutput));
              lBytesUploadedLastOutput = lBytesUploaded;
              break;
            case UploadProgress.Finish:
              cb.TaskProgress(string.Format(Strings.UploadAlarmStorageFinish, stFilenameOnPlc), 0);
              break;
          }

          System.Windows.Forms.Application.DoEvents();
        }
      }
      catch (Exception ex)
      {
        asyncResultUpload = null;
        throw ex;
      }
      finally
      {
        // The local stream is closed here, before EndUpload, whether or not the wait loop threw.
        // EndUpload is reached only when the loop completes normally.
        if (null != stream)
        {
          stream.Close();
        }
      }

      fileUpload.EndUpload(asyncResultUpload);
      return stFilenameLocal;
    }

    /// <summary>
    /// Checks the PLC name set for the database named for one incompatible-change version. The
    /// metadata name is that name plus ".metadata" and is looked up only if the database exists.
    /// When the metadata is missing, its out name stays null and the method still returns true.
    /// </summary>
    private bool ExistsAlarmStorageFileOnPlc(
      Dictionary<string, object> htAllFilesOnPlc,
      EAlarmStorageVersionsIncompatibleChanges eVersionOfIncompatibleChange,
      out string stAlarmStorageFileName,
      out string stAlarmStorageMetaDataFileName
    )
    {
      bool bExistAlarmStorageFileOnPlc = false;
      stAlarmStorageFileName = null;
      stAlarmStorageMetaDataFileName = null;
      object oDummy = null;

      string stFilename = _databaseFileAlarmStorageObject.GetAlarmStorageFileName(_stApplication, eVersionOfIncompatibleChange);
      if (htAllFilesOnPlc.TryGetValue(stFilename, out oDummy))
      {
        bExistAlarmStorageFileOnPlc = true;
        stAlarmStorageFileName = stFilename;
        stFilename = stAlarmStorageFileName + ".metadata";
        if (htAllFilesOnPlc.TryGetValue(stFilename, out oDummy))
        {
          stAlarmStorageMetaDataFileName = stFilename;
        }
      }

      return bExistAlarmStorageFileOnPlc;
    }

    /// <summary>
    /// Steps down from the given version through the enum values, calling the single-version
    /// overload each time. It stops at the first database found or once the value drops below zero.
    /// The out names belong to the version found, or are null when none exists.
    /// </summary>
    private bool ExistsAlarmStorageFileOnPlc(
      EAlarmStorageVersionsIncompatibleChanges eNewestAlarmStorageFileVersion,
      Dictionary<string, object> htAllFilesOnPlc,
      out string stAlarmStorageFileName,
      out string stAlarmStorageMetaDataFileName
    )
    {
      bool bExistAlarmStorageFileOnPlc = false;
      stAlarmStorageFileName = null;
      stAlarmStorageMetaDataFileName = null;

      EAlarmStorageVersionsIncompatibleChanges versionToHandle = eNewestAlarmStorageFileVersion;
      while (!bExistAlarmStorageFileOnPlc && 0 <= (int)versionToHandle)
      {
        bExistAlarmStorageFileOnPlc = ExistsAlarmStorageFileOnPlc(htAllFilesOnPlc, versionToHandle, out stAlarmStorageFileName, out stAlarmStorageMetaDataFileName);
        if (!bExistAlarmStorageFileOnPlc)
        {
          versionToHandle -= 1;
        }
      }

      return bExistAlarmStorageFileOnPlc;
    }

    /// <summary>
    /// Gives Version1_PageSize when a page size is configured and Version0_Initial otherwise; this
    /// is where the downward search starts.
    /// </summary>
    private EAlarmStorageVersionsIncompatibleChanges NewestAlarmStorageFileVersion
    {
      get
      {
        EAlarmStorageVersionsIncompatibleChanges eVersionToHandle = EAlarmStorageVersionsIncompatibleChanges.Version0_Initial;
        if (_iPageSize.HasValue && _iPageSize.HasValue)
        {
          eVersionToHandle = EAlarmStorageVersionsIncompatibleChanges.Version1_PageSize;
        }

        return eVersionToHandle;
      }
    }

    /// <summary>
    /// Completes the directory listing and makes the whole decision. The service is read back from
    /// AsyncState. The finally block always disconnects the shared service and finishes any
    /// progress callback, including after errors.
    /// </summary>
    private void GetDirectoryEntriesCB(IAsyncResult asyncResult)
    {
      PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService directoryFunctionService = asyncResult.AsyncState as PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService;
      PELTELOR.ElreVia.Core.IProgressCallback cb = null;
      try
      {
        IDirInfo[] dirInfo = directoryFunctionService.EndGetDirectoryInfo(asyncResult);

        // check if the alarm storage directory exists and create it if not
        if (_databaseFileAlarmStorageObject.CheckSubdirectoryAndCreateIfNeeded(directoryFunctionService, ref dirInfo, !_bSupportsSynchronizedFileTransfer, _stAlarmStorageDirectory))
        {
          // Only database and metadata names are kept, with the dictionary used as a name set. A
          // duplicate name makes Add throw ArgumentException, which is ignored, so duplicates are
          // skipped.
          Dictionary<string, object> htAllFilesOnPlc = new Dictionary<string, object>();
          if (null != dirInfo)
          {
            for (int i = 0; i < dirInfo.Length; i++)
            {
              try
              {
                if (null != dirInfo[i].Name && (dirInfo[i].Name.EndsWith(".sqlite") || dirInfo[i].Name.EndsWith(".sqlite.metadata")))
                {
                  htAllFilesOnPlc.Add(dirInfo[i].Name, null);
                }
              }
              catch (System.ArgumentException)
              {
                // do nothing, when file was added twice
              }
            }
          }

          // download the appropriate datbase to the plc
          cb = APEnvironment.Engine.StartLengthyOperation();

          bool bFileToUploadNotFound = false;
          bool bUpdateFileSuccessfullyCreated = false;
          string stLocalFileName = null;
          int countLatchVariables = this.CountLatchVariables;
          EAlarmStorageVersionsIncompatibleChanges versionToHandle = this.NewestAlarmStorageFileVersion;

          // determine that file which can updated
          string stAlarmStorageFileName = null;
          string stAlarmStorageMetaDataFileName = null;
          if (ExistsAlarmStorageFileOnPlc(versionToHandle, htAllFilesOnPlc, out stAlarmStorageFileName, out stAlarmStorageMetaDataFileName))
          {
            // determine current version
            int iAlarmStorageCurrentFileVersion = 0;
            int iCountLatchVariablesOldFile = 0;
            if (!string.IsNullOrEmpty(stAlarmStorageMetaDataFileName))
            {
              int iAlarmStorageVersion = 0;
              UploadAlarmStorageMetaDataFile(stAlarmStorageMetaDataFileName, out iAlarmStorageVersion, out iCountLatchVariablesOldFile);
              iAlarmStorageCurrentFileVersion = iAlarmStorageVersion;
            }
            else
            {
              // we have to comapre the implicit version
              iAlarmStorageCurrentFileVersion = (int)EAlarmStorageVersions.Version1_Initial;
              // Without metadata the file is treated as the initial storage version with two latch
              // variables.
              iCountLatchVariablesOldFile = 2;
            }

            stLocalFileName = GetLocalFileName(stAlarmStorageFileName);

            // determine what to do
            AlarmStorageUpdaterBundle bondle = new AlarmStorageUpdaterBundle(stLocalFileName);
            // The table enlarger is added only when the configuration now needs more latch
            // variables than the file holds. Each schema change the stored version lacks then adds
            // its updater; the Version4 to Version6 ones also need their compiler flag. A file at
            // Version3_TblLatchVarStrings with all flags set gets the Version4, Version5, Version6
            // and Version7 updaters.
            if (iCountLatchVariablesOldFile < countLatchVariables)
            {
              bondle.AddTblAlarmEnlarger(iCountLatchVariablesOldFile, countLatchVariables);
            }
            if (iAlarmStorageCurrentFileVersion < (int)EAlarmStorageVersions.Version3_TblLatchVarStrings)
            {
              //Version3_TblLatchVarStrings
              bondle.Add(EAlarmStorageVersions.Version3_TblLatchVarStrings);
            }
            if (CompilerVersions.GE_V35_14 && iAlarmStorageCurrentFileVersion < (int)EAlarmStorageVersions.Version4_TblUtcOffset)
            {
              // Version4_TblUtcOffset
              bondle.Add(EAlarmStorageVersions.Version4_TblUtcOffset);
            }
            if (CompilerVersions.GE_V35_15 && iAlarmStorageCurrentFileVersion < (int)EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate)
            {
              // Update TblLatchVarString after optimizing
              bondle.Add(EAlarmStorageVersions.Version5_TblLatchVarStringsUpdate);
            }
            if (CompilerVersions.GE_V35_16 && iAlarmStorageCurrentFileVersion < (int)EAlarmStorageVersions.Version6_TblRemoteDevice)
            {
              // TblRemoteDevice
              bondle.Add(EAlarmStorageVersions.Version6_TblRemoteDevice);
            }
            if (iAlarmStorageCurrentFileVersion < (int)EAlarmStorageVersions.Version7_AlarmComments)
            {
              // TblAlarm comments
              bondle.Add(EAlarmStorageVersions.Version7_AlarmComments);
            }
            // always needed to update version constant
            bondle.AddMissingUpdaters((EAlarmStorageVersions)iAlarmStorageCurrentFileVersion);
            // A file that is already current is neither uploaded nor downloaded.
            if (bondle.ContainsUpdates)
            {
              bondle.AddTblVersionUpdater();
              bondle.SortUpdates();

              // upload file
              UploadAlarmStorageFile(stAlarmStorageFileName, cb);
              // The flag is set only after the upload returns. An upload failure goes to the outer
              // catch, so no download is chosen.
              bUpdateFileSuccessfullyCreated = true;

              // Updaters run on the local copy in sorted order. After the first failure its
              // message is shown, every later updater is skipped, and no download is chosen.
              foreach (IAlarmStorageUpdater updater in bondle.Updates)
              {
                try
                {
                  if (bUpdateFileSuccessfullyCreated)
                  {
                    updater.PerformUpdate();
                  }
                }
                catch (Exception e)
                {
                  bUpdateFileSuccessfullyCreated = false;
                  APEnvironment.MessageService.Error(e.Message, string.Empty);
                }
              }
            }
          }
          else
          {
            bFileToUploadNotFound = true;
          }

          // With no file on the PLC, a fresh database named for the current page size is sent as
          // an InitialDownload.
          if (bFileToUploadNotFound)
          {
            // fall back, if no file was found at the plc -> download version 1.0
            stAlarmStorageFileName = _databaseFileAlarmStorageObject.GetAlarmStorageFileName(_stApplication, _iPageSize);
            _downloadToPerform = new InitialDownload(stAlarmStorageFileName, _stAlarmStorageDirectory, countLatchVariables, _iPageSize);
          }
          else if (bUpdateFileSuccessfullyCreated)
          {
            _downloadToPerform = new UpdateDownload(stLocalFileName, stAlarmStorageFileName, _stAlarmStorageDirectory);
          }
        }
        return;
      }
      catch (System.Exception e)
      {
        APEnvironment.MessageService.Error(e.Message, string.Empty);
        return;
      }
      finally
      {
        _onlineDevice.SharedDisconnect(directoryFunctionService);

        if (null != cb)
        {
          cb.Finish();
        }
      }
    }


    /// <summary>
    /// Requests the root directory listing and pumps Windows messages until it completes, so
    /// GetDirectoryEntriesCB runs on this thread with the finished result. Past the limit the
    /// request is cancelled and an OnlineManagerException is thrown. DetermineDownload turns that
    /// exception into a disconnect and an error message.
    /// </summary>
    private void CheckAlarmStorageFileExist(PELTELOR.ElreVia.Core.Online.IDirectoryFunctionService directoryFunctionService)
    {
      // The service is passed along so that GetDirectoryEntriesCB can read it back from
      // AsyncState.
      IAsyncResult result = directoryFunctionService.BeginGetDirectoryInfos(null, directoryFunctionService, _stRootDirectory, true);

      // giving the PLC a maximum of 10 seconds to respond
      TimeSpan maxWaitingTime = new TimeSpan(0, 0, 0, 10);
      DateTime now = DateTime.Now;
      while (!result.IsCompleted)
      {
        System.Windows.Forms.Application.DoEvents();

        if (((DateTime.Now - now) > maxWaitingTime))
        {
          directoryFunctionService.CancelGetDirectoryInfo(result);
          throw new OnlineManagerException("Get directory infos failed!");
        }
      }

      GetDirectoryEntriesCB(result);
    }

    #endregion
  }
}
