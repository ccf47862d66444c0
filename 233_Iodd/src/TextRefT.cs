/*
 * Pointer to a text by id, resolved through the enclosing root's GetText.
 */
namespace Iodd
{
    public class TextRefT : ElementT
    {
        public const string ConstTextRef = "TextRef";
        public const string ConstTextId = "textId";

        public TextRefT(ElementT parentElement) : base(parentElement)
        {
        }

        public TextRefT(ElementT parentElement, string elementName) : base(parentElement, elementName)
        {
        }

        internal string GetText(string languageId = null)
        {
            // Returns null with no text id or no root; otherwise the root applies its
            // requested-then-primary language fallback.
            return TextId != null ? EnclosingRootElement?.GetText(TextId, languageId) : null;
        }

        public override string ElementName => _elementName ?? ConstTextRef;

        public string TextId
        {
            get => (GetAttributeValue(ConstTextId));
            set => AddAttribute(ConstTextId, value);
        }
    }
}
