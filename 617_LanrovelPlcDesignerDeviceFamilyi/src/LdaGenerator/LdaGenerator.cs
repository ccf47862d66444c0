/*
 * Builds a device application file for one PLC device and saves it to a given path. CreateFiles
 * resolves the device in the primary project and prepares a temp folder. It then adds, in order,
 * to one builder-created application: a boot application built offline and prefixed with a 16-byte
 * header, a parameter set filled from the LES device, safety files from the LES adapter, a project
 * export list, and optionally a parameter-config and parameter-set pair from a file handler.
 * Failures come back as false, and once the temp folder exists it is deleted on every return path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.PlcDesigner.Essential.Contracts.Loader;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using static Lanrovel.PlcDesigner.Utilities.Contracts.CallContextDef;

namespace Lanrovel.PlcDesigner.DeviceFamilyi5xx.Plugin.LdaGenerator
{
    internal class LdaGenerator
    {
        /// <summary>
        /// Fixed names given inside the temp folder to the boot application, the copied parameter
        /// config and the copied parameter set.
        /// </summary>
        private const string ApplicationNameOnTarget = "PLC_BOOT_APP";
        private const string ConfigParameterSetNameOnTarget = "PLC_PARAM_CONFIG";
        private const string ParameterSetNameOnTarget = "USER_DATA";
        private const string ModificationToolName = "PLC Designer";
        private static readonly Version ApplicationVersion = new Version(1, 0, 0, 0);
        /// <summary>
        /// First eight header bytes, written as they stand before the content length.
        /// </summary>
        private static readonly byte[] BootApplicationHeaderVersionAndSizeBytes = { 0, 0, 0, 0, 16, 0, 0, 0 };
        /// <summary>
        /// Last four header bytes, written after the content length.
        /// </summary>
        private static readonly byte[] BootApplicationHeaderMarkerBytes = { 0x55, 0x55, 0xAA, 0xAA };
        private const string BootApplicationSearchPattern = "*.app";
        private const string ProjectExportListFileName = "ProjectExportList.xml";
        private const bool IncludeMotorParametersInExportList = true;
        private const bool IncludeCommunicationParametersInExportList = true;
        /// <summary>
        /// 16 = 8 fixed bytes + 4 length bytes + 4 marker bytes; it is used only as the header
        /// list's initial capacity.
        /// </summary>
        private const int BootApplicationHeaderLength = 16;
        private const int ExpectedBootApplicationFileCount = 1;
        private const int ExpectedParameterSetFileCount = 1;
        private const string ParameterValueFileExtension = ".lespar";
        private const string ParameterConfigFileExtension = ".clespar";

        /// <summary>
        /// Returns true only after the application is saved to fullFileName. Any exception returns
        /// false with errorText set to its message. An invalid safety project returns false and
        /// leaves errorText as the caller passed it.
        /// </summary>
        public static bool CreateFiles(Guid guidPlcDevice, string fullFileName, ref string errorText)
        {
            DirectoryInfo tempDirectory = null;
            try
            {
                // The handle is -1 when there is no primary project; GetDevice is still called
                // with it.
                int projectHandle = GetProjectHandle();
                IDeviceObject devicePlc = GetDevice(guidPlcDevice, projectHandle);
                // A lookup whose object is not a device arrives here as null and becomes an
                // exception, reported through errorText.
                if (devicePlc == null)
                    throw new InvalidOperationException("The PLC device could not be resolved.");

                var builder = APEnvironment.EngineeringSystemProvider.DeviceApplicationBuilder;
                var deviceApplication = builder.CreateDeviceApplication();
                // The temp folder is created only after the device check, so an unresolved device
                // leaves nothing for the finally block to delete.
                tempDirectory = PrepareTempFolder();

                // The boot application is created inside the temp folder and already carries its
                // header when it is added.
                FileInfo bootApplicationFile = CreateBootApplicationFile(tempDirectory, devicePlc);
                builder.AddFile(deviceApplication, bootApplicationFile, default(FileType));

                // The LXD type and version from the parameter set are kept so the export list
                // below can use the same values.
                ParameterSetCreationResult parameterSetResult = CreateParameterSet(builder, devicePlc);
                builder.AddParametersetFile(deviceApplication, parameterSetResult.ParameterSet);

                LdaSafetyFileCreationStatus safetyFileCreationStatus =
                    APEnvironment.LanrovelLesAdapter.LdaGenerator.CreateAndAddSafetyFiles(projectHandle, devicePlc, builder, deviceApplication);
                // This return happens before the export list and Save, so no file is written; the
                // finally block still removes the temp folder.
                if (safetyFileCreationStatus == LdaSafetyFileCreationStatus.InvalidSafetyProject)
                {
                    return false;
                }

                int requiredLicensePoints = GetRequiredLicensePoints(devicePlc);
                // The export list marks safety parameters as supported only when the adapter
                // reports that safety data was included.
                FileInfo projectExportList = CreateProjectExportList(
                    builder.LoaderConfigurationBuilder,
                    tempDirectory.FullName,
                    parameterSetResult.LxdEncodedType,
                    parameterSetResult.LxdVersion,
                    IncludeMotorParametersInExportList,
                    IncludeCommunicationParametersInExportList,
                    safetyFileCreationStatus == LdaSafetyFileCreationStatus.SafetyDataIncluded,
                    requiredLicensePoints);
                builder.AddFile(deviceApplication, projectExportList, default(FileType));

                // These files are optional; when no handler yields a usable pair, the application
                // is saved without them.
                LoadFolderParameterFiles loadFolderParameterFiles = GetOptionalLoadFolderParameterFiles(devicePlc, tempDirectory);
                if (loadFolderParameterFiles != null)
                {
                    builder.AddFile(deviceApplication, loadFolderParameterFiles.ParameterConfigFile, default(FileType));
                    builder.AddFile(deviceApplication, loadFolderParameterFiles.ParameterSetFile, default(FileType));
                }

                var modificationToolData = new ModificationToolData(ModificationToolName, ApplicationVersion);
                builder.Save(deviceApplication, new FileInfo(fullFileName), modificationToolData);
            }
            catch (Exception e)
            {
                // Every failure, including those thrown by the helpers below, becomes a false
                // result carrying the exception message.
                errorText = e.Message;
                return false;
            }
            finally
            {
                // Runs on success, on failure and on the invalid-safety return alike.
                if (tempDirectory != null)
                    DeleteTempFolder(tempDirectory);
            }
            return true;
        }

        /// <summary>
        /// Builds an extended-address parameter set, identified by the LES device's LXD and filled
        /// with the values the LES adapter collects for the controller. It throws when the device
        /// is not an LES controller or the controller yields no device.
        /// </summary>
        private static ParameterSetCreationResult CreateParameterSet(
            Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationBuilder deviceApplicationBuilder,
            IDeviceObject devicePlc)
        {
            var lesController = APEnvironment.LanrovelLesAdapter.GetLesDevice(devicePlc.MetaObject.ObjectGuid) as ILesControllerDevice;
            var deviceFromLes = lesController?.GetDeviceFromLes();
            if (deviceFromLes == null)
                throw new InvalidOperationException("The LES device could not be resolved for parameter-set creation.");

            var parametersetBuilder = deviceApplicationBuilder.ParametersetBuilder;
            var lxd = APEnvironment.EngineeringSystemProvider.LxdDescriptionManager.GetLxd(deviceFromLes);
            var parameterSet = parametersetBuilder.CreateParameterset(AddressType.Extended);
            parametersetBuilder.AddDeviceIdentification(parameterSet, lxd);

            // Read here so the export list carries the same software type and version as the
            // parameter set's identification.
            string lxdEncodedType = lxd.Identity.LanrovelSoftwareIdentification.EncodedType;
            string lxdVersion = lxd.Identity.LanrovelSoftwareIdentification.Version;

            var parameterValues = APEnvironment.LanrovelLesAdapter.LdaGenerator.CollectParameterValues(lesController, deviceFromLes);
            parametersetBuilder.SetParameterValues(parameterSet, parameterValues);
            return new ParameterSetCreationResult(parameterSet, lxdEncodedType, lxdVersion);
        }

        /// <summary>
        /// Delegates to the LES adapter. A license count of 0 or less sets ApplicationCredits to
        /// null; a count of 3 gives "3".
        /// </summary>
        private static FileInfo CreateProjectExportList(
            Lanrovel.Engineering.DeviceApplication.Contracts.Services.ILoaderConfigurationBuilder configBuilder,
            string tempFolderPath,
            string lxdEncodedType,
            string lxdVersion,
            bool includeMotorParameters,
            bool includeCommunicationParameters,
            bool supportsSafetyParameters,
            int requiredLicensePoints)
        {
            return APEnvironment.LanrovelLesAdapter.LdaGenerator.CreateProjectExportList(
                configBuilder,
                tempFolderPath,
                new LdaProjectExportListOptions
                {
                    FileName = ProjectExportListFileName,
                    LxdEncodedType = lxdEncodedType,
                    LxdVersion = lxdVersion,
                    IncludeMotorParameters = includeMotorParameters,
                    IncludeCommunicationParameters = includeCommunicationParameters,
                    SupportsSafetyParameters = supportsSafetyParameters,
                    ApplicationCredits = requiredLicensePoints > 0 ? requiredLicensePoints.ToString() : null
                });
        }

        /// <summary>
        /// Returns the count of the first application under the device that has a positive count,
        /// or 0 if none has one; counts 0, 5, 2 give 5.
        /// </summary>
        private static int GetRequiredLicensePoints(IDeviceObject devicePlc)
        {
            var applications = APEnvironment.LanrovelUtilities.Application.GetApplications(devicePlc.MetaObject.ObjectGuid);
            foreach (var application in applications)
            {
                int points = APEnvironment.LanrovelEssential.LicensePointsManager.GetCountsOfLicensePoints(application.MetaObject.ObjectGuid);
                if (points > 0)
                    return points;
            }

            return 0;
        }

        /// <summary>
        /// Looks through each file handler and, for each one, the device's applications, stopping
        /// at the first application whose configuration file name ends in .clespar. For that match
        /// it regenerates dirty files and copies the config file to PLC_PARAM_CONFIG and the single
        /// generated file to USER_DATA in the temp folder. That first match decides the result;
        /// null is returned when nothing matches.
        /// </summary>
        private static LoadFolderParameterFiles GetOptionalLoadFolderParameterFiles(IDeviceObject devicePlc, DirectoryInfo tempDirectory)
        {
            var applications = APEnvironment.LanrovelUtilities.Application.GetApplications(devicePlc.MetaObject.ObjectGuid);

            foreach (var fileHandler in APEnvironment.LanrovelEssential.DownUploadManager.GetAllFileHandlers())
            {
                foreach (var application in applications)
                {
                    string hardwareConfigurationFile = fileHandler.GetPlcProjectConfigurationFileName(application.ApplicationGuid);
                    if (hardwareConfigurationFile == null || !hardwareConfigurationFile.EndsWith(ParameterConfigFileExtension))
                        continue;

                    // Dirty files are regenerated for a project build first, so the copies reflect
                    // the current application.
                    if (fileHandler.IsDirty(application.ApplicationGuid, CallContexts.Projectbuild))
                    {
                        fileHandler.CreateFiles(application.ApplicationGuid, CallContexts.Projectbuild, null);
                    }

                    string configDestination = Path.Combine(tempDirectory.FullName, ConfigParameterSetNameOnTarget);
                    // File.Copy without overwrite throws if the destination exists; the method
                    // returns at the first match, so at most one copy is made.
                    File.Copy(hardwareConfigurationFile, configDestination);
                    var configFile = new FileInfo(configDestination);

                    var generatedFiles = fileHandler.GetAllFileNamesFromApplication(application.ApplicationGuid);
                    // At the first match, a null list or any count other than one returns null;
                    // the config copy stays in the temp folder and is deleted along with it.
                    if (generatedFiles == null || generatedFiles.Count != ExpectedParameterSetFileCount)
                        return null;

                    string parameterSetDestination = Path.Combine(tempDirectory.FullName, ParameterSetNameOnTarget);
                    File.Copy(generatedFiles[0].FileName, parameterSetDestination);
                    var parameterSetFile = new FileInfo(parameterSetDestination);
                    return new LoadFolderParameterFiles(configFile, parameterSetFile);
                }
            }

            return null;
        }

        private static DirectoryInfo PrepareTempFolder()
        {
            return APEnvironment.LanrovelParameter.LxdGenerator.PrepareTempFolder();
        }

        private static int GetProjectHandle()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return -1;

            return project.Handle;
        }

        private static IDeviceObject GetDevice(Guid guidPlcDevice, int projectHandle)
        {
            // The as-cast turns an object that is not a device into null, which CreateFiles
            // rejects.
            return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guidPlcDevice).Object as IDeviceObject;
        }

        private static void DeleteTempFolder(DirectoryInfo tempDirectory)
        {
            APEnvironment.LanrovelParameter.LxdGenerator.DeleteTempFolder(tempDirectory);
        }

        /// <summary>
        /// Creates the boot application in the PTA folder, renames it, then rewrites it in place
        /// with the header prepended.
        /// </summary>
        private static FileInfo CreateBootApplicationFile(DirectoryInfo tempDirectory, IDeviceObject devicePlc)
        {
            string bootApplicationFile = CreateOfflineBootProject(tempDirectory, devicePlc);
            AddMissingBootApplicationHeader(bootApplicationFile);
            return new FileInfo(bootApplicationFile);
        }

        private static void AddMissingBootApplicationHeader(string bootApplicationPath)
        {
            // The whole file is read into memory and rewritten 16 bytes longer, so 1000 bytes
            // become 1016.
            byte[] originalContent = File.ReadAllBytes(bootApplicationPath);
            var headerWithContent = new List<byte>(CreateBootApplicationHeader(originalContent.Length));
            headerWithContent.AddRange(originalContent);
            File.WriteAllBytes(bootApplicationPath, headerWithContent.ToArray());
        }

        /// <summary>
        /// Header order: the eight version-and-size bytes, then the content length as a 4-byte
        /// unsigned integer in machine byte order, then the four marker bytes. On a little-endian
        /// host, 1000 is written as E8 03 00 00.
        /// </summary>
        private static byte[] CreateBootApplicationHeader(int contentLength)
        {
            var header = new List<byte>(BootApplicationHeaderLength);
            header.AddRange(BootApplicationHeaderVersionAndSizeBytes);
            header.AddRange(BitConverter.GetBytes(Convert.ToUInt32(contentLength)));
            header.AddRange(BootApplicationHeaderMarkerBytes);
            return header.ToArray();
        }

        private static string CreateOfflineBootProject(DirectoryInfo tempDirectory, IDeviceObject devicePlc)
        {
            // The LES adapter prepares the PTA folder from the temp folder, and the offline boot
            // project is written there.
            string targetFolderPTA = APEnvironment.LanrovelLesAdapter.LdaGenerator.PreparePtaFolder(tempDirectory);
            APEnvironment.LanrovelUtilities.Commands.CreateOfflineBootProject(targetFolderPTA, devicePlc.MetaObject.ObjectGuid);

            return RenameGeneratedBootApplication(targetFolderPTA);
        }

        private static string RenameGeneratedBootApplication(string ptaDirectoryPath)
        {
            // Exactly one *.app file must appear; zero or several files raise an exception that
            // CreateFiles reports.
            string[] bootApplicationPaths = Directory.GetFiles(ptaDirectoryPath, BootApplicationSearchPattern);
            if (bootApplicationPaths.Length != ExpectedBootApplicationFileCount)
            {
                throw new InvalidOperationException("The offline boot project did not create exactly one application file.");
            }

            string renamedBootApplicationPath = Path.Combine(ptaDirectoryPath, ApplicationNameOnTarget);
            // The file is renamed without an extension to PLC_BOOT_APP; File.Move throws if that
            // name already exists.
            File.Move(bootApplicationPaths[0], renamedBootApplicationPath);
            return renamedBootApplicationPath;
        }

        /// <summary>
        /// Pairs the copied config and parameter-set files, so both are added together or not at
        /// all.
        /// </summary>
        private sealed class LoadFolderParameterFiles
        {
            public LoadFolderParameterFiles(FileInfo parameterConfigFile, FileInfo parameterSetFile)
            {
                ParameterConfigFile = parameterConfigFile;
                ParameterSetFile = parameterSetFile;
            }

            public FileInfo ParameterConfigFile { get; }

            public FileInfo ParameterSetFile { get; }
        }
    }
}
