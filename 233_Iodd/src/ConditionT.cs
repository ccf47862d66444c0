/*
 * Represents a condition that names a variable by id, with an optional subindex and a byte value,
 * all held as attributes; it declares no child types of its own.
 */
namespace Iodd
{
    using System;

    public class ConditionT : ElementT
    {
        public const string ConstCondition = "Condition";
        public const string ConstVariableId = "variableId";
        public const string ConstSubindex = "subindex";
        public const string ConstValue = "value";

        public ConditionT(ElementT parentElement) : base(parentElement) { }

        #region Properties
        public override string ElementName
        {
            get
            {
                return (_elementName ?? ConstCondition);
            }
        }

        public string VariableId
        {
            get { return this.GetAttributeValue(ConstVariableId); }
            set { this.AddAttribute(ConstVariableId, value); }
        }

        /// <summary>
        /// A missing attribute gives null. Present text must be a decimal from 0 to 255, so "300"
        /// throws OverflowException and "x" throws FormatException.
        /// </summary>
        public Byte? Subindex
        {
            get
            {
                var value = GetAttributeValue(ConstSubindex);
                if (value == null) return null;
                return Byte.Parse(value);
            }
            set { this.AddAttribute(ConstSubindex, value.ToString()); }
        }

        /// <summary>
        /// A missing attribute reads as 0, the same result as an explicit "0"; other text parses as
        /// for Subindex.
        /// </summary>
        public Byte Value
        {
            get
            {
                var value = GetAttributeValue(ConstValue);
                if (value == null) return 0;
                return Byte.Parse(value);
            }
            set { this.AddAttribute(ConstValue, value.ToString()); }
        }
        #endregion
    }
}
