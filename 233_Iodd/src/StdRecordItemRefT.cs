/*
 * Standard reference to one record item, adding a subindex to the inherited default value and
 * value constraints.
 */
using System.Globalization;

namespace Iodd
{
    public class StdRecordItemRefT : StdDataItemRefT
    {
        public const string ConstStdRecordItemRef = "StdRecordItemRef";
        public const string ConstSubIndex = "subindex";

        public StdRecordItemRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstStdRecordItemRef;

        public byte SubIndex
        {
            get
            {
                var stringResult = GetAttributeValue(ConstSubIndex);
                // Absent reads as 0, the same as an explicit subindex 0; values above 255 make
                // byte.Parse throw.
                return stringResult != null ? byte.Parse(stringResult) : (byte)0;
            }
            set => AddAttribute(ConstSubIndex, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
