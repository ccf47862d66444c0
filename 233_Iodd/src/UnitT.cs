/*
 * Unit definition that is also a text reference, so its display text resolves through the
 * inherited GetText; it adds an abbreviation and a numeric code.
 */
using System.Globalization;

namespace Iodd
{
    public class UnitT : TextRefT
    {
        public const string ConstUnit = "Unit";
        public const string ConstCode = "code";
        public const string ConstAbbr = "abbr";

        public UnitT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstUnit;

        public string Abbr
        {
            get => GetAttributeValue(ConstAbbr);
            set => AddAttribute(ConstAbbr, value);
        }

        public uint Code
        {
            get
            {
                var stringResult = GetAttributeValue(ConstCode);
                // A missing code reads as 0; uint.Parse throws on negative or non-numeric text.
                return stringResult != null ? uint.Parse(stringResult) : 0;
            }
            set => AddAttribute(ConstCode, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}
