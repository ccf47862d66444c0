/*
 * Offline variant of the alarm storage downloader. With no PLC to inspect, it always plans an
 * InitialDownload of the given file name, using the configured page size and the current latch
 * variable count. It passes true for synchronized file transfer to the base class.
 */
#region using
using System.Diagnostics;
#endregion

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Download
{
  internal class AlarmStorageDownloaderOffline : AlarmStorageDownloaderBase
  {
    #region attributes

    private readonly string _alarmStorageFileName;

    #endregion attributes

    #region Constructor

    internal AlarmStorageDownloaderOffline(
      string stRootDirectory,
      string stOptionalSubdirectory,
      string stApplication,
      DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject,
      int? iPageSize,
      string stAlarmStorageFileName
    )
      : base(
        stRootDirectory,
        stOptionalSubdirectory,
        stApplication,
        databaseFileAlarmStorageObject,
        true,
        iPageSize
      )
    {
      Debug.Assert(!string.IsNullOrEmpty(stAlarmStorageFileName), "!string.IsNullOrEmpty(stAlarmStorageFileName)");

      _alarmStorageFileName = stAlarmStorageFileName;
    }
    #endregion

    #region methods

    internal override IAlarmStorageDownload DetermineDownload()
    {
      return new InitialDownload(_alarmStorageFileName, _stAlarmStorageDirectory, CountLatchVariables, _iPageSize);
    }
    #endregion methods
  }
}
