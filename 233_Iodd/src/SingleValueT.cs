/*
 * One SingleValue element: a value attribute kept as raw text, plus an optional Name child that
 * points at a text id. CreateChild turns a Name child into TextRefT while reading, and the Name
 * getter later finds it by that same name.
 */
using System;

namespace Iodd
{
    public class SingleValueT : ElementT
    {
        public const string ConstSingleValue = "SingleValue";
        public const string ConstValue = "value";
        public const string ConstName = "Name";

        /// <summary>
        /// TextRefT is the only type accepted as a child.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            return typeOfChild == typeof(TextRefT);
        }

        public SingleValueT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Lets a parent use this type under another element name, which ElementName then returns.
        /// </summary>
        public SingleValueT(ElementT parentElement, string elementName) : base(parentElement, elementName)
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

        public override string ElementName => _elementName ?? ConstSingleValue;

        public TextRefT Name => GetFirstChildWith(ConstName) as TextRefT;

        public string Value
        {
            // Stored and returned as a string with no parsing, whatever datatype it stands for.
            get => GetAttributeValue(ConstValue);
            set => AddAttribute(ConstValue, value);
        }
    }
}
