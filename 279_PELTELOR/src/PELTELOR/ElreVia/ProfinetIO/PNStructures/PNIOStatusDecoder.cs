using System.Globalization;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// Tells what a PNIO status of a device's answer means (written from its callers: the record data results, the
    /// identification and reset commands, the slave page): the service it answers (error code), how to read the rest
    /// (error decode) and, for record read and write errors (PNIORW), the error class and code of error code 1 (its
    /// high and low nibble), with the names of the PROFINET IO status. Values it does not know are given in hex.
    /// </summary>
    internal static class PNIOStatusDecoder
    {
        internal static string Decode(uint status)
        {
            if (status == 0)
                return "OK";
            PNIOStatus pnio = new PNIOStatus(status);
            string text = GetErrorCode(pnio.ErrorCode) + ", " + GetErrorDecode(pnio.ErrorDecode);
            if (pnio.ErrorDecode == 0x80)
                text += ", " + GetPNIORWError(pnio.ErrorCode1);
            else
                text += string.Format(CultureInfo.InvariantCulture, ", error code 1: 0x{0:X2}", pnio.ErrorCode1);
            return text + string.Format(CultureInfo.InvariantCulture, ", error code 2: 0x{0:X2}", pnio.ErrorCode2);
        }

        private static string GetErrorCode(byte errorCode)
        {
            switch (errorCode)
            {
                case 0x81: return "PNIO";
                case 0xCF: return "RTA error";
                case 0xDA: return "Alarm acknowledge";
                case 0xDB: return "Connect";
                case 0xDC: return "Release";
                case 0xDD: return "Control";
                case 0xDE: return "Read";
                case 0xDF: return "Write";
                default: return string.Format(CultureInfo.InvariantCulture, "Error code 0x{0:X2}", errorCode);
            }
        }

        private static string GetErrorDecode(byte errorDecode)
        {
            switch (errorDecode)
            {
                case 0x80: return "PNIORW";
                case 0x81: return "PNIO";
                case 0x82: return "Manufacturer specific";
                default: return string.Format(CultureInfo.InvariantCulture, "error decode 0x{0:X2}", errorDecode);
            }
        }

        /// <summary>Error code 1 of a record read or write error: class (high nibble) and code (low nibble).</summary>
        private static string GetPNIORWError(byte errorCode1)
        {
            int errorClass = errorCode1 >> 4;
            int code = errorCode1 & 0x0F;
            switch (errorClass)
            {
                case 0xA:
                    return "application: " + Pick(code, "read error", "write error", "module failure", null, null, null, null, "busy", "version conflict", "feature not supported");
                case 0xB:
                    return "access: " + Pick(code, "invalid index", "write length error", "invalid slot/subslot", "type conflict", "invalid area/API", "state conflict", "access denied", "invalid range", "invalid parameter", "invalid type", "backup");
                case 0xC:
                    return "resource: " + Pick(code, "read constrain conflict", "write constrain conflict", "resource busy", "resource unavailable");
                default:
                    return string.Format(CultureInfo.InvariantCulture, "error code 1: 0x{0:X2}", errorCode1);
            }
        }

        private static string Pick(int code, params string[] names)
        {
            return code < names.Length && names[code] != null ? names[code] : string.Format(CultureInfo.InvariantCulture, "code 0x{0:X}", code);
        }
    }
}
