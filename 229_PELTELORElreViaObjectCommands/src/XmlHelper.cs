/*
 * Copies the content of an XmlReader's current node into an XmlTextWriter. DumpInnerXml checks the
 * reader's state and node type and copies the reader's namespace setting. It then either streams
 * an attribute's value parts or walks an element's descendants. WriteNode maps each node type read
 * to the matching writer call until the reader climbs back to the starting depth.
 */
using System;
using System.Xml;

namespace PELTELOR.ElreVia.ObjectCommands
{
	internal static class XmlHelper
	{
		/// <summary>
		/// Dump all inner children of a node that is referenced by XmlReader to
		/// a XmlTextWriter
		/// </summary>
		/// <param name="writer">XmlTextWriter that dumps the content of the node</param>
		/// <param name="source">XmlReader that references the node whose content
		///     is dumped</param>
		/// <remarks><para>
		/// This method is the same as found in .NET 2.0
		/// </para>
		/// </remarks>
		internal static void DumpInnerXml(XmlTextWriter writer, XmlReader source)
		{
			// Only an interactive reader is positioned on a node; in any other state nothing is
			// written and the reader is not moved.
			if (source.ReadState != System.Xml.ReadState.Interactive)
				return;
			// Other node types are skipped by advancing one node, so a caller looping on this
			// method still makes progress.
			if (source.NodeType != XmlNodeType.Attribute && source.NodeType != XmlNodeType.Element)
			{
				source.Read();
				return;
			}
			// Set before anything is written so the writer handles prefixes the same way the
			// reader did.
			SetNamespacesFlag(writer, source);

			if (source.NodeType == XmlNodeType.Attribute)
			{
				writer.QuoteChar = source.QuoteChar;
				WriteAttributeValue(writer, source);
			}
			if (source.NodeType == XmlNodeType.Element)
				WriteNode(writer, source, false);

		}


		private static void WriteNode(XmlTextWriter writer, XmlReader source, bool defAttr)
		{
			// d is the starting depth, or -1 when no node is current. For example, with an element
			// at depth 2, its children read at depth 3 are written. Reading its end tag at depth 2
			// ends the loop without writing that tag.
			int d = source.NodeType == XmlNodeType.None ? -1 : source.Depth;
			while (source.Read() && d < source.Depth)
			{
				switch (source.NodeType)
				{
					case XmlNodeType.Element:
						writer.WriteStartElement(source.Prefix, source.LocalName, source.NamespaceURI);
						writer.QuoteChar = source.QuoteChar;
						writer.WriteAttributes(source, defAttr);
						// An empty element produces no EndElement node, so it has to be closed
						// right here.
						if (source.IsEmptyElement)
							writer.WriteEndElement();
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
					case XmlNodeType.XmlDeclaration:
					case XmlNodeType.ProcessingInstruction:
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
			// When the loop stopped on the element's own end tag, one more Read moves the reader
			// past it onto the following node.
			if (d == source.Depth && source.NodeType == XmlNodeType.EndElement)
				source.Read();
		}


		private static void WriteAttributeValue(XmlTextWriter writer, XmlReader source)
		{
			String name = source.Name;
			// ReadAttributeValue splits the value into text and entity-reference nodes, so entity
			// references are written as references rather than expanded.
			while (source.ReadAttributeValue())
			{
				if (source.NodeType == XmlNodeType.EntityReference)
					writer.WriteEntityRef(source.Name);
				else
					writer.WriteString(source.Value);
			}
			// Move back to element
			source.MoveToAttribute(name);
		}

		/// <summary>
		/// Only these two reader types expose a Namespaces flag; for any other reader the writer
		/// keeps its current setting.
		/// </summary>
		private static void SetNamespacesFlag(XmlTextWriter writer, XmlReader source)
		{
			XmlTextReader tr = source as XmlTextReader;

			if (tr != null)
				writer.Namespaces = tr.Namespaces;
			else
			{
				XmlValidatingReader vr = source as XmlValidatingReader;
				if (vr != null)
					writer.Namespaces = vr.Namespaces;
			}
		}
	}
}
