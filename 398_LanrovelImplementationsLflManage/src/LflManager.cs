/*
 * Builds previews of .lfl loader files, turns them into project devices and keeps the loader
 * passwords that belong to a device. GetPreview opens the file through LoaderFile and copies its
 * project list and parameter file summary into an LflPreview. CreateDevice reopens the same file
 * and builds the device from the descriptions the preview resolves, adding its communication and
 * safety modules, parameter values and safety data, and records the passwords as a LoaderPasswords
 * data element. IsValid and HasDescription let a caller check a preview before CreateDevice. Every
 * service is reached through a lazily injected property.
 */
using System;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.LflManagement.Contracts.Model;
using Lanrovel.Engineering.LflManagement.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Microsoft.Practices.Unity;

namespace Lanrovel.Implementations.LflManagement
{
    [Component]
    internal class LflManager : ILflManager
    {
        /// <summary>
        /// Each service property below follows one pattern: while its field is null the getter
        /// calls SystemManager.InjectServices(this) and then returns the field. It yields a value
        /// only if that call assigned it through the [Dependency] setter, and a value set
        /// explicitly is used as it is.
        /// </summary>
        private IProjectManager projectManager;
        private IDeviceManager deviceManager;
        private IDeviceModuleManager deviceModuleManager;
        private IParameterManager parameterManager;
        private IParameterFileManager parameterFileManager;
        private IDescriptionManager descriptionManager;
        private ILxdDescriptionManager lxdDescriptionManager;
        private ISafetyManager safetyManager;
        private Engineering.Parameter.Contracts.Services.IDependencyManager dependencyManager;

