/*
 * Collects the CodeTemplate and ObjectTemplate elements found anywhere in a loaded XML document
 * into two dictionaries keyed by their Name attribute. SearchTemplates must run after loading. It
 * skips collection when more than one CodeList element is present. The dictionaries are never
 * cleared, so they keep whatever earlier runs added.
 */
namespace DorsaVo
{
    using System.Xml;
    using System.Collections.Generic;

    /// <summary>
    /// Document with validation information.
    /// </summary>
    internal class ValidationDocument : XmlDocument
    {
        internal Dictionary<string, XmlElement> CodeTemplates = new Dictionary<string, XmlElement>();
        internal Dictionary<string, XmlElement> ObjectTemplates = new Dictionary<string, XmlElement>();

        /// <summary>
        /// Runs a search on the content documents for templates existing on referenced files.
        /// </summary>
        internal void SearchTemplates() {
            XmlNodeList codeNodesFirst = SelectNodes("//CodeList");
            // Two or more CodeList elements end the search with both dictionaries unchanged; zero
            // or one lets it continue.
            if (codeNodesFirst != null && codeNodesFirst.Count > 1) {
                return; // there is already a content document located
            }

            XmlNodeList codeNodes = SelectNodes("//CodeList");
            if (codeNodes != null && codeNodes.Count > 1) {
                return; // there is already a content document located
            } 

            SearchTemplates(CodeTemplates, "CodeTemplate");
            SearchTemplates(ObjectTemplates, "ObjectTemplate");
        }

        private void SearchTemplates(Dictionary<string, XmlElement> templateDictionary, string templateElementName) {
            XmlNodeList templateNodes = SelectNodes("//" + templateElementName);
            if (templateNodes == null) {
                return;
            }
            // Templates are added in document order. A bad name throws and stops the loop, and the
            // entries added before it stay in place. For example, two CodeTemplate elements both
            // named "A" record the first and throw on the second.
            foreach (XmlElement templateElement in templateNodes) {
                string templateName = templateElement.GetAttribute("Name");
                if (string.IsNullOrEmpty(templateName)) {
                    throw new System.ApplicationException(@"Invalid or empty name of " + templateElementName + @" found");
                }
                if (templateDictionary.ContainsKey(templateName)) {
                    throw new System.ApplicationException("Multiple " + templateElementName + " elements found with name \"" + templateName + "\"");
                }
                templateDictionary.Add(templateName, templateElement);
            }
        }
    }
}
