/*
 * The static constructor builds the engineering system for the device tests. It writes a
 * description package into a fresh temp folder and creates two simulated devices on the simulation
 * adapter. It then registers the adapter pool, communication and a configuration proxy with
 * SystemManager, starts the modules and opens a project. Start has an empty body; calling it
 * triggers that constructor, which runs once. Connect opens the adapter's only channel and picks
 * the connection of one device. TypeCodeIdentification decides whether a device fits a description
 * by comparing code 200 with the encoded type.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using DorsaVo;
using Engineering.ComponentModel.DeviceStrategies;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using IOnlineIdentification = Lanrovel.Engineering.Device.Contracts.Services.Identification.IOnlineIdentification;
using Lanrovel.Engineering.Device.Contracts.Strategies;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Communication;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.Device;

namespace Device.Tests
{
    /// <summary>
    /// The engineering system as a program starts it for its devices: the project manager and the
    /// device module added to the SystemManager, the communication with the simulation adapter in
    /// its pool, and the description folder of the configuration holding one device package. The
    /// simulated device "1" is that device; device "2" answers another device type.
    /// </summary>
    internal static class DeviceSystem
    {
        /// <summary>
        /// This value goes into the package's description, so it is what TypeCodeIdentification
        /// must read from a device for that device to fit.
        /// </summary>
        internal const string EncodedType = "E94AMHE";

        internal static readonly CommunicationAdapterSimulation Adapter = new CommunicationAdapterSimulation();

        /// <summary>
        /// string.Format fills {0} in two places: the identity's EncodedType and the default of
        /// code 200. The AdapterUsing entry names TypeCodeIdentification as the identification
        /// service.
        /// </summary>
        private static readonly string DeviceLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4711\"/><Device>" +
            "<Identity><ProductName>Servo Drive</ProductName><LanrovelSoftwareIdentification EncodedType=\"{0}\" Version=\"1.2\"/></Identity>" +
            "<SlotList><Slot SlotName=\"Module%SlotIndex%\" SlotType=\"IO\" Multiple=\"true\" MaxCount=\"2\"/></SlotList>" +
            "<AdapterUsing><Service Name=\"IIdentification\" Implementation=\"TypeCodeIdentification\"/></AdapterUsing>" +
            "<CodeList><Code Number=\"200\"><DataType Value=\"VISIBLE_STRING\"/><Default Value=\"{0}\"/></Code></CodeList>" +
            "</Device></DorsaVo>";

        static DeviceSystem()
        {
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "DeviceTestsDescriptions"));
            // A folder left from an earlier run is deleted first, so the folder holds only this
            // package.
            if (folder.Exists)
            {
                folder.Delete(true);
            }

            folder.Create();
            string lxdPath = Path.Combine(folder.FullName, "Drive.lxd");
            File.WriteAllText(lxdPath, string.Format(DeviceLxd, EncodedType));
            // The description is packed into Drive.ldp as its main document. The loose .lxd file
            // is then deleted, so the package is the only description in the folder.
            var ldp = new LDP();
            ldp.Create(Path.Combine(folder.FullName, "Drive.ldp"), "LDP/Device");
            ldp.AddMainDocumentFile(lxdPath);
            ldp.Close();
            File.Delete(lxdPath);

            // Each device is built from the same description read in memory, so the default of its
            // code 200 is the type it was formatted with.
            Adapter.CreateDevice("1", Read(string.Format(DeviceLxd, EncodedType)).Device);
            Adapter.CreateDevice("2", Read(string.Format(DeviceLxd, "E84AVSC")).Device);
            // These registrations are made before Initialize and Startup.
            var pool = new CommunicationAdapterPool();
            pool.Register(Adapter);
            SystemManager.RegisterInstance<ICommunicationAdapterPool>(pool);
            SystemManager.RegisterInstance<ICommunication>(new CommunicationComponent());
            // The proxy is registered as IConfiguration, and its Invoke answers every call made
            // through it.
            SystemManager.RegisterInstance((IConfiguration)new DescriptionFolderConfiguration(folder.FullName).GetTransparentProxy());
            // Adds the strategy components of this assembly, among them TypeCodeIdentification.
            SystemManager.RegisterStrategyComponents(typeof(DeviceSystem).Assembly);
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new DeviceModule());
            SystemManager.Startup();
            // After startup a project named "Devices" is made current.
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("Devices");
        }

        /// <summary>Starts the system once for all tests.</summary>
        internal static void Start()
        {
        }

        /// <summary>The open connection to the simulated device with the id.</summary>
        internal static IConnection Connect(string id)
        {
            // Single expects exactly one channel. The channel is opened before its connections are
            // searched, and Single on the id throws if no device or more than one device has that
            // id.
            var channel = Adapter.SearchAvailableChannels().Single();
            Adapter.Open(channel);
            return Adapter.SearchAvailableConnections(channel).Single(connection => connection.Id == id);
        }

        /// <summary>
        /// Parses description XML with LXDReader and disposes the reader once parsing is done.
        /// </summary>
        private static LXD Read(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return new LXDReader().Read(reader);
            }
        }

        /// <summary>The configuration of the program: it names the description folder.</summary>
        private class DescriptionFolderConfiguration : RealProxy
        {
            private readonly string folder;

            public DescriptionFolderConfiguration(string folder) : base(typeof(IConfiguration))
            {
                this.folder = folder;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // GetValue for "DescriptionFileFolderPath" returns the folder. Any other call
                // returns its second argument, taken as the default, or null when the call has
                // fewer than two arguments.
                object value = call.MethodName == "GetValue" && (string)call.Args[0] == "DescriptionFileFolderPath" ? this.folder : call.Args.Length > 1 ? call.Args[1] : null;
                // The reply carries only the return value, with no out arguments.
                return new ReturnMessage(value, null, 0, null, call);
            }
        }
    }

    /// <summary>
    /// The identification strategy of a device family, as a strategy library ships it: the device
    /// fits a description when its device type (code 200) is the description's encoded type.
    /// </summary>
    [StrategyComponent]
    public class TypeCodeIdentification : IIdentification
    {
        public IConnection Connection { get; set; }

        public bool IsCompatible(IDeviceDescription deviceDescription)
        {
            // Reads code 200 as a string over the connection the caller set. A read error makes
            // the device incompatible.
            var deviceType = SystemManager.GetService<IOnlineIdentification>().ReadString(this.Connection, new CodeId(200));
            return !deviceType.HasError && deviceType.ResultObject == deviceDescription.Identity.EncodedType;
        }

        public IResult<IConnection, Version> ReadSoftwareVersion()
        {
            // Reports version 1.2 without reading the device; this matches the Version in the
            // description.
            return new Result<IConnection, Version>(this.Connection, new Version(1, 2));
        }
    }
}
