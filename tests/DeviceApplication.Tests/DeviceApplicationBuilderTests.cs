/*
 * Exercises the device application builder end to end. A test assembles an IDeviceApplication from
 * a parameterset, a loader configuration and extra files, saves it as an LDA archive in the
 * temporary folder of DeviceApplicationSystem, and opens it again through Builder.Open or directly
 * through the LDA type. SaveDeviceApplication is the shared setup. The tests check what survives
 * the round trip, what a second save records as a modification and version, and how supplements,
 * deleting files by pattern and empty parametersets behave. They also check which inputs are
 * refused. Builder and Tool are static, so every test uses the same builder from the started
 * system.
 */
using System;
using System.IO;
using System.Linq;
using ElviLia;
using ElviLia.Model;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Implementations.DeviceApplicationBuilder;
using Xunit;

namespace DeviceApplication.Tests
{
    /// <summary>
    /// The device application builder as Initializer.StartEngineeringSystem joins it: its module
    /// added to the SystemManager (see DeviceApplicationSystem), the builder taken from the system;
    /// the LDA archives are made in a fresh temporary folder.
    /// </summary>
    public class DeviceApplicationBuilderTests
    {
        /// <summary>
        /// Reading DeviceApplicationSystem.Builder runs that class's static constructor first, so
        /// the system is started before any test touches the builder.
        /// </summary>
        private static readonly IDeviceApplicationBuilder Builder = DeviceApplicationSystem.Builder;
        /// <summary>
        /// Tool is passed to every Save; the second-save test expects its name to appear as both
        /// the creation tool and the modification tool.
        /// </summary>
        private static readonly ModificationToolData Tool = new ModificationToolData("Engineer", new Version(2, 1, 0, 0));

        private static FileInfo NewFile()
        {
            // Each call yields a new random .lda path in the shared folder, so tests never write
            // to each other's archives.
            return DeviceApplicationSystem.NewFile();
        }

        /// <summary>A device application built from a device's parameters, its loader configuration and a safety file, saved.</summary>
        private static FileInfo SaveDeviceApplication(AddressType addressType)
        {
            // The parameterset and the loader configuration are each filled first and then
            // attached to this application with AddParametersetFile and
            // AddLoaderConfigurationFile.
            IDeviceApplication application = Builder.CreateDeviceApplication();
            IParameterset parameterset = Builder.ParametersetBuilder.CreateParameterset(application, addressType);
            Builder.ParametersetBuilder.AddDeviceIdentification(parameterset, "E84AVSCE", new Version(2, 3, 0, 1));
            // Code 11 sub 0 holds a uint and code 12 sub 1 holds a string; the round-trip test
            // reads both back by address and sub-address.
            Builder.ParametersetBuilder.SetParameterValues(parameterset, new[]
            {
                new ParameterValue(11, 0, 1500u, typeof(uint)),
                new ParameterValue(12, 1, "Conveyor", typeof(string)),
            });
            Builder.AddParametersetFile(application, parameterset);

            // The loader configuration takes its device version already in the two-digit dotted
            // form.
            ILoaderConfiguration loader = Builder.LoaderConfigurationBuilder.Create("E84AVSCE", "02.03.00.01");
            Builder.LoaderConfigurationBuilder.AddDeviceModule(loader, ModuleSlot.Safety, "E84AYM10S", "01.00");
            // Only motor parameters are excluded; the round-trip test expects communication
            // parameters to stay included.
            Builder.LoaderConfigurationBuilder.ExcludeMotorParameter(loader, true);
            Builder.AddLoaderConfigurationFile(application, loader);

            // The file is stored under the name the application reports in
            // SafetyParameterSetFileName, and the round-trip test finds it as
            // "SafetyParameters.bin".
            IFileInformation safetyFile = Builder.AddFile(application, new byte[] { 1, 2, 3 }, FileType.SafetyFile, application.SafetyParameterSetFileName);
            // The supplement is a key and value attached to this one file; it is read back by file
            // name and key.
            Builder.SetSupplement(safetyFile, "SafetyParameterCrc", "1A2B");
            Builder.SetConnection(application, new ConnectionInformation("Ethernet", "192.168.0.0", "service", "secret"));

            FileInfo file = NewFile();
            Builder.Save(application, file, Tool);
            // Save also points application.File at the path it wrote.
            Assert.Equal(file.FullName, application.File.FullName);
            return file;
        }

