/*
 * Maps data type tokens to .NET types and turns a flat byte sequence into an array of boxed values
 * of one type. GetSystemMappedDataType picks the type from a token. ConvertArrayToSpecificType
 * then decodes consecutive fixed-size values of that type with BitConverter, which uses the
 * machine's byte order.
 */
namespace Lanrovel.Datalogger.Implementations.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Maps the data type tokens to system types and decodes the raw curve bytes a device sends
    /// (little-endian values of one type, back to back).
    /// </summary>
    public static class DataTypeConverter
    {
        public static Type GetSystemMappedDataType(string dataType)
        {
            // Tokens are compared exactly, case included. Any token not listed, TokenNotDefined
            // among them, maps to string.
            switch (dataType)
            {
                case Utility.TokenBool:
                case Utility.TokenBit: return typeof(bool);
                case Utility.TokenByte:
                case Utility.TokenUsInt: return typeof(byte);
                case Utility.TokenSignedInt: return typeof(sbyte);
                case Utility.TokenInt: return typeof(short);
                case Utility.TokenWord:
                case Utility.TokenUnsignedInt: return typeof(ushort);
                case Utility.TokenDoubleInt: return typeof(int);
                case Utility.TokenDWord:
                case Utility.TokenUnsignedDoubleInt: return typeof(uint);
                case Utility.TokenReal: return typeof(float);
                default: return typeof(string);
            }
        }

        public static object[] ConvertArrayToSpecificType(IEnumerable<byte> values, Type dataType)
        {
            byte[] bytes = values == null ? new byte[0] : values.ToArray();
            // Element width is 1, 2 or 4 bytes for the listed types, and 8 for long, ulong, double
            // and every other type.
            int size = dataType == typeof(bool) || dataType == typeof(byte) || dataType == typeof(sbyte) ? 1
                : dataType == typeof(short) || dataType == typeof(ushort) ? 2
                : dataType == typeof(int) || dataType == typeof(uint) || dataType == typeof(float) ? 4
                : 8;
            // Integer division drops a trailing partial element: 7 bytes read as short give 3
            // values and the seventh byte is ignored. Null or empty input gives an empty array.
            object[] result = new object[bytes.Length / size];
            for (int i = 0; i < result.Length; i++)
            {
                // Values sit back to back, so the third uint starts at byte 8.
                int offset = i * size;
                // A bool is true for any nonzero byte. A type that matches no branch is read as an
                // 8-byte double by the last branch.
                if (dataType == typeof(bool)) result[i] = bytes[offset] != 0;
                else if (dataType == typeof(byte)) result[i] = bytes[offset];
                else if (dataType == typeof(sbyte)) result[i] = unchecked((sbyte)bytes[offset]);
                else if (dataType == typeof(short)) result[i] = BitConverter.ToInt16(bytes, offset);
                else if (dataType == typeof(ushort)) result[i] = BitConverter.ToUInt16(bytes, offset);
                else if (dataType == typeof(int)) result[i] = BitConverter.ToInt32(bytes, offset);
                else if (dataType == typeof(uint)) result[i] = BitConverter.ToUInt32(bytes, offset);
                else if (dataType == typeof(float)) result[i] = BitConverter.ToSingle(bytes, offset);
                else if (dataType == typeof(long)) result[i] = BitConverter.ToInt64(bytes, offset);
                else if (dataType == typeof(ulong)) result[i] = BitConverter.ToUInt64(bytes, offset);
                else result[i] = BitConverter.ToDouble(bytes, offset);
            }

            return result;
        }
    }
}
