/*
 * Builds a summary of a connected device: it asks the connection manager for the device's
 * identification result, takes a version string and device type from it, and assigns each
 * identified module to a slot, memory or safety property by its slot type and offset. The version
 * comes from GetVersion, which combines the description's version with either the reported online
 * software version or a firmware read from the device, and can reformat the result through a
 * device-specific extension. If there is no connection manager or no identification result, every
 * property stays null.
 */
using System;

namespace Lanrovel.Implementations.ApplicationData
{
    using Engineering;
    using Engineering.ApplicationData.Contracts.Model;
    using Engineering.ConnectionManager.Contracts.Services;
    using Engineering.Device.Contracts.FunctionStrategies;
    using Engineering.Device.Contracts.Services;
    using Engineering.Parameter.Contracts.Model;
    using Model.Device;
    using Model.Device.Identification;
    using Model.ProjectManager;
    using Gui.FunctionExtensions;

    /// <summary>
    /// Information provider for describing the LDA (Lanrovel Device Archive).
    /// </summary>
    public class DataContentDescription : IDataContentDescription
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataContentDescription"/> class.
        /// </summary>
        public DataContentDescription(IDevice device)
        {
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();

            if (connectionManager == null)
            {
                // Without a connection manager nothing can be identified, so every property keeps
                // its default of null.
                return;
            }

            IIdentificationResult identification = connectionManager.GetIdentificationResult(device);
            
            // When no identification result is returned, Version, DeviceType and all module types
            // stay null.
            if (identification != null)
            {
                Version = GetVersion(device, identification);
                DeviceType = identification.SelectedDescription.Identity.EncodedType;
            }

            if (null != identification)
            {
                foreach (IDeviceModuleIdentificationResult identifiedModule in identification.IdentifiedDeviceModules)
                {
                    // A module without a selected description still writes to its target property,
                    // but with an empty string rather than leaving it null.
                    string identificationString = string.Empty;

                    if (null != identifiedModule.SelectedDescription)
                    {
                        identificationString = identifiedModule.SelectedDescription.Identity.EncodedType;
                    }

                    // The slot type picks the target property, and for MXI9400 and MiniPCI the
                    // offset also chooses slot 1 or slot 2. For example, a MiniPCI module at
                    // offset 1530 sets ModuleSlot2Type, while one at an offset other than 1030 or
                    // 1530 sets nothing. Unknown slot types are ignored, and a later module mapped
                    // to the same property overwrites an earlier one.
                    switch (identifiedModule.SlotDescription.SlotType)
                    {
                        case "MXI9400":
                            {
                                if (13000 == identifiedModule.SlotDescription.Offset)
                                {
                                    ModuleSlot1Type = identificationString;
                                }

                                if (14000 == identifiedModule.SlotDescription.Offset)
                                {
                                    ModuleSlot2Type = identificationString;
                                }
                            }

                            break;
                        case "MMI9400":
                            {
                                MemoryModuleType = identificationString;
                                break;
                            }
                        case "MSI9400":
                            {
                                SafetyModuleType = identificationString;
                                break;
                            }
                        // MCI8400 and MSI8400 go to slot 1 and slot 2 respectively, whatever their
                        // offset.
                        case "MCI8400":
                            {
                                ModuleSlot1Type = identificationString;
                                break;
                            }
                        case "MSI8400":
                            {
                                ModuleSlot2Type = identificationString;
                                break;
                            }
                        case "MiniPCI":
                            {
                                if (1030 == identifiedModule.SlotDescription.Offset)
                                {
                                    ModuleSlot1Type = identificationString;
                                }

                                if (1530 == identifiedModule.SlotDescription.Offset)
                                {
                                    ModuleSlot2Type = identificationString;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the chosen version as a string, or an empty string when no source yields a
        /// version.
        /// </summary>
        private static string GetVersion(IDevice device, IIdentificationResult identificationResult)
        {
            Version version = null;

            //Order is important, because onlineVersion could contain a higher version than the description
            IDeviceDescription description = SystemManager.GetService<IDescriptionManager>()?.GetDescription(device);

            if (description != null)
            {
                version = description.Identity.Version;
            }
            
            // A reported online software version replaces the description version unconditionally.
            // Only when none is reported is the firmware read from the device, and that value is
            // taken only if the read succeeds and is higher. For example, a description version of
            // 1.2 and a read of 1.3 gives 1.3, while a read of 1.1 keeps 1.2.
            if (identificationResult.OnlineSoftwareVersion != null)
            {
                version = identificationResult.OnlineSoftwareVersion;
            }
            else
            {
                var functionStrategyParameterization =
                    SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIdentificationObjectsFunctionExtension>(device);

                // If no identification extension is registered for the device, onlineResult is
                // null and the description version stands.
                IResult<Version> onlineResult = functionStrategyParameterization?.ReadFirmwareVersion(ParameterValueDataSource.Device);

                if (onlineResult != null && !onlineResult.HasError)
                {
                    if (version == null || onlineResult.ResultObject > version)
                    {
                        version = onlineResult.ResultObject;
                    }
                }
            }

            var getVersionForExportFsExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IGetVersionForInfoPanelExtension>(device);

            // The extension reformats the version only when a version, the extension and the
            // description all exist and the description has an encoded type; in every other case
            // the plain Version.ToString() text is returned.
            if (version != null && getVersionForExportFsExtension != null && description != null)
            {
                if (description.Identity?.EncodedType != null)
                {
                    return getVersionForExportFsExtension.GetVersionForInfoPanel(description.Identity.EncodedType, version);
                }
            }

            return (version != null) ? version.ToString() : string.Empty;

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string Version { get; private set; }

        /// <summary>
        /// Gets the type of the device.
        /// </summary>
        /// <value>
        /// The type of the device.
        /// </value>
        public string DeviceType { get; private set; }

        /// <summary>
        /// Gets the module slot1 type.
        /// </summary>
        /// <value>
        /// The module slot1 type.
        /// </value>
        public string ModuleSlot1Type { get; private set; }

        /// <summary>
        /// Gets the module slot2 type.
        /// </summary>
        /// <value>
        /// The module slot2 type.
        /// </value>
        public string ModuleSlot2Type { get; private set; }

        /// <summary>
        /// Gets the type of the memory module.
        /// </summary>
        /// <value>
        /// The type of the memory module.
        /// </value>
        public string MemoryModuleType { get; private set; }

        /// <summary>
        /// Gets the type of the safety module.
        /// </summary>
        /// <value>
        /// The type of the safety module.
        /// </value>
        public string SafetyModuleType { get; private set; }

        #endregion
    }
}
