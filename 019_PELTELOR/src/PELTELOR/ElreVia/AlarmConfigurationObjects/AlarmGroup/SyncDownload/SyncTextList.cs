/*
 * Describes one text list as a file for online synchronization, wrapping a TextListFile together
 * with the target device and application ids. Each property returns either a fixed value or a
 * constructor argument. The file goes to the "$visu$" path on the runtime right after the
 * application download, as a dynamic stream with no host path and no runtime file name.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;


namespace PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmGroup.SyncDownload
{
  internal sealed class SyncTextList : ISyncOnlineFile
  {
    private ISyncOnlineFileProvider _provider;
    private TextListFile _textListFile;
    private Guid _gdDevice = Guid.Empty;
    private Guid _gdApplication = Guid.Empty;


    internal SyncTextList(ISyncOnlineFileProvider provider, Guid gdDevice, Guid gdApplication, TextListFile textListFile)
    {
      _provider = provider;
      _gdDevice = gdDevice;
      _gdApplication = gdApplication;
      _textListFile = textListFile;
    }

    public ISyncOnlineFileProvider Provider
    {
      get { return _provider; }
    }
    public string Name
    {
      get { return _textListFile.FileName; }
    }
    public string RtsFileName
    {
      get { return string.Empty; }
    }
    public string Description
    {
      get { return Strings.DownloadTextlistDescription_SyncFileDescription; }
    }
    public string RtsFilePath
    {
      get { return "$visu$"; }
    }
    public string HostFilePath
    {
      get { return string.Empty; }
    }
    public Guid DeviceObject 
    {
      get { return _gdDevice; }
    }
    public Guid Application
    {
      get { return _gdApplication; }
    }
    public bool IsDynamicStream
    {
      get { return true; }
    }
    public SyncOnlineFileTiming Timing
    {
      get { return SyncOnlineFileTiming.RightAfterApplicationDownloaded; }
    }
    /// <summary>
    /// The TextListFile is handed out as the tag, so whoever processes this entry can build the
    /// file content through its FileContent method.
    /// </summary>
    public object Tag
    {
      get { return _textListFile; }
    }
  }
}
