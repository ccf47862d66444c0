namespace Lanrovel.Implementations.DeviceApplication
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.AddOns;
    using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
    using Lanrovel.Engineering.IoLink.Contracts.Services;
    using Lanrovel.Engineering.Ldp;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using DorsaVo;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;
    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.Parameter.Contracts.Services;
    using Lanrovel.Engineering.ProjectManager.Contracts.Services;
    using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
    using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
    using Lanrovel.Implementations.DeviceApplication.DeviceStrategies;
    using Lanrovel.Implementations.DeviceApplicationBuilder.Model;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using Microsoft.Practices.Unity;
    using DeviceApplicationContracts = Engineering.DeviceApplication.Contracts;
    using Lanrovel.SystemManagement.Utilities;
    using IParameter = Engineering.Parameter.Contracts.Model.IParameter;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Strategies;
    using System.Linq;
    using Lanrovel;
    using ElviLia;
    using ElviLia.Model;

    /// <summary>
    /// Provides the data of the drive controller and methods to load or store a device application with LDA
    /// <remarks>
    /// This class implements the functionality to handle device applications in Engineering.
    /// The "create device-from-LDA-file" feature of the processchain is performed by this class.
    /// Furthermore ElviLia.DLL is used for most LDA- and some LDP-Functionality.
    /// </remarks>
    /// </summary>
    [Component]
    internal class DeviceApplicationManager : IDeviceApplicationManager, IComponent
    {
        private readonly ITracing tracing;

        /// <summary>
        /// Initializes a new instance of the DeviceApplicationManager class.
        /// </summary>
        public DeviceApplicationManager()
        {
            tracing = SystemManager.GetTracing(this);
        }

        #region Dependency Properties

        /// <summary>
        /// Gets or sets the project manager
        /// </summary>
        [Dependency]
        public IProjectManager ProjectManager { get; set; }

        /// <summary>
        /// Gets or sets the device application builder
        /// </summary>
        [Dependency]
        public IDeviceApplicationBuilder DeviceApplicationBuilder { get; set; }

        /// <summary>
        /// Gets or sets the ParameterManager for the device application builder
        /// </summary>
        [Dependency]
        public IParameterManager ParameterManager { get; set; }

        /// <summary>
        /// Gets or sets the safety manager
        /// </summary>
        [Dependency]
        public ISafetyManager SafetyManager { get; set; }

        /// <summary>
        /// Gets or sets the DependencyManager for the device application builder
        /// </summary>
        [Dependency]
        public IDependencyManager DependencyManager { get; set; }

        /// <summary>
        /// Gets or sets the PackageManager
        /// </summary>
        [Dependency]
        public IPackageManager PackageManager { get; set; }

        /// <summary>
        /// Gets or sets the IDescriptionManager
        /// </summary>
        [Dependency]
        public IDescriptionManager DescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the LxdDescriptionManager
        /// </summary>
        [Dependency]
        public ILxdDescriptionManager LxdDescriptionManager { get; set; }

        /// <summary>
        /// Gets or sets the device manager
        /// </summary>
        [Dependency]
        public IDeviceManager DeviceManager { get; set; }

        /// <summary>
        /// Gets or sets the device module manager
        /// </summary>
        [Dependency]
        public IDeviceModuleManager DeviceModuleManager { get; set; }

        /// <summary>
        /// Gets or sets the PrivateModuleRepository
        /// </summary>
        [Dependency]
        public IPrivateModuleRepository PrivateModuleRepository { get; set; }

        /// <summary>
        /// Gets or sets the ModuleRepositoryAccess
        /// </summary>
        [Dependency]
        public IModuleRepositoryAccess ModuleRepositoryAccess { get; set; }

        #endregion Dependency Properties

        #region IDeviceApplicationManager Members

        /// <summary>
        /// Checks whether the device has a device application.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>
        /// true if the device has a device application, otherwise false.
        /// </returns>
        public bool HasDeviceApplication(IDevice device)
        {
            tracing.EnterService(device);
            // Assumes the project manager returns a data element for every device.
            bool result = GetDataElement(device).DeviceApplication != null;
            tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Returns the device application data for a device. <br/>
        /// If no device application exists null is returned. Use
        /// <see cref="HasDeviceApplication"/> to determine if a device actually contains
        /// an device application.
        /// </summary>
        /// <param name="device">The device where to get the device application data.</param>
        /// <returns>The device application of the device.</returns>
        public IDeviceApplication GetDeviceApplication(IDevice device)
        {
            tracing.EnterService(device);
            IDeviceApplication result = GetDataElement(device).DeviceApplication;
            tracing.LeaveService(result);
            return result;
        }

        /// <summary>
        /// Creates a preview object to show data of a LDA-file without opening the whole LDA.
        /// </summary>
        /// <param name="deviceApplicationFile">The device application file which should be previewed.</param>
        /// <returns>A preview object to get the metadata of a LDA-Device Application.</returns>
        public IDeviceApplicationPreview OpenPreview(FileInfo deviceApplicationFile)
        {
            tracing.EnterService(deviceApplicationFile);
            // A failed preview returns null rather than throwing, so callers must check the
            // result.
            var ldaResult = LDAPreview.OpenPreview(deviceApplicationFile);
            if (ldaResult.Success)
            {
                var deviceApplicationPreview = new DeviceApplicationPreview(deviceApplicationFile, ldaResult.ResultObject);
                tracing.LeaveService(deviceApplicationPreview);
                return deviceApplicationPreview;
            }

            tracing.LeaveService(null);
            return null;
        }

        /// <summary>
        /// Stores the device application related data of the device.
        /// </summary>
        /// <param name="device">The device for which the device applciaton should be stored.</param>
        /// <returns>
        /// The device application which holds all device application related.
        /// </returns>
        public IDeviceApplication StoreDeviceApplication(IDevice device)
        {
            // Passwords are collected only when a safety option is parameterised. Otherwise null
            // is passed and no safety passwords are written. Download and loader passwords stay
            // null unless the device requires them; the edit password is always taken.
            SafetyPasswords safetyPasswords = null;
            if (this.SafetyManager.HasParameterisedSafetyOption(device, Engineering.PackageManagement.Contracts.Model.HostApplication.Engineering))
            {
                safetyPasswords = new SafetyPasswords
                {
                    DownloadPassword = this.SafetyManager.IsDownloadPasswordRequired(device) ? new Password(this.SafetyManager.GetDownloadPassword(device)) : null,
                    LoaderPassword = this.SafetyManager.IsLoaderPasswordRequired(device) ? new Password(this.SafetyManager.GetLoaderPassword(device)) : null,
                    EditPassword = new Password(this.SafetyManager.GetEditPassword(device))
                };
            }

            IDeviceApplication deviceApplication;
            var deviceApplicationBuildup = new DeviceApplicationBuildup(device);
            // The first store builds a new application and attaches it to the device's data
            // element. Later stores reuse that application and only overwrite its parameter values
            // and safety data.
            if (!this.HasDeviceApplication(device))
            {
                deviceApplication = deviceApplicationBuildup.CreateDeviceApplication(safetyPasswords);
                GetDataElement(device).DeviceApplication = deviceApplication;
            }
            else
            {
                deviceApplication = this.GetDeviceApplication(device);
                var deviceApplicationData = deviceApplication as Lanrovel.Implementations.DeviceApplicationBuilder.Model.DeviceApplication;
                if (deviceApplicationData != null)
                {
                    // An archive that has been stored before but has no unique identifier gets one
                    // here, before the values are copied in. A Guid that is already set is kept,
                    // so the archive keeps its identity across stores.
                    if (((LDAPreview)deviceApplicationData.Lda).LDAArchive.UniqueIdentifierGuid == null)
                    {
                        ((LDAPreview)deviceApplicationData.Lda).LDAArchive.UniqueIdentifierGuid = Guid.NewGuid();
                    }
                }

                deviceApplicationBuildup.CopyParameterValues(deviceApplication.Parameterset);
                deviceApplicationBuildup.StoreSafetyData(deviceApplication, safetyPasswords);
            }

            // The device-type strategy gets the last word before the application is returned, on
            // both the new and the existing path.
            var strategy = LdaDeviceStrategyFactory.GetStrategy(device);
            if (strategy != null)
            {
                strategy.SavingDeviceApplication(device, deviceApplication);
            }

            return deviceApplication;
        }

        /// <summary>
        /// Sets collected device data as modified.
        /// </summary>
        /// <param name="device">The device whose application was changed.</param>
        public void SetIsModified(IDevice device)
        {
            // Only a device that has a data element can be flagged, so the project knows its
            // application data has to be saved.
            DeviceApplicationDataElement dataElement = GetDataElement(device);
            if (dataElement != null)
            {
                this.ProjectManager.SetIsModified(device, dataElement);
            }
        }

        /// <summary>
        /// Verifies if a password is required to insert a device from a device application file (LDA) which has been read before.
        /// </summary>
        /// <param name="deviceApplicationPreview">Represents a device application.</param>
        /// <returns>True if a device password is required else false. False is also returned if the passed device application does not exist.</returns>
        /// <exception cref="ArgumentNullException">Thrown if the parameter deviceApplicationPreview is null.</exception>
        public bool HasDevicePassword(IDeviceApplicationPreview deviceApplicationPreview)
        {
            tracing.EnterService(deviceApplicationPreview);
            if (deviceApplicationPreview == null)
            {
                throw new ArgumentNullException("deviceApplicationPreview");
            }

            // Check whether the LDA contains a device password or not.
            bool result = deviceApplicationPreview.DevicePassword != null;
            tracing.LeaveService(result);
            return result;
        }

        /// <summary> Verifies the device password. </summary>
        /// <param name="deviceApplicationPreview">Represents a device application.</param>
        /// <param name="password">The password.</param>
        /// <returns>True if the entered password is correct. False is returned if the password does not meet the requirements or if the passed device application does not exist.</returns>
        public bool VerifyDevicePassword(IDeviceApplicationPreview deviceApplicationPreview, string password)
        {
            tracing.EnterService(deviceApplicationPreview, password);
            // Starts as true, so a device with no strategy, or an archive with no stored password,
            // passes for any input, including null.
            bool passesVerification = true;
            var deviceStrategy = LdaDeviceStrategyFactory.GetStrategy(deviceApplicationPreview);
            if (deviceStrategy != null)
            {
                var ldaPassword = deviceStrategy.ReadDevicePassword(deviceApplicationPreview as DeviceApplicationPreview);
                if (ldaPassword != null)
                {
                    // Ordinal comparison, so case and culture do matter: "Abc" does not match
                    // "abc".
                    passesVerification = ldaPassword.Equals(password, StringComparison.Ordinal);
                }
            }

            tracing.LeaveService(passesVerification);
            return passesVerification;
        }

        /// <summary>
        /// Converts a parameter collection of a device application to device-based parameter values.
        /// </summary>
        /// <param name="deviceApplication">The device application.</param>
        /// <param name="parameters">The parameters to filter.</param>
        /// <returns>The filtered device-based parameters</returns>
        public IEnumerable<IParameterValue> GetFilteredParameterValues(IDeviceApplication deviceApplication, IEnumerable<IParameter> parameters)
        {
            tracing.EnterService(deviceApplication, parameters);
            if (deviceApplication == null)
            {
                throw new ArgumentNullException("deviceApplication");
            }

            var parameterValues = new List<IParameterValue>();
            var conversionTable = new Dictionary<string, IParameter>();
            foreach (var parameter in parameters)
            {
                int index, subIndex;
                var codeParameterId = parameter.Id as CodeId;
                var indexParameterId = parameter.Id as IndexId;

                if (codeParameterId != null)
                {
                    index = codeParameterId.Code;
                    subIndex = codeParameterId.SubCode;
                }
                else if (indexParameterId != null)
                {
                    index = indexParameterId.Index;
                    subIndex = indexParameterId.SubIndex;
                }
                else
                {
                    // Parameters identified in any other way have no index in the archive and
                    // cannot be matched.
                    continue;
                }

                // Code/SubCode and Index/SubIndex are combined into the same id format, so both
                // kinds of parameter match archive entries the same way. Two parameters that give
                // the same id make Dictionary.Add throw ArgumentException.
                string id = Engineering.DeviceApplication.Contracts.Model.ParameterValue.CreateId(index, subIndex);
                conversionTable.Add(id, parameter);
            }

            // Matches the archive's stored values to the device's parameters by the
            // "index/subindex" id built above. Values whose id has no matching parameter are
            // dropped. Only Io and Engineering targets are converted; any other target is skipped.
            foreach (Engineering.DeviceApplication.Contracts.Model.ParameterValue applicationParameterValue in this.DeviceApplicationBuilder.ParametersetBuilder.GetParameterValues(deviceApplication.Parameterset))
            {
                if (conversionTable.ContainsKey(applicationParameterValue.Id))
                {
                    // An Io value is passed as the second argument and an Engineering value as the
                    // third, so the value lands on the matching side of the device parameter.
                    if (applicationParameterValue.Target == ParameterValueTarget.Device)
                    {
                        parameterValues.Add(ParameterManager.CreateParameterValue(conversionTable[applicationParameterValue.Id], applicationParameterValue.Value, null));
                    }

                    if (applicationParameterValue.Target == ParameterValueTarget.Engineering)
                    {
                        parameterValues.Add(ParameterManager.CreateParameterValue(conversionTable[applicationParameterValue.Id], null, applicationParameterValue.Value));
                    }
                }
            }

            tracing.LeaveService(parameterValues);
            return parameterValues;
        }

        /// <summary>
        /// Checks whether the device can be created from the device application or not.
        /// </summary>
        /// <param name="deviceApplicationPreview">the preview of the device application</param>
        /// <returns>true if the device can be created or false otherwise.</returns>
        public IResult<bool> CanCreateDevice(IDeviceApplicationPreview deviceApplicationPreview)
        {
            tracing.EnterService(deviceApplicationPreview);
            // Each early exit returns false together with a message saying why. Only when every
            // check passes does the strategy's own result decide.
            var deviceApplication = deviceApplicationPreview as DeviceApplicationPreview;

            if (deviceApplication == null)
            {
                var result = new Result<bool>(false, Properties.Resources.InvalidLda);
                tracing.LeaveService(result);
                return result;
            }

            var deviceStrategy = LdaDeviceStrategyFactory.GetStrategy(deviceApplicationPreview);
            if (deviceStrategy == null)
            {
                var result = new Result<bool>(false, Properties.Resources.DeviceTypeNotSupported);
                tracing.LeaveService(result);
                return result;
            }

            if (deviceApplication.DeviceDescription == null)
            {
                var result = new Result<bool>(false, Properties.Resources.DeviceDescriptionMissing);
                tracing.LeaveService(result);
                return result;
            }

            // Every slot the archive uses must have a module description. One missing description
            // is enough to refuse, before the strategy is asked.
            foreach (string slotId in deviceApplication.UsedSlots)
            {
                if (deviceApplication.GetDeviceModuleDescription(slotId) == null)
                {
                    var result = new Result<bool>(false, Properties.Resources.DeviceModuleDescriptionMissing);
                    tracing.LeaveService(result);
                    return result;
                }
            }

            var insertResult = deviceStrategy.CanInsertDevice(deviceApplication);
            tracing.LeaveService(insertResult);
            return insertResult;
        }

        /// <summary>
        /// Creates a new device from a device application file.<br/>
        /// Use <see cref="CanCreateDevice"/> to check whether a device can be created or not.
        /// </summary>
        /// <remarks>The created device will be inserted into the current project.</remarks>
        /// <param name="deviceApplicationPreview">the device application preview</param>
        /// <returns>the created device</returns>
        public IDevice CreateDevice(IDeviceApplicationPreview deviceApplicationPreview)
        {
            tracing.EnterService(deviceApplicationPreview);
            // The public overload always inserts the device into the current project.
            IDevice device = CreateDevice(deviceApplicationPreview, true);
            tracing.LeaveService(device);
            return device;
        }

        /// <summary>
        /// Creates a new device from a device application file.<br/>
        /// Use <see cref="CanCreateDevice"/> to check whether a device can be created or not.
        /// <para>
        /// Use this method instead of <seealso cref="CreateDevice(IDeviceApplicationPreview)"/> if the created
        /// device does not have to be inserted into the project.
        /// </para>
        /// </summary>
        /// <param name="deviceApplicationPreview">The device application preview.</param>
        /// <param name="insertIntoProject">
        /// True if the device will be inserted into the current project, otherwise false.
        /// </param>
        /// <returns>The created device.</returns>
        public IDevice CreateDevice(IDeviceApplicationPreview deviceApplicationPreview, bool insertIntoProject)
        {
            tracing.EnterService(deviceApplicationPreview);

            if (deviceApplicationPreview == null)
            {
                throw new ArgumentNullException("deviceApplicationPreview");
            }

            var deviceApplication = deviceApplicationPreview as DeviceApplicationPreview;
            if (deviceApplication == null)
            {
                throw new ArgumentException(Properties.Resources.ArgumentInvalidType, "deviceApplicationPreview");
            }

            DeviceBuildup deviceBuildup = new DeviceBuildup();
            IDevice device = deviceBuildup.CreateDevice(deviceApplicationPreview);

            DeviceApplicationContracts.Model.IDeviceApplication deviceApplicationData = null;
            // When the buildup returns null, the parameter step and the strategy steps are
            // skipped. With insertIntoProject set, Insert is still called with null.
            if (device != null)
            {
                // deactivate CheckFunctionListener Observation to prevent running into error status when inserting device
                DependencyManager.IsActive = false;
                try
                {
                    // set device application data
                    deviceApplicationData = GetDeviceApplication(device);

                    // store device parameters
                    IEnumerable<IParameterValue> parameterValues = GetFilteredParameterValues(deviceApplicationData, ParameterManager.GetParameters(device));
                    ParameterManager.Write(parameterValues);
                }
                finally
                {
                    DependencyManager.IsActive = true;
                }
            }

            // Insertion happens after the parameters are written, so the project receives the
            // device with its archive values already in place.
            if (insertIntoProject)
            {
                ProjectManager.Insert(ProjectManager.CurrentProject, device);
            }

            if ((device != null) && (deviceApplicationData != null))
            {
                var strategy = LdaDeviceStrategyFactory.GetStrategy(deviceApplicationPreview);
                if (strategy != null)
                {
                    if (strategy.IsIoLinkMaster(deviceApplication))
                    {
                        // get io-link descriptions and assign them
                        if (deviceApplication.TerminalsWithActivatedIoLink != null && 0 < deviceApplication.TerminalsWithActivatedIoLink.Count)
                        {
                            strategy.AssignIoLinkDeviceDescriptions(device, deviceApplication);
                        }

                        // start observation of io-link mapping in order to determine mapping changes
                        IIoLinkMappingObserver observer = SystemManager.GetService<IIoLinkMappingObserver>();
                        observer?.StartObservation(device);
                    }

                    // The strategy is told about the insert last, after the parameters and the
                    // IO-Link setup are done.
                    strategy.DeviceInserted(device, deviceApplicationData);
                }
            }

            tracing.LeaveService(device);
            return device;
        }

        /// <summary>
        /// Exports a device to an LPK file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="packageFile">The name and path of the lpk-file which should be created.</param>
        /// <param name="packageInformation">The package information.</param>
        /// <param name="modificationToolData">The modification tool data.</param>
        public void ExportToLpk(IDevice device, FileInfo packageFile, PackageInformation packageInformation, ModificationToolData modificationToolData)
        {
            tracing.EnterService(packageFile, packageInformation, modificationToolData);

            if (packageFile == null)
            {
                throw new ArgumentNullException("packageFile");
            }

            if (packageInformation == null)
            {
                throw new ArgumentNullException("packageInformation");
            }

            // Storing first makes the package hold the device's current parameters and safety
            // data, not those of an earlier store.
            IDeviceApplication deviceApplication = this.StoreDeviceApplication(device);

            // create device application file
            var ptcFilename = string.Format(CultureSettings.InvariantSettings, "{0}.lda", Path.GetFileNameWithoutExtension(packageFile.Name));
            FileInfo ptcFile = SystemManager.TemporaryDirectory.AddFileName(ptcFilename);

            this.DeviceApplicationBuilder.Save(deviceApplication, ptcFile, modificationToolData);

            // create package
            try
            {
                Engineering.Lpk.LPK package = this.PackageManager.CreatePackage();
                package.PackageManifest.Content = packageInformation.IsUserApplication ? "UserApplicationTemplate" : "ApplicationTemplate";
                package.PackageManifest.InstallStrategyName = "ApplicationTemplateStrategy";
                package.PackageManifest.PackageName.Text = packageInformation.Name;
                Dictionary<CultureInfo, string[]> displayNodes = this.GetPackageDisplayNodes(device);
                foreach (KeyValuePair<CultureInfo, string[]> displayNode in displayNodes)
                {
                    package.PackageManifest.SetDisplayNodes(displayNode.Value, displayNode.Key);
                }

                package.PackageManifest.Properties["DeviceApplication"] = true.ToString(CultureSettings.InvariantSettings);
                package.PackageManifest.Properties["ApplicationName"] = packageInformation.Name;
                package.PackageManifest.Properties["ApplicationVersion"] = packageInformation.Version.ToString();
                // The archive is added with module version 0.0, whatever value
                // packageInformation.Version holds; that version goes only into the manifest
                // properties.
                this.PackageManager.AddModule(package, ptcFile, new Version(0, 0));
                this.PackageManager.SavePackage(package, packageFile.Directory, packageFile.Name);
            }
            finally
            {
                // The temporary archive is deleted even when building or saving the package fails.
                // A failure in Save itself happens before the try block, so this cleanup does not
                // cover it.
                ptcFile.Delete();
            }
        }

        /// <summary>
        /// Gets the archive format version of the device application for the passed device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The archive format version.</returns>
        public Version GetArchiveFormatVersion(IDevice device)
        {
            // start with oldest format version: 1.0.0.0
            var archiveFormatVersion = new Version(1, 0, 0, 0);

            var strategy = LdaDeviceStrategyFactory.GetStrategy(device);
            if (strategy != null)
            {
                archiveFormatVersion = strategy.GetArchiveFormatVersion(device);
            }

            return archiveFormatVersion;
        }

        /// <summary>
        /// Gets a collection of safety parameter values from the device which represent the safety device application.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The parameter values.</returns>
        public IEnumerable<IParameterValue> GetSafetyParameterValues(IDevice device)
        {
            tracing.EnterService(device);
            IEnumerable<IParameterValue> parameterValues;

            var strategy = LdaDeviceStrategyFactory.GetStrategy(device);
            if (strategy != null)
            {
                parameterValues = strategy.GetSafetyParameterValues(device);
            }
            else
            {
                parameterValues = new List<IParameterValue>();
            }

            tracing.LeaveService(parameterValues);
            return parameterValues;
        }

        /// <summary>
        /// Checks whether the device application file is compatible with the specified device.
        /// </summary>
        /// <param name="deviceApplicationPreview">The device application preview.</param>
        /// <param name="device">The device to check.</param>
        /// <returns>true if compatible with the device or false otherwise.</returns>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the parameter deviceApplicationPreview or device is null.
        /// </exception>
        public bool CheckCompatibility(IDeviceApplicationPreview deviceApplicationPreview, IDevice device)
        {
            if (deviceApplicationPreview == null)
            {
                throw new ArgumentNullException("deviceApplicationPreview");
            }

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // compare devices
            IDeviceDescription deviceDescription = this.DescriptionManager.GetDescription(device);
            if (deviceDescription == null)
            {
                return false;
            }

            if (deviceApplicationPreview.EncodedType != deviceDescription.Identity.EncodedType)
            {
                return false;
            }

            // compare device modules
            var deviceApplication = deviceApplicationPreview as DeviceApplicationPreview;
            if (deviceApplication == null)
            {
                return false;
            }

            // Every slot (except motor modules) required by the device description must be contained in the application file.
            // That is important if a motor module is placed on the slot that is described as empty in the application file.
            foreach (var slotId in deviceApplication.UsedSlots)
            {
                var deviceModuleDescriptionA = deviceApplication.GetDeviceModuleDescription(slotId);
                var slot = this.DeviceModuleManager.GetSlot(device, slotId);
                var deviceModule = this.DeviceModuleManager.GetDeviceModule(slot);
                if (deviceModule == null)
                {
                    return false;
                }

                IDeviceModuleDescription deviceModuleDescriptionB = this.DescriptionManager.GetDescription(deviceModule);
                // Comparing encoded types stops a module that differs from the archived one from
                // being parameterised with the archive's values.
                if (deviceModuleDescriptionA.Identity.EncodedType != deviceModuleDescriptionB.Identity.EncodedType)
                {
                    return false;
                }
            }

            //check whether all modules required by the installed package are present in the device, otherwise they can't be parameterized.
            foreach (var installedModule in this.DeviceModuleManager.GetDeviceModules(device))
            {
                var slot = this.DeviceModuleManager.GetSlot(installedModule);
                if (deviceApplication.GetDeviceModuleDescription(slot.Id) == null)
                {
                    return false;
                }
            }

            // The generic checks above must all pass before the device-type strategy is asked for
            // its own verdict. With no strategy, passing them is enough.
            var deviceTypeStrategy = LdaDeviceStrategyFactory.GetStrategy(device);
            if (deviceTypeStrategy != null)
            {
                return deviceTypeStrategy.CheckCompatibility((DeviceApplicationPreview)deviceApplicationPreview, device);
            }

            return true;
        }

        /// <summary>
        /// Stores the device application as a file.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="deviceApplication">The device application.</param>
        /// <param name="ldaFile">The LDA file.</param>
        /// <param name="toolData">The tool data.</param>
        public void SaveDeviceApplicationFile(IDevice device, IDeviceApplication deviceApplication, FileInfo ldaFile, ModificationToolData toolData)
        {
            tracing.EnterService(device, deviceApplication, ldaFile, toolData);

            if (deviceApplication == null)
            {
                throw new ArgumentNullException("deviceApplication");
            }

            IDeviceApplication deviceApplicationData = deviceApplication as IDeviceApplication;
            if (deviceApplicationData == null)
            {
                throw new ArgumentException(Properties.Resources.ArgumentInvalidType, "deviceApplication");
            }

            // A null device is allowed and skips only the strategy hook; the file is still
            // written.
            if (device != null)
            {
                var strategy = LdaDeviceStrategyFactory.GetStrategy(device);
                if (strategy != null)
                {
                    strategy.SavingDeviceApplication(device, deviceApplicationData);
                }
            }

            this.DeviceApplicationBuilder.Save(deviceApplication, ldaFile, toolData);
            tracing.LeaveService();
        }

        /// <summary>
        /// Opens an LDA-file.
        /// </summary>
        /// <param name="deviceApplicationPreview">The device application preview.</param>
        /// <param name="fileName">The name of the file which should be read.</param>
        /// <param name="fileType">The type of the file.</param>
        /// <returns>The stream to read the LDA-File.</returns>
        public Stream OpenRead(IDeviceApplicationPreview deviceApplicationPreview, string fileName, DeviceApplicationContracts.Model.FileType fileType)
        {
            tracing.EnterService(deviceApplicationPreview, fileType);

            if (deviceApplicationPreview == null)
            {
                throw new ArgumentNullException("deviceApplicationPreview");
            }

            var preview = deviceApplicationPreview as DeviceApplicationPreview;
            if (!(deviceApplicationPreview is DeviceApplicationPreview))
            {
                throw new ArgumentException(Properties.Resources.ArgumentInvalidType, "deviceApplicationPreview");
            }

            var ldaPreview = preview.LDAPreview;
            // File types without their own area fall back to the engineering area.
            FileArea fileArea = GetFileArea(fileType);
            var resultStream = ldaPreview.OpenFile(fileName, fileArea);
            tracing.LeaveService(resultStream);
            return resultStream;
        }

        public bool CanUpdateDeviceApplicationFile(IDevice device)
        {
            // The add-on must offer the "UpdateLda" function before the strategy is asked at all.
            if (!AddOnManager.IsFunctionAvailable("UpdateLda"))
            {
                return false;
            }

            var deviceTypeStrategy = LdaDeviceStrategyFactory.GetStrategy(device);

            if (null == deviceTypeStrategy)
            {
                return false;
            }

            return deviceTypeStrategy.CanUpdateDeviceApplicationFile(device);
        }

        /// <summary>
        /// Indicates if the 'ExtendedUpload' of device applications is supported by the passed device or not
        /// </summary>
        /// <param name="device">The device</param>
        /// <returns>Yes if supported otherwise No</returns>
        public bool ExtendedUploadOfDeviceApplicationIsSupported(IDevice device)
        {
            // Null-conditional calls let this run without tracing or without a strategy manager;
            // in both cases the result is false.
            tracing?.EnterService(device);
            bool isSupported = false;

            IExtendedLdaUpload strategy = SystemManager.GetService<IDeviceStrategyManager>()?.GetStrategy<IExtendedLdaUpload>(device);
            if (strategy != null)
            {
                isSupported = strategy.LdaUploadSupported;
            }

            tracing?.LeaveService(isSupported);
            return isSupported;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Converts <see cref="DeviceApplicationContracts.Model.FileType"/> to <see cref="FileArea"/>
        /// </summary>
        /// <param name="fileType">The file type.</param>
        /// <returns>The file area.</returns>
        private static FileArea GetFileArea(DeviceApplicationContracts.Model.FileType fileType)
        {
            switch (fileType)
            {
                case DeviceApplicationContracts.Model.FileType.CopyOfSafetyApplicationFile:
                    return FileArea.CopyOfSafetyFileArea;
                case DeviceApplicationContracts.Model.FileType.IoLinkProcessDataFile:
                    return FileArea.IoLinkProcessDataArea;
                case DeviceApplicationContracts.Model.FileType.HistoryFile:
                    return FileArea.HistoryFileArea;
                case DeviceApplicationContracts.Model.FileType.ArchiveComment:
                    return FileArea.ArchiveCommentArea;
                default:
                    return FileArea.General;
            }
        }

        /// <summary>
        /// Returns the data element of the passed device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns>The data element.</returns>
        private DeviceApplicationDataElement GetDataElement(IDevice device)
        {
            // The data element is the per-device, project-held store for the device application.
            // Marking the device modified goes through this same element.
            return this.ProjectManager.GetDataElement<DeviceApplicationDataElement>(device);
        }
        #endregion

        #region Implementation of IComponent

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public void StartUp()
        {
            // Services are injected only once the system manager is initialised. The
            // DevicesRemoved handler is always attached, so DeviceManager must already be set by
            // then.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }

            DeviceManager.DevicesRemoved += DeviceManagerOnDevicesRemoved;
        }

        /// <summary>
        /// Removing a device also removes its package from the private repository, when the
        /// device's description came from a package stored there.
        /// </summary>
        private void DeviceManagerOnDevicesRemoved(object sender, DevicesEventArgs e)
        {
            try
            {
                foreach (var device in e.Devices)
                {
                    // if the device was created from an LPK, remove the LPK from the private repository
                    var description = DescriptionManager.GetDescription(device);
                    var descriptionFile = DescriptionManager.GetDescriptionFile(description);
                    var manifest = ModuleRepositoryAccess.GetPackageManifest(descriptionFile);
                    if (manifest != null && PrivateModuleRepository.Contains(manifest))
                    {
                        PrivateModuleRepository.RemovePackage(manifest);
                    }
                }
            }
            catch (Exception ex)
            {
                tracing.Exception(ex);
            }
        }

        /// <summary>
        /// Returns the display nodes for all cultures used in device description (package).
        /// </summary>
        /// <param name="device">the device instance</param>
        /// <returns>a dictionary containing a culture info and the corresponding display nodes</returns>
        private Dictionary<CultureInfo, string[]> GetPackageDisplayNodes(IDevice device)
        {
            // Used whenever no description file exists or no main document matches the device. In
            // that case the package shows a single "unknown device" node for the invariant
            // culture.
            Dictionary<CultureInfo, string[]> defaultDisplayNodes = new Dictionary<CultureInfo, string[]>
            {
                { CultureInfo.InvariantCulture, new string[] { Properties.Resources.UnknownDevice } }
            };

            var deviceLxd = this.LxdDescriptionManager.GetLxd(device);
            FileInfo descriptionFile = this.GetDescriptionFile(device);

            if (descriptionFile == null)
            {
                return defaultDisplayNodes;
            }

            LDP ldp = new LDP();
            ldp.Open(descriptionFile.FullName, FileAccess.Read);
            IList<string> mainDocumentNames = ldp.GetMainDocumentNames();
            LXDDevice lxdDevice = null;
            IList<CultureInfo> ldpCultures = null;
            // Searches the description file for the main document whose encoded type matches the
            // device. The cultures read for that document are the ones used below.
            foreach (var mainDocument in mainDocumentNames)
            {
                ldpCultures = ldp.GetCulturesOfStringTables(mainDocument);
                var lxd = ldp.GetLXD(mainDocument, ldpCultures);
                if (lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType == deviceLxd.Identity.LanrovelSoftwareIdentification.EncodedType)
                {
                    lxdDevice = lxd.Device;
                    break;
                }
            }

            // The description file is closed before any display node is built. An exception before
            // this point leaves it open.
            ldp.Close();

            if (lxdDevice != null)
            {
                // The invariant culture holds the plain family and product name. Each culture in
                // the string tables then adds its localized pair, so a culture equal to the
                // invariant one would make Add throw.
                Dictionary<CultureInfo, string[]> displayNodes = new Dictionary<CultureInfo, string[]>
                {
                    { CultureInfo.InvariantCulture, new string[] { lxdDevice.Identity.ProductFamily, lxdDevice.Identity.ProductName } }
                };
                var productFamily = lxdDevice.Identity.ProductFamilyElement;
                var productName = lxdDevice.Identity.ProductNameElement;
                foreach (var ldpCulture in ldpCultures)
                {
                    displayNodes.Add(ldpCulture, new string[] { productFamily.GetLocalizedCDATA(ldpCulture), productName.GetLocalizedCDATA(ldpCulture) });
                }

                return displayNodes;
            }
            else
            {
                return defaultDisplayNodes;
            }
        }

        /// <summary>
        /// Gets the device description file.
        /// </summary>
        /// <param name="device">the device instance</param>
        /// <remarks>
        /// Because of caching, special attention is required to modify the return value er a description manager
        /// method, because this may change data that has been read from the file.
        /// </remarks>
        /// <returns>the file or null if not found.</returns>
        private FileInfo GetDescriptionFile(IDevice device)
        {
            var deviceDescription = this.DescriptionManager.GetDescription(device);
            if (deviceDescription != null)
            {
                var deviceDescriptionFile = this.DescriptionManager.GetDescriptionFile(deviceDescription);
                return deviceDescriptionFile;
            }

            return null;
        }
        #endregion
    }
}
