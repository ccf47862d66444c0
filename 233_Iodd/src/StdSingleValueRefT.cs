/*
 * Reference to a standard single value, exposing its value attribute as an unparsed string;
 * ElementName falls back to StdSingleValueRef when no name was given.
 */
namespace Iodd
{
    public class StdSingleValueRefT : ElementT
    {
        public const string ConstValue = "value";
        public const string ConstStdSingleValueRef = "StdSingleValueRef";

        public StdSingleValueRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstStdSingleValueRef;

        public string Value
        {
            get => GetAttributeValue(ConstValue);
            set => AddAttribute(ConstValue, value);
        }
    }
}
