/*
 * Represents a configuration element of a PLCopen XML import and the tree beneath it. The
 * constructor reads the required name and wraps each resource element as a child. It also scans
 * addData for a Device or ExplicitConnector entry, from which a device importer is built, and for
 * nested configurations, which become further children numbered in document order. Import hands
 * object creation to that device importer and then applies the configuration's customer add-data
 * to the created device; without an importer nothing is created. The constructor's index orders
 * sibling configurations in CompareTo.
 */
using System;
using System.Xml;
using System.Xml.Schema;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PLCopenXML
{
    internal class ConfigurationPLCopenXMLImportObject : AbstractPLCopenXMLImportObject, IPLCopenXMLConfigImportObject
    {
        #region member variables

            /// <summary>
            /// The name of the configuration.
            /// </summary>
            private string _stName;

            /// <summary>
            /// Position among sibling configurations, compared in CompareTo to sort them.
            /// </summary>
            private int _index;
            
            /// <summary>
            /// Starts as true and changes only through the MarkedForImport setter.
            /// </summary>
            private bool _MarkedForImport = true;
        
            /// <summary>
            /// The children of this object.
            /// </summary>
            private IPLCopenXMLImportObject[] _children;
            /// <summary>
            /// Set from addData in the constructor or through the PLCopenDeviceImporter setter;
            /// while null, Import creates nothing and AcceptsParentObject returns false.
            /// </summary>
            private IPLCopenDeviceImporter importer;

        #endregion

        /// <summary>
        /// A configuration can be placed under a parent only if it has a device importer and that
        /// importer accepts the parent.
        /// </summary>
        public override bool AcceptsParentObject(Core.Objects.IObject parentObject)
        {
            return ((PLCopenDeviceImporter != null) && PLCopenDeviceImporter.AcceptsParentObject(parentObject)); 
        }

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationPLCopenXMLImportObject"/> class
        /// from the specified element.
        /// </summary>
        /// <param name="parent">The parent import object.</param>
        /// <param name="index">The index of the configuration.</param>
        /// <param name="rootElement">The element describing the configuration.</param>
        internal ConfigurationPLCopenXMLImportObject(IPLCopenXMLImportObject parent, int index, XmlElement rootElement) :
            base(parent, rootElement)
        {
            // Stored before any parsing so the value also reaches the device importer factory
            // below.
            _index = index;

            // reads the mandatory Name attribute
            if (!rootElement.HasAttribute("name"))
                throw new XmlSchemaException(Properties.Resources.ImportError_Configuration_NameMissing);
            _stName = rootElement.GetAttribute("name");

            // creates the children
            LList<IPLCopenXMLImportObject> childrenList = new LList<IPLCopenXMLImportObject>();

            // Only direct element children named resource become children here; other elements and
            // text nodes are skipped.
            foreach (XmlNode subNode in rootElement.ChildNodes)
            {
                if ((subNode is XmlElement) && (subNode.Name == "resource"))
                {
                    childrenList.Add(new ResourcePLCopenXMLImportObject(this, (XmlElement)subNode));
                }
            }

            // Three named data entries are recognised in addData; any other name is ignored. Each
            // recognised entry assigns the same importer field, so a later Device or
            // ExplicitConnector entry replaces one created by an earlier entry.
            XmlElement addDataElement = rootElement["addData"];
            if (addDataElement != null)
            {
                foreach (XmlNode dataNode in addDataElement.ChildNodes)
                {
                    if (dataNode.Name == "data")
                    {
                        // Each data child is expected to carry a name attribute, whose value picks
                        // the branch below.
                        string name = dataNode.Attributes["name"].Value;
                        if (name == "Device")
                        {
                            // The first Device child is handed to the factory; if there is none,
                            // the factory is called with a null node, so a Device entry always
                            // yields an importer attempt.
                            IPLCopenDeviceImporterFactory importerFactory = APEnvironment.CreatePLCopenDeviceExporterFactoryNew();
                            foreach (XmlNode subNode in dataNode.ChildNodes)
                            {
                                if (subNode.Name == "Device")
                                {
                                    importer = importerFactory.CreateImporter(this, index, subNode);
                                    break;
                                }
                            }
                            if (importer == null)
                                importer = importerFactory.CreateImporter(this, index, null);
                        }
                        else if (name == "ExplicitConnector")
                        {
                            // Unlike the Device branch, an ExplicitConnector entry creates an
                            // importer only when a matching child element exists.
                            foreach (XmlNode subNode in dataNode.ChildNodes)
                            {
                                if (subNode.Name == "ExplicitConnector")
                                {
                                    IPLCopenDeviceImporterFactory importerFactory = APEnvironment.CreatePLCopenDeviceExporterFactoryNew();
                                    importer = importerFactory.CreateImporter(this, index, subNode);
                                    break;
                                }
                            }
                        }
                        else if (name == "configurations")
                        {
                            // Nested configurations recurse into this constructor with this object
                            // as parent. Numbering starts at 0 and counts only element nodes, so
                            // with text, element, comment, element the two elements get indexes 0
                            // and 1.
                            XmlElement configurations = dataNode["configurations"];
                            if (configurations != null)
                            {
                                int configIndex = 0;
                                foreach(XmlNode node in configurations.ChildNodes)
                                    if (node is XmlElement)
                                    {
                                        ConfigurationPLCopenXMLImportObject ob = new ConfigurationPLCopenXMLImportObject(this, configIndex++, node as XmlElement);
                                        childrenList.Add(ob);
                                    }
                            }
                        }
                    }
                }
            }

            // Resources come first, followed by nested configurations in the order their addData
            // entries appear.
            _children = childrenList.ToArray();
        }

        #endregion

        #region PLCopenXMLImportObject Members

        public override IPLCopenXMLImportObject[] Children
        {
            get { return _children; }
        }

        public override PLCopenXMLObjectType Type
        {
            get { return PLCopenXMLObjectType.Configuration; }
        }

        public override string Name
        {
            get { return _stName; }
        }

        /// <summary>
        /// Only the device is imported here; the children are not imported by this method.
        /// Guid.Empty is returned when there is no importer or the importer itself returns
        /// Guid.Empty.
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentGuid, IPLCopenXMLImportReporter reporter)
        {
            // imports the device, if there is one
            if (PLCopenDeviceImporter != null)
            {
                Guid deviceGuid = PLCopenDeviceImporter.Import(nProjectHandle, parentGuid, reporter);
                if (deviceGuid != Guid.Empty)
                {
                    // The newly created device is read back so the configuration's customer
                    // add-data can be applied to its object.
                    IMetaObject device = (IMetaObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceGuid);
                    // Read additional addData
                    ReadCustomerAddData(RootElement["addData"], device.Object, PLCopenXMLObjectType.Configuration, reporter);
                    return deviceGuid;
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the integer in a fixedIndex attribute, or -1 when the node has no attributes, no
        /// such attribute, or a value that does not parse; "3" gives 3, "x" gives -1.
        /// </summary>
        int GetFixedIndex(XmlNode deviceNode)
        {
            if (deviceNode.Attributes!=null)
            {
                foreach (XmlAttribute att in deviceNode.Attributes)
                {
                    if (att.Name == "fixedIndex")
                    {
                        int result = 0;
                        if (int.TryParse(att.Value, out result))
                        {
                            return result;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Return all subObjectGuids of a give object index ordered by child-index.
        /// </summary>
        static internal Guid[] GetOrderedSubGuids(IMetaObject meta)
        {
            // The result has the same length as SubObjectGuids, and each Guid is written to the
            // slot of its child index. For A at index 1 and B at index 0 the result is {B, A}. If
            // the object does not implement IOrderedSubObjects, every slot stays Guid.Empty.
            Guid[] guids = meta.SubObjectGuids;
            Guid[] ordered = new Guid[guids.Length];

            IOrderedSubObjects ordering = meta.Object as IOrderedSubObjects;
            if (ordering != null)
            {
                foreach (Guid guid in guids)
                {
                    int childIndex = ordering.GetChildIndex(guid);
                    ordered[childIndex] = guid;
                }
            }
            return ordered;
        }

        /// <summary>
        /// Returns the node containing the device information for this configuration.
        /// </summary>
        private XmlNode GetDeviceNode()
        {
            // Only an element named configuration is searched. Across all data entries named
            // Device, the first Device child found is returned, and null when none exists.
            if (RootElement.Name == "configuration")
            {
                XmlAttribute configName = RootElement.Attributes["name"];
                XmlElement addData = RootElement["addData"];
                if (addData != null)
                {
                    foreach (XmlNode data in addData.ChildNodes)
                    {
                        if (data.Name == "data" && data.Attributes["name"].Value == "Device")
                        {
                            foreach (XmlNode deviceSubNode in data.ChildNodes)
                            {
                                if (deviceSubNode.Name == "Device")
                                    return deviceSubNode;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// One factory is shared by all configuration imports.
        /// </summary>
        protected override IObjectFactory ObjectFactory
        {
            get { return s_objectFactory; }
        }


        #endregion

        #region member variables

        /// <summary>
        /// The common object factory.
        /// </summary>
        private static IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}"));
        #endregion

        #region IPLCopenXMLConfigImportObject Members

        /// <summary>
        /// The setter lets a caller replace or clear the importer chosen in the constructor, which
        /// also changes what Import and AcceptsParentObject do.
        /// </summary>
        public IPLCopenDeviceImporter PLCopenDeviceImporter
        {
            get
            {
                return importer;
            }
            set
            {
                importer = value;
            }
        }

        public bool MarkedForImport
        {
            get
            {
                return _MarkedForImport;
            }
            set
            {
                _MarkedForImport = value;
            }
        }

        #endregion

        /// <summary>
        /// Two configurations compare by their construction index; any other pairing falls back to
        /// the base comparison.
        /// </summary>
        public override int CompareTo(IPLCopenXMLImportObject other)
        {
            if(other is ConfigurationPLCopenXMLImportObject)
                return _index.CompareTo(((ConfigurationPLCopenXMLImportObject)other)._index);
            return base.CompareTo (other);
        }
    }
}
