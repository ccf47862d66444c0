/*
 * Turns a record value written in GSDML text notation into the bytes for one PROFINET data type.
 * The data type is fixed at construction and steers every step: TryEncode picks a branch by type
 * and calls a matching reader (plain or fixed-point number, bit list, nibble list,
 * value-with-status pair, qualified value, time stamp, date or duration). It then hands the parsed
 * value to ValueEncoder for the byte layout; booleans and octet strings are built here instead.
 * Readers report bad input mostly by returning false, but several parse calls throw, so callers of
 * TryEncode can see both outcomes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;


namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    /// <summary>
    /// Holds no state besides the data type, so one instance can encode any number of values of
    /// that type.
    /// </summary>
    internal class GSDMLValue
    {
        private readonly PNDataType dataType;

        internal GSDMLValue(PNDataType dataType)
        {
            this.dataType = dataType;
        }

        /// <summary>
        /// Parses a comma-separated list of hex octets into bytes in list order; for example "0x52,
        /// 0x33,\n0x1" gives {0x52, 0x33, 0x01}. Empty entries from doubled commas are dropped. An
        /// entry without the 0x prefix becomes 0 rather than an error, and bad hex digits or values
        /// above 0xFF throw from Convert.ToByte.
        /// </summary>
        internal byte[] ReadOctetString(string octetString)
        {
            // P-value (GSDML) : i[0]=0x52, i[1]=0x33, i[2]=0x62, i[3]=0x1, i[4]=0x1, i[5]=0x11, i[6]=0x33, i[7]=0x1

            string sOctet = Regex.Replace(octetString, @"\s+", " ");           //remove all double spaces, new lines and tabs.

            // Entries are trimmed after this split, so " 0x33" passes the 0x test whether or not
            // the GSDML value has a blank after the comma.
            string[] sOctets = sOctet.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            sOctets = Array.ConvertAll(sOctets, s => s.Trim());
            byte[] bytes = Array.ConvertAll(sOctets, delegate(string part)
                {
                    if (part.StartsWith("0x", StringComparison.OrdinalIgnoreCase))          // only the 0x notation is supported for octets
                    {
                        return Convert.ToByte(part.Substring(2), 16);   // octets are treated as unsigned numbers
                    }
                    else return (byte)0;
                });

            return bytes;
        }

        /// <summary>
        /// Reads xs:dateTime text through XmlConvert; text that is not a valid xs:dateTime throws
        /// FormatException instead of returning a flag, so the date branch of TryEncode can throw.
        /// </summary>
        internal DateTime ReadDate(string stValue)
        {
            DateTimeFormatInfo provider = CultureInfo.InvariantCulture.DateTimeFormat;
            DateTime date = XmlConvert.ToDateTime(stValue, XmlDateTimeSerializationMode.Unspecified);
            return date;
        }

        /// <summary>
        /// Parses an xs:duration with XmlConvert. For the time-difference-without-date type, a
        /// value with no "T" has "P" replaced by "PT", so hour, minute and second fields may be
        /// written without the T separator: "P5H" becomes "PT5H". Values that already contain "T"
        /// pass unchanged, and invalid text throws FormatException.
        /// </summary>
        internal TimeSpan ReadTimeSpan(string stValue)
        {
            string stTime = stValue;

            if (dataType == PNDataType.TimeDifferencewithoutdateindication && !stTime.Contains("T"))
                stTime = stTime.Replace("P", "PT");

            string foo = XmlConvert.ToString(new TimeSpan(7, 23, 0, 13, 999));    // P7DT23H00M13.999S
            TimeSpan time = XmlConvert.ToTimeSpan(stTime);

            return time;
        }

        /// <summary>
        /// Produces the number that ValueEncoder.EncodeNumber writes. Fixed-point types are
        /// computed here as scaled integers from the decimal text; every other numeric type goes
        /// through Convert.ChangeType, where any exception becomes a false return.
        /// </summary>
        internal bool TryConvertNumber(string stValue, out IConvertible conv)
        {
            if (PNDataTypeConverter.IsFixed(dataType))
            {
                // Fixed-point Format Type
                if (stValue != null)
                {
                    string[] parts = stValue.Split('.');
                    int nIntPart = 0;
                    // Only "whole" or "whole.fraction" is accepted, so "1.2.3" fails. int.Parse
                    // and ParseFraction throw on non-digit text rather than returning false.
                    if (parts.Length >= 1 && parts.Length <= 2)
                    {
                        // A leading "-" is kept by int.Parse, so "-1.5" gives nIntPart = -1 and
                        // fraction "5".
                        nIntPart = int.Parse(parts[0]);
                        bool bFraction = parts.Length >= 2;
                        string strFraction = string.Empty;
                        if (bFraction) strFraction = parts[1];
                        switch (dataType)
                        {
                            case PNDataType.E2:
                                // E2 keeps 8 whole bits above a 7-bit fraction in steps of 1/128,
                                // with the sign in bit 15. A 7-digit fraction divided by 78125
                                // (10^7/128) gives the 1/128 count, and adding 39062 first rounds
                                // it to nearest. "1.5": fraction 5000000, (5000000 + 39062) /
                                // 78125 = 64, plus 1 << 7 = 128 gives 192 (0x00C0); "-1.5" adds
                                // 0x8000 and gives 0x80C0.
                                if (nIntPart > -256 && nIntPart < 256)
                                {
                                    uint uFraction = ParseFraction(strFraction, 7);

                                    uint binFraction = (uFraction + 39062) / 78125;
                                    bool neg = IsNegative(parts[0]);
                                    if (nIntPart < 0)
                                        nIntPart = -nIntPart;
                                    byte byIntPart = (byte)nIntPart;
                                    ushort usNum = (ushort)((byIntPart << 7) + binFraction);
                                    if (neg)
                                        usNum += 0x8000;
                                    conv = (short)usNum;
                                    return true;
                                }
                                break;
                            case PNDataType.Unipolar216:
                                // Accepts 0 to below 400. The hundreds (0 to 3) fill the top two
                                // bits, and the rest of the value, out of 100 with 4 fraction
                                // digits, is scaled to 14 bits by x * 16384 / 1000000 after adding
                                // 30. "150.5": lFraction = 50 * 10000 + 5000 = 505000, (505030 *
                                // 16384) / 1000000 = 8274, plus 1 << 14 gives 24658 (0x6052).
                                if (nIntPart >= 0 && nIntPart < 400)
                                {
                                    uint uFraction = ParseFraction(strFraction, 4);
                                    long lFraction = ((nIntPart % 100) * 10000) + uFraction;

                                    uint binFraction = (uint)((lFraction + 30) * 16384 / 1000000);
                                    byte byIntPart = (byte)(nIntPart / 100);
                                    ushort usNum = (ushort)((byIntPart << 14) + binFraction);
                                    conv = usNum;
                                    return true;
                                }
                                break;
                            case PNDataType.C4:
                                // C4 is a signed count of 1/10000 steps: "12.34" gives 12 * 10000
                                // + 3400 = 123400, and "-12.34" gives -120000 - 3400 = -123400.
                                // The whole-part limit keeps nIntPart * 10000 inside int. The
                                // check below still rejects results such as "214748.9999"
                                // (2147489999), which pass int.MaxValue once the fraction is
                                // added.
                                if (nIntPart >= -214748 && nIntPart <= 214748)
                                {
                                    uint uFraction = 0;
                                    if (!string.IsNullOrEmpty(strFraction))
                                        uFraction = ParseFraction(strFraction, 4);

                                    long usNum = nIntPart * 10000;
                                    // An input such as "-0.5" parses to nIntPart = 0, so the sign is
                                    // taken from the text and the result is -5000.
                                    if (!IsNegative(parts[0]))
                                        usNum += (int)uFraction;
                                    else
                                        usNum -= (int)uFraction;

                                    if (usNum >= int.MinValue && usNum <= int.MaxValue)
                                    {
                                        conv = (int)usNum;
                                        return true;
                                    }
                                }
                                break;
                        }
                    }
                }

                // Whole parts out of range, more than one dot, a null value and a fixed type with
                // no case above all end here.
                conv = null;
                return false;
            }

            // Convert.ChangeType uses the invariant culture, so "1.5" needs a dot separator
            // whatever the user's locale, and overflow or bad text is caught below.
            TypeCode tc = PNDataTypeConverter.GetTypeCode(dataType);
            
            try
            {
                conv = (IConvertible)Convert.ChangeType(stValue, tc, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
            }

            conv = null;
            return false;
        }

        /// <summary>
        /// Tells from the text of the whole part whether a value is negative, since "-0.5" parses
        /// to a whole part of 0.
        /// </summary>
        private static bool IsNegative(string wholePart)
        {
            return wholePart.TrimStart().StartsWith("-", StringComparison.Ordinal);
        }

        /// <summary>
        /// Reads exactly numDigits fraction digits as an integer, padding missing digits with zeros
        /// and ignoring extra ones: ("5", 7) gives 5000000 and ("123456789", 7) gives 1234567. An
        /// empty string gives 0, and a non-digit character throws from uint.Parse.
        /// </summary>
        private uint ParseFraction(string fractionPart, int numDigits)
        {
            uint ret = 0;
            for (int i = 0; i < numDigits; i++)
            {
                ret *= 10;
                uint digit = 0;
                if (i < fractionPart.Length)
                {
                    digit = uint.Parse(fractionPart.Substring(i, 1));
                }
                ret += digit;
            }
            return ret;
        }


        /// <summary>
        /// Reads a number followed by one qualifier letter and packs the number into the upper bits
        /// and the 2-bit qualifier from GetQualifier into the lowest two: "100G" for an unsigned
        /// 16-bit type gives (100 &lt;&lt; 2) + 3 = 403. At least two characters are needed, the
        /// last must be B, S, U or G, and types whose code is not UInt16, Int16 or Byte fail.
        /// </summary>
        private bool TryConvertNumber_S(string stValue, out IConvertible conv)
        {
            if (stValue != null && stValue.Length >= 2)
            {
                byte qualifier = 0;
                char q = stValue[stValue.Length - 1];
                if (GetQualifier(q, out qualifier))
                {
                    string strVal = stValue.Substring(0, stValue.Length - 1);

                    TypeCode tc = PNDataTypeConverter.GetTypeCode(dataType);

                    switch (tc)
                    {
                        case TypeCode.UInt16:
                            ushort usVal = 0;
                            if (ushort.TryParse(strVal, out usVal))
                            {
                                usVal = (ushort)(usVal << 2);
                                usVal = (ushort)(usVal + qualifier);
                                conv = usVal;
                                return true; 
                            }
                            break;
                        case TypeCode.Int16:
                            short sVal = 0;
                            if (short.TryParse(strVal, out sVal))
                            {
                                sVal = (short)(sVal << 2);
                                sVal = (short)(sVal + qualifier);
                                conv = sVal;
                                return true;
                            }
                            break;
                        case TypeCode.Byte:
                            byte bUVal = 0;
                            if (byte.TryParse(strVal, out bUVal))
                            {
                                bUVal = (byte)(bUVal << 2);
                                bUVal = (byte)(bUVal + qualifier);
                                conv = bUVal;
                                return true;
                            }
                            break;
                    }
                }
            }

            conv = null;
            return false;
        }

        /// <summary>
        /// Maps the qualifier letters to 2-bit codes 0 to 3; any other character, lowercase letters
        /// included, returns false with 0.
        /// </summary>
        private bool GetQualifier(char c, out byte qualifier)
        {
            switch (c)
            {
                case 'B':
                    qualifier = 0;
                    return true;
                case 'S':
                    qualifier = 1;
                    return true;
                case 'U':
                    qualifier = 2;
                    return true;
                case 'G':
                    qualifier = 3;
                    return true;
                default:
                    qualifier = 0;
                    return false;
            }
        }

        /// <summary>
        /// Builds 3 bytes per comma-separated entry: all octet values first, in entry order, then
        /// two qualifier bytes per entry. Each entry is a 0x octet followed by eight qualifier
        /// letters, taken as its last eight characters. Qualifier i of entry j goes into byte
        /// numOctets + 2j + i/4 at bit offset (i % 4) * 2, so the single entry "0x12BSUGBBBB" gives
        /// {0x12, 0xE4, 0x00}, since 0 + (1 &lt;&lt; 2) + (2 &lt;&lt; 4) + (3 &lt;&lt; 6) = 228.
        /// </summary>
        private bool TryConvertOctetString_S(string stValue, out byte[] encodedBytes)
        {
            if (stValue != null)
            {
                string[] parts = stValue.Split(',');

                int numOctets = parts.Length;

                encodedBytes = new byte[numOctets * 3];

                int j = 0;
                foreach(string part in parts)
                {
                    // Entries shorter than ten characters, or whose octet part fails to parse,
                    // leave their three bytes at zero while j still advances, and the method still
                    // returns true.
                    if (part.Length >= 10)
                    {
                        string strQualifier = part.Substring(part.Length - 8);
                        string strOctet = part.Substring(0, part.Length - 8);

                        byte octet = 0;
                        if (TryConvertOctet(strOctet, out octet))
                        {
                            encodedBytes[j] = octet;

                            for (int i = 0; i <= 7; i++)
                            {
                                byte qualifier = 0;
                                if (GetQualifier(strQualifier[i], out qualifier))
                                {

                                    int byteRow = i * 2 / 8;
                                    int shiftBy = (i % 4) * 2;
                                    int index = numOctets + j * 2 + byteRow;
                                    // += acts as a bitwise OR here because each 2-bit slot starts
                                    // at zero and is written once; an unknown qualifier letter
                                    // leaves its slot at 0, the same code as B.
                                    encodedBytes[index] += (byte)(qualifier << shiftBy);
                                }
                            }
                        }
                    }
                    j++;
                }
                return true;
            }
          
            encodedBytes = null;
            return false;
        }

        /// <summary>
        /// Accepts only 0x hex after trimming. A missing prefix, bad digits or a value over 0xFF
        /// all give false with octet 0, since the exceptions from Convert.ToByte are caught.
        /// </summary>
        private bool TryConvertOctet(string octetPart, out byte octet)
        {
            try
            {
                octetPart = octetPart.Trim();
                if (octetPart.StartsWith("0x", StringComparison.OrdinalIgnoreCase))          // only the 0x notation is supported for octets
                {
                    octet = Convert.ToByte(octetPart.Substring(2), 16);   // octets are treated as unsigned numbers
                    return true;
                }
            }
            catch
            { }
            octet = 0;
            return false;
        }

        /// <summary>
        /// Packs exactly 16 comma-separated booleans into a 16-bit word, with the first entry in
        /// the highest bit: "true" followed by fifteen "false" gives 0x8000. Any entry that
        /// bool.TryParse rejects, or a count other than 16, returns false.
        /// </summary>
        internal bool TryReadV2(string stValue, out ushort v2)
        {
            v2 = 0;
            if (stValue != null)
            {
                string[] parts = stValue.Split(',');
                if (parts.Length == 16)
                {
                    foreach (string part in parts)
                    {
                        bool b;
                        ushort bit = 0;
                        if (bool.TryParse(part, out b))
                        {
                            if (b)
                                bit = 1;
                            v2 = (ushort)(v2 << 1);
                            v2 = (ushort)(v2 + bit);
                        }
                        else
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Packs exactly four comma-separated decimal nibbles (0 to 15) into a 16-bit word, with
        /// the first entry highest: "1,2,3,4" gives 0x1234 and "15,0,0,1" gives 0xF001. A value of
        /// 16 or more, non-numeric text or a count other than four returns false.
        /// </summary>
        internal bool TryReadL2(string stValue, out ushort l2)
        {
            l2 = 0;
            if (stValue != null)
            {
                string[] parts = stValue.Split(',');
                if (parts.Length == 4)
                {
                    foreach (string part in parts)
                    {
                        ushort nibble=0;
                        if (ushort.TryParse(part, out nibble) && nibble < 16)
                        {
                            l2 = (ushort)(l2 << 4);
                            l2 = (ushort)(l2 + nibble);
                        }
                        else
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads "value,status", where the value is a decimal byte and the status a single 0x
        /// octet: "12,0x80" gives Value 12 and Status 0x80. Bad decimal or hex text throws from
        /// byte.Parse or ReadOctetString rather than returning false, and a status without 0x
        /// becomes 0.
        /// </summary>
        internal bool TryReadUnsigned8Unsigned8(string stValue, out Unsigned8Unsigned8 u8u8)
        {
            if (stValue != null)
            {
                string[] values = stValue.Split(',');
                if (values.Length == 2)
                {
                    u8u8 = new Unsigned8Unsigned8();
                    u8u8.Value = byte.Parse(values[0]);
                    byte[] status = ReadOctetString(values[1]);
                    if (status.Length == 1)
                    {
                        u8u8.Status = status[0];
                        return true;
                    }
                }
            }

            u8u8 = null;
            return false;
        }

        /// <summary>
        /// Same "value,status" shape with an invariant-culture float, so "1.5,0x80" gives 1.5f and
        /// 0x80; parse exceptions are caught here and give false. Because the split is on commas,
        /// the float must use a dot.
        /// </summary>
        private bool TryReadFloat32Unsigned8(string stValue, out Float32Unsigned8 f32u8)
        {
            if (stValue != null)
            {
                string[] values = stValue.Split(',');
                if (values.Length == 2)
                {
                    f32u8 = new Float32Unsigned8();
                    try
                    {
                        f32u8.Value = Convert.ToSingle(values[0], CultureInfo.InvariantCulture);
                        byte[] status = ReadOctetString(values[1]);
                        if (status.Length == 1)
                        {
                            f32u8.Status = status[0];
                            return true;
                        }
                    }
                    catch
                    { }
                }
            }

            f32u8 = null;
            return false;
        }

        /// <summary>
        /// Expects exactly three 0x octets. The first two become the 2-byte value in order and the
        /// third the status, so "0x01, 0x02, 0x80" gives Value {0x01, 0x02} and Status 0x80.
        /// </summary>
        private bool TryReadOctetString2(string stValue, out OctetString2Unsigned8 octetStringU8)
        {
            if (stValue != null)
            {
                try
                {
                    byte[] values = ReadOctetString(stValue);
                    if (values.Length == 3)
                    {
                        octetStringU8 = new OctetString2Unsigned8();
                        octetStringU8.Value = new byte[2];
                        octetStringU8.Value[0] = values[0];
                        octetStringU8.Value[1] = values[1];
                        octetStringU8.Status = values[2];
                        return true;
                    }
                }
                catch
                { }
            }

            octetStringU8 = null;
            return false;
        }

        /// <summary>
        /// Tests the data type branch by branch, so the first matching test wins. byteLength is
        /// used only by the string and octet-string branches; OctetString is cut or zero-padded to
        /// it by Array.Resize, so "0x01" with length 3 gives {0x01, 0x00, 0x00}. The date and
        /// duration branches return true unconditionally, so their parse errors surface as
        /// exceptions, while failed readers in other branches fall through to the final false.
        /// </summary>
        internal bool TryEncode(string stValue, UInt16 byteLength, out byte[] encodedBytes)
        {
            if (PNDataTypeConverter.CheckIsNumeric(dataType))
            {
                IConvertible conv = null;
                if (this.TryConvertNumber(stValue, out conv))
                {
                    encodedBytes = ValueEncoder.EncodeNumber(dataType, conv);
                    return true;
                }
            }
            else if (dataType == PNDataType.Boolean)
            {
                bool b = false;
                // bool.TryParse accepts "true" or "false" in any letter case, and the result is
                // one byte, 1 or 0.
                if (!string.IsNullOrEmpty(stValue) && bool.TryParse(stValue, out b))
                {
                    byte conv = 0;
                    if (b)
                        conv = 1;
                    encodedBytes = new byte[1];
                    encodedBytes[0] = conv;
                    return true;
                }
            }
            else if (dataType == PNDataType.V2)
            {
                ushort v2 = 0;
                if (TryReadV2(stValue, out v2))
                {
                    encodedBytes = ValueEncoder.EncodeNumber(PNDataType.Unsigned16, v2);
                    return true;
                }
            }
            else if (dataType == PNDataType.L2)
            {
                ushort l2 = 0;
                if (TryReadL2(stValue, out l2))
                {
                    encodedBytes = ValueEncoder.EncodeNumber(PNDataType.Unsigned16, l2);
                    return true;
                }
            }
            else if (dataType == PNDataType.Unsigned8Unsigned8)
            {
                Unsigned8Unsigned8 u8u8 = null;
                if (TryReadUnsigned8Unsigned8(stValue, out u8u8))
                {
                    encodedBytes = ValueEncoder.EncodeUnsigned8Unsigned8(u8u8);
                    return true;
                }
            }
            else if (dataType == PNDataType.Float32Status8)
            {
                Float32Unsigned8 u8f32 = null;
                if (TryReadFloat32Unsigned8(stValue, out u8f32))
                {
                    encodedBytes = ValueEncoder.EncodeFloat32Unsigned8(u8f32);
                    return true;
                }
            }
            else if (dataType == PNDataType.OctetString2Unsigned8)
            {
                OctetString2Unsigned8 u8octet2 = null;
                if (TryReadOctetString2(stValue, out u8octet2))
                {
                    encodedBytes = ValueEncoder.EncodeOctetString2Unsigned8(u8octet2);
                    return true;
                }
            }
            else if (dataType == PNDataType.Unsigned16_S || dataType == PNDataType.Integer16_S || dataType == PNDataType.Unsigned8_S)
            {
                IConvertible conv = null;
                if (this.TryConvertNumber_S(stValue, out conv))
                {
                    encodedBytes = ValueEncoder.EncodeNumber(dataType, conv);
                    return true;
                }
            }
            else if (dataType == PNDataType.OctetString_S)
            {
                return TryConvertOctetString_S(stValue, out encodedBytes);
            }
            else if (dataType == PNDataType.VisibleString)
            {
                encodedBytes = ValueEncoder.EncodeVisibleString(stValue, byteLength);
                return true;
            }
            else if (dataType == PNDataType.OctetString)
            {
                encodedBytes = ReadOctetString(stValue);
                Array.Resize(ref encodedBytes, byteLength);
                return true;
            }
            else if (dataType == PNDataType.UnicodeString8)
            {
                encodedBytes = ValueEncoder.EncodeUnicodeString8(stValue, byteLength);
                return true;
            }
            else if (dataType == PNDataType.Item61131_STRING)
            {
                encodedBytes = ValueEncoder.Encode61131_STRING(stValue, byteLength);
                return true;
            }
            else if (dataType == PNDataType.Item61131_WSTRING)
            {
                encodedBytes = ValueEncoder.Encode61131_WSTRING(stValue, byteLength);
                return true;
            }
            else if (PNDataTypeConverter.CheckIsDateTime(dataType))
            {
                DateTime date = this.ReadDate(stValue);
                encodedBytes = ValueEncoder.GetDateBytes(this.dataType, date);
                return true;
            }
            else if (PNDataTypeConverter.CheckIsTimeSpan(dataType))
            {
                TimeSpan time = this.ReadTimeSpan(stValue);
                encodedBytes = ValueEncoder.GetTimeSpanBytes(this.dataType, time);
                return true;
            }
            else if (dataType == PNDataType.TimeStamp)
            {
                TimeStamp ts = null;
                if (TryConvertTimeStamp(stValue, out ts))
                {
                    encodedBytes = ValueEncoder.EncodeTimeStamp(ts);
                    return true;
                }
            }
            else if (dataType == PNDataType.TimeStampDifference)
            {
                TimeStamp ts = null;
                if (TryConvertTimeStampDifference(stValue, out ts))
                {
                    encodedBytes = ValueEncoder.EncodeTimeStamp(ts);
                    return true;
                }
            }
            else if (dataType == PNDataType.TimeStampDifferenceShort)
            {
                long timeDiff = 0;
                if (TryConvertTimeStampDifferenceShort(stValue, out timeDiff))
                {
                    encodedBytes = ValueEncoder.EncodeNumber(PNDataType.TimeStampDifferenceShort, timeDiff);
                    return true;
                }
            }

            encodedBytes = null;
            return false;
        }

        /// <summary>
        /// Reads a time-source letter (G, L or A) followed by seconds with an optional fraction of
        /// up to nine digits. "G12.5" gives Status 0, SecondsHigh 0, SecondsLow 12 and Nanoseconds
        /// 500000000. The seconds are split into the bits above 32 and the low 32 bits, and a
        /// negative or non-numeric seconds part throws from ulong.Parse.
        /// </summary>
        private bool TryConvertTimeStamp(string stValue, out TimeStamp timestamp)
        {
            if (stValue != null && stValue.Length > 1)
            {
                ushort timeSource = 0;
                if (GetTimeSource(stValue[0], out timeSource))
                {
                    string strVal = stValue.Substring(1);
                    string[] parts = strVal.Split('.');
                    ulong fSeconds = 0;
                    if (parts.Length >= 1 && parts.Length <= 2)
                    {
                        fSeconds = ulong.Parse(parts[0]);
                        bool bFraction = parts.Length >= 2;
                        uint uNanoSeconds = 0;
                        if (bFraction) uNanoSeconds = ParseFraction(parts[1], 9);
                        ulong maxVal = 0x1FFFFFFFFFFFF;

                        if (fSeconds >= 0 && fSeconds < maxVal)
                        {
                            timestamp = new TimeStamp();
                            timestamp.Status = timeSource;
                            timestamp.SecondsHigh = (ushort)(fSeconds >> 32);
                            timestamp.SecondsLow = (uint)(fSeconds & 0xFFFFFFFF);
                            timestamp.Nanoseconds = uNanoSeconds;
                            return true;
                        }
                    }
                }
            }

            timestamp = null;
            return false;
        }

        /// <summary>
        /// Same layout as a time stamp, but the seconds are signed and stored as a magnitude with
        /// the sign in Status. "-3.25" gives Status 1, SecondsLow 3 and Nanoseconds 250000000,
        /// while "3.25" gives Status 0. Seconds outside ±0x1FFFFFFFFFFFF fail.
        /// </summary>
        private bool TryConvertTimeStampDifference(string stValue, out TimeStamp timestamp)
        {
            if (stValue != null && stValue.Length > 1)
            {
                string strVal = stValue;
                string[] parts = strVal.Split('.');
                long fSeconds = 0;
                if (parts.Length >= 1 && parts.Length <= 2)
                {
                    fSeconds = long.Parse(parts[0]);
                    bool bFraction = parts.Length >= 2;
                    uint uNanoSeconds = 0;
                    if (bFraction) uNanoSeconds = ParseFraction(parts[1], 9);
                    long maxVal = 0x1FFFFFFFFFFFF;

                    if (fSeconds <= maxVal && fSeconds >= -maxVal)
                    {
                        timestamp = new TimeStamp();
                        timestamp.Status = (ushort)(IsNegative(parts[0]) ? 1 : 0);
                        if (fSeconds < 0)
                        {
                            fSeconds = -fSeconds;
                        }
                        timestamp.SecondsHigh = (ushort)(fSeconds >> 32);
                        timestamp.SecondsLow = (uint)(fSeconds & 0xFFFFFFFF);
                        timestamp.Nanoseconds = uNanoSeconds;

                        return true;
                    }
                }
            }

            timestamp = null;
            return false;
        }


        /// <summary>
        /// Returns a signed count of nanoseconds: seconds * 1000000000, with the nine-digit
        /// fraction added, or subtracted when the text starts with "-". "-1.5" gives -1000000000 -
        /// 500000000 = -1500000000, and "-0.5" gives -500000000 because the sign is read from the
        /// text.
        /// </summary>
        private bool TryConvertTimeStampDifferenceShort(string stValue, out long timeDiff)
        {
            if (stValue != null && stValue.Length > 1)
            {
                string strVal = stValue;
                string[] parts = strVal.Split('.');
                long fSeconds = 0;
                if (parts.Length >= 1 && parts.Length <= 2)
                {
                    fSeconds = long.Parse(parts[0]);
                    bool bFraction = parts.Length >= 2;
                    uint uNanoSeconds = 0;
                    if (bFraction) uNanoSeconds = ParseFraction(parts[1], 9);

                    timeDiff = fSeconds * 1000000000;
                    if (!IsNegative(parts[0]))
                        timeDiff = timeDiff + uNanoSeconds;
                    else
                        timeDiff = timeDiff - uNanoSeconds;

                    return true;
                }
            }

            timeDiff = 0;
            return false;
        }

        /// <summary>
        /// Other letters fail, and that makes TryConvertTimeStamp fail.
        /// </summary>
        private bool GetTimeSource(char s, out ushort source)
        {
            switch (s)
            {
                case 'G': // Global Time
                    source = 0;
                    return true;
                case 'L':// Local Time
                    source = 1;
                    return true;
                case 'A':// clock source absent
                    source = 2;
                    return true;
                default:
                    source = 0;
                    return false;
            }
        }
    }
}
