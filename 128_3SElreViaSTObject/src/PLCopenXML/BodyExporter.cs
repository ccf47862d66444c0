/*
 * Exports an ST body to PLCopen XML, once CanExportBody has confirmed the object is ST. The source
 * text goes inside an xhtml element, which sits inside an ST element.
 */
using System;
using System.Xml;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.STObject;

namespace _3S.ElreVia.STObject.PLCopenXML
{
	[TypeGuid("{104F5711-64AE-4144-AD43-E8C23D463457}")]
	public class BodyExporter : PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLBodyExporter
	{
		#region IPLCopenXMLBodyExporter
		public bool CanExportBody(int projectHandle, Guid objectGuid, IImplementationObject implObj)
		{
			return implObj is ISTImplementationObject;
		}

		public bool ExportBody(XmlWriter writer, int projectHandle, Guid objectGuid, IImplementationObject implObj, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportReporter reporter)
		{
			// A direct cast, so a non-ST object passed without the CanExportBody check throws
			// InvalidCastException.
			var stImplObj = (ISTImplementationObject)implObj;
			ExportSTBody(writer, stImplObj);
			return true;
		}
		#endregion

		private static void ExportSTBody(XmlWriter writer, ISTImplementationObject implObj)
		{
			writer.WriteStartElement("ST");
			writer.WriteStartElement("xhtml");
			writer.WriteAttributeString("xmlns", "http://www.w3.org/1999/xhtml");

			// WriteString escapes markup characters, so the source is stored as character data of
			// the xhtml element.
			writer.WriteString(implObj.TextDocument.Text);

			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}
}
