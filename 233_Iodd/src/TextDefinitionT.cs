/*
 * Text definition element with an id and a value; as it is read, it also registers itself in the
 * root's text dictionaries.
 */
using System.Xml;

namespace Iodd
{
    public class TextDefinitionT : ElementT
    {
        public const string ConstTextDefinition = "TextDefinition";
        public const string ConstId = "id";
        public const string ConstValue = "value";

        public TextDefinitionT(ElementT parentElement) : base(parentElement)
        {
        }

        public TextDefinitionT(ElementT parentElement, string elementName) : base(parentElement, elementName)
        {
        }

        internal override void Read(XmlReader xmlReader)
        {
            base.Read(xmlReader);
            // Registration happens after base.Read, and only for definitions whose parent is a
            // LanguageT; AddTextToDictionaries ignores a null language or id.
            if (Parent is LanguageT language)
            {
                EnclosingRootElement.AddTextToDictionaries(language.XmlLang, Id, Value);
            }
        }

        public override string ElementName => _elementName ?? ConstTextDefinition;

        public string Id
        {
            get => GetAttributeValue(ConstId);
            set => AddAttribute(ConstId, value);
        }

        public string Value
        {
            get => GetAttributeValue(ConstValue);
            set => AddAttribute(ConstValue, value);
        }
    }
}
