using System.Collections.Generic;

namespace Iodd
{
    /// <summary>
    /// Represents a Language tag    
    /// Using LanguageT the IODD-file writer can redefine Text of a
    /// global TextId or of one of its own local TextId.
    /// 
    /// Attributes:
    ///     xml:lang    Language specifier e.g. "en"
    /// 
    /// Elements:
    ///     Text        Text to be used for language
    /// </summary>
    public class LanguageT : ElementT
    {
        #region Constants

        /// <summary>
        /// Constant value that represents the XML root element
        /// e.g.&lt;Language>
        /// </summary>
        public const string ConstLanguage = "Language";

        /// <summary>
        /// Constant xml:lang
        /// </summary>
        public const string ConstXmlLang = "xml:lang";

        /// <summary>
        /// Constant Text
        /// </summary>
        public const string ConstText = "Text";

        /// <summary>
        /// Constant TextRedefine
        /// </summary>
        public const string ConstTextRedefine = "TextRedefine";

        #endregion

        #region Properties

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public override string ElementName
        {
            get
            {
                // An explicit element name overrides the default, since the two-argument
                // constructor lets the parent choose it.
                if (_elementName != null) return _elementName;

                return ConstLanguage;
            }
        }

        /// <summary>
        /// Language and Country code
        /// e.g. "en"
        /// </summary>

        public string XmlLang
        {
            // The key is the literal "xml:lang" as stored by the attribute table, not a
            // namespace-resolved lookup.
            get { return GetAttributeValue(ConstXmlLang); }
            set { AddAttribute(ConstXmlLang, value); }
        }

        /// <summary>
        /// Returns the text element. 
        /// </summary>
        public IEnumerable<TextDefinitionT> TextItems => GetChildren<TextDefinitionT>(ConstText);

        /// <summary>
        /// Returns the text element. 
        /// </summary>
        public IEnumerable<TextDefinitionT> TextRedefineItems => GetChildren<TextDefinitionT>(ConstTextRedefine);

        #endregion

        #region Methods

        /// <summary>
        /// Constructor to create an instance of LanguageT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        public LanguageT(ElementT parentElement) : base(parentElement)
        {
        }

        /// <summary>
        /// Constructor to create an instance of LanguageT.
        /// </summary>
        /// <param name="parentElement">Parent element in XML.</param>
        /// <param name="elementName">Name of the xml element</param>
        public LanguageT(ElementT parentElement, string elementName) : base(parentElement, elementName)
        {
        }

        /// <summary>
        /// Create an instance of child depending on
        /// name.
        /// </summary>
        /// <param name="childElementName"> Name of child to be created.</param>
        /// <returns>Instance of new element type.</returns>
        internal override ElementT CreateChild(string childElementName)
        {
            ElementT child;
            switch (childElementName)
            {
                // Text and TextRedefine share one class; the element name passed in keeps them
                // apart, so TextItems and TextRedefineItems filter by that name.
                case LanguageT.ConstText:
                    child = new TextDefinitionT(this, ConstText);
                    break;

                case LanguageT.ConstTextRedefine:
                    child = new TextDefinitionT(this, ConstTextRedefine);
                    break;

                default:
                    // Unknown names go to the base factory rather than failing here.
                    child = base.CreateChild(childElementName);
                    break;
            }

            return child;
        }

        #endregion
    }
}
