/*
 * Tests the safety manager and the safety description provider of the started module system. Tests
 * create devices with NewDevice, give them encoded types with Describe, and steer the shared Moq
 * doubles. Device files come from the GCI manager through DeviceFiles, and parameter reads come
 * from the parameter manager. Description packages come from PackagedDevice, which writes real
 * parameter set files into a temporary folder along with a manifest that points at them.
 * Passwords, drive modes, option detection, editor lifetime, upload and parameter set selection
 * are each checked on their own devices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using static SafetyAndManualControl.Tests.ModulesSystem;

namespace SafetyAndManualControl.Tests
{
    public class SafetyTests
    {
        /// <summary>
        /// Resolved from the shared system on every access.
        /// </summary>
        private static ISafetyManager Safety => Service<ISafetyManager>();

        private static ISafetyDescriptionProvider Descriptions => Service<ISafetyDescriptionProvider>();

        [Fact]
        public void DownloadPasswordIsKeptWithItsDeviceAndMarksItModified()
        {
            var device = NewDevice();
            // Clears the modified flag first, so the later check shows that setting the password
            // alone marks the device.
            ProjectManager.ResetIsModified(device);

            // The stored bytes are the hash from CalculateSafetyPassword, compared below as
            // lowercase hex.
            Safety.SetDownloadPassword(device, Safety.CalculateSafetyPassword("abc"));

            // MD5 of the password's UTF-16 bytes.
            Assert.Equal("ce6c67182861bfe1a99d08a44141c2b9", string.Concat(Safety.GetDownloadPassword(device).Select(b => b.ToString("x2"))));
            Assert.True(ProjectManager.IsModified(device));
            // A new device has no download password: null, not an empty array.
            Assert.Null(Safety.GetDownloadPassword(NewDevice()));
        }

        [Fact]
        public void PasswordsOfNoDeviceAreRefused()
        {
            // Unlike the option query, which answers false for null, the password calls throw on a
            // null device.
            Assert.Throws<ArgumentNullException>(() => Safety.GetDownloadPassword(null));
            Assert.Throws<ArgumentNullException>(() => Safety.SetEditPassword(null, "x"));
        }

        [Fact]
        public void OnlyAnI900WithExtendedSafetyHasASelectableDriveMode()
        {
            var extended = NewDevice();
            var basic = NewDevice();
            var unsplit = NewDevice();
            // The three types differ only in the middle segment (11B against 10B) or in a missing
            // last segment; only the full type with 11B is expected to be selectable and to
            // default to SmartExpert.
            Describe(extended, "190A#11B#C");
            Describe(basic, "190A#10B#C");
            Describe(unsplit, "190A#11B");

            Assert.True(Safety.IsDriveModeSelectable(extended));
            Assert.Equal(DriveMode.SmartExpert, Safety.GetDefaultDriveMode(extended));
            Assert.False(Safety.IsDriveModeSelectable(basic));
            Assert.Equal(DriveMode.SmartControl, Safety.GetDefaultDriveMode(basic));
            Assert.False(Safety.IsDriveModeSelectable(unsplit));
        }

        [Fact]
        public void ParameterisedSafetyOptionIsFoundByModuleParameterTypeOrPackage()
        {
            // First route: a module in a slot of type MSI9400, with a parameter present.
            var withModule = NewDevice();
            var module = new Mock<IDeviceModule>().Object;
            var slot = new Mock<ISlot>();
            slot.Setup(s => s.Type).Returns("MSI9400");
            DeviceModuleManager.Setup(m => m.GetDeviceModules(withModule)).Returns(new[] { module });
            DeviceModuleManager.Setup(m => m.GetSlot(module)).Returns(slot.Object);
            // Any parameter id read on this device returns an object, so the option parameter is
            // found.
            ParameterManager.Setup(m => m.GetParameter(withModule, It.IsAny<ParameterId>())).Returns(new Mock<IParameter>().Object);
            var byType = NewDevice();
            // Second route: this encoded type alone is expected to mark the option.
            Describe(byType, "69075003X");
            var byPackage = NewDevice();
            Describe(byPackage, "E94AYAE");
            var without = NewDevice();
            Describe(without, "E94AYAF");
            // Third route: the safety devices service is asked; only E94AYAE is set up, so E94AYAF
            // gets Moq's default of false.
            SafetyDevices.Setup(s => s.IsSafetyDeviceSupported("E94AYAE", HostApplication.PowerTools)).Returns(true);

            Assert.True(Safety.HasParameterisedSafetyOption(withModule, HostApplication.PowerTools));
            Assert.True(Safety.HasParameterisedSafetyOption(byType, HostApplication.PowerTools));
            Assert.True(Safety.HasParameterisedSafetyOption(byPackage, HostApplication.PowerTools));
            Assert.False(Safety.HasParameterisedSafetyOption(without, HostApplication.PowerTools));
            // A null device gives false rather than an exception.
            Assert.False(Safety.HasParameterisedSafetyOption(null, HostApplication.PowerTools));
        }

        [Fact]
        public void ProjectEditPasswordAnnouncesOnlyAChange()
        {
            int changes = 0;
            EventHandler handler = (s, e) => changes++;
            Safety.ProjectSettingsEditPasswordChanged += handler;
            try
            {
                // Assigning the same value twice raises the event once; the handler is removed in
                // finally because the manager is shared with later tests.
                Safety.ProjectSettingsEditPassword = "secret";
                Safety.ProjectSettingsEditPassword = "secret";
            }
            finally
            {
                Safety.ProjectSettingsEditPasswordChanged -= handler;
            }

            Assert.Equal(1, changes);
            Assert.Equal("secret", Safety.ProjectSettingsEditPassword);
        }

        [Fact]
        public void RemovingADeviceClosesItsSafetyEditor()
        {
            var device = NewDevice();
            var editor = new Mock<ISafetyEditor>();
            // The store before removal reaches the registered editor once.
            Safety.RegisterSafetyEditor(device, editor.Object);
            Safety.StoreSafetyData(device);

            // Raising DevicesRemoved on the device manager double closes the editor and drops it,
            // so the second store no longer reaches it.
            DeviceManager.Raise(m => m.DevicesRemoved += null, new DevicesEventArgs(new[] { device }));
            Safety.StoreSafetyData(device);

            editor.Verify(e => e.StoreSafetyData(), Times.Once);
            editor.Verify(e => e.Close(), Times.Once);
        }

        [Fact]
        public void UploadReadsParameterSetPasswordAndChecksumFromTheDevice()
        {
            var device = NewDevice();
            var empty = NewDevice();
            // The device gets a parameter set and a two-byte password; the empty device gets an
            // empty password file.
            DeviceFiles(device, new byte[] { 1, 2, 3 }, new byte[] { 9, 9 });
            DeviceFiles(empty, new byte[] { 1, 2, 3 }, new byte[0]);
            var crc = new Mock<IParameterResult>();
            // Recursive Moq setup: the value of the read result is the checksum.
            crc.Setup(r => r.ParameterValue.Value).Returns(0xBEEFu);
            var parameter = new Mock<IParameter>().Object;
            ParameterManager.Setup(m => m.GetParameter(device, It.IsAny<ParameterId>())).Returns(parameter);
            ParameterManager.Setup(m => m.Read(parameter)).Returns(crc.Object);
            // An aborted token must make the upload return null.
            var aborted = new CancelationToken();
            aborted.Abort();

            var data = Safety.UploadSafetyData(device, new CancelationToken());

            Assert.Equal(new byte[] { 1, 2, 3 }, data.ParameterSet);
            Assert.Equal(new byte[] { 9, 9 }, data.DownloadPassword);
            Assert.Equal(0xBEEFu, data.ParameterSetCrc);
            // An empty password file gives null, and a null token is accepted.
            Assert.Null(Safety.UploadSafetyData(empty, null));
            Assert.Null(Safety.UploadSafetyData(device, aborted));
        }

        [Fact]
        public void ParameterSetFileIsChosenByDriveModeAndVersion()
        {
            // Two SmartControl sets, 1.10 and 1.20, and one SmartExpert set, 2.0.
            var device = PackagedDevice(("a.lsp", "SmartControl", "1.10"), ("b.lsp", "SmartControl", "1.20"), ("c.lsp", "SmartExpert", "2.0"));

            Assert.Equal(new[] { new Version(1, 10), new Version(1, 20) }, Descriptions.GetAvailableParametersetVersions(device, DriveMode.SmartControl).OrderBy(v => v));
            // DriveMode.All counts every set in the package.
            Assert.Equal(3, Descriptions.GetAvailableParametersetVersions(device, DriveMode.All).Count());
            // A requested minor matches the file's minor or a tenth of it: 1.1 finds 1.10.
            var description = Descriptions.GetSafetyDescription(device, null, new Version(1, 1), DriveMode.SmartControl);
            Assert.Equal("a.lsp", description.DescriptionFile.Name);
            Assert.Equal(new Version(1, 10), description.ParametersetVersion);
            // 2.0 exists only for SmartExpert, so a SmartControl request for it finds nothing.
            Assert.Null(Descriptions.GetSafetyDescription(device, null, new Version(2, 0), DriveMode.SmartControl));
        }

        [Fact]
        public void AnOnlineDeviceGetsTheParameterSetOfTheVersionItReports()
        {
            var device = PackagedDevice(("a.lsp", "SmartControl", "1.10"), ("b.lsp", "SmartControl", "1.20"));

            // Offline the newest parameter set of the package is taken.
            Assert.Equal("b.lsp", Descriptions.GetSafetyDescription(device, DriveMode.SmartControl).DescriptionFile.Name);

            // Online the device's version parameter (C15016) is read; without a mapping file in the
            // package its value 11000 stands for 1.10.
            var version = new Mock<IParameterResult>();
            // The reported version overrides the newest-set rule, so the older a.lsp is chosen
            // below.
            version.Setup(r => r.ParameterValue.Value).Returns(11000);
            var parameter = new Mock<IParameter>().Object;
            ParameterManager.Setup(m => m.GetParameter(device, It.IsAny<ParameterId>())).Returns(parameter);
            // This setup matches only reads that ask for ParameterValueDataSource.Offline.
            ParameterManager.Setup(m => m.Read(parameter, ParameterValueDataSource.Offline)).Returns(version.Object);
            // Reporting Connected is what switches the provider to reading the device's version.
            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(ConnectionState.Connected);

            Assert.Equal("a.lsp", Descriptions.GetSafetyDescription(device, DriveMode.SmartControl).DescriptionFile.Name);
        }

        /// <summary>
        /// Both device files are read over the device's GCI connection; each ReadFile double writes
        /// the given bytes into the caller's writer and reports success.
        /// </summary>
        private static void DeviceFiles(IDevice device, byte[] parameterSet, byte[] password)
        {
            var connection = new Mock<IGciConnection>().Object;
            GciManager.Setup(m => m.GetGciConnection(device)).Returns(connection);
            GciManager.Setup(m => m.ReadFile(connection, "Device:\\NVM\\safety\\SafePar.ssf", It.IsAny<BinaryWriter>()))
                .Callback<IGciConnection, string, BinaryWriter>((c, p, w) => w.Write(parameterSet)).Returns(true);
            GciManager.Setup(m => m.ReadFile(connection, "Device:\\NVM\\safety\\SafePWD.pwd", It.IsAny<BinaryWriter>()))
                .Callback<IGciConnection, string, BinaryWriter>((c, p, w) => w.Write(password)).Returns(true);
        }

        /// <summary>
        /// A device whose description package holds parameter set files (.lsp: a zip with the
        /// safety document that names the version) for the drive modes given.
        /// </summary>
        private static IDevice PackagedDevice(params (string Name, string DriveMode, string Version)[] parameterSets)
        {
            // A new folder per call keeps the files of different tests apart; the folder is left
            // in the temp path.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "SafetyAndManualControl.Tests", Guid.NewGuid().ToString("N")));
            var device = NewDevice();
            Describe(device, "E84AVSC");
            var descriptionFile = new FileInfo(Path.Combine(folder.FullName, "device.ldp"));
            // The description argument is evaluated when the setup is made, so Describe must run
            // first for this setup to match the description the code under test receives.
            DescriptionManager.Setup(m => m.GetDescriptionFile(DescriptionManager.Object.GetDescription(device))).Returns(descriptionFile);
            var manifest = new PackageManifest();
            foreach (var set in parameterSets)
            {
                // The module name doubles as the file name and the module version is fixed; the
                // set's own version lives in the zip.
                var module = new PackageModule(set.Name, new Version(1, 0));
                module.AddProperty("DriveMode", set.DriveMode);
                manifest.AddModule(module);
                // Each .lsp file is a zip with one safety.lsd entry whose identification element
                // carries the version.
                using (var zip = ZipFile.Open(Path.Combine(folder.FullName, set.Name), ZipArchiveMode.Create))
                using (var writer = new StreamWriter(zip.CreateEntry("safety.lsd").Open()))
                {
                    writer.Write("<LanrovelSafetyDocument><SafetyOption><Identity><LanrovelSoftwareIdentification Version=\"" + set.Version + "\"/></Identity></SafetyOption></LanrovelSafetyDocument>");
                }
            }

            ModuleRepositoryAccess.Setup(m => m.GetPackageManifest(descriptionFile)).Returns(manifest);
            // The filter comes from the code under test, so its drive-mode selection is exercised;
            // each module that passes maps to the file of the same name in the folder.
            ModuleRepositoryAccess.Setup(m => m.GetModules(manifest, It.IsAny<Func<PackageModule, bool>>()))
                .Returns<PackageManifest, Func<PackageModule, bool>>((m, filter) => new ReadOnlyCollection<FileInfo>(
                    m.Modules.Where(filter).Select(module => new FileInfo(Path.Combine(folder.FullName, module.Name))).ToList()));
            return device;
        }
    }
}
