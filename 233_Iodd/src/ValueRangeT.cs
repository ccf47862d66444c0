/*
 * Value range element with lower and upper bounds kept as strings and an optional Name text
 * reference. CreateChild builds the Name child as TextRefT, the only accepted child type, and the
 * Name getter finds it again by that name.
 */
using System;

namespace Iodd
{
    public class ValueRangeT : ElementT
    {
        public const string ConstValueRange = "ValueRange";
        public const string ConstLowerValue = "lowerValue";
        public const string ConstUpperValue = "upperValue";
        public const string ConstName = "Name";

        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(TextRefT);
        }

        public ValueRangeT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Lets a parent create a range under another element name, which ElementName returns.
        /// </summary>
        public ValueRangeT(ElementT parentElement, string elementName) : base(parentElement, elementName)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                case ConstName:
                    newElement = new TextRefT(this, ConstName);
                    break;
                default:
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstValueRange;

        public TextRefT Name => GetFirstChildWith(ConstName) as TextRefT;

        public string LowerValue
        {
            // Each bound is read on its own and returned as text, so ordering and numeric meaning
            // are left to the caller.
            get => (GetAttributeValue(ConstLowerValue));
            set => AddAttribute(ConstLowerValue, value);
        }

        public string UpperValue
        {
            get => (GetAttributeValue(ConstUpperValue));
            set => AddAttribute(ConstUpperValue, value);
        }
    }
}
