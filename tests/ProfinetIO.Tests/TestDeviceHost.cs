/*
 * Gives device code four platform services to run against without the IDE: a device manager, a
 * device object factory, a project manager and an engine. Plug builds a device object from the
 * description that the device repository holds, adds it to the object manager under the given
 * parent and records it. The device manager answers buffer, parent and info queries from that
 * record alone. The factory turns each Connector element of a description into a connector whose
 * host parameter set has one parameter per Parameter element, with values taken from Default
 * elements and struct members taken from the description's Types. TestProjectManager reads the
 * static Primary field, which a test must set first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Moq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace ProfinetIO.Tests
{
    /// <summary>
    /// Test host: the IDE's device manager (the platform's, not rebuilt) over the devices a test plugs into the stand-in's
    /// object manager. A device's information carries the connectors of its description as the device repository (037)
    /// reads them; its buffers follow the plugged devices; plugging raises the plug events.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
    public class TestDeviceManager : IDeviceManager5
    {
        /// <summary>
        /// Every device plugged through Plug, in plug order. It is the only source for CreateInfo,
        /// GetParent and the buffers, so devices added to the object manager some other way are not
        /// seen here. Nothing removes entries.
        /// </summary>
        private readonly List<DeviceInfo> _devices = new List<DeviceInfo>();

        /// <summary>
        /// Looked up again on each use, so whichever object manager is registered at call time is
        /// the one used.
        /// </summary>
        private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        /// <summary>Adds a device of that description below the parent (Guid.Empty: at the top) and raises the plug events.</summary>
        public Guid Plug(int nProjectHandle, Guid parentGuid, string stName, IDeviceIdentification id)
        {
            // A fresh guid for each call, so plugging the same description twice gives two
            // separate devices.
            Guid guid = Guid.NewGuid();
            // Handlers run before the object is created, added or recorded, so CreateInfo cannot
            // find the new guid yet; nothing they set on the args is read back.
            DevicePlugging?.Invoke(this, new DeviceCancelEventArgs(nProjectHandle, guid, id));
            // A new factory is made here rather than the registered one. The device type number is
            // turned into text because Create parses it back with int.Parse.
            IObject device = new TestDeviceObjectFactory().Create(id.Type.ToString(), id.Id, id.Version);
            ObjectMgr.AddObject(nProjectHandle, parentGuid, guid, device, stName, -1);
            // The DeviceInfo constructor looks the description up in the device repository again
            // to get its connectors, so the description must be installed before Plug is called.
            _devices.Add(new DeviceInfo(nProjectHandle, guid, device));
            // Raised only once the device is in both the object manager and _devices, so handlers
            // can already find it through CreateInfo.
            DevicePlugged?.Invoke(this, new DeviceEventArgs(nProjectHandle, guid, id));
            return guid;
        }

        /// <summary>
        /// The buffer keeps only the predicate, so what it reports includes devices plugged after
        /// the buffer was made.
        /// </summary>
        public IDeviceManagerBuffer CreateDeviceBuffer(Predicate<IDeviceManagerInfo> match) => new Buffer(this, match);

        /// <summary>
        /// Always empty: children are not tracked by connector.
        /// </summary>
        public IEnumerable<IDeviceManagerInfo> GetChildDevices(IConnector parentCon) => new IDeviceManagerInfo[0];

        /// <summary>The device above the device that has this connector.</summary>
        public IDeviceManagerInfo GetParent(IConnector iConnector)
        {
            // The owner is the first plugged device whose connector list contains this connector,
            // compared by the connector's Equals.
            DeviceInfo owner = _devices.FirstOrDefault(d => d.Connectors.Contains(iConnector));
            // The parent guid comes from the object manager's stub and is then looked up among
            // plugged devices; if the parent is not a device plugged here, the result is null.
            return owner == null ? null : CreateInfo(owner.ProjectHandle, ObjectMgr.GetMetaObjectStub(owner.ProjectHandle, owner.ObjectGuid).ParentObjectGuid);
        }

        /// <summary>
        /// Matches only the object that Plug created, by its equality; any other object gives null.
        /// </summary>
        public IDeviceManagerInfo CreateInfo(IObject iObject) => _devices.FirstOrDefault(d => d.Object == iObject);

        /// <summary>
        /// Both the project handle and the guid must match.
        /// </summary>
        public IDeviceManagerInfo CreateInfo(int projectHandle, Guid guid) => _devices.FirstOrDefault(d => d.ProjectHandle == projectHandle && d.ObjectGuid == guid);

        /// <summary>
        /// The updating, updated and exception events accept handlers and drop them, so they never
        /// fire; only the two plug events are raised.
        /// </summary>
        public event DeviceCancelEventHandler DeviceUpdating { add { } remove { } }
        public event DeviceEventHandler DeviceUpdated { add { } remove { } }
        public event DeviceCancelEventHandler DevicePlugging;
        public event DeviceEventHandler DevicePlugged;
        public event DeviceShowExeptionHandler DeviceShowException { add { } remove { } }
        public bool IsPLCOpenXMLImport => false;
        public ICreateDeviceDialog GetCreateDeviceDialog(IMetaObject target, IDeviceCatalogueFilter customFilter) => null;
        public void ChangeActiveChildConnector(int projectHandle, Guid deviceGuid, int connectorID) => throw new NotSupportedException();
        /// <summary>
        /// Every channel counts as updated.
        /// </summary>
        public bool CheckIOChannelIsUpdated(int nProjectHandle, Guid appGuid, string stChannelVariable) => true;

        /// <summary>
        /// A filtered view of the manager's device list, using the caller's predicate.
        /// </summary>
        private sealed class Buffer : IDeviceManagerBuffer
        {
            private readonly TestDeviceManager _manager;
            private readonly Predicate<IDeviceManagerInfo> _match;

            public Buffer(TestDeviceManager manager, Predicate<IDeviceManagerInfo> match)
            {
                _manager = manager;
                _match = match;
            }

            /// <summary>
            /// Each read builds a new list from _devices, so changing the returned collection does
            /// not change the manager.
            /// </summary>
            public ICollection<Guid> DeviceGuids => _manager._devices.Where(d => _match(d)).Select(d => d.ObjectGuid).ToList();
        }

        /// <summary>A plugged device: its connectors are those of its description in the device repository.</summary>
        private sealed class DeviceInfo : IDeviceManagerInfo
        {
            /// <summary>
            /// The object must be an IDeviceObject, as the factory's objects are; the cast throws
            /// otherwise.
            /// </summary>
            public DeviceInfo(int nProjectHandle, Guid objectGuid, IObject obj)
            {
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
                Object = obj;
                // Connectors come from the repository's description, not from the device object's
                // Connectors, so GetParent matches connectors taken from the description.
                IDeviceDescription description = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().GetDevice(((IDeviceObject)obj).DeviceIdentification);
                Connectors = description.Connectors.Cast<IConnector>().ToList();
            }

            public List<IConnector> Connectors { get; }
            public int ProjectHandle { get; }
            public Guid ObjectGuid { get; }
            public IObject Object { get; }
            public bool IsDevice => true;
            public bool IsExplicitConnector => false;

            /// <summary>
            /// A null role matches connectors of any role; otherwise module type and role must both
            /// match.
            /// </summary>
            public IList<IConnector> FindConnectors(int moduleType, ConnectorRole? role) =>
                Connectors.Where(c => c.ModuleType == moduleType && (role == null || c.ConnectorRole == role)).ToList();
        }
    }

    /// <summary>
    /// Test host: the platform's device object factory (not rebuilt). A device object of an installed description keeps
    /// its identification and, per connector, the host parameters of the description: each parameter with the value
    /// its default gives, a struct with one element per component of its type, the parameter's defaults over the type's.
    /// </summary>
    [SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectFactory")]
    public class TestDeviceObjectFactory : IObjectFactory
    {
        /// <summary>
        /// Takes three batch arguments in this order: the device type as a decimal integer, the id
        /// and the version. With fewer arguments the indexing throws, and a non-numeric type throws
        /// from int.Parse.
        /// </summary>
        public IObject Create(params string[] stBatchArguments)
        {
            IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            IDeviceIdentification id = repository.CreateDeviceIdentification(int.Parse(stBatchArguments[0]), stBatchArguments[1], stBatchArguments[2]);
            // The device node holds the Connector elements and the global Types node holds the
            // struct types that parameters name; a null for either counts as having no children.
            XmlNode device = repository.GetXmlDeviceNode(id);
            XmlNode types = repository.GetXmlGlobalNode(id, "Types");
            // Connectors are built once here and shared by every enumeration and index of the
            // collection.
            IConnector[] connectors = Children(device, "Connector").Select(c => Connector(c, types)).ToArray();
            var collection = new Mock<IConnectorCollection>();
            // The lambda returns a new enumerator on each call, so the collection can be
            // enumerated more than once.
            collection.Setup(c => c.GetEnumerator()).Returns(() => connectors.GetEnumerator());
            collection.SetupGet(c => c.Count).Returns(connectors.Length);
            // Indexes straight into the array; an index out of range throws.
            collection.Setup(c => c[It.IsAny<int>()]).Returns<int>(i => connectors[i]);
            var deviceObject = new Mock<IDeviceObject>();
            // SetupProperty makes the identification a settable property that starts at id.
            deviceObject.SetupProperty(d => d.DeviceIdentification, id);
            deviceObject.SetupGet(d => d.Connectors).Returns(collection.Object);
            // Clone returns this same object, so a clone shares its connectors and parameters with
            // the original.
            deviceObject.Setup(d => d.Clone()).Returns(() => deviceObject.Object);
            return deviceObject.Object;
        }

        /// <summary>
        /// A null node yields nothing. Only direct child elements count, matched by local name, so
        /// a namespace prefix does not matter.
        /// </summary>
        private static IEnumerable<XmlElement> Children(XmlNode node, string stName) =>
            node == null ? Enumerable.Empty<XmlElement>() : node.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == stName);

        /// <summary>
        /// Sets up only the connector id, the module type and the host parameter set, read from the
        /// connectorId and moduleType attributes and the HostParameterSet child.
        /// </summary>
        private static IConnector Connector(XmlElement connector, XmlNode types)
        {
            var parameters = new Dictionary<long, IParameter>();
            // Only the first HostParameterSet child is read; with none, Parameters gets null and
            // yields no parameters.
            foreach (XmlElement parameter in Parameters(Children(connector, "HostParameterSet").FirstOrDefault()))
            {
                // A ParameterId that is not a decimal long throws, and a repeated id replaces the
                // earlier parameter.
                long id = long.Parse(parameter.GetAttribute("ParameterId"));
                // A top-level parameter has no type default, so its own Default element supplies
                // its value or its members' values.
                parameters[id] = Element(parameter.GetAttribute("type"), types, null, Children(parameter, "Default").FirstOrDefault(), id);
            }
            var set = new Mock<IParameterSet>();
            // As adds IParameterSet2 to the same object; nothing is set up on that interface.
            var set2 = set.As<IParameterSet2>();
            // An unknown id gives null rather than throwing.
            set.Setup(s => s.GetParameter(It.IsAny<long>())).Returns<long>(id => parameters.TryGetValue(id, out IParameter p) ? p : null);
            set.Setup(s => s.Contains(It.IsAny<long>())).Returns<long>(parameters.ContainsKey);
            set.Setup(s => s.GetEnumerator()).Returns(() => parameters.Values.GetEnumerator());
            set.SetupGet(s => s.Count).Returns(() => parameters.Count);
            // Each compared property is set up to return that value. connectorId and moduleType
            // must be decimal integers or int.Parse throws.
            return Mock.Of<IConnector>(c => c.ConnectorId == int.Parse(connector.GetAttribute("connectorId"))
                && c.ModuleType == int.Parse(connector.GetAttribute("moduleType")) && c.HostParameterSet == set.Object);
        }

        /// <summary>The parameters of a parameter set, also those within its sections.</summary>
        private static IEnumerable<XmlElement> Parameters(XmlNode set) =>
            Children(set, "Parameter").Concat(Children(set, "ParameterSection").SelectMany(Parameters));

        /// <summary>
        /// For a struct found in Types, each Component becomes a member built recursively. The
        /// member's value default is the matching Element of valueDefault, or failing that of
        /// typeDefault, and the component's own Default becomes the member's type default. For any
        /// other type, Value and DefaultValue both come from valueDefault, else typeDefault, else
        /// the empty string.
        /// </summary>
        private static IParameter Element(string stType, XmlNode types, XmlNode typeDefault, XmlNode valueDefault, long id)
        {
            var element = new Mock<IParameter>();
            element.SetupGet(p => p.Id).Returns(id);
            // IndexOf gives -1 when there is no colon, so the whole name is kept: "std:INT"
            // becomes "INT" and "MyStruct" stays "MyStruct".
            string stBaseType = stType.Substring(stType.IndexOf(':') + 1);
            element.SetupGet(p => p.BaseType).Returns(stBaseType);
            // Only names without the "std:" prefix are looked up among the StructType elements; a
            // name that matches none is treated like an elementary type.
            XmlElement structType = stType.StartsWith("std:") ? null
                : Children(types, "StructType").FirstOrDefault(t => t.GetAttribute("name") == stBaseType);
            var members = new Dictionary<string, IParameter>();
            if (structType != null)
            {
                foreach (XmlElement component in Children(structType, "Component"))
                {
                    string stIdentifier = component.GetAttribute("identifier");
                    // For component "a", an Element name="a" under the parameter's value default
                    // wins, and one under the type default is used only if there is none. For a
                    // nested struct the next call searches inside that Element.
                    XmlElement value = Children(valueDefault, "Element").FirstOrDefault(e => e.GetAttribute("name") == stIdentifier)
                        ?? Children(typeDefault, "Element").FirstOrDefault(e => e.GetAttribute("name") == stIdentifier);
                    // Every member carries the top-level parameter's id rather than one of its
                    // own.
                    members[stIdentifier] = Element(component.GetAttribute("type"), types, Children(component, "Default").FirstOrDefault(), value, id);
                }
            }
            else
            {
                // Value is settable and starts at the default text while DefaultValue stays fixed,
                // so a test can change Value and still read the original default.
                element.SetupProperty(p => p.Value, (valueDefault ?? typeDefault)?.InnerText ?? string.Empty);
                element.SetupGet(p => p.DefaultValue).Returns((valueDefault ?? typeDefault)?.InnerText ?? string.Empty);
            }
            // A scalar, or a struct with no Component, reports no sub-elements; the indexer gives
            // null for any name that is not a member.
            element.SetupGet(p => p.HasSubElements).Returns(members.Count > 0);
            element.Setup(p => p[It.IsAny<string>()]).Returns<string>(st => members.TryGetValue(st, out IParameter member) ? member : null);
            return element.Object;
        }

        /// <summary>
        /// Only the batch form of Create is supported.
        /// </summary>
        public IObject Create() => throw new NotSupportedException();
        public Guid Namespace => Guid.Empty;
        public string Name => "Device";
        public string Description => string.Empty;
        public Icon SmallIcon => null;
        public Icon LargeIcon => null;
        public Control WizardPage => null;
        public Control ObjectNameControl => null;
        public string ObjectBaseName => "Device";
        public void ObjectCreated(int nProjectHandle, Guid guidObject) { }
        public Type ObjectType => typeof(IDeviceObject);
        public Type[] EmbeddedObjectTypes => new Type[0];
        public bool AcceptsParentObject(IObject parentObject) => true;
    }

    /// <summary>Test host: the engine's project manager with the one project a test opens as its primary project.</summary>
    [SystemInterface("PELTELOR.ElreVia.Core.IProjectManager")]
    public class TestProjectManager : IProjectManager
    {
        /// <summary>
        /// Static, so all instances share it and it keeps its value across tests until a test
        /// replaces it; while it is null there are no projects.
        /// </summary>
        public static IProject Primary;
        public IProject PrimaryProject => Primary;
        public IProject[] Projects => Primary == null ? new IProject[0] : new[] { Primary };
        /// <summary>
        /// Only the primary project's handle is found.
        /// </summary>
        public IProject GetProjectByHandle(int nHandle) => Primary != null && Primary.Handle == nHandle ? Primary : null;
        public event PrimaryProjectSwitchedEventHandler PrimaryProjectSwitched { add { } remove { } }
        public event PrimaryProjectSwitchedEventHandler BeforePrimaryProjectSwitched { add { } remove { } }
        public event PrimaryProjectSwitchedEventHandler AfterPrimaryProjectSwitched { add { } remove { } }
    }

    /// <summary>Test host: the IDE's engine (not rebuilt) with no frame; its projects are the test's project manager.</summary>
    [SystemInterface("PELTELOR.ElreVia.Core.IEngine3")]
    public class TestEngine : IEngine3
    {
        public PELTELOR.ElreVia.Core.Views.IFrame Frame => null;
        public IMessageService MessageService => null;
        public IResourceManager ResourceManager => null;
        public IOEMCustomization OEMCustomization => null;
        public event ExitingEventHandler Exiting { add { } remove { } }
        public event EngineStateHandler UIReady { add { } remove { } }
        /// <summary>
        /// Runs the delegate at once on the calling thread and ignores bAsync, so the call has
        /// always finished when this returns.
        /// </summary>
        public object InvokeInPrimaryThread(Delegate dlgt, object[] args, bool bAsync) => dlgt.DynamicInvoke(args);
    }
}
