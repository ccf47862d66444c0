/*
 * Contract each file handler implements to take part in a download: it reports whether a device
 * description supports it, creates files for an application or boot project, compares project
 * files with a configuration file read from the controller to decide what to download and what to
 * delete on the target, and downloads or uploads using a FilesDownloadInformation.
 */
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrovel.PlcDesigner.Essential.Contracts.Loader
{
  public interface IFilesHandler
  {
    #region Properties
    int ConfigurationFileTypeOnTarget { get; }
    bool DoDownloadBeforeApplication { get; }
    bool IsSoftPlcParameterDescriptionFileHandler { get; }
    bool NonSupportSimulationDeviceOnlineChecksum { get; }
    #endregion

    #region Methods

    bool IsSupportedByDevice(IDevDescCustomItemsPlc devDescCustomItemsPlc);
    bool CreateFiles(Guid guidApplication, CallContextDef.CallContexts callContext, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions);
    bool CreateFilesForBootProject(Guid guidApplication, IOnlineTargetSupportedFunctions onlineTargetSupportedFunctions, string directoryName);

    bool Download(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootproject, bool onlineChange, FilesDownloadInformation downloadFilesInformations);
    void Upload(IOnlineDevice onlineDevice, Guid guidApplication, FilesDownloadInformation downloadFilesInformations);
    FilesDownloadInformation GetFilesForDownloading(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootproject);
    string GetPlcProjectConfigurationFileName(Guid guidApplication);
    string GetFullTargetFileName(string pathProjectDir, string sourceFileName, Guid guidApplication);
    /// <summary>
    /// Results go into the last two arguments: entries to download are added to
    /// newFilesInformationsForDownload, and target files to delete are given as ushort values, the
    /// same type as ConfigurationFileEntry.Index, in filesForDeletingOnTarget.
    /// </summary>
    void GetFileNamesForDownloading(MemoryStream msConfigurationFile, string configFileName, List<FileInformation> fileNameInfosFromProject, FilesDownloadInformation newFilesInformationsForDownload, List<ushort> filesForDeletingOnTarget);
    List<FileInformation> GetAllFileNamesFromApplication(Guid guidApplication);
    string GetNewSafetyFileName(string originalFileName, out bool safetyFileExist);
    bool IsDirty(Guid guidApplication, CallContextDef.CallContexts callContext);
    void DeleteAllFilesInProject();
    #endregion
  }
}
