/*
 * Builds one engineering system per test process. The static constructor starts the motor and
 * drive commissioning modules and registers Moq doubles for the services they take from the
 * SystemManager. Tests reach services through Get and shape the doubles through the public mocks,
 * while the helpers write motor index and DCD files into the temporary installation folder.
 * SetContentHash and WriteIndex work as a pair, because the hash the repository reports is
 * compared with the one stored in an index file. The manufacturer index is written and loaded
 * lazily, once, on first use.
 */
using System;
using System.IO;
using System.Text;
using Lanrovel.DriveCommissioningData.Implementations;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Customization.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Implementations.Motor;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MotorAndDriveCommissioning.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts these parts: MotorModule and
    /// DriveCommissioningModule added to the SystemManager. The module repository, description,
    /// customization and connection managers are other parts: Moq doubles stand in for them. The
    /// global installation folder (where the motor indexes are kept) is a fresh temporary folder.
    /// </summary>
    internal static class ModulesSystem
    {
        /// <summary>
        /// A random folder name per process keeps runs from seeing each other's files; the folder
        /// is not removed afterwards.
        /// </summary>
        public static readonly DirectoryInfo InstallationFolder =
            Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MotorAndDriveCommissioning." + Path.GetRandomFileName()));
        public static readonly Mock<IModuleRepository> ModuleRepository = new Mock<IModuleRepository>();
        public static readonly Mock<IModuleRepositoryAccess> ModuleRepositoryAccess = new Mock<IModuleRepositoryAccess>();
        public static readonly Mock<IHashValueList> ContentHashList = new Mock<IHashValueList>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        /// <summary>
        /// DefaultValue.Mock makes unset members return further mocks. Chained setups such as
        /// c.EasyStarter.IsDcdImportSupported then work, and unset nested objects are not null.
        /// </summary>
        public static readonly Mock<ICustomization> Customization = new Mock<ICustomization> { DefaultValue = DefaultValue.Mock };
        public static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();

        static ModulesSystem()
        {
            // Modules are added between Initialize and Startup, and the doubles are registered
            // only after Startup.
            SystemManager.Initialize()
                .Add(new MotorModule())
                .Add(new DriveCommissioningModule());
            SystemManager.Startup();
            ModuleRepository.Setup(r => r.GlobalInstallationFolder).Returns(InstallationFolder);
            ModuleRepositoryAccess.Setup(a => a.ContentHashList).Returns(ContentHashList.Object);
            // With no installed packages, any index rebuilt from packages comes out empty.
            ModuleRepositoryAccess.Setup(a => a.GetInstalledPackages(It.IsAny<string>()))
                .Returns(new ReadOnlyCollection<PackageManifest>(new PackageManifest[0]));
            SystemManager.RegisterInstance(ModuleRepository.Object);
            SystemManager.RegisterInstance(ModuleRepositoryAccess.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(Customization.Object);
            SystemManager.RegisterInstance(ConnectionManager.Object);
        }

        /// <summary>
        /// Lazy runs this once per process, on the first ManufacturerIndex read, with thread-safe
        /// initialization by default.
        /// </summary>
        private static readonly Lazy<IMotorDescriptionIndex> manufacturerIndex = new Lazy<IMotorDescriptionIndex>(() =>
        {
            // The index is written with the same hash the repository reports, so the manager finds
            // the two equal.
            var hash = SetContentHash("MotorDescription", "installed-1");
            // All three entries share C86 4711 and differ in frequency or circuit configuration,
            // which is what the DCD search tells apart. m-star adds an old sensor and rules out
            // running without one.
            WriteIndex("MotorDescriptionIndex", "MotorDescription", hash,
                Entry("m-delta", 4711, "RatedVoltage", "400", "RatedFrequency", "50", "MotorCircuitConfiguration", "Dreieck",
                      "ThermalSensor", "KTY83-110", "Kennung", "N1"),
                Entry("m-star", 4711, "RatedVoltage", "400", "RatedFrequency", "50", "MotorCircuitConfiguration", "Stern",
                      "ThermalSensor", "PT1000", "ThermalSensorOld", "KTY83-110", "Kennung", "S1", "AvailableWithoutThermalSensor", "0"),
                Entry("m-60hz", 4711, "RatedVoltage", "400", "RatedFrequency", "60", "MotorCircuitConfiguration", "Dreieck"));
            var manager = Get<IMotorDescriptionManager>();
            // LoadDescriptionIndex must run before MotorDescriptionIndex is read. It reads the
            // file just written to the folder that the repository double reports.
            manager.LoadDescriptionIndex();
            return manager.MotorDescriptionIndex;
        });

        /// <summary>
        /// The manufacturer motor index, loaded (once per process, as the manager does) from the
        /// index file kept in the installation folder: three motors with the C86 code 4711.
        /// </summary>
        public static IMotorDescriptionIndex ManufacturerIndex => manufacturerIndex.Value;

        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }

        /// <summary>The repository's content hash for the content type, as its text.</summary>
        public static string SetContentHash(string contentType, string text)
        {
            // The hash is computed from the text, so equal texts give equal hashes.
            var hash = new HashValue();
            hash.Compute(text);
            // Both Contains and the indexer are set up for the content type. A later call for the
            // same type replaces them, so the last text wins.
            ContentHashList.Setup(l => l.Contains(contentType)).Returns(true);
            ContentHashList.Setup(l => l[contentType]).Returns(hash);
            return hash.ToString();
        }

        /// <summary>Writes a motor description index file as the motor description manager saves it.</summary>
        public static FileInfo WriteIndex(string rootName, string contentType, string hash, params string[] entries)
        {
            var xml = new StringBuilder();
            xml.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            // Creation and Format are fixed values. The hash is written as given, so a value
            // unlike the repository's, such as "stale", makes the two differ.
            xml.AppendFormat("<{0} ContentType=\"{1}\" Format=\"1.2\" Hash=\"{2}\" Creation=\"2024-01-31T14:05:00\"><FeatureList>", rootName, contentType, hash);
            foreach (var feature in new[] { "ThermalSensorItem", "ThermalSensorOldAndAvailableWithoutThermalSensor", "CompatibilityEntries", "MotorsWithUserPackageIdInstallStrategy", "MainsVoltage" })
            {
                xml.AppendFormat("<Feature Name=\"{0}\"/>", feature);
            }
            xml.Append("</FeatureList>");
            foreach (var entry in entries)
            {
                xml.Append(entry);
            }
            xml.AppendFormat("</{0}>", rootName);
            // The file is named after the root element with no extension, so a second write for
            // the same root overwrites it.
            var file = new FileInfo(Path.Combine(InstallationFolder.FullName, rootName));
            File.WriteAllText(file.FullName, xml.ToString());
            return file;
        }

        /// <summary>One index entry: its id, C86 code and motor items (name, value pairs).</summary>
        public static string Entry(string id, int c86, params string[] items)
        {
            var xml = new StringBuilder();
            // Ldp is the id plus ".ldp", and the en-US motor name is the id itself; for example,
            // Entry("m-star", 4711, ...) gives Ldp "m-star.ldp".
            xml.AppendFormat("<Entry Id=\"{0}\" Version=\"1.0.0.0\" C86=\"{1}\" Ldp=\"{0}.ldp\"><MotorName Culture=\"en-US\">{0}</MotorName><ItemList>", id, c86);
            // Items come in name, value pairs, so an odd count throws. Values go in unescaped, so
            // they must not hold quotes or angle brackets.
            for (int i = 0; i < items.Length; i += 2)
            {
                // Every item gets an empty Unit.
                xml.AppendFormat("<Item Name=\"{0}\" Value=\"{1}\" Unit=\"\"/>", items[i], items[i + 1]);
            }
            xml.Append("</ItemList></Entry>");
            return xml.ToString();
        }

        /// <summary>A device with, through the description manager, the encoded type.</summary>
        public static IDevice Device(string encodedType)
        {
            var device = new Mock<IDevice>();
            var identity = new Mock<IDescriptionIdentity>();
            identity.Setup(i => i.EncodedType).Returns(encodedType);
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity).Returns(identity.Object);
            // The setup is keyed on this new device object, so devices made earlier keep their own
            // encoded types on the shared DescriptionManager.
            DescriptionManager.Setup(m => m.GetDescription(device.Object)).Returns(description.Object);
            return device.Object;
        }

        /// <summary>Writes a drive commissioning data file with the given drive solution content.</summary>
        public static string WriteDcd(string format, string driveSolution)
        {
            // A random name keeps each DCD apart from earlier ones; the extension comes from
            // DcdDocument.Dcd.DcdExtension.
            var path = Path.Combine(InstallationFolder.FullName, Path.GetRandomFileName() + DcdDocument.Dcd.DcdExtension);
            // format and driveSolution are pasted in unescaped; an empty driveSolution leaves an
            // empty DriveSolution element.
            File.WriteAllText(path, "<DriveCommissioningData Format=\"" + format + "\"><DriveSolution>" + driveSolution + "</DriveSolution></DriveCommissioningData>");
            return path;
        }
    }
}
