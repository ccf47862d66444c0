/*
 * Converts single parameter values in both directions between the in-memory ParameterValue and the
 * LDA parameter value elements of the ElviLia model. Create appends one code- or object-addressed
 * child to an LDAParameterValues container and writes the value as text. Read turns such an
 * element back into a ParameterValue. Bools, numbers and timestamps are stored as hex text, and
 * strings go into Cdata. Create and Read must use the same DataType constant and encoding for each
 * type, because Read picks its branch only by DataType.
 */
using System;
using System.Globalization;
using System.Text;
using ElviLia.Model;

namespace Lanrovel.Engineering.DeviceApplication.Contracts.Model
{
    /// <summary>
    /// Holds only static helpers and keeps no state.
    /// </summary>
    public class BinaryLdaParameterValue
    {
        /// <summary>
        /// Appends a new child to ldaParameterValues and fills it from parameterValue. The child is
        /// created before the value is examined, so an unsupported value type throws after the
        /// child has already been added to the container.
        /// </summary>
        public static void Create(LDAParameterValues ldaParameterValues, ParameterValue parameterValue, LDAParameterValueBase.ParameterValueType parameterValueType, AddressType addressType)
        {
            if (ldaParameterValues == null)
            {
                throw new ArgumentNullException("ldaParameterValues");
            }
            if (parameterValue == null)
            {
                throw new ArgumentNullException("parameterValue");
            }

            LDAParameterValueBase ldaParameterValue;
            // Only Code and Index are accepted here. Aliases with the same enum value, such as
            // SymCode or Object, pass too, while Extended reaches the ArgumentException below.
            if (addressType == AddressType.Code)
            {
                var parameterValueByteCode = ldaParameterValues.CreateChild<LDACodeValue>();
                parameterValueByteCode.Code = parameterValue.Address;
                parameterValueByteCode.SubCode = parameterValue.SubAddress;
                ldaParameterValue = parameterValueByteCode;
            }
            else if (addressType == AddressType.Index)
            {
                var parameterValueByteCode = ldaParameterValues.CreateChild<LDAObjectValue>();
                parameterValueByteCode.Index = parameterValue.Address;
                parameterValueByteCode.SubIndex = parameterValue.SubAddress;
                ldaParameterValue = parameterValueByteCode;
            }
            else
            {
                throw new ArgumentException("Unknown parameter type");
            }

            var value = parameterValue.Value;
            // The element's own value type is written only when it differs from the container's
            // default. For an element without one, Read (through GetParameterValueTarget) falls
            // back to that default.
            if (ldaParameterValues.GetDefaultValueType() != parameterValueType)
            {
                ldaParameterValue.ValueType = parameterValueType.ToString();
            }

            // Booleans are stored as "1" or "0". Read treats only exactly "1" as true.
            if (value is bool)
            {
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeBoolean;
                ldaParameterValue.Text = "0";
                if ((bool)value)
                {
                    ldaParameterValue.Text = "1";
                }
            }
            else if (value is byte)
            {
                // A single byte is written as two uppercase hex digits, so 10 becomes "0A", and
                // Read parses it back with NumberStyles.HexNumber.
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeByte;
                ldaParameterValue.Text = ((byte)value).ToString("X2", CultureInfo.InvariantCulture);
            }
            else if (value is sbyte)
            {
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeSByte;
                // A negative sbyte is formatted as its two's-complement byte, so -1 becomes "FF".
                // Read's sbyte.Parse with HexNumber maps "FF" back to -1.
                ldaParameterValue.Text = ((sbyte)value).ToString("X2", CultureInfo.InvariantCulture);
            }
            else if (value is ushort)
            {
                // Multi-byte numbers are written as the hex of their BitConverter bytes, which
                // follow the machine's byte order. On a little-endian machine ushort 0x1234 gives
                // bytes 34 12 and the text "3412", and Read reverses this with the matching
                // BitConverter.To method.
                var byteArray = BitConverter.GetBytes((ushort)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeUInt16;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is short)
            {
                var byteArray = BitConverter.GetBytes((short)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeInt16;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is uint)
            {
                var byteArray = BitConverter.GetBytes((uint)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeUInt32;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is int)
            {
                var byteArray = BitConverter.GetBytes((int)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeInt32;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is ulong)
            {
                var byteArray = BitConverter.GetBytes((ulong)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeUInt64;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is long)
            {
                var byteArray = BitConverter.GetBytes((long)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeInt64;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is float)
            {
                var byteArray = BitConverter.GetBytes((float)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeSingle;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (value is double)
            {
                var byteArray = BitConverter.GetBytes((double)value);
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeDouble;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else if (parameterValue.ValueType == typeof(string))
            {
                // The string and byte[] branches test the declared ValueType rather than the
                // value, so a null value still reaches them. A null is marked only with IsNull,
                // and no data is written.
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeString;
                if (value == null)
                {
                    ldaParameterValue.IsNull = true;
                    return;
                }
                // Strings go into Cdata, not Text, and Read reads them from there.
                ldaParameterValue.Cdata = value as string;
            }
            else if (parameterValue.ValueType == typeof(byte[]))
            {
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeArray;
                if (value == null)
                {
                    ldaParameterValue.IsNull = true;
                    return;
                }
                // An empty array gives an empty Text with IsNull left unset, which Read turns back
                // into an empty array rather than null.
                ldaParameterValue.Text = GetString((byte[])value);
            }
            else if (value is DateTime)
            {
                // Timestamps are stored as the UTC file time (a long) in the same hex byte form.
                // DateTime.ToFileTimeUtc throws for dates before 1601, and Read restores the value
                // with DateTime.FromFileTimeUtc.
                var byteArray = BitConverter.GetBytes(((DateTime)value).ToFileTimeUtc());
                ldaParameterValue.DataType = LDAParameterValueBase.DataTypeDateTime;
                ldaParameterValue.Text = GetString(byteArray);
            }
            else
            {
                // Any other type ends here. So does a null value whose declared ValueType is
                // neither string nor byte[].
                throw new ApplicationException("Unknown value type!");
            }
        }

        /// <summary>
        /// Rebuilds a ParameterValue from one element. The DataType string chooses how to decode
        /// the value, and the element's runtime class (code or object value) supplies address and
        /// sub-address. The target comes from combining the element's own value type with
        /// defaultParameterValueType.
        /// </summary>
        public static ParameterValue Read(LDAParameterValueBase ldaParameterValue, LDAParameterValueBase.ParameterValueType defaultParameterValueType)
        {
            object value;
            Type valueType;
            if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeBoolean))
            {
                value = false;
                if (ldaParameterValue.Text.Equals("1"))
                {
                    value = true;
                }
                valueType = typeof(bool);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeByte))
            {
                value = byte.Parse(ldaParameterValue.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                valueType = typeof(byte);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeSByte))
            {
                value = sbyte.Parse(ldaParameterValue.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                valueType = typeof(sbyte);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeUInt16))
            {
                // GetByteArray returns null for an empty Text, and the BitConverter.To methods
                // reject that with an exception. Numeric elements therefore need non-empty hex
                // text at least as wide as the type in bytes.
                value = BitConverter.ToUInt16(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(ushort);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeInt16))
            {
                value = BitConverter.ToInt16(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(short);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeUInt32))
            {
                value = BitConverter.ToUInt32(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(uint);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeInt32))
            {
                value = BitConverter.ToInt32(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(int);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeUInt64))
            {
                value = BitConverter.ToUInt64(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(ulong);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeInt64))
            {
                value = BitConverter.ToInt64(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(long);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeSingle))
            {
                value = BitConverter.ToSingle(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(float);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeDouble))
            {
                value = BitConverter.ToDouble(GetByteArray(ldaParameterValue.Text), 0);
                valueType = typeof(double);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeString))
            {
                // Empty Cdata could mean either null or an empty string, so IsNull decides between
                // them. Create sets IsNull only for a null string.
                if (String.IsNullOrEmpty(ldaParameterValue.Cdata))
                {
                    value = ldaParameterValue.IsNull ? null : string.Empty;
                }
                else
                {
                    value = ldaParameterValue.Cdata;
                }
                valueType = typeof(string);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeArray))
            {
                // Arrays follow the same rule as strings: empty Text gives null when IsNull is set
                // and an empty byte array otherwise.
                if (String.IsNullOrEmpty(ldaParameterValue.Text))
                {
                    value = ldaParameterValue.IsNull ? null : new byte[0];
                }
                else
                {
                    value = GetByteArray(ldaParameterValue.Text);
                }
                valueType = typeof(byte[]);
            }
            else if (ldaParameterValue.DataType.Equals(LDAParameterValueBase.DataTypeDateTime))
            {
                value = DateTime.FromFileTimeUtc(BitConverter.ToInt64(GetByteArray(ldaParameterValue.Text), 0));
                valueType = typeof(DateTime);
            }
            else
            {
                throw new ApplicationException("Unknown value type!");
            }

            int address;
            int subAddress;
            // The address comes from whichever LDA class Create instantiated: Code and SubCode for
            // code values, Index and SubIndex for object values. The address type itself is not
            // carried into the ParameterValue.
            var ldaCodeValue = ldaParameterValue as LDACodeValue;
            var ldaObjectValue = ldaParameterValue as LDAObjectValue;
            if (ldaCodeValue != null)
            {
                address = ldaCodeValue.Code;
                subAddress = ldaCodeValue.SubCode;
            }
            else if (ldaObjectValue != null)
            {
                address = ldaObjectValue.Index;
                subAddress = ldaObjectValue.SubIndex;
            }
            else
            {
                throw new ApplicationException("Invalid address type");
            }

            return new ParameterValue(address, subAddress, value, valueType, GetParameterValueTarget(ldaParameterValue, defaultParameterValueType));
        }


        /// <summary>
        /// Creates a hex string of the byteArray.
        /// </summary>
        /// <param name="byteArray">Array of Bytes</param>
        /// <returns>Hex string</returns>
        private static string GetString(byte[] byteArray)
        {
            // Concatenates two uppercase hex digits per byte with no separator, so {0x0A, 0xFF}
            // gives "0AFF" and an empty array gives an empty string.
            var sb = new StringBuilder();
            for (var i = 0; i < byteArray.Length; i++)
            {
                sb.Append(byteArray[i].ToString("X2", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates an byte array from the hex string.
        /// </summary>
        /// <param name="stringValue">the hex string</param>
        /// <returns>Byte array</returns>
        private static byte[] GetByteArray(string stringValue)
        {
            // Null or empty text yields null rather than an empty array. Read checks for empty
            // text itself before calling this for strings and arrays.
            if (String.IsNullOrEmpty(stringValue))
            {
                return null;
            }
            var remainder = new int();
            // Each byte takes exactly two characters, so "0AFF" gives two bytes and an odd length
            // such as "ABC" is rejected.
            var numberOfValues = Math.DivRem(stringValue.Length, 2, out remainder);
            if (remainder != 0)
            {
                throw new ApplicationException("Corrupted string value to parse!");
            }
            if (numberOfValues == 0)
            {
                throw new ApplicationException("Empty string value to parse!");
            }
            var result = new byte[numberOfValues];
            for (var i = 0; i < numberOfValues; i++)
            {
                byte b;
                // Each pair of characters is parsed as hex. A pair such as "G1" fails and throws,
                // so no partial array is returned.
                if (!Byte.TryParse(stringValue.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b))
                    throw new ApplicationException("Error while parsing Byte!");
                result[i] = b;
            }
            return result;
        }

        /// <summary>
        /// Decides where the value belongs. It starts from the container default (Device,
        /// Engineering, otherwise Undefined) and then lets the element's own value type override
        /// that when the element has one.
        /// </summary>
        private static ParameterValueTarget GetParameterValueTarget(LDAParameterValueBase ldaParameterValue, LDAParameterValueBase.ParameterValueType defaultParameterValueType)
        {
            ParameterValueTarget target;
            switch (defaultParameterValueType)
            {
                case LDAParameterValueBase.ParameterValueType.Device:
                    target = ParameterValueTarget.Device;
                    break;
                case LDAParameterValueBase.ParameterValueType.Engineering:
                    target = ParameterValueTarget.Engineering;
                    break;
                default:
                    target = ParameterValueTarget.Undefined;
                    break;
            }

            if (ldaParameterValue.GetValueType() != LDAParameterValueBase.ParameterValueType.Undefined)
            {
                // Any defined element value type other than Device maps to Engineering. For
                // example, an element marked Device in a container that defaults to Engineering
                // yields Device.
                target = ldaParameterValue.GetValueType() == LDAParameterValueBase.ParameterValueType.Device ? ParameterValueTarget.Device : ParameterValueTarget.Engineering;
            }

            return target;
        }
    }
}
