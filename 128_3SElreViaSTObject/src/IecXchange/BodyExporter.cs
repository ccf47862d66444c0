/*
 * Writes the text of an ST implementation into an IEC exchange element, once CanExportBody has
 * accepted the object. The element gets an xsi:type of ST and an ST child that holds the source as
 * CDATA.
 */
using System;
using System.Xml.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.ImplementationObject;
using ELREVIA.IecXchange;

namespace _3S.ElreVia.STObject.IecXchange
{
	[TypeGuid("{45E75605-2140-4547-90C6-C94AEF5A610C}")]
	public class BodyExporter : IIecXchangeBodyExporter
	{
		public bool CanExportBody(
			int projectHandle,
			Guid objectGuid,
			IImplementationObject implObj)
		{
			return implObj is ISTImplementationObject;
		}

		public bool ExportBody(
			XElement elem,
			int projectHandle,
			Guid objectGuid,
			IImplementationObject implObj,
			IIecXchangeReporter reporter)
		{
			var stImplObj = implObj as ISTImplementationObject;
			// CDATA keeps characters such as < and & in the source unescaped in the output.
			elem.Add(
				new XAttribute(IecXchangeNamespaces.NS_XSI + "type", "ST"),
				new XElement("ST", new XCData(stImplObj.TextDocument.Text)));
			return true;
		}
	}
}
