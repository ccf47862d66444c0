/*
 * Turns a raw value text from an EDS file into IEC literal form, choosing the rewrite by the CIP
 * data type.
 */
using System;
using System.Globalization;
using PELTELOR.ElreVia.DeviceEditorCIP.Extensions;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    public static class EdsParser
    {
        public static string ConvertToIEC(string stEDSValue, CipDataType eDataType)
        {
            // The value must not be null, or Trim throws; blank input comes back as an empty
            // string.
            stEDSValue = stEDSValue.Trim();
            if (string.IsNullOrEmpty(stEDSValue))
                return stEDSValue;

            if (eDataType.IsSignedNumeric() ||
                eDataType.IsUnsignedNumeric() ||
                eDataType.IsBitString())
            {
                stEDSValue = IECHelper.NormalizeHexSpecifier(stEDSValue, eDataType);
                if (eDataType == CipDataType.BOOL)
                    stEDSValue = IECHelper.GetBooleanStringValue(stEDSValue);
            }
            else if (eDataType.IsString())
            {
                // Removes only the L prefix of a wide string such as L"abc", leaving the quoted
                // text for NormalizeEdsString.
                if (eDataType == CipDataType.WSTRING && stEDSValue.StartsWith("L\"", StringComparison.InvariantCultureIgnoreCase))
                    stEDSValue = stEDSValue.Substring(1);

                stEDSValue = stEDSValue.NormalizeEdsString() ?? string.Empty;
            }
            else if (eDataType == CipDataType.REAL)
            {
                // G8 keeps enough digits for a float to round-trip, and the replace turns any
                // decimal comma into a dot.
                stEDSValue = (float.Parse(stEDSValue, CultureInfo.InvariantCulture)).ToString("G8").Replace(',', '.');
            }
            else if (eDataType == CipDataType.LREAL)
            {
                stEDSValue = (double.Parse(stEDSValue, CultureInfo.InvariantCulture)).ToString("G17").Replace(',', '.');
            }

            // Types that match no branch come back only trimmed.
            return stEDSValue;
        }
    }
}
