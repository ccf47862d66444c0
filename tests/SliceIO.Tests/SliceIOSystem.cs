/*
 * Builds a small engineering system for the GUI tests: it writes description packages into a
 * temporary folder, serves that folder's path through a proxy configuration, starts the project
 * manager, device and SliceIO GUI modules, and opens a project. All of this runs once, in the
 * static constructor, so the first call to ModuleOfStation does the setup, and every call then
 * adds a new device with one module to the same project.
 */
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DorsaVo;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.ProjectManager.Contracts.Services;
using Lanrovel.Implementations.Device;
using Lanrovel.Implementations.ProjectManager;
using Lanrovel.Implementations.SliceIO;
using Lanrovel.Model.Device;

namespace SliceIO.Tests
{
    /// <summary>
    /// The engineering system as Initializer starts it for the SliceIO pages: the project manager,
    /// the device module and SliceIOGuiModule added to the SystemManager, and a description folder
    /// with the EtherCAT (X130S) and CAN (X110S) stations, a C550 controller (2550), another device
    /// and a SliceIO module.
    /// </summary>
    internal static class SliceIOSystem
    {
        /// <summary>
        /// {0} fills both the product name and the encoded type, and the single SliceIO slot allows
        /// up to two modules; all four stations use this template, so each has the same slot.
        /// </summary>
        private const string Station =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4711\"/><Device><Identity><ProductName>{0}</ProductName>" +
            "<LanrovelSoftwareIdentification EncodedType=\"{0}\" Version=\"1.0\"/></Identity>" +
            "<SlotList><Slot SlotName=\"Module%SlotIndex%\" SlotType=\"SliceIO\" Multiple=\"true\" MaxCount=\"2\"/></SlotList>" +
            "</Device></DorsaVo>";

        /// <summary>
        /// Its slot type SliceIO matches the stations' slot, which makes it the one module
        /// description found for each of them.
        /// </summary>
        private const string Module =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><DescriptionInformation PDBID=\"4712\"/><DeviceModule SlotType=\"SliceIO\"><Identity><ProductName>DI module</ProductName>" +
            "<LanrovelSoftwareIdentification EncodedType=\"DI4\" Version=\"1.0\"/></Identity></DeviceModule></DorsaVo>";

        static SliceIOSystem()
        {
            var folder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "SliceIOTestsDescriptions"));
            // Deleting and recreating the folder leaves only the five packages written below in
            // it.
            if (folder.Exists)
            {
                folder.Delete(true);
            }

            folder.Create();
            foreach (var type in new[] { "X130S", "X110S", "2550E", "E94AMHE" })
            {
                Package(folder, type, string.Format(Station, type));
            }

            Package(folder, "DI4", Module);
            SystemManager.RegisterInstance((IConfiguration)new DescriptionFolderConfiguration(folder.FullName).GetTransparentProxy());
            SystemManager.Initialize()
                .Add(new ProjectManagerModule())
                .Add(new DeviceModule())
                .Add(new SliceIOGuiModule());
            SystemManager.Startup();
            // ModuleOfStation inserts each device into this current project, so the project has to
            // exist before the first call.
            SystemManager.GetService<IProjectManager>().CurrentProject = SystemManager.GetService<IObjectFactory>().CreateProject("SliceIO");
            SystemManager.GetService<IDescriptionManager>().LoadDescriptionIndex();
        }

        /// <summary>A new device of the type, with the SliceIO module in its first slot.</summary>
        internal static IDeviceModule ModuleOfStation(string encodedType)
        {
            var descriptionManager = SystemManager.GetService<IDescriptionManager>();
            // Single throws if no description, or more than one, has the encoded type.
            var description = descriptionManager.DeviceDescriptions.Single(d => d.Identity.EncodedType == encodedType);
            var device = SystemManager.GetService<IDeviceManager>().CreateDevice(description);
            var projectManager = SystemManager.GetService<IProjectManager>();
            projectManager.Insert(projectManager.CurrentProject, device);
            var moduleManager = SystemManager.GetService<IDeviceModuleManager>();
            // Single requires exactly one module description for the device, here DI4, and the new
            // module goes into the first of the device's slots.
            return moduleManager.InsertDeviceModule(descriptionManager.GetDeviceModuleDescriptions(description).Single(), moduleManager.GetSlots(device).First());
        }

        private static void Package(DirectoryInfo folder, string name, string xml)
        {
            string lxdPath = Path.Combine(folder.FullName, name + ".lxd");
            File.WriteAllText(lxdPath, xml);
            var ldp = new LDP();
            // Each package holds one main document; the loose .lxd file is deleted afterwards so
            // only the .ldp stays in the folder.
            ldp.Create(Path.Combine(folder.FullName, name + ".ldp"), "LDP/Device");
            ldp.AddMainDocumentFile(lxdPath);
            ldp.Close();
            File.Delete(lxdPath);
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
                // Only GetValue with the key "DescriptionFileFolderPath" answers the folder; any
                // other call returns its second argument if it has one and null otherwise, so a
                // call with arguments ("Other", 5) gets 5 back.
                object value = call.MethodName == "GetValue" && (string)call.Args[0] == "DescriptionFileFolderPath" ? this.folder : call.Args.Length > 1 ? call.Args[1] : null;
                // ReturnMessage with no out arguments hands the value back as the call's return
                // value.
                return new ReturnMessage(value, null, 0, null, call);
            }
        }
    }
}
