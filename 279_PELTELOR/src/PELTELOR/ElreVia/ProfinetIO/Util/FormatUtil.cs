/*
 * Formats and parses values for generated IEC code and for PROFINET device data: ident numbers,
 * MAC and IP addresses, byte and value arrays, quoted strings and version strings. The larger part
 * converts a station name to its encoded NameOfStation and back. Encoding first asks
 * CheckSubstituteName whether any label breaks the rules. If one does, each label is escaped
 * through SubstituteChar, the labels are rejoined, and a 16-bit CRC from CalculateCrc is appended
 * as four hex digits; IdnMapping then converts the result to ASCII. Decoding reverses IdnMapping,
 * unescapes only when the trailing CRC matches, and unescapes each label through DecodeLabel and
 * RevertSubstitution.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    /// <summary>
    /// Formatting value in IEC style for code generation purpose
    /// </summary>
    internal static class FormatUtil
    {
        /// <summary>
        /// Create ident number as hexadecimal value 16#00000000
        /// </summary>
        internal static string CreateIdentNr(uint identNr)
        {
            // X8 pads to eight uppercase hex digits, so 0x1234 gives 16#00001234.
            return String.Format("16#{0:X8}", identNr);
        }

        /// <summary>
        /// Create mac string of a byte 
        /// </summary>
        internal static string CreateMac(byte[] byData)
        {
            string stValue = string.Empty;
            for (int i = 0; i < byData.Length; i++)
            {
                // Each byte becomes two uppercase hex digits and the bytes are joined by colons,
                // so {0x00,0x1B,0xA2} gives 00:1B:A2; an empty array gives an empty string.
                stValue += byData[i].ToString("X2");
                if (i < byData.Length - 1)
                {
                    stValue += ":";
                }
            }
            return stValue;
        }

        /// <summary>
        /// converts MAC address string to byte array
        /// </summary>
        internal static byte[] ConvertMACAddressToArray(string stValue, int iNumber)
        {
            byte[] abyResult = null;

            // Each part is parsed through the language model's IEC converter rather than by .NET
            // number parsing.
            ElreVia.Core.LanguageModel.IConverterFromIEC convert = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            // The part count must equal iNumber; otherwise no array is created and null is
            // returned, so a five-part string with iNumber 6 gives null.
            string[] values = stValue.Split(new char[] { ':' });
            // enough values
            if (values.Length == iNumber)
            {
                // create result
                abyResult = new byte[iNumber];
                ElreVia.Core.LanguageModel.TypeClass typClass;
                object valueOut;

                int nCounter = 0;
                try
                {
                    foreach (string stNumber in values)
                    {
                        // The 16# prefix makes the converter read the part as hex. If GetInteger
                        // or Convert.ToByte throws (for example on a value above 255), the loop
                        // stops, and the array is still returned with the bytes filled so far and
                        // zeros after them.
                        convert.GetInteger("16#" + stNumber, out valueOut, out typClass); // e.g. 16#18, 16#EF
                        abyResult[nCounter] = System.Convert.ToByte(valueOut);
                        nCounter++;
                    }
                }
                catch
                {
                    // just keep empty MAC address
                }
            }

            return abyResult;
        }

        /// <summary>
        /// Create ip string of a byte 
        /// </summary>
        internal static string CreateIP(this byte[] byData)
        {
            string stValue = string.Empty;
            for (int i = 0; i < byData.Length; i++)
            {
                // Bytes are written in decimal and joined by dots. As an extension method,
                // {192,168,0,1}.CreateIP() gives 192.168.0.1.
                stValue += byData[i].ToString();
                if (i < byData.Length - 1)
                {
                    stValue += ".";
                }
            }
            return stValue;
        }

        /// <summary>
        /// Formats byte[] as IEC hex array string
        /// </summary>
        internal static string CreateIECArrayHex(byte[] data)
        {
            StringBuilder result = new StringBuilder();
            result.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                // Each element becomes an IEC hex literal with two digits, so {1,255} gives
                // [16#01,16#FF]; an empty array gives [].
                result.AppendFormat("16#{0:X2}", data[i]);
                if (i < data.Length - 1)
                {
                    result.Append(",");
                }
            }
            result.Append("]");
            return result.ToString();
        }

        /// <summary>
        /// Parses a profientio default 'Vx.y' string into the two ushort values
        /// </summary>
        internal static bool TryParseVersion(string PNIO_Version, out ushort major, out ushort minor)
        {
            major = 0;
            minor = 0;
            try
            {
                // Accepts only an uppercase V followed by exactly two dot-separated parts that
                // each fit a ushort. V2.35 gives major 2 and minor 35, while V2, v2.3, V2.3.1 and
                // V70000.1 all return false.
                if (!string.IsNullOrEmpty(PNIO_Version) && PNIO_Version.StartsWith("V"))
                {
                    string remaining = PNIO_Version.Substring(1);
                    string[] split = remaining.Split(new char[] { '.' });
                    if (split.Length == 2)
                    {
                        ushort tmpMinor;

                        // TryParse writes major directly but minor only through a temporary. So
                        // when major parses and minor does not, the method returns false with
                        // major holding the parsed value and minor still 0.
                        if (ushort.TryParse(split[0], out major) && ushort.TryParse(split[1], out tmpMinor))
                        {
                            minor = tmpMinor;
                            return true;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Formats an array of byte values as IEC array string
        /// </summary>
        internal static string CreateIECArray(this byte[] data)
        {
            StringBuilder result = new StringBuilder();
            result.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                // Elements are written as plain decimals, so {1,2,3} gives [1,2,3]. For a byte[]
                // argument, C# picks this overload over the generic one because it prefers the
                // non-generic candidate.
                result.AppendFormat("{0}", data[i]);
                if (i < data.Length - 1)
                {
                    result.Append(",");
                }
            }
            result.Append("]");
            return result.ToString();
        }

        /// <summary>
        /// Formats an array any IConvertible values as IEC array string
        /// </summary>
        internal static string CreateIECArray<T>(T[] data)
            where T : System.IConvertible
        {
            StringBuilder result = new StringBuilder();
            result.Append("[");
            for (int i = 0; i < data.Length; i++)
            {
                // Elements use invariant formatting, so a decimal separator is always a point
                // and cannot clash with the element separator.
                result.AppendFormat(CultureInfo.InvariantCulture, "{0}", data[i]);
                if (i < data.Length - 1)
                {
                    result.Append(",");
                }
            }
            result.Append("]");
            return result.ToString();
        }

        /// <summary>
        /// Wraps string into ' and '
        /// </summary>
        internal static string WrapString(string s)
        {
            // Adds only the quote missing on each side: abc gives 'abc' and abc' gives 'abc'. A
            // string that already starts and ends with a quote is returned unchanged, including a
            // string made of one quote character.
            bool beginsWith1Quote = s.StartsWith("'");
            bool endsWith1Quote = s.EndsWith("'");

            if (!beginsWith1Quote && !endsWith1Quote)
            {
                return string.Format("'{0}'", s);
            }
            else if (!beginsWith1Quote && endsWith1Quote)
            {
                return string.Format("'{0}", s);
            }
            else if (beginsWith1Quote && !endsWith1Quote)
            {
                return string.Format("{0}'", s);
            }
            else
            {
                return s;
            }
        }

        internal static string UnwrapString(string s)
        {
            bool beginsWith1Quote = s.StartsWith("'");
            // The length check keeps a lone quote from counting as both opening and closing. A
            // single quote is treated as opening only and becomes empty, two quotes also become
            // empty, and 'a' gives a.
            bool endsWith1Quote = s.EndsWith("'") && s.Length > 1;
            if (!beginsWith1Quote && !endsWith1Quote)
            {
                return s;
            }
            else if (!beginsWith1Quote && endsWith1Quote)
            {
                return s.Substring(0, s.Length - 1);
            }
            else if (beginsWith1Quote && !endsWith1Quote)
            {
                return s.Substring(1);
            }
            else
            {
                return s.Substring(1, s.Length - 2);
            }
        }

        /// <summary>
        /// Encodes station name as defined in "PROFINET IEC 61158 / IEC 61784 Part 5/..., F.2.1 Rules for handling the NameOfStation"
        /// </summary>
        internal static string EncodeStationname(string stationName)
        {
            try
            {
                // Null or empty names become an empty string without any encoding.
                if (!String.IsNullOrEmpty(stationName))
                {
                    // Escaping runs before IDN conversion, so the CRC suffix is computed on the
                    // escaped text and is then part of what GetAscii converts. Names that need no
                    // escaping reach GetAscii unchanged.
                    stationName = EncodeSpecialCharacters(stationName);
                    IdnMapping map = new IdnMapping();
                    // IdnMapping.GetAscii turns labels with non-ASCII characters into xn--
                    // punycode labels and throws on input it rejects.
                    string idnAscii = map.GetAscii(stationName);
                    return idnAscii;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch
            {
            }
            // Reached only after an exception. By then stationName may already hold the escaped
            // form returned by EncodeSpecialCharacters.
            return stationName;
        }

        /// <summary>
        /// Calculates the ascii bytes for the encoded stationname
        /// </summary>
        internal static byte[] EncodeStationnameBytes(string stationName)
        {
            try
            {
                string encoded = EncodeStationname(stationName);
                if (!String.IsNullOrEmpty(encoded))
                {
                    // When EncodeStationname succeeded, its result is ASCII, so each character
                    // becomes one byte. An empty result and any exception both give an empty
                    // array.
                    byte[] encodedBytes = Encoding.ASCII.GetBytes(encoded);
                    return encodedBytes;
                }
                else
                {
                    return new byte[0];
                }
            }
            catch
            {
            }
            return new byte[0];
        }

        //from PNIO Engineering Specification V30:
        /*
         * F.2.4 Substitutions of unsupported ASCII- characters
         * In rare cases, the ASCII characters in [a-z0-9-.] need to be substituted.Therefore it is necessary to
         escape the character before it is placed in the xn-- label. The determination if a character is substituted or
         used unescaped is controlled by rules defined in Table F.2.All characters which can be used escaped or
                                                                                      verbatim are written unescaped. Escaped characters start with x followed by one of the “Substitution Code”s.If there are more than one “Substitution Code” defined for one ASCII- character the preferred “Substitution Code” is
                                                                                      specified as the first and all others shall be specified as non - preferred.
         * */
        static readonly ulong[] m_CrcTable = new ulong[256]
        {
          0x0000UL, 0xC0C1UL, 0xC181UL, 0x0140UL, 0xC301UL, 0x03C0UL, 0x0280UL, 0xC241UL, 0xC601UL, 0x06C0UL, 0x0780UL, 0xC741UL, 0x0500UL, 0xC5C1UL, 0xC481UL, 
          0x0440UL, 0xCC01UL, 0x0CC0UL, 0x0D80UL, 0xCD41UL, 0x0F00UL, 0xCFC1UL, 0xCE81UL, 0x0E40UL, 0x0A00UL, 0xCAC1UL, 0xCB81UL, 0x0B40UL, 0xC901UL, 0x09C0UL, 
          0x0880UL, 0xC841UL, 0xD801UL, 0x18C0UL, 0x1980UL, 0xD941UL, 0x1B00UL, 0xDBC1UL, 0xDA81UL, 0x1A40UL, 0x1E00UL, 0xDEC1UL, 0xDF81UL, 0x1F40UL, 0xDD01UL, 
          0x1DC0UL, 0x1C80UL, 0xDC41UL, 0x1400UL, 0xD4C1UL, 0xD581UL, 0x1540UL, 0xD701UL, 0x17C0UL, 0x1680UL, 0xD641UL, 0xD201UL, 0x12C0UL, 0x1380UL, 0xD341UL, 
          0x1100UL, 0xD1C1UL, 0xD081UL, 0x1040UL, 0xF001UL, 0x30C0UL, 0x3180UL, 0xF141UL, 0x3300UL, 0xF3C1UL, 0xF281UL, 0x3240UL, 0x3600UL, 0xF6C1UL, 0xF781UL, 
          0x3740UL, 0xF501UL, 0x35C0UL, 0x3480UL, 0xF441UL, 0x3C00UL, 0xFCC1UL, 0xFD81UL, 0x3D40UL, 0xFF01UL, 0x3FC0UL, 0x3E80UL, 0xFE41UL, 0xFA01UL, 0x3AC0UL,
          0x3B80UL, 0xFB41UL, 0x3900UL, 0xF9C1UL, 0xF881UL, 0x3840UL, 0x2800UL, 0xE8C1UL, 0xE981UL, 0x2940UL, 0xEB01UL, 0x2BC0UL, 0x2A80UL, 0xEA41UL, 0xEE01UL, 
          0x2EC0UL, 0x2F80UL, 0xEF41UL, 0x2D00UL, 0xEDC1UL, 0xEC81UL, 0x2C40UL, 0xE401UL, 0x24C0UL, 0x2580UL, 0xE541UL, 0x2700UL, 0xE7C1UL, 0xE681UL, 0x2640UL, 
          0x2200UL, 0xE2C1UL, 0xE381UL, 0x2340UL, 0xE101UL, 0x21C0UL, 0x2080UL, 0xE041UL, 0xA001UL, 0x60C0UL, 0x6180UL, 0xA141UL, 0x6300UL, 0xA3C1UL, 0xA281UL, 
          0x6240UL, 0x6600UL, 0xA6C1UL, 0xA781UL, 0x6740UL, 0xA501UL, 0x65C0UL, 0x6480UL, 0xA441UL, 0x6C00UL, 0xACC1UL, 0xAD81UL, 0x6D40UL, 0xAF01UL, 0x6FC0UL,
          0x6E80UL, 0xAE41UL, 0xAA01UL, 0x6AC0UL, 0x6B80UL, 0xAB41UL, 0x6900UL, 0xA9C1UL, 0xA881UL, 0x6840UL, 0x7800UL, 0xB8C1UL, 0xB981UL, 0x7940UL, 0xBB01UL, 
          0x7BC0UL, 0x7A80UL, 0xBA41UL, 0xBE01UL, 0x7EC0UL, 0x7F80UL, 0xBF41UL, 0x7D00UL, 0xBDC1UL, 0xBC81UL, 0x7C40UL, 0xB401UL, 0x74C0UL, 0x7580UL, 0xB541UL, 
          0x7700UL, 0xB7C1UL, 0xB681UL, 0x7640UL, 0x7200UL, 0xB2C1UL, 0xB381UL, 0x7340UL, 0xB101UL, 0x71C0UL, 0x7080UL, 0xB041UL, 0x5000UL, 0x90C1UL, 0x9181UL,
          0x5140UL, 0x9301UL, 0x53C0UL, 0x5280UL, 0x9241UL, 0x9601UL, 0x56C0UL, 0x5780UL, 0x9741UL, 0x5500UL, 0x95C1UL, 0x9481UL, 0x5440UL, 0x9C01UL, 0x5CC0UL,
          0x5D80UL, 0x9D41UL, 0x5F00UL, 0x9FC1UL, 0x9E81UL, 0x5E40UL, 0x5A00UL, 0x9AC1UL, 0x9B81UL, 0x5B40UL, 0x9901UL, 0x59C0UL, 0x5880UL, 0x9841UL, 0x8801UL, 
          0x48C0UL, 0x4980UL, 0x8941UL, 0x4B00UL, 0x8BC1UL, 0x8A81UL, 0x4A40UL, 0x4E00UL, 0x8EC1UL, 0x8F81UL, 0x4F40UL, 0x8D01UL, 0x4DC0UL, 0x4C80UL, 0x8C41UL, 
          0x4400UL, 0x84C1UL, 0x8581UL, 0x4540UL, 0x8701UL, 0x47C0UL, 0x4680UL, 0x8641UL, 0x8201UL, 0x42C0UL, 0x4380UL, 0x8341UL, 0x4100UL, 0x81C1UL, 0x8081UL,
          0x4040UL
        };

        /// <summary>
        /// Converts a StationName to encoded string
        /// </summary>
        static string EncodeSpecialCharacters(string stationName)
        {
            // When no label breaks the rules, the name is returned with its case intact; only
            // names that need escaping are lowercased.
            bool mustReplaceAnyChar = CheckSubstituteName(stationName);

            if (mustReplaceAnyChar)
            {
                // Splitting on dots keeps empty entries, so a leading, trailing or doubled dot
                // produces an empty label.
                string[] labels = stationName.ToLowerInvariant().Split(new char[] { '.' });
                List<string> escapedLabels = new List<string>();
                foreach (string label in labels)
                {
                    if (String.IsNullOrEmpty(label))
                    {
                        // A leading or trailing dot takes this path too, so .a becomes x3.a.
                        escapedLabels.Add("x3"); //replace "label...label" with "label.x3.label"
                        continue;
                    }
                    else
                    {
                        bool escaped = false;
                        StringBuilder builder = new StringBuilder();
                        for (int i = 0; i < label.Length; i++)
                        {
                            char c = label[i];
                            // A hyphen inside a label and a digit after the first position are
                            // kept verbatim. A hyphen at either end and a leading digit fall
                            // through to substitution, so 1-a- becomes xd1-axq.
                            if (c == '-' && (i != 0 && i != label.Length - 1)
                                || Char.IsDigit(c) && i != 0)
                            {
                                builder.Append(c);
                                continue;
                            }

                            // mustReplaceAnyChar is always true in this branch, so every x in a
                            // label is doubled to xx. This lets the decoder read every x as the
                            // start of an escape; for example, box 1 becomes boxxxa1.
                            string escapedChar = SubstituteChar(c, mustReplaceAnyChar);
                            if (escapedChar != null)
                            {
                                escaped = true;
                                builder.Append(escapedChar);
                                continue;
                            }

                            // Letters other than x, non-ASCII characters and any code that
                            // SubstituteChar does not list are copied as they are. The non-ASCII
                            // ones are handled later by IdnMapping.
                            builder.Append(c);
                        }
                        if (escaped)
                        {
                            string escapedLabel = builder.ToString();
                            escapedLabels.Add(escapedLabel);
                            continue;
                        }
                    }
                    // A label with no substitutions is added in its lowercased form, which is the
                    // same text the builder collected.
                    escapedLabels.Add(label);
                }

                StringBuilder escapedLabel2 = new StringBuilder();
                for (int i = 0; i < escapedLabels.Count; i++)
                {
                    escapedLabel2.Append(escapedLabels[i]);
                    if (i < escapedLabels.Count - 1)
                    {
                        escapedLabel2.Append(".");
                    }
                }

                string crcInput = escapedLabel2.ToString();
                // The CRC covers the lowercased, escaped, dot-joined text. Because CalculateCrc
                // masks to 16 bits, x4 always appends exactly four lowercase hex digits, directly
                // after the last label with no separator. DecodeStationname relies on this when it
                // cuts off the last four characters.
                ulong crc = CalculateCrc(System.Text.Encoding.ASCII.GetBytes(crcInput));
                return crcInput + String.Format("{0:x4}", crc);
            }
            else
            {
                return stationName;
            }
        }

        /// <summary>
        /// Checks if any char in name needs to be substituted
        /// </summary>
        private static bool CheckSubstituteName(string stationName)
        {
            // Null or empty names never need escaping.
            if (!String.IsNullOrEmpty(stationName))
            {
                string[] labels = stationName.Split(new char[] { '.' });
                foreach (string label in labels)
                {
                    // An empty label comes from a leading, trailing or doubled dot and forces
                    // escaping of the whole name.
                    if (String.IsNullOrEmpty(label))
                    {
                        return true;
                    }
                    for (int ichar = 0; ichar < label.Length; ichar++)
                    {
                        char c = label[ichar];
                        ushort code = c;
                        if (ichar == 0 && code >= 0x30 && code <= 0x39)
                        {
                            return true; //no number at first position allowed
                        }
                        if (ichar == 0 || ichar == label.Length - 1)
                        {
                            if (c == '-')
                            {
                                return true; //no "-" at first or last position allowed
                            }
                        }
                        // These ranges cover the ASCII punctuation and symbol codes apart from
                        // hyphen and dot. Letters of either case, digits after the first position,
                        // inner hyphens and every code above 0x7F pass, so uppercase letters or
                        // non-ASCII characters alone never trigger escaping.
                        if ((code >= 0x20 && code <= 0x2C) ||
                            (code == 0x2F) ||
                            (code >= 0x3A && code <= 0x40) ||
                            (code >= 0x5B && code <= 0x60) ||
                            (code >= 0x7B && code <= 0x7F))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks if Char needs to be substituted
        /// </summary>
        private static bool CheckSubstituteChar(char c)
        {
            ushort code = c;

            if (code < 0x20 || code > 0x2D)
            {
                if (code < 0x2F || code > 0x40)
                {
                    if (code < 0x5B || code > 0x60)
                    {
                        if (code != 0x78 && code < 0x7B || code > 0x7F)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Substitutes Char
        /// </summary>
        private static string SubstituteChar(char c, bool escapingNeeded)
        {
            // Returns the escape sequence for a character, or null when the character is copied
            // verbatim; escapingNeeded matters only for x. Digits map to the three-character xd
            // form and the tilde maps to the four-character xh7e form, and the skip lengths in
            // RevertSubstitution must match these lengths.
            UInt32 code = (UInt32)c;

            switch (code)
            {
                case 0x20: return "xa";
                case 0x21: return "x1";
                case 0x22: return "xc";
                case 0x23: return "xe";
                case 0x24: return "xf";
                case 0x25: return "xg";
                case 0x26: return "xi";
                case 0x2018: return "xj";
                case 0x28: return "xk";
                case 0x29: return "xl";
                case 0x2A: return "xm";
                case 0x2B: return "xn";
                case 0x2C: return "xo";
                case 0x2D: return "xq";
                case 0x2F: return "xr";
                case 0x30: return "xd0";
                case 0x31: return "xd1";
                case 0x32: return "xd2";
                case 0x33: return "xd3";
                case 0x34: return "xd4";
                case 0x35: return "xd5";
                case 0x36: return "xd6";
                case 0x37: return "xd7";
                case 0x38: return "xd8";
                case 0x39: return "xd9";
                case 0x3A: return "xs";
                case 0x3B: return "xt";
                case 0x3C: return "x4";
                case 0x3D: return "xv";
                case 0x3E: return "xw";
                case 0x3F: return "xy";
                case 0x40: return "xz";
                case 0x5B: return "x2";
                case 0x5C: return "xu";
                case 0x5D: return "x5";
                case 0x5F: return "xb";
                case 0x60: return "x6";
                case 0x78: return (escapingNeeded) ? "xx" : null;// preferred
                case 0x7B: return "x7";
                case 0x7C: return "x8";
                case 0x7D: return "x9";
                case 0x7E: return "xh7e";
                // Any code not listed returns null, so the caller appends the character unchanged.
                default: return null;
            }
        }

        /// <summary>
        /// Decodes the stationname of a Device according to "PROFINET IEC 61158 / IEC 61784 Part 5/..., F.2.2 Rules for unscrambling the NameOfStation"
        /// </summary>
        internal static string DecodeStationname(this string stationNameAscii)
        {
            // Null or empty input skips decoding and is returned as given by the final return.
            try
            {
                IdnMapping map = new IdnMapping();
                if (!String.IsNullOrEmpty(stationNameAscii))
                {
                    string stationNameDecoded = map.GetUnicode(stationNameAscii);
                    string sCRC = string.Empty;
                    if (stationNameDecoded.Length > 4)
                        sCRC = stationNameDecoded.Substring(stationNameDecoded.Length - 4);
                    ushort nCrcValue = 0;
                    // A name is unescaped only when it is longer than four characters, its last
                    // four parse as a hex ushort, and that value equals the CRC of the rest. For
                    // example, station1 ends in ion1, which is not hex, so it is returned as
                    // GetUnicode produced it.
                    if (stationNameDecoded.Length > 4 && ushort.TryParse(sCRC, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out nCrcValue))
                    {
                        //cut out crc from name and recalculate
                        string nameWithoutCrc = stationNameDecoded.Substring(0, stationNameDecoded.Length - 4);
                        // The CRC is recomputed over the ASCII bytes of the text before the
                        // suffix, the same kind of input EncodeSpecialCharacters hashed. The
                        // ushort cast loses nothing, because CalculateCrc returns at most 16 bits.
                        ulong calcCrc = CalculateCrc(System.Text.Encoding.ASCII.GetBytes(nameWithoutCrc));
                        // When the CRC does not match, the name is returned as decoded by the
                        // IDN step.
                        if (nCrcValue == (ushort)calcCrc)
                        {
                            //crc ok
                            List<string> escapedLabels = new List<string>();
                            string[] labels = nameWithoutCrc.Split(new char[] { '.' });
                            foreach (string label in labels)
                            {
                                if (label == "x3")
                                {
                                    escapedLabels.Add(string.Empty); //replace "label.x3.label" with "label...label"
                                }
                                else
                                {
                                    // Every label except x3 goes through DecodeLabel, including
                                    // labels without escapes. For example, boxxxa1 decodes to box
                                    // 1 and xd1-axq to 1-a-, both in lowercase, since encoding
                                    // lowercased them.
                                    string origLabel = DecodeLabel(label);
                                    escapedLabels.Add(origLabel);
                                }
                            }

                            StringBuilder origName = new StringBuilder();
                            for (int i = 0; i < escapedLabels.Count; i++)
                            {
                                origName.Append(escapedLabels[i]);
                                if (i < escapedLabels.Count - 1)
                                {
                                    origName.Append(".");
                                }
                            }
                            string sOrigName = origName.ToString();
                            return sOrigName;
                        }
                        // On a CRC mismatch, the hex-looking suffix is treated as part of an
                        // ordinary name and kept.
                        return stationNameDecoded;
                    }
                    else
                    {
                        return stationNameDecoded; //non encoded name
                    }
                }
            }
            catch
            {
            }
            // Reached for null or empty input and after any exception, and returns the input
            // unchanged.
            return stationNameAscii;
        }

        /// <summary>
        /// Decodes a label of a station name
        /// </summary>
        private static string DecodeLabel(string label)
        {
            StringBuilder origLabel = new StringBuilder();
            for (int i = 0; i < label.Length; i++)
            {
                char ch = label[i];
                // An x is treated as an escape only when a character follows it; an x at the end
                // is copied as it is. RevertSubstitution reports how many characters after the x
                // it consumed, and that count plus the loop step skips the whole escape: 1 for xa,
                // 2 for xd5, 3 for xh7e.
                if (ch == 'x' && i + 1 < label.Length)
                {
                    int iskip;
                    char origChar = RevertSubstitution(i, label, out iskip);
                    origLabel.Append(origChar);
                    i += iskip;
                }
                else
                {
                    origLabel.Append(ch);
                }
            }
            string result = origLabel.ToString();
            return result;
        }

        /// <summary>
        /// Reverts the substitution starting at the given position of a label
        /// </summary>
        private static char RevertSubstitution(int i, string label, out int len)
        {
            // len counts the characters consumed after the x and stays 1 for single-letter codes.
            len = 1;
            char ch1 = label[i + 1];
            switch (ch1)
            {
                case 'a': return ' ';
                case '1': return '!';
                case 'c': return '"';
                case 'e': return '#';
                case 'f': return '$';
                case 'g': return '%';
                case 'i': return '&';
                case 'j': return '‘';

                case 'k': return '(';
                case 'l': return ')';
                case 'm': return '*';
                case 'n': return '+';
                case 'o': return ',';
                case 'q': return '-';
                case 'r': return '/';
                case 's': return ':';
                case 't': return ';';
                case '4': return '<';
                case 'v': return '=';
                case 'w': return '>';
                case 'y': return '?';
                case 'z': return '@';
                case '2': return '[';
                case 'u': return '\\';
                case '5': return ']';
                case 'b': return '_';
                case '6': return '`';
                // xp and xx stand for the letters themselves; xx undoes the doubling that
                // SubstituteChar applies to every x.
                case 'p': return 'p';
                case 'x': return 'x';
                case '7': return '{';
                case '8': return '|';
                case '9': return '}';

                case 'd':
                    // need two chars after d to decode d\in[0,9]
                    if (i + 2 < label.Length)
                    {
                        char ch2 = label[i + 2];
                        switch (ch2)
                        {
                            case '0':
                            case '1':
                            case '2':
                            case '3':
                            case '4':
                            case '5':
                            case '6':
                            case '7':
                            case '8':
                            case '9':
                                len = 2;
                                return ch2;
                        }
                    }
                    // Without a digit after it, xd yields the letter d with len 1.
                    return ch1;
                case 'h':
                    // xh becomes a tilde and consumes three characters after the x, as in xh7e,
                    // whenever at least one character follows the h. The characters after h are
                    // not compared.
                    if (i + 2 < label.Length)
                    {
                        len = 3;
                        return '~';
                    }
                    else
                    {
                        return ch1;
                    }
                // Any other code letter yields itself, and the x before it is dropped.
                default:
                    return ch1;
            }
        }

        /// <summary>
        /// Calculates the CRC-16 for passed input - "software CRC-16 with polynomial X^16 + X^15 + X^2 + 1" as defined in PROFINET Specification
        /// </summary>
        internal static ulong CalculateCrc(byte[] input)
        {
            // Null throws ArgumentNullException; an empty array returns 0, the starting value.
            if (input == null)
            {
                throw new ArgumentNullException("input");
            }
            ulong crc = 0x0000UL;

            // Table-driven, with one lookup per byte. The low byte of the running value XORed with
            // the input byte always lies in 0..255, so it indexes the 256-entry m_CrcTable, and
            // that entry is XORed with the running value shifted right by 8.
            for (int i = 0; i < input.Length; i++)
            {
                // Calculate upper part of crc (bits #8-#15)
                crc = (crc >> 8)
                    // Calculate lower part of crc (bits #0-#7)
                    ^ m_CrcTable[(crc & 0x0000000000FFUL) ^ input[i]];
            }
            // Use only #16 bits
            crc &= 0x0000FFFFUL;

            // After the mask, callers can cast the result to ushort or format it as four hex
            // digits without losing bits.
            return crc;
        }
    }
}
