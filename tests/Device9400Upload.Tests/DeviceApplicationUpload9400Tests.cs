/*
 * Tests the 9400 device application upload that the function strategy manager returns once the
 * add-in has started. Shared static doubles play the drive. The GCI mock remembers the folder set
 * by ChangeDir and serves ReadDir listings and ReadFile contents from two in-memory dictionaries,
 * one for the safety folder and one for all other paths. The upload strategy returns a fixed
 * parameter set. Each test prepares a device with UploadableDevice, runs the transfer, writes a
 * device application file to a temporary path and reopens it with the real builder to check
 * parameters and packed files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DorsaVo;
using Lanrovel.AddIn.Device9400;
using Lanrovel.AddIn.Device9400.ApplicationUpload;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Implementations.DeviceApplicationBuilder;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Device9400Upload.Tests
{
    /// <summary>
    /// The 9400 device application upload as the 9400 add-in's function strategy factory hands it out: the transfer
    /// reads the parameter set through the device's upload strategy and the files of the application folder through
    /// the device file browser (GCI manager, parameter and description services are Moq doubles standing in for the
    /// drive), and the upload writes them, code addressed, into a device application file through the real builder
    /// (439); the values saved in Par000.psf win.
    /// </summary>
    public class DeviceApplicationUpload9400Tests
    {
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();
        private static readonly Mock<ICodeParameterManager> Parameters = new Mock<ICodeParameterManager>();
        private static readonly Mock<IParameterSetUpload> UploadStrategy = new Mock<IParameterSetUpload>();
        private static readonly Mock<IDeviceStrategyManager> DeviceStrategies = new Mock<IDeviceStrategyManager>();
        private static readonly Mock<IGciManager> Gci = new Mock<IGciManager>();
        /// <summary>
        /// Keyed by bare file name; both ReadDir and ReadFile read from this map unless the safety
        /// folder is addressed.
        /// </summary>
        private static readonly Dictionary<string, byte[]> DeviceFiles = new Dictionary<string, byte[]>();
        private static readonly Dictionary<string, byte[]> SafetyFiles = new Dictionary<string, byte[]>();
        private static readonly Mock<ISafetyManager> Safety = new Mock<ISafetyManager>();
        private static readonly IDeviceDescription Description = Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == "E94AMHE0044" && d.Identity.Version == new Version(1, 2, 0, 0));
        /// <summary>
        /// Set by the ChangeDir callback; ReadDir lists the safety files only when this equals
        /// "safety" exactly.
        /// </summary>
        private static string currentDirectory;

        static DeviceApplicationUpload9400Tests()
        {
            // The real builder module is added before Startup, so the tests write and reopen
            // genuine device application files.
            SystemManager.Initialize().Add(new DeviceApplicationBuilderModule());
            SystemManager.Startup();
            var lxd = new LXDDevice(new LXD());
            // Only the constructor runs here; the reference is not kept.
            new LXDLanrovelSoftwareIdentification(new LXDIdentity(lxd)) { EncodedType = "E94AMHE0044", Version = "01.02.00.00" };
            Descriptions.Setup(m => m.DeviceDescriptions).Returns(new ReadOnlyCollection<IDeviceDescription>(new[] { Description }));
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.RegisterInstance(Parameters.Object);
            SystemManager.RegisterInstance<IParameterManager>(Parameters.Object);
            SystemManager.RegisterInstance(Mock.Of<IDescriptionWarnings>());
            // Only the shared Description maps to the description data; any other description gets
            // Moq's default.
            SystemManager.RegisterInstance(Mock.Of<ILxdDescriptionManager>(m => m.GetLxdElement(Description) == lxd));
            // Every connectable element gets the same Ethernet connection mock.
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>(m => m.GetConnection(It.IsAny<Lanrovel.Model.ProjectManager.IConnectableElement>()) == Mock.Of<IConnection>(c => c.Id == "Ethernet" && c.Channel.Id == "192.168.0.0")));
            SystemManager.RegisterInstance(Mock.Of<IApplicationController>(a => a.ApplicationName == "Engineer" && a.ApplicationVersion == new Version(2, 1) && a.ApplicationDisplayName == "Engineer 2.1"));
            SystemManager.RegisterInstance(Safety.Object);
            SystemManager.RegisterInstance(Mock.Of<IDeviceModuleManager>());
            SystemManager.RegisterInstance(DeviceStrategies.Object);
            SystemManager.RegisterInstance(Gci.Object);
            Gci.Setup(g => g.GetGciConnection(It.IsAny<IDevice>())).Returns(Mock.Of<IGciConnection>());
            // Every folder change succeeds and records the path for the next ReadDir.
            Gci.Setup(g => g.ChangeDir(It.IsAny<IGciConnection>(), It.IsAny<string>())).Callback((IGciConnection c, string path) => currentDirectory = path).Returns(true);
            // The folders list their files as "name size date time".
            Gci.Setup(g => g.ReadDir(It.IsAny<IGciConnection>())).Returns(() => Mock.Of<IReadDirResult>(r => r.DirText ==
                string.Join("\r\n", (currentDirectory == "safety" ? SafetyFiles : DeviceFiles).Select(f => f.Key + " " + f.Value.Length + " 01.01.2020 12:00"))));
            // Chooses the safety map when the path merely contains "safety". Backslashes become
            // slashes so Path.GetFileName strips the folder on any platform. A name missing from
            // the map throws KeyNotFoundException, and the raw bytes go to the writer.
            Gci.Setup(g => g.ReadFile(It.IsAny<IGciConnection>(), It.IsAny<string>(), It.IsAny<BinaryWriter>()))
                .Callback((IGciConnection c, string path, BinaryWriter writer) => writer.Write((path.Contains("safety") ? SafetyFiles : DeviceFiles)[Path.GetFileName(path.Replace('\\', '/'))])).Returns(true);
            // The created value carries the third argument, the device value, as its Value and is
            // always valid; the second argument is ignored.
            Parameters.Setup(m => m.CreateParameterValue(It.IsAny<IParameter>(), It.IsAny<object>(), It.IsAny<object>()))
                .Returns<IParameter, object, object>((parameter, value, deviceValue) => Mock.Of<IParameterValue>(v => v.Parameter == parameter && v.Value == deviceValue && v.IsValid));
            // Started directly, without an add-in manager, so its start-up runs once before any
            // test asks the function strategy manager.
            new Device9400AddIn().StartUpAddIn();
        }

        /// <summary>
        /// Besides the description, routes the device to the shared upload strategy, so every
        /// device a test creates uploads the same parameter set.
        /// </summary>
        private static IDevice Device(string encodedType)
        {
            var device = Mock.Of<IDevice>();
            Descriptions.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(device)).Returns(UploadStrategy.Object);
            return device;
        }

        /// <summary>
        /// Creates a code-addressed Unsigned32 parameter and registers it for this device, code and
        /// subcode.
        /// </summary>
        private static ICodeParameter Parameter(IDevice device, int code, int subCode)
        {
            var parameter = Mock.Of<ICodeParameter>(p => p.Code == code && p.SubCode == subCode && p.ItemDataType == ItemDataType.Unsigned32);
            Parameters.Setup(m => m.GetCodeParameter(device, code, subCode)).Returns(parameter);
            return parameter;
        }

        // A parameter set file as the 9400 keeps it: one definition block, entries of size, code, subcode and data,
        // and the checksum over them.
        private static byte[] Par000Psf(ushort code, ushort subCode, uint value)
        {
            // For Par000Psf(11, 0, 3000) this gives ushort 1, ushort 0, uint 4 + 10 = 14, ushort
            // 10, then the 10-byte entry: size 4, code 11, subcode 0 and uint 3000 (2 + 2 + 2 + 4
            // bytes). That makes 20 bytes before the checksum.
            var bytes = new List<byte[]>
            {
                BitConverter.GetBytes((ushort)1), BitConverter.GetBytes((ushort)0), BitConverter.GetBytes((uint)(4 + 10)), BitConverter.GetBytes((ushort)10),
                BitConverter.GetBytes((ushort)4), BitConverter.GetBytes(code), BitConverter.GetBytes(subCode), BitConverter.GetBytes(value),
            };
            // The CRC is chained: the first part seeds it and each later part continues from the
            // previous result; the 4-byte result is appended after the data, giving 24 bytes.
            uint checksum = Checksum.GetCRCChecksum(bytes[0]);
            foreach (byte[] part in bytes.Skip(1))
            {
                checksum = Checksum.GetCRCChecksum(part, checksum);
            }

            return bytes.SelectMany(b => b).Concat(BitConverter.GetBytes(checksum)).ToArray();
        }

        /// <summary>
        /// The strategy reports 20 for code 12 and 1500 for code 11, while Par000.psf stores 3000
        /// for code 11. The test expects 3000 to win, which is how it shows the file overrides the
        /// uploaded value.
        /// </summary>
        private static IDevice UploadableDevice()
        {
            var e94 = Device("E94AMHE0044");
            var ramp = Parameter(e94, 12, 0);
            var speed = Parameter(e94, 11, 0);
            // These setups replace those from any earlier call, so each call points the shared
            // strategy at the parameters just created.
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>())).Returns(new ReadOnlyCollection<IParameterValue>(new[]
            {
                Mock.Of<IParameterValue>(v => v.Parameter == ramp && v.Value == (object)20u),
                Mock.Of<IParameterValue>(v => v.Parameter == speed && v.Value == (object)1500u),
            }));
            // The HWConfig names the same type and release 1, level 2, in line with the registered
            // description version.
            DeviceFiles["HWConfig.xml"] = Encoding.UTF8.GetBytes("<HWConfig><Device ProductType=\"E94AMHE0044\" ExternalReleaseNumber=\"1\" ExternalLevelNumber=\"2\" InternalReleaseNumber=\"0\" InternalLevelNumber=\"0\"><DeviceModules /></Device></HWConfig>");
            DeviceFiles["Par000.psf"] = Par000Psf(11, 0, 3000u);
            return e94;
        }

        [Fact]
        public void UploadReadsTheParameterSetAndTheApplicationFilesAndWritesThemIntoADeviceApplicationFile()
        {
            var e94 = UploadableDevice();
            // Clearing the safety files keeps data left by the other test out of this upload,
            // whichever order the tests run in.
            SafetyFiles.Clear();
            var upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(e94);

            Assert.True(upload.CanUploadDeviceApplication(e94, out string info));
            var transfer = upload.GetDeviceApplicationUploadTransfer(e94);
            transfer.Execute(Mock.Of<ITransferMessageHandler>());
            Assert.Equal(TransferState.Successful, transfer.State);
            // Options already chosen for the batch are not asked again.
            ((DeviceApplicationUploadTransfer)transfer).ExportOptions = new WriteDeviceApplicationFileOptions();
            // Returns true here with the options set on the line before and a null third argument.
            Assert.True(upload.SetWriteOptions(transfer, new[] { transfer }, null));
            // A random name in the temp folder keeps runs from writing to the same file.
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lda"));
            upload.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
            var application = builder.Open(file);
            // The parameter set is addressed by code and subcode, as the lookups below expect.
            Assert.Equal(AddressType.Code, application.Parameterset.AddressType);
            Assert.Equal("E94AMHE0044", application.Parameterset.DeviceEncodedType);
            // 20 comes straight from the upload strategy, because Par000.psf holds no entry for
            // code 12.
            Assert.Equal(20u, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 12, 0).Value);
            // 3000 from Par000.psf replaces the 1500 the strategy reported for code 11.
            Assert.Equal(3000u, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 11, 0).Value);
            // Sorting makes the check independent of the order in which the builder stores the
            // files.
            Assert.Equal(new[] { "HWConfig.xml", "Par000.psf" }, builder.GetFiles(application, FileType.LoadFile).Select(f => f.FileName).OrderBy(n => n));
            file.Delete();
        }

        // Safety data read back from the device's safety folder is packed with the safety files: the parameter file
        // under the loader's name, and the loader password the user chose.
        [Fact]
        public void SafetyDataIsPackedWithTheLoaderPassword()
        {
            var e94 = UploadableDevice();
            SafetyFiles.Clear();
            SafetyFiles["SafePar.ssf"] = new byte[] { 1, 2, 3 };
            SafetyFiles["SafePWD.pwd"] = new byte[] { 4 };
            // The chosen password maps to the bytes 9, 9; any other argument gets Moq's default.
            Safety.Setup(m => m.CalculateSafetyPassword("secret")).Returns(new byte[] { 9, 9 });
            var upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(e94);
            var transfer = (DeviceApplicationUploadTransfer)upload.GetDeviceApplicationUploadTransfer(e94);
            transfer.Execute(Mock.Of<ITransferMessageHandler>());
            // Nonzero files in the safety folder listing are what the transfer reads back as
            // safety data.
            Assert.True(transfer.HasSafetyData);
            transfer.ExportOptions = new WriteDeviceApplicationFileOptions { LoaderPassword = "secret" };
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lda"));
            upload.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
            var application = builder.Open(file);
            // SafePar.ssf does not appear under its own name: the expected names are Loader.pwd,
            // SafePWD.pwd unchanged and SafetyParameters.bin.
            Assert.Equal(new[] { "Loader.pwd", "SafePWD.pwd", "SafetyParameters.bin" }, builder.GetFiles(application, FileType.SafetyFile).Select(f => f.FileName).OrderBy(n => n));
            file.Delete();
        }

        // Only 9400 drives (E94...) can upload; the factory hands the upload to them alone.
        [Fact]
        public void OnlyA9400CanUpload()
        {
            // The strategy comes from an E94 device; it is then asked about other devices below.
            var upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(Device("E94AMHE0074"));

            // Lowercase e94amhe0074 is accepted, so the type check ignores case.
            Assert.True(upload.CanUploadDeviceApplication(Device("e94amhe0074"), out string info));
            Assert.False(upload.CanUploadDeviceApplication(Device("E84AVSCE"), out info));
            // For an E84 device the strategy manager returns null instead of a strategy that
            // refuses.
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(Device("E84AVSCE")));
        }
    }
}
