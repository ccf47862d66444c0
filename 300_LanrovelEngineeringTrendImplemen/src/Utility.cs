namespace Lanrovel.Engineering.Trend.Implementations.Adapters {
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Lanrovel.Engineering.Communication.Contracts.Model;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using DorsaVo;
    using Lanrovel.Engineering.Navigator.Contracts.Services;
    using Lanrovel.Engineering.ParameterFileManager.Contracts.Services;
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.Application;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;
    using Lanrovel.Datalogger.Implementations.Adapters;
    using Lanrovel.Datalogger.Implementations.Adapters.HelperClasses;
    using Lanrovel.Datalogger.Implementations.Adapters.DomainModel;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Utility class to provide some functions, used by applicationlogic and the GUI.
    /// </summary>
    public sealed class Utility {
        #region Token name

        // Enumeration of all possible token name for the signal type
        public const string TokenWord = "WORD";
        public const string TokenDWord = "DWORD";
        public const string TokenSignedInt = "SINT";
        public const string TokenUsInt = "USINT";
        public const string TokenInt = "INT";
        public const string TokenUnsignedInt = "UINT";
        public const string TokenDoubleInt = "DINT";
        public const string TokenUnsignedDoubleInt = "UDINT";
        public const string TokenReal = "REAL";
        public const string TokenBit = "BIT";
        public const string TokenByte = "BYTE";
        public const string TokenBool = "BOOL";
        public const string TokenNotDefined = "not defined";

        #endregion Token name

        /// <summary>
        /// Tries to get the IDeviceStrategyManager.
        /// </summary>
        private static IDeviceStrategyManager deviceStrategyManager;

        /// <summary>
        /// Tries to get the ILxdDescriptionManager.
        /// </summary>
        private static ILxdDescriptionManager lxdDescriptionManager;

        /// <summary>
        /// Tries to get the IDescriptionManager.
        /// </summary>
        private static IDescriptionManager descriptionManager;

        /// <summary>
        /// Tries to get the IDeviceManager.
        /// </summary>
        private static IDeviceManager deviceManager;

        /// <summary>
        /// Tries to get the IDeviceModuleManager.
        /// </summary>
        private static IDeviceModuleManager deviceModuleManager;

        /// <summary>
        /// Parameter file manager.
        /// </summary>
        private IParameterFileManager parameterFileManager;

        /// <summary>
        /// Reference to system navigator.
        /// </summary>
        private static INavigator navigator;

        /// <summary>
        /// Private constructor to prevent access.
        /// </summary>
        private Utility() {
        }

        /// <summary>
        /// Gets or sets the device strategy manager.
        /// </summary>
        /// <value>The device strategy manager.</value>
        public static IDeviceStrategyManager DeviceStrategyManager {
            get {
                if (deviceStrategyManager == null) {
                    // The service is fetched lazily and cached, and the setter can replace it. A
                    // null result is not cached and is retried on the next access.
                    deviceStrategyManager = SystemManager.GetService<IDeviceStrategyManager>();
                }

                return deviceStrategyManager;
            }

            set {
                deviceStrategyManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the lxd description manager.
        /// </summary>
        /// <value>The lxd description manager.</value>
        public static ILxdDescriptionManager LxdDescriptionManager {
            get {
                if (lxdDescriptionManager == null) {
                    lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
                }

                return lxdDescriptionManager;
            }

            set {
                lxdDescriptionManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the description manager.
        /// </summary>
        /// <value>The description manager.</value>
        public static IDescriptionManager DescriptionManager {
            get {
                if (descriptionManager == null) {
                    descriptionManager = SystemManager.GetService<IDescriptionManager>();
                }

                return descriptionManager;
            }

            set {
                descriptionManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the device module manager.
        /// </summary>
        /// <value>The device module manager.</value>
        public static IDeviceModuleManager DeviceModuleManager {
            get {
                if (deviceModuleManager == null) {
                    deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                }

                return deviceModuleManager;
            }

            set {
                deviceModuleManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the device manager.
        /// </summary>
        /// <value>The device manager.</value>
        public static IDeviceManager DeviceManager {
            get {
                if (deviceManager == null) {
                    deviceManager = SystemManager.GetService<IDeviceManager>();
                }

                return deviceManager;
            }

            set {
                deviceManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the parameter file manager.
        /// </summary>
        /// <value>The parameter file manager.</value>
        [Dependency]
        public IParameterFileManager ParameterFileManager {
            get {
                if (parameterFileManager == null) {
                    try {
                        // The manager is filled in by Unity property injection through the
                        // [Dependency] setter, and a failed resolution is retried on the next
                        // access.
                        SystemManager.InjectServices(this);
                    }
                    // We don't throw an exception here as the unresolved dependency is left alone.
                    // We will try to deal with this dependency as soon as it's needed.
                    catch (ResolutionFailedException) {
                        return null;
                    }
                }
                return parameterFileManager;
            }

            set {
                parameterFileManager = value;
            }
        }

        /// <summary>
        /// Gets or sets the system navigator interface.
        /// </summary>
        /// <value>The system navigator interface.</value>
        public static INavigator Navigator {
            get {
                // Cached after the first non-null lookup; SelectedDevices reads through this
                // property.
                return navigator ?? (navigator = SystemManager.GetService<INavigator>());
            }
        }

        /// <summary>
        /// Get the selected devices.
        /// </summary>
        /// <returns>Readonly list of devices.</returns>
        public static ReadOnlyCollection<IProjectElement> SelectedDevices {
            get {
                // The navigator's selection is wrapped in a read-only collection; the result is
                // not a snapshot copy.
                return new ReadOnlyCollection<IProjectElement>(Navigator.SelectedDevices.Cast<IProjectElement>().ToList());
            }
        }

        /// <summary>
        /// Returns the device system name for the given device.
        /// </summary>
        /// <param name="device">Device for which the system name should be determined.</param>
        /// <returns>device syssteme name string.</returns>
        public static string GetDeviceSystemName(IDevice device) {
            if (device != null) {
                // The system name is the hash code in invariant digits, so it holds only while the
                // same device object is alive and can repeat across devices.
                return device.GetHashCode().ToString(CultureInfo.InvariantCulture);
            } else {
                // A null device yields an empty name, never null.
                return string.Empty;
            }
        }

        /// <summary>
        /// Return the selected Device.
        /// </summary>
        /// <param name="session">Session with the IAutomationEntityImage.</param>
        /// <returns>IDevice.</returns>
        public static IDevice SelectedDevice(ISession session) {
            // session must not be null; Context is read without a check, so a null session throws
            // here.
            AutomationEntityImage context = session.Context as AutomationEntityImage;

            if (context is AutomationEntityImage) {
                ReadOnlyCollection<IProjectElement> devices = GetSelectedDevicesFromSession(session);
                // A device is returned only when exactly one element is selected and it is a
                // device; a multi-selection or a non-device selection yields null.
                if (devices != null && devices.Count == 1 && devices [ 0 ] is IDevice) {
                    // When the navigator's first selected element is an online folder, no device
                    // is returned even though the session holds one.
                    if (Navigator.SelectedElements.Count <= 0 || !(Navigator.SelectedElements [ 0 ] is IOnlineFolder)) {
                        return devices [ 0 ] as IDevice;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the device which match the DeviceIdentity.
        /// </summary>
        /// <param name="session">Session with the IAutomationEntityImage.</param>
        /// <param name="deviceIdentity">DeviceIdentity.</param>
        /// <param name="matchHardwareTypeOnly">A value indicating whether the match should be only on the hardware type.</param>
        /// <returns>IDevice.</returns>
        public static IDevice GetDeviceFromDeviceIdentity(ISession session, IDeviceIdentity deviceIdentity, bool matchHardwareTypeOnly) {
            AutomationEntityImage context = session.Context as AutomationEntityImage;

            if (context is AutomationEntityImage) {
                ReadOnlyCollection<IProjectElement> devices = GetSelectedDevicesFromSession(session);
                if (devices != null && devices.Count > 0) {
                    for (int i = 0; i < devices.Count; i++) {
                        IDevice device = devices [ i ] as IDevice;
                        if (device != null) {
                            IDeviceIdentity localdeviceIdentity = null;

                            // Hack to check the PDDB to see what the device is
                            if (!string.IsNullOrEmpty(deviceIdentity.PdbId) && string.IsNullOrEmpty(deviceIdentity.DeviceSystemName)) {
                                // When no description matches, no selected device can match and
                                // null is returned.
                                deviceIdentity = GetDeviceFromPdb(deviceIdentity.PdbId);
                                if (deviceIdentity == null) {
                                    return null;
                                }
                            }

                            // The local identity is rebuilt for every candidate device, so its
                            // lookups repeat once per selected device.
                            localdeviceIdentity = GetDeviceIdentityFromDevice(device);

                            if (matchHardwareTypeOnly) {
                                // Only the first three characters of the hardware type are
                                // compared, or fewer when the type is shorter. For example
                                // "ABC123" and "ABC999" match, while "AB" never matches "ABC1"
                                // because the lengths differ.
                                var len1 = Math.Min(3, localdeviceIdentity.HardwareType.Length);
                                var len2 = Math.Min(3, deviceIdentity.HardwareType.Length);

                                // An empty hardware type on either side never matches.
                                if (len1 > 0 && len2 > 0 && len1 == len2) {
                                    if (localdeviceIdentity.HardwareType.Substring(0, len1) == deviceIdentity.HardwareType.Substring(0, len2)) {
                                        return device;
                                    }
                                }
                            } else {
                                // A full match relies on the Equals override of the identity type
                                // and returns the first selected device that is equal.
                                if (deviceIdentity.Equals(localdeviceIdentity)) {
                                    return device;
                                }
                            }
                        }
                    }
                }
            }

            // Null when the context is no AutomationEntityImage, nothing is selected or no device
            // matches.
            return null;
        }

        /// <summary>
        /// Gets the device full name.
        /// </summary>
        /// <param name="device">Device from the project tree.</param>
        /// <returns>The device name from project tree.</returns>
        public static string GetDeviceFullName(IDevice device) {
            // The connection part is empty when no connection manager or connection exists, so the
            // full name is then just the device name.
            return DeviceManager.GetDeviceName(device) + DeviceConnectionName(device);
        }

        /// <summary>
        /// Tries to get the comminucation connection address assigned to the selected device.
        /// </summary>
        /// <param name="device">Device from the project tree.</param>
        /// <returns>The selected device connection name.</returns>
        private static string DeviceConnectionName(IDevice device) {
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager == null) {
                return string.Empty;
            }

            IConnection connection = connectionManager.GetConnection(device);
            if (connection == null) {
                return string.Empty;
            }

            string connectionString = connectionManager.GetDisplayAddressPath(connection);
            // For example a display path of "1.2" gives " [ Node : 1.2 ] " when Strings.Node reads
            // "Node"; the result is appended directly to the device name.
            return " [ " + Strings.Node + " : " + connectionString + " ] ";
        }

        /// <summary>
        /// Converts the signaltype index into a corresponding string representation.
        /// </summary>
        /// <param name="index">Index of the signaltype.</param>
        /// <returns>Returns a string representing the signaltype.</returns>
        public static string GetDataTypeAsString(DataType index) {
            string signalType;
            switch (index) {
                case (DataType.BOOL):
                    signalType = TokenBool;
                    break;
                case (DataType.BYTE):
                    signalType = TokenByte;
                    break;
                case (DataType.WORD):
                    signalType = TokenWord;
                    break;
                case (DataType.DWORD):
                    signalType = TokenDWord;
                    break;
                case (DataType.SINT):
                    signalType = TokenSignedInt;
                    break;
                case (DataType.USINT):
                    signalType = TokenUsInt;
                    break;
                case (DataType.INT):
                    signalType = TokenInt;
                    break;
                case (DataType.UINT):
                    signalType = TokenUnsignedInt;
                    break;
                case (DataType.DINT):
                    signalType = TokenDoubleInt;
                    break;
                case (DataType.UDINT):
                    signalType = TokenUnsignedDoubleInt;
                    break;
                case (DataType.REAL):
                    signalType = TokenReal;
                    break;
                // COUNTER and any other value not listed here map to "not defined", although
                // GetInternLimits gives COUNTER limits.
                default:
                    signalType = TokenNotDefined;
                    break;
            }

            return signalType;
        }

        /// <summary>
        /// Returns the internal limits for the choosen datatype.
        /// </summary>
        /// <param name="dataType">Identifier for the datatype.</param>
        /// <returns>VariableLimit.</returns>
        public static VariableLimits GetInternLimits(DataType dataType) {
            VariableLimits limits = null;
            switch (dataType) {
                case DataType.BOOL:
                    limits = new VariableLimits(1.0, 0.0);
                    break;
                case DataType.BYTE:
                    limits = new VariableLimits(255.0, 0.0);
                    break;
                case DataType.WORD:
                    limits = new VariableLimits(65535.0, 0.0);
                    break;
                case DataType.DWORD:
                    limits = new VariableLimits(4294967295.0, 0.0);
                    break;
                case DataType.SINT:
                    limits = new VariableLimits(127.0, -128.0);
                    break;
                case DataType.USINT:
                    limits = new VariableLimits(255.0, 0.0);
                    break;
                case DataType.INT:
                    limits = new VariableLimits(32767.0, -32768.0);
                    break;
                case DataType.UINT:
                    limits = new VariableLimits(65535.0, 0.0);
                    break;
                case DataType.DINT:
                    // These are integer literals that convert to double, which covers the full
                    // DINT range without loss.
                    limits = new VariableLimits(2147483647, -2147483648);
                    break;
                case DataType.UDINT:
                    limits = new VariableLimits(4294967295.0, 0.0);
                    break;
                case DataType.COUNTER:
                    limits = new VariableLimits(1.0, 0.0);
                    break;
                // Unknown types get a zero span, maximum and minimum both 0.0.
                default:
                    limits = new VariableLimits(0.0, 0.0);
                    break;
            }

            return limits;
        }

        /// <summary>
        /// Gets the device identity from the PDB id.
        /// </summary>
        /// <param name="pdb">The pdb string provided by the AXIS.</param>
        /// <returns>The device Identity.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        private static IDeviceIdentity GetDeviceFromPdb(string pdb) {
            DeviceIdentity deviceIdentity = null;
            if (DescriptionManager != null && LxdDescriptionManager != null) {
                Engineering.ReadOnlyCollection<IDeviceDescription> deviceDescriptions = DescriptionManager.DeviceDescriptions;
                if (deviceDescriptions != null) {
                    // The PDB string is read as back-to-back 17-character ids. For example a
                    // 40-character string gives 40 / 17 = 2 ids, at offsets 0 and 17, and the
                    // trailing 6 characters are ignored.
                    int pdb_len = 17;
                    int sz = pdb.Length / pdb_len;
                    int ptr = 0;

                    for (int i = 0; i < sz; i++) {
                        string pdb_string = pdb.Substring(ptr, pdb_len);
                        ptr = ptr + pdb_len;

                        // The first description whose PDB id equals any chunk wins, tried chunk by
                        // chunk in order, so the device id, which comes first, is checked before
                        // the module ids.
                        foreach (IDeviceDescription desc in deviceDescriptions) {
                            LXD lxd = LxdDescriptionManager.GetLxd(desc);
                            if (lxd != null) {
                                // Descriptions without LXD data or description information are
                                // skipped.
                                LXDDescriptionInfo info = lxd.EnclosingLXD.DescriptionInformation;
                                if (info != null && info.PDBID == pdb_string) {
                                    deviceIdentity = new DeviceIdentity();
                                    deviceIdentity.HardwareType = lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType;
                                    deviceIdentity.FirmwareVersion = lxd.Device.Identity.LanrovelSoftwareIdentification.Version;
                                    deviceIdentity.DeviceSystemName = "unknown";
                                    return deviceIdentity;
                                }
                            }
                        }
                    }
                }
            }

            // Null when either manager or the description list is missing, or when no chunk
            // matches.
            return deviceIdentity;
        }

        /// <summary>
        /// Gets the device identity from device object.
        /// </summary>
        /// <param name="device">The selected device from project tree.</param>
        /// <returns>The device Identity.</returns>
        public static IDeviceIdentity GetDeviceIdentityFromDevice(IDevice device) {
            DeviceIdentity deviceIdentity = null;
            ModuleIdentity moduleIdentity = null;

            if (device != null) {
                deviceIdentity = new DeviceIdentity();

                if (LxdDescriptionManager != null) {
                    LXDDevice lxdDevice = LxdDescriptionManager.GetLxd(device);
                    if (lxdDevice != null) {
                        deviceIdentity.HardwareType = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType;
                        deviceIdentity.FirmwareVersion = lxdDevice.Identity.LanrovelSoftwareIdentification.Version;
                        deviceIdentity.DeviceSystemName = device.SystemName;
                        // The device PDB id comes first, and the PDB id of each described module
                        // is appended below. GetDeviceFromPdb relies on this layout when it splits
                        // the string into 17-character pieces.
                        deviceIdentity.PdbId = lxdDevice.EnclosingLXD.DescriptionInformation.PDBID;

                        if (DeviceModuleManager != null) {
                            ReadOnlyCollection<IDeviceModule> deviceModules = DeviceModuleManager.GetDeviceModules(device).ToList().AsReadOnly();
                            if (deviceModules != null && deviceModules.Count > 0 && DescriptionManager != null) {
                                foreach (IDeviceModule module in deviceModules) {
                                    moduleIdentity = new ModuleIdentity();
                                    IDeviceModuleDescription deviceModuleDescription = DescriptionManager.GetDescription(module);
                                    // A module without a description is still added, but with an
                                    // empty identity and no PDB part, so the module count stays
                                    // equal to the device's module count.
                                    if (deviceModuleDescription != null) {
                                        moduleIdentity.HardwareType = deviceModuleDescription.DisplayName;
                                        LXDDeviceModuleBase lxdModule = LxdDescriptionManager.GetLxd(module);
                                        // lxdModule is dereferenced without a check, so a module
                                        // that has a description but no LXD entry throws here.
                                        deviceIdentity.PdbId += lxdModule.EnclosingLXD.DescriptionInformation.PDBID;
                                    }

                                    deviceIdentity.AddModuleIdentity(moduleIdentity);
                                }
                            }
                        }
                    }
                }
            }

            // Null only for a null device. Without an LXD entry the identity stays empty and its
            // HardwareType may be null, which the three-character comparison in
            // GetDeviceFromDeviceIdentity does not guard.
            return deviceIdentity;
        }

        /// <summary>
        /// Get the selected devices.
        /// </summary>
        /// <param name="session">Session with the IAutomationEntityImage.</param>
        /// <returns>Readonly list of devices.</returns>
        public static ReadOnlyCollection<IProjectElement> GetSelectedDevicesFromSession(ISession session) {
            AutomationEntityImage context = session.Context as AutomationEntityImage;
            // The context's AutomationObject must be a ReadOnlyCollection of project elements; a
            // context of any other type throws here.
            var devices = (ReadOnlyCollection<IProjectElement>)context.AutomationObject;

            // A lone selected folder stands for its contents, so the navigator's selected devices
            // are used instead.
            if (devices.Count == 1 && devices [ 0 ] is IFolder) {
                devices = new ReadOnlyCollection<IProjectElement>(SelectedDevices);
            }

            return devices;
        }
    }
}
