/*
 * Describes one motor setting: its identity, fixed data type and byte length, display texts looked
 * up from resources, and an optional ParameterOption that takes over formatting, parsing and
 * validation. The value is a boxed object whose TypeCode must equal DataType. It moves between
 * three forms: display text through ValueText and ParseValueText, a fixed-size byte image through
 * GetValueBytes and ReadValueBytes, and culture-independent text through EncodeValue and
 * DecodeValue. Assigning Value marks the owning ParameterSet unsaved and raises the static
 * ValueChanged event, while ReadAndStoreValueBytes fills the field without doing either.
 */
using System;
using System.Globalization;
using System.Text;

using Lanrovel.Engineering;
using Lanrovel.SmartMotor.Model.ParameterOptions;
using Lanrovel.SmartMotor.Properties;

namespace Lanrovel.SmartMotor.Model
{
    public class Parameter
    {
        /// <summary>
        /// Strings are stored as UTF-8, so the byte image of a string can be longer than its
        /// character count.
        /// </summary>
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Stays null until a value is assigned or read from bytes; HasValue and both text
        /// properties test for that.
        /// </summary>
        private object value;
        /// <summary>
        /// Set from outside through IsValueInvalid and cleared by every successful Value
        /// assignment.
        /// </summary>
        private bool isValueInvalid;

        /// <summary>
        /// Looks up display texts in ParameterStrings under the keys Name_&lt;Id&gt; and
        /// Description_&lt;Id&gt;, with Id formatted as its enum text. A missing name falls back to
        /// the enum text itself, and a missing description falls back to an empty string.
        /// </summary>
        public Parameter(ParameterSet parameterSet, ParameterId id, TypeCode dataType, int dataLength, string unit, ParameterCategory category, int sortIndex, ParameterOption option)
        {
            ParameterSet = parameterSet;
            this.Id = id;
            DataType = dataType;
            value = null;
            DataLength = dataLength;
            Unit = unit;
            Category = category;
            SortIndex = sortIndex;
            Option = option;
            // Links the option back to this parameter, so an option instance can serve only one
            // parameter; passing it to a second constructor would repoint it.
            if (option != null)
            {
                option.Parameter = this;
            }

            string stringId = string.Format(CultureInfo.InvariantCulture, "Name_{0}", Id);
            DisplayName = ParameterStrings.ResourceManager.GetString(stringId);
            if (DisplayName == null)
            {
                DisplayName = id.ToString();
            }

            stringId = string.Format(CultureInfo.InvariantCulture, "Description_{0}", Id);
            Description = ParameterStrings.ResourceManager.GetString(stringId);
            if (Description == null)
            {
                Description = string.Empty;
            }
        }

        public ParameterSet ParameterSet { get; private set; }

        /// <summary>
        /// Static, so one handler sees changes from every parameter in every set; the sender is the
        /// Parameter that changed.
        /// </summary>
        public static event EventHandler<EventArgs> ValueChanged;

        public object Value
        {
            get
            {
                return value;
            }

            set
            {
                // The runtime type must match DataType exactly. Assigning an int 5 to an Int16
                // parameter throws, so callers cast, e.g. (short)5.
                if (Type.GetTypeCode(value.GetType()) != DataType)
                {
                    throw new InvalidOperationException("DataType mismatch.");
                }

                // After the check the value is stored, any invalid flag is cleared and the owning
                // set is marked unsaved, all before listeners are told.
                this.value = value;
                this.isValueInvalid = false;
                ParameterSet.IsSaved = false;

                ValueChanged?.Invoke(this, new EventArgs());
            }
        }

        public bool IsValueInvalid
        {
            get
            {
                return isValueInvalid;
            }

            set
            {
                // Unlike Value, this setter leaves ParameterSet.IsSaved untouched but still raises
                // ValueChanged.
                isValueInvalid = value;

                ValueChanged?.Invoke(this, new EventArgs());
            }
        }

        public ParameterOption Option { get; private set; }

        public bool HasValue
        {
            get
            {
                return value != null;
            }
        }

        public TypeCode DataType { get; private set; }

        public int DataLength { get; private set; }

        public ParameterId Id { get; private set; }

        /// <summary>
        /// Underlying numeric value of the ParameterId enum.
        /// </summary>
        public uint NumericId
        {
            get
            {
                return (uint)Id;
            }
        }

        public string DisplayName { get; private set; }

        public string Unit { get; private set; }

        public string Description { get; private set; }

        public ParameterCategory Category { get; private set; }

        public int SortIndex { get; private set; }

        /// <summary>
        /// Short display text in the regional culture; without an option the value is formatted
        /// with the culture's default format.
        /// </summary>
        public string ValueText
        {
            get
            {
                if (!HasValue)
                {
                    return Resources.Unknown;
                }

                if (Option != null)
                {
                    return Option.GetValueText(CultureSettings.RegionalSettings, Value);
                }
                else
                {
                    return string.Format(CultureSettings.RegionalSettings, "{0}", Value);
                }
            }
        }

        /// <summary>
        /// Like ValueText, but an option also receives Unit to build its text; without an option
        /// the unit is not shown.
        /// </summary>
        public string LongValueText
        {
            get
            {
                if (!HasValue)
                {
                    return Resources.Unknown;
                }

                if (Option != null)
                {
                    return Option.GetLongValueText(CultureSettings.RegionalSettings, Value, Unit);
                }
                else
                {
                    return string.Format(CultureSettings.RegionalSettings, "{0}", Value);
                }
            }
        }

        public object ParseValueText(string text)
        {
            return ParseValueText(text, CultureSettings.RegionalSettings);
        }

