using Iodd.Abstractions;
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    ///     The connection between a concrete value (real parameter value) and
    ///     the complete parameter from the device description that identifies this
    ///     value.
    /// </summary>
    public class IoLinkParameterValue
    {
        /// <summary>
        /// This holds either a BitArray or a byte array, depending on which constructor was used.
        /// The two private accessors below tell them apart.
        /// </summary>
        private readonly object rawValue;

        /// <summary>Initialization by using the parameter and read data.</summary>
        /// <param name="parameter">
        ///     The complete parameter object (coming from the device description).
        /// </param>
        /// <param name="data">The read parameter data.</param>
        internal IoLinkParameterValue(IoLinkParameter parameter, BitArray data)
        {
            rawValue = data;
            Parameter = parameter ??
                        throw new ArgumentNullException("parameter");
        }

        /// <summary>Initialization by using the parameter and read data.</summary>
        /// <param name="parameter">
        ///     The complete parameter object (coming from the device description).
        /// </param>
        /// <param name="data">The read parameter data</param>
        internal IoLinkParameterValue(IoLinkParameter parameter, byte[] data)
        {
            rawValue = data;
            Parameter = parameter ??
                        throw new ArgumentNullException("parameter");
        }

        /// <summary>
        ///     Copy constructor.
        /// </summary>
        internal IoLinkParameterValue(IoLinkParameterValue original)
        {
            Parameter = original.Parameter;
            // Only one of the two raw forms can be set, so at most one of these branches takes
            // effect. The clone keeps the copy independent of the original's buffer.
            if (original.RawValueAsBitArray != null)
            {
                this.rawValue = original.RawValueAsBitArray.Clone();
            }

            if (original.RawValueAsByteArray != null)
            {
                this.rawValue = original.RawValueAsByteArray.Clone();
            }

            Name = original.Name;
        }

        /// <summary>
        ///     Get object with the real value calculated from the raw data.
        /// </summary>
        /// <returns>The real object + datatype.</returns>
        public object GetValue()
        {
            // A BitArray takes precedence. With no raw data the value is null.
            if (RawValueAsBitArray != null)
            {
                return Parameter.GetValue(RawValueAsBitArray);
            }

            if (RawValueAsByteArray != null)
            {
                return Parameter.GetValue(RawValueAsByteArray);
            }

            return null;
        }

        /// <summary>
        ///     Get the value as a string that is useful for visualization.
        /// </summary>
        /// <returns>The value text or null.</returns>
        public string GetValueText()
        {
            var valueNullable = GetValue();
            switch (Parameter.DataType)
            {
                case VariableItemDescription.VariableItemDataType.OctetString:
                    if (valueNullable is byte[] bytes)
                    {
                        var resultOct = new StringBuilder();

                        var starting = true;
                        // The bytes are printed last to first, so a raw array of 01 02 shows as
                        // "0x02,0x01".
                        for (var i = bytes.Length - 1; i >= 0; i--)
                        {
                            if (starting)
                            {
                                starting = false;
                            }
                            else
                            {
                                resultOct.Append(",");
                            }

                            resultOct.Append($"0x{bytes[i]:X2}");
                        }

                        return resultOct.ToString();
                    }

                    return valueNullable?.ToString();

                case VariableItemDescription.VariableItemDataType.Float32:
                    // A value of an unexpected type falls back to its own ToString.
                    if (!(valueNullable is float num))
                    {
                        return valueNullable?.ToString();
                    }

                    if (num.Equals(float.NegativeInfinity))
                    {
                        return "-INF";
                    }

                    if (num.Equals(float.PositiveInfinity))
                    {
                        return "INF";
                    }

                    // The invariant culture keeps the decimal point independent of the user's
                    // locale.
                    return num.ToString("G", CultureInfo.InvariantCulture);

                case VariableItemDescription.VariableItemDataType.Time:
                    if (!(valueNullable is DateTime dateTime))
                    {
                        return null;
                    }

                    // The fixed invariant format makes time stamps the same on every machine.
                    return dateTime.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);

                case VariableItemDescription.VariableItemDataType.TimeSpan:
                {
                    if (!(valueNullable is TimeSpan timeSpan))
                    {
                        return null;
                    }

                    var sign = string.Empty;
                    // Duration text always has the form "[-]PT<seconds>S" with three decimals, so
                    // minus 1.5 seconds gives "-PT1.500S".
                    if (timeSpan.TotalSeconds < 0)
                    {
                        sign = "-";
                    }

                    var seconds = Math.Abs(timeSpan.TotalSeconds);
                    return string.Format(CultureInfo.InvariantCulture, "{0}PT{1:F3}S", sign, seconds);
                }

                case VariableItemDescription.VariableItemDataType.Boolean:
                default:
                    // A null value gives an empty string here, not null as in the other cases.
                    var result = string.Empty;
                    if (valueNullable != null)
                    {
                        // A name set on this value takes precedence over looking it up in the
                        // allowed-value list.
                        if (Name != null)
                        {
                            result += Name + " [" + valueNullable + "]";
                        }
                        else
                        {
                            result = AddValueName(valueNullable.ToString());
                        }
                    }

                    return result;
            }
        }

        /// <summary>
        ///     Get the parameter value as raw in hexadezimal value. This function may be useful for debugging.
        /// </summary>
        /// <returns>The raw value as hexa-decimal value.</returns>
        public string GetRawValueText()
        {
            var result = string.Empty;
            byte[] bytes = null;
            if (RawValueAsBitArray != null)
            {
                var remainder = RawValueAsBitArray.Length % 8;
                // A single bit is shown as "1b" or "0b".
                if (1 == RawValueAsBitArray.Length)
                {
                    result = RawValueAsBitArray[0] ? "1b" : "0b";
                }
                else if (0 == remainder)
                {
                    bytes = new byte[RawValueAsBitArray.Length / 8];
                    RawValueAsBitArray.CopyTo(bytes, 0);
                }
                else
                {
                    // Bit counts that are not a multiple of 8 are printed bit by bit, highest
                    // first, so bits 1,0,1 give "101b".
                    for (var i = RawValueAsBitArray.Length - 1; i >= 0; i--)
                    {
                        result += RawValueAsBitArray[i] ? "1" : "0";
                    }

                    result += "b";
                }
            }
            else if (RawValueAsByteArray != null)
            {
                bytes = RawValueAsByteArray;
            }

            if (bytes != null && 0 != bytes.Length)
            {
                // Variable byte arrays print in stored order, and all other types print last byte
                // first.
                if (Parameter.DataType == VariableItemDescription.VariableItemDataType.ByteArrayVariable)
                {
                    for (var i = 0; i <= bytes.Length - 1; i++)
                    {
                        result += bytes[i].ToString("X2");
                    }
                }
                else
                {
                    for (var i = bytes.Length - 1; i >= 0; i--)
                    {
                        result += bytes[i].ToString("X2");
                    }
                }

                result += "h";
            }

            return result;
        }

        /// <summary>Get the parameter value as raw in hex array</summary>
        /// <param name="doNotFillStrings">Don't fill strings with 0</param>
        /// <returns>The raw value as hexa-decimal array.</returns>
        public byte[] GetByteArray(bool doNotFillStrings = false)
        {
            if (RawValueAsBitArray != null)
            {
                return Parameter.GetValueAsFilledByteArray(RawValueAsBitArray);
            }

            if (RawValueAsByteArray != null)
            {
                // The doNotFillStrings flag only applies to byte-array raw values.
                return Parameter.GetValueAsFilledByteArray(RawValueAsByteArray, doNotFillStrings);
            }

            return null;
        }

        /// <summary>Set the parameter value to the given bit array.</summary>
        /// <param name="bitArray">The bit array where to add the parameter value.</param>
        /// <remarks>
        ///     The current parameter value length, its bit offset are taken into account.
        /// </remarks>
        public void WriteToBitArray(BitArray bitArray)
        {
            // Byte-array values are turned into bits here so that both raw forms can be written
            // the same way.
            var valueInBits = RawValueAsBitArray;
            if (valueInBits == null)
            {
                var bytes = GetByteArray();
                if (bytes != null)
                {
                    valueInBits = new BitArray(bytes);
                }
            }

            if (valueInBits == null || valueInBits.Length == 0)
            {
                return;
            }

            // The bits are copied to the parameter's BitOffset. For example, offset 8 and length 4
            // fill target bits 8 to 11 from value bits 0 to 3. Both arrays must be long enough, or
            // the indexer throws.
            for (var i = Parameter.BitOffset; i < Parameter.BitOffset + Parameter.BitLength; i++)
            {
                bitArray[i] = valueInBits[i - Parameter.BitOffset];
            }
        }

        /// <summary>
        ///     Test if the obj value object is identical with this value.
        /// </summary>
        /// <param name="other">The other IoLinkParameterValue to be tested.</param>
        /// <returns>True if both IO-LinkParameterValue instances are identical.</returns>
        public bool Identical(IoLinkParameterValue other)
        {
            if (other == null)
            {
                return false;
            }

            if (other.rawValue != null && rawValue == null)
            {
                return false;
            }

            if (other.rawValue == null && rawValue != null)
            {
                return false;
            }

            // Two values that both lack raw data do not count as identical.
            if (other.rawValue == null && rawValue == null)
            {
                return false;
            }

            // Only raw data is compared. The Parameter and Name are not part of the comparison.
            if (other.RawValueAsByteArray != null && RawValueAsByteArray != null)
            {
                if (other.RawValueAsByteArray.Length != RawValueAsByteArray.Length)
                {
                    return false;
                }

                for (var i = 0; i < RawValueAsByteArray.Length; i++)
                {
                    if (other.RawValueAsByteArray[i] != RawValueAsByteArray[i])
                    {
                        return false;
                    }
                }

                return true;
            }

            // A byte-array value and a bit-array value are never identical, even if they hold the
            // same bits.
            if (other.RawValueAsBitArray == null || RawValueAsBitArray == null)
            {
                return false;
            }

            if (other.RawValueAsBitArray.Length != RawValueAsBitArray.Length)
            {
                return false;
            }

            for (var i = 0; i < RawValueAsBitArray.Length; i++)
            {
                if (other.RawValueAsBitArray[i] != RawValueAsBitArray[i])
                {
                    return false;
                }
            }

            return true;
        }

        private string AddValueName(string pureValueText)
        {
            if (Parameter.AllowedValueList == null || Parameter.AllowedValueList.Count == 0)
            {
                return pureValueText;
            }

            // The first allowed value whose raw data matches supplies the display name.
            foreach (var value in Parameter.AllowedValueList.Values)
            {
                if (!value.Identical(this))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(value.Name))
                {
                    return pureValueText;
                }

                return $"{value.Name} [{pureValueText}]";
            }

            return pureValueText;
        }

        /// <summary>
        ///     Get the raw data as a bit-array.
        /// </summary>
        private BitArray RawValueAsBitArray
        {
            get
            {
                if (rawValue is BitArray arr)
                {
                    return arr;
                }

                return null;
            }
        }

        /// <summary>
        ///     Get the raw data as a byte array.
        /// </summary>
        private byte[] RawValueAsByteArray
        {
            get
            {
                if (rawValue is byte[] arr)
                {
                    return arr;
                }

                return null;
            }
        }

        /// <summary>Read-Accessor for the Parameter property.</summary>
        public IoLinkParameter Parameter { get; }

        /// <summary>Read-Accessor for the Name property.</summary>
        public string Name { get; internal set; }

        /// <summary>
        ///     Value validation.
        ///     Value has to have the correct datatype
        ///     and the value must be in a valid range - if one were provided.
        ///     If the value has a fixed length, it must have the correct size.
        ///     If no valid ranges are provided and the value has the correct datatype and length, the value is always valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                var value = GetValue();
                if (value == null)
                {
                    return false;
                }

                // A variable byte array may be shorter than BitLength but not longer. For example,
                // BitLength 64 allows up to 8 bytes.
                if (Parameter.DataType == VariableItemDescription.VariableItemDataType.ByteArrayVariable)
                {
                    if (RawValueAsByteArray == null)
                    {
                        return false;
                    }

                    var maxLength = Parameter.BitLength / 8;
                    if (RawValueAsByteArray.Length > maxLength)
                    {
                        return false;
                    }
                }

                // An octet string must be exactly BitLength / 8 bytes long.
                if (Parameter.DataType == VariableItemDescription.VariableItemDataType.OctetString)
                {
                    if (RawValueAsByteArray == null)
                    {
                        return false;
                    }

                    var fixedLength = Parameter.BitLength / 8;
                    if (RawValueAsByteArray.Length != fixedLength)
                    {
                        return false;
                    }
                }

                // IsValidValue casts to ulong, long or float, so the value is widened to that
                // exact type first, otherwise every range check fails.
                if (Parameter.ValueRanges != null)
                {
                    if (Parameter.DataType == VariableItemDescription.VariableItemDataType.UnsignedInteger)
                    {
                        value = Convert.ToUInt64(value);
                    }

                    if (Parameter.DataType == VariableItemDescription.VariableItemDataType.Integer)
                    {
                        value = Convert.ToInt64(value);
                    }

                    if (Parameter.DataType == VariableItemDescription.VariableItemDataType.Float32)
                    {
                        value = Convert.ToSingle(value);
                    }

                    foreach (var valueRange in Parameter.ValueRanges)
                    {
                        if (valueRange.IsValidValue(value))
                        {
                            return true;
                        }
                    }
                }

                // A value is valid when it falls in any range or matches any allowed value.
                if (Parameter.AllowedValueList != null)
                {
                    foreach (var allowedValue in Parameter.AllowedValueList.Values)
                    {
                        if (allowedValue.Identical(this))
                        {
                            return true;
                        }
                    }
                }

                // If there are ranges or an allowed-value list and nothing matched, the value is
                // invalid. Only a parameter with neither accepts any correctly typed value.
                return Parameter.ValueRanges == null && Parameter.AllowedValueList == null;
            }
        }

        internal string DebugValueText => GetValueText();
    }
}
