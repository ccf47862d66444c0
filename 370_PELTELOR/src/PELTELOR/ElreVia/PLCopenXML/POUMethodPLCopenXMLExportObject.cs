/*
 * Writes a method that belongs to a POU as a PLCopenXML Method element. The signature is looked up
 * by the method's own GUID and, when absent, rebuilt only if the method is excluded from build;
 * otherwise an error is reported and nothing is written. The output order is interface, body from
 * the implementation, build property, optional plain-text declaration, then customer addData.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using System;
using System.Xml;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class POUMethodPLCopenXMLExportObject : AbstractMethodPLCopenXMLExportObject
	{
		private IPOUMethodObject _methodObject;

		internal POUMethodPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IPOUMethodObject methodObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_methodObject = methodObject;
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			ISignature pOUSignature = AbstractPLCopenXMLExportObject.FindSignature(base.ObjectGuid);
			IBuildProperty buildProperty = ((IObject)_methodObject).MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			if (pOUSignature == null && IsExcludedFromBuild(((IObject)_methodObject).MetaObject))
			{
				pOUSignature = CreateSignature(((IObject)_methodObject).MetaObject);
			}
			if (pOUSignature == null)
			{
				reporter.ReportError(base.ProjectHandle, base.ObjectGuid, Resources.ExportError_SignatureMissing);
				return;
			}
			writer.WriteStartElement("Method");
			writer.WriteAttributeString("name", base.Name);
			if (settings.ExportFolderStructure)
			{
				writer.WriteAttributeString("ObjectId", ((IObject)_methodObject).MetaObject.ObjectGuid.ToString());
			}
			ExportInterface(writer, base.ProjectHandle, base.ObjectGuid, _methodObject.Interface, pOUSignature, pOUSignature.Name, settings, reporter, true);
			// Unlike the interface method export, the implementation is written as a body after
			// the interface declaration.
			ExportBody(writer, base.ProjectHandle, base.ObjectGuid, _methodObject.Implementation, reporter);
			ExportBuildProperty(writer, buildProperty);
			if (settings.ExportDeclarationsAsPlainText)
			{
				ExportInterfaceAsPlainText(writer, _methodObject.Interface);
			}
			bool bAddDataWritten = false;
			ExportCustomerAddData(writer, ref bAddDataWritten, _methodObject, PLCopenXMLObjectType.Method, reporter);
			// The flag is set when ExportCustomerAddData left an addData element open; it is
			// closed here so the Method end tag matches.
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
