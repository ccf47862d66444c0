/*
 * Tests the device application upload the i400 add-in hands out, against mocks for the device's
 * strategy lookup and its parameter set upload. The static constructor registers, once per test
 * class, a description, a connection, an application identity and the strategy lookup. Upload ties
 * a fresh device to the shared upload strategy and fetches the upload strategy for it. One test
 * goes from a successful read to a written file read back by the builder; the other covers the
 * failure and abort paths of the transfer.
 */
using System;
using System.IO;
using DorsaVo;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Strategies;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.SystemFacade;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DeviceI400.Tests
{
    /// <summary>
    /// The i400 device application upload as the add-in's factory hands it out: the transfer reads the parameter set
    /// through the device's upload strategy (a Moq double standing in for the drive), and the upload writes it with
    /// identity, connection and loader configuration into a device application file through the real builder (439).
    /// </summary>
    public class Devicei400UploadTests
    {
        /// <summary>
        /// Shared by every test in the class, so each test sets up the calls it needs again; the
        /// latest setup wins.
        /// </summary>
        private static readonly Mock<IParameterSetUpload> UploadStrategy = new Mock<IParameterSetUpload>();
        private static readonly Mock<IDeviceStrategyManager> DeviceStrategies = new Mock<IDeviceStrategyManager>();

        static Devicei400UploadTests()
        {
            var lxd = new LXDDevice(new LXD());
            new LXDLanrovelSoftwareIdentification(new LXDIdentity(lxd)) { EncodedType = "IOFW52Ax", Version = "01.02.00.00" };
            // GetLxd matches any device, so every device in these tests gets this one description.
            SystemManager.RegisterInstance(Mock.Of<ILxdDescriptionManager>(m => m.GetLxd(It.IsAny<IDevice>()) == lxd));
            // Any element gets a connection with id Ethernet, the id the written file is checked
            // for.
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>(m => m.GetConnection(It.IsAny<Lanrovel.Model.ProjectManager.IConnectableElement>()) == Mock.Of<IConnection>(c => c.Id == "Ethernet" && c.Channel.Id == "192.168.0.0")));
            SystemManager.RegisterInstance(Mock.Of<IApplicationController>(a => a.ApplicationName == "Engineer" && a.ApplicationVersion == new Version(2, 1) && a.ApplicationDisplayName == "Engineer 2.1"));
            SystemManager.RegisterInstance(DeviceStrategies.Object);
        }

        private static IDevice Upload(string encodedType, out IDeviceApplicationUpload upload)
        {
            var device = DeviceSystem.Device(encodedType);
            // Through this setup the transfer finds the shared upload strategy for this device.
            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(device)).Returns(UploadStrategy.Object);
            upload = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(device);
            return device;
        }

        [Fact]
        public void UploadReadsTheParameterSetAndWritesItIntoADeviceApplicationFile()
        {
            var i400 = Upload("IOFW52Ax", out var upload);
            var acceleration = DeviceSystem.Parameter(i400, 0x2917, 0);
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            // The read returns a single value, the ushort 50 for 0x2917:0.
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>()))
                .Returns(new ReadOnlyCollection<IParameterValue>(new[] { Mock.Of<IParameterValue>(v => v.Parameter == acceleration && v.Value == (object)(ushort)50) }));

            // With an upload strategy in place, the upload is allowed and no info text is given.
            Assert.True(upload.CanUploadDeviceApplication(i400, out string info));
            Assert.Null(info);
            // Another device type gets no upload strategy from the factory.
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceApplicationUpload>(DeviceSystem.Device("E84AVSCE")));
            var transfer = upload.GetDeviceApplicationUploadTransfer(i400);
            var handler = new Mock<ITransferMessageHandler>();
            transfer.Execute(handler.Object);
            Assert.Equal(TransferState.Successful, transfer.State);
            // A successful transfer reports finished exactly once to its handler.
            handler.Verify(h => h.NotifyFinished(transfer), Times.Once);
            Assert.True(upload.SetWriteOptions(transfer, new[] { transfer }, null));

            // A random name in the temporary folder keeps runs from reusing the same file; the
            // file is deleted at the end.
            var file = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".lda"));
            upload.WriteDeviceApplicationFile(transfer, file);

            var builder = SystemManager.GetService<IDeviceApplicationBuilder>();
            // The file is opened again with the real builder, so the asserts check what was
            // actually written: encoded type, the uploaded value, the connection id and that motor
            // parameters are included.
            var application = builder.Open(file);
            Assert.Equal("IOFW52Ax", application.Parameterset.DeviceEncodedType);
            Assert.Equal((ushort)50, builder.ParametersetBuilder.GetParameterValue(application.Parameterset, 0x2917, 0).Value);
            Assert.Equal("Ethernet", builder.GetConnection(application).ConnectionId);
            Assert.False(builder.LoaderConfigurationBuilder.AreMotorParameterExcluded(application.LoaderConfiguration));
            file.Delete();
        }

        // A device without an upload strategy, or one whose strategy reports a parameter error, fails the transfer
        // with the reason; an abort during the upload cancels it.
        [Fact]
        public void TransferFailsWithoutStrategyOrOnReportedErrorsAndIsCancelledByAbort()
        {
            var i400 = Upload("IOFW52Bx", out var upload);
            var handler = new Mock<ITransferMessageHandler>();
            // The latest setup overrides the one Upload made, so this device has no upload
            // strategy.
            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(i400)).Returns((IParameterSetUpload)null);
            var noStrategy = upload.GetDeviceApplicationUploadTransfer(i400);
            noStrategy.Execute(handler.Object);
            Assert.Equal(TransferState.Failed, noStrategy.State);
            // Verify without a count passes if the call happened at least once.
            handler.Verify(h => h.NotifyError(noStrategy, "The device has no strategy to read its data."));

            DeviceStrategies.Setup(m => m.GetStrategy<IParameterSetUpload>(i400)).Returns(UploadStrategy.Object);
            UploadStrategy.Setup(s => s.HasParameterSetUpload).Returns(true);
            var speed = DeviceSystem.Parameter(i400, 0x2915, 0);
            // The callback reports an error for 0x2915:0 during the read, and the read then
            // returns nothing.
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>()))
                .Callback<IParameterSetTransferNotification>(n => n.NotifyError(Mock.Of<IParameterResult>(r => r.Parameter == speed && r.Error == (object)"timeout")))
                .Returns(new ReadOnlyCollection<IParameterValue>(new IParameterValue[0]));
            var failing = upload.GetDeviceApplicationUploadTransfer(i400);
            failing.Execute(handler.Object);
            Assert.Equal(TransferState.Failed, failing.State);
            // Each reported error reaches the handler as the parameter's id string, a colon and
            // the error, followed by a general failure message.
            handler.Verify(h => h.NotifyError(failing, speed.Id.IdString + ": timeout"));
            handler.Verify(h => h.NotifyError(failing, "Uploading the parameter set failed."));

            // Declared before the setup so the callback can abort the transfer created below while
            // that transfer's own upload is running.
            ITransfer aborted = null;
            UploadStrategy.Setup(s => s.UploadParameterSet(It.IsAny<IParameterSetTransferNotification>()))
                .Callback(() => aborted.Abort())
                .Returns(new ReadOnlyCollection<IParameterValue>(new IParameterValue[0]));
            aborted = upload.GetDeviceApplicationUploadTransfer(i400);
            aborted.Execute(handler.Object);
            Assert.Equal(TransferState.Aborted, aborted.State);
            // Aborting the transfer is passed on to the upload strategy.
            UploadStrategy.Verify(s => s.Abort());
        }
    }
}
