/*
 * Element named Stamp by default, with no typed accessors of its own.
 */
namespace Iodd
{
    public class StampT : ElementT
    {
        public const string ConstStamp = "Stamp";
        public StampT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstStamp;
    }
}
