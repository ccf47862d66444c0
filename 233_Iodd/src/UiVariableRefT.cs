/*
 * UI reference to a whole variable; adds only the default element name VariableRef.
 */
namespace Iodd
{
    public class UiVariableRefT : UiDataItemRefT
    {
        public const string ConstVariableRef = "VariableRef";

        public UiVariableRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public override string ElementName => _elementName ?? ConstVariableRef;
    }
}
