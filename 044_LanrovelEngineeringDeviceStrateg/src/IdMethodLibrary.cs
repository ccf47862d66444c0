using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services.Identification;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.DeviceStrategies.Strategies
{
    /// <summary>
    /// Class for the helper library functions used for idMethod.
    /// </summary>
    public class IdMethodLibrary
    {
        #region Constants

        /// <summary>
        /// Value of the "SubClass" property in the LXD identification; CheckSubClass compares the
        /// detected module kind against it.
        /// </summary>
        private const string Subclass = "SubClass";
        private const string MotecM1M3 = "M1-M3";
        private const string MotecM4 = "M4";
        private const string Vector = "vector";

        #endregion Constants

        #region Constructor
        /// <summary>
        /// The constructor is private and every member is static, so the class is only used through
        /// its static helpers.
        /// </summary>
        private IdMethodLibrary()
        {
        }
        #endregion Constructor

        /// <summary>
        /// Converts the string that contains the version of the online device into an <see cref="Version"/> object.
        /// </summary>
        /// <param name="onlineVersionString">Version string of the online device</param>
        /// <returns>Returns the string containing the version of the online device in an <see cref="Version"/> object. 
        /// If the string cannot be converted into an <see cref="Version"/> object, null is returned.</returns>
        #region ParseOnlineVersionString

        public static System.Version ParseOnlineVersionString(string onlineVersionString)
        {
            // Check the string that contains the version of the online device.
            if (string.IsNullOrEmpty(onlineVersionString))
            {
                return null;
            }

            // Premise: String always looks like XX.YY.ZZ or XX.YY.ZZ.Wl WL returns 0 if String always looks like XX.YY.ZZ
            var firmwareVersionStringArray = onlineVersionString.Split(new char[] {'.'});
            // The Major shall be read from the first part of the firmware string.
            string major = firmwareVersionStringArray[0];
            // A leading "V" on the major part is dropped, so "V01.02.03" and "01.02.03" parse to
            // the same version.
            if (major.StartsWith("V", StringComparison.OrdinalIgnoreCase))
            {
                major = major.Substring(1);
            }

            // The Minor shall be read from the second part of the firmware string.
            string minor = "0";
            if (firmwareVersionStringArray.Length > 1)
            {
                minor = firmwareVersionStringArray[1];
            }

            // The Build shall be read from the third part of the firmware string.
            string build = "0";
            if (firmwareVersionStringArray.Length > 2)
            {
                build = firmwareVersionStringArray[2];
            }

            // The Revision shall be read from the fourth part of the firmware string.
            string revision = "0";
            if (firmwareVersionStringArray.Length > 3)
            {
                revision = firmwareVersionStringArray[3];
            }

            // Integer value for the firmware version of the online device shall be determined.
            int majorIntValue;
            // A major, minor or build part that is not an integer makes the whole string invalid,
            // so null is returned.
            if (!int.TryParse(major, out majorIntValue))
            {
                return null;
            }

            // Integer value for the firmware version of the online device shall be determined.
            int minorIntValue;
            if (!int.TryParse(minor, out minorIntValue))
            {
                return null;
            }

            // Integer value for the firmware version of the online device shall be determined.
            int buildIntValue;
            if (!int.TryParse(build, out buildIntValue))
            {
                return null;
            }

            int revisionIntValue;
            // Unlike the other parts, a revision that is not an integer falls back to 0 instead of
            // failing, so "1.2.3.beta" still gives 1.2.3.0.
            if (!int.TryParse(revision, out revisionIntValue))
            {
                revisionIntValue = 0;
            }

            // Any parts after the fourth are ignored.
            return new Version(majorIntValue, minorIntValue, buildIntValue, revisionIntValue);
        }

        #endregion

        /// <summary>
        /// Method that determines whether the object structure of the object type to be checked includes an LXD
        /// element.
        /// </summary>
        /// <param name="onlineFwTypeKey">the first 6 characters of the firmware type key</param>
        /// <param name="onlineFwVersion">the firmware information copied from the controller</param>
        /// <param name="lxd">The _lxd.</param>
        /// <returns>
        /// 	<c>true</c> if check is successful and device is compatible; <c>false</c> if check fails and is not
        /// compatible.
        /// </returns>
        #region CheckFwTypeKeyAndVersion

        public static bool CheckFwTypeKeyAndVersion(string onlineFwTypeKey, string onlineFwVersion, LXD lxd)
        {
            // A missing description or software identification counts as incompatible, not as an
            // error.
            if (lxd == null || lxd.Device == null || lxd.Device.Identity == null ||
                lxd.Device.Identity.LanrovelSoftwareIdentification == null)
            {
                return false;
            }

            if (onlineFwTypeKey == null)
            {
                return false;
            }

            // Only the start of the online key must equal the encoded type, case-insensitive; any
            // characters after it are not checked.
            if (!onlineFwTypeKey.StartsWith(lxd.Device.Identity.LanrovelSoftwareIdentification.EncodedType,
                                            StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // The online firmware must be at least the description's version; there is no upper
            // bound.
            return IsCompatibleFirmwareVersion(onlineFwVersion, lxd.Device.Identity.LanrovelSoftwareIdentification.TypedVersion);
        }
        #endregion

        /// <summary>
        /// Checks if the actually online firmware in a device is compatible with the version of the Lanrovel descriptor
        /// </summary>
        /// <param name="onlineVersionString">version of Firmware as string in format Vxx.yy.zz.ww</param>
        /// <param name="descriptionVersion">version of lxd description</param>
        /// <returns>
        /// TRUE: onlineVersionString is a valid version and is greater or equal then the value in versionString
        /// FALSE: deviceVersionString can not be converted to a valid version or is lower then the value in versionString
        /// </returns>
        #region IsCompatibleFirmwareVersion

        public static bool IsCompatibleFirmwareVersion(string onlineVersionString, System.Version descriptionVersion)
        {
            // A null or empty version string, or one that does not parse, always means
            // incompatible.
            if (string.IsNullOrEmpty(onlineVersionString))
            {
                return false;
            }

            // get versions of material number
            var versionMaterialNumber = ParseOnlineVersionString(onlineVersionString);

            // check whether the instance of the class Version could be created successfully
            if (versionMaterialNumber == null)
            {
                return false;
            }

            // Check if the material number of the online device comply with the compatibility range defined in the 
            // LXD element 
            if (versionMaterialNumber < descriptionVersion)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Verify if the EKZ value from the online device complies with the LXD Lanrovel Software Identification.
        /// </summary>
        /// <param name="ekzOnlineValue">The EKZ online value.</param>
        /// <param name="lxdIdentity">The Lanrovel Software Identification element of LXD.</param>
        /// <returns><c>True</c>, if the EKZ value from the online device complies with the LXD Lanrovel Software
        /// Identification; otherwise false.</returns>
        public static bool CheckEkz(string ekzOnlineValue, LXDIdentity lxdIdentity)
        {
            // Returns false instead of throwing when the identity or its software identification
            // is missing.
            if (lxdIdentity == null || lxdIdentity.LanrovelSoftwareIdentification == null)
            {
                return false;
            }

            // Check if EKZ value has right length
            if (ekzOnlineValue == null || ekzOnlineValue.Length != 14)
            {
                return false;
            }

            // Check if the device type in ekz value of the online device and in the LXD description matches
            if (ekzOnlineValue.Substring(3, 6) != lxdIdentity.LanrovelSoftwareIdentification.EncodedType)
            {
                return false;
            }

            // Check if the device variant in ekz value of the online device and in the LXD description matches
            var deviceVariant = ekzOnlineValue.Substring(11, 2);
            var deviceVariantFromLxd = lxdIdentity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant");
            // If the description defines no DeviceVariant, any online variant is accepted.
            if (!string.IsNullOrEmpty(deviceVariantFromLxd) && deviceVariantFromLxd != deviceVariant)
            {
                return false;
            }

            // Check if the online device matches compatibility range defined in the LXD element
            var versionMaterialNumber = GetVersionFromEkz(ekzOnlineValue);
            if (versionMaterialNumber == null)
            {
                return false;
            }

            // Only major.minor taken from the EKZ is compared, so the description's build and
            // revision should be 0. Otherwise a device with the same major.minor would fail.
            if (versionMaterialNumber < lxdIdentity.LanrovelSoftwareIdentification.TypedVersion)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to read the version from EKZ
        /// </summary>
        /// <param name="ekzOnlineValue">version information from controller</param>
        /// <returns>version information as Version object, or null if it cannot be parsed</returns>
        public static Version GetVersionFromEkz(string ekzOnlineValue)
        {
            // The caller must supply at least 11 characters, or Substring throws. Each version
            // part is a single digit, so "...45..." gives 4.5.0.0.
            var majorVersionString = ekzOnlineValue.Substring(9, 1);
            var minorVersionString = ekzOnlineValue.Substring(10, 1);
            int majorVersionIntValue;
            if (!int.TryParse(majorVersionString, out majorVersionIntValue))
            {
                return null;
            }

            int minorVersionIntValue;
            if (!int.TryParse(minorVersionString, out minorVersionIntValue))
            {
                return null;
            }

            return new Version(majorVersionIntValue, minorVersionIntValue, 0, 0);
        }

        /// <summary>
        /// Compares online value for code value pattern with the lxd definition
        /// </summary>
        /// <param name="connection"> The connection for reading device</param>
        /// <param name="onlineIdentification"> The online identification for reading device</param>
        /// <param name="lxdLanrovelSoftwareIdentification">The code valuePatterns of LanrovelSoftwareIdentification from LXD</param>
        /// <returns>TRUE if all patterns matched; FALSE if one pattern does not match </returns>
        public static bool CheckCodeValuePatterns(IConnection connection, IOnlineIdentification onlineIdentification, LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            var result = true;
            // An empty pattern list counts as a match.
            if (lxdLanrovelSoftwareIdentification.CodeValuePatterns.Count == 0)
            {
                return result;
            }

            foreach (var codeValuePattern in lxdLanrovelSoftwareIdentification.CodeValuePatterns)
            {
                string codeString = null;
                // Each pattern is read from the device in order. The first read failure, empty
                // value or mismatch stops the loop and gives false.
                var readResult = onlineIdentification.ReadString(connection, new CodeId(codeValuePattern.Code, codeValuePattern.SubCode));
                if (readResult.HasError)
                {
                    // Perform alternative read access for C2113 if direct access fails. In this special case, C2113 shall
                    // be read from C2114.
                    if (codeValuePattern.Code == 2113 && codeValuePattern.SubCode == 0)
                    {
                        // Now, try to read C2113 from C2114.
                        codeString = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 2114, 1, 13);
                    }
                }
                else
                {
                    codeString = readResult.ResultObject;
                }

                if (string.IsNullOrEmpty(codeString))
                {
                    result = false;
                    break;
                }

                // The pattern is built from the description for each call. An invalid pattern
                // throws ArgumentException, and the regex is unanchored, so a match anywhere in
                // the string is enough.
                var refex = new Regex(codeValuePattern.Pattern);
                result = refex.IsMatch(codeString);
                if (!result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Compares online value for index value pattern with the lxd definition
        /// </summary>
        /// <param name="connection"> The connection for reading device</param>
        /// <param name="onlineIdentification"> The online identification for reading device</param>
        /// <param name="lxdLanrovelSoftwareIdentification">The index value patterns of LxdLanrovelSoftwareIdentification from LXD</param>
        /// <returns>TRUE if all patterns matched; FALSE if one pattern does not match </returns>
        public static bool CheckObjectValuePatterns(IConnection connection, IOnlineIdentification onlineIdentification, LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            var result = true;
            // As with code patterns, an empty list counts as a match. Here, though, a failed read
            // fails the check at once, with no fallback.
            if (lxdLanrovelSoftwareIdentification.ObjectValuePatterns.Count == 0)
            {
                return result;
            }

            foreach (var objectValuePattern in lxdLanrovelSoftwareIdentification.ObjectValuePatterns)
            {
                var readResult = onlineIdentification.ReadString(connection, new IndexId(objectValuePattern.Index, objectValuePattern.SubIndex));
                if (readResult.HasError)
                {
                    result = false;
                    break;
                }
                else
                {
                    var subStringValue = readResult.ResultObject;
                    if (string.IsNullOrEmpty(subStringValue))
                    {
                        result = false;
                        break;
                    }

                    var refex = new Regex(objectValuePattern.Pattern);
                    result = refex.IsMatch(subStringValue);
                    if (!result)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Compares SubClass identifier with the lxd definition
        /// </summary>
        /// <param name="connection">The connection for reading device</param>
        /// <param name="onlineIdentification">The online identification for reading device</param>
        /// <param name="lxdLanrovelSoftwareIdentification">The LanrovelSoftwareIdentification element of LXD.</param>
        #region CheckSubClass

        public static bool CheckSubClass(IConnection connection, IOnlineIdentification onlineIdentification, LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // Check if there are multiple strategies for same controller
            var subClassKey = lxdLanrovelSoftwareIdentification.GetPropertyValue(Subclass);

            // Return false if no extension for same controller is available
            if (string.IsNullOrEmpty(subClassKey))
            {
                // A description without a SubClass property never matches through this check.
                return false;
            }

            // Start subClass detection phase I
            // Set 0x0134(308) to 23000
            var writeSubClassDetectionPhase1Id = new CodeId(0x0134, 0);
            // The next read of C0135 is only meaningful after C0134 has been set to 23000, so the
            // write must come first. This changes a value on the device.
            var writingSubClassPhase1Result = onlineIdentification.WriteInt(connection, writeSubClassDetectionPhase1Id, 23000);
            if (writingSubClassPhase1Result.HasError)
            {
                return false;
            }

            // Start subClass detection phase II
            // Read 0x0135(309)
            var subClassDetectionPhase2Id = new CodeId(0x0135, 0);
            var readingSubClassPhase2Result = onlineIdentification.ReadInt(connection, subClassDetectionPhase2Id);
            if (readingSubClassPhase2Result.HasError)
            {
                return false;
            }

            // Dividing by 10000 and masking with 0xff00 keeps bits 8–15 of the quotient. For
            // example, a raw value of 2560000 gives 256 (0x0100).
            var switchCaseConvert2HexToInt = (readingSubClassPhase2Result.ResultObject / 10000) & 0xff00;
            // Only the three values listed go on to the product code check. Any other value falls
            // through to the "vector" comparison.
            switch (switchCaseConvert2HexToInt)
            {
                // C0135 returns 0x0100 (256 decimal)
                case 256:
                // C0135 returns 0x0500 (1280 decimal)
                case 1280:
                // C0135 returns 0x1400 (5120 decimal)
                case 5120:
                    // Start subClass detection phase III
                    // We read 0x005D(93) to detect product code min.
                    var codeSubClassDetectionPhase3Id = new CodeId(0x005D, 0);
                    var codeSubClassDetectionPhase3Result = onlineIdentification.ReadInt(connection, codeSubClassDetectionPhase3Id);
                    if (codeSubClassDetectionPhase3Result.HasError)
                    {
                        return false;
                    }

                    // Product codes that are in neither list break out of the switch and are
                    // treated as "vector".
                    switch (codeSubClassDetectionPhase3Result.ResultObject)
                    {
                        // if product code min is 551 or 751 or 152 or 222 or 251 or 371 return M1/M3
                        case 551:
                        case 751:
                        case 152:
                        case 222:
                        case 251:
                        case 371:
                            {
                                // This is a motec module for M1/M3 coding scenario
                                return subClassKey.Equals(MotecM1M3);
                            }
                    }

                    switch (codeSubClassDetectionPhase3Result.ResultObject)
                    {
                        // if product code min is 302 or 402 or 552 or 752 return M4
                        case 302:
                        case 402:
                        case 552:
                        case 752:
                            {
                                // This is a motec module for M4 coding scenario
                                return subClassKey.Equals(MotecM4);
                            }
                    }

                    // The break leads to the "vector" comparison below.
                    break;
            }

            // no motec module is detected
            return subClassKey.Equals(Vector);
        }

        #endregion

        #region Versions

        /// <summary>
        /// Method to read the device firmware version of the IO module inserted in the I350 even for older firmwares
        /// </summary>
        /// <param name="codeId">CodeId for version string</param>
        /// <param name="connection">Communication connection</param>
        /// <param name="onlineIdentification">Online identification</param>
        /// <returns>version information as Version object</returns>

        public static System.Version GetModuleFirmwareversion(CodeId codeId, IConnection connection, IOnlineIdentification onlineIdentification)
        {
            // If reading the string code fails, the EKZ is rebuilt from subcodes 1–4 of the code
            // two numbers higher. Four 32-bit integers give up to 16 ASCII characters before
            // trailing NULs are trimmed.
            string ekz;
            var readCodeResult = onlineIdentification.ReadString(connection, codeId);
            if (readCodeResult.HasError || string.IsNullOrEmpty(readCodeResult.ResultObject))
            {
                ekz = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, codeId.Code + 2, 1, 4);
            }
            else
            {
                ekz = readCodeResult.ResultObject;
            }

            // A length other than 14 gives null, which also protects the fixed offsets used by
            // GetVersionFromEkz.
            if (string.IsNullOrEmpty(ekz) || ekz.Length != 14)
            {
                return null;
            }

            return GetVersionFromEkz(ekz);
        }

        /// <summary>
        /// Method to read and check the version of the AIF module inserted in the device.
        /// </summary>
        /// <param name="connection">The connection</param>
        /// <param name="onlineIdentification">The online identification</param>
        /// <param name="lxdDescriptionManager">The lxd description manager</param>
        /// <param name="deviceModuleDescription">device description of AIF module</param>
        /// <returns>true if the online detected V.xx matches version from LXD</returns>
        #region IsCompatibleAif

        public static bool IsCompatibleAif(IConnection connection, IOnlineIdentification onlineIdentification, ILxdDescriptionManager lxdDescriptionManager, IDeviceModuleDescription deviceModuleDescription)
        {
            string ekz;
            // The EKZ is read from C0712, with C0714 subcodes 1–4 as the fallback source.
            var readCodeResult = onlineIdentification.ReadString(connection, new CodeId(0x0712, 0));
            if (readCodeResult.HasError || string.IsNullOrEmpty(readCodeResult.ResultObject))
            {
                ekz = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 0x0714, 1, 4);
            }
            else
            {
                ekz = readCodeResult.ResultObject;
            }
            
            if (string.IsNullOrEmpty(ekz))
            {
                return false;
            }

            // A description element that is not an LXDDeviceModuleBase counts as incompatible.
            var lxdDeviceModuleDescription = lxdDescriptionManager.GetLxdElement(deviceModuleDescription) as LXDDeviceModuleBase;
            if (lxdDeviceModuleDescription == null)
            {
                return false;
            }

            // Check if the online has the identical version as the device description
            if (!CheckEkz(ekz, lxdDeviceModuleDescription.Identity))
            {
                return false;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Method to read and check the version of the FIF inserted in the device.
        /// </summary>
        /// <param name="connection">The connection</param>
        /// <param name="onlineIdentification">The online identification</param>
        /// <param name="lxdDescriptionManager">The lxd description manager</param>
        /// <param name="deviceModuleDescription">device description of FIF module</param>
        /// <returns>true if the online detected V.xx matches version from LXD</returns>
        #region IsCompatibleFif

        public static bool IsCompatibleFif(IConnection connection, IOnlineIdentification onlineIdentification, ILxdDescriptionManager lxdDescriptionManager, IDeviceModuleDescription deviceModuleDescription)
        {
            string ekz;
            // Same scheme as IsCompatibleAif, but the FIF reads C05DC with C05DE subcodes 1–4 as
            // the fallback.
            var readCodeResult = onlineIdentification.ReadString(connection, new CodeId(0x05DC, 0));

            if (readCodeResult.HasError || string.IsNullOrEmpty(readCodeResult.ResultObject))
            {
                ekz = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 0x05DE, 1, 4);
            }
            else
            {
                ekz = readCodeResult.ResultObject;
            }

            if (string.IsNullOrEmpty(ekz))
            {
                return false;
            }

            var lxdDeviceModuleDescription = lxdDescriptionManager.GetLxdElement(deviceModuleDescription) as LXDDeviceModuleBase;
            if (lxdDeviceModuleDescription == null)
            {
                return false;
            }

            // Check if the online has the identical version as the device description
            if (!CheckEkz(ekz, lxdDeviceModuleDescription.Identity))
            {
                return false;
            }

            return true;
        }

         #endregion

        #endregion

        #region ReadEkz,Code

        /// <summary>
        /// Method to read the nameplate
        /// </summary>
        /// <param name="connection">Communication connection</param>
        /// <param name="onlineIdentification">Online identification</param>
        /// <returns>ekz information as string</returns>
        public static string ReadEkz(IConnection connection, IOnlineIdentification onlineIdentification)
        {
            string ekz;
            // Reads the nameplate from C00C8, falling back to C00CA subcodes 1–4. This can return
            // null or a string of any length; callers must check it.
            var readEkzResult = onlineIdentification.ReadString(connection, new CodeId(0x00C8, 0));
            if (readEkzResult.HasError || string.IsNullOrEmpty(readEkzResult.ResultObject))
            {
                ekz = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 0x00CA, 1, 4);
            }
            else
            {
                ekz = readEkzResult.ResultObject;
            }

            return ekz;
        }

        /// <summary>
        /// Method to read a string value stored in code subcodes of integer type
        /// </summary>
        /// <param name="connection">Communication connection</param>
        /// <param name="onlineIdentification">Online identification</param>
        /// <param name="code">Code number</param>
        /// <param name="startSubCode">First subcode number</param>
        /// <param name="endSubCode">Last subcode number</param>
        /// <returns>string value</returns>
        public static string GetStringValueFromIntegerSubCodes(IConnection connection, IOnlineIdentification onlineIdentification, int code, int startSubCode, int endSubCode)
        {
            // Each integer contributes its 4 bytes in machine byte order, which is little-endian
            // on x86/x64, so the first character is the lowest byte. Bytes above 0x7F decode as
            // '?'.
            var stringValue = string.Empty;
            ASCIIEncoding enc = new ASCIIEncoding();
            for (var i = startSubCode; i <= endSubCode; i++)
            {
                var subCodeId = new CodeId(code, i);
                var readSubCodeResult = onlineIdentification.ReadInt(connection, subCodeId);
                if (readSubCodeResult.HasError)
                {
                    // Any failing subcode discards the whole string and gives null, not a partial
                    // result.
                    return null;
                }

                byte[] bytes = BitConverter.GetBytes(readSubCodeResult.ResultObject);
                stringValue += enc.GetString(bytes, 0, bytes.Length);
            }

            // Only trailing NULs are removed. A NUL in the middle stays in the returned string.
            while (stringValue.EndsWith("\0", StringComparison.OrdinalIgnoreCase))
            {
                stringValue = stringValue.Remove(stringValue.Length - 1);
            }

            return stringValue;
        }
        #endregion

        /// <summary>
        /// Method to check the 8200 motec and 9300 modular specific identification of the device
        /// </summary>
        /// <param name="connection">The connection for reading device</param>
        /// <param name="onlineIdentification">The online identification for reading device</param>
        /// <param name="lxdIdentity">Object from LXD which contains the compatibility min information</param>
        /// <returns>TRUE if check is successful, FALSE if check fails</returns>
        #region Check82009300Specific
        public static bool Check82009300Specific(IConnection connection, IOnlineIdentification onlineIdentification, LXDIdentity lxdIdentity)
        {
            // C005D holds the product code. The decimal text of that value decides between the
            // 9300 path and the 8200 path.
            IResult<ParameterId,int> readProductCodeResult = onlineIdentification.ReadInt(connection, new CodeId(0x005D, 0));
            if (readProductCodeResult.HasError)
            {
                return false;
            }

            var productCode = readProductCodeResult.ResultObject.ToString(CultureInfo.InvariantCulture);
            var deviceVariant = lxdIdentity.LanrovelSoftwareIdentification.GetPropertyValue("DeviceVariant");


            // WVL 9300 modular device detection
            if (productCode.StartsWith("93",StringComparison.OrdinalIgnoreCase)) {

                if (!lxdIdentity.LanrovelSoftwareIdentification.EncodedType.StartsWith("9300",StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                var readFirmwareVersionResult = onlineIdentification.ReadInt(connection, new CodeId(0x63, 0));
                if (readFirmwareVersionResult.HasError)
                {
                    return false;
                }

                // The raw firmware value is divided by 10000, so for example 12000 becomes 1.2 and
                // parses as version 1.2.0.0.
                var onlineFirmwareVersionString = Convert.ToDouble(readFirmwareVersionResult.ResultObject) / Convert.ToDouble(10000);
                // The quotient is compared as a decimal number with the description's major.minor,
                // so 1.09 ranks below 1.1.
                var typedVersion = lxdIdentity.LanrovelSoftwareIdentification.TypedVersion;
                if (typedVersion != null && Convert.ToDecimal(onlineFirmwareVersionString) < decimal.Parse(typedVersion.Major.ToString(CultureInfo.InvariantCulture) + "." + typedVersion.Minor.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture))
                {
                    return false;
                }

                // KTY evaluation
                var readKTYResult = onlineIdentification.ReadString(connection, new CodeId(1302, 30));
                if (!readKTYResult.HasError) {
                    return string.IsNullOrEmpty(deviceVariant) ||
                           (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300M_") &&
                            deviceVariant.Equals("20"));
                }

                // TTC evaluation
                var readTTCResult = onlineIdentification.ReadString(connection, new CodeId(1316, 8));
                if (!readTTCResult.HasError) {
                    return string.IsNullOrEmpty(deviceVariant) ||
                          (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300M_") && deviceVariant.Equals("60"));
                }

                // Risk Reduction Nameplate evaluation
                var readStoEvaluateStandardResult = onlineIdentification.ReadString(connection, new CodeId(148, 0));
                if (!readStoEvaluateStandardResult.HasError)
                {
                    // Whether C1400 can be read selects between the 9300MV variant 00 and the
                    // 9300MH variant 10.
                    var readPhaseCResult = onlineIdentification.ReadString(connection, new CodeId(1400, 0));
                    return readPhaseCResult.HasError ? string.IsNullOrEmpty(deviceVariant) || (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300MV") && deviceVariant.Equals("00")) : string.IsNullOrEmpty(deviceVariant) ||(lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300MH") && deviceVariant.Equals("10"));
                }

                // DRES evaluation
                var readDynamicRanges35Result = onlineIdentification.ReadString(connection, new CodeId(102, 0));
                // If C0102 can be read, the device is never matched on this path.
                if (!readDynamicRanges35Result.HasError) {
                    return false;
                }

                // NDRESE evaluation
                var readafeCommandWords = onlineIdentification.ReadString(connection, new CodeId(1300, 0));
                if (!readafeCommandWords.HasError) {
                    return string.IsNullOrEmpty(deviceVariant) ||
                           (deviceVariant.Equals("40"));
                }                         
                // Control terminals evaluation
                var readTerminalsCTRLLogOutput = onlineIdentification.ReadString(connection, new CodeId(725, 0));
                if (!readTerminalsCTRLLogOutput.HasError)
                {
                    return string.IsNullOrEmpty(deviceVariant) ||
                           (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals("9300M_") && deviceVariant.Equals("00"));
                } 
            }
            // WVL 8200 modular motec device detection
            else {

                // Any product code not starting with "93" is treated as an 8200-family device.
                if (!lxdIdentity.LanrovelSoftwareIdentification.EncodedType.StartsWith("82",StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                
                
                // A product code that is not 820x, 821x, 822x or 824x leaves encodedType null, so
                // the Equals check below fails.
                var onlineMotecVersion = new System.Version(0,0,0,0);
                string encodedType = null;
                if (productCode.StartsWith("820",StringComparison.OrdinalIgnoreCase))
                {
                    encodedType = "8200M_";
                    var readDRESResult = onlineIdentification.ReadInt(connection, new CodeId(120, 0));
                    // The motec version is inferred from which codes exist. For example, an 820x
                    // that has C0120 is taken as 1.2, and one without it as 1.1.
                    if (readDRESResult.HasError) {
                        onlineMotecVersion = new System.Version(1, 1, 0, 0);
                    }
                    else
                    {
                        onlineMotecVersion = new System.Version(1, 2, 0, 0);
                    }
                }
                else if (productCode.StartsWith("821",StringComparison.OrdinalIgnoreCase))
                {
                    encodedType = "8210M_";
                    // MOTEC 3.0 is equal to MOTEC 2.2 but with new CW detection 
                    var readWarningCWResult = onlineIdentification.ReadInt(connection, new CodeId(70, 0));
                    if (readWarningCWResult.HasError) {
                        var readDiagnosticConfigResult = onlineIdentification.ReadInt(connection, new CodeId(127, 0));
                        if (readDiagnosticConfigResult.HasError) {
                            onlineMotecVersion = new System.Version(2, 1, 0, 0);
                        }
                        else {
                            onlineMotecVersion = new System.Version(2, 2, 0, 0);
                        }
                    }
                    else {
                            onlineMotecVersion = new System.Version(3, 0, 0, 0);
                    }
                }
                else if (productCode.StartsWith("822",StringComparison.OrdinalIgnoreCase)) {
                    encodedType = "8220M_";
                    var readWarningCWResult = onlineIdentification.ReadInt(connection, new CodeId(70, 0));
                    if (readWarningCWResult.HasError) {
                        onlineMotecVersion = new System.Version(1, 6, 0, 0);
                    }
                    else {
                            onlineMotecVersion = new System.Version(3, 0, 0, 0);
                    }
                }
                else if (productCode.StartsWith("824",StringComparison.OrdinalIgnoreCase)) {
                    encodedType = "8240M_";
                    var readWarningCWResult = onlineIdentification.ReadInt(connection, new CodeId(70, 0));
                    if (readWarningCWResult.HasError) {
                        onlineMotecVersion = new System.Version(1, 6, 0, 0);
                    }
                    else {
                            onlineMotecVersion = new System.Version(3, 0, 0, 0);
                    }
                }
                // Both the exact encoded type and a minimum inferred version must hold.
                if (lxdIdentity.LanrovelSoftwareIdentification.EncodedType.Equals(encodedType) 
                    && onlineMotecVersion >= lxdIdentity.LanrovelSoftwareIdentification.TypedVersion)
                {
                    return true;
                }
            }

            return false;

        }
        #endregion

        /// <summary>
        /// Method to check the PLC product name if available
        /// </summary>
        /// <param name="connection">The connection for reading device</param>
        /// <param name="onlineIdentification">The online identification for reading device</param>
        /// <param name="lxdLanrovelSoftwareIdentification">Object from LXD which contains the compatibility property definitions</param>
        /// <returns>TRUE if check is successful or project name not available, FALSE if check fails</returns>
        #region ReadAndCheckPLCProjectName
        public static bool ReadAndCheckPLCProjectName(IConnection connection, IOnlineIdentification onlineIdentification, LXDLanrovelSoftwareIdentification lxdLanrovelSoftwareIdentification)
        {
            // no project name defined - no check necessary
            var projectName = lxdLanrovelSoftwareIdentification.GetPropertyValue("ProjectName");
            // Only a missing property skips the check. An empty ProjectName is still compared.
            if (projectName == null) {
                return true;
            }

            // read PLC project name: C2114.1 - C2114.13
            var projectNameFromController = GetStringValueFromIntegerSubCodes(connection, onlineIdentification, 2114, 1, 13);
            
            // no read access: conversion in GetStringValueFromIntegerSubCodes failed
            if (projectNameFromController == null) {
                return false;
            }

            // PLC project names in controllers are allowed a length of 50 
            if (projectNameFromController.Length > 50) {
                // Truncation to 50 characters happens before the comparison. The 13 subcodes give
                // at most 52 bytes.
                projectNameFromController = projectNameFromController.Substring(0, 50);
            }

            // compare PLC project name from controller with description property
            if (projectNameFromController.Equals(projectName))
            {
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Decide if the inserted device is a "standard" global drive, which supports PLC programming
        /// </summary>
        /// <param name="ekz">The ekz</param>
        /// <returns></returns>
        public static bool IsGlobalDriveDeviceWithPLC(string ekz) {
            // The EKZ must have at least 8 characters, or the index throws. Only the character at
            // index 7 is tested.
            if(ekz[7].Equals('i') || ekz[7].Equals('I')) return true;
            return false;
        }

    }
}
