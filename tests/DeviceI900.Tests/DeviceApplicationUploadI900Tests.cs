/*
 * Runs the i900 device application upload end to end. The add-in is started so that the
 * SystemManager's function strategy manager hands out its upload. The transfer reads the parameter
 * set from a Moq upload strategy and device files from Moq file services, and the upload writes an
 * .lda file that the real builder reopens for checking. ParameterSetFile builds a device parameter
 * set file, so a test can give a parameter a value that differs from the uploaded one and see
 * which value lands in the application. The Moq objects are static; each test uses its own encoded
 * type and a new device object, and replaces the UploadStrategy and DeviceFiles setups.
 */
using System;
using System.IO;
using System.Linq;
using DorsaVo;
using Lanrovel.AddIn.DeviceI900;
using Lanrovel.AddIn.DeviceI900.ApplicationUpload;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Infrastructure.ProgressNotification;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Implementations.DeviceApplicationBuilder;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceI900.Tests
{
    /// <summary>
    /// The i900 device application upload as the i900 add-in's function strategy factory hands it out: the transfer
    /// reads the parameter set through the device's upload strategy and the device's files through the file services
    /// (Moq doubles standing in for the drive), and the upload writes them into a device application file through
    /// the real builder (439); the values saved in the device's parameter set file (PLC_0_0.pprm) win.
    /// </summary>
    public class DeviceApplicationUploadI900Tests
    {
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();
        /// <summary>
        /// One Moq object serves both parameter manager interfaces and is registered twice below.
        /// </summary>
        private static readonly Mock<IIndexParameterManager> Parameters = new Mock<IIndexParameterManager>();
        private static readonly Mock<IParameterSetUpload> UploadStrategy = new Mock<IParameterSetUpload>();
        private static readonly Mock<IDeviceStrategyManager> DeviceStrategies = new Mock<IDeviceStrategyManager>();
        /// <summary>
        /// Answers FileExists and ReadFile by file name; each test replaces both setups.
        /// </summary>
        private static readonly Mock<IDeviceFileServices> DeviceFiles = new Mock<IDeviceFileServices>();

        static DeviceApplicationUploadI900Tests()
        {
            SystemManager.Initialize().Add(new DeviceApplicationBuilderModule());
            SystemManager.Startup();
            var lxd = new LXDDevice(new LXD());
            // Its encoded type matches the device of the first test.
            new LXDLanrovelSoftwareIdentification(new LXDIdentity(lxd)) { EncodedType = "1900#100000#5", Version = "01.02.00.00" };
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.RegisterInstance(Parameters.Object);
            // Registered again under the base interface, so anything resolving IParameterManager
            // gets the same object and its setups.
            SystemManager.RegisterInstance<IParameterManager>(Parameters.Object);
            SystemManager.RegisterInstance(Mock.Of<IDescriptionWarnings>());
            SystemManager.RegisterInstance(Mock.Of<ILxdDescriptionManager>(m => m.GetLxd(It.IsAny<IDevice>()) == lxd));
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>(m => m.GetConnection(It.IsAny<Lanrovel.Model.ProjectManager.IConnectableElement>()) == Mock.Of<IConnection>(c => c.Id == "Ethernet" && c.Channel.Id == "192.168.0.0")));
            SystemManager.RegisterInstance(Mock.Of<IApplicationController>(a => a.ApplicationName == "Engineer" && a.ApplicationVersion == new Version(2, 1) && a.ApplicationDisplayName == "Engineer 2.1"));
            SystemManager.RegisterInstance(DeviceStrategies.Object);
            SystemManager.RegisterInstance(DeviceFiles.Object);
            // Creating a parameter value keeps the parameter and the value and ignores the device
            // value argument.
            Parameters.Setup(m => m.CreateParameterValue(It.IsAny<IParameter>(), It.IsAny<object>(), It.IsAny<object>()))
                .Returns<IParameter, object, object>((parameter, value, deviceValue) => Mock.Of<IParameterValue>(v => v.Parameter == parameter && v.Value == value));
            // Once this start has run, the tests obtain the upload from
            // SystemManager.FunctionStrategyManager.
            new DeviceI900AddIn().StartUpAddIn();
        }

        /// <summary>
        /// Unlike the i500 helper, this gives the description no version.
        /// </summary>
        private static IDevice Device(string encodedType)
        {
            var device = Mock.Of<IDevice>();
            Descriptions.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(device)).Returns(UploadStrategy.Object);
            return device;
        }

        /// <summary>
        /// Registers the parameter under both lookups, by index and subindex and by IndexId, so
        /// code using either one finds it.
        /// </summary>
        private static IIndexParameter Parameter(IDevice device, int index, int subIndex, ItemDataType dataType)
        {
            var parameter = Mock.Of<IIndexParameter>(p => p.Index == index && p.SubIndex == subIndex && p.Id == new IndexId(index, subIndex) && p.ItemDataType == dataType);
            Parameters.Setup(m => m.GetIndexParameter(device, index, subIndex)).Returns(parameter);
            Parameters.Setup(m => m.GetParameter(device, new IndexId(index, subIndex))).Returns(parameter);
            return parameter;
        }

        // A parameter set file as the device application writes it (417): header, one step, records of size, index,
        // subindex and data.
        private static byte[] ParameterSetFile(params (ushort Index, ushort SubIndex, byte[] Data)[] records)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                // Twelve 32-bit header words, 48 bytes in all, and only the last is computed: the
                // byte length of all records, each being 6 bytes of size, index and subindex plus
                // its data. For the first test's records with 4 and 1 data bytes, the length is (6
                // + 4) + (6 + 1) = 17.
                foreach (uint word in new uint[] { 2, 1, 0, 59, 0, 0, 36, 12, 0, 1, 48, (uint)records.Sum(r => 6 + r.Data.Length) })
                {
                    writer.Write(word);
                }

                foreach (var record in records)
                {
                    // The size field holds only the data length, as a 16-bit value, so record data
                    // must fit in 65535 bytes.
                    writer.Write((ushort)record.Data.Length);
                    writer.Write(record.Index);
                    writer.Write(record.SubIndex);
                    // The data goes in raw, in whatever byte order the caller produced, for
                    // example that of BitConverter.
                    writer.Write(record.Data);
                }

                return stream.ToArray();
            }
        }

        [Fact]
        public void UploadReadsTheParameterSetAndTheDeviceFilesAndWritesThemIntoADeviceApplicationFile()
        {
            var i950 = Device("1900#100000#5");
            var accelerationTime = Parameter(i950, 0x2917, 0, ItemDataType.Unsigned16);
            var maximumSpeed = Parameter(i950, 0x2916, 1, ItemDataType.Unsigned32);
            // Registering 8226/42 is what lets CanUploadDeviceApplication pass, as the third test
            // shows.
            Parameter(i950, 8226, 42, ItemDataType.Unsigned8);
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>())).Returns(new ReadOnlyCollection<IParameterValue>(new[]
            {
                Mock.Of<IParameterValue>(v => v.Parameter == accelerationTime && v.Value == (object)(ushort)20),
                Mock.Of<IParameterValue>(v => v.Parameter == maximumSpeed && v.Value == (object)1500u),
            }));
            // The file gives 0x2916/1 the value 3000, against 1500 in the uploaded set, and adds a
            // record for 0x4711/0 that the upload did not read.
            byte[] parameterSetFile = ParameterSetFile((0x2916, 1, BitConverter.GetBytes(3000u)), (0x4711, 0, new byte[] { 1 }));
            // Only PLC_0_0.pprm exists on the device; every other name answers false.
            DeviceFiles.Setup(f => f.FileExists(It.IsAny<IConnection>(), It.IsAny<string>())).Returns((IConnection c, string name) => Mock.Of<IResult<bool>>(r => r.ResultObject == (name == "PLC_0_0.pprm")));
            // ReadFile is set up only for that exact name.
            DeviceFiles.Setup(f => f.ReadFile(It.IsAny<IConnection>(), "PLC_0_0.pprm", It.IsAny<IProgress<Percentage>>())).Returns(Mock.Of<IResult<byte[]>>(r => r.ResultObject == parameterSetFile));
            var upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(i950);

            Assert.True(upload.CanUploadDeviceApplication(i950, out string info));
            var transfer = upload.GetDeviceApplicationUploadTransfer(i950);
            transfer.Execute(Mock.Of<ITransferMessageHandler>());
            Assert.Equal(TransferState.Successful, transfer.State);
            // SetWriteOptions gets this transfer, a list holding only it, and null, and returns
            // true; both file-writing tests call it before writing.
            Assert.True(upload.SetWriteOptions(transfer, new[] { transfer }, null));
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lda"));
            upload.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
            var application = builder.Open(file);
            Assert.Equal(AddressType.Index, application.Parameterset.AddressType);
            Assert.Equal("1900#100000#5", application.Parameterset.DeviceEncodedType);
            Assert.Equal((ushort)20, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 0x2917, 0).Value);
            // 3000 from the file wins over the uploaded 1500, while 0x2917/0, which is not in the
            // file, keeps its uploaded 20.
            Assert.Equal(3000u, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 0x2916, 1).Value);
            // The parameter set file itself is packed as the only load file.
            Assert.Equal(new[] { "PLC_0_0.pprm" }, builder.GetFiles(application, FileType.LoadFile).Select(f => f.FileName));
            file.Delete();
        }

        // An i900 with extended safety packs the files of its safety folder: the safety parameter file under the
        // loader's name, with the safety parameter set's version and CRC (read back with the parameter set), and the
        // password file, which the loader is told of.
        [Fact]
        public void ExtendedSafetyI900sPackTheirSafetyFilesWithTheParameterSetVersionAndCrc()
        {
            // Another encoded type with no 8226/42 registered; this test never calls
            // CanUploadDeviceApplication.
            var i950 = Device("1900#110000#5");
            var version = Parameter(i950, 8468, 1, ItemDataType.Unsigned32);
            var crc = Parameter(i950, 8468, 2, ItemDataType.Unsigned32);
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>())).Returns(new ReadOnlyCollection<IParameterValue>(new[]
            {
                Mock.Of<IParameterValue>(v => v.Parameter == version && v.Value == (object)10203u),
                Mock.Of<IParameterValue>(v => v.Parameter == crc && v.Value == (object)0xBEEFu),
            }));
            // The device's files by name; ParameterSetFile() with no records gives only the
            // header, with a length word of 0.
            var deviceFiles = new System.Collections.Generic.Dictionary<string, byte[]>
            {
                ["PLC_0_0.pprm"] = ParameterSetFile(),
                ["parSafety.i7psf"] = new byte[] { 1, 2, 3 },
                ["SafePWD.pwd"] = new byte[] { 4 },
            };
            // FileExists answers from the dictionary keys and ReadFile from its values, so only
            // these three names exist.
            DeviceFiles.Setup(f => f.FileExists(It.IsAny<IConnection>(), It.IsAny<string>())).Returns((IConnection c, string name) => Mock.Of<IResult<bool>>(r => r.ResultObject == deviceFiles.ContainsKey(name)));
            DeviceFiles.Setup(f => f.ReadFile(It.IsAny<IConnection>(), It.IsAny<string>(), It.IsAny<IProgress<Percentage>>())).Returns((IConnection c, string name, IProgress<Percentage> p) => Mock.Of<IResult<byte[]>>(r => r.ResultObject == deviceFiles[name]));
            var upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(i950);
            var transfer = upload.GetDeviceApplicationUploadTransfer(i950);
            transfer.Execute(Mock.Of<ITransferMessageHandler>());
            upload.SetWriteOptions(transfer, new[] { transfer }, null);
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lda"));
            upload.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
            var application = builder.Open(file);
            // OrderBy makes the check independent of file order; parSafety.i7psf appears under the
            // name SafetyParameters.bin.
            Assert.Equal(new[] { "SafePWD.pwd", "SafetyParameters.bin" }, builder.GetFiles(application, FileType.SafetyFile).Select(f => f.FileName).OrderBy(n => n));
            Assert.Equal("1.2", builder.GetSupplement(application, "SafetyParameters.bin", "ParametersetVersion"));
            // The CRC 0xBEEF is stored as eight upper-case hex digits with zero padding.
            Assert.Equal("0000BEEF", builder.GetSupplement(application, "SafetyParameters.bin", "SafetyParameterCrc"));
            file.Delete();
        }

        // Only i900 drives whose description holds the application credit parameter (8226.42) can upload.
        [Fact]
        public void OnlyI900DrivesWithTheApplicationParameterCanUpload()
        {
            // A new device whose description has no 8226/42 registered yet.
            var i950 = Device("1900#100000#6");
            var upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(i950);

            // The same upload object gives false and then true after the parameter is registered,
            // so the check looks the parameter up on every call.
            Assert.False(upload.CanUploadDeviceApplication(i950, out string info));
            Parameter(i950, 8226, 42, ItemDataType.Unsigned8);
            Assert.True(upload.CanUploadDeviceApplication(i950, out info));
            // A type outside the i900 family gets no upload from the manager.
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(Device("E84AVSCE")));
        }

        // A device without a parameter set upload fails the transfer with its reason.
        [Fact]
        public void ADeviceWithoutParameterSetUploadFailsTheTransfer()
        {
            var i950 = Device("1900#100000#7");
            // Overrides Device's setup for this device, so the strategy manager now returns null.
            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(i950)).Returns((IParameterSetUpload)null);
            // Constructed directly, bypassing the upload and the function strategy manager.
            var transfer = new DeviceApplicationUploadTransfer(i950);
            var handler = new Mock<ITransferMessageHandler>();

            transfer.Execute(handler.Object);

            Assert.Equal(TransferState.Failed, transfer.State);
            handler.Verify(h => h.NotifyError(transfer, "The device offers no parameter set upload."));
            // The handler is told the transfer finished even though it failed.
            handler.Verify(h => h.NotifyFinished(transfer));
        }
    }
}
