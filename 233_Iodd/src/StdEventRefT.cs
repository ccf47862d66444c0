/*
 * Reference to a standard event, carrying its event code as a ushort attribute.
 */
namespace Iodd
{
    public class StdEventRefT : ElementT
    {
        public const string ConstStdEventRef = "StdEventRef";
        public const string ConstCode = "code";

        public StdEventRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstStdEventRef;

        public ushort Code
        {
            get
            {
                var stringResult = GetAttributeValue(ConstCode);
                // A missing code reads as 0; non-numeric text or a value above 65535 makes
                // ushort.Parse throw.
                return stringResult != null ? ushort.Parse(stringResult) : (ushort)0;
            }
            set => AddAttribute(ConstCode, value.ToString());
        }
    }
}
