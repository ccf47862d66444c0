/*
 * Builds one running engineering system for the parameter tests, once per test run. The static
 * constructor writes the description text to a temporary folder as a package. It creates simulated
 * device "1" from the same text and registers the adapter pool, communication and a proxy
 * configuration before the modules start. After startup it creates the current project and loads
 * the description index. NewDevice and Connect rely on all of this being done, so they must not
 * run before the class is first touched.
 */
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using DorsaVo;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ApplicationController;
using Lanrovel.Implementations.Communication;
using Lanrovel.Implementations.ConnectionManager;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.Parameter;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Model.Device;

namespace ParameterManager.Tests
{
    /// <summary>
    /// The engineering system as the program starts it for parameters: the project, connection,
    /// device and parameter modules added to the SystemManager, the communication with the
    /// simulation adapter in its pool, and the description folder of the configuration holding one
    /// device package. The simulated device "1" is that device.
    /// </summary>
    internal static class ParameterSystem
    {
        /// <summary>
        /// The one simulation adapter for the whole run: the static constructor registers it in the
        /// pool, and Simulated reads device "1" back from it.
        /// </summary>
        internal static readonly CommunicationAdapterSimulation Adapter = new CommunicationAdapterSimulation();

        /// <summary>
        /// Codes 11, 12 and 13 and object 8192 with their types, limits, select list and defaults.
        /// The same text becomes both the package on disk and the simulated device, so the
        /// description and the device agree on every parameter.
        /// </summary>
        internal const string DeviceLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4712\"/><Device>" +
            "<Identity><ProductName>Servo Drive</ProductName><LanrovelSoftwareIdentification EncodedType=\"E94APAR\" Version=\"1.0\"/></Identity>" +
            "<CodeList>" +
            "<Code Number=\"11\"><Name><![CDATA[Speed]]></Name><Unit><![CDATA[Hz]]></Unit><DataType Value=\"FLOAT_32\"/><ParameterType Value=\"LinearValue\"/>" +
            "<DisplayFactor Numerator=\"1\" Denominator=\"10\"/><Limits LowLimit=\"-100\" HighLimit=\"100\"/><Attributes AccessWrite=\"true\"/><Default Value=\"2.5\"/></Code>" +
            "<Code Number=\"12\"><Name><![CDATA[Mode]]></Name><DataType Value=\"UNSIGNED_16\"/><ParameterType Value=\"AllowedValueList\"/>" +
            "<SelectList><SelectText Value=\"0\"><![CDATA[Off]]></SelectText><SelectText Value=\"1\"><![CDATA[On]]></SelectText></SelectList><Attributes AccessWrite=\"true\"/><Default Value=\"1\"/></Code>" +
            "<Code Number=\"13\"><Name><![CDATA[Counter]]></Name><DataType Value=\"INTEGER_16\"/><ParameterType Value=\"LinearValue\"/><Attributes AccessWrite=\"false\" Invisible=\"true\"/></Code>" +
            "</CodeList>" +
            "<ObjectList><Object Index=\"8192\"><Name><![CDATA[Ramp]]></Name><DataType Value=\"UNSIGNED_8\"/><ParameterType Value=\"LinearValue\"/><Attributes AccessWrite=\"true\"/><Default Value=\"7\"/></Object></ObjectList>" +
            "</Device></DorsaVo>";

        static ParameterSystem()
        {
            // The folder name is fixed, so a folder left by an earlier run is deleted first;
            // otherwise the index could find more than one package and Single below would throw.
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "ParameterManagerTestsDescriptions"));
            if (folder.Exists)
            {
                folder.Delete(true);
            }

            folder.Create();
            string lxdPath = Path.Combine(folder.FullName, "Drive.lxd");
            // The lxd file only exists to become the main document of Drive.ldp; it is deleted
            // afterwards, so the folder holds only the package.
            File.WriteAllText(lxdPath, DeviceLxd);
            var ldp = new LDP();
            ldp.Create(Path.Combine(folder.FullName, "Drive.ldp"), "LDP/Device");
            ldp.AddMainDocumentFile(lxdPath);
            ldp.Close();
            File.Delete(lxdPath);

            using (var reader = XmlReader.Create(new StringReader(DeviceLxd)))
            {
                // Parses the same text again to give the simulated device its parameters.
                Adapter.CreateDevice("1", new LXDReader().Read(reader).Device);
            }

            var pool = new CommunicationAdapterPool();
            pool.Register(Adapter);
            // Pool, communication and configuration are registered before Initialize and Startup,
            // so the modules can find them as they start.
            SystemManager.RegisterInstance<ICommunicationAdapterPool>(pool);
            SystemManager.RegisterInstance<ICommunication>(new CommunicationComponent());
            // The proxy stands in for the whole IConfiguration interface; see Invoke for what each
            // call returns.
            SystemManager.RegisterInstance((IConfiguration)new DescriptionFolderConfiguration(folder.FullName).GetTransparentProxy());
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new ApplicationControllerModule())
                .Add(new ConnectionManagerModule())
                .Add(new DeviceModule())
                .Add(new ParameterModule());
            // Startup must come before any GetService call below.
            SystemManager.Startup();
            // A current project must exist, because NewDevice inserts every new device into it.
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("Parameters");
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            descriptionManager.LoadDescriptionIndex();
            // Single throws if the index holds no description or more than one.
            Description = descriptionManager.DeviceDescriptions.Single();
        }

        internal static IDeviceDescription Description { get; }

        /// <summary>The simulated device "1".</summary>
        internal static SimulatedDevice Simulated => Adapter.GetDevice("1");

        /// <summary>A new device of the description, inserted into the project.</summary>
        internal static IDevice NewDevice()
        {
            IDevice device = SystemManager.GetService<IDeviceManager>().CreateDevice(Description);
            var projectManager = SystemManager.GetService<IProjectManager>();
            projectManager.Insert(projectManager.CurrentProject, device);
            return device;
        }

        /// <summary>Connects the device to the simulated device "1" as the connection manager does.</summary>
        internal static void Connect(IDevice device)
        {
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            // The address "1" names the simulated device created above; the two empty strings are
            // passed as given.
            connectionManager.Connect(device, connectionManager.CreateConnection(new ConnectionInformation("1", "SimulationChannel", "", "")));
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
            /// Answers every call made on the IConfiguration proxy.
            /// GetValue("DescriptionFileFolderPath", …) returns the folder. Any other call with two
            /// or more arguments returns its second argument, so GetValue("X", d) gives d. A call
            /// with fewer arguments returns null.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object value = call.MethodName == "GetValue" && (string)call.Args[0] == "DescriptionFileFolderPath" ? this.folder : call.Args.Length > 1 ? call.Args[1] : null;
                // Only a return value is sent back, with no out arguments and no exception.
                return new ReturnMessage(value, null, 0, null, call);
            }
        }
    }
}
