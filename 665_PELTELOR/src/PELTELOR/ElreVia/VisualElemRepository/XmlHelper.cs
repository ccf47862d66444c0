/*
 * Validation helpers for item XML. They reject unexpected attributes, children and text, and fetch
 * named child elements that must appear at most once or exactly once, throwing XmlSchemaException
 * with localized messages.
 */
using System;
using System.Xml;
using System.Xml.Schema;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	static class XmlHelper
	{
		/// <summary>
		/// Check, that the given xml element contains no attributes and 
		/// no child element outside the given element names.
		/// </summary>
		/// <param name="element">XmlElement to check</param>
		/// <param name="names">Element names allowed as children</param>
		internal static void CheckAllowedElementsNoAttributes(XmlElement element, params string[] names)
		{
			// Children are checked before attributes, so an element with both problems reports the
			// unknown child. For attributes, only the first one is named in the message.
			CheckAllowedElements(element, names);

			if (element.HasAttributes)
				throw new XmlSchemaException(string.Format(Strings.UnknownAttribute, element.Attributes[0].Name, element.Name));
		}

		/// <summary>
		/// Turns the optional lookup's null into a MissingElement exception, so callers always get
		/// exactly one match.
		/// </summary>
		internal static XmlElement GetRequiredSingleElement(XmlElement element, string stName)
		{
			XmlElement element2 = GetOptionalSingleElement(element, stName);
			if (element2 == null)
				throw new XmlSchemaException(string.Format(Strings.MissingElement, stName, element.Name));
			return element2;
		}

		/// <summary>
		/// With a non-empty names list, any text node is rejected as well, so mixed content fails;
		/// with an empty list only child elements fail and text passes. Other node types, such as
		/// comments, pass in both cases.
		/// </summary>
		internal static void CheckAllowedElements(XmlElement element, params string[] names)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			if (names.Length > 0)
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Text)
						throw new XmlSchemaException(string.Format(Strings.UnknownElement, node.InnerText, element.Name));
					if (node.NodeType == XmlNodeType.Element && Array.IndexOf(names, node.Name) < 0)
						throw new XmlSchemaException(string.Format(Strings.UnknownElement, node.Name, element.Name));
				}
			}
			else
			{
				foreach (XmlNode node in element.ChildNodes)
				{
					if (node.NodeType == XmlNodeType.Element)
						throw new XmlSchemaException(string.Format(Strings.UnknownElement, node.Name, element.Name));
				}
			}
		}

		/// <summary>
		/// Returns null when no child element has the name; a second match throws DuplicateElement.
		/// Names compare ordinally and case-sensitively, and only direct children are searched.
		/// </summary>
		internal static XmlElement GetOptionalSingleElement(XmlElement element, string stName)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			XmlElement result = null;
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node.NodeType == XmlNodeType.Element && !(node.Name != stName))
				{
					if (result == null)
					{
						result = (XmlElement)node;
					}
					else
					{
						throw new XmlSchemaException(string.Format(Strings.DuplicateElement, element.Name, stName));
					}
				}
			}
			return result;
		}
	}
}
