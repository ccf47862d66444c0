/*
 * Copies the reader's current node to an XmlTextWriter: for an attribute its value, for an element
 * its inner content. DumpInnerXml picks the case after first copying the reader's namespace
 * setting to the writer. WriteNode streams an element's descendants node by node, and
 * WriteAttributeValue writes an attribute's text and entity references.
 */
using System.Xml;

namespace AlleTro.Import_Export_MM
{
    static class XmlHelper
    {
        /// <summary>
        /// Does nothing unless the reader is interactive; any node other than an attribute or
        /// element is stepped over by one Read with nothing written.
        /// </summary>
        internal static void DumpInnerXml(XmlTextWriter writer, XmlReader source)
        {
            if (source.ReadState != ReadState.Interactive)
            {
                return;
            }
            //handle currently attributes and elements only. For other node types (#text) we call Read
            if (source.NodeType != XmlNodeType.Attribute && source.NodeType != XmlNodeType.Element)
            {
                source.Read();
                return;
            }

            // we sample all information from the properties of the given XmlReader
            // to set them in the XmlWriter
            //copy namespaces
            SetNamespacesFlag(writer, source);
            if (source.NodeType == XmlNodeType.Attribute)
            {
                // The writer takes the source's quote character before the attribute value is
                // written.
                writer.QuoteChar = source.QuoteChar;
                WriteAttributeValue(writer, source);
            }
            if (source.NodeType == XmlNodeType.Element)
            {
                WriteNode(writer, source, false);
            }
        }
        /// <summary>
        /// Writes only the content of the start element, not its own tags: d is the start depth,
        /// and the loop stops at the first node back at that depth or above. For example, with the
        /// reader on a at depth 0 in &lt;a&gt;&lt;b/&gt;x&lt;/a&gt;, it writes &lt;b /&gt;x and
        /// leaves the reader after &lt;/a&gt;. A reader whose node type is None gives d = -1, so
        /// every node read from there is copied.
        /// </summary>
        private static void WriteNode(XmlTextWriter writer, XmlReader source, bool defAttr)
        {
            int d = source.NodeType == XmlNodeType.None ? -1 : source.Depth;
            while (source.Read() && d < source.Depth)
            {
                switch (source.NodeType)
                {
                    case XmlNodeType.Element:
                        writer.WriteStartElement(source.Prefix, source.LocalName, source.NamespaceURI);
                        writer.QuoteChar = source.QuoteChar;
                        writer.WriteAttributes(source, defAttr);
                        // An empty element produces no EndElement node, so it is closed at once;
                        // other elements are closed when their EndElement arrives, always as a
                        // full end tag.
                        if (source.IsEmptyElement)
                        {
                            writer.WriteEndElement();
                        }
                        break;
                    case XmlNodeType.Text:
                        writer.WriteString(source.Value);
                        break;
                    case XmlNodeType.CDATA:
                        writer.WriteCData(source.Value);
                        break;
                    case XmlNodeType.EntityReference:
                        writer.WriteEntityRef(source.Name);
                        break;
                    case XmlNodeType.ProcessingInstruction:
                    case XmlNodeType.XmlDeclaration:
                        writer.WriteProcessingInstruction(source.Name, source.Value);
                        break;
                    case XmlNodeType.Comment:
                        writer.WriteComment(source.Value);
                        break;
                    case XmlNodeType.DocumentType:
                        writer.WriteDocType(source.Name, source.GetAttribute("PUBLIC"), source.GetAttribute("SYSTEM"), source.Value);
                        break;
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        writer.WriteWhitespace(source.Value);
                        break;
                    case XmlNodeType.EndElement:
                        writer.WriteFullEndElement();
                        break;
                }
            }

            // Steps past the start element's own end tag, so the caller continues at the following
            // node.
            if (d == source.Depth && source.NodeType == XmlNodeType.EndElement)
            {
                source.Read();
            }
        }
        /// <summary>
        /// Writes each part of the attribute value, keeping entity references as references, then
        /// moves back to the attribute because ReadAttributeValue leaves the reader on the value
        /// nodes.
        /// </summary>
        private static void WriteAttributeValue(XmlTextWriter writer, XmlReader source)
        {
            string stName = source.Name;
            while (source.ReadAttributeValue())
            {
                if (source.NodeType == XmlNodeType.EntityReference)
                {
                    writer.WriteEntityRef(source.Name);
                }
                else
                {
                    writer.WriteString(source.Value);
                }
            }
            source.MoveToAttribute(stName);
        }
        /// <summary>
        /// The setting is copied only from an XmlTextReader or XmlValidatingReader; with any other
        /// reader the writer keeps its own Namespaces value.
        /// </summary>
        private static void SetNamespacesFlag(XmlTextWriter writer, XmlReader source)
        {
            XmlTextReader textreader = source as XmlTextReader;
            if (textreader != null)
            {
                writer.Namespaces = textreader.Namespaces;
            }
            else
            {
                XmlValidatingReader validatingReader = source as XmlValidatingReader;
                if (validatingReader != null)
                {
                    writer.Namespaces = validatingReader.Namespaces;
                }
            }
        }
    }
}
