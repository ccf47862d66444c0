using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.Firmware.Plugin.Properties;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.Core.Online;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using System.IO;

namespace Lanrovel.PlcDesigner.Firmware.Plugin.FileHandler
{
    /// <summary>
    /// The transfer side of the firmware file handler: the download of the firmware files and the
    /// config file to the controller, and the comparison of the project's config file with the
    /// controller's.
    /// </summary>
    partial class FirmwareFiles
    {
        /// <summary>
        /// Downloads the firmware files that the controller does not have yet (all of them for a boot
        /// project), then the project's config file. Without a project config file there is nothing
        /// to download.
        /// </summary>
        public bool Download(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootproject, bool onlineChange, FilesDownloadInformation downloadFilesInformations)
        {
            string configFileName = GetPlcProjectConfigurationFileName(guidApplication);
            if (!File.Exists(configFileName)) return true;

            IDownUploadManager downUploadManager = APEnvironment.LanrovelEssential.DownUploadManager;
            FilesDownloadInformation targetInformation = downloadFilesInformations ?? GetFilesForDownloading(onlineDevice, guidApplication, downloadBootproject);
            string targetDirectory = targetInformation?.TargetDirectory;

            List<FileInformation> firmwareFileNames = ReduceFileNamesDownloadingWitchEnablingCheck(guidApplication, downloadFilesInformations);
            if (downloadFilesInformations == null && !downloadBootproject)
            {
                MemoryStream msConfigurationFile = downUploadManager.UploadConfigurationFile((IOnlineDevice3)onlineDevice, ConfigurationFileTypeOnTarget, GetFullTargetFileName(targetDirectory, CONFIG_FIRMWARE_FILE_NAME, guidApplication), false);
                firmwareFileNames = GetFileNamesDownloadingInDifferenceToExistingOnDevice(firmwareFileNames, msConfigurationFile);
            }

            foreach (FileInformation firmwareFileName in firmwareFileNames)
            {
                FileInfo firmwareFile = GetFirmwareFile(firmwareFileName.FileName);
                if (firmwareFile == null)
                {
                    SystemInstances.Engine.MessageService.Error(String.Format(Resources.NoFirmwareFileExist2, firmwareFileName.FileName));
                    return false;
                }

                // A .pkg target gets the .pkg inside the .tar.gz, any other file is sent as it is.
                byte[] content = IsFirmwarePkgZipFile(firmwareFileName.FileName) ? GetFirmwarePkgFromZipFile(firmwareFile.FullName) : File.ReadAllBytes(firmwareFile.FullName);
                if (content == null) continue;

                using (MemoryStream stream = new MemoryStream(content))
                {
                    if (!downUploadManager.DownloadFile((IOnlineDevice3)onlineDevice, null, stream, GetFullTargetFileName(targetDirectory, firmwareFileName.FileName, guidApplication), content.Length))
                    {
                        return false;
                    }
                }
            }

            using (FileStream configStream = new FileStream(configFileName, FileMode.Open, FileAccess.Read))
            {
                return downUploadManager.DownloadFile((IOnlineDevice3)onlineDevice, null, configStream, GetFullTargetFileName(targetDirectory, CONFIG_FIRMWARE_FILE_NAME, guidApplication), configStream.Length);
            }
        }

        /// <summary>
        /// One difference per field device whose firmware version in the project's config file
        /// differs from the one in the controller's config file (matched by bus, net and node).
        /// Devices the controller's config does not list give no difference.
        /// </summary>
        public List<IProjectControllerDifference> GetDifferenceBetweenProjectAndController(IOnlineDevice onlineDevice, Guid guidApplication, bool downloadBootProject, CallContextDef.CallContexts callContext)
        {
            List<IProjectControllerDifference> projectControllerDifferences = new List<IProjectControllerDifference>();

            string configFileName = GetPlcProjectConfigurationFileName(guidApplication);
            if (!File.Exists(configFileName)) return projectControllerDifferences;

            FilesDownloadInformation fileInformations = GetFilesForDownloading(onlineDevice, guidApplication, downloadBootProject);
            string targetConfigFileName = GetFullTargetFileName(fileInformations?.TargetDirectory, CONFIG_FIRMWARE_FILE_NAME, guidApplication);
            MemoryStream msConfigurationFile = APEnvironment.LanrovelEssential.DownUploadManager.UploadConfigurationFile((IOnlineDevice3)onlineDevice, ConfigurationFileTypeOnTarget, targetConfigFileName, downloadBootProject);
            if (msConfigurationFile == null) return projectControllerDifferences;

            msConfigurationFile.Seek(0, SeekOrigin.Begin);
            Dictionary<string, FirmwareConfigurationFileEntry> controllerEntries = ReadContentOfConfigurationFile(msConfigurationFile);
            Dictionary<string, FirmwareConfigurationFileEntry> projectEntries = ReadContentOfConfigurationFile(new FileStream(configFileName, FileMode.Open, FileAccess.Read));

            foreach (FirmwareConfigurationFileEntry device in CreateConfigurationFileEntries(guidApplication))
            {
                string key = CreateKeyForConfigFileContentEntry(device.BusType, device.NetId, device.NodeId);
                FirmwareConfigurationFileEntry projectEntry, controllerEntry;
                if (!projectEntries.TryGetValue(key, out projectEntry) || !controllerEntries.TryGetValue(key, out controllerEntry)) continue;
                if (projectEntry.FirmwareVersion == controllerEntry.FirmwareVersion) continue;

                projectControllerDifferences.Add(new ProjectControllerDifference
                {
                    FileHandler = this,
                    ConfigFileName = targetConfigFileName,
                    TargetDirectory = fileInformations?.TargetDirectory,
                    ProjectControllerDifferenceInformation = new ProjectControllerDifferenceInformation(device.DeviceObjectGuid, device.DeviceName, projectEntry, controllerEntry),
                });
            }

            return projectControllerDifferences;
        }
    }

    /// <summary>
    /// A firmware file difference between the project and the controller, handed to the down/upload manager.
    /// </summary>
    internal class ProjectControllerDifference : IProjectControllerDifference
    {
        public IFilesHandler FileHandler { get; set; }
        public string ConfigFileName { get; set; }
        public string TargetDirectory { get; set; }
        public IProjectControllerDifferenceInformation ProjectControllerDifferenceInformation { get; set; }
    }

    /// <summary>
    /// The device of a firmware difference with its entry in the project's and in the controller's config file.
    /// </summary>
    public class ProjectControllerDifferenceInformation : IProjectControllerDifferenceInformation
    {
        internal ProjectControllerDifferenceInformation(Guid deviceObjectGuid, string deviceName, FirmwareConfigurationFileEntry plcProjectConfigEntry, FirmwareConfigurationFileEntry controllerConfigEntry)
        {
            DeviceObjectGuid = deviceObjectGuid;
            DeviceName = deviceName;
            PlcProjectConfigEntry = plcProjectConfigEntry;
            ControllerConfigEntry = controllerConfigEntry;
        }

        public Guid DeviceObjectGuid { get; }
        public string DeviceName { get; }
        internal FirmwareConfigurationFileEntry PlcProjectConfigEntry { get; }
        internal FirmwareConfigurationFileEntry ControllerConfigEntry { get; }
    }
}
