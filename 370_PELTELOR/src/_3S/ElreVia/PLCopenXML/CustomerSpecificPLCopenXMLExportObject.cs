using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

using PELTELOR.ElreVia.PLCopenXML2;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectsWin;

using PELTELOR.ElreVia.Utilities;

namespace _3S.ElreVia.PLCopenXML
{
	/// <summary>
	/// This class represents a customer specific export object
	/// </summary>
	internal class CustomerSpecificPLCopenXMLExportObject : AbstractPLCopenXMLExportObject
	{
		IPLCopenXMLExportObject[] _children;
		ICustomPLCopenXMLObject _customObject;

		/// <summary>
		/// Constructor for a customer specific export object
		/// </summary>
		/// <param name="parent">The parent export object</param>
		/// <param name="nProjectHandle">The handle of the project the object belongs to</param>
		/// <param name="objectGuid">The object guid of the object</param>
		/// <param name="customObject">The customer specific object for this object</param>
		internal CustomerSpecificPLCopenXMLExportObject(IPLCopenXMLExportObject parent, int nProjectHandle, Guid objectGuid, ICustomPLCopenXMLObject customObject)
			: base(parent, nProjectHandle, objectGuid)
		{
			_children = CreateChildObjects(nProjectHandle, objectGuid);
			_customObject = customObject;
		}

		#region IPLCopenXMLExportObject Members

		/// <summary>
		/// Gets the export objects's children
		/// </summary>
		/// <returns>The export object's children</returns>
		public override IPLCopenXMLExportObject[] Children
		{
			get { return _children; }
		}

		/// <summary>
		/// Gets the type of the export object
		/// </summary>
		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.CustomerSpecificObject; }
		}

		/// <summary>
		/// Gets a value indicating whether the object can only be exported when its parent is exported.
		/// </summary>
		public override bool RequiresParentObject
		{
			get 
			{
				return _customObject.RequiresParentObject;
			}
		}

		#endregion
		
		#region AbstractPLCopenXMLExportObject Members

		/// <summary>
		/// Performes the export of this export object to the given writer
		/// </summary>
		/// <param name="writer">The xml-writer where the object is exported to</param>
		/// <param name="settings">The export settings</param>
		/// <param name="reporter">The export reporter</param>
		internal override void Export(XmlWriter writer, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter)
		{
			IBuildProperty buildProperty = this._customObject.MetaObject.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;

			// Custom objects use a vendor element layout, not a standard one; ObjectId is an
			// attribute here instead of addData.
			writer.WriteStartElement("Object");
			writer.WriteAttributeString("Name", this._customObject.MetaObject.Name);
			if (settings.ExportFolderStructure)
			{
				writer.WriteAttributeString("ObjectId", this._customObject.MetaObject.ObjectGuid.ToString());
			}

            Guid typeGuid;
            Guid factoryTypeGuid;
            string dataName;
            // The custom object writes its own content into Data and returns the name and type
            // ids, so that content is buffered first and copied in after the Name attribute.
            StringBuilder dataContent = new StringBuilder();
            using (XmlWriter dataWriter = new XmlTextWriter(new StringWriter(dataContent)))
            {
                dataWriter.WriteStartElement("Data");
                this._customObject.Export(dataWriter, reporter, out dataName, out typeGuid, out factoryTypeGuid);
                dataWriter.WriteEndElement();
            }
            writer.WriteStartElement("Data");
            writer.WriteAttributeString("Name", dataName);
            using (XmlReader dataReader = XmlReader.Create(new StringReader(dataContent.ToString())))
            {
                dataReader.MoveToContent();
                writer.WriteAttributes(dataReader, true);
                dataReader.MoveToElement();
                writer.WriteRaw(dataReader.ReadInnerXml());
            }
            writer.WriteEndElement();

            writer.WriteStartElement("TypeGuid");
            // The ids are written in braces, the registry-style form.
            writer.WriteString("{" + typeGuid.ToString() + "}");
            writer.WriteEndElement();

            writer.WriteStartElement("FactoryTypeGuid");
            writer.WriteString("{" + factoryTypeGuid.ToString() + "}");
            writer.WriteEndElement();

            // Only child objects of the same custom-object kind are nested under ChildObjects.
            ExportChildren(writer, "ChildObjects", PLCopenXMLObjectType.CustomerSpecificObject, settings, reporter);

            ExportBuildProperty(writer, buildProperty);
            writer.WriteEndElement(); // Object
        }

        #endregion
	}
}
