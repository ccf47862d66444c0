using System;
using System.Text;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using DorsaVo;

namespace Lanrovel.Implementations.Parameter.ParameterOptions
{
    /// <summary>
    /// Represents an array option
    /// </summary>
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.ParameterOptionBase" />
    /// <seealso cref="Lanrovel.Engineering.Parameter.Contracts.Model.IArrayOption" />
    internal class ArrayOption : ParameterOptionBase, IArrayOption
    {
        private readonly Engineering.ITracing tracing;      
        private readonly LXDElement lxdElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayOption" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="lxdElement">The LXD element.</param>
        public ArrayOption(IParameter parameter, LXDElement lxdElement)
            : base(parameter)
        {
            this.tracing = Engineering.SystemManager.GetTracing(this);
            this.lxdElement = lxdElement;
            this.Initialize();
        }


        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>
        /// The length.
        /// </value>
        public int Length { get; private set; }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // get data type
            LXDDataType lxdDataType = LXDServiceProvider.ResolveTemplateElement<LXDDataType>(this.lxdElement);

            // get length
            this.Length = lxdDataType.GetByteLength();
        }

        /// <summary>
        /// Converts the specified value to its corresponding device value.
        /// </summary>
        /// <param name="value">The value representation in LXD.</param>
        /// <returns>
        /// The device value.
        /// </returns>
        public override object ConvertToDeviceValue(object value)
        {
            if (value == null)
            {
                return null;
            }
            // The clone gives the caller its own copy, so later edits to either array do not reach
            // the other.
            return ((System.Array)value).Clone();
        }

        /// <summary>
        /// Converts the specified device value to its corresponding LXD value.
        /// </summary>
        /// <param name="deviceValue">The device value.</param>
        /// <returns>
        /// The LXD value.
        /// </returns>
        public override object ConvertToValue(object deviceValue)
        {
            if (deviceValue == null)
            {
                return null;
            }
            return ((System.Array)deviceValue).Clone();
        }

        /// <summary>
        /// Gets the value text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns>
        /// The value as text.
        /// </returns>
        public override string GetValueText(object value, NumberFormat numberFormat)
        {
            // change number format
            if (numberFormat == NumberFormat.Default)
            {
                // Default shows arrays as hex digits, matching what ParseValueText reads back.
                numberFormat = NumberFormat.Hexadecimal;
            }

            // build result text
            System.Array array = (System.Array)value;
            // Capacity is only a starting guess of two hex digits per element; the builder grows
            // if items format longer.
            StringBuilder sb = new StringBuilder(array.Length * 2 + 4);

            foreach (var item in array)
            {
                // Each item's text is assumed to start with a two-character prefix, which is
                // dropped so the elements join into one continuous digit string.
                sb.Append(ParameterBase.GetValueString(item, numberFormat).Substring(2));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns the value for the given text representation.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="formatProvider">The format provider.</param>
        /// <returns>
        /// The value object.
        /// </returns>
        public override object ParseValueText(string text, IFormatProvider formatProvider)
        {
            this.tracing.EnterMethod(text);

            // remove "0x"
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(2);
            }

            // Rounds up so an odd digit count still gets a byte, e.g. five digits give three
            // bytes.
            int arrayLength = (text.Length + 1) / 2;

            byte[] value = new byte[arrayLength];

            for (int i = 0; i < arrayLength; i++)
            {
                // Reads two characters per byte; with an odd digit count the last byte takes the
                // single remaining character.
                value[i] = byte.Parse(text.Substring(i * 2, Math.Min(2, text.Length - i * 2)), System.Globalization.NumberStyles.HexNumber, formatProvider);
            }

            this.tracing.LeaveMethod(value);
            return value;
        }

        /// <summary>
        /// Validates a value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// A reason if the value is invalid; otherwise <c>null</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public override string ValidateValue(object value)
        {
            this.tracing.EnterMethod(value);

            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            string reason;

            // cast value
            byte[] arrayValue = value as byte[];
            if (arrayValue == null)
            {
                reason = Resources.WrongDataType;
                this.tracing.LeaveMethod(reason);
                return reason;
            }

            // check length
            if (arrayValue.Length > Length)
            {
                reason = Resources.InputTooLong;
                this.tracing.LeaveMethod(reason);
                return reason;
            }

            reason = null;
            this.tracing.LeaveMethod(reason);
            return reason;
        }
    }
}