        [Fact]
        public void DeviceApplicationIsSavedAsLdaArchiveAndReadBack()
        {
            // Code addressing is kept when the archive is opened again.
            FileInfo file = SaveDeviceApplication(AddressType.Code);

            IDeviceApplication opened = Builder.Open(file);

            Assert.Equal(AddressType.Code, opened.Parameterset.AddressType);
            Assert.Equal("E84AVSCE", opened.Parameterset.DeviceEncodedType);
            Assert.Equal("02.03.00.01", opened.Parameterset.DeviceVersion);
            Assert.Equal(1500u, Builder.ParametersetBuilder.GetParameterValue(opened.Parameterset, 11, 0).Value);
            Assert.Equal("Conveyor", Builder.ParametersetBuilder.GetParameterValue(opened.Parameterset, 12, 1).Value);
            Assert.True(Builder.LoaderConfigurationBuilder.AreMotorParameterExcluded(opened.LoaderConfiguration));
            Assert.False(Builder.LoaderConfigurationBuilder.AreCommunicationParameterExcluded(opened.LoaderConfiguration));
            Assert.True(Builder.FileExists(opened, "SafetyParameters.bin", FileType.SafetyFile));
            // Only a safety file was added, so no LoadFile entries exist.
            Assert.False(Builder.ContainsFiles(opened, FileType.LoadFile));
            using (Stream stream = Builder.OpenFile(opened, "SafetyParameters.bin", FileType.SafetyFile))
            {
                // ReadBytes(10) asks for more than was stored, and only the three stored bytes
                // come back, which also checks the stored length.
                Assert.Equal(new byte[] { 1, 2, 3 }, new BinaryReader(stream).ReadBytes(10));
            }
            Assert.Equal("1A2B", Builder.GetSupplement(opened, "SafetyParameters.bin", "SafetyParameterCrc"));
            ConnectionInformation connection = Builder.GetConnection(opened);
            // GetConnection hands back the credentials in plain form, while the archive holds the
            // password encrypted.
            Assert.Equal("service", connection.UserName);
            Assert.Equal("secret", connection.Password);
            // The password is kept encrypted in the archive.
            Assert.DoesNotContain("secret", LDA.Open(file).ResultObject.LDAXml.Tooling.CommunicationPath.Authentication.Password);
        }

        [Fact]
        public void SavingAnOpenedApplicationRecordsAModificationAndCountsTheVersionUp()
        {
            // An application saved with Object addressing reports Index once it is opened again.
            FileInfo file = SaveDeviceApplication(AddressType.Object);
            IDeviceApplication opened = Builder.Open(file);
            Assert.Equal(AddressType.Index, opened.Parameterset.AddressType);
            // The connection is removed before the copy is saved, so opening the copy yields no
            // connection.
            Builder.RemoveConnection(opened);

            FileInfo copy = NewFile();
            // Saving the opened application keeps its creation record, adds one modification
            // entry, and brings the archive and document versions to 1.0.0.1.
            Builder.Save(opened, copy, Tool);

            LDA saved = LDA.Open(copy).ResultObject;
            Assert.Equal("Engineer", saved.LDAArchive.ArchiveInformation.Creation.Tool);
            Assert.Equal("Engineer", saved.LDAArchive.ArchiveInformation.Modifications.Single().Tool);
            Assert.Equal(new Version(1, 0, 0, 1), saved.LDAArchive.ArchiveInformation.ArchiveVersion);
            Assert.Equal(new Version(1, 0, 0, 1), saved.LDAXml.DocumentInformation.DocumentVersion);
            Assert.Null(Builder.GetConnection(Builder.Open(copy)));
            Assert.Equal(1500u, Builder.ParametersetBuilder.GetParameterValue(Builder.Open(copy).Parameterset, 11, 0).Value);
        }

