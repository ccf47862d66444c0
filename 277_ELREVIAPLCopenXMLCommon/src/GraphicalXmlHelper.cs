/*
 * Converts between the PLCopen XML forms shared by graphical elements and their in-memory values:
 * formatted text wrapped in an xhtml child, edge and storage modifier attributes, and action
 * qualifiers. Each reader maps a recognised attribute string to an enum member. Any other string
 * is reported through ImportReporter and falls back to the neutral member, so a bad value does not
 * stop an import. The writers emit only non-neutral members, so a neutral value is written as an
 * absent attribute, and the reader maps that absence back to the same default.
 */
using System;
using System.Xml;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>
    /// Helper functions to read and write common graphical attributes
    /// </summary>
    internal static class GraphicalXmlHelper
    {
        /// <summary>
        /// Read formatted text: the text of the first child element
        /// </summary>
        internal static string ReadPPXFormattedText(XmlElement element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // Only the first element child counts: text, comment and whitespace nodes before it
            // are skipped, and later element children are ignored. For a content element whose
            // first element child holds the text "abc", the result is "abc".
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement)
                    return ((XmlElement)node).InnerText;
            }
            // With no element child, including an empty element, the result is an empty string
            // rather than null.
            return string.Empty;
        }

        /// <summary>
        /// Write formatted text as xhtml
        /// </summary>
        internal static void WritePPXFormattedText(XmlWriter writer, string stElementName, string stText)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // The outer element is named by the caller and holds the xhtml element with the text,
            // and the two end calls below close them in reverse order.
            writer.WriteStartElement(stElementName);
            writer.WriteStartElement("xhtml", "http://www.w3.org/1999/xhtml");
            // The unprefixed xhtml element and its text are in the XHTML namespace, which is also
            // written as a matching xmlns attribute.
            writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");
            writer.WriteString(stText);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        internal static EdgeModifier ReadPPXEdgeModifierType(XmlElement element, string stAttribute, object reporter)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

            // A missing attribute is not an error, and None is returned without any report.
            if (!element.HasAttribute(stAttribute))
                return EdgeModifier.None;

            // Matching is exact and case-sensitive, so "Rising" falls through to the default
            // branch.
            switch (element.GetAttribute(stAttribute))
            {
                case "none":
                    return EdgeModifier.None;
                case "falling":
                    return EdgeModifier.Falling;
                case "rising":
                    return EdgeModifier.Rising;
                default:
                    // The message receives the attribute name and the owning element name as its
                    // two format arguments.
                    ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_PPXEdgeModifierMalformed, stAttribute, element.Name));
                    return EdgeModifier.None;
            }
        }

        internal static StorageModifier ReadPPXStorageModifierType(XmlElement element, string stAttribute, object reporter)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

            if (!element.HasAttribute(stAttribute))
                return StorageModifier.None;

            switch (element.GetAttribute(stAttribute))
            {
                case "none":
                    return StorageModifier.None;
                case "set":
                    return StorageModifier.Set;
                case "reset":
                    return StorageModifier.Reset;
                default:
                    ImportReporter.ReportError(reporter, string.Format(Properties.Resources.ImportError_PPXStorageModifierMalformed, stAttribute, element.Name));
                    return StorageModifier.None;
            }
        }

        internal static Qualifier ReadActionQualifier(XmlElement element, object reporter)
        {
            if (element == null)
                throw new ArgumentNullException("element");
            if (reporter == null)
                throw new ArgumentNullException("reporter");

            // N is the default both when the attribute is absent and when its value is none of the
            // twelve listed qualifiers.
            if (!element.HasAttribute("qualifier"))
                return Qualifier.N;

            switch (element.GetAttribute("qualifier"))
            {
                case "P1":
                    return Qualifier.P1;
                case "N":
                    return Qualifier.N;
                case "P0":
                    return Qualifier.P0;
                case "R":
                    return Qualifier.R;
                case "S":
                    return Qualifier.S;
                case "L":
                    return Qualifier.L;
                case "D":
                    return Qualifier.D;
                case "P":
                    return Qualifier.P;
                case "DS":
                    return Qualifier.DS;
                case "DL":
                    return Qualifier.DL;
                case "SD":
                    return Qualifier.SD;
                case "SL":
                    return Qualifier.SL;
                default:
                    ImportReporter.ReportError(reporter, Properties.Resources.ImportError_Action_QualifierMalformed);
                    return Qualifier.N;
            }
        }

        internal static void WritePPXEdgeModifierType(XmlWriter writer, string stAttribute, EdgeModifier edge)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // None and any unlisted member write nothing, leaving the attribute out.
            switch (edge)
            {
                case EdgeModifier.Falling:
                    writer.WriteAttributeString(stAttribute, "falling");
                    break;
                case EdgeModifier.Rising:
                    writer.WriteAttributeString(stAttribute, "rising");
                    break;
            }
        }

        internal static void WritePPXStorageModifierType(XmlWriter writer, string stAttribute, StorageModifier storage)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            // As with edges, only Reset and Set produce an attribute.
            switch (storage)
            {
                case StorageModifier.Reset:
                    writer.WriteAttributeString(stAttribute, "reset");
                    break;
                case StorageModifier.Set:
                    writer.WriteAttributeString(stAttribute, "set");
                    break;
            }
        }
    }
}
