/*
 * Gets the password that unlocks a separately sold library by decrypting a value stored in the
 * project's auxiliary entries. GetLicensePassword chooses the source. For the dongle entry,
 * ReadLicenseInformation parses the XML, and the password is decrypted by a CodeMeter dongle found
 * by firm and product code, trying the alternative firm codes in turn. Otherwise the OEM entry's
 * elements go to the OEM license provider. Failures on either path surface as
 * ManagedLibraryNotLicensedException naming the library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Xml;
using PELTELOR.ElreVia.CodeMeter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject.Properties;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// This encapsulates base64-encoded bits that control whether the application wants
    /// to link against some libraries of ours that are sold separately (and thus may be
    /// password protected).
    /// </summary>
    public static class LicensePasswordHelper
    {
        /// <summary>
        /// Reads an encrypted license password from the application and decrypts
        /// it using the attached CodeMeter USB dongle
        /// </summary>
        public static byte[] GetLicensePassword(int projectHandle, string displayName)
        {
            // Returned unchanged when the project has neither licensing entry, so callers get an
            // empty array rather than null.
            byte[] a = new byte[0];

            // When both entries exist, the dongle entry wins and the OEM entry is ignored.
            if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "__dongle_licensing__"))
                a = ReadFromDongle(projectHandle, displayName);

            else if (APEnvironment.ObjectMgr.ExistsAuxiliaryFileEntry(projectHandle, "__oem_licensing__"))
                a = ReadOemSpecific(projectHandle, displayName);
            
            return a;
        }

        static byte[] ReadOemSpecific(int projectHandle, string displayName)
        {
            byte[] encryptedPassword = null;
            var arguments = new Dictionary<string, string>();
            using (var ms = new ChunkedMemoryStream())
            {
                APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__oem_licensing__", ms);
                // Rewinds after the entry has been written into the stream, so the XML load reads
                // from the start.
                ms.Position = 0;
                var licensingDoc = new XmlDocument();
                licensingDoc.Load(ms);
                // Only direct child elements of the root are read; text and comment nodes are
                // filtered out by OfType.
                foreach (XmlElement element in licensingDoc.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    // Every other child element becomes a name/value argument for the provider. A
                    // repeated name keeps its last value, and encryptedPassword stays null if the
                    // element is absent.
                    if (element.Name == "EncryptedPassword")
                        encryptedPassword = Convert.FromBase64String(element.InnerText);
                    else
                        arguments[element.Name] = element.InnerText;
                }
            }
            var licenseProtectionProvider = APEnvironment.OEMLibraryLicenseProviderOrNull;
            // Without an OEM provider nothing can be decrypted, so the library is reported as
            // unlicensed instead of returning an empty password.
            if (licenseProtectionProvider == null)
                throw new ManagedLibraryNotLicensedException(displayName, new OEMLibraryLicenseInfo(displayName), new ApplicationException(Strings.LibraryLicenseProtectionProviderException2));

            try
            {
                return licenseProtectionProvider.DecryptLicensePassword(displayName, encryptedPassword, arguments);
            }
            catch (Exception e)
            {
                // Any provider failure is wrapped, with the original kept as the inner exception.
                throw new ManagedLibraryNotLicensedException(displayName, new OEMLibraryLicenseInfo(displayName), e);
            }
		}

        [SuppressMessage("Major Code Smell", "S1172:Unused method parameters should be removed", Justification = "Sonarlint bug: the parameter is used")]
        static byte[] ReadFromDongle(int projectHandle, string displayName)
        {
            IList<uint> alternativeFirmCodes = null;
            IList<byte[]> alternativeEncryptedPasswords = null;
            // Both lists start null and stay null when the XML lacks the matching elements.
            ReadLicenseInformation(projectHandle, out var firmCode, out var productCode, ref alternativeFirmCodes, out var encryptedPassword, ref alternativeEncryptedPasswords);

            try
            {
                // The primary firm code is tried first, paired with the main encrypted password.
                using (var d = CodeMeterDongle.FindByProductCode((uint)firmCode, (uint)productCode))
                {
                    return d.Decrypt(encryptedPassword);
                }
            }
            catch (Exception e)
            {
                // With no alternatives, the primary failure is final; otherwise it is dropped and
                // the alternatives are tried.
                if (alternativeFirmCodes == null || !alternativeFirmCodes.Any())
                    throw new ManagedLibraryNotLicensedException(displayName, new CodeMeterLibraryLicenseInfo(displayName, (uint)firmCode, (uint)productCode, null, null, null), e);
            }

            Exception lastException = null;

            // Pairs the firm code and the password at the same index and returns the first
            // successful decrypt. A failure only replaces lastException, so the error thrown
            // describes the last alternative tried.
            for (int i = 0; i < alternativeFirmCodes.Count; ++i)
            {
                // Declared outside the try so the catch block can put this firm code into the
                // exception info.
                uint altFirmCode = 0;
                try
                {
                    altFirmCode = alternativeFirmCodes[i];
                    byte[] altEncryptedPassword = alternativeEncryptedPasswords[i];

                    using (var d = CodeMeterDongle.FindByProductCode(altFirmCode, (uint)productCode))
                    {
                        return d.Decrypt(altEncryptedPassword);
                    }
                }
                catch (Exception e)
                {
                    lastException = new ManagedLibraryNotLicensedException(displayName, new CodeMeterLibraryLicenseInfo(displayName, altFirmCode, (uint)productCode, null, null, null), e);
                }
            }

            // A non-empty alternatives list makes the loop either return or set lastException, so
            // this throws the last alternative's failure.
            if (lastException != null)
                throw lastException;

            throw new ManagedLibraryNotLicensedException(displayName, new CodeMeterLibraryLicenseInfo(displayName, (uint)firmCode, (uint)productCode, null, null, null),null);
        }

        private static void ReadLicenseInformation(int projectHandle, out int firmCode, out int productCode, ref IList<uint> alternativeFirmCodes, out byte[] encryptedPassword, ref IList<byte[]> alternativeEncryptedPasswords)
        {
            using (var ms = new ChunkedMemoryStream())
            {
                APEnvironment.ObjectMgr.GetAuxiliaryFileEntry(projectHandle, "__dongle_licensing__", ms);
                ms.Position = 0;
                var licensingDoc = new XmlDocument();
                licensingDoc.Load(ms);
                // The codes are parsed as Int32, so only values up to 2147483647 are accepted;
                // ReadFromDongle then casts them to uint.
                firmCode = Int32.Parse(licensingDoc.DocumentElement["FirmCode"].InnerText);
                productCode = Int32.Parse(licensingDoc.DocumentElement["ProductCode"].InnerText);
                if (licensingDoc.DocumentElement["AlternativeFirmCodes"] != null)
                    alternativeFirmCodes = Common.ParseFirmCodes(licensingDoc.DocumentElement["AlternativeFirmCodes"].InnerText).ToList();
                if (licensingDoc.DocumentElement["AlternativeEncryptedPasswords"] != null)
                {
                    alternativeEncryptedPasswords = new List<byte[]>();
                    // Base64 text contains no commas, so splitting on commas separates the
                    // passwords. For example, two comma-separated values give two byte arrays, and
                    // the second is paired with the second alternative firm code.
                    var alternativeEncryptedPasswordsString = licensingDoc.DocumentElement["AlternativeEncryptedPasswords"].InnerText.Split(',');
                    foreach (string singlePw in alternativeEncryptedPasswordsString)
                        alternativeEncryptedPasswords.Add(Convert.FromBase64String(singlePw));
                }
                encryptedPassword = Convert.FromBase64String(licensingDoc.DocumentElement["EncryptedPassword"].InnerText);
            }
        }

	}
}
