/*
 * Base for standard data item references: holds a default-value attribute and collects the value
 * constraints nested under it. CreateChild maps the three child names to their element types while
 * reading, and the three item getters then return children of those types, so StdVariableRefT and
 * StdRecordItemRefT inherit both sides.
 */
using System;
using System.Collections.Generic;

namespace Iodd
{
    /// <summary>
    /// Common base class for StdVariableRef and StdRecordItemRef.
    /// </summary>
    public class StdDataItemRefT : ElementT
    {
        public const string ConstDefaultValue = "defaultValue";

        /// <summary>
        /// Accepts exactly the three types CreateChild creates; StdVariableRefT widens this by
        /// OR-ing its own type with it.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(StdSingleValueRefT) ||
                   typeOfChild == typeof(SingleValueT) ||
                   typeOfChild == typeof(ValueRangeT);
        }

        public StdDataItemRefT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case "StdSingleValueRef":
                    newElement = new StdSingleValueRefT(this);
                    break;
                case "SingleValue":
                    newElement = new SingleValueT(this);
                    break;
                case "ValueRange":
                    newElement = new ValueRangeT(this);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        /// <summary>
        /// Kept as raw text; it is not parsed or checked against the value constraints below.
        /// </summary>
        public string DefaultValue
        {
            get => GetAttributeValue(ConstDefaultValue);
            set => AddAttribute(ConstDefaultValue, value);
        }

        /// <summary>
        /// These three lookups filter by type rather than by element name.
        /// </summary>
        public IEnumerable<StdSingleValueRefT> StdSingleValueRefItems => GetChildren<StdSingleValueRefT>();
        public IEnumerable<SingleValueT> SingleValueItems => GetChildren<SingleValueT>();
        public IEnumerable<ValueRangeT> ValueRangeItems => GetChildren<ValueRangeT>();
    }
}
