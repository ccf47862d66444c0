/*
 * Shared helpers for the adapters: the token constants and value limits of each DataType, and
 * lookups of the devices a session works on. GetSelectedDevicesFromSession reads the project
 * elements from the session's context, and uses the navigator's selection when that context is a
 * single folder. SelectedDevice and GetDeviceFromDeviceIdentity both build on it.
 * GetDeviceIdentityFromDevice assembles an identity from the description services, and
 * GetDeviceFromDeviceIdentity compares identities built that way. Services are fetched from
 * SystemManager on each call, and a missing service leaves the helpers with less information
 * instead of failing.
 */
namespace Lanrovel.Datalogger.Implementations.Adapters
{
    using System;
    using System.Globalization;
    using System.Linq;
    using DorsaVo;
    using Lanrovel.Datalogger.Implementations.Adapters.DomainModel;
    using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
    using Lanrovel.Engineering.DataLogger.Contracts.Model;
    using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Session;
    using Lanrovel.Engineering.Device.Contracts.Services;
    using Lanrovel.Engineering.Navigator.Contracts.Services;
    using Lanrovel.Model.Device;
    using Lanrovel.Model.ProjectManager;
    using SystemManager = Lanrovel.Engineering.SystemManager;

    /// <summary>
    /// Device and data type helpers the adapters share: the devices of the session, their identities
    /// and names, and the token and limits of each data type.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The token strings that GetDataTypeAsString returns and that DataTypeConverter maps to
        /// system types.
        /// </summary>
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
        /// <summary>
        /// Returned for a DataType without a token. DataTypeConverter maps it to string, like any
        /// unknown token.
        /// </summary>
        public const string TokenNotDefined = "not defined";

        private static INavigator Navigator
        {
            // Fetched anew on every access; the caller handles a null result.
            get { return SystemManager.GetService<INavigator>(); }
        }

        /// <summary>
        /// Gets the devices selected in the navigator.
        /// </summary>
        public static Engineering.ReadOnlyCollection<IProjectElement> SelectedDevices
        {
            get
            {
                INavigator navigator = Navigator;
                // A new collection on every read. Without a navigator it is empty instead of null.
                return new Engineering.ReadOnlyCollection<IProjectElement>(navigator == null ? Enumerable.Empty<IProjectElement>() : navigator.SelectedDevices.Cast<IProjectElement>());
            }
        }

