/*
 * Builds the engineering system that the device application tests share, once per test run. The
 * static constructor writes a device description for each of the two encoded types into a
 * temporary folder and packs each one into an .ldp package. It then registers a simulated
 * communication adapter and RealProxy-based implementations of IConfiguration and ICustomization,
 * adds the modules, starts the system, sets a new current project and loads the description index.
 * Manager, Builder, NewFile and NewDevice then hand out services, archive paths and devices from
 * that started system.
 */
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Lanrovel.Adapters.Communication.Simulation;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.ApplicationController;
using Lanrovel.Implementations.ApplicationLogic;
using Lanrovel.Implementations.Communication;
using Lanrovel.Implementations.ConnectionManager;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.DeviceApplication;
using Lanrovel.Implementations.DeviceApplicationBuilder;
using Lanrovel.Implementations.Packages;
using Lanrovel.Implementations.Parameter;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Implementations.Safety;
using Lanrovel.Model.Device;

namespace DeviceApplication.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts it for device
    /// applications: the project, connection, device, packages, parameter, safety, application logic, device
    /// application and builder modules added to the SystemManager, and the description folder of
    /// the configuration holding the packages of an i700 and an 8400 drive.
    /// </summary>
    internal static class DeviceApplicationSystem
    {
        /// <summary>
        /// Each encoded type serves both as the file name of a generated package and as the
        /// EncodedType inside its description; NewDevice looks descriptions up by it.
        /// </summary>
        internal const string I700 = "690700AB";
        internal const string Drive8400 = "E84AVSCE";

        /// <summary>
        /// {0} is replaced by the encoded type in the product name and the software identification,
        /// so the two descriptions differ only there; both declare one writable UNSIGNED_32 code 11
        /// with limits 0 to 5000 and default 100.
        /// </summary>
        private const string DeviceLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4713\"/><Device>" +
            "<Identity><ProductName>Drive {0}</ProductName><LanrovelSoftwareIdentification EncodedType=\"{0}\" Version=\"2.1\"/></Identity>" +
            "<CodeList><Code Number=\"11\"><Name><![CDATA[Speed]]></Name><DataType Value=\"UNSIGNED_32\"/><ParameterType Value=\"LinearValue\"/>" +
            "<Limits LowLimit=\"0\" HighLimit=\"5000\"/><Attributes AccessWrite=\"true\"/><Default Value=\"100\"/></Code></CodeList>" +
            "</Device></DorsaVo>";

        static DeviceApplicationSystem()
        {
            // The random folder name gives every run its own folder for packages and archives.
            Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "DeviceApplication." + Path.GetRandomFileName()));
            DirectoryInfo descriptions = Folder.CreateSubdirectory("Descriptions");
            foreach (string encodedType in new[] { I700, Drive8400 })
            {
                string lxdPath = Path.Combine(descriptions.FullName, encodedType + ".lxd");
                // The description is written as a loose .lxd file, packed into the .ldp as its
                // main document and then deleted, which leaves only packages in the folder.
                File.WriteAllText(lxdPath, string.Format(DeviceLxd, encodedType));
                var ldp = new LDP();
                ldp.Create(Path.Combine(descriptions.FullName, encodedType + ".ldp"), "LDP/Device");
                ldp.AddMainDocumentFile(lxdPath);
                ldp.Close();
                File.Delete(lxdPath);
            }

            // The simulated adapter and the communication component are registered as instances
            // before the modules are added and the system is started.
            var pool = new CommunicationAdapterPool();
            pool.Register(new CommunicationAdapterSimulation());
            SystemManager.RegisterInstance<ICommunicationAdapterPool>(pool);
            SystemManager.RegisterInstance<ICommunication>(new CommunicationComponent());
            // GetTransparentProxy gives an object implementing IConfiguration whose every call is
            // routed to the proxy's Invoke.
            SystemManager.RegisterInstance((IConfiguration)new DescriptionFolderConfiguration(descriptions.FullName).GetTransparentProxy());
            SystemManager.RegisterInstance((ICustomization)new PackageFolderCustomization(Folder.CreateSubdirectory("Packages")).GetTransparentProxy());
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new ApplicationControllerModule())
                .Add(new ApplicationLogicModule())
                .Add(new ConnectionManagerModule())
                .Add(new DeviceModule())
                .Add(new DeviceApplicationModule())
                .Add(new DeviceApplicationBuilderModule())
                .Add(new PackagesModule())
                .Add(new ParameterModule())
                .Add(new SafetyModule());
            // After Startup a new project is made current, and NewDevice inserts its devices into
            // it.
            SystemManager.Startup();
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("DeviceApplications");
            // Loading the description index fills DeviceDescriptions, which NewDevice searches by
            // encoded type.
            SystemManager.GetService<IDescriptionManager>().LoadDescriptionIndex();
        }

        /// <summary>A fresh temporary folder for the LDA archives of the tests.</summary>
        internal static DirectoryInfo Folder { get; }

        /// <summary>
        /// Manager and Builder are resolved from SystemManager on every access rather than stored.
        /// </summary>
        internal static IDeviceApplicationManager Manager => SystemManager.GetService<IDeviceApplicationManager>();

        internal static IDeviceApplicationBuilder Builder => SystemManager.GetService<IDeviceApplicationBuilder>();

        internal static FileInfo NewFile()
        {
            // Only the path is made; the file itself is not created here.
            return new FileInfo(Path.Combine(Folder.FullName, Path.GetRandomFileName() + ".lda"));
        }

        /// <summary>A new device of the encoded type, inserted into the project.</summary>
        internal static IDevice NewDevice(string encodedType)
        {
            // Single throws unless exactly one loaded description has the requested encoded type.
            IDeviceDescription description = SystemManager.GetService<IDescriptionManager>().DeviceDescriptions.Single(d => d.Identity.EncodedType == encodedType);
            IDevice device = SystemManager.GetService<IDeviceManager>().CreateDevice(description);
            var projectManager = SystemManager.GetService<IProjectManager>();
            // Inserting the device into the current project makes that project its parent.
            projectManager.Insert(projectManager.CurrentProject, device);
            return device;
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
                // A GetValue call for "DescriptionFileFolderPath" returns the folder; any other
                // call returns its second argument if it has one, and null otherwise, so
                // GetValue("X", "d") returns "d".
                object value = call.MethodName == "GetValue" && (string)call.Args[0] == "DescriptionFileFolderPath" ? this.folder : call.Args.Length > 1 ? call.Args[1] : null;
                // The reply carries the chosen return value, no out arguments and no call context.
                return new ReturnMessage(value, null, 0, null, call);
            }
        }

        /// <summary>The customization of the program: it names the (empty) package repository folder.</summary>
        private class PackageFolderCustomization : RealProxy
        {
            private readonly DirectoryInfo folder;

            public PackageFolderCustomization(DirectoryInfo folder) : base(typeof(ICustomization))
            {
                this.folder = folder;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // Only GetPackageRepositoryDirectory is answered, with the empty Packages folder;
                // every other call returns null.
                return new ReturnMessage(call.MethodName == "GetPackageRepositoryDirectory" ? this.folder : null, null, 0, null, call);
            }
        }
    }
}
