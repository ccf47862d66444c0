/*
 * Builds an import node for a customer-specific object from an XML element. It checks the name,
 * the type GUID and the factory GUID up front and throws an XmlSchemaException if any of them is
 * missing or can't be parsed. Nested Object elements under ChildObjects become child nodes of the
 * same class, so the whole tree is parsed during construction. Import creates the custom object
 * from the stored type GUID, lets it read its Data element, and adds it under the parent with the
 * element's build property attached. If no custom object can be created, nothing is added.
 */
using System;
using System.Xml;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Xml.Schema;

namespace PELTELOR.ElreVia.PLCopenXML
{
	/// <summary>
	/// This class is used to import child objects to an object of a PLCOpen XML object
	/// </summary>
	internal class CustomerSpecificPLCopenXMLImportObject : AbstractPLCopenXMLImportObject
	{
		#region Members

		private string _stName;
		private IPLCopenXMLImportObject[] _children;
		private IObjectFactory _objectFactory;
		/// <summary>
		/// Type GUID read from the TypeGuid element; Import passes it to
		/// TryCreateCustomPLCopenXMLObject to create the object.
		/// </summary>
		private Guid _guidCustomerObject;

		#endregion

		#region Constructor

		internal CustomerSpecificPLCopenXMLImportObject(IPLCopenXMLImportObject parent, XmlElement rootElement)
			: base(parent, rootElement)
		{
			// Name
			if (rootElement.HasAttribute("Name") == false)
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_CustomObject_NameMissing);
			}
			_stName = rootElement.GetAttribute("Name");

			// ObjectId
			if (rootElement.HasAttribute("ObjectId"))
			{
				// ObjectId is optional; when the attribute is absent, the inherited _objectId
				// keeps its previous value.
				_objectId = rootElement.GetAttribute("ObjectId");
			}

			// TypeGuid
			XmlElement typeGuidNode = rootElement["TypeGuid"];
			if (typeGuidNode == null)
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_CustomObject_TypeGuidMissing);
			}
			// TypeGuid text must parse with Guid.TryParse; an empty or malformed element raises
			// the invalid-type error.
			if (!Guid.TryParse(typeGuidNode.InnerText, out _guidCustomerObject))
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_CustomObject_InvalidTypeGuid);
			}

			// FactoryTypeGuid
			XmlElement factoryTypeGuidNode = rootElement["FactoryTypeGuid"];
			if (factoryTypeGuidNode == null)
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_CustomObject_FactoryTypeGuidMissing);
			}
			Guid typeGuidFactory;
			if (!Guid.TryParse(factoryTypeGuidNode.InnerText, out typeGuidFactory))
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_CustomObject_InvalidFactoryTypeGuid);
			}
			// The factory GUID must both parse and name a factory known to the factory manager,
			// and either failure raises the same invalid-factory error.
			_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(typeGuidFactory);
			if (_objectFactory == null)
			{
				throw new XmlSchemaException(Properties.Resources.ImportError_CustomObject_InvalidFactoryTypeGuid);
			}

			LList<IPLCopenXMLImportObject> children = new LList<IPLCopenXMLImportObject>();
			XmlElement childObjectsNode = rootElement["ChildObjects"];
			if (childObjectsNode != null)
			{
				foreach (XmlNode childNode in childObjectsNode.ChildNodes)
				{
					// Only element nodes named Object count, so text, comments and other elements
					// under ChildObjects are skipped. Each one is parsed recursively, so an error
					// anywhere in the subtree aborts the whole construction.
					if (childNode is XmlElement && childNode.Name == "Object")
					{
						children.Add(new CustomerSpecificPLCopenXMLImportObject(this, childNode as XmlElement));
					}
				}
			}
			_children = children.ToArray();
		}

		#endregion

		#region AbstractPLCopenXmlImportObject overrides
		public override IPLCopenXMLImportObject[] Children
		{
			get { return _children; }
		}

		public override PLCopenXMLObjectType Type
		{
			get { return PLCopenXMLObjectType.CustomObject; }
		}

		public override string Name
		{
			get { return _stName; }
		}

		public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLImportReporter reporter)
		{
			ICustomPLCopenXMLObject customObject = APEnvironment.TryCreateCustomPLCopenXMLObject(_guidCustomerObject);
			if (customObject != null)
			{
				// the custom object not necessary has access to the object manager needed in buidproperty.FromXml 
				// so parse manually and add as object property
				IBuildProperty bp = GetBuildProperty(RootElement, false, reporter);
				// The XmlElement indexer yields null when there is no Data element, and that null
				// is passed on to the custom object as is.
				customObject.Import(nProjectHandle, parentObjectGuid, RootElement["Data"], reporter);
				return AddObject(nProjectHandle, parentObjectGuid, Name, customObject, new IObjectProperty[] { bp } , reporter);
			}
			// Reached when no custom object exists for the stored type GUID; the caller gets
			// Guid.Empty and no object is added.
			return Guid.Empty;
		}

		/// <summary>
		/// Factory resolved in the constructor from FactoryTypeGuid; it is non-null once
		/// construction has succeeded.
		/// </summary>
		protected override IObjectFactory ObjectFactory
		{
			get { return _objectFactory; }
		}
		#endregion
	}
}
