/*
 * Runs project file downloads through the module that TransferEnvironment loads, with
 * FilesDownload acting as the device side. FilesDownload records the bytes it receives, the
 * application number and a DeviceLog entry, and it can refuse with an error code. Prepare asks the
 * service for a transfer, sets its start and stop options, and attaches a three-byte temp file
 * with application number 7. The tests run the transfer through TransferEnvironment, then check
 * its state, the handler's messages and errors, and the order of the shared DeviceLog.
 */
using System;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Strategies;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.SystemFacade;
using Lanrovel.Gui.DataTransfer;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Transfer.Tests
{
    public class LorlatixFilesTransferTests
    {
        /// <summary>The device side of a project files download: it takes the file's bytes.</summary>
        private class FilesDownload : ILorlatixFilesDownload
        {
            /// <summary>
            /// Capability answers the module can read from the device's strategy; the first test
            /// asserts the first two through the service.
            /// </summary>
            public bool HasLorlatixProjectFilesDownload => true;
            public NonBusServerCommunication TypeOfDownloadCommunication => NonBusServerCommunication.ApplicationNumber;
            public bool DontSaveParameterSetAfterDownload => false;
            public bool SupportsDeviceApplicationDownloadInEasyStarter => false;
            /// <summary>
            /// Public so a test can make the device refuse; true by default.
            /// </summary>
            public bool Accepts = true;
            public byte[] Received;
            public uint ApplicationNumber;

            public bool DownloadLorlatixProjectFiles(IApplicationDataFile applicationDataFile, ILorlatixProjectsFilesDownloadParameter parameter, ILorlatixProjectsFilesTransferNotification notification)
            {
                // The file is read when the download runs, so it holds the bytes TryFile wrote
                // during Prepare.
                Received = File.ReadAllBytes(applicationDataFile.FullFileName);
                ApplicationNumber = parameter.ApplicationNumber;
                // Logged before acceptance is checked, so a refused download still appears first
                // in DeviceLog.
                TransferEnvironment.DeviceLog.Add("download " + Path.GetFileName(applicationDataFile.FullFileName));
                if (!Accepts)
                {
                    // 0xC70A is 50954 in decimal, which is the text the refused run's handler
                    // lists as its error.
                    notification.NotifyError(0xC70Au);
                }

                return Accepts;
            }

            public void Abort() { }

            /// <summary>
            /// Sends a fixed message to the transfer's handler; the successful test finds it as the
            /// only entry in handler.Messages.
            /// </summary>
            public void PostTransferAction(ITransfer transfer, ITransferMessageHandler messageHandler) => messageHandler.NotifyMessage(transfer, "reconnect");

            public bool SaveParameterSetAvailable(IDevice device) => true;

            public bool OfferToEnableController(IDevice device) => true;
        }

        private static IApplicationDataFile TryFile()
        {
            // A fixed path under the temp folder: each call overwrites it with the same three
            // bytes, and CreateDirectory does nothing when the folder already exists.
            var file = Path.Combine(Path.GetTempPath(), "TransferTry", "app.lpk");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[] { 5, 6, 7 });
            var dataFile = new Mock<IApplicationDataFile>();
            dataFile.Setup(f => f.FullFileName).Returns(file);
            return dataFile.Object;
        }

        private static ILorlatixProjectsFilesDownloadTransfer Prepare(ILorlatixProjectFilesDownload download, IDevice device)
        {
            var transfer = download.GetLorlatixProjectFilesDownloadTransfer(device);
            download.SetStartStopOptions(transfer, false, false, true, true);
            // Attaches the temp file and application number 7, which the strategy reports back as
            // ApplicationNumber.
            download.SetValuesToDownload(transfer, TryFile(), new LorlatixProjectsFilesDownloadParameter(7));
            return transfer;
        }

        // The loader's device application job: the module's service hands out the transfer, which the
        // loader wraps as a device application download; the files go to the device with their
        // application number, the device is started, and the strategy's post action reaches the handler.
        [Fact]
        public void ProjectFilesGoToTheDeviceThroughTheLoadedModule()
        {
            TransferEnvironment.Start();
            var download = SystemManager.GetService<ILorlatixProjectFilesDownload>();
            var strategy = new FilesDownload();
            var device = TransferEnvironment.CreateDevice(strategy);
            Assert.True(download.HasLorlatixProjectFilesDownload(device));
            Assert.Equal(NonBusServerCommunication.ApplicationNumber, download.NonBusServerCommunicationType(device));

            var transfer = Prepare(download, device);
            // The transfer runs wrapped as a device application download.
            var handler = TransferEnvironment.Run(new DownloadDeviceApplicationTransfer(transfer));

            Assert.True(handler.Successful);
            Assert.Equal(TransferState.Successful, transfer.State);
            Assert.Equal(new byte[] { 5, 6, 7 }, strategy.Received);
            Assert.Equal(7u, strategy.ApplicationNumber);
            // The device log shows the download first, followed by the application and controller
            // entries.
            Assert.Equal(new[] { "download app.lpk", "application Running", "controller Enabled" }, TransferEnvironment.DeviceLog);
            Assert.Equal(new[] { "reconnect" }, handler.Messages);
        }

        // A device without the strategy fails untouched; a download the device refuses reports its
        // error code, fails and still starts the device; an abort before the run changes nothing.
        [Fact]
        public void RefusedProjectFilesTransfersFail()
        {
            TransferEnvironment.Start();
            var download = SystemManager.GetService<ILorlatixProjectFilesDownload>();

            // A device created without a strategy: the run fails and nothing reaches the device
            // log.
            var none = Prepare(download, TransferEnvironment.CreateDevice());
            Assert.False(TransferEnvironment.Run(none).Successful);
            Assert.Equal(TransferState.Failed, none.State);
            Assert.Empty(TransferEnvironment.DeviceLog);

            var transfer = Prepare(download, TransferEnvironment.CreateDevice(new FilesDownload { Accepts = false }));
            // Aborting before the run leaves the state at Initialized, and the run that follows
            // still downloads.
            transfer.Abort();
            Assert.Equal(TransferState.Initialized, transfer.State);
            var refused = TransferEnvironment.Run(transfer);
            Assert.False(refused.Successful);
            Assert.Equal(new[] { "50954" }, refused.Errors);
            Assert.Equal(TransferState.Failed, transfer.State);
            Assert.Equal(new[] { "download app.lpk", "application Running", "controller Enabled" }, TransferEnvironment.DeviceLog);
            // After the run the transfer accepts no new values: SetValuesToDownload throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => download.SetValuesToDownload(transfer, TryFile(), new LorlatixProjectsFilesDownloadParameter(7)));
        }
    }
}
