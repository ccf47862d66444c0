/*
 * UI reference to one field of a record, adding a subindex to the variable id inherited from
 * UiDataItemRefT.
 */
using System.Globalization;

namespace Iodd
{
    public class UiRecordItemRefT : UiDataItemRefT
    {
        public const string ConstSubIndex = "subindex";
        public const string ConstRecordItemRef = "RecordItemRef";

        public UiRecordItemRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public UiRecordItemRefT(ElementT parentElement, string name)
            : base(parentElement, name)
        {
        }

        public override string ElementName => _elementName ?? ConstRecordItemRef;

        public byte Subindex
        {
            get
            {
                var stringResult = GetAttributeValue(ConstSubIndex);
                // A missing subindex reads as 0, and values above 255 make byte.Parse throw; the
                // setter writes with the invariant culture.
                return stringResult != null ? byte.Parse(stringResult) : (byte)0;
            }
            set => AddAttribute(ConstSubIndex, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
