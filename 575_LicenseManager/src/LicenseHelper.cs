/*
 * Shared constants and helpers for the license manager: known firm codes and vendor names, the
 * default license server and firm codes, ticket ID checking and a per-product temporary folder.
 * The two defaults first read the engine's OEM customization section LicenseManager and fall back
 * to the constants here. Because of that, every access goes through APEnvironment.Engine.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Utilities;

namespace LicenseManager
{
    static class LicenseHelper
    {
        internal const uint FIRMCODE_RTS = 101599;
        internal const uint FIRMCODE_3S_ACCESS_PROTECTION = 101598;
        internal const uint FIRMCODE_3S_FEATURE_LICENSES = 101597;
        internal const uint FIRMCODE_3S_SOFTLICENSE = 5000304;
        internal const uint FIRMCODE_3S_UFCLICENSE = 6000437;

        internal const string LICENSE_NAME_CONTROL_WIN = "elrevia control win";
        internal const string LICENSE_NAME_CONTROL_RTE = "elrevia control rte";

        internal const string VENDORNAME_ELREVIA = "ELREVIA GmbH";
        internal const string VENDORNAME_3S = "3S-Smart Software Solutions GmbH";

        internal static readonly uint PATCHPROTECTION_PRODUCTCODE = 13;
 
        /// <summary>
        /// Fallback set that DefaultFirmCodes returns when the OEM customization has no value.
        /// </summary>
        internal static readonly uint[] FIRMCODES_3S = new uint[] { FIRMCODE_RTS, FIRMCODE_3S_ACCESS_PROTECTION, FIRMCODE_3S_FEATURE_LICENSES, FIRMCODE_3S_SOFTLICENSE, FIRMCODE_3S_UFCLICENSE };
        internal static readonly string LICENSE_SERVER_3S = Strings.LicenseServer3S;

        /// <summary>
        /// Fixed folder name under the temp path, so every call of GetTemporaryAbsoluteFilename
        /// uses the same directory.
        /// </summary>
        internal static readonly Guid GUID_DIRECTORY = new Guid("{1DDA4C30-5300-43F9-896B-D656AD766D59}");

        /// <summary>
        /// Expects a non-null string. Accepts exactly 29 characters: five groups of five letters or
        /// digits with hyphens at indices 5, 11, 17 and 23, e.g. ABCDE-12345-ABCDE-12345-ABCDE.
        /// char.IsLetterOrDigit also accepts non-ASCII letters and digits.
        /// </summary>
        internal static bool IsValidTicketId(string stTicketId)
        {
            if (stTicketId.Length == 29
                && char.IsLetterOrDigit(stTicketId[0]) && char.IsLetterOrDigit(stTicketId[1])
                && char.IsLetterOrDigit(stTicketId[2]) && char.IsLetterOrDigit(stTicketId[3])
                && char.IsLetterOrDigit(stTicketId[4])
                && stTicketId[5] == '-'
                && char.IsLetterOrDigit(stTicketId[6]) && char.IsLetterOrDigit(stTicketId[7])
                && char.IsLetterOrDigit(stTicketId[8]) && char.IsLetterOrDigit(stTicketId[9])
                && char.IsLetterOrDigit(stTicketId[10])
                && stTicketId[11] == '-'
                && char.IsLetterOrDigit(stTicketId[12]) && char.IsLetterOrDigit(stTicketId[13])
                && char.IsLetterOrDigit(stTicketId[14]) && char.IsLetterOrDigit(stTicketId[15])
                && char.IsLetterOrDigit(stTicketId[16])
                && stTicketId[17] == '-'
                && char.IsLetterOrDigit(stTicketId[18]) && char.IsLetterOrDigit(stTicketId[19])
                && char.IsLetterOrDigit(stTicketId[20]) && char.IsLetterOrDigit(stTicketId[21])
                && char.IsLetterOrDigit(stTicketId[22])
                && stTicketId[23] == '-'
                && char.IsLetterOrDigit(stTicketId[24]) && char.IsLetterOrDigit(stTicketId[25])
                && char.IsLetterOrDigit(stTicketId[26]) && char.IsLetterOrDigit(stTicketId[27])
                && char.IsLetterOrDigit(stTicketId[28]))
                return true;
            else
                return false;
        }

		internal static string DefaultLicenseServer
		{
			get
			{
				string stLicServer = string.Empty;
				if (APEnvironment.Engine.OEMCustomization.HasValue("LicenseManager", "DefaultLicenseServer"))
					stLicServer = APEnvironment.Engine.OEMCustomization.GetStringValue("LicenseManager", "DefaultLicenseServer");
				else
					stLicServer = LICENSE_SERVER_3S;
				// Trailing slashes are removed whichever source supplied the value, so 'server//'
				// becomes 'server'.
				return stLicServer.TrimEnd(new char[] { '/' });
			}
		}

        internal static IEnumerable<uint> DefaultFirmCodes
        {
			get
			{
				// The OEM value is cast, not converted, so a stored object that is not an
				// IEnumerable<uint> throws InvalidCastException here.
				if (APEnvironment.Engine.OEMCustomization.HasValue("LicenseManager", "DefaultFirmCodes"))
					return (IEnumerable<uint>)APEnvironment.Engine.OEMCustomization.GetValue("LicenseManager", "DefaultFirmCodes");
				return FIRMCODES_3S;
			}
        }



        /// <summary>
        /// Builds temp path / ProductPathComponent / GUID_DIRECTORY / stFileName and creates the
        /// folder on the way. Any failure in these steps yields an empty string instead of an
        /// exception, so callers must check for it; null is never returned.
        /// </summary>
        internal static string GetTemporaryAbsoluteFilename(string stFileName)
        {
            string stAbsoluteFileName = null;
            try
            {
                //Directory
                stAbsoluteFileName = Path.GetTempPath();
                stAbsoluteFileName = Path.Combine(stAbsoluteFileName, APEnvironment.Engine.OEMCustomization.ProductPathComponent);
                stAbsoluteFileName = Path.Combine(stAbsoluteFileName, GUID_DIRECTORY.ToString());
                FileSystemHelper.CreateDirectoryIfNotExisting(stAbsoluteFileName);
                //FileName
                stAbsoluteFileName = Path.Combine(stAbsoluteFileName, stFileName);
            }
            catch
            {
                stAbsoluteFileName = string.Empty;
            }
            return stAbsoluteFileName;
        }

        internal static ISelectDeviceService GetCustomSelectDeviceProvider()
        {
            // The null-conditional call returns null when there is no first custom provider.
            return APEnvironment.TryCreateFirstCustomSelectDeviceServiceProvider()?.GetCustomSelectDeviceService();
        }
    }
}
