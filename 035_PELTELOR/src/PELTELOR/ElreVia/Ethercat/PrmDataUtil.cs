/*
 * Reads and writes values in a parameter byte buffer, and converts between byte arrays and
 * bracketed comma lists such as "[1,2,3]". A value is handled either as a little-endian integer of
 * DataType.Size bytes or, when the DataType is a bitfield, as a bit range inside the single byte
 * at lOffset. Every buffer method branches on IsBitfield first, and all bitfield branches build
 * their mask with CreateBitMask. Read methods cope with short buffers by returning 0, an empty
 * string or partial results. The write methods throw ArgumentOutOfRangeException when the offset
 * falls outside the buffer.
 */
using System;
using System.Text;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// Value parser and formatter for the various documented datatypes
    /// </summary>
    /// <remarks>
    /// The byte arrays must be passed in order to store and retrieve the data from the input/output buffers in EtherCATDeviceParameter
    /// </remarks>
    internal static class PrmDataUtil
    {
        /// <summary>
        /// Gets a value from a byte array as numeric value
        /// </summary>
        public static long GetValue(byte[] data, long lOffset, DataType type)
        {
            // Calculate the integer value
            if (type.IsBitfield)
            {
                int nVal = 0;
                int nMask = 0;
                if (lOffset >= data.Length)
                {
                    return 0;
                }
                // Only the byte at lOffset is read; bit positions count from its least significant
                // bit.
                nVal = data[lOffset];

                // Example: FirstBit 2 and LastBit 4 give mask 0x1C. Byte 0xB6 masked is 0x14, and
                // the shift by 2 below yields 5.
                nMask = CreateBitMask(type.FirstBit, type.LastBit);

                nVal &= nMask;

                // Scale out value
                nVal >>= type.FirstBit;

                // The byte cast keeps the result in 0..255, so bitfields are never sign-extended.
                return (byte)nVal;
            }
            else
            {
                long lVal = 0;
                // Bytes are assembled little-endian, with byte i shifted left by 8*i. For example,
                // {0x34,0x12} with Size 2 gives 0x1234.
                for (int i = 0; i < type.Size; ++i)
                {
                    long tmpVal = 0;
                    try
                    {
                        // A byte past the end of data throws inside the try. The exception is
                        // traced and that byte counts as 0, so a short buffer gives a partial
                        // value instead of an exception.
                        tmpVal = (long)data[lOffset + i] << (i * 8);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                    lVal |= tmpVal;

                }

                //work out the sign bit

                if (type.IsSigned && type.Size < 8 && (lVal & (1L << ((type.Size * 8) - 1))) != 0)
                {
                    // Sign extension for types shorter than 8 bytes: if the top bit of the
                    // Size-byte value is set, all higher bits are filled. Example: Size 2 signed
                    // with bytes {0xFE,0xFF} gives 0xFFFE; bit 15 is set, so the result becomes
                    // -2. An 8-byte value already fills all 64 bits.
                    lVal |= (~0L << (type.Size * 8));
                }
                return lVal;
            }
        }

        /// <summary>
        /// Writes a value into a byte array
        /// </summary>
        public static byte[] SetValue(byte[] data, long lOffset, DataType type, long nValue)
        {
            // Calculate the integer value
            if (type.IsBitfield)
            {
                int nVal = 0;
                int nMask = 0;
                // Only the low byte of nValue is used, and the mask later drops any bits above the
                // field width.
                int nNewVal = (byte)nValue;
                if (lOffset >= data.Length)
                {
                    throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
                }
                nVal = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);

                nVal &= ~nMask; //clear the bits
                // Example: FirstBit 2, LastBit 4, existing byte 0xFF and value 2. Clearing with
                // mask 0x1C gives 0xE3, (2 << 2) & 0x1C is 0x08, and the stored byte becomes 0xEB.
                nVal |= ((nNewVal << type.FirstBit) & nMask);

                data[lOffset] = (byte)nVal;
            }
            else
            {
                // The whole field must fit in data; if it does not, nothing is written.
                if (lOffset + type.Size > data.Length)
                {
                    throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");
                }
                long lVal = nValue;
                for (int i = 0; i < type.Size; ++i)
                {
                    // Bytes are written little-endian, low byte first, and bits of nValue beyond
                    // Size bytes are discarded. For example, 0x12345 with Size 2 stores
                    // {0x45,0x23}.
                    data[lOffset + i] = (byte)(lVal & 0xff);
                    lVal >>= 8;
                }
            }
            return data;
        }

        /// <summary>
        /// Writes a range into a byte array
        /// </summary>
        public static byte[] SetValueAsArray(byte[] data, long lOffset, DataType type, byte[] abyArray)
        {
            // Calculate the integer value
            if (type.IsBitfield)
            {
                int nVal = 0;
                int nMask = 0;
                if (lOffset >= data.Length)
                {
                    throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset has to be smaller than size of data");
                }
                nVal = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);

                nVal &= ~nMask; //clear the bits
                // The source byte is chosen from abyArray by FirstBit / 8 and shifted by FirstBit
                // % 8. For FirstBit 0..7, the source is abyArray[0] shifted left by FirstBit.
                int index = (int)(type.FirstBit / 8);
                // If abyArray has no byte at that index, data is left unchanged.
                if ((index >= 0) && (index < abyArray.Length))
                {
                    byte nNewVal = abyArray[index];
                    nVal |= ((nNewVal << type.FirstBit % 8) & nMask);

                    data[lOffset] = (byte)nVal;
                }
            }
            else
            {
                if (lOffset + type.Size > data.Length)
                {
                    throw new ArgumentOutOfRangeException("lOffset", lOffset, "Offset + size has to be smaller than size of data");
                }
                for (int i = 0; i < type.Size; ++i)
                {
                    // A shorter abyArray leaves the remaining bytes of the field as they were, and
                    // extra bytes in abyArray are ignored.
                    if (i < abyArray.Length)
                    {
                        data[lOffset + i] = abyArray[i]; ;
                    }
                }
            }
            return data;
        }


        /// <summary>
        /// Creates a mask with the bits from nFirstBit to nLastBit (inclusive) set
        /// </summary>
        public static int CreateBitMask(int nFirstBit, int nLastBit)
        {
            // Example: nFirstBit 2 and nLastBit 4 give (1 << 3) - 1 = 0b111, which is shifted left
            // by 2 to 0x1C.
            return ((1 << ((nLastBit - nFirstBit) + 1)) - 1) << nFirstBit;
        }
        /// <summary>
        /// Gets a value from a byte array as string value
        /// </summary>
        public static string GetValueAsString(byte[] data, long lOffset, DataType type)
        {
            string stVal = String.Empty;

            // Calculate the integer value
            if (type.IsBitfield)
            {
                int nVal = 0;
                int nMask = 0;
                if (lOffset >= data.Length)
                {
                    return String.Empty;
                }
                nVal = data[lOffset];

                nMask = CreateBitMask(type.FirstBit, type.LastBit);
                nVal &= nMask;
                // Unlike GetValue, the field value becomes the code of a single character. Value 5
                // therefore gives the character U+0005, not the text "5".
                char cVal = (char)(nVal >> type.FirstBit);

                stVal += cVal.ToString();

                return stVal;
            }
            else
            {
                StringBuilder bldr = new StringBuilder();
                for (int i = 0; i < type.Size; ++i)
                {
                    char chVal = ' ';
                    try
                    {
                        // Each byte becomes the char with the same code. A byte past the end of
                        // the buffer is traced and left as a space, so the result always has Size
                        // characters.
                        chVal = (char)data[lOffset + i];
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.Message);
                    }
                    bldr.Append(chVal);

                }
                return bldr.ToString();
            }
        }

        /// <summary>
        /// converts a string containing values corresponding to a selected view to a byte array.
        /// 
        /// </summary>
        /// <param name="stValue"></param>
        /// <param name="uiNumber">number of entries to return</param>
        internal static byte[] ConvertStringToArray(string stValue, uint uiNumber)
        {
            byte[] aby = null;

            // Brackets are removed wherever they occur, so "[1,2,3]" and "1,2,3" parse the same
            // way. This accepts the form that ConvertArrayToString produces.
            stValue = stValue.Replace("[", "").Replace("]", "");

            /*we need something like 1,2,3,4,5,6*/
            string[] arrayValues = stValue.Split(',');

            if (uiNumber == 0)
            {
                /*caller had not back, then we simple return the array*/
                uiNumber = ((uint)arrayValues.Length);
            }

            // More entries than uiNumber yield null, while fewer leave the trailing bytes at 0.
            // For example, "[1,2]" with uiNumber 4 gives {1,2,0,0}.
            if (arrayValues.Length <= uiNumber)
            {
                /*we need to calculate the numerical representation*/
                Core.LanguageModel.IConverterFromIEC from = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                aby = new byte[uiNumber];
                Core.LanguageModel.TypeClass eUserType;
                object value;
                int iCounter = 0;

                try
                {
                    foreach (string stValueSingle in arrayValues)
                    {
                        // Each entry goes through the IEC integer converter. Convert.ToByte throws
                        // OverflowException for values outside 0..255.
                        from.GetInteger(stValueSingle, out value, out eUserType);
                        aby[iCounter] = Convert.ToByte(value);
                        iCounter++;
                    }
                }
                catch (Exception e)
                {
                    // Parsing stops at the first failing entry. The exception is traced and the
                    // partly filled array is still returned, not null.
                    Trace.TraceError(e.Message);
                }
            }

            return aby;
        }

        internal static string ConvertArrayToString(byte[] byAddress)
        {
            // Without a display mode, bytes are formatted in decimal.
            return ConvertArrayToString(byAddress, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode.Decimal);
        }

        internal static string ConvertArrayToString(byte[] byAddress, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode displaymode)
        {
            if (byAddress != null)
            {
                StringBuilder bldr = new StringBuilder();
                bldr.Append("[");
                PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC convert
                    = (PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC)APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, displaymode);
                for (int i = 0; i < byAddress.Length; i++)
                {
                    // Each byte is formatted as an IEC BYTE in the requested display mode. Entries
                    // are joined with commas and no spaces, inside brackets that
                    // ConvertStringToArray strips again.
                    String a = convert.GetInteger(byAddress[i], Core.LanguageModel.TypeClass.BYTE);
                    bldr.Append(a);
                    if (i < byAddress.Length - 1)
                    {
                        bldr.Append(",");
                    }
                }
                bldr.Append("]");

                return bldr.ToString();
            }
            else
            {
                // A null array gives an empty string rather than "[]".
                return string.Empty;
            }
        }
    }
}
