/*
 * Writes an interface method as a PLCopenXML Method element. It resolves the method's signature,
 * and when the method is excluded from build it falls back to building one from the meta object.
 * It then emits the interface declaration, build property, optional plain-text declaration and
 * customer addData, in that order. Unlike the POU method export, it writes no body.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using System;
using System.Xml;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class InterfaceMethodPLCopenXMLExportObject : AbstractMethodPLCopenXMLExportObject
	{
		private IInterfaceMethodObject _methodObject;

		internal InterfaceMethodPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IInterfaceMethodObject methodObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_methodObject = methodObject;
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			ISignature pOUSignature = FindSignature(ObjectGuid);
			IBuildProperty buildProperty = ((IObject)_methodObject).MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			// A missing signature is rebuilt only for objects excluded from build; any other
			// missing signature is reported and nothing is written, so no half-open element is
			// left on the writer.
			if (pOUSignature == null && IsExcludedFromBuild(((IObject)_methodObject).MetaObject))
			{
				pOUSignature = CreateSignature(((IObject)_methodObject).MetaObject);
			}
			if (pOUSignature == null)
			{
				reporter.ReportError(base.ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
				return;
			}
			writer.WriteStartElement("Method");
			writer.WriteAttributeString("name", base.Name);
			if (settings.ExportFolderStructure)
			{
				writer.WriteAttributeString("ObjectId", ((IObject)_methodObject).MetaObject.ObjectGuid.ToString());
			}
			ExportInterface(writer, base.ProjectHandle, ObjectGuid, _methodObject.Interface, pOUSignature, pOUSignature.Name, settings, reporter, true);
			ExportBuildProperty(writer, buildProperty);
			if (settings.ExportDeclarationsAsPlainText)
			{
				ExportInterfaceAsPlainText(writer, _methodObject.Interface);
			}
			bool bAddDataWritten = false;
			ExportCustomerAddData(writer, ref bAddDataWritten, _methodObject, PLCopenXMLObjectType.Method, reporter);
			// ExportCustomerAddData sets the flag when it leaves an addData element open; this
			// closes it before the Method element.
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