        [Fact]
        public void ASupplementIsReadForItsOwnFileOnly()
        {
            IDeviceApplication application = Builder.CreateDeviceApplication();
            // Both files carry the key "Crc" with different values; GetSupplement looks the value
            // up by file name, so each file returns its own.
            Builder.SetSupplement(Builder.AddFile(application, new byte[] { 1 }, FileType.SafetyFile, "SafetyParameters.bin"), "Crc", "1A2B");
            Builder.SetSupplement(Builder.AddFile(application, new byte[] { 2 }, FileType.General, "Parameters.bin"), "Crc", "3C4D");

            Assert.Equal("3C4D", Builder.GetSupplement(application, "Parameters.bin", "Crc"));
            Assert.Equal("1A2B", Builder.GetSupplement(application, "SafetyParameters.bin", "Crc"));
        }

        [Fact]
        public void ANewParametersetHasNoParameterValues()
        {
            IParameterset parameterset = Builder.ParametersetBuilder.CreateParameterset(Builder.CreateDeviceApplication(), AddressType.Code);

            // A fresh parameterset yields an empty sequence of values rather than null.
            Assert.Empty(Builder.ParametersetBuilder.GetParameterValues(parameterset));
        }

        [Fact]
        public void DeletingFilesByPatternRemovesOnlyTheMatchingFiles()
        {
            IDeviceApplication application = Builder.CreateDeviceApplication();
            Builder.AddFile(application, new byte[] { 1 }, FileType.Documentation, "manual.pdf");
            Builder.AddFile(application, new byte[] { 2 }, FileType.Documentation, "notes.txt");

            // An invalid pattern ends the call without deleting anything.
            Builder.DeleteFiles(application, FileType.Documentation, new[] { "[" });
            Assert.Equal(2, Builder.GetFiles(application, FileType.Documentation).Count());

            // Patterns are regular expressions: "\.pdf$" matches only names ending in .pdf, so
            // manual.pdf is removed and notes.txt stays.
            Builder.DeleteFiles(application, FileType.Documentation, new[] { @"\.pdf$" });
            Assert.Equal(new[] { "notes.txt" }, Builder.GetFiles(application, FileType.Documentation).Select(f => f.FileName));
        }

        [Fact]
        public void ForeignObjectsAndFilesThatAreNoLdaArchiveAreRefused()
        {
            FileInfo noArchive = NewFile();
            File.WriteAllText(noArchive.FullName, "no zip");
            // A text file that is not a zip archive makes Open return null rather than throw.
            Assert.Null(Builder.Open(noArchive));

            // ForeignApplication implements IDeviceApplication without coming from the builder,
            // and the builder refuses it with ArgumentException.
            Assert.Throws<ArgumentException>(() => Builder.ContainsFiles(new ForeignApplication(), FileType.General));
            // A null parameterset is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => Builder.AddParametersetFile(Builder.CreateDeviceApplication(), null));
        }

        /// <summary>
        /// Implements IDeviceApplication with every member returning null, only so that the builder
        /// can be handed an object it did not create.
        /// </summary>
        private class ForeignApplication : IDeviceApplication
        {
            public FileInfo File => null;
            public IParameterset Parameterset => null;
            public ILoaderConfiguration LoaderConfiguration => null;
            public string SafetyParameterSetFileName => null;
            public string SafetyDownloadPasswordFileName => null;
            public string SafetyLoaderPasswordFileName => null;
        }
    }
}
