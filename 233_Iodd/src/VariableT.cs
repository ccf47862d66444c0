/*
 * Variable definition extending AbstractVariableT with an index, a default value kept as text, and
 * a bit length.
 */
using System;
using System.Globalization;

namespace Iodd
{
    public class VariableT : AbstractVariableT
    {
        public const string ConstVariable = "Variable";
        public const string ConstIndex = "index";
        public const string ConstDefaultValue = "defaultValue";
        public const string ConstBitLength = "bitLength";

        /// <summary>
        /// Passes the name Variable to the base constructor, so every VariableT built through it
        /// gets that name.
        /// </summary>
        public VariableT(ElementT parentElement) : base(parentElement, ConstVariable)
        {
        }

        public override string ElementName => _elementName ?? ConstVariable;

        public ushort Index
        {
            get
            {
                var stringResult = GetAttributeValue(ConstIndex);
                // A missing index reads as 0; text above 65535, such as "70000", makes
                // ushort.Parse throw OverflowException.
                return stringResult != null ? ushort.Parse(stringResult) : (ushort)0;
            }
            set => AddAttribute(ConstIndex, value.ToString(CultureInfo.InvariantCulture));
        }

        public string DefaultValue
        {
            get => GetAttributeValue(ConstDefaultValue);
            set => AddAttribute(ConstDefaultValue, value);
        }

        public ushort BitLength
        {
            get
            {
                var stringResult = GetAttributeValue(ConstBitLength);
                // Same rule as Index: absent is 0, and out-of-range text throws.
                return stringResult != null ? ushort.Parse(stringResult) : (ushort)0;
            }
            set => AddAttribute(ConstBitLength, value.ToString());
        }
    }
}
