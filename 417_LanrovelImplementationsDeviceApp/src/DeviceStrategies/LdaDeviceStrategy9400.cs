/*
 * Supplies the device-specific LDA behaviour that the base strategy leaves open. It matches an
 * LDA's ApplParDescCheckSum against installed application descriptions, decides whether an LDA can
 * be inserted, maps slot types to module slots, and carries motor and PC-communication parameter
 * exclusions between the loader configuration and the offline device. When a device is created,
 * exclusion flags are read from the loader configuration into the offline device facade. When it
 * is saved, the facade's mask decides which parameters go into the Par000.psf parameter-set file,
 * and the mask is written back as flags. Filtering combines explicit code lists and inclusive code
 * ranges from the device LXD and from each plugged module's LXD, shifted by the slot offset.
 */
namespace Lanrovel.Implementations.DeviceApplication.DeviceStrategies
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using ElviLia;
    using Iodd;
    using Engineering;
    using Engineering.AddOns;
    using Engineering.ApplicationLogic.Contracts.Model;
    using Engineering.ApplicationLogic.Contracts.Services;
    using Engineering.DeviceApplication.Contracts.Model;
    using Engineering.DeviceApplication.Contracts.Services;
    using Engineering.Device.Contracts.Services;
    using Engineering.IoLink.Contracts.Services;
    using DorsaVo;
    using Resources = Lanrovel.Implementations.DeviceApplication.Properties.Resources;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.Parameter.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using SelleVik;
    using Lanrovel.Engineering.Compression.FileSystem;

    /// <summary>
    /// The factory creates a new instance on every call, so the lazily cached services below live
    /// only as long as that instance.
    /// </summary>
    internal class LdaDeviceStrategy9400 : LdaDeviceStrategyBase
    {
        #region fields

        /// <summary>
        /// These service references start null and are filled on first access through the matching
        /// properties in the services region.
        /// </summary>
        private IParameterManager parameterManager;
        private IDeviceApplicationBuilder deviceApplicationBuilder;
        private IDeviceApplicationManager deviceApplicationManager;
        private IOfflineDeviceFacade offlineDeviceFacade;
        private IDeviceApplicationData deviceApplicationData;
        /// <summary>
        /// Both LDAs (as a program description property) and application descriptions (in their
        /// property bags) carry this key. Every comparison of its values uses string.Equals, which
        /// is ordinal and case-sensitive.
        /// </summary>
        private const string ApplParDescCheckSum = "ApplParDescCheckSum";
        /// <summary>
        /// IsCompatible counts a description as a match only when its AdditionalContentInformation
        /// entry equals ApplicationParameterDescription9400 exactly.
        /// </summary>
        private const string AdditionalContentInformation = "AdditionalContentInformation";
        private const string ApplicationParameterDescription9400 = "ApplicationParameterDescription9400";
        /// <summary>
        /// These are group names looked up in the device and module LXD parameter group lists when
        /// exclusions are built.
        /// </summary>
        private const string MotorParameterGroup = "MotorParameters";
        private const string CommunicationParameterGroup = "PCCommunicationParameters";

        #endregion

        #region overrides

        /// <summary>
        /// Gets the description of the application in the DeviceApplicationInfo.
        /// </summary>
        public override IApplicationDescription GetApplicationDescription(DeviceApplicationPreview deviceApplicationPreview)
        {
            // A null preview gives null, and so does any step below that fails, so callers get
            // either a description or null and never an exception from these checks.
            if (deviceApplicationPreview == null)
            {
                return null;
            }

            // A description already attached to the preview wins, so the lookup below runs only
            // when none has been set.
            if (deviceApplicationPreview.ApplicationDescription != null)
            {
                return deviceApplicationPreview.ApplicationDescription;
            }

            string checksum = deviceApplicationPreview.GetProgramDescriptionProperty(ApplParDescCheckSum);

            // Without a checksum there is nothing to match, so both null and empty give no
            // description.
            if (string.IsNullOrEmpty(checksum))
            {
                return null;
            }

            // SearchApplicationDescription First in DescriptionManager
            foreach (var applDescription in Lanrovel.Engineering.SystemManager.GetService<IDescriptionManager>().ApplicationDescriptions)
            {
                // The first installed description for which IsCompatible holds is returned, so
                // when several match, the order of the DescriptionManager collection decides.
                if (IsCompatible(applDescription, checksum))
                {
                    return applDescription;
                }
            }

            // Description matching the ParSet stored in the LDA could not be found in the DescriptionManager.
            // Try to create an ApplicationDescription from APPINFO.ZIP from the LdaPreview.
            if (!AddOnManager.IsInstalled(AddOns.Automotive))
            {
                return null;
            }

            // The fallback runs only with the Automotive add-on installed: APPINFO.ZIP is taken
            // from the LDA's load folder, converted to an LXD and turned into a description.
            FileInfo appInfoFi = deviceApplicationPreview.GetFileFromLoadFolder("APPINFO.ZIP");
            if (appInfoFi == null)
            {
                return null;
            }

            LXD appDescription = new ApplicationXml2LxdConverter().CreateApplicationDescriptionFromAppInfoZip(appInfoFi);
            if (appDescription == null)
            {
                return null;
            }

            // A missing ILxdDescriptionManager, or a created description that is not an
            // IApplicationDescription, ends as null through the ?. and the as-cast.
            var applicationDescription = SystemManager.GetService<ILxdDescriptionManager>()?.CreateDescription(appDescription) as IApplicationDescription;
            if (applicationDescription != null)
            {
                // The new description is tagged with the LDA's checksum so that its property bag
                // carries the same key that CheckCompatibility reads.
                applicationDescription.PropertyBag.Add(ApplParDescCheckSum, checksum);
            }

            return applicationDescription;
        }

        /// <summary>
        /// Checks if the given application can be loaded into the device.
        /// This check is for ZENNETRA devices.
        /// </summary>
        public override IResult<bool> CanInsertDevice(DeviceApplicationPreview deviceApplicationPreview)
        {
            // Without the Automotive add-on no LDA is accepted, whatever its checksum.
            if (!AddOnManager.IsInstalled(AddOns.Automotive))
            {
                return new Result<bool>(resultObject: false, objError: Resources.DeviceTypeNotSupported);
            }

            string checksum = deviceApplicationPreview.GetProgramDescriptionProperty(ApplParDescCheckSum);
            // Only a null checksum means unrestricted. An empty string falls through to
            // GetApplicationDescription, which returns null for it, so the result is false with
            // ApplicationParameterPackageNotInstalled.
            if (checksum == null)
            {
                // apps without ApplParDescCheckSum are compatible to everything
                return new Result<bool>(resultObject: true);
            }

            // A description found by any route in GetApplicationDescription, including the
            // APPINFO.ZIP fallback, makes the LDA insertable.
            IApplicationDescription appDescription =
                    GetApplicationDescription(deviceApplicationPreview);
            if (appDescription != null)
            {
                return new Result<bool>(resultObject: true);
            }

            return new Result<bool>(resultObject: false, objError: Resources.ApplicationParameterPackageNotInstalled);
        }

        /// <summary>
        /// This Method is called after the device was inserted in the loader.
        /// </summary>
        public override void DeviceCreated(IDevice device, IDeviceApplication deviceApplication)
        {
            // The base behaviour runs first. Then the two exclusion flags stored in the LDA's
            // loader configuration become a ParameterGroups mask on the offline device.
            base.DeviceCreated(device, deviceApplication);
            bool excludedCommunicationParameters = this.DeviceApplicationBuilder.LoaderConfigurationBuilder.AreCommunicationParameterExcluded(deviceApplication.LoaderConfiguration);
            bool excludedMotorParameters = this.DeviceApplicationBuilder.LoaderConfigurationBuilder.AreMotorParameterExcluded(deviceApplication.LoaderConfiguration);

            ParameterGroups excludedParameterGroups = ParameterGroups.None;
            if (excludedCommunicationParameters)
            {
                // Plain assignment is enough because the mask is still None. The motor flag is
                // OR-ed in next, so with both flags set the mask is CommunicationParameters |
                // MotorParameters.
                excludedParameterGroups = ParameterGroups.CommunicationParameters;
            }

            if (excludedMotorParameters)
            {
                excludedParameterGroups |= ParameterGroups.MotorParameters;
            }

            this.OfflineDeviceFacade.SetExcludedParameterGroups(device, excludedParameterGroups);

            // Any exclusion switches save-all off, because SavingDeviceApplication ignores the
            // stored mask while save-all is on.
            if (excludedCommunicationParameters || excludedMotorParameters)
            {
                this.OfflineDeviceFacade.SetSaveAllParameter(device, value: false);
            }
        }

        /// <summary>
        /// This Method is called when the device application file is about to be saved.
        /// </summary>
        public override void SavingDeviceApplication(IDevice device, IDeviceApplication deviceApplication)
        {
            ParameterGroups excludedParameterGroups = ParameterGroups.None;

            // With save-all on, the stored mask is not read and None is used, so every
            // downloadable parameter with a CodeId goes into the file and all three flags are
            // written as false.
            if (!this.OfflineDeviceFacade.GetSaveAllParameter(device))
            {
                excludedParameterGroups = this.OfflineDeviceFacade.GetExcludedParameterGroups(device);
            }

            // The file is built before the flags are written, so the content and the flags come
            // from the same mask. DeviceCreated reads the communication and motor flags back when
            // the application is loaded again. The safety flag is only recorded here;
            // GetParameters filters on the motor and communication groups alone.
            CreateParametersetFile(deviceApplication, device, excludedParameterGroups);

            bool excludedCommunicationParameters = excludedParameterGroups.HasFlag(ParameterGroups.CommunicationParameters);
            bool excludedMotorParameters = excludedParameterGroups.HasFlag(ParameterGroups.MotorParameters);
            bool excludedSafetyParameters = excludedParameterGroups.HasFlag(ParameterGroups.SafeParameters);
            this.DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeCommunicationParameter(deviceApplication.LoaderConfiguration, excludedCommunicationParameters);
            this.DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeMotorParameter(deviceApplication.LoaderConfiguration, excludedMotorParameters);
            this.DeviceApplicationBuilder.LoaderConfigurationBuilder.ExcludeSafetyParameter(deviceApplication.LoaderConfiguration, excludedSafetyParameters);
        }

        /// <summary>
        /// Checks the compatibility between LDA and Device Application Manager.
        /// </summary>
        public override bool CheckCompatibility(DeviceApplicationPreview deviceApplicationPreview, IDevice device)
        {
            // Compares the LDA's checksum with the one in the property bag of the description of
            // the application currently assigned to the device.
            string apckInLda = deviceApplicationPreview.GetProgramDescriptionProperty(ApplParDescCheckSum);

            string apckInApplication = null;

            var applicationManager = SystemManager.GetService<IApplicationManager>();
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();

            var application = applicationManager.GetApplication(device);
            if (application != null)
            {
                var applDataObject = descriptionManager.GetDescription(application);
                if (applDataObject?.PropertyBag != null && applDataObject.PropertyBag.ContainsKey(ApplParDescCheckSum))
                {
                    apckInApplication = applDataObject.PropertyBag[ApplParDescCheckSum];
                }
            }

            // Outcomes: LDA "A" with application "A" gives true. LDA "A" with application "B", or
            // with no application checksum, gives false. No LDA checksum while the application has
            // one gives false. Neither having one gives true.
            if (!string.IsNullOrEmpty(apckInLda))
            {
                return apckInLda.Equals(apckInApplication);
            }
            if (!string.IsNullOrEmpty(apckInApplication))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the ApplParDescCheckSum of the application.
        /// </summary>
        public override string GetApplicationInformation(DeviceApplicationPreview deviceApplicationPreview)
        {
            // A null preview gives string.Empty rather than null.
            return deviceApplicationPreview != null
                ? deviceApplicationPreview.GetProgramDescriptionProperty(ApplParDescCheckSum)
                : string.Empty;
        }

        /// <summary>
        /// Maps slots to module slots
        /// </summary>
        public override ModuleSlot GetModuleSlot(ISlot slot)
        {
            // Slot types not listed below fall through to None.
            ModuleSlot moduleSlot = ModuleSlot.None;
            switch (slot.Type)
            {
                case "MXI9400":
                    // Any Id containing "1" maps to the first communication slot and every other
                    // Id to the second; for example, Id "2" gives CommunicationModule2Slot.
                    if (slot.Id.Contains("1"))
                    {
                        moduleSlot = ModuleSlot.CommunicationModule1Slot;
                    }
                    else
                    {
                        moduleSlot = ModuleSlot.CommunicationModule2Slot;
                    }

                    break;

                case "MMI9400":
                    moduleSlot = ModuleSlot.MemoryModuleSlot;
                    break;

                case "MSI9400":
                    moduleSlot = ModuleSlot.SafetyModuleSlot;
                    break;

                default:
                    break;
            }

            return moduleSlot;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Checks if the given application description is compatible to the given LDA APCK.
        /// </summary>
        /// <param name="applicationDescription">the description to check</param>
        /// <param name="checksum">LDA APCK</param>
        /// <returns>bool</returns>
        private static bool IsCompatible(IApplicationDescription applicationDescription, string checksum)
        {
            // All three conditions must hold: a property bag, an AdditionalContentInformation
            // entry equal to ApplicationParameterDescription9400, and an ApplParDescCheckSum entry
            // equal to the LDA checksum. A missing entry gives false rather than an exception
            // because TryGetValue is used.
            if (applicationDescription.PropertyBag == null)
            {
                return false;
            }

            string additionalInfo;
            if (!applicationDescription.PropertyBag.TryGetValue(AdditionalContentInformation, out additionalInfo))
            {
                return false;
            }

            if (string.IsNullOrEmpty(additionalInfo) || !additionalInfo.Equals(ApplicationParameterDescription9400))
            {
                return false;
            }

            string apckInDescription;
            if (!applicationDescription.PropertyBag.TryGetValue(ApplParDescCheckSum, out apckInDescription))
            {
                return false;
            }

            // The checksum is non-empty here because GetApplicationDescription returns before this
            // call when it is null or empty.
            return checksum.Equals(apckInDescription);
        }

        /// <summary>
        /// Creates file for device applications for the ZENNETRA devices and adds the file to the
        /// device application.
        /// </summary>
        /// <param name="deviceApplication">the device application which the file is added to</param>
        private void CreateParametersetFile(IDeviceApplication deviceApplication, IDevice device, ParameterGroups excludedParameterGroups)
        {
            // Parameters are filtered first, and then the DeviceApplicationData service supplies
            // their values for this device application, so excluded parameters never reach the
            // generator.
            IEnumerable<IParameter> filteredParameters = GetParameters(device, excludedParameterGroups);
            IEnumerable<IParameterValue> parameterValues =
                this.DeviceApplicationData.GetFilteredParameterValues(deviceApplication, filteredParameters);

            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            PsfFileGenerator psfFileGenerator = new PsfFileGenerator();
            psfFileGenerator.WriteParametersetFile(writer, device, parameterValues);
            ms.Position = 0;

            // ToArray copies the whole stream contents regardless of Position. The bytes are added
            // as Par000.psf with FileType.Parametersets, which the base class maps to
            // FileArea.Parameterset.
            byte[] content = ms.ToArray();
            this.DeviceApplicationBuilder.AddFile(deviceApplication, content, FileType.Parametersets, "Par000.psf");
            ms.Close();
        }

        /// <summary>
        /// Returns the list of parameters without excluded parameters.
        /// </summary>
        /// <param name="device">the device for which the parameter should be listed.</param>
        /// <param name="excludedparameterGroups">excluded parameters</param>
        /// <returns>list of parameters</returns>
        private IEnumerable<IParameter> GetParameters(IDevice device, ParameterGroups excludedparameterGroups)
        {
            List<IParameter> parameters = new List<IParameter>();

            List<CodeId> excludedParameters = new List<CodeId>();
            List<CodeRange> excludeRanges = new List<CodeRange>();

            LXDDevice deviceLxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            // Base-device groups use offset 0, so their codes are taken as listed. Module groups
            // are added afterwards with their slot offset.
            if (deviceLxd.ParameterGroupList != null)
            {
                if ((excludedparameterGroups & ParameterGroups.MotorParameters) != 0)
                {
                    // Motor parameter group
                    LXDParameterGroup motorParamGroup = deviceLxd.ParameterGroupList.GetParameterGroup(MotorParameterGroup);

                    if (motorParamGroup != null)
                    {
                        GetExclusionsFromParameterGroup(motorParamGroup, excludedParameters, excludeRanges, 0);
                    }
                }

                if ((excludedparameterGroups & ParameterGroups.CommunicationParameters) != 0)
                {
                    // PC communication parameter group
                    LXDParameterGroup pcCommParamGroup = deviceLxd.ParameterGroupList.GetParameterGroup(CommunicationParameterGroup);
                    if (pcCommParamGroup != null)
                    {
                        GetExclusionsFromParameterGroup(pcCommParamGroup, excludedParameters, excludeRanges, 0);
                    }
                }
            }

            // Get also the exclusions for modules
            GetExclusionsForDeviceModules(device, excludedparameterGroups, excludedParameters, excludeRanges);

            // Get the parameters with exclusion filter
            IEnumerable<IParameter> availableParameters = this.ParameterManager.GetParameters(device);
            foreach (IParameter parameter in availableParameters)
            {
                // A parameter is kept only when all of these hold: it is downloadable, its Id is a
                // CodeId, that CodeId is not in the explicit list, and its code lies outside every
                // range. Parameters whose Id is not a CodeId are dropped as well.
                if (parameter.Attributes.IsDownloadable())
                {
                    CodeId codeId = parameter.Id as CodeId;
                    if (codeId != null && !excludedParameters.Contains(codeId))
                    {
                        bool inRange = false;
                        foreach (CodeRange codeRange in excludeRanges)
                        {
                            // Ranges are inclusive at both ends and compare only Code, not the
                            // subcode. With a range 100..200, codes 100, 150 and 200 are excluded
                            // with all their subcodes, and 201 is kept.
                            if (codeId.Code >= codeRange.MinCodeNumber && codeId.Code <= codeRange.MaxCodeNumber)
                            {
                                inRange = true;
                                break;
                            }
                        }

                        if (!inRange)
                        {
                            parameters.Add(parameter);
                        }
                    }
                }
            }

            return parameters;
        }

        /// <summary>
        /// Gets exclusions for modules. 
        /// </summary>
        private static void GetExclusionsForDeviceModules(
            IDevice device,
            ParameterGroups excludedParameterGroups,
            List<CodeId> excludedParameters,
            List<CodeRange> excludeRanges)
        {
            // The lists are filled in place, so without them there is nothing to add to.
            if (excludedParameters == null)
            {
                return;
            }

            if (excludeRanges == null)
            {
                return;
            }

            IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
            var deviceModules = deviceModuleManager.GetDeviceModules(device);
            // With no modules or no slots there are no module exclusions, and the base-device
            // exclusions already collected stay as they are.
            if (deviceModules == null || deviceModules.Count() == 0)
            {
                return;
            }

            var descriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            var slots = deviceModuleManager.GetSlots(device);
            if (slots == null)
            {
                return;
            }

            // Each slot's module adds its own motor and communication groups. Empty slots and
            // modules whose LXD has no groups are skipped.
            foreach (var slot in slots)
            {
                var deviceModule = deviceModuleManager.GetDeviceModule(slot);
                if (deviceModule != null)
                {
                    var moduleLxd = descriptionManager.GetLxd(deviceModule);

                    if (moduleLxd == null || moduleLxd.ParameterGroupList == null ||
                        moduleLxd.ParameterGroupList.ParameterGroups == null ||
                        moduleLxd.ParameterGroupList.ParameterGroups.Count == 0)
                    {
                        continue;
                    }

                    if (moduleLxd.ParameterGroupList != null)
                    {
                        if ((excludedParameterGroups & ParameterGroups.MotorParameters) != 0)
                        {
                            // Motor parameter group
                            var motorParamGroup = moduleLxd.ParameterGroupList.GetParameterGroup(MotorParameterGroup);
                            if (motorParamGroup != null)
                            {
                                // slot.Offset shifts module codes into the codes that
                                // GetParameters compares against the device's parameters; for
                                // example, module code 20 in a slot with offset 1000 is excluded
                                // as code 1020.
                                GetExclusionsFromParameterGroup(motorParamGroup, excludedParameters, excludeRanges, slot.Offset);
                            }
                        }

                        if ((excludedParameterGroups & ParameterGroups.CommunicationParameters) != 0)
                        {
                            // PC communication parameter group
                            var pcCommParamGroup = moduleLxd.ParameterGroupList.GetParameterGroup(CommunicationParameterGroup);
                            if (pcCommParamGroup != null)
                            {
                                GetExclusionsFromParameterGroup(pcCommParamGroup, excludedParameters, excludeRanges, slot.Offset);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the parameters for exclusion.
        /// </summary>
        private static void GetExclusionsFromParameterGroup(LXDParameterGroup lxdParameterGroup, IList<CodeId> excludedParameters, IList<CodeRange> excludeRanges, int offset)
        {
            if (lxdParameterGroup == null)
            {
                return;
            }

            foreach (LXDCodeRef lxdCodeRef in lxdParameterGroup.Codes)
            {
                // Each code reference becomes a CodeId of number plus offset, with its subcode.
                // Duplicates are skipped through CodeId's equality, so a code listed in both
                // groups is added once.
                CodeId codeId = new CodeId(lxdCodeRef.Number + offset, lxdCodeRef.SubCode);
                if (!excludedParameters.Contains(codeId))
                {
                    excludedParameters.Add(codeId);
                }
            }

            foreach (LXDCodeRange lxdCodeRange in lxdParameterGroup.CodeRanges)
            {
                // Ranges are appended without deduplication, so overlapping ranges only cost extra
                // comparisons in GetParameters.
                excludeRanges.Add(new CodeRange
                {
                    MinCodeNumber = lxdCodeRange.MinCodeNumber + offset,
                    MaxCodeNumber = lxdCodeRange.MaxCodeNumber + offset,
                });
            }
        }

        #endregion

        #region LDA related Services

        /// <summary>
        /// Gets the Parameter manager.
        /// </summary>
        private IParameterManager ParameterManager
        {
            // Each service is resolved on first use and kept in its field. A null result is not
            // kept, so the next access asks SystemManager again.
            get
            {
                return this.parameterManager
                    ??
                    (this.parameterManager = SystemManager.GetService<IParameterManager>());
            }
        }

        /// <summary>
        /// Gets the DeviceApplicationBuilder
        /// </summary>
        private IDeviceApplicationBuilder DeviceApplicationBuilder
        {
            get
            {
                return this.deviceApplicationBuilder
                    ??
                    (this.deviceApplicationBuilder = SystemManager.GetService<IDeviceApplicationBuilder>());
            }
        }

        /// <summary>
        /// Gets the DeviceApplicationManager
        /// </summary>
        private IDeviceApplicationManager DeviceApplicationManager
        {
            get
            {
                return this.deviceApplicationManager
                    ??
                    (this.deviceApplicationManager = SystemManager.GetService<IDeviceApplicationManager>());
            }
        }

        /// <summary>
        /// Gets the DeviceApplicationData service.
        /// </summary>
        private IDeviceApplicationData DeviceApplicationData
        {
            get
            {
                return this.deviceApplicationData
                    ?? (this.deviceApplicationData = SystemManager.GetService<IDeviceApplicationData>());
            }
        }

        /// <summary>
        /// Gets the OfflineDeviceFacade service.
        /// </summary>
        private IOfflineDeviceFacade OfflineDeviceFacade
        {
            // The facade holds the per-device exclusion mask and save-all flag that DeviceCreated
            // sets and SavingDeviceApplication reads.
            get
            {
                return this.offlineDeviceFacade
                    ?? (this.offlineDeviceFacade = SystemManager.GetService<IOfflineDeviceFacade>());
            }
        }

        #endregion
    }
}
