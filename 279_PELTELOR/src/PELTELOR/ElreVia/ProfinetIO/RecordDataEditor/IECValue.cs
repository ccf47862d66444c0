/*
 * Parses record values written in IEC literal syntax by handing the text to the language model's
 * scanner and IEC converter instead of parsing it itself. The data type given at construction
 * picks the target type code or the duration prefix. The pair and triple readers split on commas
 * and run each part through the number conversion or ConvertIEC. Conversion failures in the number
 * and pair readers are caught and reported as false.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor.Util;
using System;

namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor
{
    internal class IECValue
    {
        private readonly PNDataType dataType;

        internal IECValue(PNDataType dataType)
        {
            this.dataType = dataType;
        }

        /// <summary>
        /// The leading minus is removed before the literal is built because the sign is applied to
        /// the TimeSpan afterwards; "-1s" becomes "T#1s" and then a negated span.
        /// NetworkTimeDifference uses the LTIME# prefix and every other type T#.
        /// </summary>
        internal TimeSpan ReadTimeSpan(string stValue)
        {
            
            bool isNeg = stValue.Length > 0 && stValue[0] == '-';
            if (isNeg) stValue = stValue.Substring(1);

            string t = string.Empty;
            if (dataType == PNDataType.NetworkTimeDifference)
            {
                t = "LTIME#" + stValue;
            }
            else
                t = "T#" + stValue;

            IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(t, false, false, false, false);
            IToken retType = null;
            scan.GetNext(out retType);
            ulong duration = 0;
            bool accu = false;
            scan.GetLDuration(retType, out duration, out accu);
            // Dividing by 100 gives one TimeSpan tick per 100 units of the scanned duration, so
            // 1500 becomes 15 ticks.
            TimeSpan ts = new TimeSpan((long)(duration / 100));
            if (isNeg) ts = ts.Negate();
            return ts;
        }

        internal bool TryConvertNumber(string stValue, out IConvertible conv)
        {
            TypeCode tci = PNDataTypeConverter.GetTypeCode(dataType);

            return TryConvertNumber(stValue, tci, out conv);
        }

        /// <summary>
        /// For float and double targets, text with a dot is read as a real literal and anything
        /// else as an integer literal, so "3" and "3.0" both convert; all other types are read as
        /// integers. Convert.ChangeType then narrows to the type code, and any exception from the
        /// converter or from overflow, such as a value too large for a byte, yields false.
        /// </summary>
        private static bool TryConvertNumber(string stValue, TypeCode typeCode, out IConvertible conv)
        {
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
            object value = null;

            try
            {
                TypeClass retTypeClass;
                if (typeCode == TypeCode.Double || typeCode == TypeCode.Single)
                {
                    if (stValue.Contains("."))
                        converter.GetReal(stValue, out value, out retTypeClass);
                    else
                        converter.GetInteger(stValue, out value, out retTypeClass);
                }
                else
                    converter.GetInteger(stValue, out value, out retTypeClass);

                value = Convert.ChangeType(value, typeCode);
                conv = value as IConvertible;
                return true;
            }
            catch (Exception)
            {
            }

            conv = null;
            return false;
        }

        #region Conversions

        /// <summary>
        /// Both parts are IEC numeric literals read as bytes, so the status needs no 0x prefix
        /// here.
        /// </summary>
        internal bool TryReadUnsigned8Unsigned8(string txt, out Unsigned8Unsigned8 u8u8)
        {
            if (txt != null)
            {
                // we expect a comma separated pair here (1 byte: unsigned 8; 1 byte (Coding)
                string[] stByte = txt.Split(',');
                if (stByte.Length == 2)
                {
                    u8u8 = new Unsigned8Unsigned8();
                    if (ConvertIEC.TryParseNumeric<byte>(stByte[0], out u8u8.Value)
                        && ConvertIEC.TryParseNumeric<byte>(stByte[1], out u8u8.Status))
                        return true;
                }
            }

            u8u8 = null;
            return false;
        }

        /// <summary>
        /// The float part goes through TryConvertNumber with TypeCode.Single, so "2" and "2.5" are
        /// both accepted; the status must be a byte literal.
        /// </summary>
        internal bool TryReadFloat32Unsigned8(string txt, out Float32Unsigned8 u8u8)
        {
            if (txt != null)
            {
                // we expect a comma separated pair here (4 byte: float32, 1 byte (Coding)
                string[] stByte = txt.Split(',');
                if (stByte.Length == 2)
                {
                    u8u8 = new Float32Unsigned8();
                    IConvertible conv = (IConvertible)0;
                    if(TryConvertNumber(stByte[0], TypeCode.Single, out conv)
                        && ConvertIEC.TryParseNumeric<byte>(stByte[1], out u8u8.Status)
                       )
                    {
                        u8u8.Value = (Single)conv;
                        return true;
                    }
                }
            }

            u8u8 = null;
            return false;
        }

        /// <summary>
        /// The first two byte literals fill Value in order and the third becomes Status.
        /// </summary>
        internal bool TryReadOctetString2Unsigned8(string txt, out OctetString2Unsigned8 octet2u8)
        {
            if (txt != null)
            {
                // we expect a comma separated triple here (2 byte: char array (0x.., 0x..), 1 byte (Coding)
                string[] stByte = txt.Split(',');
                if (stByte.Length == 3)
                {
                    octet2u8 = new OctetString2Unsigned8();
                    if (ConvertIEC.TryParseNumeric<byte>(stByte[0], out octet2u8.Value[0])
                        && ConvertIEC.TryParseNumeric<byte>(stByte[1], out octet2u8.Value[1])
                        && ConvertIEC.TryParseNumeric<byte>(stByte[2], out octet2u8.Status))
                        return true;
                }
            }

            octet2u8 = null;
            return false;
        }
        #endregion Conversions
    }

}