        /// <summary>
        /// Converts text to a boxed value of DataType without assigning it; an option does the
        /// parsing when present. Numeric errors come from the Parse methods, e.g. "40000" for an
        /// Int16 parameter throws OverflowException.
        /// </summary>
        public object ParseValueText(string text, CultureInfo culture)
        {
            if (Option != null)
            {
                return Option.ParseValueText(text, culture);
            }

            switch (DataType)
            {
                case TypeCode.Int16: return short.Parse(text, culture);
                case TypeCode.Int32: return int.Parse(text, culture);
                case TypeCode.Byte: return byte.Parse(text, culture);
                case TypeCode.UInt16: return ushort.Parse(text, culture);
                case TypeCode.UInt32: return uint.Parse(text, culture);
                case TypeCode.String:
                    // Compares characters, not encoded bytes, against DataLength; a length equal
                    // to DataLength is accepted.
                    if (text.Length > DataLength)
                    {
                        throw new ArgumentOutOfRangeException("text", "Input too long.");
                    }

                    return text;
            }

            throw new FormatException("DataType not supported: " + DataType.ToString());
        }

        public bool ValidateInput(string text)
        {
            return ValidateInput(text, CultureSettings.RegionalSettings);
        }

        /// <summary>
        /// With no option any text is reported valid, though ParseValueText may still reject it.
        /// </summary>
        public bool ValidateInput(string text, CultureInfo culture)
        {
            if (Option == null)
            {
                return true;
            }

            return Option.ValidateInput(text, culture);
        }

        /// <summary>
        /// Numbers use BitConverter and so the host's byte order, giving 1, 2 or 4 bytes regardless
        /// of DataLength.
        /// </summary>
        public byte[] GetValueBytes()
        {
            switch (DataType)
            {
                case TypeCode.Int16: return BitConverter.GetBytes((short)Value);
                case TypeCode.Int32: return BitConverter.GetBytes((int)Value);
                case TypeCode.Byte: return new byte[] { (byte)Value };
                case TypeCode.UInt16: return BitConverter.GetBytes((ushort)Value);
                case TypeCode.UInt32: return BitConverter.GetBytes((uint)Value);
                case TypeCode.String:
                    // A string is zero-padded or cut to exactly DataLength bytes. For example,
                    // "AB" with DataLength 4 gives its two text bytes followed by two zero bytes.
                    byte[] data = new byte[DataLength];
                    byte[] text = encoding.GetBytes((string)Value);
                    for (int i = 0; i < data.Length && i < text.Length; i++)
                    {
                        data[i] = text[i];
                    }

                    return data;
            }

            throw new FormatException("DataType not supported: " + DataType.ToString());
        }

        /// <summary>
        /// Reads the value starting at index without storing it; reading past the end of data
        /// throws.
        /// </summary>
        public object ReadValueBytes(byte[] data, int index)
        {
            switch (DataType)
            {
                case TypeCode.Int16: return BitConverter.ToInt16(data, index);
                case TypeCode.Int32: return BitConverter.ToInt32(data, index);
                case TypeCode.Byte: return data[index];
                case TypeCode.UInt16: return BitConverter.ToUInt16(data, index);
                case TypeCode.UInt32: return BitConverter.ToUInt32(data, index);
                case TypeCode.String:
                    int length = DataLength;
                    // Trailing zero bytes are dropped. With DataLength 16, three text bytes
                    // followed by thirteen zeros yield a three-byte string, and an all-zero field
                    // yields an empty string; zeros before the last non-zero byte are kept.
                    for (; length > 0 && data[index + length - 1] == 0; length--)
                    {
                    }
                    return encoding.GetString(data, index, length);
            }

            throw new FormatException("DataType not supported: " + DataType.ToString());
        }

        public void ReadAndStoreValueBytes(byte[] data, int index)
        {
            // Writes the field directly: no type check, no IsSaved change, no ValueChanged, and
            // isValueInvalid keeps its previous state.
            value = ReadValueBytes(data, index);
        }

        public void WriteValueBytes(byte[] data, int index)
        {
            // Copies the byte image into data at index; data must have room for the whole image.
            GetValueBytes().CopyTo(data, index);
        }

        /// <summary>
        /// Uses the invariant culture so the text reads back identically through DecodeValue
        /// regardless of regional settings; strings pass through unchanged.
        /// </summary>
        public string EncodeValue()
        {
            switch (DataType)
            {
                case TypeCode.Int16: return ((short)Value).ToString(CultureInfo.InvariantCulture);
                case TypeCode.Int32: return ((int)Value).ToString(CultureInfo.InvariantCulture);
                case TypeCode.Byte: return ((byte)Value).ToString(CultureInfo.InvariantCulture);
                case TypeCode.UInt16: return ((ushort)Value).ToString(CultureInfo.InvariantCulture);
                case TypeCode.UInt32: return ((uint)Value).ToString(CultureInfo.InvariantCulture);
                case TypeCode.String: return (string)Value;
            }

            throw new FormatException("DataType not supported: " + DataType.ToString());
        }

        /// <summary>
        /// Inverse of EncodeValue; returns the boxed value without assigning it.
        /// </summary>
        public object DecodeValue(string data)
        {
            switch (DataType)
            {
                case TypeCode.Int16: return short.Parse(data, CultureInfo.InvariantCulture);
                case TypeCode.Int32: return int.Parse(data, CultureInfo.InvariantCulture);
                case TypeCode.Byte: return byte.Parse(data, CultureInfo.InvariantCulture);
                case TypeCode.UInt16: return ushort.Parse(data, CultureInfo.InvariantCulture);
                case TypeCode.UInt32: return uint.Parse(data, CultureInfo.InvariantCulture);
                case TypeCode.String: return data;
            }

            throw new FormatException("DataType not supported: " + DataType.ToString());
        }
    }
}
