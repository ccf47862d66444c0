/*
 * Writes a device's application to a file for qualifying devices. CanUploadDeviceApplication
 * decides which devices qualify, and GetDeviceApplicationUploadTransfer creates the transfer.
 * SetWriteOptions collects export options from the user once for all upload transfers of a batch.
 * WriteDeviceApplicationFile then builds the parameterset, loader configuration, password files
 * and safety files from that transfer and saves them through the DeviceApplicationBuilder. The
 * services it uses are the Dependency-marked properties, and injection into them is requested in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Engineering.Communication.Contracts.Model;
using DorsaVo;
using Lanrovel.AddIn.Device8400.FunctionExtensions.Export;
using Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using ModuleSlot = Lanrovel.Engineering.DeviceApplication.Contracts.Services.ModuleSlot;
namespace Lanrovel.AddIn.Device8400.FunctionExtensions
{
    public class DeviceApplicationUpload : IDeviceApplicationUpload
    {
        /// <summary>
        /// Asks the system manager to inject services into this instance. The Dependency-marked
        /// properties below are the targets, and CanUploadDeviceApplication and
        /// WriteDeviceApplicationFile read them without null checks.
        /// </summary>
        public DeviceApplicationUpload()
        {
            Lanrovel.Engineering.SystemManager.InjectServices(this);
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.Parameter.Contracts.Services.IIndexParameterManager ParameterManager
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationBuilder DeviceApplicationBuilder
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.ApplicationController.Contracts.Services.IApplicationController ApplicationController
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.ConnectionManager.Contracts.Services.IConnectionManager ConnectionManager
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.Device.Contracts.Services.ILxdDescriptionManager LxdDescriptionManager
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.Device.Contracts.Services.IDescriptionManager DescriptionManager
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.SafetyEditor.Contracts.Services.ISafetyManager SafetyManager
        {
            get;
            set;
        }
        [Microsoft.Practices.Unity.DependencyAttribute()]
        public Lanrovel.Engineering.Device.Contracts.Services.IDeviceModuleManager DeviceModuleManager
        {
            get;
            set;
        }
        public object Context
        {
            get;
            set;
        }
        public bool CanUploadDeviceApplication(Lanrovel.Model.Device.IDevice device, [System.Runtime.InteropServices.OutAttribute()] out string specificInfo)
        {
            specificInfo = null;
            Lanrovel.Model.Device.IDeviceDescription deviceDescription = DescriptionManager.GetDescription(device);
            // A missing description or a description without an identity leaves encodedType null,
            // and the device is rejected.
            string encodedType = ((deviceDescription == null) ? null : (deviceDescription.Identity == null) ? null : deviceDescription.Identity.EncodedType);
            if ((encodedType == null))
            {
                return false;
            }
            // The narrower prefix is tested first, so it is excluded even though it also starts
            // with "E84". Both comparisons ignore case: "e84abc" passes, "E84DTGEC1" fails.
            // specificInfo is always null on return.
            if (encodedType.StartsWith("E84DTGEC", System.StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            return encodedType.StartsWith("E84", System.StringComparison.InvariantCultureIgnoreCase);
        }
        /// <summary>
        /// Returns a new transfer for the device on each call. WriteDeviceApplicationFile later
        /// reads its ExportOptions, ParameterValues and SafetyData.
        /// </summary>
        public ITransfer GetDeviceApplicationUploadTransfer(Lanrovel.Model.Device.IDevice device)
        {
            return new Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer(device);
        }
        /// <summary>
        /// Returns true to let the batch go on and false when the user does not confirm the dialog.
        /// Transfers of other types pass through. A transfer that already has ExportOptions skips
        /// the dialog, so with several upload transfers in one batch the dialog is shown once and
        /// the chosen options reach all of them.
        /// </summary>
        public bool SetWriteOptions(ITransfer transfer, System.Collections.Generic.IEnumerable<ITransfer> transfers, System.Windows.Forms.IWin32Window owner)
        {
            Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer daTransfer = transfer as Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer;
            if ((daTransfer == null))
            {
                return true;
            }
            if ((daTransfer.ExportOptions != null))
            {
                return true;
            }
            // OfType is lazy, so the filter runs again both in Initialize and in the loop below.
            // Both passes see the same upload transfers from the batch.
            System.Collections.Generic.IEnumerable<Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer> uploadTransfers = transfers.OfType<Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer>();
            using (WriteApplicationFileOptionsForm form = new WriteApplicationFileOptionsForm())
            {
                form.Initialize(uploadTransfers);
                if ((form.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK))
                {
                    foreach (Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer uploadTransfer in uploadTransfers)
                    {
                        // CreateOptions is called once per transfer, so each transfer receives the
                        // value returned by its own call.
                        uploadTransfer.ExportOptions = form.CreateOptions();
                    }
                    return true;
                }
            }
            // Reached when the dialog closes with anything other than OK, which leaves
            // ExportOptions unchanged on every upload transfer.
            return false;
        }
        /// <summary>
        /// Builds the complete device application for one upload transfer and saves it to file. The
        /// transfer must be a DeviceApplicationUploadTransfer, or the cast throws. Its
        /// ExportOptions must be set, because they are read without a null check. SafetyData may be
        /// null; then no safety exclusion setting, safety file mappings or safety files are added.
        /// </summary>
        public void WriteDeviceApplicationFile(ITransfer transfer, System.IO.FileInfo file)
        {
            Lanrovel.Model.Device.IDevice device = transfer.Device;
            Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer daTransfer = ((Lanrovel.AddIn.Device8400.FunctionExtensions.Transfers.DeviceApplicationUploadTransfer)(transfer));
            System.Boolean hasSafetyData = (daTransfer.SafetyData != null);
            IDeviceApplication deviceApplication = DeviceApplicationBuilder.CreateDeviceApplication();
            Lanrovel.Engineering.DeviceApplication.Contracts.Services.IParametersetBuilder builder = DeviceApplicationBuilder.ParametersetBuilder;
            // The parameterset receives the device identification, then one module identification
            // per installed module keyed by slot id, then the parameter values.
            IParameterset parameterset = builder.CreateParameterset(Lanrovel.Engineering.DeviceApplication.Contracts.Model.AddressType.Invalid);
            DorsaVo.LXDDevice targetDevice = LxdDescriptionManager.GetLxd(device);
            builder.AddDeviceIdentification(parameterset, targetDevice);
            System.Collections.Generic.IEnumerable<Lanrovel.Model.Device.IDeviceModule> deviceModules = DeviceModuleManager.GetDeviceModules(device);
            foreach (var deviceModule in deviceModules)
            {
                Lanrovel.Model.Device.ISlot moduleSlot = DeviceModuleManager.GetSlot(deviceModule);
                builder.AddDeviceModuleIdentification(parameterset, moduleSlot.Id, LxdDescriptionManager.GetLxd(deviceModule));
            }
            // GetApplicationBuilderParameterValues drops values whose Value is null, so those
            // parameters are not written to the file.
            builder.SetParameterValues(parameterset, GetApplicationBuilderParameterValues(daTransfer.ParameterValues));
            DeviceApplicationBuilder.AddParametersetFile(deviceApplication, parameterset);
            Lanrovel.Engineering.Communication.Contracts.Model.IConnection connection = ConnectionManager.GetConnection(device);
            // Stores the ids of the device's connection and of that connection's channel in the
            // application.
            DeviceApplicationBuilder.SetConnection(deviceApplication, new Lanrovel.Engineering.ConnectionManager.Contracts.Model.ConnectionInformation(connection.Id, connection.Channel.Id));
            Lanrovel.Engineering.DeviceApplication.Contracts.Services.ILoaderConfigurationBuilder callBuilder = DeviceApplicationBuilder.LoaderConfigurationBuilder;
            DorsaVo.LXDLanrovelSoftwareIdentification devIdent = targetDevice.Identity.LanrovelSoftwareIdentification;
            // The loader configuration is keyed to the device's own software identification, its
            // encoded type and version. Each module is then listed with its slot kind.
            Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration loaderConfiguration = callBuilder.Create(devIdent.EncodedType, devIdent.Version);
            foreach (var deviceModule in deviceModules)
            {
                System.String slotId = DeviceModuleManager.GetSlot(deviceModule).Id;
                Lanrovel.Model.Device.IDeviceModuleDescription deviceModuleDescription = DescriptionManager.GetDescription(deviceModule);
                System.String versionString = deviceModuleDescription.Identity.EncodedType;
                System.String communicationVersion = deviceModuleDescription.Identity.Version.ToString();
                // Modules default to the Application slot kind; only the slot ids
                // "Slot_CommunicationModule" and "Slot_SafetyModule" map to Communication and
                // Safety. Example: a module in "Slot_SafetyModule" is added as Safety with its
                // encoded type and version text.
                ModuleSlot moduleSlot = Lanrovel.Engineering.DeviceApplication.Contracts.Services.ModuleSlot.Application;
                if ((slotId == "Slot_CommunicationModule"))
                {
                    moduleSlot = Lanrovel.Engineering.DeviceApplication.Contracts.Services.ModuleSlot.Communication;
                }
                else
                {
                    if ((slotId == "Slot_SafetyModule"))
                    {
                        moduleSlot = Lanrovel.Engineering.DeviceApplication.Contracts.Services.ModuleSlot.Safety;
                    }
                }
                callBuilder.AddDeviceModule(loaderConfiguration, moduleSlot, versionString, communicationVersion);
            }
            // Communication parameters are always kept in the loader configuration.
            callBuilder.ExcludeCommunicationParameter(loaderConfiguration, false);
            if (hasSafetyData)
            {
                // Safety parameters are excluded only when the user picked NoSafeParameters in the
                // export options.
                callBuilder.ExcludeSafetyParameter(loaderConfiguration, ((daTransfer.ExportOptions.UserParameterSelection == Lanrovel.AddIn.Device8400.FunctionExtensions.Export.WriteDeviceApplicationFileOptions.ParameterSelection.NoSafeParameters)));
                // The first names here match the file names given to AddFile for SafetyData
                // further down, so renaming one side means renaming the other.
                callBuilder.AddSafetyFile(loaderConfiguration, "SafetyParameters.bin", "SafePar.ssf");
                callBuilder.AddSafetyFile(loaderConfiguration, "SafePWD.pwd", "SafePWD.pwd");
            }
            DeviceApplicationBuilder.AddLoaderConfigurationFile(deviceApplication, loaderConfiguration);
            // A null or empty device password adds no UserPar.xml. Otherwise the password is
            // written into an XML document in memory, and its bytes are added as a configuration
            // file.
            if (!string.IsNullOrEmpty(daTransfer.ExportOptions.DevicePassword))
            {
                using (System.IO.MemoryStream passwordStream = new System.IO.MemoryStream())
                {
                    CreateDevicePasswordFile(passwordStream, daTransfer.ExportOptions.DevicePassword);
                    DeviceApplicationBuilder.AddFile(deviceApplication, passwordStream.ToArray(), Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.CONFIG_FILE, "UserPar.xml");
                    passwordStream.Close();
                }
            }
            if (!string.IsNullOrEmpty(daTransfer.ExportOptions.LoaderPassword))
            {
                // The loader password is not stored as typed: CalculateSafetyPassword turns it
                // into the bytes written as Loader.pwd.
                byte[] loaderPassword = SafetyManager.CalculateSafetyPassword(daTransfer.ExportOptions.LoaderPassword);
                DeviceApplicationBuilder.AddFile(deviceApplication, loaderPassword, Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.PLT_CONFIG_FILE, "Loader.pwd");
            }
            if (hasSafetyData)
            {
                DeviceApplicationBuilder.AddFile(deviceApplication, daTransfer.SafetyData.DownloadPassword, Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.PLT_CONFIG_FILE, "SafePWD.pwd");
                DeviceApplicationBuilder.AddFile(deviceApplication, daTransfer.SafetyData.ParameterSet, Lanrovel.Engineering.DeviceApplication.Contracts.Model.FileType.PLT_CONFIG_FILE, "SafetyParameters.bin");
            }
            // Save stamps the file with the running application's name, version and display name.
            Lanrovel.Engineering.DeviceApplication.Contracts.Model.ModificationToolData modificationData = new Lanrovel.Engineering.DeviceApplication.Contracts.Model.ModificationToolData(ApplicationController.ApplicationName, ApplicationController.ApplicationVersion);
            modificationData.ToolInformation = ApplicationController.ApplicationDisplayName;
            DeviceApplicationBuilder.Save(deviceApplication, file, modificationData);
        }
        /// <summary>
        /// Converts parameter values into the builder's code-based form. Each parameter must be an
        /// ICodeParameter, or the cast throws during ToList; the cast runs before the null filter,
        /// so this holds even for values that are later dropped. Entries with a null Value are
        /// skipped, and the data type comes from the value's runtime type. Example: an Int32 value
        /// 5 for code 100, subcode 1 becomes ParameterValue(100, 1, 5, typeof(int)).
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue> GetApplicationBuilderParameterValues(System.Collections.Generic.IEnumerable<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue> parameterValues)
        {
            var parameters = parameterValues.Select(p => new { p, c = ((Lanrovel.Engineering.Parameter.Contracts.Model.ICodeParameter)(p.Parameter)) });
            var onlyValue = parameters.Where(a => (a.p.Value != null));
            return onlyValue.Select(a => new Lanrovel.Engineering.DeviceApplication.Contracts.Model.ParameterValue(a.c.Code, a.c.SubCode, a.p.Value, a.p.Value.GetType())).ToList();
        }
        /// <summary>
        /// Writes a Security root element with a FileVersion attribute of 1 and a Password child
        /// holding the password as text. A null password writes nothing, leaving the stream empty.
        /// </summary>
        private static void CreateDevicePasswordFile(System.IO.Stream stream, System.String password)
        {
            if ((password != null))
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                System.Xml.XmlElement passwordElement = xmlDoc.CreateElement("Security");
                xmlDoc.AppendChild(passwordElement);
                passwordElement.SetAttribute("FileVersion", "1");
                passwordElement.AppendChild(xmlDoc.CreateElement("Password")).InnerText = password;
                xmlDoc.Save(stream);
            }
        }
    }
}
