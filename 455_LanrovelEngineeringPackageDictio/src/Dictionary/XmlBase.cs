using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Lpk;

namespace Lanrovel.Engineering.PackageDictionaries.Dictionary
{
    /// <summary>
    /// XML helpers in which a Lang attribute marks language-specific copies of an element.
    /// </summary>
    internal static class XmlBase
    {
        private const string LanguageAttribute = "Lang";

        /// <summary>
        /// Returns the value of a specified attribute of a specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="parent">The parent <see cref="XmlNode"/>.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <returns>The attribute value.</returns>
        /// <exception cref="Lanrovel.Engineering.Lpk.PackageReadException">Parent node does not have attributes.</exception>
        public static string GetAttributeValue(XmlNode parent, string name)
        {
            // Only elements have an attribute collection; a document node, for example, throws
            // here.
            if (parent.Attributes == null)
            {
                throw new PackageReadException("Parent node does not have attributes.");
            }

            var attribute = parent.Attributes[name];

            return attribute?.Value;
        }

        /// <summary>
        /// Sets the value of a specified attribute of a specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="parent">The parent <see cref="XmlNode"/>.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value.</param>
        /// <exception cref="System.ArgumentException">Parent node is not part of an XML document.</exception>
        public static void SetAttributeValue(XmlElement parent, string name, string value)
        {
            // A null value leaves any existing attribute as it is.
            if (value == null)
            {
                return;
            }

            if (parent.OwnerDocument == null)
            {
                throw new System.ArgumentException("Parent node is not part of an XML document.");
            }

            XmlAttribute attribute;
            if (parent.Attributes[name] == null)
            {
                attribute = parent.OwnerDocument.CreateAttribute(name);
                parent.Attributes.Append(attribute);
            }
            else
            {
                attribute = parent.Attributes[name];
            }

            attribute.Value = value;
        }

        /// <summary>
        /// Reads the value of specified node.
        /// </summary>
        /// <param name="parent">The parent <see cref="XmlNode"/>.</param>
        /// <param name="name">The name of the child node.</param>
        /// <returns>The value of the node.</returns>
        public static string Read(XmlNode parent, string name)
        {
            var node = parent?.SelectSingleNode(name);
            if (node == null)
            {
                // A missing node reads as an empty string, never null.
                return string.Empty;
            }

            return node.InnerText;
        }

        /// <summary>
        /// Writes a given value to a specified node. If a node with the specified name already exists
        /// its contents are replaced. Otherwise a new node with the name will be created.
        /// </summary>
        /// <param name="parent">The parent <see cref="XmlNode"/>.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="language">The language.</param>
        /// <returns>The newly created <see cref="XmlElement"/>.</returns>
        public static XmlElement Write(XmlNode parent, string name, string value, CultureInfo language)
        {
            if ((parent == null) || (value == null))
            {
                return null;
            }

            var doc = parent.OwnerDocument;
            if (doc == null)
            {
                throw new System.ArgumentException("Parent node is not part of an XML document.");
            }

            XmlElement element;
            // An invariant or null language matches only elements that have no Lang attribute.
            if ((language == null) || language.Equals(CultureInfo.InvariantCulture))
            {
                element =
                    parent.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "{0}[not(@{1})]", name,
                        LanguageAttribute)) as XmlElement;
            }
            else
            {
                // language.Name goes straight into the XPath; a name containing a quote would
                // break the query.
                element =
                    parent.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "{0}[@{1}='{2}']", name,
                        LanguageAttribute,
                        language.Name)) as XmlElement;
            }

            if (element == null)
            {
                element = doc.CreateElement(name);
            }

            element.InnerText = value;

            if ((language != null) && !language.Equals(CultureInfo.InvariantCulture))
            {
                element.SetAttribute(LanguageAttribute, language.Name);
            }

            // AppendChild moves an existing element to the end of the parent, so rewriting a value
            // changes the order of the children.
            parent.AppendChild(element);

            return element;
        }

        /// <summary>
        /// Writes a given value to a specified node. A new node will be created even
        /// if a node with the specified name already exists.
        /// </summary>
        /// <param name="parent">The parent <see cref="XmlNode"/>.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="language">The language.</param>
        /// <returns>The newly created <see cref="XmlElement"/>.</returns>
        public static XmlElement Append(System.Xml.XmlNode parent, string name, string value, System.Globalization.CultureInfo language)
        {
            if ((parent == null) || (value == null))
            {
                return null;
            }

            var doc = parent.OwnerDocument;
            if (doc == null)
            {
                throw new System.ArgumentException("Parent node is not part of an XML document.");
            }

            // Always adds a new element, which repeated values such as the hash list rely on.
            var element = doc.CreateElement(name);
            element.InnerText = value;

            if ((language != null) && !language.Equals(CultureInfo.InvariantCulture))
            {
                element.SetAttribute(LanguageAttribute, language.Name);
            }

            parent.AppendChild(element);

            return element;
        }
    }
}
