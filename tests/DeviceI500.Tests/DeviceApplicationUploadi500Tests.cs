/*
 * Runs the i500 device application upload end to end against Moq objects registered in the static
 * SystemManager. Each device gets its own description and upload strategy setups. The factory, or
 * a directly built upload, decides whether the device qualifies and which transfer it gets. The
 * transfer pulls parameter values from the upload strategy, and the upload writes them into a
 * temporary .lda file that the real builder reopens for checking. The Moq objects are static and
 * shared by every test, so each test makes setups for its own new device object; where two setups
 * match one call, Moq uses the later one.
 */
using System;
using System.IO;
using DorsaVo;
using Lanrovel.AddIn.Devicei500.FunctionExtensions.DeviceApplicationUpload;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Implementations.DeviceApplicationBuilder;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceI500.Tests
{
    /// <summary>
    /// The i500 device application upload as the i500 function strategy factory (132) hands it out: the transfer
    /// reads the parameter set through the device's upload strategy (a Moq double standing in for the drive), and the
    /// upload writes it, index addressed, into a device application file through the real builder (439).
    /// </summary>
    public class DeviceApplicationUploadi500Tests
    {
        /// <summary>
        /// Static so that the registrations made once in the static constructor and the setups made
        /// in each test reach the same objects; every Device call adds a GetDescription setup keyed
        /// to that device object.
        /// </summary>
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();
        /// <summary>
        /// One upload strategy for all devices; each test replaces its HasParameterSetUpload and
        /// UploadParameterSet setups before it runs a transfer.
        /// </summary>
        private static readonly Mock<IParameterSetUpload> UploadStrategy = new Mock<IParameterSetUpload>();
        private static readonly Mock<IDeviceStrategyManager> DeviceStrategies = new Mock<IDeviceStrategyManager>();
        private static readonly Mock<IConnectionManager> Connections = new Mock<IConnectionManager>();
        private static readonly Mock<IDeviceApplicationManager> Applications = new Mock<IDeviceApplicationManager>();

        /// <summary>
        /// Runs once before the first test; the builder module is added before Startup, and that is
        /// how the test later resolves a real IDeviceApplicationBuilder.
        /// </summary>
        static DeviceApplicationUploadi500Tests()
        {
            SystemManager.Initialize().Add(new DeviceApplicationBuilderModule());
            SystemManager.Startup();
            var lxd = new LXDDevice(new LXD());
            // The identification is created on the identity of the LXD and not kept in a variable;
            // its encoded type matches the device of the first test.
            new LXDLanrovelSoftwareIdentification(new LXDIdentity(lxd)) { EncodedType = "IOFW51AT10", Version = "02.01.00.00" };
            SystemManager.RegisterInstance(Descriptions.Object);
            // Every device, whatever it is, resolves to this one LXD.
            SystemManager.RegisterInstance(Mock.Of<ILxdDescriptionManager>(m => m.GetLxd(It.IsAny<IDevice>()) == lxd));
            // Catch-all connection for any connectable element, with Id and channel Id set through
            // Moq's recursive property setup; the first test reads the channel Id back from the
            // written file, and the Motec test overrides this setup for its own device.
            Connections.Setup(m => m.GetConnection(It.IsAny<Lanrovel.Model.ProjectManager.IConnectableElement>())).Returns(Mock.Of<IConnection>(c => c.Id == "Ethernet" && c.Channel.Id == "192.168.0.0"));
            SystemManager.RegisterInstance(Connections.Object);
            SystemManager.RegisterInstance(Applications.Object);
            SystemManager.RegisterInstance(Mock.Of<IApplicationController>(a => a.ApplicationName == "Engineer" && a.ApplicationVersion == new Version(2, 1) && a.ApplicationDisplayName == "Engineer 2.1"));
            SystemManager.RegisterInstance(DeviceStrategies.Object);
        }

        /// <summary>
        /// Builds a new device object and keys its description and its upload strategy to it; the
        /// version goes through new Version, so it must parse, for example "4.1".
        /// </summary>
        private static IDevice Device(string encodedType, string version = "2.1")
        {
            var device = Mock.Of<IDevice>();
            Descriptions.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType && d.Identity.Version == new Version(version)));
            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(device)).Returns(UploadStrategy.Object);
            return device;
        }

        /// <summary>
        /// The parameter's ValueDataType is the runtime type of the value: (ushort)50 gives UInt16
        /// and 1500u gives UInt32. The asserts compare boxed values, so the casts used in the calls
        /// must match the casts used when reading the values back.
        /// </summary>
        private static IParameterValue Value(int index, int subIndex, object value) =>
            Mock.Of<IParameterValue>(v => v.Value == value && v.Parameter == Mock.Of<IIndexParameter>(p => p.Index == index && p.SubIndex == subIndex && p.Id == new IndexId(index, subIndex) && p.ValueDataType == value.GetType()));

        [Fact]
        public void UploadReadsTheParameterSetAndWritesItIndexAddressedIntoADeviceApplicationFile()
        {
            var i550 = Device("IOFW51AT10");
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>()))
                .Returns(new ReadOnlyCollection<IParameterValue>(new[] { Value(0x2915, 0, (ushort)50), Value(0x2916, 1, 1500u) }));
            // The factory picks the upload from the device's description; the IsType check below
            // shows this device gets the standard transfer.
            var upload = new FunctionStrategyFactoryI500().GetFunctionStrategy<IDeviceApplicationUpload>(i550);

            // info is not checked here; the second test shows it stays null when a device
            // qualifies.
            Assert.True(upload.CanUploadDeviceApplication(i550, out string info));
            var transfer = upload.GetDeviceApplicationUploadTransfer(i550);
            Assert.IsType<DeviceApplicationUploadTransfer>(transfer);
            // Execute calls the upload strategy set up above; the handler's notifications are not
            // checked in this test.
            transfer.Execute(Mock.Of<ITransferMessageHandler>());
            Assert.Equal(TransferState.Successful, transfer.State);

            // A random name in the temp folder keeps runs from clashing, and the .lda extension is
            // added to it.
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lda"));
            upload.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
            var application = builder.Open(file);
            // Both values come back under their index and subindex with their original types, and
            // the channel Id is the one registered in the static constructor.
            Assert.Equal(AddressType.Index, application.Parameterset.AddressType);
            Assert.Equal("IOFW51AT10", application.Parameterset.DeviceEncodedType);
            Assert.Equal((ushort)50, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 0x2915, 0).Value);
            Assert.Equal(1500u, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 0x2916, 1).Value);
            Assert.Equal("192.168.0.0", builder.GetConnection(application).ChannelId);
            file.Delete();
        }

        // Only i500 cabinet and Protec drives can upload; the factory hands the upload to the i500 family alone.
        [Fact]
        public void OnlyI500CabinetAndProtecDrivesCanUpload()
        {
            // Built directly rather than through the factory, so only CanUploadDeviceApplication
            // decides here.
            var upload = new DeviceApplicationUpload();

            // A qualifying type leaves info null, and the same instance refuses the other i500
            // type code.
            Assert.True(upload.CanUploadDeviceApplication(Device("IOFW55AP10"), out string info));
            Assert.Null(info);
            Assert.False(upload.CanUploadDeviceApplication(Device("IOFW52AP10"), out info));
            // For a type outside the i500 family, the factory returns no upload at all.
            Assert.Null(new FunctionStrategyFactoryI500().GetFunctionStrategy<IDeviceApplicationUpload>(Device("E84AVSCE")));
        }

        // A strategy that reports a parameter error fails the transfer with the parameter and the reason.
        [Fact]
        public void ReportedParameterErrorsFailTheTransfer()
        {
            var i510 = Device("IOFW50AT10");
            // Only the parameter is kept, as the parameter the reported error names; its Id is
            // IndexId(0x2915, 0).
            var speed = Value(0x2915, 0, (ushort)1).Parameter;
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            // The callback runs when the transfer calls the strategy and reports the error through
            // the notification object the transfer passed in; the strategy then returns an empty
            // set.
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>()))
                .Callback<IParameterSetTransferNotification>(n => n.NotifyError(Mock.Of<IParameterResult>(r => r.Parameter == speed && r.Error == (object)"timeout")))
                .Returns(new ReadOnlyCollection<IParameterValue>(new IParameterValue[0]));
            // Constructed directly with the device, bypassing both the upload and the factory.
            var transfer = new DeviceApplicationUploadTransfer(i510);
            var handler = new Mock<ITransferMessageHandler>();

            transfer.Execute(handler.Object);

            Assert.Equal(TransferState.Failed, transfer.State);
            // Two errors reach the handler: one for each reported parameter, formed as its
            // IdString, a colon and the reason, and one for the upload as a whole.
            handler.Verify(h => h.NotifyError(transfer, speed.Id.IdString + ": timeout"));
            handler.Verify(h => h.NotifyError(transfer, "Uploading the parameter set failed."));
        }

        // A Motec drive gets the extended upload (user data, IO-Link and PLC files besides the parameters) where the
        // device application manager supports it, the connection's channel transfers files and the drive's firmware
        // is the description's version (its revision aside); otherwise the standard upload.
        [Fact]
        public void MotecDrivesWithMatchingFirmwareOnAFileTransferChannelGetTheExtendedUpload()
        {
            // The description's version is 4.1; the drive's firmware is compared with it below.
            var motec = Device("IOFW67AT10", "4.1");
            // Stays true for the whole test, so only the channel and the firmware vary.
            Applications.Setup(m => m.ExtendedUploadOfDeviceApplicationIsSupported(motec)).Returns(true);
            // This device-specific setup comes after the catch-all setup and so wins for this
            // device; the test treats its GUID channel id as one that transfers files.
            Connections.Setup(m => m.GetConnection(motec)).Returns(Mock.Of<IConnection>(c => c.Channel.Id == "{BEFE7F49-8639-4348-9156-5BD41CA3ED25}"));
            // A separate Moq object, so that OnlineSoftwareVersion can be changed between calls on
            // the same upload.
            var identification = new Mock<Lanrovel.Model.Device.Identification.IIdentificationResult>();
            Connections.Setup(m => m.GetIdentificationResult(motec)).Returns(identification.Object);
            var upload = new FunctionStrategyFactoryI500().GetFunctionStrategy<IDeviceApplicationUpload>(motec);

            identification.Setup(r => r.OnlineSoftwareVersion).Returns(new Version(4, 1, 0, 7));
            Assert.IsType<ExtendedUploadTransfer>(upload.GetDeviceApplicationUploadTransfer(motec));
            identification.Setup(r => r.OnlineSoftwareVersion).Returns(new Version(4, 2));
            Assert.IsType<DeviceApplicationUploadTransfer>(upload.GetDeviceApplicationUploadTransfer(motec));
            // With matching firmware 4.1 but the connection back on the Ethernet channel Id, the
            // standard transfer is chosen; the upload reads the connection and the version again
            // on each call.
            Connections.Setup(m => m.GetConnection(motec)).Returns(Mock.Of<IConnection>(c => c.Channel.Id == "192.168.0.0"));
            identification.Setup(r => r.OnlineSoftwareVersion).Returns(new Version(4, 1));
            Assert.IsType<DeviceApplicationUploadTransfer>(upload.GetDeviceApplicationUploadTransfer(motec));
        }
    }
}
