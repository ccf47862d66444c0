/*
 * Classifies 8400-family devices by their encoded type strings and maps module encoded types to
 * module enum values. The string overloads of the Is methods test a case-insensitive prefix. Each
 * IDevice overload of the Is methods fetches the device description through SystemManager and
 * passes the identity's encoded type to its string overload. It returns false when the service,
 * description or identity is missing. Module lookups follow device, then named slot, then the
 * module in that slot, then its LXD description, then its encoded type, and finally an exact-match
 * switch, falling back to None at each missing link; Motec OEM devices instead take the module
 * encoded type from a code-value pattern on the device's own LXD identity.
 */
using System;
using Lanrovel.Model.Device;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;

namespace Lanrovel.AddIn.Device8400
{
    /// <summary>
    /// Helper methods for 8400 devices
    /// </summary>
    public static class Utility
    {

        /// <summary>
        /// Whether the device is an 8400 device
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400(string encodedType)
        {
            // The prefix test is ordinal and case-insensitive, so "e84afgb..." matches as well.
            // Every other prefix tested in this class also begins with "E84", so any type accepted
            // by another Is method is accepted here too. A null encodedType throws
            // NullReferenceException, because StartsWith is called on it.
            return encodedType.StartsWith("E84", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 BaseLine
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400BL(string encodedType)
        {
            // BaseLine, HighLine, TopLine and StateLine prefixes all start with "E84AFG" and
            // differ at the seventh character (B, H, T, S). A type therefore passes at most one of
            // these four checks.
            return encodedType.StartsWith("E84AFGB", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 HighLine
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400HL(string encodedType)
        {
            // All eight characters must match, so "E84AFGHC01" returns true while "E84AFGHX01"
            // returns false, even though both start with "E84AFGH".
            return encodedType.StartsWith("E84AFGHC", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 HighLine
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400HL(IDevice device)
        {
            // The service is resolved on every call rather than cached. A null service makes the
            // result false instead of throwing.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            // A null description and a description without an identity are both treated as not
            // HighLine, with no distinction between the two.
            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }
            
            // The identity's encoded type goes to the string overload unchanged. If that value is
            // null, the string overload throws.
            return Is8400HL(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 TopLine
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400TL(string encodedType)
        {
            // TopLine needs only the seven-character prefix "E84AFGT", so any eighth character is
            // accepted.
            return encodedType.StartsWith("E84AFGT", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 TopLine
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400TL(IDevice device)
        {
            // The lookup chain is the same as in Is8400HL(IDevice): service, then description,
            // then identity, with false at each missing step.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the TopLine prefix test on the description's encoded type.
            return Is8400TL(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 StateLine
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400SL(string encodedType)
        {
            // StateLine requires the full eight-character prefix "E84AFGSC".
            return encodedType.StartsWith("E84AFGSC", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 StateLine
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400SL(IDevice device)
        {
            // A null description manager yields false rather than an exception.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the StateLine prefix test on the description's encoded type.
            return Is8400SL(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 Protec
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400Protec(string encodedType)
        {
            // "E84DFG" is also the start of the Protec EMS, Protec SL, Protec HL, Motec and Motec
            // OEM prefixes, so all of those types return true here. A caller that needs to tell
            // them apart must also test the narrower methods.
            return encodedType.StartsWith("E84DFG", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 Protec EMS
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400ProtecEms(string encodedType)
        {
            // EMS is picked out by the eight-character prefix "E84DFGEC", which is a subset of
            // what Is8400Protec accepts.
            return encodedType.StartsWith("E84DFGEC", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 Protec EMS
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400ProtecEms(IDevice device)
        {
            // Uses the same lookup chain as the other device overloads; a missing service,
            // description or identity gives false.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the EMS prefix test on the description's encoded type.
            return Is8400ProtecEms(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 Protec StateLine
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400ProtecSL(string encodedType)
        {
            // Protec StateLine requires "E84DFGSL"; the EMS, SL and HL prefixes differ in their
            // seventh and eighth characters.
            return encodedType.StartsWith("E84DFGSL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 Protec StateLine
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400ProtecSL(IDevice device)
        {
            // A null description manager yields false.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the Protec StateLine prefix test.
            return Is8400ProtecSL(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 Protec Hightline
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400ProtecHL(string encodedType)
        {
            // Protec HighLine requires the eight-character prefix "E84DFGHL".
            return encodedType.StartsWith("E84DFGHL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 Protec Hightline
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400ProtecHL(IDevice device)
        {
            // Uses the same lookup chain; false is returned at any missing step.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the Protec HighLine prefix test.
            return Is8400ProtecHL(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 Motec
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400Motec(string encodedType)
        {
            // "E84DFGV" also covers the OEM prefix "E84DFGVO". For example, "E84DFGVO12" makes
            // Is8400Protec, Is8400Motec and Is8400MotecOem all return true.
            return encodedType.StartsWith("E84DFGV", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 Motec
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400Motec(IDevice device)
        {
            // A null description manager yields false.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the Motec prefix test on the description's encoded type.
            return Is8400Motec(description.Identity.EncodedType);
        }

        /// <summary>
        /// Whether the device is 8400 Motec Oem
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool Is8400MotecOem(string encodedType)
        {
            // OEM is the narrower check; a Motec type whose eighth character is not O returns
            // false here.
            return encodedType.StartsWith("E84DFGVO", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the device is 8400 Motec Oem
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool Is8400MotecOem(IDevice device)
        {
            // GetDeviceModuleForMotec(IDevice) uses this overload to choose between the OEM branch
            // and the slot branch.
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return false;
            }

            IDeviceDescription description = descriptionManager.GetDescription(device);

            if (description == null || description.Identity == null)
            {
                return false;
            }

            // Delegates to the OEM prefix test on the description's encoded type.
            return Is8400MotecOem(description.Identity.EncodedType);
        }

        /// <summary>
        /// Gets the device module for given encoded type
        /// </summary>
        /// <param name="encodedType">Encoded type</param>
        /// <returns>Matched motec module</returns>
        public static MotecDeviceModule GetDeviceModuleForMotec(string encodedType)
        {
            // Unlike the prefix tests, this is an exact, case-sensitive match on the whole string.
            // Lowercase text or extra trailing characters give None. A null string matches no case
            // and falls through to None. Each bus letter has a ".N." entry for the plain kind and
            // a ".J." entry for the safety kind; for example, "E84DGFCP.N." gives Profibus and
            // "E84DGFCP.J." gives ProfibusSafety. The three terminal kinds have only ".N."
            // entries.
            switch (encodedType)
            {
                case "E84DGFCN.N.":
                    return MotecDeviceModule.EasyTerminal;
                case "E84DGFCX.N.":
                    return MotecDeviceModule.ExtensionTerminal;
                case "E84DGFCS.N.":
                    return MotecDeviceModule.StandardTerminal;

                case "E84DGFCA.N.":
                    return MotecDeviceModule.Asi;
                case "E84DGFCA.J.":
                    return MotecDeviceModule.AsiSafety;

                case "E84DGFCC.N.":
                    return MotecDeviceModule.Can;
                case "E84DGFCC.J.":
                    return MotecDeviceModule.CanSafety;

                case "E84DGFCT.N.":
                    return MotecDeviceModule.EtherCat;
                case "E84DGFCT.J.":
                    return MotecDeviceModule.EtherCatSafety;

                case "E84DGFCG.N.":
                    return MotecDeviceModule.EtherNet;
                case "E84DGFCG.J.":
                    return MotecDeviceModule.EtherNetSafety;

                case "E84DGFCP.N.":
                    return MotecDeviceModule.Profibus;
                case "E84DGFCP.J.":
                    return MotecDeviceModule.ProfibusSafety;

                case "E84DGFCR.N.":
                    return MotecDeviceModule.Profinet;
                case "E84DGFCR.J.":
                    return MotecDeviceModule.ProfinetSafety;

                case "E84DGFCE.N.":
                    return MotecDeviceModule.PowerLink;
                case "E84DGFCE.J.":
                    return MotecDeviceModule.PowerLinkSafety;

                case "E84DGFCF.N.":
                    return MotecDeviceModule.MotecTcpIp;
                case "E84DGFCF.J.":
                    return MotecDeviceModule.MotecTcpIpSafety;

                // Any string not listed above, including one that passes Is8400Motec, maps to
                // None.
                default:
                    return MotecDeviceModule.None;
            }
        }

        /// <summary>
        /// If the module is safety module
        /// </summary>
        /// <param name="encodedType"></param>
        /// <returns></returns>
        public static bool IsMotecSafetyModule(string encodedType)
        {
            // The result is true only for the eight safety kinds listed below. Every other kind,
            // None included, gives false.
            MotecDeviceModule module = GetDeviceModuleForMotec(encodedType);

            // For example, "E84DGFCT.J." maps to EtherCatSafety and returns true. "E84DGFCT.N."
            // maps to EtherCat and returns false, and so does an unknown string, which maps to
            // None.
            switch (module)
            {
                case MotecDeviceModule.AsiSafety:
                case MotecDeviceModule.CanSafety:
                case MotecDeviceModule.EtherCatSafety:
                case MotecDeviceModule.EtherNetSafety:
                case MotecDeviceModule.ProfibusSafety:
                case MotecDeviceModule.ProfinetSafety:
                case MotecDeviceModule.PowerLinkSafety:
                case MotecDeviceModule.MotecTcpIpSafety:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the device module for given device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>Matched motec module</returns>
        public static MotecDeviceModule GetDeviceModuleForMotecOem(IDevice device)
        {
            // The OEM encoded type comes from the device's own LXD pattern, not from a slot.
            string encodedType = GetDeviceModuleEncodedTypeForMotecOem(device);

            // Both null and empty strings skip the switch and return None directly.
            if (!string.IsNullOrEmpty(encodedType))
            {
                return GetDeviceModuleForMotec(encodedType);
            }

            return MotecDeviceModule.None;
        }

        /// <summary>
        /// Gets the encoded type of the device module for given device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>Encoded type of the matched motec module</returns>
        public static string GetDeviceModuleEncodedTypeForMotecOem(IDevice device)
        {
            // A missing LXD service makes the result null, which GetDeviceModuleForMotecOem turns
            // into None.
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if (lxdDescriptionManager == null)
            {
                return null;
            }

            // Reads the LXD of the device itself. The slot-based lookups read the LXD of a module
            // instead.
            DorsaVo.LXDDevice lxd = lxdDescriptionManager.GetLxd(device);

            // Each link in the identity chain is checked before CodeValuePatterns is read, and a
            // break anywhere returns null.
            if (lxd != null && lxd.Identity != null && lxd.Identity.LanrovelSoftwareIdentification != null)
            {
                // The first pattern with Code 203 and SubCode 3 wins, and any later matching
                // patterns are ignored. If no pattern matches, the result is null.
                foreach (LXDCodeValuePattern pattern in lxd.Identity.LanrovelSoftwareIdentification.CodeValuePatterns)
                {
                    if (pattern.Code == 203 && pattern.SubCode == 3)
                    {
                        return pattern.Pattern;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the device module for given device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>Matched motec module</returns>
        public static MotecDeviceModule GetDeviceModuleForMotec(IDevice device)
        {
            // OEM devices are resolved only through the pattern on their own LXD. If that gives
            // None, there is no fallback to the communication module slot below.
            if (Is8400MotecOem(device))
            {
                return GetDeviceModuleForMotecOem(device);
            }

            // Non-OEM path: the module is looked up through the slot and module services.
            IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();

            if (deviceModuleManager == null)
            {
                return MotecDeviceModule.None;
            }

            // Uses the same slot name as GetCommunicationModuleForProtec(IDevice). A null slot
            // returns None.
            ISlot slot = deviceModuleManager.GetSlot(device, "Slot_CommunicationModule");

            if (slot == null)
            {
                return MotecDeviceModule.None;
            }

            // A null module for the slot returns None before any LXD lookup takes place.
            IDeviceModule deviceModule = deviceModuleManager.GetDeviceModule(slot);

            if (deviceModule == null)
            {
                return MotecDeviceModule.None;
            }

            // A null LXD service returns None.
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if (lxdDescriptionManager == null)
            {
                return MotecDeviceModule.None;
            }

            // Reads the LXD of the module in the slot, not of the device.
            DorsaVo.LXDDeviceModuleBase lxd = lxdDescriptionManager.GetLxd(deviceModule);

            if (lxd != null && lxd.Identity != null && lxd.Identity.LanrovelSoftwareIdentification != null)
            {
                // The module's encoded type goes through the same exact-match switch used for OEM
                // patterns, so it must match one of those strings character for character.
                return GetDeviceModuleForMotec(lxd.Identity.LanrovelSoftwareIdentification.EncodedType);
            }

            return MotecDeviceModule.None;
        }
        
        /// <summary>
        /// Gets the device module for given encoded type
        /// </summary>
        /// <param name="encodedType">Encoded type</param>
        /// <returns>Matched Protec communicaton module</returns>
        public static ProtecCommunicationModule GetCommunicationModuleForProtec(string encodedType)
        {
            // Exact, case-sensitive match against three codes; every other value, including null,
            // gives None.
            switch (encodedType)
            {
                case "E84DFYEO":
                    return ProtecCommunicationModule.EtherNetIp;
                case "E84DFYPM":
                    return ProtecCommunicationModule.Profibus;
                case "E84DFYER":
                    return ProtecCommunicationModule.Profinet;

                default:
                    return ProtecCommunicationModule.None;
            }
        }

        /// <summary>
        /// Gets the device module for given device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>Matched Protec communicaton module</returns>
        public static ProtecCommunicationModule GetCommunicationModuleForProtec(IDevice device)
        {
            // Follows the same slot, module and LXD chain as the non-OEM Motec path, but has no
            // OEM branch.
            IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();

            if (deviceModuleManager == null)
            {
                return ProtecCommunicationModule.None;
            }

            // Reads the communication module slot; a null slot gives None.
            ISlot slot = deviceModuleManager.GetSlot(device, "Slot_CommunicationModule");

            if (slot == null)
            {
                return ProtecCommunicationModule.None;
            }

            // A null module in the slot gives None.
            IDeviceModule deviceModule = deviceModuleManager.GetDeviceModule(slot);

            if (deviceModule == null)
            {
                return ProtecCommunicationModule.None;
            }

            // A null LXD service gives None.
            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if (lxdDescriptionManager == null)
            {
                return ProtecCommunicationModule.None;
            }

            DorsaVo.LXDDeviceModuleBase lxd = lxdDescriptionManager.GetLxd(deviceModule);

            if (lxd != null && lxd.Identity != null && lxd.Identity.LanrovelSoftwareIdentification != null)
            {
                // The module's encoded type is mapped by the exact-match switch of the string
                // overload.
                return GetCommunicationModuleForProtec(lxd.Identity.LanrovelSoftwareIdentification.EncodedType);
            }

            return ProtecCommunicationModule.None;
        }

        /// <summary>
        /// Gets the device module for given encoded type
        /// </summary>
        /// <param name="encodedType">Encoded type</param>
        /// <returns>Matched Protec safety module</returns>
        public static ProtecSafetyModule GetSafetyModuleForProtec(string encodedType)
        {
            // Matches the same three codes as GetCommunicationModuleForProtec(string), again
            // exactly and case-sensitively. For example, "E84DFYPM" gives SafetyOption20 here and
            // Profibus there.
            switch (encodedType)
            {
                case "E84DFYEO":
                    return ProtecSafetyModule.SafetyOption10;
                case "E84DFYPM":
                    return ProtecSafetyModule.SafetyOption20;
                case "E84DFYER":
                    return ProtecSafetyModule.SafetyOption30;

                default:
                    return ProtecSafetyModule.None;
            }
        }

        /// <summary>
        /// Gets the device module for given device
        /// </summary>
        /// <param name="device">device</param>
        /// <returns>Matched Protec safety module</returns>
        public static ProtecSafetyModule GetSafetyModuleForProtec(IDevice device)
        {
            // Uses the same chain as the communication lookup; a missing service returns None.
            IDeviceModuleManager deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>();

            if (deviceModuleManager == null)
            {
                return ProtecSafetyModule.None;
            }

            // Reads "Slot_SafetyModule" rather than the communication slot, which is the only
            // difference from GetCommunicationModuleForProtec(IDevice).
            ISlot slot = deviceModuleManager.GetSlot(device, "Slot_SafetyModule");

            if (slot == null)
            {
                return ProtecSafetyModule.None;
            }

            // An empty result for the safety slot returns None.
            IDeviceModule deviceModule = deviceModuleManager.GetDeviceModule(slot);

            if (deviceModule == null)
            {
                return ProtecSafetyModule.None;
            }

            ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

            if (lxdDescriptionManager == null)
            {
                return ProtecSafetyModule.None;
            }

            // Reads the LXD of the module in the safety slot.
            DorsaVo.LXDDeviceModuleBase lxd = lxdDescriptionManager.GetLxd(deviceModule);

            if (lxd != null && lxd.Identity != null && lxd.Identity.LanrovelSoftwareIdentification != null)
            {
                // The module's encoded type is mapped by the safety switch of the string overload.
                return GetSafetyModuleForProtec(lxd.Identity.LanrovelSoftwareIdentification.EncodedType);
            }

            return ProtecSafetyModule.None;
        }
    }
}
