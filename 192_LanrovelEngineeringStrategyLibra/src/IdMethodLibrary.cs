using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.SystemFacade.Identification;
using Lanrovel.Engineering.Lxd.Common;
using Lanrovel.Engineering.Lxd.Code;
using Lanrovel.Engineering.Lxd.Object;
using Lanrovel.Engineering.Parameter.Contracts.Codes;
using Lanrovel.Model.Device;

using LString = Lanrovel.Engineering.Strings.StringsLibrary;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Provides methods for the device identification.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    internal class IdMethodLibrary
    {
        private const string Subclass = "SubClass";
        private const string MotecM1M3 = "M1-M3";
        private const string MotecM4 = "M4";
        private const string Vector = "vector";

        private IdMethodLibrary()
        { }

        /// <summary>
        /// The online version string can contain additional suffix after the commas.
        /// e.g. V06.02.07.00_7
        /// The "_7" is the suffix.
        /// This method parses the online version string to a System Version.
        /// </summary>
        /// <param name="onlineVersionString">Version string from the controller.</param>
        /// <returns>Returns null if convert failed.</returns>
        internal static Version ParseOnlineVersionString(string onlineVersionString)
        {
            if (string.IsNullOrEmpty(onlineVersionString))
            {
                return null;
            }

            string[] versionStrings = onlineVersionString.Split('.');

            string major = versionStrings[0];
            // A leading 'V' (either case) is removed only from the major part.
            if (major.StartsWith("V", StringComparison.OrdinalIgnoreCase))
            {
                major = major.Substring(1);
            }

            string minor = "0";
            if (versionStrings.Length > 1)
            {
                minor = versionStrings[1];
            }

            string patch = "0";
            if (versionStrings.Length > 2)
            {
                patch = versionStrings[2];
            }

            string revision = "0";
            if (versionStrings.Length > 3)
            {
                revision = versionStrings[3];
            }

            // A non-numeric major, minor or patch part rejects the whole string. Only the revision
            // falls back to 0.
            int majorInt;
            if (!int.TryParse(major, out majorInt))
            {
                return null;
            }

            int minorInt;
            if (!int.TryParse(minor, out minorInt))
            {
                return null;
            }

            int patchInt;
            if (!int.TryParse(patch, out patchInt))
            {
                return null;
            }

            int revisionInt;
            if (!int.TryParse(revision, out revisionInt))
            {
                revisionInt = 0;
            }

            // A negative number parsed above makes the Version constructor throw
            // ArgumentOutOfRangeException instead of returning null.
            return new Version(majorInt, minorInt, patchInt, revisionInt);
        }

        /// <summary>
        /// Validate firmware type key and version.
        /// </summary>
        /// <param name="onlineFwTypeKey">The firmware type key read from the device.</param>
        /// <param name="onlineFwVersion">The firmware version read from the device.</param>
        /// <param name="lxd">The lxd of the device</param>
        /// <returns>Returns true if the firmware is compatible. False otherwise.</returns>
        internal static bool CheckFwTypeKeyAndVersion(
            string onlineFwTypeKey,
            string onlineFwVersion,
            LXD lxd)
        {
            if (lxd == null
                || lxd.Device == null
                || lxd.Device.Identity == null
                || lxd.Device.Identity.LanrovelSoftwareIdentification == null)
            {
                return false;
            }

            if (onlineFwTypeKey == null)
            {
                return false;
            }

            // Prefix comparison, ignoring case. An empty EncodedType accepts any online key.
            if (!onlineFwTypeKey.StartsWith(lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Version in der LXDBeschreibung im alten Format (x.y) im Device ist es im 4 Digit format. deshalb reicht das kleiner Version zwichen vergleichen nicht aus

            return IsCompatibleFirmwareVersion(onlineFwVersion, lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion);
        }

        /// <summary>
        /// Firmware version string can have an arbitrarily number of minor levels.
        /// Needs to be parsed into System.Version and compared to compilation version.
        /// </summary>
        /// <param name="onlineVersionString">Version string from the controller.</param>
        /// <param name="descriptionVersion">Version that comes from the compiled descriptions.</param>
        /// <returns>True, if compatible.</returns>
        internal static bool IsCompatibleFirmwareVersion(string onlineVersionString, System.Version descriptionVersion)
        {
            if (string.IsNullOrEmpty(onlineVersionString))
            {
                return false;
            }

            System.Version onlineVersion = ParseOnlineVersionString(onlineVersionString);
            if (onlineVersion == null)
            {
                return false;
            }

            // Firmware compatible if higher
            if (onlineVersion < descriptionVersion)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check the EKZ from drive controller and drive modules.
        /// </summary>
        /// <param name="ekzOnlineValue">Ekz from online device.</param>
        /// <param name="lxdIdentity">Identity section from lxd element.</param>
        /// <returns>True if compatible.</returns>
        internal static bool CheckEkz(string ekzOnlineValue, LXDIdentity lxdIdentity)
        {
            if (lxdIdentity == null || lxdIdentity.LanrovelSoftwareIdentification == null)
            {
                return false;
            }

            // Check the EKZ
            if (ekzOnlineValue == null || ekzOnlineValue.Length != 14)
            {
                return false;
            }

            // Positions 3..8 (6 characters) carry the encoded type. The fixed 14-character length
            // checked above keeps all Substring calls in range.
            if (ekzOnlineValue.Substring(3, 6) != lxdIdentity.LanrovelSoftwareIdentification.EncodedType) // Type
            {
                return false;
            }

            // Check device variant identification if existing
            string lxdDeviceVariant = ekzOnlineValue.Substring(11, 2);
            string onlDeviceVariant = lxdIdentity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant");
            if (!string.IsNullOrEmpty(onlDeviceVariant))
            {
                if (onlDeviceVariant != lxdDeviceVariant)
                {
                    return false;
                }
            }

            // Software version
            Version version = GetVersionFromEkz(ekzOnlineValue);
            if (version == null)
            {
                return false;
            }

            // compare with LXD version
            // Firmware compatible if higher
            if (version < lxdIdentity.LanrovelSoftwareIdentification.TypedVersion)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets version string from ekz.
        /// Format V##_##
        /// Number9 = Software version
        /// Number10 = Subversion
        /// Number 1-7 = type
        /// 3-4 Type
        /// 11-12 Extra
        /// 13-14 Language
        /// </summary>
        /// <param name="ekzOnlineValue">The ekz value from device</param>
        /// <returns>The version (x.y) </returns>
        internal static Version GetVersionFromEkz(string ekzOnlineValue)
        {
            // Check the EKZ
            string majorAsString = ekzOnlineValue.Substring(9, 1);
            string minorAsString = ekzOnlineValue.Substring(10, 1);
            int major;
            if (!int.TryParse(majorAsString, out major))
            {
                return null;
            }

            int minor;
            if (!int.TryParse(minorAsString, out minor))
            {
                return null;
            }

            return new Version(major, minor, 0, 0);
        }

        /// <summary>
        /// Checks the code value patterns.
        /// </summary>
        /// <param name="connection">The connection object.</param>
        /// <param name="onlineIdentification">The online identification interface.</param>
        /// <param name="lxdLanrovelSoftwareIdentification">The LXD lanrovel software identification object.</param>
        /// <returns>
        /// True, if all code value patterns match or no code value pattern was defined.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        internal static bool CheckCodeValuePatterns(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // firmware compatible if no code selector is defined
            if (lxdLanrovelSoftwareIdentification.CodeValuePatterns.Count == 0)
            {
                return true;
            }

            bool fwCompatible = true;
            foreach (LXDCodeValuePattern codeValuePattern in lxdLanrovelSoftwareIdentification.CodeValuePatterns)
            {
                // first we need the online value
                string onlineValue = null;
                IResult<ParameterId, string> readresult;

                // Read the string value (loop over the subcodes if necessare)
                readresult = onlineIdentification.ReadString(connection, new CodeId(codeValuePattern.Code, codeValuePattern.SubCode));

                // A failed read of any code other than 2113.0 leaves onlineValue null, and the
                // loop stops with false below.
                if (readresult.HasError)
                {
                    // Reading the string code 2113.0 is NOT POSSIBLE, if the project name has more than 26 characters
                    if (codeValuePattern.Code == 2113 && codeValuePattern.SubCode == 0)
                    {
                        // The fallback reads subcodes 1..13 of code 2114 as 4-byte integers,
                        // giving up to 52 ASCII characters.
                        onlineValue = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 2114, 1, 13);
                    }
                }
                else
                {
                    onlineValue = readresult.ResultObject;
                }

                // An empty or unreadable value counts as a mismatch and stops the loop, so later
                // patterns are not read.
                if (string.IsNullOrEmpty(onlineValue))
                {
                    // To be secure here...
                    fwCompatible = false;
                    break;
                }

                // Now search the regular expression pattern
                Regex r = new Regex(codeValuePattern.Pattern);

                // Check the regular expression pattern
                fwCompatible = r.IsMatch(onlineValue);
                // All patterns must match; the first mismatch ends the check.
                if (!fwCompatible)
                {
                    break;
                }
            }

            return fwCompatible;
        }

        /// <summary>
        /// Checks the object value patterns.
        /// </summary>
        /// <param name="connection">The connection object.</param>
        /// <param name="onlineIdentification">The online identification interface.</param>
        /// <param name="lxdLanrovelSoftwareIdentification">The LXD lanrovel software identification object.</param>
        /// <returns>
        /// True, if all object value patterns match or no object value pattern was defined.
        /// </returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Reviewed. Suppression is OK here.")]
        internal static bool CheckObjectValuePatterns(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // firmware compatible if no object selector is defined
            if (lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return true;
            }

            bool fwCompatible = true;
            foreach (LXDObjectValuePattern objectValuePattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                // first we need the online value
                var readresult = onlineIdentification.ReadString(connection, new IndexId(objectValuePattern.Index, objectValuePattern.SubIndex));
                // A failed read sets the result to false and stops the loop.
                if (readresult.HasError)
                {
                    fwCompatible = false;
                    break;
                }

                string onlineValue = readresult.ResultObject;
                if (string.IsNullOrEmpty(onlineValue))
                {
                    // To be secure here...
                    fwCompatible = false;
                    break;
                }

                // Now search the regular expression pattern
                Regex r = new Regex(objectValuePattern.Pattern);

                // Check the regular expression pattern
                fwCompatible = r.IsMatch(onlineValue);
                if (!fwCompatible)
                {
                    break;
                }
            }

            return fwCompatible;
        }

        /// <summary>
        /// Checks the drive controller sub internalClass.
        /// </summary>
        /// <param name="connection">The connection object.</param>
        /// <param name="onlineIdentification">The online identification interface.</param>
        /// <param name="lxdLanrovelSoftwareIdentification">LXD software identification.</param>
        /// <returns>True if the identification was successfull.</returns>
        internal static bool CheckSubClass(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            string lxdSubClass = lxdLanrovelSoftwareIdentification.GetPropertyValue(Subclass);
            // Without a SubClass property the method returns false, so descriptions without a
            // subclass never match here.
            if (string.IsNullOrEmpty(lxdSubClass))
            {
                // Fw is for 93XX subClass and 82XX have no subclass
                // Therefor there is no subclass information in base description defined.
                return false;
            }

            // Request device ready info(Service function for devices without application software with option for reset with 0x92fa)
            CodeId codeId = new CodeId(308, 0);
            // The value 23000 written here selects what code 309 returns next, so this write must
            // happen before the read of code 309.
            IResult result = onlineIdentification.WriteInt(connection, codeId, 23000);

            if (result.HasError)
            {
                return false;
            }

            // The 9300M_ device answers here with
            // 0: device ready => range fulfilled => 0x5fb8 = 23000 was written into code 308
            //
            // Other 9300 devices answer here inside 0x59a0 to 0x5ea6
            // In case of valid firmware the device answer with 0xbd50 --> Initalization in progress
            //
            // Completely different answer here:
            // In case the firmware is missing on 9300 / 9400 / 9340 devices code 315 answers with 0x5fb8
            //
            // In case of 9300 codev reatd 315 in case of being on bootloader level answers with
            // 0xEA62 Fehler aufgetreten. This is also an indication that the device is on bootloading level.
            //
            // In case of 822X the devices answers with
            // 9: state range => 0xfd46 = 23000 was written into code 308
            //
            // In case of 93XX the device answer with 0xbd50 --> Initalization in progress
            // In case of 82XX the device answer with 0xb228 = 45608 (Factory safe mode)
            //
            CodeId codeId2 = new CodeId(309, 0);
            IResult<ParameterId, int> result2 = onlineIdentification.ReadInt(connection, codeId2);
            if (result2.HasError)
            {
                return false;
            }

            // Scales the raw code 309 value down by 10000 and keeps only bits 8..15 of the
            // quotient. Example: 23000000 / 10000 = 2300 (0x08FC), masked to 0x0800, which matches
            // none of the listed states.
            int code309Value = ((result2.ResultObject / 10000) & 0xFF00);
            // 9300M_ with bootstate allow description check
            if (code309Value == 0x0100 || code309Value == 0x0500 || code309Value == 0x1400)
            {
                // In this case we have a 9300M device
                // Device Type
                CodeId controllerTypeId = new CodeId(93, 0);
                IResult<ParameterId, int> result3 = onlineIdentification.ReadInt(connection, controllerTypeId);
                if (result3.HasError)
                {
                    return false;
                }

                switch (result3.ResultObject)
                {
                    case 551:
                    case 751:
                    case 152:
                    case 222:
                    case 251:
                    case 371:

                        // In this case we have as default device
                        return (lxdSubClass.Equals(IdMethodLibrary.MotecM1M3));
                    case 302:
                    case 402:
                    case 552:
                    case 752:
                        // In this case we have a MotecM4
                        return (lxdSubClass.Equals(IdMethodLibrary.MotecM4));
                    // Any other type number on a device in one of these states is treated as a
                    // vector description.
                    default:

                        // In this case we have a 9300M with description for Vector
                        return (lxdSubClass.Equals(IdMethodLibrary.Vector));
                }
            }

            // Reached when code 309 is in none of the three states, whatever code 93 would report.
            return (lxdSubClass.Equals(IdMethodLibrary.Vector));
        }

        /// <summary>
        /// Gets the firmware version of off module Product key codes. APC at (code 1801, 1802, etc.)
        /// </summary>
        /// <param name="codeId">The ekz code ... 1801, 1802, etc.</param>
        /// <param name="connection">The connection to read the codes from.</param>
        /// <param name="onlineIdentification">The online identification object (from plugin).</param>
        /// <returns>Returns the firmware version or null if reading failed or description is corrupt.</returns>
        internal static System.Version GetModuleFirmwareversion(
            CodeId codeId,
            IConnection connection,
            IOnlineIdentification onlineIdentification)
        {
            string ekzOnlineValue;

            // Read the string value (loop over the subcodes if necessare)
            IResult<ParameterId, string> result = onlineIdentification.ReadString(connection, codeId);
            // A failed or empty string read falls back to four integer subcodes at code + 2, which
            // gives at most 16 characters.
            if (result.HasError || string.IsNullOrEmpty(result.ResultObject))
            {
                ekzOnlineValue = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, codeId.Code + 2, 1, 4);
            }
            else
            {
                ekzOnlineValue = result.ResultObject;
            }

            // Only a 14-character EKZ is accepted, matching the layout GetVersionFromEkz expects.
            if (string.IsNullOrEmpty(ekzOnlineValue) || ekzOnlineValue.Length != 14)
            {
                return null;
            }

            // Software version
            Version version = GetVersionFromEkz(ekzOnlineValue);
            return version;
        }

        /// <summary>
        /// Checks if the device is compatible with the device module AIF option.
        /// </summary>
        /// <param name="connection">The connection to the device module.</param>
        /// <param name="onlineIdentification">The online identification object of the device module.</param>
        /// <param name="lxdDescriptionManager">The LXD description manager.</param>
        /// <param name="deviceModuleDescription">The device module to check.</param>
        /// <returns>True if the device is compatible with the device module AIF option.</returns>
        internal static bool IsCompatibleAif(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            ILxdDescriptionManager lxdDescriptionManager,
            IDeviceModuleDescription deviceModuleDescription)
        {
            string ekzOnlineValue;

            // Read the string value (loop over the subcodes if necessare)
            var result = onlineIdentification.ReadString(connection, new CodeId(1810, 0));
            if (result.HasError || string.IsNullOrEmpty(result.ResultObject))
            {
                ekzOnlineValue = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 1812, 1, 4);
            }
            else
            {
                ekzOnlineValue = result.ResultObject;
            }

            // Length is not checked here; CheckEkz rejects anything that is not 14 characters.
            if (string.IsNullOrEmpty(ekzOnlineValue))
            {
                return false;
            }

            LXDDeviceModuleBase aif = lxdDescriptionManager.GetLxdElement(deviceModuleDescription) as LXDDeviceModuleBase;
            if (aif == null)
            {
                return false;
            }

            if (!IdMethodLibrary.CheckEkz(ekzOnlineValue, aif.Identity))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the device is compatible with the device module FIF option.
        /// </summary>
        /// <param name="connection">The connection to the device module.</param>
        /// <param name="onlineIdentification">The online identification object of the device module.</param>
        /// <param name="lxdDescriptionManager">The LXD description manager.</param>
        /// <param name="deviceModuleDescription">The device module to check.</param>
        /// <returns>True if the device is compatible with the device module FIF option.</returns>
        internal static bool IsCompatibleFif(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            ILxdDescriptionManager lxdDescriptionManager,
            IDeviceModuleDescription deviceModuleDescription)
        {
            string ekzOnlineValue;

            // Read the string value (loop over the subcodes if necessare)
            var result = onlineIdentification.ReadString(connection, new CodeId(1500, 0));
            if (result.HasError || string.IsNullOrEmpty(result.ResultObject))
            {
                ekzOnlineValue = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 1502, 1, 4);
            }
            else
            {
                ekzOnlineValue = result.ResultObject;
            }

            // Length is not checked here; CheckEkz rejects anything that is not 14 characters.
            if (string.IsNullOrEmpty(ekzOnlineValue))
            {
                return false;
            }

            LXDDeviceModuleBase fif = lxdDescriptionManager.GetLxdElement(deviceModuleDescription) as LXDDeviceModuleBase;
            if (fif == null)
            {
                return false;
            }

            if (!IdMethodLibrary.CheckEkz(ekzOnlineValue, fif.Identity))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the EKZ from device.
        /// </summary>
        /// <param name="connection">The connection to the device.</param>
        /// <param name="onlineIdentification">The online identification object of the device module.</param>
        /// <returns>the Ekz.</returns>
        internal static string ReadEkz(
            IConnection connection,
            IOnlineIdentification onlineIdentification)
        {
            string ekzOnlineValue;

            // Read the string value (loop over the subcodes if necessare)
            var result = onlineIdentification.ReadString(connection, new CodeId(200, 0));
            // Unlike the module variants, the value is returned without a length check. It can be
            // null if the fallback read fails.
            if (result.HasError || string.IsNullOrEmpty(result.ResultObject))
            {
                ekzOnlineValue = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 202, 1, 4);
            }
            else
            {
                ekzOnlineValue = result.ResultObject;
            }

            return ekzOnlineValue;
        }

        /// <summary>
        /// Gets the string value from the given sub codes (e.g. option code 1202).
        /// </summary>
        /// <param name="connection">The connection to device.</param>
        /// <param name="onlineIdentification">The online identification interface.</param>
        /// <param name="code">The option/device module/plc code.</param>
        /// <param name="startSubCode">The 1. sub code to search on option, etc.</param>
        /// <param name="endSubCode">The last sub code to search on option, etc.</param>
        /// <returns>Returns the controller type EKZ or null if an error occurred.</returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Reviewed. Suppression is OK here.")]
        internal static string GetStringValueFromIntegerSubCodes(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            int code,
            int startSubCode,
            int endSubCode)
        {
            string str = "";
            // Bytes above 0x7F become '?' when decoded with ASCIIEncoding.
            ASCIIEncoding serializer = new ASCIIEncoding();

            for (int i = startSubCode; i <= endSubCode; i++)
            {
                CodeId codeId = new CodeId(code, i);
                IResult<ParameterId, int> writeResult = onlineIdentification.ReadInt(connection, codeId);
                // Any failed subcode discards everything read so far and returns null.
                if (writeResult.HasError)
                {
                    return null;
                }

                // Calculate ekz from device
                byte[] ekzBuffer = BitConverter.GetBytes(writeResult.ResultObject);

                // Convert bytes to string and add to result buffer
                str += serializer.GetString(ekzBuffer);
            }

            // Only trailing NUL padding is removed; NULs inside the string stay.
            while (str.EndsWith("\0", StringComparison.OrdinalIgnoreCase))
            {
                str = str.Remove(str.Length - 1);
            }

            return str;
        }

        /// <summary>
        /// Checks for 82/93 devices the device type and the firmware type key.
        /// </summary>
        /// <param name="connection">The connection object.</param>
        /// <param name="onlineIdentification">The online identification interface.</param>
        /// <param name="lxdIdentity">The identity object of the drive controller.</param>
        /// <returns>True if the device or firmware type key is compatible to the lanrovel description.</returns>
        internal static bool Check82009300Specific(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            LXDIdentity lxdIdentity)
        {
            // Find best suitable lanrovel description

            // First: Test the device type
            IResult<ParameterId, int> deviceTypeResult = onlineIdentification.ReadInt(connection, new CodeId(93, 0));
            if (deviceTypeResult.HasError)
            {
                return false;
            }

            var deviceType = deviceTypeResult.ResultObject.ToString(CultureInfo.InvariantCulture);
            string deviceVariant = lxdIdentity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant");

            // plausibility check if the device type matches
            if (deviceType.StartsWith("93", StringComparison.OrdinalIgnoreCase))
            {
                if (!lxdIdentity.LanrovelSoftwareIdentification.EncodedType.StartsWith("9300", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                // SW Version 9300 (Begin) :
                IResult<ParameterId, int> versionResult9300Begin = onlineIdentification.ReadInt(connection, new CodeId(99, 0));
                if (versionResult9300Begin.HasError)
                {
                    return false;
                }

                // Check for device 93XX: the quotient is compared as a decimal number with the
                // description's major.minor, so 1.09 ranks below 1.1.
                var typedVersion = lxdIdentity.LanrovelSoftwareIdentification.TypedVersion;
                if (typedVersion != null && Convert.ToDecimal(Convert.ToDouble(versionResult9300Begin.ResultObject) / Convert.ToDouble(10000)) < decimal.Parse(typedVersion.Major.ToString(CultureInfo.InvariantCulture) + "." + typedVersion.Minor.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture))
                {
                    //Type changed inside the major version
                    return false;
                }

                // MD 4.0:		(9300M_   / 9300MV / 9300MH / 9300MA)
                // Product Key 30 = FARM Vector field oriented control software for Smart Motor FIF
                // or
                // Product Key 8 = PMSM field oriented control software
                // BUT sw compatibility not bound to a version
                IResult<ParameterId, string> result = onlineIdentification.ReadString(connection, new CodeId(1302, 30));
                if (!result.HasError)
                {
                    // Smart Motor
                    return string.IsNullOrEmpty(deviceVariant) || lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300M_") && deviceVariant.Equals("20");
                }
                else
                {
                    result = onlineIdentification.ReadString(connection, new CodeId(1316, 8));
                    if (!result.HasError)
                    {
                        // FAN IP50 no control
                        return string.IsNullOrEmpty(deviceVariant) || lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300M_") && deviceVariant.Equals("60");
                    }
                    else
                    {
                        result = onlineIdentification.ReadString(connection, new CodeId(148, 0));
                        if (!result.HasError)
                        {
                            // unified device
                            result = onlineIdentification.ReadString(connection, new CodeId(1400, 0));
                            if (result.HasError)
                            {
                                // next step for PMSM identification --> is single device -->  check on M_06
                                return string.IsNullOrEmpty(deviceVariant) || lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300MV") && deviceVariant.Equals("00");
                            }
                            else
                            {
                                // Maybe FAN --> is single device -->  check on M_06
                                return string.IsNullOrEmpty(deviceVariant) || lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300MH") && deviceVariant.Equals("10");
                            }
                        }
                        else
                        {
                            // Check for M_XX is not unified device
                            result = onlineIdentification.ReadString(connection, new CodeId(102, 0));
                            // A successful read of code 102 rejects the description; only its
                            // failure goes on to the next probes.
                            if (!result.HasError)
                            {
                                return false;
                            }
                            else
                            {
                                // Index 1.3.0.0 (Product native operands) typo from 9300 design... there is no opterator for 82XX
                                result = onlineIdentification.ReadString(connection, new CodeId(1300, 0));
                                if (!result.HasError)
                                {
                                    // Unlike the other branches, this one does not check the
                                    // encoded type, only the variant.
                                    return string.IsNullOrEmpty(deviceVariant) || deviceVariant.Equals("40");
                                }
                                else
                                {
                                    // Check Index 7.2.5.0  0x725
                                    result = onlineIdentification.ReadString(connection, new CodeId(725, 0));
                                    if (!result.HasError)
                                    {
                                        return string.IsNullOrEmpty(deviceVariant) || lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300M_") && deviceVariant.Equals("00");
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.StartsWith("82", StringComparison.OrdinalIgnoreCase))
            {
                // Read 82XX version
                // (0.0.0.0 == invalid version)
                Version deviceVersion = new Version(0, 0, 0, 0);

                // O.K. We have a device 82XX
                string device82XXType = null;

                // Device type from controller
                if (deviceType.StartsWith("820", StringComparison.OrdinalIgnoreCase)) // S500
                {
                    // Set typ to 8200
                    device82XXType = "8200M_";

                    // Check Version
                    IResult<ParameterId, int> result820 = onlineIdentification.ReadInt(connection, new CodeId(120, 0));
                    if (result820.HasError)
                    {
                        deviceVersion = new Version(1, 1, 0, 0);
                    }
                    else
                    {
                        deviceVersion = new Version(1, 2, 0, 0);
                    }
                }
                else if (deviceType.StartsWith("821", StringComparison.OrdinalIgnoreCase)) // PLC
                {
                    // Set typ to 8210
                    device82XXType = "8210M_";

                    // Check Version
                    IResult<ParameterId, int> result821 = onlineIdentification.ReadInt(connection, new CodeId(70, 0));
                    if (result821.HasError)
                    {
                        IResult<ParameterId, int> result8212nd = onlineIdentification.ReadInt(connection, new CodeId(127, 0));
                        if (result8212nd.HasError)
                        {
                            deviceVersion = new Version(2, 1, 0, 0);
                        }
                        else
                        {
                            // Second product version of the 8210
                            deviceVersion = new Version(2, 2, 0, 0);
                        }
                    }
                    else
                    {
                        deviceVersion = new Version(3, 0, 0, 0);
                    }
                }
                else if (deviceType.StartsWith("822", StringComparison.OrdinalIgnoreCase)) // S600
                {
                    // Set typ to 8220
                    device82XXType = "8220M_";

                    // Check Version. If the device type version is >= 2.1 (ctrlIdentify.position) then version is 3.0.0.0
                    IResult<ParameterId, int> result822 = onlineIdentification.ReadInt(connection, new CodeId(70, 0));
                    if (result822.HasError)
                    {
                        deviceVersion = new Version(1, 6, 0, 0);
                    }
                    else
                    {
                        deviceVersion = new Version(3, 0, 0, 0);
                    }
                }
                else if (deviceType.StartsWith("824", StringComparison.OrdinalIgnoreCase)) // P400
                {
                    // Set typ to 8240
                    device82XXType = "8240M_";

                    // Check Version. If the device type version is >= 2.1 (ctrlIdentify.position) then version is 3.0.0.0
                    IResult<ParameterId, int> result824 = onlineIdentification.ReadInt(connection, new CodeId(70, 0));
                    if (result824.HasError)
                    {
                        deviceVersion = new Version(1, 6, 0, 0);
                    }
                    else
                    {
                        deviceVersion = new Version(3, 0, 0, 0);
                    }
                }

                if (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals(device82XXType) &&
                    deviceVersion >= lxdIdentity.LanrovelSoftwareIdentification.TypedVersion)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the PLC project name from device and checks if it matches the project name in online configuration.
        /// </summary>
        /// <param name="connection">The connection to device.</param>
        /// <param name="onlineIdentification">The online identification interface.</param>
        /// <param name="lxdLanrovelSoftwareIdentification">The LXD Lanrovel software identification object.</param>
        /// <returns>True if the project name matches, false otherwise.</returns>
        internal static bool ReadAndCheckPLCProjectName(
            IConnection connection,
            IOnlineIdentification onlineIdentification,
            LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // Read the truth
            string configProjectName = lxdLanrovelSoftwareIdentification.GetPropertyValue("ProjectName");
            // Only a missing property skips the check; an empty ProjectName is still compared.
            if (configProjectName == null)
            {
                // none defined --> nothing to check
                return true;
            }

            // Read the device name
            string plcProjectName = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 2114, 1, 13);
            if (plcProjectName == null)
            {
                return false;
            }

            // The fallback string is at most 52 characters (13 subcodes × 4), so the cut to 50 can
            // drop the last two.
            if (plcProjectName.Length > 50)
            {
                plcProjectName = plcProjectName.Substring(0, 50);
            }

            // return success
            if (plcProjectName.Equals(configProjectName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks whether the device is 8201 or 9301
        /// </summary>
        /// <param name="ekz">Contains the Ekz of the device</param>
        /// <returns>True, if device is a GD device with Plc</returns>
        internal static bool IsGlobalDriveDeviceWithPLC(string ekz)
        {
            // The caller must pass at least 8 characters, or indexing throws
            // IndexOutOfRangeException. Only character 7 ('i' or 'I') decides.
            if (ekz[7].Equals('i') || ekz[7].Equals('I'))
            {
                return true;
            }

            return false;
        }
    }
}