        /// <summary>
        /// Gets and sets an instance of <see cref="IProjectManager"/> used internally.
        /// </summary>
        [Dependency]
        public IProjectManager ProjectManager
        {
            get
            {
                // Once a value has been assigned through the setter, the getter no longer calls
                // for injection.
                if (projectManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return projectManager;
            }
            set { projectManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="IDeviceManager"/> used internally.
        /// </summary>
        [Dependency]
        public IDeviceManager DeviceManager
        {
            get
            {
                if (deviceManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return deviceManager;
            }
            set { deviceManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="IDeviceModuleManager"/> used internally.
        /// </summary>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager
        {
            get
            {
                if (deviceModuleManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return deviceModuleManager;
            }
            set { deviceModuleManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="IParameterManager"/> used internally.
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return parameterManager;
            }
            set { parameterManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="IParameterFileManager"/> used internally.
        /// </summary>
        [Dependency]
        public IParameterFileManager ParameterFileManager
        {
            get
            {
                if (parameterFileManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return parameterFileManager;
            }
            set { parameterFileManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="IDescriptionManager"/> used internally.
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager
        {
            get
            {
                if (descriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return descriptionManager;
            }
            set { descriptionManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="ILxdDescriptionManager"/> used internally.
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager
        {
            get
            {
                if (lxdDescriptionManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return lxdDescriptionManager;
            }
            set { lxdDescriptionManager = value; }
        }

        /// <summary>
        /// Gets and sets an instance of <see cref="ISafetyManager"/> used internally.
        /// </summary>
        [Dependency]
        public ISafetyManager SafetyManager
        {
            get
            {
                if (safetyManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return safetyManager;
            }
            set { safetyManager = value; }
        }

        /// <summary>
        /// Qualified with its namespace to select the parameter dependency manager; CreateDevice
        /// switches its IsActive flag off while it writes loaded parameter values.
        /// </summary>
        [Dependency]
        public Engineering.Parameter.Contracts.Services.IDependencyManager DependencyManager
        {
            get
            {
                if (dependencyManager == null)
                {
                    SystemManager.InjectServices(this);
                }
                return dependencyManager;
            }
            set { dependencyManager = value; }
        }

        #region ILflManager Members

        /// <summary>
        /// Opens the file and fills a preview with the device type code, the project export list
        /// and, when a parameter file was read, its id, name and value count; descriptions are not
        /// resolved here but looked up lazily by the preview.
        /// </summary>
        public ILflPreview GetPreview(FileInfo lflFile)
        {
            var file = new LoaderFile();
            // Open returns early without a project list when neither archive password decrypts it,
            // so EncodedType and ProjectExportList can be null in the preview.
            file.Open(lflFile);

            var preview = new LflPreview(lflFile)
            {
                EncodedType = file.ProjectExportList != null ? file.ProjectExportList.DeviceTypeCode : null,
                ProjectExportList = file.ProjectExportList,
            };
            // ParameterFileInfo stays null when the archive holds no .gdc file, which leaves
            // PdbId, Name and ParameterCount at their defaults.
            if (file.ParameterFileInfo != null)
            {
                preview.PdbId = file.ParameterFileInfo.PdbId;
                preview.Name = file.ParameterFileInfo.Name;
                preview.ParameterCount = file.ParameterFileInfo.ParameterValueCount;
            }

            return preview;
        }

        /// <summary>
        /// Returns null when the file has no project list, and also when the device description
        /// cannot be resolved. The module, parameter, safety and password steps run only after the
        /// device exists.
        /// </summary>
        public IDevice CreateDevice(ILflPreview lflPreview)
        {
            if (lflPreview == null)
            {
                throw new ArgumentNullException("lflPreview");
            }

            // Only the internal LflPreview carries the file and the description cache, so previews
            // of any other type are rejected.
            var preview = lflPreview as LflPreview;
            if (preview == null)
            {
                throw new ArgumentException("LFL preview object has wrong type.");
            }

            // The file is opened again instead of being kept by the preview, so the parameter
            // file, safety files and device password come from its current contents.
            var file = new LoaderFile();
            file.Open(preview.File);

            if (file.ProjectExportList == null)
            {
                return null;
            }

            // Resolves through the preview cache, so a description set earlier with SetDescription
            // takes precedence over the lookup by type code and version.
            var deviceDescription = preview.GetDescription(DescriptionType.Device) as IDeviceDescription;
            IDevice device = null;
            if (deviceDescription != null)
            {
                // Create default device structure
                device = DeviceManager.CreateDevice(deviceDescription);

                // Create communication module
                InsertDeviceModule(device, preview, DescriptionType.CommunicationModule, "Slot_CommunicationModule");

                // Create safety module
                InsertDeviceModule(device, preview, DescriptionType.SafetyModule, "Slot_SafetyModule");

                // Load parameters to device
                DependencyManager.IsActive = false;
                // Dependency handling was switched off just before this, so the valid values of
                // every evaluated parameter set are written as loaded; IsActive is switched back
                // on after the loop.
                var result = ParameterFileManager.EvaluateParameterFile(file.ParameterFileInfo, device, false);
                foreach (var set in result.ParameterSets)
                {
                    ParameterManager.Write(set.ValidParameterValues);
                }
                DependencyManager.IsActive = true;

                // Load safety parameters and password
                if (!string.IsNullOrEmpty(file.ProjectExportList.SafetyParametersetFileName))
                {
                    // The safety parameter set is read under the file name given in the project
                    // list and passed to the device with index 0; a name absent from the Safety
                    // folder gives null data.
                    var data = file.GetSafetyFile(file.ProjectExportList.SafetyParametersetFileName);
                    SafetyManager.SetSafetyParameterset(device, data, 0);

                    // The download password comes from a fixed entry name in the Safety folder and
                    // is null when the archive has none.
                    data = file.GetSafetyFile("SafePWD.pwd");
                    SafetyManager.SetDownloadPassword(device, data);
                }

                // Handle passwords
                var passwords = ProjectManager.GetDataElement<LoaderPasswords>(device);
                // The passwords are stored on the device as a LoaderPasswords data element, which
                // GetPasswords and SetPasswords reach through the same GetDataElement call.
                passwords.DevicePassword = file.DevicePassword;
                passwords.SafetyEditPassword = file.SafetyEditPassword;
                // The safety loader password stays as the raw bytes of the Loader.pwd entry, or
                // null when that entry is absent.
                passwords.SafetyLoaderPassword = file.GetSafetyFile("Loader.pwd");
            }

            return device;
        }

        /// <summary>
        /// Returns an empty LoaderFile for the caller to fill with the Add methods and then write
        /// with Save.
        /// </summary>
        public ILoaderFile CreateLoaderFile()
        {
            return new LoaderFile();
        }

        public ILoaderPasswords GetPasswords(IDevice device)
        {
            return ProjectManager.GetDataElement<LoaderPasswords>(device);
        }

        /// <summary>
        /// Copies the three password values onto the device's existing data element instead of
        /// replacing the element.
        /// </summary>
        public void SetPasswords(IDevice device, ILoaderPasswords passwords)
        {
            var p = ProjectManager.GetDataElement<LoaderPasswords>(device);
            p.CopyFrom(passwords);
        }

        /// <summary>
        /// Checks that a component named in the project list also has a version. It returns true
        /// when the type code is empty (no such component) or when the version is set. Example:
        /// ModuleTypeCode set with ModuleVersion empty gives false, and both empty gives true.
        /// </summary>
        public bool IsValid(ILflPreview lflPreview, DescriptionType type)
        {
            var preview = lflPreview as LflPreview;
            if (preview == null || preview.ProjectExportList == null)
            {
                return false;
            }

            string typeCode = null;
            string version = null;
            // A description type not handled here leaves typeCode null, so the method returns true
            // for it.
            switch (type)
            {
                case DescriptionType.Device:
                    typeCode = preview.ProjectExportList.DeviceTypeCode;
                    version = preview.ProjectExportList.DeviceVersion;
                    break;
                case DescriptionType.CommunicationModule:
                    typeCode = preview.ProjectExportList.ModuleTypeCode;
                    version = preview.ProjectExportList.ModuleVersion;
                    break;
                case DescriptionType.SafetyModule:
                    typeCode = preview.ProjectExportList.SafetyModuleTypeCode;
                    version = preview.ProjectExportList.SafetyModuleVersion;
                    break;
            }

            return string.IsNullOrEmpty(typeCode) || !string.IsNullOrEmpty(version);
        }

        /// <summary>
        /// An absent communication or safety module counts as available, while a device description
        /// that cannot be found gives false.
        /// </summary>
        public bool HasDescription(ILflPreview lflPreview, DescriptionType type)
        {
            var preview = lflPreview as LflPreview;
            if (preview == null || preview.ProjectExportList == null)
            {
                return false;
            }

            switch (type)
            {
                case DescriptionType.Device:
                    // Resolving the device here also caches it in the preview for CreateDevice.
                    return preview.GetDescription(DescriptionType.Device) != null;
                case DescriptionType.CommunicationModule:
                    if (string.IsNullOrEmpty(preview.ProjectExportList.ModuleTypeCode))
                    {
                        return true;
                    }
                    return preview.GetDescription(DescriptionType.CommunicationModule) != null;
                case DescriptionType.SafetyModule:
                    if (string.IsNullOrEmpty(preview.ProjectExportList.SafetyModuleTypeCode))
                    {
                        return true;
                    }
                    return preview.GetDescription(DescriptionType.SafetyModule) != null;
            }

            // Reached only for a type outside the three handled cases.
            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Does nothing when the description cannot be resolved or the device has no slot of that
        /// name, so CreateDevice carries on without that module.
        /// </summary>
        private void InsertDeviceModule(IDevice device, LflPreview preview, DescriptionType moduleType, string slotName)
        {
            var moduleDescription = preview.GetDescription(moduleType) as IDeviceModuleDescription;
            var slot = DeviceModuleManager.GetSlot(device, slotName);
            if (moduleDescription != null && slot != null)
            {
                DeviceModuleManager.InsertDeviceModule(moduleDescription, slot);
            }
        }

        #endregion
    }
}
