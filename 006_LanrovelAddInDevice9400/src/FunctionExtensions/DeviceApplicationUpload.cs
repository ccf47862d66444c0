/*
 * Exports an uploaded 9400 device application into one application file.
 * CanUploadDeviceApplication decides whether the function is offered, and
 * GetDeviceApplicationUploadTransfer creates the transfer. SetWriteOptions collects export options
 * once per batch through a dialog. WriteDeviceApplicationFile then builds the file from the
 * transfer's upload and safety folders. Device and module descriptions come from HWConfig.xml, and
 * parameter values come from the transfer merged with Par000.psf. When communication or motor
 * parameters are excluded, a filtered copy of Par000.psf is written to a temporary folder. Options
 * must be set before writing, because the write step reads them without a null check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Lanrovel.AddIn.Device9400.ApplicationUpload;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.AddIn.Device9400.DeviceFiles;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using SysManager = Lanrovel.Engineering.SystemManager;

namespace Lanrovel.AddIn.Device9400.FunctionExtensions
{
    public class DeviceApplicationUpload : IDeviceApplicationUpload, IFunctionStrategy
    {
        public DeviceApplicationUpload() => SysManager.InjectServices((object)this);
        [Microsoft.Practices.Unity.Dependency]
        public ICodeParameterManager ParameterManager { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public IApplicationController ApplicationController { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public IConnectionManager ConnectionManager { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public Lanrovel.Engineering.Device.Contracts.Services.ILxdDescriptionManager LxdDescriptionManager { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        [Microsoft.Practices.Unity.Dependency]
        public ISafetyManager SafetyManager { get; set; }
        public object Context { get; set; }

        /// <summary>
        /// Allowed only when the device description has no warnings and its encoded type starts
        /// with "E94", compared case-insensitively, so "e94..." also qualifies; specificInfo is
        /// always null, even when the answer is false.
        /// </summary>
        public bool CanUploadDeviceApplication(IDevice device, out string specificInfo)
        {
            specificInfo = null;
            return !SysManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IDescriptionWarnings>().HasWarnings(device) && SysManager.GetService<Lanrovel.Engineering.Device.Contracts.Services.IDescriptionManager>().GetDescription(device).Identity.EncodedType.StartsWith("E94", StringComparison.InvariantCultureIgnoreCase);
        }

        public ITransfer GetDeviceApplicationUploadTransfer(IDevice device) => 
            new DeviceApplicationUploadTransfer(device);

        /// <summary>
        /// Returns true without a dialog when the transfer is not an upload transfer or already has
        /// options. Otherwise one dialog covers every upload transfer in the batch. On OK, each of
        /// them gets options from CreateOptions, so later calls for those transfers return at the
        /// ExportOptions check. On cancel nothing is assigned and false is returned.
        /// </summary>
        public bool SetWriteOptions(ITransfer transfer, IEnumerable<ITransfer> transfers, IWin32Window owner)
        {
            if (!(transfer is DeviceApplicationUploadTransfer deviceApplicationUploadTransfer))
                return true;
            if (deviceApplicationUploadTransfer.ExportOptions != null)
                return true;

            IEnumerable<DeviceApplicationUploadTransfer> uploadTransfers = transfers.OfType<DeviceApplicationUploadTransfer>();
            using (WriteApplicationFileOptionsForm optionsForm = new WriteApplicationFileOptionsForm())
            {
                optionsForm.Initialize(uploadTransfers);
                if (optionsForm.ShowDialog(owner) == DialogResult.OK)
                {
                    foreach (DeviceApplicationUploadTransfer transfer1 in uploadTransfers)
                        transfer1.ExportOptions = optionsForm.CreateOptions();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The file is assembled in this order: the parameter set (identification, checksum,
        /// values), the connection, the loader configuration (modules, exclusion flags, safety
        /// files), the upload folder's files, the safety files and loader password, and finally
        /// Save. ExportOptions must already be set by SetWriteOptions.
        /// </summary>
        public void WriteDeviceApplicationFile(ITransfer transfer, FileInfo file)
        {
            IDevice device = transfer.Device;
            // The direct cast throws InvalidCastException for any other transfer type, unlike the
            // pattern check in SetWriteOptions.
            DeviceApplicationUploadTransfer uploadTransfer = (DeviceApplicationUploadTransfer)transfer;
            IDeviceApplication applicationBuilder = DeviceApplicationBuilder.CreateDeviceApplication();
            
            IParametersetBuilder localParameterSetBuilder = DeviceApplicationBuilder.ParametersetBuilder;
            IParameterset parameterset1 = localParameterSetBuilder.CreateParameterset(AddressType.NodeNumber);

            // HWConfig.xml decides which device and module descriptions identify the parameter
            // set; the same results also fill the loader configuration, and the device's LXD
            // element is used again below for the software identification.
            HwConfigDescriptions descriptionsFromHwConfig = GetDescriptionsFromHwConfig(uploadTransfer);
            DorsaVo.LXDDevice lxdDevice1 = LxdDescriptionManager.GetLxdElement(descriptionsFromHwConfig.DeviceDescription) as DorsaVo.LXDDevice;
            localParameterSetBuilder.AddDeviceIdentification(parameterset1, lxdDevice1);

            foreach (KeyValuePair<string, IDeviceModuleDescription> moduleDesc in descriptionsFromHwConfig.DeviceModuleDescriptions)
            {
                string key = moduleDesc.Key;
                DorsaVo.LXDDeviceModuleBase lxdDeviceModuleBase = LxdDescriptionManager.GetLxdElement(moduleDesc.Value) as DorsaVo.LXDDeviceModuleBase;
                localParameterSetBuilder.AddDeviceModuleIdentification(parameterset1, key, lxdDeviceModuleBase);
            }

            // IdInfo.dat is optional; without the file or its ApplParDescCheckSum node, no
            // checksum property is added.
            string checksumFromIdinfoDat = GetApplParDescCheckSumFromIdInfoDat(uploadTransfer.UploadFolder);
            if (checksumFromIdinfoDat != null)
                localParameterSetBuilder.AddProgramDescriptionProperty(parameterset1, "ApplParDescCheckSum", checksumFromIdinfoDat);
            // The transfer's values form the base. AddSavedParameterValues then overwrites or adds
            // entries by Id from Par000.psf, so when both share an Id the file's value wins.
            IDictionary<string, ParameterValue> applicationBuilderParameterValues = GetApplicationBuilderParameterValues(uploadTransfer.ParameterValues);

            AddSavedParameterValues(uploadTransfer, applicationBuilderParameterValues);
            localParameterSetBuilder.SetParameterValues(parameterset1, applicationBuilderParameterValues.Values);

            DeviceApplicationBuilder.AddParametersetFile(applicationBuilder, parameterset1);
            // The device's current connection id and channel id are stored in the application;
            // GetConnection must return a connection for this device.
            IConnection connection = ConnectionManager.GetConnection(device);
            DeviceApplicationBuilder.SetConnection(applicationBuilder, new ConnectionInformation(connection.Id, connection.Channel.Id));

            ILoaderConfigurationBuilder configurationBuilder = DeviceApplicationBuilder.LoaderConfigurationBuilder;
            DorsaVo.LXDLanrovelSoftwareIdentification lanrovelSoftwareIdentification = lxdDevice1.Identity.LanrovelSoftwareIdentification;
            ILoaderConfiguration loaderConfiguration = configurationBuilder.Create(lanrovelSoftwareIdentification.EncodedType, lanrovelSoftwareIdentification.Version);

            foreach (KeyValuePair<string, IDeviceModuleDescription> KeyValuePair in descriptionsFromHwConfig.DeviceModuleDescriptions)
            {
                string key = KeyValuePair.Key;
                string encodedType = KeyValuePair.Value.Identity.EncodedType;
                string version = KeyValuePair.Value.Identity.Version.ToString();
                // Any key other than the four listed falls back to MotorConfiguration, including
                // the empty key given to unrecognised module types; e.g. "Slot_SafetyModule" maps
                // to SafetyModule and "" maps to MotorConfiguration.
                ModuleSlot slot = ModuleSlot.MotorConfiguration;
                if (key == "Slot_ExtensionModule_1")
                    slot = ModuleSlot.ApplicationInstallationExtension0;
                else if (key == "Slot_ExtensionModule_2")
                    slot = ModuleSlot.ApplicationInstallationExtension1;
                else if (key == "Slot_MemoryModule")
                    slot = ModuleSlot.ExternalMemoryModule;
                else if (key == "Slot_SafetyModule")
                    slot = ModuleSlot.SafetyModule;
                configurationBuilder.AddDeviceModule(loaderConfiguration, slot, encodedType, version);
            }
            configurationBuilder.ExcludeCommunicationParameter(loaderConfiguration, uploadTransfer.ExportOptions.ExcludeCommunicationParameters);
            configurationBuilder.ExcludeMotorParameter(loaderConfiguration, uploadTransfer.ExportOptions.ExcludeMotorParameters);
            // Safety parameters are excluded when the device does not support safety, even if the
            // user chose to keep them; both safety file entries are registered regardless of that
            // flag.
            if (uploadTransfer.HasSafetyData)
            {
                configurationBuilder.ExcludeSafetyParameter(loaderConfiguration, !uploadTransfer.DeviceSupportsSafety || uploadTransfer.ExportOptions.ExcludeSafeParameters);
                configurationBuilder.AddSafetyFile(loaderConfiguration, "SafetyParameters.bin", "SafePar.ssf");
                configurationBuilder.AddSafetyFile(loaderConfiguration, "SafePWD.pwd", "SafePWD.pwd");
            }
            DeviceApplicationBuilder.AddLoaderConfigurationFile(applicationBuilder, loaderConfiguration);

            // Par000.psf is swapped for a filtered copy when exclusions apply; every other file in
            // the upload folder is added unchanged.
            foreach (FileInfo fileInfo1 in uploadTransfer.UploadFolder.GetFiles())
            {
                FileInfo file1 = fileInfo1;
                if (fileInfo1.Name.Equals("Par000.psf"))
                    file1 = SavePar000Psf(fileInfo1, device, uploadTransfer.ExportOptions.ExcludeCommunicationParameters, uploadTransfer.ExportOptions.ExcludeMotorParameters);
                DeviceApplicationBuilder.AddFile(applicationBuilder, file1, FileType.ApplicationInstallationFile);
            }
            if (uploadTransfer.HasSafetyData)
            {
                // Renames SafePar.ssf in place to SafetyParameters.bin, the first name passed to
                // AddSafetyFile above, so the safety folder no longer holds SafePar.ssf
                // afterwards. FileInfo.MoveTo throws if the source is missing or the target
                // already exists.
                FileInfo fileInfo2 = new FileInfo(Path.Combine(uploadTransfer.SafetyFolder.FullName, "SafePar.ssf"));
                fileInfo2.MoveTo(Path.Combine(uploadTransfer.SafetyFolder.FullName, "SafetyParameters.bin"));
                foreach (FileInfo file1 in uploadTransfer.SafetyFolder.GetFiles())
                    DeviceApplicationBuilder.AddFile(applicationBuilder, file1, FileType.SafetyParameterFile);
                // The loader password from the options is turned into bytes by the safety manager
                // and added as Loader.pwd beside the safety files.
                byte[] passwordBytes = SafetyManager.CalculateSafetyPassword(uploadTransfer.ExportOptions.LoaderPassword);
                DeviceApplicationBuilder.AddFile(applicationBuilder, passwordBytes, FileType.SafetyParameterFile, "Loader.pwd");
            }
            // Records the running application's name, version and display name in the saved file.
            ModificationToolData toolInformation = new ModificationToolData(ApplicationController.ApplicationName, ApplicationController.ApplicationVersion)
            {
                ToolInformation = ApplicationController.ApplicationDisplayName
            };
            DeviceApplicationBuilder.Save(applicationBuilder, file, toolInformation);
        }

        /// <summary>
        /// Returns sourceFile itself when nothing is excluded, or when reading or classifying the
        /// parameter values yields null. Otherwise the classified values are written through
        /// PsfFileWriter into a new GUID-named subfolder of the temporary directory, keeping the
        /// name Par000.psf. Each call creates a fresh folder, so repeated exports do not overwrite
        /// each other's copies.
        /// </summary>
        private static FileInfo SavePar000Psf(
          FileInfo sourceFile,
          IDevice device,
          bool excludeCommunicationParameters,
          bool excludeMotorParameters)
        {
            if (!excludeCommunicationParameters && !excludeMotorParameters)
                return sourceFile;
    
            PsfFileReader psfFileReader = new PsfFileReader();
            IEnumerable<IParameterValue> source1;
            using (FileStream input = File.OpenRead(sourceFile.FullName))
            {
                BinaryReader reader = new BinaryReader(input);
                source1 = psfFileReader.ReadLesParameterValues(reader, device);
                reader.Close();
                input.Close();
            }
            if (source1 == null)
                return sourceFile;
            IEnumerable<IParameterValue> source2 = SysManager.GetService<IDeviceApplicationData>().ClassifyParameterValues(device, source1, excludeCommunicationParameters, excludeMotorParameters);
            if (source2 == null)
                return sourceFile;
            string path = Path.Combine(SysManager.TemporaryDirectory.CreateSubdirectory(Guid.NewGuid().ToString()).FullName, "Par000.psf");
            // The parameter set is built in memory and copied to disk only after writing
            // completes; without rewinding to position 0, CopyTo would copy nothing.
            MemoryStream output1 = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(output1);
            new PsfFileWriter().WriteParametersetFile(writer, device, source2);
            output1.Position = 0L;
            using (FileStream output2 = File.OpenWrite(path))
            {
                output1.CopyTo(output2);
                output2.Close();
            }
            output1.Close();
            return new FileInfo(path);
        }

        /// <summary>
        /// Returns null for a null or missing folder or when IdInfo.dat is absent. Otherwise it
        /// reads the Value attribute of the root's ApplParDescCheckSum child, which is an empty
        /// string if that element has no such attribute. Refresh makes Exists reflect the disk now
        /// rather than cached state.
        /// </summary>
        private static string GetApplParDescCheckSumFromIdInfoDat(DirectoryInfo directory)
        {
            if (directory == null)
                return null;
            directory.Refresh();
            if (!directory.Exists)
                return null;
            FileInfo[] files = directory.GetFiles("IdInfo.dat");
            if (files.Length == 0)
                return null;
            FileInfo fileInfo = files[0];
            if (!fileInfo.Exists)
                return null;
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver keeps the load from fetching external entities or DTDs.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(fileInfo.FullName);
            XmlElement documentElement = xmlDocument.DocumentElement;
            return (documentElement != null ? documentElement.SelectSingleNode("ApplParDescCheckSum") : null) is XmlElement singleNode ? singleNode.GetAttribute("Value") : null;
        }

        /// <summary>
        /// Keys each converted value by ParameterValue.Id, so a duplicate Id makes Dictionary.Add
        /// throw. Each value must be non-null, because its runtime type is taken with GetType.
        /// </summary>
        private static IDictionary<string, ParameterValue> GetApplicationBuilderParameterValues(
          IEnumerable<IParameterValue> parameterValues)
        {
            Dictionary<string, ParameterValue> applicationBuilderParameterValues = new Dictionary<string, ParameterValue>();
            foreach (IParameterValue parameterValue1 in parameterValues)
            {
                ICodeParameter parameter = (ICodeParameter)parameterValue1.Parameter;
                ParameterValue parameterValue2 = new ParameterValue(parameter.Code, parameter.SubCode, parameterValue1.Value, parameterValue1.Value.GetType());
                applicationBuilderParameterValues.Add(parameterValue2.Id, parameterValue2);
            }
            return applicationBuilderParameterValues;
        }

        /// <summary>
        /// Reads HWConfig.xml from the upload folder. The device matches a known description only
        /// on its exact encoded type and full four-part version; e.g. ExternalReleaseNumber 1,
        /// ExternalLevelNumber 2, InternalReleaseNumber 3 and InternalLevelNumber 4 give 1.2.3.4.
        /// Without a match, DeviceDescription stays null.
        /// </summary>
        private HwConfigDescriptions GetDescriptionsFromHwConfig(DeviceApplicationUploadTransfer upload)
        {
            HwConfigDescriptions configDescriptions = new HwConfigDescriptions();

            FileInfo fileInfo = new FileInfo(Path.Combine(upload.UploadFolder.FullName, "HWConfig.xml"));
            XmlDocument hwconfigDoc = new XmlDocument();
            hwconfigDoc.XmlResolver = null;
            hwconfigDoc.Load(fileInfo.FullName);
            XmlElement device = hwconfigDoc.DocumentElement["Device"];

            // Get device version and productID
            string productID = device.GetAttribute("ProductType");
            Version version = new Version(
                int.Parse(device.GetAttribute("ExternalReleaseNumber"), CultureInfo.InvariantCulture),
                int.Parse(device.GetAttribute("ExternalLevelNumber"), CultureInfo.InvariantCulture),
                int.Parse(device.GetAttribute("InternalReleaseNumber"), CultureInfo.InvariantCulture),
                int.Parse(device.GetAttribute("InternalLevelNumber"), CultureInfo.InvariantCulture));

            foreach (IDeviceDescription description in DescriptionManager.DeviceDescriptions)
            {
                if (description.Identity.EncodedType == productID && description.Identity.Version == version)
                {
                    configDescriptions.DeviceDescription = description;
                    break;
                }
            }

            foreach (XmlElement deviceModule in device["DeviceModules"].ChildNodes)
            {
                // Get module version and productID
                productID = deviceModule["ProductKey"].InnerText;
                version = new Version(deviceModule["Version"].InnerText);

                string type = deviceModule["Type"].InnerText;
                string slot = deviceModule["Slot"].InnerText;
                string tempSlot = "";
                if (type == "ExtensionModule9400")
                {
                    if (slot == "1")
                        tempSlot = "Slot_ExtensionModule_1";
                    else
                        tempSlot = "Slot_ExtensionModule_2";
                }
                else if (type == "MemoryModule9400")
                    tempSlot = "Slot_MemoryModule";
                else if (type == "SafetyModule9400")
                    tempSlot = "Slot_SafetyModule";

                foreach (IDeviceModuleDescription description in DescriptionManager.GetDeviceModuleDescriptions(configDescriptions.DeviceDescription))
                {
                    if (description.Identity.EncodedType == productID && description.Identity.Version.ToString(3) == version.ToString(3))
                    {
                        configDescriptions.DeviceModuleDescriptions.Add(tempSlot, description);
                        break;
                    }
                }
            }
            return configDescriptions;
        }

        /// <summary>
        /// Reads the device-application parameter values from the upload folder's Par000.psf. A
        /// value is kept only when its address and subaddress resolve to a code parameter of the
        /// device and the parameter manager reports the created value as valid. Kept values are
        /// stored under their Id, replacing any value from the transfer, and unknown or invalid
        /// entries are skipped silently.
        /// </summary>
        private void AddSavedParameterValues(DeviceApplicationUploadTransfer upload, IDictionary<string, ParameterValue> applicationBuilderParameterValues)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(upload.UploadFolder.FullName, "Par000.psf"));
            using (BinaryReader streamReader = new BinaryReader(fileInfo.OpenRead()))
            {
                foreach (ParameterValue parameterValue1 in new PsfFileReader().ReadDeviceApplicationParameterValues(streamReader, upload.Device))
                {
                    ICodeParameter codeParameter = ParameterManager.GetCodeParameter(upload.Device, parameterValue1.Address, parameterValue1.SubAddress);
                    if (codeParameter != null)
                    {
                        IParameterValue parameterValue2 = ((IParameterManager)ParameterManager).CreateParameterValue(codeParameter, null, parameterValue1.Value);
                        if (parameterValue2 != null && parameterValue2.IsValid)
                        {
                            ParameterValue parameterValue3 = new ParameterValue(parameterValue1.Address, parameterValue1.SubAddress, parameterValue2.Value, parameterValue2.Value.GetType());
                            applicationBuilderParameterValues[parameterValue1.Id] = parameterValue3;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Holds what GetDescriptionsFromHwConfig found: the device description, which may be null,
        /// and module descriptions keyed by the slot names that WriteDeviceApplicationFile maps to
        /// loader slots.
        /// </summary>
        private class HwConfigDescriptions
        {
            public IDeviceDescription DeviceDescription { get; set; }
            public IDictionary<string,IDeviceModuleDescription> DeviceModuleDescriptions { get; } = new Dictionary<string, IDeviceModuleDescription>();
        }
    }
}
