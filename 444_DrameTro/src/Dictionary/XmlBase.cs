/*
 * Small helpers over System.Xml shared by the dictionary reader and writer. The reading helpers
 * map an absent attribute to null and an absent child element to an empty string, and the writing
 * helpers do nothing for a null value. Write reuses a same-named child that matches the language
 * rule and moves it to the end, while Append always adds a new child, which suits repeated
 * elements such as several Hash entries.
 */
using System;
using System.Globalization;
using System.Xml;

namespace DrameTro.Dictionary
{
    /// <summary>
    /// Base class for Xml classes
    /// </summary>
    internal static class XmlBase
    {
        /// <summary>
        /// Marks an element's culture; elements written for the invariant or a null culture omit
        /// it.
        /// </summary>
        private const string LanguageAttribute = "Lang";

        public static string GetAttributeValue(XmlNode parent, string name)
        {
            // A node without an attribute collection is reported as a read error, unlike a missing
            // attribute, which yields null.
            if (parent.Attributes == null)
            {
                throw new PackageReadException(@"Parent node does not have attributes.");
            }

            XmlAttribute attribute = parent.Attributes[name];
            if (attribute == null)
            {
                return null;
            }

            return attribute.Value;
        }

        public static void SetAttributeValue(XmlElement parent, string name, string value)
        {
            // A null value leaves any existing attribute untouched rather than removing it.
            if (value == null)
            {
                return;
            }

            if (parent.OwnerDocument == null)
            {
                throw new ArgumentException(@"Parent node is not part of an XML document.");
            }

            XmlAttribute attribute;
            // An existing attribute is reused, so repeated calls overwrite its value instead of
            // adding a duplicate.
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

        public static string Read(XmlNode parent, string name)
        {
            XmlNode node = parent?.SelectSingleNode(name);
            // A missing element and an empty element both give an empty string, so callers cannot
            // tell them apart.
            if (node == null)
            {
                return string.Empty;
            }

            return node.InnerText;
        }

        public static XmlElement Write(XmlNode parent, string name, string value, CultureInfo language)
        {
            if (parent == null || value == null)
            {
                return null;
            }

            XmlDocument doc = parent.OwnerDocument;
            if (doc == null)
            {
                throw new ArgumentException(@"Parent node is not part of an XML document.");
            }

            XmlElement tag;
            // For the invariant or a null culture, only a child without Lang matches. Otherwise
            // de-DE, for example, gives the path Filename[@Lang='de-DE'].
            if ((language == null) || Equals(language, CultureInfo.InvariantCulture))
            {
                tag = parent.SelectSingleNode(string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}[not(@{1})]",
                    name,
                    LanguageAttribute)) as XmlElement;
            }
            else
            {
                tag = parent.SelectSingleNode(string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}[@{1}='{2}']",
                    name,
                    LanguageAttribute,
                    language.Name)) as XmlElement;
            }

            if (tag == null)
            {
                tag = doc.CreateElement(name);
            }

            tag.InnerText = value;
            if ((language != null) && !Equals(language, CultureInfo.InvariantCulture))
            {
                tag.SetAttribute(LanguageAttribute, language.Name);
            }

            // For a reused child, AppendChild first detaches it, so the element ends up last under
            // the parent rather than duplicated.
            parent.AppendChild(tag);
            return tag;
        }

        public static XmlElement Append(XmlNode parent, string name, string value, CultureInfo language)
        {
            if (parent == null || value == null)
            {
                return null;
            }

            XmlDocument doc = parent.OwnerDocument;
            if (doc == null)
            {
                throw new ArgumentException(@"Parent node is not part of an XML document.");
            }

            // A new element is always created, even when a same-named sibling exists.
            XmlElement tag = doc.CreateElement(name);
            tag.InnerText = value;
            if ((language != null) && !Equals(language, CultureInfo.InvariantCulture))
            {
                tag.SetAttribute(LanguageAttribute, language.Name);
            }

            parent.AppendChild(tag);
            return tag;
        }
    }
}
