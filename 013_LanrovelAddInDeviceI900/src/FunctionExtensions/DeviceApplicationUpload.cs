/*
 * Builds a device application file from an upload that has already been copied into a local
 * folder. The caller checks CanUploadDeviceApplication, creates a transfer per device with
 * GetDeviceApplicationUploadTransfer, gives the batch its options through SetWriteOptions and then
 * calls WriteDeviceApplicationFile for each transfer. Writing merges the transfer's parameter
 * values with those saved in Load/PLC_0_0.pprm into a parameter set and adds every file of the
 * Load folder. It also adds the Safety folder's files when the device supports safety, and a
 * description package taken out of pta.tar.gz when that package matches the device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.AddIn.DeviceI900.ApplicationUpload;
using Lanrovel.AddIn.DeviceI900.FunctionExtensions.DeviceApplicationFile;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;
using Xceed.FileSystem;
using Xceed.Zip;
using ParameterValue = Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue;

namespace Lanrovel.AddIn.DeviceI900.FunctionExtensions
{
    [CLSCompliant(false)]
    public class DeviceApplicationUpload : Gui.DataTransfer.IDeviceApplicationUpload
    {
        /// <summary>
        /// Name of the saved parameter file in the Load subfolder; WriteDeviceApplicationFile uses
        /// it to spot the file while walking that folder, and AddSavedParameterValues uses it to
        /// read the saved values.
        /// </summary>
        private const string ParameterSetFileName = "PLC_0_0.pprm";

        public DeviceApplicationUpload()
        {
            // Fills the [Dependency] properties below, which the methods of this class read, so
            // injection has to happen at construction.
            SystemManager.InjectServices(this);
        }

        [Dependency]
        public IIndexParameterManager ParameterManager { get; set; }

        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        [Dependency]
        public IApplicationController ApplicationController { get; set; }

        [Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; } // Don't remove - DescriptionManager.Context... must be set, to get suitable description.

        public object Context { get; set; }

        /// <summary>
        /// Upload is blocked whenever the device description carries warnings; otherwise it is
        /// possible only if index parameter 8226/42 resolves for the device. specificInfo is always
        /// null.
        /// </summary>
        public bool CanUploadDeviceApplication(IDevice device, out string specificInfo)
        {
            specificInfo = null;

            var descriptionWarnings = SystemManager.GetService<IDescriptionWarnings>();
            if (descriptionWarnings.HasWarnings(device))
            {
                return false;
            }

            var parameter = this.ParameterManager.GetIndexParameter(device, 8226, 42);
            return parameter != null;
        }

        public ITransfer GetDeviceApplicationUploadTransfer(IDevice device)
        {
            return new DeviceApplicationUploadTransfer(device);
        }

        /// <summary>
        /// Options are handed out once per batch. If the given transfer is not an upload transfer,
        /// or it already has options, nothing changes; otherwise every upload transfer in the list
        /// gets its own new options object. The result is always true.
        /// </summary>
        public bool SetWriteOptions(ITransfer transfer, IEnumerable<ITransfer> transfers, IWin32Window owner)
        {
            var assetUpload = transfer as DeviceApplicationUploadTransfer;
            if (assetUpload == null || assetUpload.ExportOptions != null)
            {
                return true;
            }

            foreach (var ta in transfers.OfType<DeviceApplicationUploadTransfer>())
            {
                ta.ExportOptions = new WriteDeviceApplicationFileOptions();
            }

            return true;
        }

        /// <summary>
        /// Assembles and saves the application in a fixed sequence: parameter set, connection,
        /// loader configuration with its credit, Load files, parameter classification, safety
        /// files, loader configuration file, description package, then Save and clean-up.
        /// </summary>
        public void WriteDeviceApplicationFile(ITransfer transfer, FileInfo file)
        {
            var device = transfer.Device;
            var upload = (DeviceApplicationUploadTransfer)transfer;
            bool deviceSupportsSafety = upload != null && upload.DeviceSupportsSafety;

            IDeviceApplication deviceApplication = DeviceApplicationBuilder.CreateDeviceApplication();

            var deviceApplicationParameterSetBuilder = DeviceApplicationBuilder.ParametersetBuilder;
            var parameterSet = deviceApplicationParameterSetBuilder.CreateParameterset(AddressType.Numeric);

            var lxdDevice = LxdDescriptionManager.GetLxd(device);
            deviceApplicationParameterSetBuilder.AddDeviceIdentification(parameterSet, lxdDevice);

            // Values from the transfer are keyed by the builder's Id, and values from the saved
            // PLC_0_0.pprm are then written over them, so where both hold the same index and
            // subindex, the saved file's value is the one stored.
            var applicationBuilderParameterValues = GetApplicationBuilderParameterValues(upload.ParameterValues);
            AddSavedParameterValues(upload, applicationBuilderParameterValues);
            deviceApplicationParameterSetBuilder.SetParameterValues(parameterSet, applicationBuilderParameterValues.Values);

            DeviceApplicationBuilder.AddParametersetFile(deviceApplication, parameterSet);

            Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection = this.ConnectionManager.GetConnection(device);
            // The application records the id of the device's current connection and the id of its
            // channel.
            DeviceApplicationBuilder.SetConnection(deviceApplication, new ConnectionInformation(connection.Id, connection.Channel.Id));

            var deviceApplicationLoaderConfigurationBuilder = DeviceApplicationBuilder.LoaderConfigurationBuilder;
            var identity = lxdDevice.Identity.LanrovelSoftwareIdentification;
            // The loader configuration is created for the encoded type and version taken from the
            // software identification in the device's LXD description.
            var loaderConfiguration = deviceApplicationLoaderConfigurationBuilder.Create(identity.EncodedType, identity.Version);
            // The credit text comes from parameter 8211/2 among the transfer values and is set
            // only when it is present and non-empty.
            string applicationCredits = GetApplicationCredits(upload.ParameterValues);
            if (!string.IsNullOrEmpty(applicationCredits))
            {
                deviceApplicationLoaderConfigurationBuilder.SetApplicationCredit(loaderConfiguration, applicationCredits);
            }

            FileInfo parameterFileInfo = null;
            // Every file in Load is added as a runtime parameter file; PLC_0_0.pprm is also
            // remembered so it can be classified below.
            var loadFolder = new DirectoryInfo(Path.Combine(upload.UploadFolder.FullName, "Load"));
            if (loadFolder.Exists)
            {
                foreach (var fileInfo in loadFolder.GetFiles())
                {
                    if (fileInfo.Name.Equals(ParameterSetFileName))
                    {
                        parameterFileInfo = fileInfo;
                    }

                    var fileInformation = fileInfo;
                    // If conversion produces no zip, the original pta.tar.gz is added in its
                    // place.
                    if (fileInfo.Name.Equals("pta.tar.gz"))
                    {
                        // Package pta.tar.gz file as pta.zip so all files get compressed, and to reduce variety of file formats
                        fileInformation = CreatePtaZipFromPtaTarGz(fileInfo);
                    }

                    DeviceApplicationBuilder.AddFile(deviceApplication, fileInformation, FileType.RuntimeParameter);
                }
            }

            // Both flags stay false when there is no parameter file or no IDeviceApplicationData
            // service is registered, and in that case the loader configuration excludes both
            // communication and motor parameters.
            bool communicationParametersModified = false;
            bool motorParametersModified = false;

            if (parameterFileInfo != null && parameterFileInfo.Exists)
            {
                var parameterValues = ParameterFileReader.ReadParameterValues(parameterFileInfo.FullName, device);
                SystemManager.GetService<IDeviceApplicationData>()?.ClassifyParameterValues(device, parameterValues, out communicationParametersModified, out motorParametersModified);
            }

            // Each exclude switch is the inverse of its flag, so only the parameter groups that
            // classification marked as modified are left included.
            deviceApplicationLoaderConfigurationBuilder.ExcludeCommunicationParameter(loaderConfiguration, !communicationParametersModified);
            deviceApplicationLoaderConfigurationBuilder.ExcludeMotorParameter(loaderConfiguration, !motorParametersModified);

            if (deviceSupportsSafety)
            {
                // The Safety folder is read only for safety-capable transfers;
                // DirectoryInfo.GetFiles throws if the folder does not exist.
                var safetyFolder = new DirectoryInfo(Path.Combine(upload.UploadFolder.FullName, "Safety"));
                var files = safetyFolder.GetFiles();

                foreach (var fileInfo in files)
                {
                    string fileName = fileInfo.Name;
                    // A .i7psf file is stored in the application as SafetyParameters.bin; every
                    // other file keeps its own name.
                    if (fileName.EndsWith(".i7psf", StringComparison.OrdinalIgnoreCase))
                    {
                        fileName = "SafetyParameters.bin"; // Rename
                    }

                    // The whole file is read into memory and passed to the builder as bytes under
                    // the name chosen above.
                    var fileStream = fileInfo.OpenRead();
                    var safetyParameterContent = new byte[fileStream.Length];
                    fileStream.Read(safetyParameterContent, 0, (int)fileStream.Length);
                    fileStream.Close();

                    var fileInformation = DeviceApplicationBuilder.AddFile(deviceApplication, safetyParameterContent, FileType.Safety, fileName);
                    // Only SafetyParameters.bin gets supplements: the parameter-set version when
                    // one exists, and the CRC as eight uppercase hex digits. For example,
                    // 305419896 becomes 12345678, and a missing CRC becomes 00000000.
                    if (fileName.Equals("SafetyParameters.bin", StringComparison.OrdinalIgnoreCase))
                    {
                        var parameterSetVersion = ApplicationSafetyData.GetParameterSetVersion(upload.ParameterValues);
                        if (parameterSetVersion != null)
                        {
                            this.DeviceApplicationBuilder.SetSupplement(fileInformation, "ParametersetVersion", parameterSetVersion.ToString());
                        }

                        long parameterSetCrc = ApplicationSafetyData.GetParameterSetCrc(upload.ParameterValues);
                        this.DeviceApplicationBuilder.SetSupplement(fileInformation, "SafetyParameterCrc", parameterSetCrc.ToString("X8", Engineering.CultureSettings.InvariantSettings));
                    }

                    if (fileName.Equals("SafePWD.pwd", StringComparison.OrdinalIgnoreCase))
                    {
                        deviceApplicationLoaderConfigurationBuilder.AddSafetyFile(loaderConfiguration, "SafePWD.pwd"); // same name regardless of use of .pwd or .i7psf file
                    }
                }

                // For safety-capable devices, the loader password is switched off once the safety
                // files have been handled.
                deviceApplicationLoaderConfigurationBuilder.SetUseLoaderPassword(loaderConfiguration, false);
            }

            // The loader configuration file is added only now, after the credit, exclusions,
            // safety files and password setting have all been applied to it.
            DeviceApplicationBuilder.AddLoaderConfigurationFile(deviceApplication, loaderConfiguration);

            // Receives the folder that pta.tar.gz was unpacked into, or null when nothing was
            // unpacked; the LPK file added from it lives inside that folder, so the folder is
            // deleted only after Save.
            DirectoryInfo tempFolder = AddDescriptionFolderWithLpkFile(lxdDevice, upload, deviceApplication);

            // The saved application records this application's name, version and display name as
            // the tool that produced it.
            var modifiedToolData = new Lanrovel.Engineering.DeviceApplication.Contracts.Model.ModificationToolData(this.ApplicationController.ApplicationName, this.ApplicationController.ApplicationVersion)
            {
                ToolInformation = this.ApplicationController.ApplicationDisplayName,
            };

            DeviceApplicationBuilder.Save(deviceApplication, file, modifiedToolData);

            if (tempFolder != null && tempFolder.Exists)
            {
                tempFolder.Delete(true);
            }
        }

        /// <summary>
        /// Convert Pta.tar.gz file, to compressed Pta.zip.
        /// </summary>
        /// <param name="ptaTarGzFileInfo">Input file - unchanged</param>
        /// <returns>File Info to temporarily stored Pta.zip</returns>
        private FileInfo CreatePtaZipFromPtaTarGz(FileInfo ptaTarGzFileInfo)
        {
            // Create temporary folder
            var tempFolder = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());

            // Unpack pta.tar.gz to temporary folder
            Xceed.Tar.QuickTar.Untar(ptaTarGzFileInfo.FullName, tempFolder.FullName, true, true, true, true, "*");

            Xceed.Zip.Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;

            // The zip goes into its own new GUID-named folder under the temporary directory, apart
            // from the extraction folder, so deleting the extraction folder below leaves the zip
            // in place.
            var ptaZipDiskFile = new DiskFile(Path.Combine(SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString()).FullName, "PTA.zip"));
            if (ptaZipDiskFile.Exists)
            {
                ptaZipDiskFile.Delete();
            }

            var ptaZipArchive = new ZipArchive(ptaZipDiskFile);
            try
            {
                // AutoBatchUpdate gathers the copy into a single archive update, which is written
                // when the batch is disposed.
                using (new AutoBatchUpdate(ptaZipArchive))
                {
                    var tempFolderToZip = new DiskFolder(tempFolder.FullName);
                    tempFolderToZip.CopyFilesTo(ptaZipArchive, true, true);
                }
            }
            finally
            {
                // The extraction folder is removed whether or not zipping succeeded; any exception
                // still propagates to the caller.
                if (tempFolder.Exists)
                {
                    tempFolder.Delete(true);
                }
            }

            // If no PTA.zip exists on disk, the original pta.tar.gz is returned, so the caller
            // still has a file to add.
            var ptaZipFileInfo = new FileInfo(ptaZipDiskFile.FullName);
            if (ptaZipFileInfo.Exists)
            {
                return ptaZipFileInfo;
            }

            return ptaTarGzFileInfo;
        }

        /// <summary>
        /// Returns null, leaving nothing to clean up, when the TA number is below 100 (which
        /// includes -1 for one that cannot be parsed), when the Load folder is missing, or when it
        /// holds no pta.tar.gz. Otherwise it unpacks the archive into a new temporary folder and
        /// returns that folder whether or not SoftPlcParameter/PTADeviceDescription.lpk exists or
        /// matches. The LPK is added as an LXD file only when its description carries the same TA
        /// number.
        /// </summary>
        private DirectoryInfo AddDescriptionFolderWithLpkFile(LXDDevice lxdDevice, DeviceApplicationUploadTransfer upload, IDeviceApplication deviceApplication)
        {
            int taNumber = GetTaNumber(lxdDevice);
            if (100 > taNumber)
            {
                return null;
            }

            var loadFolders = upload.UploadFolder.GetDirectories("Load");
            if (loadFolders.Length == 0)
            {
                return null;
            }

            var ptaFiles = loadFolders[0].GetFiles("pta.tar.gz");
            if (ptaFiles.Length == 0)
            {
                return null;
            }

            Xceed.Tar.Licenser.LicenseKey = Engineering.Strings.Text.XceedZip70;
            var tempFolder = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
            Xceed.Tar.QuickTar.Untar(ptaFiles[0].FullName, tempFolder.FullName, true, true, true, true, "*");

            var parameterFolderName = Path.Combine(tempFolder.FullName, "SoftPlcParameter");
            if (!Directory.Exists(parameterFolderName))
            {
                return tempFolder;
            }

            var lpkFiles = Directory.GetFiles(parameterFolderName, "PTADeviceDescription.lpk");
            if (lpkFiles.Length == 0 || !File.Exists(lpkFiles[0]))
            {
                return tempFolder;
            }

            var lpkFile = new FileInfo(lpkFiles[0]);
            if (DescriptionInLpkFileMatchesTaNumber(lpkFile, taNumber))
            {
                DeviceApplicationBuilder.AddFile(deviceApplication, lpkFile, FileType.LXD);
            }

            return tempFolder;
        }

        /// <summary>
        /// Opens the package, exports the first .ldp module that ends up on disk, opens it and
        /// reads its first main document as LXD. The result is true only when that document is a
        /// device document whose TA number equals taNumber; a missing package builder, a package
        /// error or any exception gives false.
        /// </summary>
        private static bool DescriptionInLpkFileMatchesTaNumber(FileInfo lpkFile, int taNumber)
        {
            if (lpkFile == null || !lpkFile.Exists)
            {
                return false;
            }

            var packageBuilder = SystemManager.GetService<Engineering.PackageBuilder.Contracts.Services.IPackageBuilder>();
            if (packageBuilder == null)
            {
                return false;
            }

            var tempFolder = SystemManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString());
            var ldp = new Engineering.Ldp.LDP();
            bool ldpOpened = false;
            try
            {
                var pckResult = packageBuilder.OpenPackage(lpkFile);
                if (pckResult.HasError)
                {
                    return false;
                }

                foreach (var pckModule in pckResult.ResultObject.Modules)
                {
                    string pckExtension = Path.GetExtension(pckModule.Name);
                    if (pckExtension != null && pckExtension.ToLowerInvariant().Equals(".ldp")) // there is no lxd!
                    {
                        var ldpFile = packageBuilder.ExportPackageModule(pckResult.ResultObject, pckModule, tempFolder);
                        if (ldpFile != null && ldpFile.Exists)
                        {
                            ldp.Open(ldpFile.FullName, FileAccess.Read); // "Open": the call is resource demanding
                            ldpOpened = true;

                            var lxdDocuments = ldp.GetMainDocumentNames();
                            // Every path through this loop either breaks or returns, so only the
                            // first main document is ever examined.
                            foreach (var lxdDocument in lxdDocuments)
                            {
                                ldp.ExportMainDocument(lxdDocument, tempFolder.FullName);
                                string lxdDocumentPath = Path.Combine(tempFolder.FullName, lxdDocument);
                                if (!File.Exists(lxdDocumentPath))
                                {
                                    break;
                                }

                                var lxd = new LXDReader().Read(lxdDocumentPath);
                                bool taMatches = lxd != null
                                             && lxd.IsDeviceDocument
                                             && GetTaNumber(lxd.Device) == taNumber;
                                if (!taMatches)
                                {
                                    break;
                                }

                                return true;
                            }

                            // Stops after the first exported .ldp module, so any later .ldp
                            // modules are never checked.
                            break;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                // Close runs only after a successful Open, and the temporary folder is deleted on
                // every exit, including the returns inside try.
                if (ldpOpened)
                {
                    ldp.Close();
                }

                tempFolder.Delete(true);
            }

            return false;
        }

        /// <summary>
        /// The TA number is the third '#'-separated part of the encoded type: "a#b#120" gives 120.
        /// A string such as "a#120", a non-numeric third part, a missing identity or a missing
        /// encoded type all give -1.
        /// </summary>
        private static int GetTaNumber(LXDDevice lxdDevice)
        {
            if (lxdDevice == null || lxdDevice.Identity?.LanrovelSoftwareIdentification?.EncodedType == null)
            {
                return -1;
            }

            string[] encodedTypeInses = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType.Split('#');
            int taNumber;
            if (encodedTypeInses.Length == 3 && int.TryParse(encodedTypeInses[2], out taNumber))
            {
                return taNumber;
            }

            return -1;
        }

        /// <summary>
        /// Each parameter must be an IIndexParameter, because the cast throws otherwise, and each
        /// value must be non-null for GetType to work; Dictionary.Add throws if two values produce
        /// the same Id.
        /// </summary>
        private static IDictionary<string, ParameterValue> GetApplicationBuilderParameterValues(IEnumerable<Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues)
        {
            var builderParameterValues = new Dictionary<string, ParameterValue>();
            foreach (var value in parameterValues)
            {
                var indexParameter = (IIndexParameter)value.Parameter;
                var builderValue = new ParameterValue(indexParameter.Index, indexParameter.SubIndex, value.Value, value.Value.GetType());
                builderParameterValues.Add(builderValue.Id, builderValue);
            }

            return builderParameterValues;
        }

        /// <summary>
        /// Reads Load\PLC_0_0.pprm under the upload folder and writes each index-parameter value
        /// into the dictionary by Id, adding new entries and replacing those taken from the
        /// transfer; other kinds of parameter are skipped.
        /// </summary>
        private static void AddSavedParameterValues(DeviceApplicationUploadTransfer upload, IDictionary<string, ParameterValue> applicationBuilderParameterValues)
        {
            string paramFile = new FileInfo(Path.Combine(upload.UploadFolder.FullName, "Load\\" + ParameterSetFileName)).FullName;
            var uploadParameterValues = ParameterFileReader.ReadParameterValues(paramFile, upload.Device);
            foreach (var value in uploadParameterValues)
            {
                var indexParameter = value.Parameter as IIndexParameter;
                if (indexParameter != null)
                {
                    var builderValue = new ParameterValue(indexParameter.Index, indexParameter.SubIndex, value.Value, value.Value.GetType());
                    applicationBuilderParameterValues[builderValue.Id] = builderValue;
                }
            }
        }

        /// <summary>
        /// Returns the string form of the first value at index 8211, subindex 2, or null when the
        /// collection holds no such value.
        /// </summary>
        private static string GetApplicationCredits(IEnumerable<Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues)
        {
            foreach (var parameterValue in parameterValues)
            {
                var indexParameter = parameterValue.Parameter as IIndexParameter;
                if (indexParameter != null && indexParameter.Index == 8211 && indexParameter.SubIndex == 2)
                {
                    return parameterValue.Value.ToString();
                }
            }

            return null;
        }
    }
}
