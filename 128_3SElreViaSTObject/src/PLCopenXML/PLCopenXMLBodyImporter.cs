/*
 * Imports an ST body from a PLCopen XML element. The first child element, normally the xhtml
 * wrapper, supplies the text, with each <br /> turned into a line break before its plain text is
 * read. The new object gets the owner's id generator before its text is set.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;

namespace _3S.ElreVia.STObject.PLCopenXML
{
	[TypeGuid("{62923687-C016-4C30-8E89-D08D1B892C8A}")]
	public class PLCopenXMLBodyImporter : PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLBodyImporter
	{
		public bool CanImportBody(XmlElement element, IObject owningObject)
		{
			// Name is the qualified name, so a prefixed ST element does not match.
			return element.Name == "ST";
		}

		public IImplementationObject ImportBody(XmlElement element, IObject owningObject, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportReporter reporter)
		{
			var stImplObj = new STImplementationObject();
			stImplObj.TextDocument.SetUniqueIdGenerator(owningObject.UniqueIdGenerator);
			ReadSTBody(element, stImplObj);
			return stImplObj;
		}

		static void ReadSTBody(XmlElement element, ISTImplementationObject implObj)
		{
			var text = ReadPPXFormattedText(element);
			implObj.TextDocument.Text = text;
		}

		private static string ReadPPXFormattedText(XmlElement element)
		{
			foreach (XmlNode node in element.ChildNodes)
			{
				if (node is XmlElement)
				{
					var stVal = ((XmlElement)node).InnerXml;
					// Example: inner markup a := 1;<br />b := 2; becomes a := 1; CRLF b := 2;, and
					// InnerText then returns two lines. The child element itself is rewritten, and
					// only the exact form <br /> is matched.
					if (stVal.Contains("<br />"))
						((XmlElement)node).InnerXml = stVal.Replace("<br />", "\r\n");
					return ((XmlElement)node).InnerText;
				}
			}
			// No child element yields an empty body.
			return String.Empty;
		}
	}
}
