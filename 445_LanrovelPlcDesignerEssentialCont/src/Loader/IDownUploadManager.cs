/*
 * Central download/upload contract: file handlers are registered at a position and listed, a
 * handler yields a FilesDownloadInformation for an application, and files move to and from a
 * device through streams. Configuration files are uploaded as MemoryStreams and parsed into a
 * name-keyed dictionary of ConfigurationFileEntry. Three events frame a download, the first
 * carrying a Cancel flag.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public interface IDownUploadManager
  {
    #region Methods

    void RegisterFileHandler(IFilesHandler fileHandler, int position);
    IList<IFilesHandler> GetAllFileHandlers();
    FilesDownloadInformation GetFilesForDownloading(IFilesHandler fileHandler, IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootProject);
    /// <summary>
    /// Overload that also takes the device object, device description items and a boot project
    /// target directory explicitly.
    /// </summary>
    FilesDownloadInformation GetFilesForDownloading(IFilesHandler fileHandler, IDeviceObject devicePlc, IOnlineDevice onlineDevice, IDevDescCustomItemsPlc devDescCustomItemsPLC, Guid guidApplication, string targetDirectoryBootProject, bool downloadBootProject);
    bool CreateFilesForBootProject(IFilesHandler fileHandler, Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, string baseDirectoryPath, string subDirectoryName);
    bool DownloadFile(IOnlineDevice3 onlineDevice, PELTELOR.ElreVia.Core.IProgressCallback progressCallback, Stream fs, string fullTargetFileName, long fileLength);
    MemoryStream UploadFile(IOnlineDevice3 onlineDevice, string targetFileName, string fileTypeName);
    MemoryStream UploadConfigurationFile(IOnlineDevice3 onlineDevice, int configFileTypeOnTarget, string targetConfigFileName, bool uploadBootproject);
    /// <summary>
    /// Fills the caller's dictionary instead of returning one; keys are strings and values
    /// ConfigurationFileEntry.
    /// </summary>
    void ReadContentOfConfigurationFile(Stream stream, System.Collections.Generic.Dictionary<string, ConfigurationFileEntry> fileList1);
    #endregion

    #region Events

    event EventHandler<BeforeDownloadLoaderCancelEventArgs> OnBeforeDownloadCheckCancel;
    event EventHandler<DownloadLoaderEventArgs> OnBeforeStartDownload;
    event EventHandler<DownloadLoaderEventArgs> OnAfterDownload;

    #endregion
  }
}
