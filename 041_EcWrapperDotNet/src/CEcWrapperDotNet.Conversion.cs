/*
 * Converts process-data values between typed .NET objects, raw byte arrays and space-separated hex
 * text according to a DN_EC_T_DEFTYPE, and reads or writes such values at bit or byte positions in
 * a managed array or at an unmanaged address. The Read/WriteValue methods check byte alignment for
 * non-bit types, then pair a CEcWrapperTypes bit or byte accessor with ConvValueFromBytes or
 * ConvValueToBytes. Scalar types travel through a DN_EC_T_VARIANT whose buffer size comes from
 * GetBitLenOfDataType. The string converters rely on ConvStringToByteArray and
 * ConvStringFromByteArray for the hex form of byte-oriented types. The EEPROM methods pin the
 * managed buffer for the native call and convert between byte counts and 2-byte unit counts, and
 * InitInstance lists the instance in m_oInstances before init and removes it again on failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using DN_EC_T_CFGSLAVE_HANDLE = System.IntPtr;
using DN_EC_T_VARIANT = EcWrapperDotNet.InternalTypes.SDN_EC_T_VARIANT;
using DN_EC_T_SB_STATUS_NTFY_DESC = EcWrapperDotNet.InternalTypes.SDN_EC_T_SB_STATUS_NTFY_DESC;
using DN_EC_T_CFG_SLAVE_INFO = EcWrapperDotNet.InternalTypes.SDN_EC_T_CFG_SLAVE_INFO;
using DN_EC_T_SLAVE_PROP = EcWrapperDotNet.InternalTypes.SDN_EC_T_SLAVE_PROP;

namespace EcWrapperDotNet
{
    public partial class CEcWrapperDotNet : IDisposable
    {
        #region Static helpers

        #region Convert data

        /// <summary>
        /// Convert &lt;value&gt; with datatype &lt;type&gt; to the underlying byte representation
        /// </summary>
        public static ECError ConvValueToBytes(DN_EC_T_DEFTYPE type, Object value, out byte[] bytes)
        {
            // Every failure return leaves bytes as null, so callers must check the ECError before
            // using the array.
            bytes = null;
            switch (type)
            {
                // NULL and OCTETSTRING accept only a byte array and hand back that same array
                // object, not a copy; a null value fails the is test and gives EC_NOTSUPPORTED.
                case DN_EC_T_DEFTYPE.NULL:
                case DN_EC_T_DEFTYPE.OCTETSTRING:
                    {
                        if (!(value is byte[]))
                        {
                            return ECError.EC_NOTSUPPORTED;
                        }
                        bytes = value as byte[];
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.VISIBLESTRING:
                    {
                        // The value is turned into text with ToString and encoded as ASCII, one
                        // byte per character and no terminator; the ASCII encoder replaces
                        // non-ASCII characters with '?'. A null value throws on the ToString call.
                        bytes = Encoding.ASCII.GetBytes(value.ToString());
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.GUID:
                    {
                        // check if byte array is correct size
                        Byte[] byteArray = (Byte[])value;
                        // Only an array of exactly 16 bytes passes; any other length gives
                        // EC_INVALIDPARM with bytes still null, and an accepted array is returned
                        // as the same object.
                        if (byteArray.Length != 16)
                        {
                            return ECError.EC_INVALIDPARM;
                        }

                        bytes = byteArray;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.UNICODESTRING:
                    {
                        // Buffer.BlockCopy copies raw memory, so each UInt16 becomes two bytes in
                        // the machine's byte order and 3 elements give a 6-byte array; the array
                        // cases below follow the same pattern with element sizes 2, 1, 4 and 4.
                        Byte[] byteArray = new Byte[((UInt16[])value).Length * 2];
                        Buffer.BlockCopy((UInt16[])value, 0, byteArray, 0, byteArray.Length);
                        bytes = byteArray;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_INT:
                    {
                        Byte[] byteArray = new Byte[((Int16[])value).Length * 2];
                        Buffer.BlockCopy((Int16[])value, 0, byteArray, 0, byteArray.Length);
                        bytes = byteArray;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_SINT:
                    {
                        Byte[] byteArray = new Byte[((SByte[])value).Length];
                        Buffer.BlockCopy((SByte[])value, 0, byteArray, 0, byteArray.Length);
                        bytes = byteArray;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_DINT:
                    {
                        Byte[] byteArray = new Byte[((Int32[])value).Length * 4];
                        Buffer.BlockCopy((Int32[])value, 0, byteArray, 0, byteArray.Length);
                        bytes = byteArray;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_UDINT:
                    {
                        Byte[] byteArray = new Byte[((UInt32[])value).Length * 4];
                        Buffer.BlockCopy((UInt32[])value, 0, byteArray, 0, byteArray.Length);
                        bytes = byteArray;
                        return ECError.EC_NOERROR;
                    }
                default:
                    {
                        DN_EC_T_VARIANT oVariant = new DN_EC_T_VARIANT();
                        // The scalar size is the type's bit length rounded up to whole bytes: a
                        // 24-bit type gives (24 + 7) / 8 = 3 and a 1-bit type gives 1, while the
                        // value itself is stored in the wider variant member chosen below.
                        oVariant.nBufferSize = (GetBitLenOfDataType(type) + 7) / 8;

                        switch (type)
                        {
                            case DN_EC_T_DEFTYPE.BOOLEAN:
                                // Only the text "1" or "true" in any letter case yields 1; every
                                // other text, including "0", "yes" or "2", yields 0. A bool true
                                // prints as "True" and so maps to 1.
                                oVariant.nUnsigned8 = (byte)((value.ToString().Equals("1") || (value.ToString().ToLower().Equals("true"))) ? 1 : 0);
                                break;
                            case DN_EC_T_DEFTYPE.BIT1:
                            case DN_EC_T_DEFTYPE.BIT2:
                            case DN_EC_T_DEFTYPE.BIT3:
                            case DN_EC_T_DEFTYPE.BIT4:
                            case DN_EC_T_DEFTYPE.BIT5:
                            case DN_EC_T_DEFTYPE.BIT6:
                            case DN_EC_T_DEFTYPE.BIT7:
                            case DN_EC_T_DEFTYPE.BIT8:
                            case DN_EC_T_DEFTYPE.UNSIGNED8:
                            case DN_EC_T_DEFTYPE.BYTE:
                            case DN_EC_T_DEFTYPE.BITARR8:
                                // BIT1 to BIT8 all parse into a full byte, so the accepted range
                                // is 0..255 whatever the bit width; Byte.Parse throws
                                // FormatException on non-numeric text and OverflowException
                                // outside that range.
                                oVariant.nUnsigned8 = Byte.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.BIT9:
                            case DN_EC_T_DEFTYPE.BIT10:
                            case DN_EC_T_DEFTYPE.BIT11:
                            case DN_EC_T_DEFTYPE.BIT12:
                            case DN_EC_T_DEFTYPE.BIT13:
                            case DN_EC_T_DEFTYPE.BIT14:
                            case DN_EC_T_DEFTYPE.BIT15:
                            case DN_EC_T_DEFTYPE.BIT16:
                            case DN_EC_T_DEFTYPE.UNSIGNED16:
                            case DN_EC_T_DEFTYPE.WORD:
                            case DN_EC_T_DEFTYPE.BITARR16:
                                oVariant.nUnsigned16 = UInt16.Parse(value.ToString());
                                break;
                            // UNSIGNED24 shares the 32-bit member and the 40- to 56-bit types
                            // below share the 64-bit member; between types of one group only
                            // nBufferSize differs.
                            case DN_EC_T_DEFTYPE.UNSIGNED24:
                            case DN_EC_T_DEFTYPE.UNSIGNED32:
                            case DN_EC_T_DEFTYPE.DWORD:
                            case DN_EC_T_DEFTYPE.BITARR32:
                                oVariant.nUnsigned32 = UInt32.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.UNSIGNED40:
                            case DN_EC_T_DEFTYPE.UNSIGNED48:
                            case DN_EC_T_DEFTYPE.UNSIGNED56:
                            case DN_EC_T_DEFTYPE.UNSIGNED64:
                                oVariant.nUnsigned64 = UInt64.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER8:
                                oVariant.nInteger8 = SByte.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER16:
                                oVariant.nInteger16 = Int16.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER24:
                            case DN_EC_T_DEFTYPE.INTEGER32:
                                oVariant.nInteger32 = Int32.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER40:
                            case DN_EC_T_DEFTYPE.INTEGER48:
                            case DN_EC_T_DEFTYPE.INTEGER56:
                            case DN_EC_T_DEFTYPE.INTEGER64:
                                oVariant.nInteger64 = Int64.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.REAL32:
                                // Parse without a culture argument reads the text in the current
                                // culture, so which decimal separator is accepted depends on the
                                // locale here.
                                oVariant.nReal32 = Single.Parse(value.ToString());
                                break;
                            case DN_EC_T_DEFTYPE.REAL64:
                                oVariant.nReal64 = Double.Parse(value.ToString());
                                break;
                            // A type not listed in either switch gives EC_NOTSUPPORTED with bytes
                            // left null.
                            default:
                                return ECError.EC_NOTSUPPORTED;
                        }
                        // GetBuffer is read only after the chosen member has been written, so the
                        // returned bytes come from the parsed value.
                        bytes = oVariant.GetBuffer();
                        return ECError.EC_NOERROR;
                    }
            }
        }

        /// <summary>
        /// Convert &lt;dataBlock&gt; of complete PD (bit)size with datatype &lt;type&gt; to the corresponding value type
        /// </summary>
        public static ECError ConvValueFromBytes(byte[] bytes, DN_EC_T_DEFTYPE type, out Object value)
        {
            // value stays null on every failure return.
            value = null;
            switch (type)
            {
                // NULL and OCTETSTRING return the input array object itself, so later changes to
                // that array show through value.
                case DN_EC_T_DEFTYPE.NULL:
                case DN_EC_T_DEFTYPE.OCTETSTRING:
                    {
                        value = bytes;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.VISIBLESTRING:
                    {
                        // The bytes are decoded as ASCII and then passed through
                        // CEcWrapperTypes.PatchString before being returned as the string value.
                        value = CEcWrapperTypes.PatchString(Encoding.ASCII.GetString(bytes));
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.GUID:
                    {
                        // check if byte array is correct size
                        if (bytes.Length != 16)
                        {
                            return ECError.EC_INVALIDPARM;
                        }
                        value = bytes;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.UNICODESTRING:
                    {
                        // The byte count is divided by the element size with integer division to
                        // size the target array, and BlockCopy lays the bytes into elements in the
                        // machine's byte order: 4 bytes give 2 UInt16 values.
                        Byte[] byteArray = (Byte[])bytes;
                        UInt16[] array = new UInt16[byteArray.Length / 2];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        value = array;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_INT:
                    {
                        Byte[] byteArray = (Byte[])bytes;
                        Int16[] array = new Int16[byteArray.Length / 2];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        value = array;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_SINT:
                    {
                        Byte[] byteArray = (Byte[])bytes;
                        SByte[] array = new SByte[byteArray.Length];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        value = array;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_DINT:
                    {
                        Byte[] byteArray = (Byte[])bytes;
                        Int32[] array = new Int32[byteArray.Length / 4];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        value = array;
                        return ECError.EC_NOERROR;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_UDINT:
                    {
                        Byte[] byteArray = (Byte[])bytes;
                        UInt32[] array = new UInt32[byteArray.Length / 4];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        value = array;
                        return ECError.EC_NOERROR;
                    }
                default:
                    {
                        // Scalars are capped at 16 bytes; a longer input returns EC_NOMEMORY
                        // before the variant is created, while any length up to 16 is handed to
                        // SetBuffer as it is.
                        if (bytes.Length > 16)
                        {
                            return ECError.EC_NOMEMORY;
                        }

                        DN_EC_T_VARIANT oVariant = new DN_EC_T_VARIANT();
                        // nBufferSize is set before SetBuffer with the same rounding as
                        // ConvValueToBytes, so both directions use one byte count per type.
                        oVariant.nBufferSize = (GetBitLenOfDataType(type) + 7) / 8;
                        oVariant.SetBuffer(bytes);

                        switch (type)
                        {
                            case DN_EC_T_DEFTYPE.BOOLEAN:
                                // Only a stored byte of exactly 1 reads as true; 0, 2 or 0xFF all
                                // read as false.
                                value = (oVariant.nUnsigned8 == 1);
                                break;
                            case DN_EC_T_DEFTYPE.BIT1:
                            case DN_EC_T_DEFTYPE.BIT2:
                            case DN_EC_T_DEFTYPE.BIT3:
                            case DN_EC_T_DEFTYPE.BIT4:
                            case DN_EC_T_DEFTYPE.BIT5:
                            case DN_EC_T_DEFTYPE.BIT6:
                            case DN_EC_T_DEFTYPE.BIT7:
                            case DN_EC_T_DEFTYPE.BIT8:
                            case DN_EC_T_DEFTYPE.UNSIGNED8:
                            case DN_EC_T_DEFTYPE.BYTE:
                            case DN_EC_T_DEFTYPE.BITARR8:
                                // Types up to 8 bits come back as a byte, BIT9 to BIT16 as UInt16,
                                // and the wider groups below likewise, matching the members
                                // ConvValueToBytes writes for the same type.
                                value = oVariant.nUnsigned8;
                                break;
                            case DN_EC_T_DEFTYPE.BIT9:
                            case DN_EC_T_DEFTYPE.BIT10:
                            case DN_EC_T_DEFTYPE.BIT11:
                            case DN_EC_T_DEFTYPE.BIT12:
                            case DN_EC_T_DEFTYPE.BIT13:
                            case DN_EC_T_DEFTYPE.BIT14:
                            case DN_EC_T_DEFTYPE.BIT15:
                            case DN_EC_T_DEFTYPE.BIT16:
                            case DN_EC_T_DEFTYPE.UNSIGNED16:
                            case DN_EC_T_DEFTYPE.WORD:
                            case DN_EC_T_DEFTYPE.BITARR16:
                                value = oVariant.nUnsigned16;
                                break;
                            case DN_EC_T_DEFTYPE.UNSIGNED24:
                            case DN_EC_T_DEFTYPE.UNSIGNED32:
                            case DN_EC_T_DEFTYPE.DWORD:
                            case DN_EC_T_DEFTYPE.BITARR32:
                                value = oVariant.nUnsigned32;
                                break;
                            case DN_EC_T_DEFTYPE.UNSIGNED40:
                            case DN_EC_T_DEFTYPE.UNSIGNED48:
                            case DN_EC_T_DEFTYPE.UNSIGNED56:
                            case DN_EC_T_DEFTYPE.UNSIGNED64:
                                value = oVariant.nUnsigned64;
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER8:
                                value = oVariant.nInteger8;
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER16:
                                value = oVariant.nInteger16;
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER24:
                            case DN_EC_T_DEFTYPE.INTEGER32:
                                value = oVariant.nInteger32;
                                break;
                            case DN_EC_T_DEFTYPE.INTEGER40:
                            case DN_EC_T_DEFTYPE.INTEGER48:
                            case DN_EC_T_DEFTYPE.INTEGER56:
                            case DN_EC_T_DEFTYPE.INTEGER64:
                                value = oVariant.nInteger64;
                                break;
                            case DN_EC_T_DEFTYPE.REAL32:
                                value = oVariant.nReal32;
                                break;
                            case DN_EC_T_DEFTYPE.REAL64:
                                value = oVariant.nReal64;
                                break;
                            // An unlisted type returns EC_NOTSUPPORTED and leaves value null even
                            // though the variant buffer was filled.
                            default:
                                return ECError.EC_NOTSUPPORTED;
                        }
                        return ECError.EC_NOERROR;
                    }
            }
        }

        /// <summary>
        /// Read value from a bytearray with &lt;type&gt; and return as value type
        /// </summary>
        public static ECError ReadValueFromBytes(byte[] bytes, UInt32 bitOffset, UInt32 bitLength, DN_EC_T_DEFTYPE type, out Object value)
        {
            value = null;

            // Bit types may start and end anywhere; every other type must have both bitOffset and
            // bitLength on a byte boundary, so bitOffset 12 or bitLength 20 gives EC_INVALIDPARM
            // with value null.
            var isBitType = IsBitDataType(type);
            if (!isBitType)
            {
                if ((bitOffset % 8 > 0) || (bitLength % 8 > 0))
                {
                    return ECError.EC_INVALIDPARM;
                }
            }

            // read bytes from memory
            byte[] readBytes;
            if (isBitType)
            {
                // Bit types are read with the raw bit offset and bit length, and the resulting
                // bytes go to ConvValueFromBytes like any other read.
                CEcWrapperTypes.ReadPdBitsFromBytes(bytes, bitOffset, bitLength, out readBytes);
            }
            else
            {
                // With alignment already checked the rounding changes nothing: bitOffset 16 and
                // bitLength 32 give byte offset 2 and a length of 4 bytes.
                var offset = (bitOffset + 7) / 8;
                var byteLength = (bitLength + 7) / 8;
                
                CEcWrapperTypes.ReadPdByteFromBytes(bytes, offset, (int)byteLength, out readBytes);
            }

            // convert bytes to value
            return ConvValueFromBytes(readBytes, type, out value);
        }

        /// <summary>
        /// Read value from IntPtr with &lt;type&gt; and return as value type
        /// </summary>
        public static ECError ReadValueFromAddress(IntPtr address, UInt32 bitOffset, UInt32 bitLength, DN_EC_T_DEFTYPE type, out Object value)
        {
            value = null;

            // Follows ReadValueFromBytes step for step, with the CEcWrapperTypes accessors that
            // take an unmanaged address instead of an array.
            var isBitType = IsBitDataType(type);
            if (!isBitType)
            {
                if ((bitOffset % 8 > 0) || (bitLength % 8 > 0))
                {
                    return ECError.EC_INVALIDPARM;
                }
            }

            // read bytes from memory
            byte[] readBytes;
            if (isBitType)
            {
                CEcWrapperTypes.ReadPdBitsFromAddress(address, bitOffset, bitLength, out readBytes);
            }
            else
            {
                var offset = (bitOffset + 7) / 8;
                var byteLength = (bitLength + 7) / 8;

                CEcWrapperTypes.ReadPdByteFromAddress(address, offset, (int)byteLength, out readBytes);
            }

            // convert bytes to value
            return ConvValueFromBytes(readBytes, type, out value);
        }

        /// <summary>
        /// Write value to a bytearray with &lt;type&gt;
        /// </summary>
        public static ECError WriteValueToBytes(byte[] bytes, UInt32 bitOffset, UInt32 bitLength, DN_EC_T_DEFTYPE type, Object value)
        {
            // Alignment is checked before conversion, so a misaligned non-bit request fails with
            // EC_INVALIDPARM without parsing value.
            var isBitType = IsBitDataType(type);
            if (!isBitType)
            {
                if ((bitOffset % 8 > 0) || (bitLength % 8 > 0))
                {
                    return ECError.EC_INVALIDPARM;
                }
            }

            byte[] readBytes;
            // Conversion runs before any write, so an unsupported or invalid value returns its
            // error and leaves the target untouched; exceptions thrown by the Parse calls in
            // ConvValueToBytes propagate to the caller.
            ECError res = ConvValueToBytes(type, value, out readBytes);
            if (res != ECError.EC_NOERROR)
            {
                return res;
            }
            
            // write bytes to memory
            if (isBitType)
            {
                // For bit types bitLength is passed on together with the converted bytes, so the
                // writer gets both the width and the full converted value.
                CEcWrapperTypes.WritePdBitsToBytes(bytes, bitOffset, readBytes, bitLength);
            }
            else
            {
                // On the byte path the number of bytes written is the length of the converted
                // array, not bitLength: a VISIBLESTRING of 3 characters writes 3 bytes starting at
                // byte bitOffset / 8.
                var offset = (bitOffset + 7) / 8;
                CEcWrapperTypes.WritePdByteToBytes(bytes, offset, readBytes);
            }
            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Write value to an IntPtr with &lt;type&gt;
        /// </summary>
        public static ECError WriteValueToAddress(IntPtr address, UInt32 bitOffset, UInt32 bitLength, DN_EC_T_DEFTYPE type, Object value)
        {
            // Mirror of WriteValueToBytes for unmanaged memory: the same alignment check and the
            // same convert-then-write order, using the address-based CEcWrapperTypes writers.
            var isBitType = IsBitDataType(type);
            if (!isBitType)
            {
                if ((bitOffset % 8 > 0) || (bitLength % 8 > 0))
                {
                    return ECError.EC_INVALIDPARM;
                }
            }

            byte[] readBytes;
            ECError res = ConvValueToBytes(type, value, out readBytes);
            if (res != ECError.EC_NOERROR)
            {
                return res;
            }

            // write bytes to memory
            if (isBitType)
            {
                CEcWrapperTypes.WritePdBitsToAddress(address, bitOffset, readBytes, bitLength);
            }
            else
            {
                var offset = (bitOffset + 7) / 8;
                CEcWrapperTypes.WritePdByteToAddress(address, offset, readBytes);
            }
            return ECError.EC_NOERROR;
        }

        /// <summary>
        /// Parses user text into the object shape ConvValueToBytes expects for each type: integer
        /// types through Parse in the current culture and byte-oriented types from space-separated
        /// hex. Parse failures throw, while bad hex and unknown types return null.
        /// </summary>
        public static Object ConvValueFromString(DN_EC_T_DEFTYPE type, string value)
        {
            switch (type)
            {
                case DN_EC_T_DEFTYPE.BOOLEAN:
                    // BOOLEAN yields a byte 1 or 0, not a bool, using the same "1" or
                    // case-insensitive "true" rule as ConvValueToBytes.
                    return (byte)((value.Equals("1") || value.ToLower().Equals("true")) ? 1 : 0);
                case DN_EC_T_DEFTYPE.BIT1:
                case DN_EC_T_DEFTYPE.BIT2:
                case DN_EC_T_DEFTYPE.BIT3:
                case DN_EC_T_DEFTYPE.BIT4:
                case DN_EC_T_DEFTYPE.BIT5:
                case DN_EC_T_DEFTYPE.BIT6:
                case DN_EC_T_DEFTYPE.BIT7:
                case DN_EC_T_DEFTYPE.BIT8:
                case DN_EC_T_DEFTYPE.UNSIGNED8:
                case DN_EC_T_DEFTYPE.BYTE:
                case DN_EC_T_DEFTYPE.BITARR8:
                    return Byte.Parse(value);
                case DN_EC_T_DEFTYPE.BIT9:
                case DN_EC_T_DEFTYPE.BIT10:
                case DN_EC_T_DEFTYPE.BIT11:
                case DN_EC_T_DEFTYPE.BIT12:
                case DN_EC_T_DEFTYPE.BIT13:
                case DN_EC_T_DEFTYPE.BIT14:
                case DN_EC_T_DEFTYPE.BIT15:
                case DN_EC_T_DEFTYPE.BIT16:
                case DN_EC_T_DEFTYPE.UNSIGNED16:
                case DN_EC_T_DEFTYPE.WORD:
                case DN_EC_T_DEFTYPE.BITARR16:
                    return UInt16.Parse(value);
                case DN_EC_T_DEFTYPE.UNSIGNED24:
                case DN_EC_T_DEFTYPE.UNSIGNED32:
                case DN_EC_T_DEFTYPE.DWORD:
                case DN_EC_T_DEFTYPE.BITARR32:
                    return UInt32.Parse(value);
                case DN_EC_T_DEFTYPE.UNSIGNED40:
                case DN_EC_T_DEFTYPE.UNSIGNED48:
                case DN_EC_T_DEFTYPE.UNSIGNED56:
                case DN_EC_T_DEFTYPE.UNSIGNED64:
                    return UInt64.Parse(value);
                case DN_EC_T_DEFTYPE.INTEGER8:
                    return SByte.Parse(value);
                case DN_EC_T_DEFTYPE.INTEGER16:
                    return Int16.Parse(value);
                case DN_EC_T_DEFTYPE.INTEGER24:
                case DN_EC_T_DEFTYPE.INTEGER32:
                    return Int32.Parse(value);
                case DN_EC_T_DEFTYPE.INTEGER40:
                case DN_EC_T_DEFTYPE.INTEGER48:
                case DN_EC_T_DEFTYPE.INTEGER56:
                case DN_EC_T_DEFTYPE.INTEGER64:
                    return Int64.Parse(value);
                case DN_EC_T_DEFTYPE.REAL32:
                    return Single.Parse(value, CultureInfo.InvariantCulture);
                case DN_EC_T_DEFTYPE.REAL64:
                    return Double.Parse(value, CultureInfo.InvariantCulture);
                case DN_EC_T_DEFTYPE.VISIBLESTRING:
                    // Text is returned unchanged; the ASCII encoding happens later in
                    // ConvValueToBytes.
                    return value;
                case DN_EC_T_DEFTYPE.OCTETSTRING:
                    {
                        // Expects hex byte pairs separated by single spaces, such as "0A FF 10";
                        // malformed text gives null.
                        return ConvStringToByteArray(value);
                    }
                case DN_EC_T_DEFTYPE.UNICODESTRING:
                    {
                        Byte[] byteArray = ConvStringToByteArray(value);
                        if (byteArray == null)
                        {
                            return null;
                        }
                        // Hex bytes are regrouped into elements in the machine's byte order, so
                        // "34 12" becomes one UInt16 of 0x1234 on a little-endian machine; a null
                        // from the hex parser is passed on as null.
                        UInt16[] array = new UInt16[byteArray.Length / 2];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        return array;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_INT:
                    {
                        Byte[] byteArray = ConvStringToByteArray(value);
                        if (byteArray == null)
                        {
                            return null;
                        }
                        Int16[] array = new Int16[byteArray.Length / 2];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        return array;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_SINT:
                    {
                        Byte[] byteArray = ConvStringToByteArray(value);
                        if (byteArray == null)
                        {
                            return null;
                        }
                        SByte[] array = new SByte[byteArray.Length];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        return array;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_DINT:
                    {
                        Byte[] byteArray = ConvStringToByteArray(value);
                        if (byteArray == null)
                        {
                            return null;
                        }
                        Int32[] array = new Int32[byteArray.Length / 4];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        return array;
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_UDINT:
                    {
                        Byte[] byteArray = ConvStringToByteArray(value);
                        if (byteArray == null)
                        {
                            return null;
                        }
                        UInt32[] array = new UInt32[byteArray.Length / 4];
                        Buffer.BlockCopy(byteArray, 0, array, 0, byteArray.Length);
                        return array;
                    }
                case DN_EC_T_DEFTYPE.GUID:
                    {
                        // The first and last characters are dropped as braces, dashes are removed
                        // and the remaining hex digits are regrouped into space-separated pairs,
                        // so "{0011...}" becomes "00 11 ...". The bytes keep the textual order,
                        // not the mixed-endian layout of System.Guid.
                        value = value.Substring(1, value.Length - 2);
                        value = value.Replace("-", "");
                        var guidBytes = "";
                        for (int i = 0; i < value.Length; i += 2)
                        {
                            guidBytes += value.Substring(i, 2) + " ";
                        }
                        return ConvStringToByteArray(guidBytes.Trim());
                    }
                default:
                    {
                        // Types not handled above return null rather than throwing.
                        return null;
                    }
            }
        }

        public static string ConvValueToString(DN_EC_T_DEFTYPE type, Object value)
        {
            // A null value prints as the empty string for every type.
            if (value == null)
            {
                return "";
            }
            switch (type)
            {
                case DN_EC_T_DEFTYPE.BOOLEAN:
                    {
                        // BOOLEAN expects a bool here and prints "True" or "False";
                        // ConvValueFromString reads "True" back because it lowercases the text
                        // before comparing.
                        if ((bool)value)
                        {
                            return "True";
                        }
                        return "False";
                    }
                case DN_EC_T_DEFTYPE.REAL32:
                    {
                        // The invariant culture keeps '.' as the decimal separator, so the text
                        // does not depend on the locale. The Parse calls in ConvValueFromString
                        // use the invariant culture as well.
                        return ((Single)value).ToString(CultureInfo.InvariantCulture);
                    }
                case DN_EC_T_DEFTYPE.REAL64:
                    {
                        return ((Double)value).ToString(CultureInfo.InvariantCulture);
                    }
                case DN_EC_T_DEFTYPE.OCTETSTRING:
                    {
                        // Byte-oriented values print as uppercase hex pairs separated by spaces,
                        // the same form ConvStringToByteArray reads back.
                        return ConvStringFromByteArray((Byte[])value);
                    }
                case DN_EC_T_DEFTYPE.UNICODESTRING:
                    {
                        // Array elements are flattened to their raw bytes in the machine's byte
                        // order before printing, so an Int16 of 0x1234 prints as "34 12" on a
                        // little-endian machine.
                        Byte[] byteArray = new Byte[((UInt16[])value).Length * 2];
                        Buffer.BlockCopy((UInt16[])value, 0, byteArray, 0, byteArray.Length);
                        return ConvStringFromByteArray(byteArray);
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_INT:
                    {
                        Byte[] byteArray = new Byte[((Int16[])value).Length * 2];
                        Buffer.BlockCopy((Int16[])value, 0, byteArray, 0, byteArray.Length);
                        return ConvStringFromByteArray(byteArray);
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_SINT:
                    {
                        Byte[] byteArray = new Byte[((SByte[])value).Length];
                        Buffer.BlockCopy((SByte[])value, 0, byteArray, 0, byteArray.Length);
                        return ConvStringFromByteArray(byteArray);
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_DINT:
                    {
                        Byte[] byteArray = new Byte[((Int32[])value).Length * 4];
                        Buffer.BlockCopy((Int32[])value, 0, byteArray, 0, byteArray.Length);
                        return ConvStringFromByteArray(byteArray);
                    }
                case DN_EC_T_DEFTYPE.ARRAY_OF_UDINT:
                    {
                        Byte[] byteArray = new Byte[((UInt32[])value).Length * 4];
                        Buffer.BlockCopy((UInt32[])value, 0, byteArray, 0, byteArray.Length);
                        return ConvStringFromByteArray(byteArray);
                    }
                case DN_EC_T_DEFTYPE.GUID:
                    {
                        // The 16 bytes become 32 hex digits without spaces; dashes are then
                        // inserted one by one at indexes 8, 13, 18 and 23, each index already
                        // counting the dashes added before it, which gives the 8-4-4-4-12
                        // grouping. The result is lowercased and wrapped in braces, the form
                        // ConvValueFromString strips apart again.
                        var guid = ConvStringFromByteArray((Byte[])value).Replace(" ", "");
                        var seps = new[] { 9, 14, 19, 24 };
                        foreach (var sep in seps)
                        {
                            guid = guid.Substring(0, sep - 1) + '-' + guid.Substring(sep - 1);
                        }
                        return "{" + guid.ToLower() + "}";
                    }
                default:
                    {
                        // All other types, scalars included, use the object's own ToString, which
                        // formats numbers in the current culture.
                        return value.ToString();
                    }
            }
        }

        public static string ConvStringFromByteArray(byte[] data)
        {
            // Null and empty arrays both give the empty string.
            if ((data == null) || (data.Length == 0))
            {
                return "";
            }
            // BitConverter.ToString yields uppercase pairs joined by dashes, such as "0A-FF",
            // which become "0A FF".
            return BitConverter.ToString(data).Replace("-", " ");
        }

        public static byte[] ConvStringToByteArray(string data)
        {
            // Null or empty text yields null rather than an empty array, so callers get null both
            // for no input and for bad input.
            if (String.IsNullOrEmpty(data))
            {
                return null;
            }

            // The ends are trimmed and the text is split on single spaces, so each token is parsed
            // on its own as base-16 text.
            var bytes = data.Trim().Split(' ');
            if (bytes.Length == 0)
            {
                return null;
            }

            var res = new byte[bytes.Length];
            for (var i = 0; i < bytes.Length; i++)
            {
                int val;
                try
                {
                    // Convert.ToInt32 with base 16 throws on non-hex text, and the catch turns any
                    // such failure into a null result for the whole string.
                    val = Convert.ToInt32(bytes[i], 16);
                }
                catch (Exception )
                {
                    return null;
                }

                // Base-16 parsing accepts up to eight digits, so "100" gives 256 and "FFFFFFFF"
                // gives -1; both fall outside 0..0xFF and make the whole result null.
                if ((val < 0) || (val > 0xFF))
                {
                    return null;
                }

                res[i] = (byte)val;
            }
            return res;
        }

        /// <summary>
        /// Extracts as many bytes out of &lt;address&gt; at &lt;offset&gt; with &lt;bitLength&gt; as possible
        /// </summary>
        public static void ReadPdBitsFromAddress(IntPtr address, UInt32 bitOffset, UInt32 bitLength, out Byte[] pdBits)
        {
            // Forwards to the CEcWrapperTypes bit reader; the bytes it produces are the same form
            // ReadValueFromAddress hands to ConvValueFromBytes for bit types.
            CEcWrapperTypes.ReadPdBitsFromAddress(address, bitOffset, bitLength, out pdBits);
        }

        /// <summary>
        /// Appends as many bytes as possible from &lt;pdBits&gt; to &lt;address&gt; at &lt;bitOffset&gt; with &lt;bitLength&gt; 
        /// </summary>
        public static void WritePdBitsToAddress(IntPtr address, UInt32 bitOffset, UInt32 bitLength, Byte[] pdBits)
        {
            // CEcWrapperTypes takes the data before the bit length, so this public signature swaps
            // the last two arguments when forwarding.
            CEcWrapperTypes.WritePdBitsToAddress(address, bitOffset, pdBits, bitLength);
        }

        /// <summary>
        /// Extracts as many bytes out of &lt;bytes&gt; at &lt;offset&gt; with &lt;bitLength&gt; as possible
        /// </summary>
        public static void ReadPdBitsFromBytes(byte[] bytes, UInt32 bitOffset, UInt32 bitLength, out Byte[] pdBits)
        {
            // The same bit reader that ReadValueFromBytes uses, exposed for callers that convert
            // the bits themselves.
            CEcWrapperTypes.ReadPdBitsFromBytes(bytes, bitOffset, bitLength, out pdBits);
        }

        /// <summary>
        /// Appends as many bytes as possible from &lt;pdBits&gt; to &lt;bytes&gt; at &lt;bitOffset&gt; with &lt;bitLength&gt; 
        /// </summary>
        public static void WritePdBitsToBytes(byte[] bytes, UInt32 bitOffset, UInt32 bitLength, Byte[] pdBits)
        {
            // Same argument swap as WritePdBitsToAddress.
            CEcWrapperTypes.WritePdBitsToBytes(bytes, bitOffset, pdBits, bitLength);
        }

        /// <summary>
        /// Extracts as many bytes out of &lt;address&gt; at &lt;offset&gt; with &lt;length&gt; as possible
        /// </summary>
        public static void ReadPdBytesFromAddress(IntPtr address, UInt32 offset, UInt32 length, out Byte[] pdBytes)
        {
            // The UInt32 length is cast to int for the byte reader; a length above Int32.MaxValue
            // does not fit and becomes negative in an unchecked context.
            CEcWrapperTypes.ReadPdByteFromAddress(address, offset, (int)length, out pdBytes);
        }

        /// <summary>
        /// Appends as many bytes as possible from &lt;pdBytes&gt; to &lt;address&gt; at &lt;offset&gt;
        /// </summary>
        public static void WritePdBytesToAddress(IntPtr address, UInt32 offset, Byte[] pdBytes)
        {
            // No length is passed: the whole pdBytes array is handed to the writer to be placed
            // from offset onward.
            CEcWrapperTypes.WritePdByteToAddress(address, offset, pdBytes);
        }

        /// <summary>
        /// Extracts as many bytes out of &lt;bytes&gt; at &lt;offset&gt; with &lt;length&gt; as possible
        /// </summary>
        public static void ReadPdBytesFromBytes(byte[] bytes, UInt32 offset, UInt32 length, out Byte[] pdBytes)
        {
            CEcWrapperTypes.ReadPdByteFromBytes(bytes, offset, (int)length, out pdBytes);
        }

        /// <summary>
        /// Appends as many bytes as possible from &lt;pdBytes&gt; to &lt;bytes&gt; at &lt;offset&gt;
        /// </summary>
        public static void WritePdBytesToBytes(byte[] bytes, UInt32 offset, Byte[] pdBytes)
        {
            CEcWrapperTypes.WritePdByteToBytes(bytes, offset, pdBytes);
        }

        #endregion
        #endregion

        #region Misc
        /// <summary>
        /// Reads dwReadLen bytes of slave EEPROM into pwReadData; the native call counts in 2-byte
        /// units, so the byte length is rounded up to whole units and the returned unit count is
        /// turned back into bytes and capped at dwReadLen.
        /// </summary>
        public ECError ReadSlaveEEPRom
        (
            bool bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wEEPRomStartOffset,
            Byte[] pwReadData,
            UInt32 dwReadLen,
            out UInt32 pdwNumOutData,
            UInt32 dwTimeout
        )
        {
            pdwNumOutData = 0;
            // A null or empty buffer, or one shorter than dwReadLen, gives EC_INVALIDPARM with
            // pdwNumOutData 0 before any native call.
            if ((pwReadData == null) || (pwReadData.Length == 0) || ((UInt32)pwReadData.Length < dwReadLen))
            {
                return ECError.EC_INVALIDPARM;
            }
            Byte[] pwReadBuf = pwReadData;
            // An odd dwReadLen can need one byte more than the caller's buffer has: with dwReadLen
            // 5 and a 5-byte buffer, (5 + 1) / 2 * 2 = 6, so a temporary 6-byte buffer receives
            // the data and the extra byte never reaches the caller.
            if ((UInt32)pwReadData.Length < ((dwReadLen + 1) / 2) * 2)
            {
                pwReadBuf = new Byte[((dwReadLen + 1) / 2) * 2];
            }
            // Pinning keeps the garbage collector from moving the buffer while native code writes
            // through userDataPtr; the handle is released only after the call returns.
            GCHandle oDataPtr = GCHandle.Alloc(pwReadBuf, GCHandleType.Pinned);
            IntPtr userDataPtr = oDataPtr.AddrOfPinnedObject();
            
            UInt32 dwNumOutData = 0;
            // The length goes to native code in 2-byte units, 3 for dwReadLen 5, and dwNumOutData
            // comes back in the same units.
            ECError retVal = ConvResAsError(CEcWrapper.ecwReadSlaveEEPRom(m_dwMasterInstanceId, bFixedAddressing, wSlaveAddress, wEEPRomStartOffset, (IntPtr)userDataPtr, ((dwReadLen + 1) / 2), ref dwNumOutData, dwTimeout));

            // The reported count is doubled to bytes and capped at dwReadLen: 3 units give 6
            // bytes, capped to 5.
            pdwNumOutData = ((dwNumOutData * 2) < dwReadLen) ? (dwNumOutData * 2) : dwReadLen;
            oDataPtr.Free();
            // When the temporary buffer was used, only the reported bytes are copied back, so a
            // short read leaves the rest of pwReadData as it was.
            if (pwReadBuf != pwReadData)
            {
                Array.Copy(pwReadBuf, pwReadData, (int)pdwNumOutData);
            }
            return retVal;
        }

        /// <summary>
        /// Writes dwWriteLen bytes to slave EEPROM in 2-byte units, padding an odd length with a
        /// zero byte when the caller's buffer has no room for the extra byte.
        /// </summary>
        public ECError WriteSlaveEEPRom
        (
            bool bFixedAddressing,
            UInt16 wSlaveAddress,
            UInt16 wEEPRomStartOffset,
            Byte[] pwWriteData,
            UInt32 dwWriteLen,
            UInt32 dwTimeout
        )
        {
            // Null or empty data, or a buffer shorter than dwWriteLen, is rejected here.
            if ((pwWriteData == null) || (pwWriteData.Length == 0) || ((UInt32)pwWriteData.Length < dwWriteLen))
            {
                return ECError.EC_INVALIDPARM;
            }
            // With dwWriteLen 3 and a 3-byte buffer, a 4-byte copy is made whose last byte stays
            // 0, and 2 units are written; if the caller's buffer already holds a fourth byte, that
            // byte is sent as it is.
            if ((UInt32)pwWriteData.Length < ((dwWriteLen + 1) / 2) * 2)
            {
                Byte[] pwPadded = new Byte[((dwWriteLen + 1) / 2) * 2];
                Array.Copy(pwWriteData, pwPadded, (int)dwWriteLen);
                pwWriteData = pwPadded;
            }
            // The buffer stays pinned for the whole native call so its address cannot move, and
            // the handle is freed right after.
            GCHandle oDataPtr = GCHandle.Alloc(pwWriteData, GCHandleType.Pinned);
            IntPtr userDataPtr = oDataPtr.AddrOfPinnedObject();

            // (dwWriteLen + 1) / 2 rounds the byte count up to whole 2-byte units, 2 for a length
            // of 3.
            ECError retVal = ConvResAsError(CEcWrapper.ecwWriteSlaveEEPRom(m_dwMasterInstanceId, bFixedAddressing, wSlaveAddress, wEEPRomStartOffset, (IntPtr)userDataPtr, ((dwWriteLen + 1) / 2), dwTimeout));

            oDataPtr.Free();
            return retVal;
        }

        #endregion
        #region Instance
        #region Init/Deinit
        /// <summary>
        /// Returns the directory of the executing assembly with exactly one trailing directory
        /// separator, or null when GetDirectoryName returns null, as it does for a root path.
        /// </summary>
        private static string GetInstallDir()
        {
            string s = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (null != s)
            {
                // Trailing separators are trimmed before one is appended, so "C:\app\" and
                // "C:\app" both end as "C:\app\".
                s = s.TrimEnd(new char[] { System.IO.Path.DirectorySeparatorChar }) + System.IO.Path.DirectorySeparatorChar;
            }
            return s;
        }

        /// <summary>
        /// Registers this object in the instance list, runs InitInstanceInt, and unregisters it
        /// again if that init fails; the result passes through ReportErrorCode on both paths.
        /// </summary>
        public ECError InitInstance(DN_EC_T_INIT_PARMS oParms, bool bStartTimingTask)
        {
            ECError retVal;

            // Each change to m_oInstances in this method is made under m_oInstancesLock; the add
            // comes before InitInstanceInt, so the instance is already listed while init runs.
            lock (m_oInstancesLock)
            {
                m_oInstances.Add(this);
            }

            retVal = InitInstanceInt(oParms, bStartTimingTask);
            if (retVal != ECError.EC_NOERROR)
            {
                // On failure the instance is removed under the same lock, so a failed init does
                // not leave it in the list.
                lock (m_oInstancesLock)
                {
                    m_oInstances.Remove(this);
                }
            }

            return ReportErrorCode(retVal);
        }
        #endregion
        #endregion
    }
}
