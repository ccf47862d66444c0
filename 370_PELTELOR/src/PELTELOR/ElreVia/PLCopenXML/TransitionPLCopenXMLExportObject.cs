/*
 * Writes a transition as a PLCopenXML transition element that holds its implementation body
 * followed by an addData section. Build property, duplication mode, object ID and customer data
 * share one ref flag. A single check at the end closes the addData element if any of them wrote
 * it.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TransitionObject;
using System;
using System.Xml;
namespace PELTELOR.ElreVia.PLCopenXML
{
	internal class TransitionPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		/// <summary>
		/// Property GUID under which a transition's duplication mode is stored; the
		/// DuplicationModeProperty override returns it.
		/// </summary>
		protected static readonly Guid GUID_TRANSITION_DUPLICATION_MODE_PROPERTY = new Guid("{B692D244-1E38-4327-8158-14155DCD4996}");

		private ITransitionObject _transitionObject;

		public override IPLCopenXMLExportObject[] Children
		{
			get
			{
				return null;
			}
		}

		public override PLCopenXMLObjectType Type
		{
			get
			{
				return PLCopenXMLObjectType.Transition;
			}
		}

		protected override Guid DuplicationModeProperty
		{
			get
			{
				return GUID_TRANSITION_DUPLICATION_MODE_PROPERTY;
			}
		}

		public override bool RequiresParentObject
		{
			get
			{
				return true;
			}
		}

		internal TransitionPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, ITransitionObject transitionObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_transitionObject = transitionObject;
		}

		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			writer.WriteStartElement("transition");
			writer.WriteAttributeString("name", Name);
			ExportBody(writer, ProjectHandle, ObjectGuid, _transitionObject.Implementation, reporter);
			IBuildProperty property = ((IObject)_transitionObject).MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
			bool bAddDataWritten = false;
			ExportBuildProperty(writer, property, ref bAddDataWritten);
			// The duplication mode is optional; when the meta object has no such property, nothing
			// is written for it.
			ITransitionObjectDuplicationModeProperty transitionObjectDuplicationModeProperty = ((IObject)_transitionObject).MetaObject.GetProperty(DuplicationModeProperty) as ITransitionObjectDuplicationModeProperty;
			if (transitionObjectDuplicationModeProperty != null)
			{
				ExportDuplicationModeProperty(writer, transitionObjectDuplicationModeProperty.Deep, ref bAddDataWritten);
			}
			// Unlike methods and properties, the object ID goes into addData and not an attribute,
			// because XmlWriter cannot add attributes once the body element has been written.
			if (settings.ExportFolderStructure)
			{
				ExportObjectId(writer, ((IObject)_transitionObject).MetaObject.ObjectGuid, ref bAddDataWritten);
			}
			ExportCustomerAddData(writer, ref bAddDataWritten, _transitionObject, PLCopenXMLObjectType.Transition, reporter);
			if (bAddDataWritten)
			{
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
