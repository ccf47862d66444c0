/*
 * Builds the import tree for one configuration element and imports it as a device object. The
 * first constructor collects children in a fixed order. First come resources from direct Resource
 * elements, then resources rebuilt from namespace declarations that no Resource element claimed.
 * Then come one global variable list per ConfigVars element and last the objects read from
 * additional data. Resources are keyed by hierarchy paths that start with the configuration name,
 * and a path with more than two elements is nested under the resource one level up. At import time
 * the device comes from Device if set, otherwise from a search of the device repository.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Device;
using System.Xml.Schema;

namespace ELREVIA.IecXchange
{
    internal class ConfigurationIecXchangeImportObject : AbstractIecXchangeImportObject
    {
        private readonly IIecXchangeReporter _reporter;
        /// <summary>
        /// Namespace declaration elements keyed by hierarchy path; HandleResource marks each one it
        /// consumes with the iecXchange_handled attribute.
        /// </summary>
        private readonly Dictionary<HierarchyPath, XElement> _allNamespaceDeclElements;

        private static IDeviceCatalogue _deviceCatalogue;

        /// <summary>
        /// Created lazily on first access and shared by all configurations; if creation returns
        /// null, the next access tries again.
        /// </summary>
        internal static IDeviceCatalogue DeviceCatalogue
        {
            get 
            { 
                if (_deviceCatalogue == null)
                    _deviceCatalogue = APEnvironment.CreateFirstDeviceCatalogue();
                return _deviceCatalogue; 
            }
        }

        private readonly List<IIecXchangeImportObject> _children = new List<IIecXchangeImportObject>();
        /// <summary>
        /// Lets a sub-resource find its parent: GetParentResource looks up the paths registered
        /// here as each resource is handled.
        /// </summary>
        private readonly Dictionary<HierarchyPath, ResourceIecXchangeImportObject> _pathToResource = new Dictionary<HierarchyPath, ResourceIecXchangeImportObject>();

        internal ConfigurationIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, Dictionary<HierarchyPath, XElement> allNamespaceDeclElements, IIecXchangeReporter reporter) : base(parent, rootElement)
        {
            var ns = rootElement.Document.Root.GetDefaultNamespace();

            _reporter = reporter;

            Name = GetName(rootElement, true);
            _allNamespaceDeclElements = allNamespaceDeclElements;
            // Runs before the config variable lists and additional data are read, so resources
            // come first in Children.
            HandleResources();

            var accessVars = rootElement.Elements(ns + "AccessVars");
            // Only the first AccessVars element is named in the warning; none of them is imported.
            if (accessVars.ToList().Count > 0)
            {
                reporter.ReportWarning(string.Format(Resources.ImportWarning_ElementNotSupported, GetElementPos(accessVars.First())));
            }

            var configVars = rootElement.Elements(ns + "ConfigVars");
            foreach (var gvlVarList in configVars.ToList())
            {
                // Each list gets no parent and the type ConfigVarList, so a list named Vars
                // without a globalId becomes Vars_ConfigVarList.
                var gvlObject = new GlobalVarsIecXchangeImportObject(null, gvlVarList, "ConfigVarList");
                _children.Add(gvlObject);
            }

            _children.AddRange(GetObjectsFromAddData(parent, rootElement, reporter));
        }

        /// <summary>
        /// Builds a configuration with the given name and no resources or data children; children
        /// can be added later through AddChild.
        /// </summary>
        internal ConfigurationIecXchangeImportObject(IIecXchangeImportObject parent, XElement rootElement, string name) : base(parent, rootElement)
        {
            Name = name;
            _children = new List<IIecXchangeImportObject>();
            _allNamespaceDeclElements = new Dictionary<HierarchyPath, XElement>();
        }

        private void HandleResources()
        {
            XNamespace ns = RootElement.Document.Root.GetDefaultNamespace();
            var resourceElements = RootElement.Elements(ns + "Resource").ToList();

            // Direct Resource elements are handled first so that their namespace declarations are
            // marked before the orphan pass below.
            foreach(var resourceElement in resourceElements)
            {
                var resourceName = GetName(resourceElement, false);
                HierarchyPath hierarchyPath = PathFromResourceName(resourceName);

                HandleResource(resourceElement, hierarchyPath);
            }

            //Resource elements not being directly included in the configuration
            foreach(var pathElement in _allNamespaceDeclElements)
            {
                if (pathElement.Key.PathExists)
                {
                    if (pathElement.Key.Path[0] != Name)
                        continue;
                }
                else
                {
                    //the hierarchy path may only contain the name:
                    if (pathElement.Key.Path.Count == 1 && pathElement.Key.Path[0] == Name)
                    {
                        _children.AddRange(GetObjectsFromAddData(Parent, pathElement.Value, _reporter));
                    }
                    continue;
                }

                //if we need to create that resource because of orphan data:
                if(pathElement.Value.Attribute("iecXchange_handled") == null || pathElement.Value.Attribute("iecXchange_handled").Value == "0")
                {
                    HandleResource(null, pathElement.Key);
                }
            }
        }

        /// <summary>
        /// Creates the resource import object for a path, from the Resource element when there is
        /// one and from the namespace declaration otherwise, and hangs it under its parent resource
        /// or under the configuration. The path is registered with Dictionary.Add, so handling the
        /// same path twice throws.
        /// </summary>
        private void HandleResource(XElement resourceElement, HierarchyPath path)
        {
            IIecXchangeImportObject parentChildContainer = this;

            //subresources:
            var parentResource = GetParentResource(path);
            if (parentResource != null)
                parentChildContainer = parentResource;

            XElement namespaceDecl;
            _allNamespaceDeclElements.TryGetValue(path, out namespaceDecl);

            ResourceIecXchangeImportObject resource;
            if (resourceElement == null)
            {
                resource = new ResourceIecXchangeImportObject(parentChildContainer, namespaceDecl, _reporter);
            }
            else
            {
                resource = new ResourceIecXchangeImportObject(parentChildContainer, resourceElement, _reporter, namespaceDecl);
            }

            // Marking the declaration keeps the orphan pass in HandleResources from creating a
            // second resource for it.
            if (namespaceDecl != null)
                namespaceDecl.SetAttributeValue("iecXchange_handled", 1);

            _pathToResource.Add(path, resource);

            // A sub-resource is not a direct child of the configuration; it goes into its parent
            // resource instead.
            if(parentResource == null)
                _children.Add(resource);
            else
                parentResource.AddResourceChildObject(resource);
        }

        public override IIecXchangeImportObject[] Children => _children.ToArray();
        public override IecXchangeObjectType Type => IecXchangeObjectType.Configuration;
        public override string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// When the candidate parent is a device and the catalogue, the chosen device and its
        /// description are all available, the answer is whether that device fits an interface the
        /// parent offers for a new sub-object appended after its current ones. In every other case
        /// a null parent or any device object is accepted.
        /// </summary>
        public override bool AcceptsParentObject(IObject obj)
        {
            var deviceParent = obj as IDeviceObject;
            if (deviceParent != null && DeviceCatalogue != null)
            {
                IDeviceIdentification device = GetDeviceToCreate();
                if(device != null)
                {
                    IDeviceDescription newDeviceDescription = APEnvironment.DeviceRepository.GetDevice(device);
                    if (newDeviceDescription != null)
                    {
                        int count = deviceParent.MetaObject.SubObjectGuids.Length;
                        string[] requestedInterfaceGuids = deviceParent.GetPossibleInterfacesForInsert(count);

                        return DeviceCatalogue.CreateChildConnectorFilter(requestedInterfaceGuids).Match(newDeviceDescription);
                    }
                }
            }
            return obj == null || obj is IDeviceObject;
        }


        /// <summary>
        /// A null device leads to an error and Guid.Empty, which makes the import service skip this
        /// configuration's children.
        /// </summary>
        public override Guid Import(int nProjectHandle, Guid parentObjectGuid, IIecXchangeReporter reporter)
        {
            var device = CreateDevice();
            if (device != null)
            {
                return AddObject(nProjectHandle, parentObjectGuid, Name, device, new IObjectProperty[0], reporter);
            }
            reporter.ReportError(nProjectHandle, parentObjectGuid, String.Format(Resources.ImportError_ObjectCreationFailed, GetElementPos(RootElement), string.Empty));
            return Guid.Empty;
        }

        /// <summary>
        /// Example with configuration Cfg: a plain name R1 gives [Cfg, R1]; a name that parses as a
        /// path is kept as is when it already starts with Cfg and gets Cfg put in front otherwise.
        /// </summary>
        private HierarchyPath PathFromResourceName(string resourceName)
        {
            //construct hierarchy path
            var path = new List<string>();
            string[] pathElements;
            if (!HierarchyPath.IsPathString(resourceName, out pathElements))
            {
                path.Add(Name);
                path.Add(resourceName);
                return new HierarchyPath(path);
            }

            path = pathElements.ToList();

            //the first element should always be the configuration
            if (path[0] != Name)
            {
                path.Insert(0, Name);
            }

            return new HierarchyPath(path);
        }

        /// <summary>
        /// Only paths with more than two elements can have a parent resource: for [Cfg, R1, Sub]
        /// the lookup uses [Cfg, R1]. If that parent was not handled yet, null is returned and the
        /// resource ends up directly under the configuration.
        /// </summary>
        private ResourceIecXchangeImportObject GetParentResource(HierarchyPath path)
        {
            if (path.Path.Count > 2)
            {
                HierarchyPath parentPath = new HierarchyPath(path.Path.GetRange(0, path.Path.Count - 1));
                ResourceIecXchangeImportObject parentResourceIecXchange;
                if (_pathToResource.TryGetValue(parentPath, out parentResourceIecXchange) && parentResourceIecXchange != null)
                {
                    return parentResourceIecXchange;
                }
            }
            return null;
        }

        internal void AddChild(IIecXchangeImportObject child)
        {
            _children.Add(child);
        }

        internal IDeviceIdentification Device { get; set; }

        /// <summary>
        /// An explicitly set Device wins; otherwise GetAnyDevice picks one from the repository.
        /// </summary>
        private IDeviceIdentification GetDeviceToCreate()
        {
            IDeviceIdentification devToCreate = Device;
            if (devToCreate == null)
            {
                devToCreate = GetAnyDevice();
            }
            return devToCreate;
        }

        /// <summary>
        /// Creates the device from its type, id and version strings; any exception or a missing
        /// identification yields null.
        /// </summary>
        private IDeviceObject CreateDevice()
        {
            try
            {
                IDeviceIdentification devToCreate = GetDeviceToCreate();
                if (devToCreate != null)
                {
                    return APEnvironment.CreateDeviceObjectFactory().Create(new string[] { devToCreate.Type.ToString(), devToCreate.Id, devToCreate.Version }) as IDeviceObject;
                }
            }
            catch
            {
            }
            return null;
        }
        /// <summary>
        /// Keeps the first device that may be placed at top level, but a device matching the
        /// specific id and type tested below replaces it and ends the search. The result is null if
        /// the repository returns nothing or no device qualifies.
        /// </summary>
        private IDeviceIdentification GetAnyDevice()
        {
            IDeviceCollection devCollection = APEnvironment.DeviceRepository.GetAllDevices();
            if (devCollection == null)
            {
                return null;
            }
            IDeviceIdentification defaultDev = null;
            foreach (IDeviceDescription desc in devCollection)
            {
                if (defaultDev == null && desc.AllowTopLevel)
                {
                    defaultDev = desc.DeviceIdentification;
                }
                if (desc.DeviceIdentification.Id == "0000 0001" && desc.DeviceIdentification.Type == 4096)
                {
                    defaultDev = desc.DeviceIdentification;
                    break; //use pc device (prefered)
                }
            }
            return defaultDev;
        }

        private static readonly IObjectFactory s_objectFactory = APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}"));
        protected override IObjectFactory ObjectFactory => s_objectFactory;
    }
}
