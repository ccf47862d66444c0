/*
 * Builds one engineering system that all tests in this assembly share. The static constructor adds
 * the modules to SystemManager and starts it. It then writes an encoder description to a temporary
 * folder, packs it into an LDP and sets up the repository mocks so that the package's LDP module
 * resolves to that file. Tests reach services through Get, and RegisterFunctionStrategy adds
 * per-device strategies later. The assembly attribute turns off parallel test runs, so two tests
 * never touch this static state at once.
 */
using System;
using System.IO;
using Engineering.ComponentModel.FunctionStrategies;
using Lanrovel.DriveCommissioningData.Implementations;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Ldp;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Action;
using Lanrovel.Implementations.Encoder;
using Lanrovel.Implementations.ErrorTexts;
using Lanrovel.Implementations.ErrorTextsExportManager;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ActionEncoderAndErrorTexts.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts these parts: the action,
    /// encoder, error text and error text export modules (and, for the encoder search, the drive
    /// commissioning module) added to the SystemManager. The module repository and the device
    /// strategy manager are other parts: Moq doubles stand in for them. One package of content
    /// "EncoderDescription" is installed, holding an encoder description LDP.
    /// </summary>
    internal static class ModulesSystem
    {
        /// <summary>
        /// A new folder under the temp path, with a random name for each run, so separate runs do
        /// not write their LDP files into the same place.
        /// </summary>
        public static readonly DirectoryInfo Folder =
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ActionEncoderAndErrorTexts." + Path.GetRandomFileName()));
        public static readonly Mock<IModuleRepository> ModuleRepository = new Mock<IModuleRepository>();
        public static readonly Mock<IModuleRepositoryAccess> ModuleRepositoryAccess = new Mock<IModuleRepositoryAccess>();
        public static readonly Mock<IDeviceStrategyManager> DeviceStrategyManager = new Mock<IDeviceStrategyManager>();

        /// <summary>
        /// The main document of the encoder LDP. It is written to ECN1313.lxd below, and both file
        /// names use the same ECN1313 as the EncoderId here.
        /// </summary>
        public const string EncoderLxd =
            "<DorsaVo SchemaVersion=\"1.0\" Lang=\"en-US\"><Encoder EncoderId=\"ECN1313\" Movement=\"rotative\">" +
            "<DataItem Name=\"Encoder Interface\" Value=\"EnDat\"/><DataItem Name=\"Increments / revolution\" Value=\"2048\"/>" +
            "<DataItem Name=\"Hiperface Type ID\" Value=\"0x22\"/><DataItem Name=\"Supply voltage\" Value=\"5.5\"/>" +
            "</Encoder></DorsaVo>";

        /// <summary>
        /// Static field initializers run before this body, so Folder already exists and the mocks
        /// already exist when they are used here.
        /// </summary>
        static ModulesSystem()
        {
            SystemManager.Initialize()
                .Add(new ActionModule())
                .Add(new EncoderModule())
                .Add(new ErrorTextsModule())
                .Add(new ErrorTextExportModule())
                .Add(new DriveCommissioningModule());
            // The three mocks are registered with SystemManager only below, after Startup, once
            // their setups are in place.
            SystemManager.Startup();

            string lxdPath = Path.Combine(Folder.FullName, "ECN1313.lxd");
            File.WriteAllText(lxdPath, EncoderLxd);
            var ldpFile = new FileInfo(Path.Combine(Folder.FullName, "ECN1313.ldp"));
            var ldp = new LDP();
            // The LDP is created with the "LDP/Encoder" type and the LXD is added as its main
            // document. Close comes last so that the file on disk is complete before the
            // repository hands it out.
            ldp.Create(ldpFile.FullName, "LDP/Encoder");
            ldp.AddMainDocumentFile(lxdPath);
            ldp.Close();

            // The manifest lists two modules, but only ECN1313.ldp gets a setup below.
            // GetModuleFile for ReadMe.txt therefore returns the loose mock's default, which is
            // null for FileInfo.
            var package = new PackageManifest();
            package.AddModule(new PackageModule("ECN1313.ldp", new Version(1, 0)));
            package.AddModule(new PackageModule("ReadMe.txt", new Version(1, 0)));
            // Only the package content name "EncoderDescription" is set up, so only that query
            // returns the one manifest.
            ModuleRepositoryAccess.Setup(a => a.GetInstalledPackages("EncoderDescription"))
                .Returns(new ReadOnlyCollection<PackageManifest>(new[] { package }));
            // The setup matches the module name "ECN1313.ldp" and this manifest argument, and
            // returns the file written above.
            ModuleRepository.Setup(r => r.GetModuleFile(package, "ECN1313.ldp")).Returns(ldpFile);
            SystemManager.RegisterInstance(ModuleRepository.Object);
            SystemManager.RegisterInstance(ModuleRepositoryAccess.Object);
            SystemManager.RegisterInstance(DeviceStrategyManager.Object);
        }

        /// <summary>
        /// Calling this static method triggers the static constructor, so the first Get starts the
        /// whole system.
        /// </summary>
        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }

        /// <summary>A device add-in's function strategy factory: hands out the given strategy for one device.</summary>
        public static void RegisterFunctionStrategy<TStrategy>(object device, TStrategy strategy) where TStrategy : class, IFunctionStrategy
        {
            // Each call registers a new factory mock. It answers only for this device and this
            // strategy type, and any other request gets the mock's default.
            var factory = new Mock<IFunctionStrategyFactory>();
            factory.Setup(f => f.GetFunctionStrategy<TStrategy>(device)).Returns(strategy);
            SystemManager.FunctionStrategyManager.RegisterFunctionStrategyFactory(factory.Object);
        }
    }
}
