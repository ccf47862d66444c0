/*
 * Builds one engineering system that every test shares. A static constructor writes three
 * description packages into a fresh temp folder and points the configuration at that folder
 * through a proxy. It then starts the system with the add-in, device, help and project modules,
 * registers the Moq mocks and opens a project. The communication and GCI mocks pass every item and
 * file call to the IpcDevice that CreateDevice tied to the device or connection, looking it up in
 * the two dictionaries. A device or connection not made by CreateDevice has no entry there, so its
 * item or GCI calls throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using DorsaVo;
using Lanrovel.AddIn.DeviceIPC;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.HelpManager.Utilities;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.Device;
using Moq;

// The tests share the one static SystemManager, so they run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceIPC.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts it for the IPC add-in:
    /// AddInManagerModule registering DeviceIPCAddIn, the device, project and help utility modules,
    /// and a description folder with an IPC (with its log descriptions) and another device. The
    /// connection, communication, GCI and parameter managers and the customization are other parts: Moq doubles stand in
    /// for them, with an <see cref="IpcDevice"/> behind the communication and the GCI manager.
    /// </summary>
    internal static class DeviceIPCSystem
    {
        /// <summary>
        /// These mocks are static and shared by every test. A setup made for one device instance
        /// matches only that device. A later setup for the same device overrides an earlier one,
        /// since in Moq the newest matching setup wins.
        /// </summary>
        public static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        public static readonly Mock<ICommunication> Communication = new Mock<ICommunication>();
        public static readonly Mock<IGciManager> GciManager = new Mock<IGciManager>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();

        /// <summary>
        /// Format arguments: {0} is both the product name and the encoded type, {1} is the PDBID
        /// and {2} is the device family. CreateDevice finds a description by that encoded type, and
        /// the add-in test expects only the IPC family to get the diagnosis page.
        /// </summary>
        private const string Lxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"{1}\"/><Device><Identity><ProductName>{0}</ProductName><DeviceFamily><![CDATA[{2}]]></DeviceFamily>" +
            "<LanrovelSoftwareIdentification EncodedType=\"{0}\" Version=\"1.0\"/></Identity></Device></DorsaVo>";

        /// <summary>
        /// As the logbook tests trace it: application 1 shows as Runtime, severity 2 as Warning,
        /// facility 4 as Network and facility 5 as Kernel, Network. Message 5 takes an int, then a
        /// string, so Int(85) and Text("80 C") give Temperature 85 above 80 C. Numbers that are not
        /// listed here, such as application 9, show as plain digits.
        /// </summary>
        private const string LogDescription =
            "<LogDescription><ApplicationList><Application Number=\"1\">Runtime</Application></ApplicationList>" +
            "<SeverityList><Severity Number=\"2\">Warning</Severity></SeverityList>" +
            "<FacilityList><Facility Number=\"1\">Kernel</Facility><Facility Number=\"4\">Network</Facility></FacilityList>" +
            "<MessageList><Message Number=\"5\">Temperature %1!d! above %2!s!</Message></MessageList></LogDescription>";

        /// <summary>The motion menu of the application package: an overview with one axis (AXIS_REF) at index 8192.</summary>
        public const string MotionConfiguration =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Menu>" +
            "<SubMenu><Name><![CDATA[Overview]]></Name><NodeType><![CDATA[Navigation.Overview]]></NodeType>" +
            "<SubMenu><Name><![CDATA[Axis 1]]></Name><Index Value=\"8192\"/><NodeType><![CDATA[AXIS_REF]]></NodeType></SubMenu>" +
            "</SubMenu></Menu></DorsaVo>";

        /// <summary>
        /// Maps both the connection mock and the IDevice of each CreateDevice call to its
        /// IpcDevice. Connections are looked up when item definitions are created, and devices when
        /// GCI file calls arrive.
        /// </summary>
        private static readonly Dictionary<object, IpcDevice> devicesByItem = new Dictionary<object, IpcDevice>();
        /// <summary>
        /// Maps each item definition and each item to its IpcDevice, with the code (Item2) and
        /// subcode (Item3) of its definition. Items copy their definition's entry in AddItems.
        /// </summary>
        private static readonly Dictionary<object, Tuple<IpcDevice, int, int>> addresses = new Dictionary<object, Tuple<IpcDevice, int, int>>();

        static DeviceIPCSystem()
        {
            // Deleting the folder first leaves only the three packages written below. That is why
            // the Single lookups on descriptions find exactly one match.
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "DeviceIPCTestsDescriptions"));
            if (folder.Exists)
            {
                folder.Delete(true);
            }

            folder.Create();
            // Only the IPC package carries the log descriptions. E94AMHE is the device outside the
            // IPC family, and Motion is an application package whose data file is the motion menu.
            Package(folder, "IPC3200", string.Format(Lxd, "IPC3200", 4801, "IPC"), true);
            Package(folder, "E94AMHE", string.Format(Lxd, "E94AMHE", 4802, "9400"), false);
            Package(folder, "Motion", "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4803\"/><Application><ApplicationIdentity><Name><![CDATA[Motion]]></Name></ApplicationIdentity></Application></DorsaVo>", false, "SoftPlcEasyStarterConfig.xml", MotionConfiguration);
            // The configuration proxy is registered ahead of Initialize and Startup, so it is
            // already present when they run.
            SystemManager.RegisterInstance((IConfiguration)new DescriptionFolderConfiguration(folder.FullName).GetTransparentProxy());
            EngineeringModulesContainer modules = SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAddIn(new DeviceIPCAddIn())))
                .Add(new DeviceModule())
                .Add(new HelpManagerUtilitiesModule())
                .Add(new ProjectManagerModule());
            SystemManager.Startup();
            // The mocks are registered after Startup and before InitializeModules. Their setups
            // are added further down, which works because Moq looks up setups when a call is made.
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(Communication.Object);
            SystemManager.RegisterInstance(GciManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            // DefaultValue.Mock makes the customization return further mocks instead of null from
            // members whose types can be mocked.
            SystemManager.RegisterInstance(new Mock<ICustomization> { DefaultValue = DefaultValue.Mock }.Object);
            modules.InitializeModules();
            // CreateDevice inserts each device into this project, so the project must exist before
            // any test runs.
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("IPC");
            // Loads the descriptions that CreateDevice and the motion test search by encoded type
            // and by application.
            SystemManager.GetService<IDescriptionManager>().LoadDescriptionIndex();

            // Each item definition and item belongs to the device of the connection it was made for,
            // at the code and subcode of the definition.
            Communication.Setup(c => c.CreateItemDefinitionByCode(It.IsAny<IConnection>(), It.IsAny<int>(), It.IsAny<int>(), It.IsAny<ItemDataType>(), It.IsAny<int>()))
                .Returns((IConnection connection, int code, int subCode, ItemDataType type, int length) =>
                {
                    // A new mock per call gives each definition its own identity as a dictionary
                    // key. devicesByItem[connection] throws for a connection that CreateDevice did
                    // not make.
                    var definition = new Mock<IItemDefinition>().Object;
                    addresses[definition] = Tuple.Create(devicesByItem[connection], code, subCode);
                    return new Result<IConnection, IItemDefinition>(connection, definition);
                });
            // ToList runs the projection at once, so every item is in addresses before the caller
            // gets the collection back.
            Communication.Setup(c => c.AddItems(It.IsAny<IChannel>(), It.IsAny<IEnumerable<IItemDefinition>>()))
                .Returns((IChannel channel, IEnumerable<IItemDefinition> definitions) => new ReadOnlyCollection<IResult<IItemDefinition, IItem>>(definitions.Select(definition =>
                {
                    var item = new Mock<IItem>().Object;
                    addresses[item] = addresses[definition];
                    return (IResult<IItemDefinition, IItem>)new Result<IItemDefinition, IItem>(definition, item);
                }).ToList()));
            // A definition read returns the IpcDevice's value for the definition's code, for
            // example the entry count at code 57.
            Communication.Setup(c => c.Read(It.IsAny<IChannel>(), It.IsAny<IItemDefinition>()))
                .Returns((IChannel channel, IItemDefinition definition) => new Result<IItemDefinition, object>(definition, addresses[definition].Item1.Read(addresses[definition].Item2)));
            // An item read is a read of the command state. It carries StateReadError as the error
            // when that field is set.
            Communication.Setup(c => c.Read(It.IsAny<IChannel>(), It.IsAny<IItem>()))
                .Returns((IChannel channel, IItem item) => addresses[item].Item1.ReadState(item));
            // The write is routed by subcode alone. Subcode 0 runs the command given in the value,
            // and subcodes 1 to 3 store an argument.
            Communication.Setup(c => c.Write(It.IsAny<IChannel>(), It.IsAny<IItem>(), It.IsAny<object>()))
                .Returns((IChannel channel, IItem item, object value) => new Result<IItem, bool>(item, addresses[item].Item1.Write(addresses[item].Item3, value)));
            // Each call wraps the device in a new GciConnection, and Ipc maps it back to the
            // IpcDevice through devicesByItem.
            GciManager.Setup(g => g.GetGciConnection(It.IsAny<IDevice>())).Returns((IDevice device) => new GciConnection(device));
            // Size and content come from the same device file, so a file name the device does not
            // hold throws in either call.
            GciManager.Setup(g => g.GetFileSize(It.IsAny<IGciConnection>(), It.IsAny<string>()))
                .Returns((IGciConnection gci, string name) => Mock.Of<IGetFileSizeResult>(r => r.FileSize == (uint)Ipc(gci).File(name).Length));
            GciManager.Setup(g => g.ReadFile(It.IsAny<IGciConnection>(), It.IsAny<string>(), It.IsAny<BinaryWriter>()))
                .Returns((IGciConnection gci, string name, BinaryWriter writer) =>
                {
                    writer.Write(Ipc(gci).File(name));
                    return true;
                });
        }

        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }

        /// <summary>A device of the project of the type, connected to the device behind it.</summary>
        public static IDevice CreateDevice(string encodedType, IpcDevice ipcDevice)
        {
            // Single throws unless exactly one description has this encoded type, which the folder
            // built above ensures for IPC3200 and E94AMHE.
            var description = Get<IDescriptionManager>().DeviceDescriptions.Single(d => d.Identity.EncodedType == encodedType);
            var device = Get<IDeviceManager>().CreateDevice(description);
            Get<IProjectManager>().Insert(Get<IProjectManager>().CurrentProject, device);
            // Each device gets its own connection mock with a fixed channel mock. Tests can then
            // compare that channel with the one passed to RemoveItems.
            var connection = new Mock<IConnection>();
            connection.Setup(c => c.Channel).Returns(new Mock<IChannel>().Object);
            devicesByItem[connection.Object] = ipcDevice;
            devicesByItem[device] = ipcDevice;
            // These setups match only this device instance. Tests replace them per device, for
            // example with NotConnected or a null connection.
            ConnectionManager.Setup(m => m.GetConnection(device)).Returns(connection.Object);
            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(ConnectionState.Connected);
            return device;
        }

        private static IpcDevice Ipc(IGciConnection gciConnection)
        {
            // Casts to the GciConnection made by the GCI mock; any other IGciConnection throws
            // InvalidCastException.
            return devicesByItem[((GciConnection)gciConnection).Device];
        }

        private static void Package(DirectoryInfo folder, string name, string xml, bool withLogDescription, string dataFileName = null, string dataFile = null)
        {
            // Writes the XML as a .lxd file and packs it as the main document of name.ldp,
            // attaching optional data files to it. Every loose file is then deleted, so only the
            // .ldp remains in the folder.
            string lxdPath = Path.Combine(folder.FullName, name + ".lxd");
            File.WriteAllText(lxdPath, xml);
            var ldp = new LDP();
            ldp.Create(Path.Combine(folder.FullName, name + ".ldp"), "LDP/Device");
            ldp.AddMainDocumentFile(lxdPath);
            if (withLogDescription)
            {
                // The log description always uses the same file name. Deleting it right after it
                // is added lets a later package reuse that name.
                string logDescriptionPath = Path.Combine(folder.FullName, "LogDescription.xml");
                File.WriteAllText(logDescriptionPath, LogDescription);
                ldp.AddDataFile(logDescriptionPath, name + ".lxd");
                File.Delete(logDescriptionPath);
            }

            if (dataFileName != null)
            {
                string dataFilePath = Path.Combine(folder.FullName, dataFileName);
                File.WriteAllText(dataFilePath, dataFile);
                ldp.AddDataFile(dataFilePath, name + ".lxd");
                File.Delete(dataFilePath);
            }

            ldp.Close();
            // The main document file is deleted only after the package is closed.
            File.Delete(lxdPath);
        }

        /// <summary>
        /// Carries only the device, which is all the GCI mock needs to find the IpcDevice.
        /// </summary>
        private class GciConnection : IGciConnection
        {
            public GciConnection(IDevice device)
            {
                Device = device;
            }

            public IDevice Device { get; }
        }

        /// <summary>The configuration of the program: it names the description folder.</summary>
        private class DescriptionFolderConfiguration : RealProxy
        {
            private readonly string folder;

            public DescriptionFolderConfiguration(string folder) : base(typeof(IConfiguration))
            {
                this.folder = folder;
            }

            /// <summary>
            /// Every call on the IConfiguration proxy arrives here.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // GetValue with the key DescriptionFileFolderPath returns the folder. Any other
                // call returns its second argument when it has two or more, and null otherwise; a
                // call with one argument, for instance, gets null.
                object value = call.MethodName == "GetValue" && (string)call.Args[0] == "DescriptionFileFolderPath" ? this.folder : call.Args.Length > 1 ? call.Args[1] : null;
                return new ReturnMessage(value, null, 0, null, call);
            }
        }
    }
}
