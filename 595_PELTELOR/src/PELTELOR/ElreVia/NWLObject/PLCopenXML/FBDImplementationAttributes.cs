/*
 * Builds a standalone XML document with an "fbdattributes" root element. Each `AddFBDAttribute`
 * call appends an "attribute" element carrying name and value attributes. `Document` returns the
 * live document, so later additions still appear in it.
 */
using System.Xml;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	internal class FBDImplementationAttributes
	{
		private XmlDocument _docAttributes;

		private XmlElement _elementFbdAttributes;

		internal XmlDocument Document
		{
			get
			{
				return this._docAttributes;
			}
		}

		internal FBDImplementationAttributes()
		{
			this._docAttributes = new XmlDocument();
			this._elementFbdAttributes = this._docAttributes.CreateElement("fbdattributes");
			this._docAttributes.AppendChild(this._elementFbdAttributes);
		}

		/// <summary>
		/// Nothing is merged, so adding the same name twice yields two elements.
		/// </summary>
		internal void AddFBDAttribute(string stAttributeName, string stAttributeValue)
		{
			XmlElement xmlElement = this._docAttributes.CreateElement("attribute");
			xmlElement.SetAttribute("name", stAttributeName);
			xmlElement.SetAttribute("value", stAttributeValue);
			this._elementFbdAttributes.AppendChild(xmlElement);
		}
	}
}
