/*
 * Writes a property declared on an interface as a PLCopenXML Property element. The property has no
 * signature of its own, so the signature of its parent object is resolved, or rebuilt when that
 * parent is excluded from build. The property is then found in that signature by name, which
 * supplies its return type, attributes and comment. Each child accessor is written as a
 * GetAccessor or SetAccessor element that carries only build data, followed by the property's own
 * build property, optional plain-text declaration and customer addData.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using System;
using System.Xml;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class InterfacePropertyPLCopenXMLExportObject : AbstractPropertyPLCopenXMLExportObject
	{
		private IInterfacePropertyObject _propertyObject;

		internal InterfacePropertyPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IInterfacePropertyObject propertyObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_propertyObject = propertyObject;
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			// The stub gives the parent GUID without loading the property; the parent's signature
			// is where the property appears as a variable.
			Guid parentObjectGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(base.ProjectHandle, ObjectGuid).ParentObjectGuid;
			ISignature pOUSignature = FindSignature(parentObjectGuid);
			IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, parentObjectGuid);
			IBuildProperty buildProperty = metaObjectToRead.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			if (pOUSignature == null && IsExcludedFromBuild(metaObjectToRead))
			{
				pOUSignature = CreateSignature(metaObjectToRead);
			}
			if (pOUSignature == null)
			{
				reporter.ReportError(base.ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
				return;
			}
			// The signature is indexed by the property's name; a parent that does not list it is
			// reported with the same missing-signature error and nothing is written.
			IVariable variable = pOUSignature[base.Name];
			if (variable == null)
			{
				reporter.ReportError(base.ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
				return;
			}
			writer.WriteStartElement("Property");
			writer.WriteAttributeString("name", base.Name);
			if (settings.ExportFolderStructure)
			{
				writer.WriteAttributeString("ObjectId", ((IObject)_propertyObject).MetaObject.ObjectGuid.ToString());
			}
			writer.WriteStartElement("interface");
			ExportPPXDataType(writer, "returnType", variable.Type, base.ProjectHandle, ObjectGuid, reporter);
			ExportAttributesNoAddData(writer, variable);
			if (!string.IsNullOrEmpty(variable.Comment))
			{
				ExportDocumentation(writer, variable.Comment);
			}
			writer.WriteEndElement();
			// Sub-objects are filtered by type, so only interface property accessors are loaded
			// and written; any other children are skipped.
			foreach (Guid subObjectGuid in APEnvironment.ObjectMgr.GetMetaObjectStub(base.ProjectHandle, ObjectGuid).SubObjectGuids)
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(base.ProjectHandle, subObjectGuid);
				if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IInterfacePropertyAccessorObject accessorObject = APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, metaObjectStub.ObjectGuid).Object as IInterfacePropertyAccessorObject;
					ExportAccessor(writer, accessorObject, settings);
				}
			}
			// The build property exported for the element is read from the property object itself,
			// replacing the value taken from the parent above.
			buildProperty = APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, ObjectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			ExportBuildProperty(writer, buildProperty);
			if (settings.ExportDeclarationsAsPlainText)
			{
				ExportInterfaceAsPlainText(writer, _propertyObject.Interface);
			}
			bool bAddDataWritten = false;
			ExportCustomerAddData(writer, ref bAddDataWritten, _propertyObject, PLCopenXMLObjectType.Property, reporter);
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			if (!string.IsNullOrEmpty(variable.Comment))
			{
				ExportDocumentation(writer, variable.Comment);
			}
			writer.WriteEndElement();
		}

		private void ExportAccessor(XmlWriter writer, IInterfacePropertyAccessorObject accessorObject, IPLCopenXMLExportSettings settings)
		{
			// The element is written even when the accessor has no meta object; it is then empty,
			// with neither build property nor plain-text declaration.
			writer.WriteStartElement(accessorObject.IsGetAccessor ? "GetAccessor" : "SetAccessor");
			if (((IObject)accessorObject).MetaObject != null)
			{
				IBuildProperty property = ((IObject)accessorObject).MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
				ExportBuildProperty(writer, property);
				if (settings.ExportDeclarationsAsPlainText)
				{
					ExportInterfaceAsPlainText(writer, accessorObject.Interface);
				}
			}
			writer.WriteEndElement();
		}
	}
}