        /// <summary>
        /// The system name of a device: its hash code in invariant digits; empty for no device.
        /// </summary>
        public static string GetDeviceSystemName(IDevice device)
        {
            // Example: a device whose hash code is -42 gets "-42". The invariant culture fixes the
            // digit and sign format.
            return device != null ? device.GetHashCode().ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// The one device of the session's context, or null when none or several are selected.
        /// </summary>
        public static IDevice SelectedDevice(ISession session)
        {
            Engineering.ReadOnlyCollection<IProjectElement> devices = GetSelectedDevicesFromSession(session);
            // A device is returned only when the context holds exactly one element and that
            // element is an IDevice. A lone folder has already been replaced by the navigator
            // selection at this point.
            if (devices != null && devices.Count == 1 && devices[0] is IDevice)
            {
                return devices[0] as IDevice;
            }

            return null;
        }

        /// <summary>
        /// The first device of the session's context whose identity matches; with matchHardwareTypeOnly
        /// only the first three characters of the hardware types are compared.
        /// </summary>
        public static IDevice GetDeviceFromDeviceIdentity(ISession session, IDeviceIdentity deviceIdentity, bool matchHardwareTypeOnly)
        {
            Engineering.ReadOnlyCollection<IProjectElement> devices = GetSelectedDevicesFromSession(session);
            // Gives null when the context yields no collection or there is no identity to look
            // for.
            if (devices == null || deviceIdentity == null)
            {
                return null;
            }

            for (int i = 0; i < devices.Count; i++)
            {
                IDevice device = devices[i] as IDevice;
                // Elements that are not devices, such as folders, are skipped.
                if (device == null)
                {
                    continue;
                }

                IDeviceIdentity localDeviceIdentity = GetDeviceIdentityFromDevice(device);
                // The first matching device in context order is returned. Without
                // matchHardwareTypeOnly, the whole identity is compared by its Equals.
                if (matchHardwareTypeOnly)
                {
                    string local = localDeviceIdentity.HardwareType ?? string.Empty;
                    string wanted = deviceIdentity.HardwareType ?? string.Empty;
                    int len1 = Math.Min(3, local.Length);
                    int len2 = Math.Min(3, wanted.Length);
                    // Up to three leading characters are compared ordinally. "ABC12" and "ABCX"
                    // match on "ABC". "AB" against "ABC" fails because the lengths 2 and 3 differ.
                    // Two empty types never match.
                    if (len1 > 0 && len1 == len2 && local.Substring(0, len1) == wanted.Substring(0, len2))
                    {
                        return device;
                    }
                }
                else if (deviceIdentity.Equals(localDeviceIdentity))
                {
                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// The device name with the display address of its connection, if it has one.
        /// </summary>
        public static string GetDeviceFullName(IDevice device)
        {
            IDeviceManager deviceManager = SystemManager.GetService<IDeviceManager>();
            // Without a device manager, the device's own DisplayName is used.
            string name = deviceManager != null ? deviceManager.GetDeviceName(device) : device.DisplayName;
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            if (connectionManager == null)
            {
                return name;
            }

            var connection = connectionManager.GetConnection(device);
            if (connection == null)
            {
                return name;
            }

            // Example: name "Drive" with address path "X/1" gives "Drive [ X/1 ] ", trailing space
            // included.
            return name + " [ " + connectionManager.GetDisplayAddressPath(connection) + " ] ";
        }

        /// <summary>
        /// The identity of a device from its description: hardware type, firmware version, system
        /// name and PDB id, followed by the PDB ids of its modules.
        /// </summary>
        public static IDeviceIdentity GetDeviceIdentityFromDevice(IDevice device)
        {
            if (device == null)
            {
                return null;
            }

            // Starts with only the system name. Without the LXD description service or a
            // description, the identity stays that way.
            DeviceIdentity deviceIdentity = new DeviceIdentity();
            deviceIdentity.DeviceSystemName = device.SystemName;
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
            LXDDevice lxdDevice = lxdDescriptionManager != null ? lxdDescriptionManager.GetLxd(device) : null;
            if (lxdDevice != null)
            {
                deviceIdentity.HardwareType = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType;
                deviceIdentity.FirmwareVersion = lxdDevice.Identity.LanrovelSoftwareIdentification.Version;
                // PdbId starts as the device's own id, and each module's id is then added onto it
                // with += in module order.
                deviceIdentity.PdbId = lxdDevice.EnclosingLXD.DescriptionInformation.PDBID;
                IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();
                IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
                // Without either module service, no module identities are added.
                if (deviceModuleManager != null && descriptionManager != null)
                {
                    foreach (IDeviceModule module in deviceModuleManager.GetDeviceModules(device))
                    {
                        ModuleIdentity moduleIdentity = new ModuleIdentity();
                        var moduleDescription = descriptionManager.GetDescription(module);
                        if (moduleDescription != null)
                        {
                            moduleIdentity.HardwareType = moduleDescription.DisplayName;
                            // lxdDescriptionManager is non-null here, since lxdDevice was obtained
                            // through it.
                            LXDDeviceModuleBase lxdModule = lxdDescriptionManager.GetLxd(module);
                            if (lxdModule != null)
                            {
                                deviceIdentity.PdbId += lxdModule.EnclosingLXD.DescriptionInformation.PDBID;
                            }
                        }

                        // A module identity is added for every module, including one without a
                        // description; its HardwareType then stays unset.
                        deviceIdentity.AddModuleIdentity(moduleIdentity);
                    }
                }
            }

            return deviceIdentity;
        }

        /// <summary>
        /// The token of a data type, as the system data types are looked up by.
        /// </summary>
        public static string GetDataTypeAsString(DataType index)
        {
            // An unlisted DataType gives TokenNotDefined.
            switch (index)
            {
                case DataType.Bool: return TokenBool;
                case DataType.Byte: return TokenByte;
                case DataType.Word: return TokenWord;
                case DataType.DWord: return TokenDWord;
                case DataType.SInt: return TokenSignedInt;
                case DataType.USInt: return TokenUsInt;
                case DataType.Int: return TokenInt;
                case DataType.UInt: return TokenUnsignedInt;
                case DataType.Dint: return TokenDoubleInt;
                case DataType.UDInt: return TokenUnsignedDoubleInt;
                case DataType.Real: return TokenReal;
                case DataType.Bit: return TokenBit;
                default: return TokenNotDefined;
            }
        }

        /// <summary>
        /// The value range of a data type; types without one get a zero span.
        /// </summary>
        public static VariableLimits GetInternLimits(DataType dataType)
        {
            // VariableLimits takes the upper limit first. Paired types share a range; for example,
            // Word and UInt both give [0, 65535].
            switch (dataType)
            {
                case DataType.Bool:
                case DataType.Bit: return new VariableLimits(1.0, 0.0);
                case DataType.Byte:
                case DataType.USInt: return new VariableLimits(255.0, 0.0);
                case DataType.Word:
                case DataType.UInt: return new VariableLimits(65535.0, 0.0);
                case DataType.DWord:
                case DataType.UDInt: return new VariableLimits(4294967295.0, 0.0);
                case DataType.SInt: return new VariableLimits(127.0, -128.0);
                case DataType.Int: return new VariableLimits(32767.0, -32768.0);
                case DataType.Dint: return new VariableLimits(2147483647, -2147483648);
                // float.MinValue is the most negative float, so Real spans about ±3.4E38.
                case DataType.Real: return new VariableLimits(float.MaxValue, float.MinValue);
                // Types without a case get [0, 0].
                default: return new VariableLimits(0.0, 0.0);
            }
        }

        /// <summary>
        /// The project elements of the session's context; a lone selected folder stands for the
        /// devices selected in the navigator.
        /// </summary>
        public static Engineering.ReadOnlyCollection<IProjectElement> GetSelectedDevicesFromSession(ISession session)
        {
            AutomationEntityImage context = session.Context as AutomationEntityImage;
            // Gives null when the context is of another type or its automation object is not such
            // a collection.
            var devices = context != null ? context.AutomationObject as Engineering.ReadOnlyCollection<IProjectElement> : null;
            // Example: a context holding only one folder yields whatever is selected in the
            // navigator. A folder among several elements is kept as it is.
            if (devices != null && devices.Count == 1 && devices[0] is IFolder)
            {
                devices = SelectedDevices;
            }

            return devices;
        }
    }
}
