/*
 * Sends a prepared local alarm storage file to the PLC and then deletes the local copy. Perform
 * opens the file and downloads it into the optional subdirectory, passing progress deltas to the
 * callback. Errors are reported through the message service instead of being thrown. EndDownload
 * and the deletion follow.
 */
#region using
using System;
using System.Diagnostics;
using System.IO;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
  [DebuggerDisplay("UpdateDownload: {_stLocalFilePath} -> {_stAlarmStorageFileName}")]
  internal class UpdateDownload : IAlarmStorageDownload
  {
    #region attributes
    protected string _stLocalFilePath;
    protected string _stAlarmStorageFileName;
    private string _stSubdirectory;
    #endregion attributes

    #region Constructor

    internal UpdateDownload(string stLocalFilePath, string stAlarmStorageFileName, string stSubdirectory)
    {
      _stLocalFilePath = stLocalFilePath;
      _stAlarmStorageFileName = stAlarmStorageFileName;
      _stSubdirectory = stSubdirectory;
    }

    #endregion Constructor

    #region interfacemethods

    /// <summary>
    /// The callback may be null; every progress report checks it before use.
    /// </summary>
    public virtual void Perform(IOnlineDevice3 onlineDevice, IProgressCallback cb)
    {
      AuthFileStream stream = null;
      IFileDownload2 fileDownload = null;
      IAsyncResult asyncResultDownload = null;
      try
      {
        stream = AuthFile.Open(_stLocalFilePath, FileMode.Open);
        DownloadProgress dp;
        long iBytesDownloaded = 0;
        long bytesToDownload = -1;
        long iBytesDownloadedLastOutput = 0;

        // The target is the subdirectory, a '/', then the file name; "alarms" and "x.sqlite" give
        // "alarms/x.sqlite". Without a subdirectory it is just the file name.
        string stSubDirectory = string.Empty;
        if (!string.IsNullOrEmpty(_stSubdirectory))
        {
          stSubDirectory = string.Format("{0}/", _stSubdirectory);
        }

        string stFileName = string.Format("{0}{1}", stSubDirectory, _stAlarmStorageFileName);
        fileDownload = onlineDevice.CreateFileDownload(stream, stFileName) as IFileDownload2;
        if (fileDownload is ICheckedFileTransfer)
        {
          ((ICheckedFileTransfer)fileDownload).DisableCheckedFileTransfer();
        }

        asyncResultDownload = fileDownload.BeginDownload(true, null, null);

        // Polls every 10 ms. In the Transfer phase only bytes since the previous report are passed
        // on: 8192 then 20480 downloaded report 8192 then 12288.
        while (!asyncResultDownload.AsyncWaitHandle.WaitOne(10, false))
        {
          fileDownload.GetProgress(asyncResultDownload, out dp, out iBytesDownloaded, out bytesToDownload);

          switch (dp)
          {
            case DownloadProgress.GetInfo:
              if (null != cb)
              {
                cb.TaskProgress(Strings.ReadingFileInfo, 0);
              }
              break;
            case DownloadProgress.Initialize:
              if (null != cb)
              {
                cb.TaskProgress(string.Format(Strings.DownloadAlarmStorageInitialize, _stAlarmStorageFileName), 0);
              }
              break;
            case DownloadProgress.Transfer:
              if (null != cb)
              {
                cb.TaskProgress(string.Format(Strings.DownloadAlarmStorageDownload, _stAlarmStorageFileName), (int)(iBytesDownloaded - iBytesDownloadedLastOutput));
              }
              iBytesDownloadedLastOutput = iBytesDownloaded;
              break;
            case DownloadProgress.Finish:
              if (null != cb)
              {
                cb.TaskProgress(string.Format(Strings.DownloadAlarmStorageFinish, _stAlarmStorageFileName), 0);
              }
              break;
          }

          System.Windows.Forms.Application.DoEvents();
        }
      }
      catch (Exception e)
      {
        APEnvironment.MessageService.Error(e.Message, string.Empty);
      }
      finally
      {
        if (null != stream)
        {
          stream.Close();
        }
      }

      // EndDownload runs after the stream is closed and only if the download was started. The
      // local file is deleted even when an error was reported above.
      if (null != fileDownload)
      {
        if (null != asyncResultDownload)
        {
          fileDownload.EndDownload(asyncResultDownload);
        }
      }

      AuthFile.Delete(_stLocalFilePath);
    }

    public string AlarmStorageFileName
    {
      get { return _stAlarmStorageFileName; }
    }

    /// <summary>
    /// Opens the local file. It exists only until Perform, which deletes it.
    /// </summary>
    public virtual FileStream GetFileStream()
    {
      return new AuthFileStream(_stLocalFilePath, FileMode.Open);
    }
    #endregion
  }
}
