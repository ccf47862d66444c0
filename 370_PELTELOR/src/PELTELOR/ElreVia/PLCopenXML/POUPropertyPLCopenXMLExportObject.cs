/*
 * Writes a property that belongs to a POU as a PLCopenXML Property element. The property is
 * located by name in its parent POU's signature, which supplies the return type, attributes and
 * comment of the interface element. Access modifiers are compared across all sub-objects: when
 * they agree they are written once on the property, otherwise each accessor writes its own. Each
 * sub-object is then exported as a full accessor with interface and body, or as an interface-style
 * accessor with build data only. The property finishes with its own build property, optional
 * plain-text declaration and customer addData.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.PLCopenXML.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class POUPropertyPLCopenXMLExportObject : AbstractPropertyPLCopenXMLExportObject
	{
		private IPropertyObject _propertyObject;

		internal POUPropertyPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, IPropertyObject propertyObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_propertyObject = propertyObject;
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			// The property's signature lives in its parent, so the parent GUID is read from the
			// stub, and both the signature lookup and the build-exclusion check use the parent.
			Guid parentObjectGuid = APEnvironment.ObjectMgr.GetMetaObjectStub(base.ProjectHandle, ObjectGuid).ParentObjectGuid;
			ISignature pOUSignature = AbstractPLCopenXMLExportObject.FindSignature(parentObjectGuid);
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
			// A parent signature without a variable of this name is reported as a missing
			// signature and no element is written.
			IVariable variable = pOUSignature[base.Name];
			if (variable == null)
			{
				reporter.ReportError(base.ProjectHandle, ObjectGuid, Resources.ExportError_SignatureMissing);
				return;
			}
			// Materialised once because the same sub-object GUIDs drive both the access-modifier
			// comparison and the accessor loop below.
			List<Guid> list = APEnvironment.ObjectMgr.GetMetaObjectStub(base.ProjectHandle, ObjectGuid).SubObjectGuids.ToList();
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
			// When the accessors' modifiers agree, this leaves an addData element open inside
			// interface, which is closed just below before interface ends; flagsDifferent records
			// any disagreement for the accessor exports.
			ExportAccessModifiersProperty(writer, list, out var bAddDataWritten, out var flagsDifferent);
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			foreach (Guid item in list)
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(base.ProjectHandle, item);
				if (typeof(IPropertyAccessorObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IPropertyAccessorObject accessorObject = APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, metaObjectStub.ObjectGuid).Object as IPropertyAccessorObject;
					// flagsDifferent becomes ExportInterface's last argument, so accessors are
					// exported with it set only when the shared AccessModifiers block was not
					// written on the property.
					ExportAccessor(writer, accessorObject, metaObjectStub.ObjectGuid, base.Name, settings, reporter, flagsDifferent);
				}
				else if (typeof(IInterfacePropertyAccessorObject).IsAssignableFrom(metaObjectStub.ObjectType))
				{
					IInterfacePropertyAccessorObject accessorObject2 = APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, metaObjectStub.ObjectGuid).Object as IInterfacePropertyAccessorObject;
					ExportInterfaceAccessor(writer, accessorObject2, settings);
				}
			}
			// The build property written for the element comes from the property object itself,
			// replacing the parent's value read earlier.
			buildProperty = (APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, ObjectGuid).GetProperty(GUID_BUILDPROPERTY) as IBuildProperty);
			ExportBuildProperty(writer, buildProperty);
			if (settings.ExportDeclarationsAsPlainText)
			{
				ExportInterfaceAsPlainText(writer, _propertyObject.Interface);
			}
			// Reset because the same variable served the interface's addData, which is already
			// closed.
			bAddDataWritten = false;
			ExportCustomerAddData(writer, ref bAddDataWritten, _propertyObject, PLCopenXMLObjectType.Property, reporter);
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Exports one implemented accessor. Its own signature is resolved by accessor GUID, with
		/// the same rebuild-when-excluded fallback, but a failure is reported against the
		/// property's GUID. The accessor's interface is exported under the property name, followed
		/// by the body, build property, optional plain-text declaration and addData tagged as a
		/// property accessor.
		/// </summary>
		private void ExportAccessor(XmlWriter writer, IPropertyAccessorObject accessorObject, Guid accessorObjectGuid, string stPropertyName, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter, bool writeAccessModifier)
		{
			ISignature pOUSignature = AbstractPLCopenXMLExportObject.FindSignature(accessorObjectGuid);
			IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(base.ProjectHandle, accessorObjectGuid);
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
			writer.WriteStartElement(accessorObject.IsGetAccessor ? "GetAccessor" : "SetAccessor");
			ExportInterface(writer, base.ProjectHandle, accessorObjectGuid, accessorObject.Interface, pOUSignature, stPropertyName, settings, reporter, writeAccessModifier);
			ExportBody(writer, base.ProjectHandle, accessorObjectGuid, accessorObject.Implementation, reporter);
			ExportBuildProperty(writer, buildProperty);
			if (settings.ExportDeclarationsAsPlainText)
			{
				ExportInterfaceAsPlainText(writer, accessorObject.Interface);
			}
			bool bAddDataWritten = false;
			ExportCustomerAddData(writer, ref bAddDataWritten, accessorObject, PLCopenXMLObjectType.PropertyAccessor, reporter);
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Interface-style accessors get no interface or body here; only the build property and
		/// optional plain text are written, and the element stays empty when the accessor has no
		/// meta object.
		/// </summary>
		private void ExportInterfaceAccessor(XmlWriter writer, IInterfacePropertyAccessorObject accessorObject, IPLCopenXMLExportSettings settings)
		{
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

		/// <summary>
		/// Reduces each sub-object's signature to its access-modifier flags and compares them in
		/// order. Example: get has Final and set has Final, so flagsDifferent stays false and
		/// AccessModifiers Final="true" is written. If get has Private and set has none,
		/// flagsDifferent is true and nothing is written. Sub-objects without a signature are
		/// skipped.
		/// </summary>
		private void ExportAccessModifiersProperty(XmlWriter writer, List<Guid> subObjectGuids, out bool bAddDataWritten, out bool flagsDifferent)
		{
			flagsDifferent = false;
			bAddDataWritten = false;
			SignatureFlag signatureFlag = (SignatureFlag)0L;
			for (int i = 0; i < subObjectGuids.Count; i++)
			{
				ISignature pOUSignature = AbstractPLCopenXMLExportObject.FindSignature(subObjectGuids[i]);
				if (pOUSignature != null)
				{
					SignatureFlag signatureFlag2 = BuildAccessModifierFlag(pOUSignature);
					if (i == 0)
					{
						signatureFlag = signatureFlag2;
					}
					else if (signatureFlag2 != signatureFlag)
					{
						signatureFlag = signatureFlag2;
						flagsDifferent = true;
					}
				}
			}
			if (!flagsDifferent)
			{
				// The flag was just cleared, so addData is always opened here and left open for
				// the caller to close; only data and AccessModifiers are ended below.
				if (!bAddDataWritten)
				{
					writer.WriteStartElement("addData");
					bAddDataWritten = true;
				}
				writer.WriteStartElement("data");
				writer.WriteAttributeString("name", "http://www.3s-software.com/plcopenxml/accessmodifiers");
				writer.WriteAttributeString("handleUnknown", "implementation");
				writer.WriteStartElement("AccessModifiers");
				if (signatureFlag.HasFlag(SignatureFlag.Final))
				{
					writer.WriteAttributeString("Final", "true");
				}
				if (signatureFlag.HasFlag(SignatureFlag.Internal))
				{
					writer.WriteAttributeString("Internal", "true");
				}
				if (signatureFlag.HasFlag(SignatureFlag.Protected))
				{
					writer.WriteAttributeString("Protected", "true");
				}
				if (signatureFlag.HasFlag(SignatureFlag.Private))
				{
					writer.WriteAttributeString("Private", "true");
				}
				if (signatureFlag.HasFlag(SignatureFlag.Abstract))
				{
					writer.WriteAttributeString("Abstract", "true");
				}
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Copies only the five access-modifier flags into a fresh value, so other signature flags
		/// cannot make two accessors compare as different.
		/// </summary>
		private static SignatureFlag BuildAccessModifierFlag(ISignature sign)
		{
			SignatureFlag signatureFlag = (SignatureFlag)0L;
			if (sign.GetFlag(SignatureFlag.Final))
			{
				signatureFlag |= SignatureFlag.Final;
			}
			if (sign.GetFlag(SignatureFlag.Internal))
			{
				signatureFlag |= SignatureFlag.Internal;
			}
			if (sign.GetFlag(SignatureFlag.Protected))
			{
				signatureFlag |= SignatureFlag.Protected;
			}
			if (sign.GetFlag(SignatureFlag.Private))
			{
				signatureFlag |= SignatureFlag.Private;
			}
			if (sign.GetFlag(SignatureFlag.Abstract))
			{
				signatureFlag |= SignatureFlag.Abstract;
			}
			return signatureFlag;
		}
	}
}
