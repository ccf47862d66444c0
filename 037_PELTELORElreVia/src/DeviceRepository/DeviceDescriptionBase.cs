/*
 * Holds the parts common to device and module descriptions, filled in two ways. LoadFromXml
 * streams the description's top-level elements from an XmlReader into connectors, logical devices,
 * functional attributes and child objects, compatible versions and dependent devices. It hands any
 * other element to the subclass's ReadUnhandledToplevelNode and requires an identification and a
 * DeviceInfo by the end. ReadDeviceDescription walks a DOM node of the whole file. It merges
 * string tables, keeps the Device node, gives Module nodes to the module descriptions found
 * through DevicesInSameContext, and then loads external strings. DeviceNodeInner loads that DOM
 * lazily from the repository file. The device object is created lazily through a factory. The
 * parameter set, attributes, custom items and string tables return null when it cannot be created.
 * Equality and hashing use only the identification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Reflection;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Security;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Security;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>
    /// base class for all Device description classes, entirely contains all the 
    /// common members
    /// For Device description, all things in Strings table will be directly read into 
    /// memory
    /// </summary>
    abstract class DeviceDescriptionBase : IDeviceDescription12
    {
        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern. Dispose(bool) only drops the cached device node and device
        /// object; a later DeviceObject access creates a new object through the factory, and
        /// DeviceNode reloads from the repository file when a location is set.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            _deviceNode = null;
            _deviceObject = null;
        }

        #endregion

        #region members

        /// <summary>
        /// Set once the repository node is found to lack an ExtendedSettings child, so later
        /// GetExtendedSettings calls return null without another lookup.
        /// </summary>
        private bool _bHasNoExtendedSettings;
        /// <summary>
        /// Filled by LoadFromXml from top-level Connector elements and from those inside
        /// ConnectorGroup, all in one list.
        /// </summary>
        readonly ConnectorList _connectors = new ConnectorList();
        public DeviceIdentification _identification = null;
        private DeviceInfo _info = null;

        private readonly LogicalDeviceList _logicalDevices = new LogicalDeviceList();

        private RepositoryFileReferenceCollection _fileRefs = new RepositoryFileReferenceCollection();
        /// <summary>
        /// Filled from Functional/Attribute elements, keyed by their name attribute, with the
        /// element text as value.
        /// </summary>
        private readonly LDictionary<string, string> _htAttributes = new LDictionary<string, string>(); // Legacy Funktionalitätsattribute
        public XmlElement _deviceNode = null; // maybe not the originally one !
        public IRepositorySource _location = null;
        private bool _bHideInCatalogue = false;
        private bool _bHideVersion = false;
        private IDeviceObject _deviceObject = null;
        protected LocalizedStringTable _strings;
        private readonly LList<string> _liCompatibleVersions = new LList<string>();
        /// <summary>
        /// Default used until the ImportPluginVersion setter replaces it.
        /// </summary>
        private System.Version _importPlugVersion = new System.Version(3, 4, 3, 0);
        private bool _bExternalConverterPluginVersionSpecified = false;
        private System.Version _externalConverterPlugVersion = new System.Version(3, 5, 2, 0);
        private bool _bExternalConverterInvalid;
        private bool _bDevDescInvalid;
        private readonly LList<DeviceIdentification> _alDependentDevices = new LList<DeviceIdentification>();
        private bool _bAutoInsertDependentDevices;
        /// <summary>
        /// Maps child-object guids to names from Functional/ChildObject; the first entry for a guid
        /// is kept and later ones are ignored.
        /// </summary>
        private readonly LDictionary<Guid, string> _htChildObjects = new LDictionary<Guid, string>();
        #endregion

        #region construction

        protected DeviceDescriptionBase()
        {
        }

        protected abstract void ReadUnhandledToplevelNode(XmlReader reader);

        internal void LoadFromXml(LocalizedStringTable stringTable, LocalizedFileTable fileTable, XmlReader reader, IRepositorySource location, DeviceDescriptionBase owner)
        {
            _location = location;
            // Both flags use the same true/false/1/0 parsing as connector attributes and default
            // to false.
            _bHideInCatalogue = Connector.ParseBool(reader.GetAttribute("hideInCatalogue"), false);
            _bHideVersion = Connector.ParseBool(reader.GetAttribute("hideVersion"), false);

            // For an empty element the loop and the required-element checks are skipped, and the
            // final Read simply moves past it.
            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "DeviceInfo":
                                {
                                    // DeviceInfo receives the device type only when the
                                    // identification was already set and is not a module
                                    // identification; otherwise it receives -1. So element order
                                    // matters: an identification read after DeviceInfo does not
                                    // reach it.
                                    int nTypeId = -1;
                                    if (_identification != null && !(_identification is IModuleIdentification))
                                    {
                                        nTypeId = _identification.Type;
                                    }
                                    _info = new DeviceInfo(stringTable, fileTable, reader, location, nTypeId);
                                    break;
                                }
                            // Connectors inside a group are flattened into the same list as
                            // top-level ones, and non-Connector children are skipped. Each
                            // Connector constructor leaves the reader past its element.
                            case "ConnectorGroup":
                                if (!reader.IsEmptyElement)
                                {
                                    reader.Read();
                                    while (!(reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None))
                                    {
                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            if (reader.Name == "Connector")
                                                _connectors.Add(new Connector(stringTable, reader, owner));
                                            else
                                                reader.Skip();
                                        }
                                        else
                                            reader.Skip();

                                    }
                                }
                                // Consumes the group's end tag, or the group element itself when
                                // it is empty.
                                reader.Read();
                                break;

                            case "Connector":
                                // owner, not this, becomes the connector's owner, so its
                                // device-object lookups go through that description.
                                _connectors.Add(new Connector(stringTable, reader, owner));
                                break;
                            case "LogicalDevice":
                                _logicalDevices.Add(new LogicalDevice(reader));
                                break;
                            case "Functional":
                                if (!reader.IsEmptyElement)
                                {
                                    reader.Read();
                                    while (!(reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None))
                                    {
                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            switch (reader.Name)
                                            {
                                                case "Attribute":
                                                    {
                                                        // ReadElementString returns the element's text and
                                                        // moves past the element, so no explicit Skip is
                                                        // needed here.
                                                        string stName = reader.GetAttribute("name");
                                                        _htAttributes.Add(stName, reader.ReadElementString());
                                                        break;
                                                    }
                                                case "ChildObject":
                                                    {
                                                        Guid guidObject = Guid.Empty;
                                                        string stObjectName = null;
                                                        if (!reader.IsEmptyElement)
                                                        {
                                                            reader.Read();
                                                            while (!(reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None))
                                                            {
                                                                if (reader.NodeType == XmlNodeType.Element)
                                                                {
                                                                    switch (reader.Name)
                                                                    {
                                                                        case "ObjectGuid":
                                                                            // The Guid constructor throws FormatException on
                                                                            // malformed text, which aborts the whole load.
                                                                            guidObject = new Guid(reader.ReadElementString());
                                                                            break;
                                                                        case "ObjectName":
                                                                            stObjectName = reader.ReadElementString();
                                                                            break;
                                                                        default:
                                                                            reader.Skip();
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                    reader.Skip();
                                                            }
                                                        }
                                                        // Consumes the ChildObject end tag, or the element
                                                        // itself when it is empty.
                                                        reader.Read();

                                                        // A child object is recorded only when it has both a
                                                        // non-empty name and a non-empty guid. For a
                                                        // repeated guid the first name stays.
                                                        if (!String.IsNullOrEmpty(stObjectName) &&
                                                            guidObject != Guid.Empty &&
                                                            !_htChildObjects.ContainsKey(guidObject))
                                                        {
                                                            _htChildObjects.Add(guidObject, stObjectName);
                                                        }
                                                        break;
                                                    }
                                                default:
                                                    reader.Skip();
                                                    break;
                                            }
                                        }
                                        else
                                            reader.Skip();
                                    }
                                }
                                reader.Read();
                                break;
                            case "CompatibleVersions":
                                if (!reader.IsEmptyElement)
                                {
                                    reader.Read();
                                    while (!(reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None))
                                    {
                                        if (reader.NodeType == XmlNodeType.Element)
                                        {
                                            if (reader.Name == "Version")
                                                _liCompatibleVersions.Add(reader.ReadElementString());
                                            else
                                                reader.Skip();
                                        }
                                        else
                                            reader.Skip();
                                    }
                                }
                                reader.Read();
                                break;
                            case "DependentDevice":
                                if (!reader.IsEmptyElement)
                                {
                                    // The flag is reset first. bool.TryParse accepts only "true"
                                    // or "false" in any case, so a value such as "1" leaves it
                                    // false. An empty DependentDevice element never reads the
                                    // attribute.
                                    string stAutoInsertionVal = reader.GetAttribute("AutoInsertDependentDevices");
                                    _bAutoInsertDependentDevices = false;
                                    if (!string.IsNullOrEmpty(stAutoInsertionVal))
                                    {
                                        bool.TryParse(stAutoInsertionVal, out _bAutoInsertDependentDevices);
                                    }
                                    
                                    reader.Read();
                                    while (!(reader.NodeType == XmlNodeType.EndElement || reader.NodeType == XmlNodeType.None))
                                    {
                                        // Only DeviceIdentification children are collected, in
                                        // document order; every other node is skipped.
                                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "DeviceIdentification")
                                        {
                                            DeviceIdentification di = new DeviceIdentification(reader);
                                            _alDependentDevices.Add(di);
                                            
                                        }
                                        else
                                            reader.Skip();
                                    }
                                }
                                // Steps past the DependentDevice end tag, or past the element
                                // itself when it is empty.
                                reader.Read();
                                break;
                            default:
                                // The subclass handles every other element. The loop only advances
                                // if the handler moves the reader past that element.
                                ReadUnhandledToplevelNode(reader);
                                break;
                        }
                    }
                    else
                        reader.Skip();
                }
                // The identification has to be in place by the end of the loop, whether it was set
                // before LoadFromXml or through SetIdentification during it.
                if (_identification == null)
                    throw new XmlException("Missing element <DeviceIdentification>");
                if (_info == null)
                    throw new XmlException("Missing element <DeviceInfo>");
            }
            // Consumes the description's end tag, or the empty element itself.
            reader.Read();
        }

        /// <summary>
        /// Two descriptions are equal when their identifications are equal, whatever their
        /// connectors or other content. The other object only needs to implement
        /// IDeviceDescription.
        /// </summary>
        public override bool Equals(object obj)
        {
            IDeviceDescription dev = obj as IDeviceDescription;
            return dev != null && this.DeviceIdentification.Equals(dev.DeviceIdentification);
        }

        public override int GetHashCode()
        {
            // Hashes the same identification that Equals compares, which keeps both consistent in
            // hash-based collections.
            return this.DeviceIdentification.GetHashCode();
        }

        public void SetFileReferences(RepositoryFileReferenceCollection fileRefs)
        {
            // A null argument is ignored and the previous collection stays.
            if (fileRefs != null)
            {
                _fileRefs = fileRefs;
            }
        }
        #endregion

        #region IDeviceDescription Members

        public IDeviceIdentification DeviceIdentification
        {
            get { return _identification; }
        }


        public IDeviceInfo DeviceInfo
        {
            get { return _info; }
        }

        public IRepositoryFileReferenceCollection FileReferences
        {
            get { return _fileRefs; }
        }

        public IConnectorCollection Connectors
        {
            get { return _connectors; }
        }

        public IParameterSet DeviceParameterSet
        {
            get
            {
                if (this.DeviceObject != null)
                    return this.DeviceObject.DeviceParameterSet;
                return null;
            }
        }

        /// <summary>
        /// Read-only device attributes (e.g. Autoconfigurable=true)
        /// </summary>
        public IDeviceAttributesCollection Attributes
        {
            get
            {
                if (this.DeviceObject != null)
                    return this.DeviceObject.Attributes;
                return null;
            }
        }

        /// <summary>
        /// Provides the functionality to decide whether a device description should be
        /// ignored by the device catalog.
        /// </summary>
        /// <returns>true: device should be ignored</returns>
        public bool HideInCatalogue
        {
            get { return _bHideInCatalogue; }
        }

        /// <summary>
        /// Provides the functionality to decide whether the version of a device description
        /// should be hidden by the device catalog.
        /// </summary>
        /// <returns>true: version should be ignored</returns>
        public bool HideVersion
        {
            get { return _bHideVersion; }
        }

        /// <summary>
        /// A device may not be inserted at top level if it has a logical connector
        /// or a child connector.
        /// </summary>
        public bool AllowTopLevel
        {
            get
            {
                // The interface comparison ignores case, so an interface "Common.LogicalIO" or any
                // connector with the Child role forbids top level. A description without
                // connectors is allowed.
                if (Connectors != null)
                {
                    foreach (IConnector connector in Connectors)
                    {
                        if (connector.Interface.ToLowerInvariant().Equals("common.logicalio"))
                            return false;
                        if (connector.Interface.ToLowerInvariant().Equals("common.logicalexchange"))
                            return false;
                        if (connector.ConnectorRole == ConnectorRole.Child)
                            return false;
                    }
                }
                return true;
            }
        }


        /// <summary>
        /// Provides the access to the custom items of this device. 
        /// </summary>
        public ICustomItemList CustomItems
        {
            get
            {
                if (this.DeviceObject != null)
                {
                    return this.DeviceObject.CustomItems;
                }

                return null;
            }
        }

        /// <summary>
        /// Provides the functionality to get a XPath Navigator for the extended settings part
        /// of the XmlDeviceDescription
        /// </summary>
        /// <param name="name"></param>
        /// <param name="namespaceUri"></param>
        /// <returns>XPath navigator or null, if not exists</returns>
        public XPathNavigator GetExtendedSettings(string name, string namespaceUri)
        {
            // The ExtendedSettings child is looked up in the device node's own namespace, and the
            // requested child in namespaceUri; the first match is returned. Only a missing
            // ExtendedSettings element is remembered. A missing named child, or a missing node, is
            // looked up again on the next call.
            if (!_bHasNoExtendedSettings)
            {
                // The node comes from the repository by identification, not from the _deviceNode
                // field.
                XmlNode xnOwn = APEnvironment.DeviceRepository.GetXmlDeviceNode(_identification);
                if (xnOwn != null)
                {
                    XPathNavigator xpn = xnOwn.CreateNavigator();
                    XPathNodeIterator xpni = xpn.SelectChildren("ExtendedSettings", xpn.NamespaceURI);
                    if (xpni.MoveNext())
                    {
                        XPathNodeIterator xpniExt = xpni.Current.SelectChildren(name, namespaceUri);
                        if (xpniExt.MoveNext())
                        {
                            return xpniExt.Current;
                        }
                    }
                    else
                    { 
                        _bHasNoExtendedSettings = true;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Functionality to query for a strng in the string table of the device or module
        /// </summary>
        public IStringTable2 StringTable
        {
            get
            {
                // The table itself needs no device object, but it is exposed only when one can be
                // created; localStringTable gives unconditional access.
                if (this.DeviceObject != null)
                    return _strings;
                return null;
            }
        }

        public IStringTable3 StringTable3
        {
            get
            {
                if (this.DeviceObject != null)
                    return _strings;
                return null;
            }
        }

        internal LocalizedStringTable localStringTable
        {
            get { return _strings; }
        }
        #endregion

        #region auxiliary

        /// <summary>
        /// lazy object creation and returns the device object
        /// </summary>
        internal IDeviceObject DeviceObject
        {
            get
            {
                // The factory receives type, id and version as strings, plus the module id for
                // module identifications. Exceptions are swallowed, so a failed creation yields
                // null and is attempted again on the next access.
                if (_deviceObject == null)
                {
                    try
                    {
                        IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();
                        if (_identification is IModuleIdentification)
                        {
                            String stModuleId = ((IModuleIdentification)_identification).ModuleId;
                            _deviceObject = (IDeviceObject)factory.Create(
                                new string[] { _identification.Type.ToString(), _identification.Id, _identification.Version, stModuleId });
                        }
                        else
                        {
                            _deviceObject = (IDeviceObject)factory.Create(
                                new string[] { _identification.Type.ToString(), _identification.Id, _identification.Version });
                        }
                    }
                    catch
                    {
                    }
                }
                return _deviceObject;
            }
        }

        /// <summary>
        /// Reads the strings, the device node and the module nodes of a device description,
        /// then the external strings
        /// </summary>
        /// <param name="xnDescription"></param>
        internal void ReadDeviceDescription(XmlNode xnDescription, IRepositorySource location)
        {
            // Strings children are merged into the table, the Device element is kept as this
            // description's node, and Modules children are given to the matching module
            // descriptions. Other children are ignored.
            foreach (XmlNode child in xnDescription)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    switch (child.Name)
                    {
                        case "Strings":
                            {
                                XmlNodeReader xreader = new XmlNodeReader(child);
                                xreader.Read();
                                if (_strings != null)
                                {
                                    _strings.AddStringTable(xreader, false);
                                }
                            }
                            break;
                        case "Device":
                            {
                                _deviceNode = (XmlElement)child;
                                break;
                            }
                        case "Modules":
                            {
                                // Each Module element with a ModuleId child forms a
                                // ModuleIdentification from this device's identification and that
                                // id. If the same-context collection holds such a module
                                // description, the element becomes that description's node;
                                // unknown modules are ignored.
                                DeviceCollection devices = DevicesInSameContext;
                                foreach (XmlNode moduleNode in child.ChildNodes)
                                {
                                    if (moduleNode.NodeType == XmlNodeType.Element
                                        && moduleNode.Name == "Module"
                                        && moduleNode["ModuleId"] != null)
                                    {
                                        String stModuleId = moduleNode["ModuleId"].InnerText;
                                        ModuleIdentification identification = new ModuleIdentification(_identification, stModuleId);
                                        IDeviceDescription moduleDescription = devices.GetDevice(identification);
                                        if (moduleDescription != null)
                                        {
                                            ((ModuleDescription)moduleDescription)._deviceNode = (XmlElement)moduleNode;
                                        }
                                    }
                                }
                                break;
                            }
                    }
                }
            }
            //read external strings
            if (_info != null && _info.AdditionalFiles != null)
            {
                // External strings are read only after the inline ones, from the ExternalStrings
                // file reference of the DeviceInfo. Its root must be named ExternalStrings, and
                // each Strings child is merged the same way as inline tables.
                IRepositoryFileReference fileRef = _info.AdditionalFiles["ExternalStrings"];
                if (fileRef != null)
                {
                    using (Stream stringsStream = fileRef.OpenFileStream())
                    {
                        XmlDocument docStrings = new XmlDocument();
                        // A null XmlResolver stops Load from resolving external resources such as
                        // DTDs referenced by the file.
                        docStrings.XmlResolver = null;
                        docStrings.Load(stringsStream);
                        XmlElement docRoot = docStrings.DocumentElement;
                        if (docRoot != null)
                        {
                            if (String.Equals(docRoot.Name, "ExternalStrings"))
                            {
                                foreach (XmlNode strings in docRoot.ChildNodes)
                                {
                                    if (strings.NodeType == XmlNodeType.Element && strings.Name == "Strings")
                                    {
                                        XmlNodeReader xreader = new XmlNodeReader(strings);
                                        xreader.Read();
                                        if (_strings != null)
                                        {
                                            _strings.AddStringTable(xreader, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Provides the access to the internal xml device description node.
        /// </summary>
        internal XmlNode DeviceNode
        {
            get { return DeviceNodeInner(); }
        }

        internal XmlNode DeviceNodeInner()
        {
            // A node already set, by ReadDeviceDescription or by a parent description, is returned
            // without touching the file.
            if (_deviceNode != null)
                return _deviceNode;
            if (_location != null)
            {
                String stFilename = FileSystemRepository.GetPath(_location, _identification);
                if (LongPathFile.Exists(stFilename))
                {
                    // When the USB use case is enforced, the file text is read and its X509
                    // signature is verified.
                    if (((ISecurityManager2)APEnvironment.SecurityMgr).X509CertificateProvider.IsUseCaseEnforced(X509UseCase.Usb))
                    {
                        // Load file content
                        string deviceDescriptionSignedWrapper = AuthFile.ReadAllText(stFilename);

                        // Verify X509 signature
                        FileSystemRepository.VerifyX509SignedXml(null, deviceDescriptionSignedWrapper);
                    }
                    else
                    {
                        // No X509 authentication for USB devices defined, authentication not required.
                        XmlNodeList sl = DeviceDescriptionFile.GetXmlDeviceDescriptionDoc(stFilename).GetElementsByTagName("DeviceDescription");
                        
                        // Only the first DeviceDescription element is read; a file without one
                        // throws XmlException.
                        if (sl.Count > 0)
                        {
                            ReadDeviceDescription(sl[0], _location);
                        }
                        else
                        {
                            throw new XmlException("Invalid device description: Node 'DeviceDescription' not found.");
                        }
                    }
                }
                // Returns whatever node ReadDeviceDescription stored; when the file does not
                // exist, that is null.
                return _deviceNode;
            }
            // Without a repository location there is no file to load from.
            return null;
        }

        internal string ReadRawXml()
        {
            string r = string.Empty;
            // An empty string comes back when location or identification is missing, the file does
            // not exist, or reading fails, since any exception is swallowed.
            if (_location != null && _identification != null)
            {
                try
                {
                    string filename = FileSystemRepository.GetPath(_location, _identification);
                    if (LongPathFile.Exists(filename))
                        r = AuthFile.ReadAllText(filename);
                }
                catch
                {
                }
            }
            return r;
        }

        protected void SetIdentification(DeviceIdentification id)
        {
            _identification = id;
        }

        /// <summary>
        /// Lookup in the Functional attributes; GetFunctionalAttribute delegates here.
        /// </summary>
        internal string GetAttribute(string stKey)
        {
            string stVal;
            _htAttributes.TryGetValue(stKey, out stVal);
            return stVal;
        }

        internal LDictionary<string, string> FuncAttributes
        {
            // Returns the live dictionary, not a copy, so changes by callers affect later lookups.
            get { return _htAttributes; }
        }

        public IDictionary<Guid, string> FuncChildObjects
        {
            get
            {
                // The internal dictionary itself is exposed, as IDictionary.
                return _htChildObjects;
            }
        }

        internal LogicalDeviceList LogicalDeviceList
        {
            get { return _logicalDevices; }
        }

        public IDeviceIdentification[] MatchingLogicalDevices
        {
            get
            {
                // Flattens the MatchingDevices of every logical device, in order, into one new
                // array; duplicates across logical devices are kept.
                LList<IDeviceIdentification> list = new LList<IDeviceIdentification>();
                foreach (Object device in _logicalDevices)
                {
                    foreach (IDeviceIdentification matching in ((LogicalDevice)device).MatchingDevices)
                    {
                        list.Add(matching);
                    }
                }
                IDeviceIdentification[] r = new IDeviceIdentification[list.Count];
                list.CopyTo(r);
                return r;
            }
        }

        public List<string> CompatibleVersions
        {
            get
            {
                // Returns a new list on each call, so callers cannot change the parsed versions.
                List<String> result = new List<String>();
                result.AddRange(_liCompatibleVersions);
                return result;
            }
        }

        public Version ImportPluginVersion
        {
            get { return _importPlugVersion; }
            set { _importPlugVersion = value; }
        }

        public bool DevDescInvalid
        {
            get
            {
                return _bDevDescInvalid;
            }
            set
            {
                _bDevDescInvalid = value;
            }
        }

        /// <summary>
        /// Read-only view of the same flag that DevDescInvalid sets.
        /// </summary>
        public bool IsDevDescInvalid
        {
            get
            {
                return _bDevDescInvalid;
            }
        }

        public bool ExternalConverterPluginVersionSpecified
        {
            get { return _bExternalConverterPluginVersionSpecified; }
            set { _bExternalConverterPluginVersionSpecified = value; }
        }

        public Version ExternalConverterPluginVersion
        {
            get { return _externalConverterPlugVersion; }
            set { _externalConverterPlugVersion = value; }
        }

        public bool ExternalConverterInvalid
        {
            get { return _bExternalConverterInvalid; }
            set { _bExternalConverterInvalid = value; }
        }

        public string GetFunctionalAttribute(string stKey)
        {
            return GetAttribute(stKey);
        }

        public LList<DeviceIdentification> DependentDeviceList
        {
            get
            {
                // Live list, while DependentDevices below returns an array snapshot of the same
                // entries.
                return _alDependentDevices;
            }
        }

        public IDeviceIdentification[] DependentDevices
        {
            get
            {
                IDeviceIdentification[] r = _alDependentDevices.ToArray();
                return r;
            }
        }

        public bool AutoInsertDependentDevices
        {
            get
            {
                return _bAutoInsertDependentDevices;
            }
        }
        /// <summary>
        /// Supplied by the subclass. ReadDeviceDescription searches it for the module descriptions
        /// that receive Module nodes.
        /// </summary>
        internal abstract DeviceCollection DevicesInSameContext { get; }
        #endregion
    }
}
