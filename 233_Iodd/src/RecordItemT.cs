/*
 * Models one record item element: typed accessors read and write its subindex, bit offset and
 * access-right attributes, and child lookups return its datatype and text references. CreateChild
 * decides which element type each child name becomes while the tree is read, and the getters later
 * find those children by the same names, so a name in the switch and its getter must agree.
 */
using System;

namespace Iodd
{
    public class RecordItemT : ElementT
    {
        public const string ConstRecordItem = "RecordItem";
        public const string ConstSubindex = "subindex";
        public const string ConstBitOffset = "bitOffset";
        public const string ConstAccessRightRestriction = "accessRightRestriction";
        public const string ConstSimpleDatatype = "SimpleDatatype";
        public const string ConstDatatypeRef = "DatatypeRef";
        public const string ConstName = "Name";
        public const string ConstDescription = "Description";

        /// <summary>
        /// Answers true for ProcessDataItemT alone; any other type, DatatypeT and TextRefT
        /// included, gets false.
        /// </summary>
        protected override bool IsAllowedChildType(Type typeOfChild)
        {
            if (typeOfChild == typeof(ProcessDataItemT))
            {
                return true;
            }

            return false;
        }

        public RecordItemT(ElementT parentElement) : base(parentElement)
        {
        }

        internal override ElementT CreateChild(string childElementName)
        {
            ElementT newElement;
            switch (childElementName)
            {
                // SimpleDatatype reuses DatatypeT under this element name, so the SimpleDatatype
                // getter can find it with GetFirstChildWith.
                case ConstSimpleDatatype:
                    newElement = new DatatypeT(this, ConstSimpleDatatype);
                    break;
                case ConstDatatypeRef:
                    newElement = new DatatypeRefT(this);
                    break;
                // Name and Description share TextRefT but keep their own element name, which is
                // how the two getters tell them apart.
                case ConstName:
                case ConstDescription:
                    newElement = new TextRefT(this, childElementName);
                    break;
                default:
                    // Any other name is handled by the base factory.
                    newElement = base.CreateChild(childElementName);
                    break;
            }

            return newElement;
        }

        public override string ElementName => _elementName ?? ConstRecordItem;

        public byte Subindex
        {
            get
            {
                var stringResult = GetAttributeValue(ConstSubindex);
                // A missing attribute reads as 0; a present value outside 0..255, such as "300",
                // makes byte.Parse throw OverflowException.
                return stringResult != null ? byte.Parse(stringResult) : (byte)0;
            }
            set => AddAttribute(ConstSubindex, value.ToString());
        }

        public ushort BitOffset
        {
            get
            {
                var stringResult = GetAttributeValue(ConstBitOffset);
                return stringResult != null ? ushort.Parse(stringResult) : (ushort)0;
            }
            set => AddAttribute(ConstBitOffset, value.ToString());
        }

        public string AccessRightRestriction
        {
            get => GetAttributeValue(ConstAccessRightRestriction);
            set => AddAttribute(ConstAccessRightRestriction, value);
        }

        public DatatypeT SimpleDatatype => GetFirstChildWith(ConstSimpleDatatype) as DatatypeT;
        public DatatypeRefT DatatypeRef => GetFirstChildWith(ConstDatatypeRef) as DatatypeRefT;
        public TextRefT Name => GetFirstChildWith(ConstName) as TextRefT;
        public TextRefT Description => GetFirstChildWith(ConstDescription) as TextRefT;
    }
}
