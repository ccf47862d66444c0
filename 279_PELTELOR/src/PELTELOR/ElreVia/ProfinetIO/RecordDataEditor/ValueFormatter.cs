/*
 * Turns raw record data into display text, chosen by the PROFINET data type of a ValueRef.
 * FormatIEC tests the data type, reads a number, a fixed number of bytes or a string at the
 * reference's byte offset through a ValueEncoder, and passes the result to a type-specific
 * formatter. Among these are fixed-point formatters, value-with-status formatters, decoders for
 * composite types and strings, and IEC duration converters from the language model manager. The
 * SymbolicValues flag and the GSD profile given to the constructor decide whether a plain numeric
 * value is shown as its enumerated text. A type that matches no branch, or a read that returns an
 * unexpected type, gives an empty string.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Util;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    class ValueFormatter
    {
        /// <summary>
        /// When this is true and the GSD defines enumerated values for a numeric reference,
        /// FormatNumeric returns the matching text instead of the number.
        /// </summary>
        public bool SymbolicValues
        {
            get { return this.symbolicValues; }
            set { this.symbolicValues = value; }
        }

        internal ValueFormatter(ISO15745Profile gsd)
        {
            this.gsd = gsd;
        }

        /// <summary>
        /// The checks form one else-if chain. Unipolar216, E2 and C4 are tested before the generic
        /// IsNumeric branch, so those types never reach the plain number path.
        /// </summary>
        internal string FormatIEC(ValueRef dataRef, ValueEncoder encoder)
        {
            PNDataType dttype = dataRef.DataType;
            if (dttype == PNDataType.Unipolar216)
            {
                IConvertible value = encoder.ReadNumber(System.TypeCode.UInt16, (int)dataRef.ByteOffset);
                // If the encoder does not return a ushort, this branch returns nothing, and
                // control reaches the empty string at the end of the method.
                if (value is ushort)
                    return FormatUnipolar216(value);
            }
            else if (dttype == PNDataType.E2)
            {
                IConvertible value = encoder.ReadNumber(System.TypeCode.UInt16, (int)dataRef.ByteOffset);
                if (value is ushort)
                    return FormatE2(value);
            }
            else if (dttype == PNDataType.C4)
            {
                IConvertible value = encoder.ReadNumber(System.TypeCode.Int32, (int)dataRef.ByteOffset);
                if (value is int)
                    return FormatC4(value);
            }
            else if (dataRef.IsNumeric)
            {
                IConvertible value = encoder.ReadNumber(dataRef);
                return ValueFormatter.FormatNumeric(gsd, dataRef, value, this.SymbolicValues);
            }
            else if (dttype == PNDataType.Boolean)
            {
                // A Boolean is one byte, and any nonzero byte is shown as TRUE.
                IConvertible value = encoder.ReadNumber(System.TypeCode.Byte, (int)dataRef.ByteOffset);
                bool b = false;
                if (value is byte)
                {
                    byte v = (byte)value;
                    b = v > 0;
                }
                if(!b)
                    return "FALSE";
                else
                    return "TRUE";
            }
            else if (dttype == PNDataType.V2 || dttype == PNDataType.L2)
            {
                // V2 and L2 are shown as four hex digits, so 0x00A5 gives "16#00A5".
                IConvertible value = encoder.ReadNumber(System.TypeCode.UInt16, (int)dataRef.ByteOffset);
                if (value is ushort)
                {
                    ushort v = (ushort)value;
                    return string.Format("16#{0:X4}", v);
                }
            }
            else if (dttype == PNDataType.Unsigned8Unsigned8)
            {
                // Composite types are read as fixed byte counts and decoded into their own
                // structures: 2 bytes here, 5 for Float32Status8 and 3 for OctetString2Unsigned8.
                byte[] dt = encoder.ReadBytes(dataRef.ByteOffset, 2);
                Unsigned8Unsigned8 unsigned8 = ValueEncoder.DecodeUnsigned8Unsigned8(dt);
                return unsigned8.FormatIEC();
            }
            else if (dttype == PNDataType.Float32Status8)
            {
                byte[] dt = encoder.ReadBytes(dataRef.ByteOffset, 5);
                Float32Unsigned8 float32Unsigned8 = ValueEncoder.DecodeFloat32Unsigned8(dt);
                return float32Unsigned8.FormatIEC();
            }
            else if (dttype == PNDataType.OctetString2Unsigned8)
            {
                byte[] dt = encoder.ReadBytes(dataRef.ByteOffset, 3);
                OctetString2Unsigned8 octetString2Unsigned8 = ValueEncoder.DecodeOctetString2Unsigned8(dt);
                return octetString2Unsigned8.FormatIEC();
            }
            else if (dttype == PNDataType.Unsigned16_S)
            {
                // The low two bits hold a status, and the remaining bits hold the value. For
                // example, 23 gives 23 >> 2 = 5 and 23 & 3 = 3, so the text is "5G".
                IConvertible value = encoder.ReadNumber(System.TypeCode.UInt16, (int)dataRef.ByteOffset);
                if (value is ushort)
                {
                    ushort v = (ushort)value;
                    return string.Format("{0}{1}",v >> 2,Get_Status(v&3));
                }
            }
            else if (dttype == PNDataType.Integer16_S)
            {
                // For the signed type, >> keeps the sign, so a raw value of -1 gives -1 >> 2 = -1
                // and a status of 3, which shows as "-1G".
                IConvertible value = encoder.ReadNumber(System.TypeCode.Int16, (int)dataRef.ByteOffset);
                if (value is short)
                {
                    short v = (short)value;
                    return string.Format("{0}{1}",v >> 2,Get_Status(v&3));
                }
            }
            else if (dttype == PNDataType.Unsigned8_S)
            {
                IConvertible value = encoder.ReadNumber(System.TypeCode.Byte, (int)dataRef.ByteOffset);
                if (value is byte)
                {
                    byte v = (byte)value;
                    return string.Format("{0}{1}",v >> 2,Get_Status(v&3));
                }
            }
            else if (dttype == PNDataType.OctetString_S)
            {
                byte[] val = encoder.ReadBytes(dataRef);
                string str = FormatUtil.CreateIECArrayHex(val);
                return str;
            }
            else if (dataRef.IsString)
            {
                // Visible strings are shown as text. Other string types are shown as an IEC hex
                // byte array.
                if (dataRef.IsVisibleString)
                {
                    string val = encoder.ReadVisibleString(dataRef);
                    return val;
                }
                else
                {
                    byte[] val = encoder.ReadBytes(dataRef);
                    string str = FormatUtil.CreateIECArrayHex(val);
                    return str;
                }
            }
            else if (dttype == PNDataType.UnicodeString8)
            {
                byte[] val = encoder.ReadBytes(dataRef);
                string str = ValueEncoder.DecodeUnicodeString8(val);
                return str;
            }
            else if (dttype == PNDataType.Item61131_STRING)
            {
                byte[] val = encoder.ReadBytes(dataRef);
                string str = ValueEncoder.Decode61131_STRING(val);
                return str;
            }
            else if (dttype == PNDataType.Item61131_WSTRING)
            {
                byte[] val = encoder.ReadBytes(dataRef);
                string str = ValueEncoder.Decode61131_WSTRING(val);
                return str;
            }
            else if (dataRef.IsDate)
            {
                // Date types go to FormatDateTime and time spans go to FormatTimeSpan. Both choose
                // their exact format from the data type again.
                DateTime val = encoder.ReadDate(dataRef);
                return FormatDateTime(dataRef, val);
            }
            else if (dataRef.IsTimeSpan)
            {
                TimeSpan val = encoder.ReadTimeSpan(dataRef);
                return FormatTimeSpan(dataRef, val);
            }
            else if (dttype == PNDataType.TimeStamp)
            {
                // Both timestamp types are decoded from 12 bytes. They differ only in whether the
                // result is printed as a point in time or as a difference.
                byte[] val = encoder.ReadBytes(dataRef.ByteOffset, 12);
                TimeStamp ts = ValueEncoder.DecodeTimeStamp(val);
                return ts.FormatTimestamp();
            }
            else if (dttype == PNDataType.TimeStampDifference)
            {
                byte[] val = encoder.ReadBytes(dataRef.ByteOffset, 12);
                TimeStamp ts = ValueEncoder.DecodeTimeStamp(val);
                return ts.FormatTimestampDifference();
            }
            else if (dttype == PNDataType.TimeStampDifferenceShort)
            {
                // The 8-byte signed value is split into whole seconds and a nine-digit fraction by
                // FormatTimeDifferenceShort.
                IConvertible value = encoder.ReadNumber(System.TypeCode.Int64, (int)dataRef.ByteOffset);
                return FormatTimeDifferenceShort((long)value);
            }
            return string.Empty;
        }

        /// <summary>
        /// The low 14 bits are a fraction in steps of 1/16384, and the top two bits add 100 each.
        /// Four decimal places are kept after truncation, and trailing zeros are dropped. For
        /// example, 0x2000 gives a fraction of 8192, so nachkomma = 500000, vorkomma = 50, and the
        /// text is "50.0". 0x4000 gives "100.0".
        /// </summary>
        private static string FormatUnipolar216(IConvertible numericValue)
        {
            ushort s = (ushort) numericValue;
            ulong fraction = (ulong) (s & 0x3fff);
            uint nachkomma = (uint)((fraction * 1000000) / 16384);
            uint vorkomma = (uint)((s >> 14) * 100) + (nachkomma / 10000);
            string nachkommastr = string.Format("{0:0000}", nachkomma % 10000).TrimEnd('0');
            if (nachkommastr.Length == 0) nachkommastr = "0";
            return string.Format("{0}.{1}", vorkomma, nachkommastr);
        }

        /// <summary>
        /// Sign-magnitude format. Bit 15 is the sign, bits 7 to 14 are the whole part, and bits 0
        /// to 6 count steps of 1/128. Since 1/128 = 0.0078125, the fraction is the step count times
        /// 78125, padded to seven digits. For example, 0x0140 gives a whole part of 2 and 64 steps,
        /// so 64 * 78125 = 5000000, and the text is "2.5".
        /// </summary>
        private static string FormatE2(IConvertible numericValue)
        {
            ushort s = (ushort) numericValue;
            bool negate = (s & 0x8000) > 0;
            ulong fraction = (ulong) (s & 0x007f);
            ulong fraction2 = fraction * 78125;
            uint exponent = (uint) ((s >> 7) & 0xff);
            string frac = string.Format("{0:0000000}", fraction2).TrimEnd('0');
            if (frac.Length == 0) frac = "0";
            return string.Format("{0}{1}.{2}", (negate ? "-" : ""), exponent, frac);
        }

        /// <summary>
        /// A fixed-point value with four decimal places. Both % and / truncate toward zero. The
        /// remainder is made positive, and the minus sign is added only when the whole part is 0,
        /// because otherwise vorkomma already carries it. For example, -15000 gives "-1.5" and
        /// -5000 gives "-0.5".
        /// </summary>
        private static string FormatC4(IConvertible numericValue)
        {
            int val = (int) numericValue;
            int nachkomma = val % 10000;
            if (nachkomma < 0) nachkomma = -nachkomma;
            int vorkomma = val / 10000;
            string sign = (val < 0 && vorkomma == 0) ? "-" : "";
            string nachkommastr = string.Format("{0:0000}", nachkomma).TrimEnd('0');
            if (nachkommastr.Length == 0) nachkommastr = "0";
            return string.Format("{0}{1}.{2}", sign, vorkomma, nachkommastr);
        }

        private static string FormatFraction(ulong fraction, int numDigits)
        {
            return string.Format("{0}", fraction);
        }

        /// <summary>
        /// Uses the same sign rule as FormatC4, with nine decimal places. For example, -500000000
        /// gives sec = 0, so the sign is written here, and the text is "-0.5".
        /// </summary>
        private string FormatTimeDifferenceShort(long numericValue)
        {
            long sec = numericValue / 1000000000L;
            string sign = (numericValue < 0 && sec == 0) ? "-" : "";
            if (numericValue < 0)
                numericValue = -numericValue;
            long fraction = numericValue % 1000000000L;
            // The fraction is padded to nine digits before trailing zeros are dropped, so
            // 1000000050 gives "1.00000005".
            string frac = fraction.ToString("D9").TrimEnd('0');
            if (frac.Length == 0) frac = "0";
            return string.Format("{0}{1}.{2}", sign, sec, frac);
        }

        /// <summary>
        /// Callers pass v &amp; 3, so only the four cases below occur.
        /// </summary>
        private string Get_Status(int status)
        {
            switch (status)
            {
                case 0:
                    return "B"; // bad
                case 1:
                    return "S"; // suspect
                case 2:
                    return "U"; // uncertain
                case 3:
                    return "G"; // good
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Both date-with-time types and NetworkTime use the full date and time. A time of day
        /// without a date shows only the time. Any other type gives an empty string.
        /// </summary>
        internal static string FormatDateTime(ValueRef dataRef, DateTime date)
        {
            switch (dataRef.DataType)
            {
                case PNDataType.TimeOfDaywithdateindication:
                case PNDataType.BinaryDate:
                    return date.ToString("yyyy-MM-dd HH:mm:ss.FFF");
                case PNDataType.TimeOfDaywithoutdateindication:
                    return date.ToString("HH:mm:ss.FFF");
                case PNDataType.NetworkTime:
                    return date.ToString("yyyy-MM-dd HH:mm:ss.FFF");
                default:
                    break;
            }
            return string.Empty;
        }

        /// <summary>
        /// NetworkTimeDifference is formatted as an LTIME duration. Its magnitude is passed in
        /// nanoseconds (100-nanosecond ticks times 100), and the "LTIME#" prefix is removed. Every
        /// other span is rounded to whole milliseconds, formatted as a TIME duration, and stripped
        /// of "T#".
        /// </summary>
        internal static string FormatTimeSpan(ValueRef dataRef, TimeSpan timeSpan)
        {
            if (dataRef.DataType == PNDataType.NetworkTimeDifference)
            {
                IConverterToIEC2 conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DisplayDisabled) as IConverterToIEC2;
                TimeSpan duration = timeSpan.Duration();
                // Duration() drops the sign, so the minus is taken from the original ticks and put
                // in front.
                string str = timeSpan.Ticks < 0 ? "-" : "";
                str += conv.GetLDuration(Convert.ToInt64(duration.Ticks * 100)).Replace("LTIME#", string.Empty);
                return str;
            }
            else
            {
                IConverterToIEC conv = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DisplayDisabled) as IConverterToIEC;
                return conv.GetDuration(Convert.ToInt64(timeSpan.TotalMilliseconds)).Replace("T#", string.Empty);
            }
        }

        /// <summary>
        /// The GSD profile is kept only for enum lookups in FormatNumeric.
        /// </summary>
        private readonly ISO15745Profile gsd;
        private bool symbolicValues;
        /// <summary>
        /// The shared converter is created on the first read of ConverterToIEC and reused after
        /// that.
        /// </summary>
        private static IConverterToIEC2 toIEC;
        public static IConverterToIEC2 ConverterToIEC
        {
            get
            {
                if (toIEC == null)
                    toIEC = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.DisplayDisabled) as IConverterToIEC2;
                return toIEC;
            }
        }

        /// <summary>
        /// In symbolic mode with enum entries present, the value is matched against the entry keys.
        /// If no key matches, the result is an empty string, not the number. Otherwise a float is
        /// formatted by the IEC converter as REAL8 for double and REAL4 for other floats, and any
        /// other number uses ToString.
        /// </summary>
        internal static string FormatNumeric(ISO15745Profile gsd, ValueRef dataRef, IConvertible numericValue, bool symbolic)
        {
            List<KeyValuePair<IConvertible,string>> enumList = dataRef.CreateEnumValues(gsd);
            if (enumList.Count > 0 & symbolic)
            {
                // A default pair has a null Value, which marks "no match found".
                KeyValuePair<IConvertible,string> deftext = new KeyValuePair<IConvertible, string>();
                foreach (KeyValuePair<IConvertible, string> item in enumList)
                {
                    // The loop does not stop at a match, so if several keys compare equal, the
                    // last one wins.
                    IComparable key = item.Key as IComparable;
                    IComparable nw = numericValue as IComparable;
                    if (key != null && nw != null && key.CompareTo(nw) == 0)
                        deftext = item;
                }
                if (deftext.Value != null)
                    return deftext.Value;
            }
            else
            {                   
                if (dataRef.IsFloat)
                {
                    TypeClass typeCls = dataRef.TypeCode == TypeCode.Double ? TypeClass.REAL8 : TypeClass.REAL4;
                    return ConverterToIEC.GetReal(numericValue, typeCls);
                }
                else
                {
                    return numericValue.ToString();
                }
            }
            return string.Empty;
        }
    }   
}
