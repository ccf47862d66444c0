/*
 * Drives the program bin file download service end to end. Each test starts the shared
 * environment, gets the service and builds a device whose strategy list holds a BinDownload
 * double. It then prepares a transfer with Prepare and runs it through TransferEnvironment.Run.
 * The double records the bytes it was sent, writes to the shared DeviceLog and can raise an abort
 * or an error mid-download. That lets the tests check the transfer state, the handler's messages
 * and errors, and the order of the stop, download and restart steps in the log.
 */
using System;
using System.IO;
using Lanrovel.Engineering;
using Lanrovel.Engineering.DataTransferManager.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Model;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.SystemFacade;
using Xunit;
using Strategy = Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Strategies.IProgramBinFileDownload;

namespace Transfer.Tests
{
    public class ProgramBinFileTransferTests
    {
        /// <summary>The device side of a bin file download: it takes the file's bytes.</summary>
        private class BinDownload : Strategy
        {
            /// <summary>
            /// Settable, unlike the other capability flags, so a test can build a device whose
            /// strategy exists but offers no bin download.
            /// </summary>
            public bool HasProgramBinFileDownload { get; set; } = true;
            public bool HasCurveDataSupport => true;
            public bool HasSecondFlash => false;
            /// <summary>
            /// When false, the download reports an error code and returns false, which makes the
            /// transfer fail.
            /// </summary>
            public bool Accepts = true;
            /// <summary>
            /// When true, the transfer is aborted from inside the download call, after the bytes
            /// were taken.
            /// </summary>
            public bool AbortedMeanwhile;
            /// <summary>
            /// Stays null until a download runs; then holds the whole file read from the path the
            /// transfer passed.
            /// </summary>
            public byte[] Received;

            public bool DownloadProgramBinFile(string programBinFile, string applicationDataLC9File, IProgramBinFileTransferNotification notification)
            {
                // The second file argument is ignored; only the bin file's bytes are read.
                Received = File.ReadAllBytes(programBinFile);
                TransferEnvironment.DeviceLog.Add("download " + Path.GetFileName(programBinFile));
                // A single progress step at full length, 4 of 4 for the test file; the handler
                // keeps its message, which the first test expects as its only message.
                notification.NotifyProgress(Received.Length, Received.Length, "written");
                if (AbortedMeanwhile)
                {
                    // The cast requires the notification object to also be the transfer; Abort
                    // runs on another thread and Join waits for it, so the abort has taken effect
                    // before the download returns.
                    var aborter = new System.Threading.Thread(((ITransfer)notification).Abort);
                    aborter.Start();
                    aborter.Join();
                }
                if (!Accepts)
                {
                    // The test for a refusing device expects this code in the handler's errors as
                    // its decimal text "50954".
                    notification.NotifyError(0xC70Au);
                }

                return Accepts;
            }

            public void Abort() { }
        }

        private static string TryFile()
        {
            // A fixed path under the temp folder, so every call overwrites the same app.bin with
            // the bytes 1, 2, 3, 4, and the device log names it "download app.bin".
            var file = Path.Combine(Path.GetTempPath(), "TransferTry", "app.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[] { 1, 2, 3, 4 });
            return file;
        }

        /// <summary>
        /// Steps run in this order: the transfer is made for the device, all four start/stop
        /// options are switched on, then the bin file is set with no second file.
        /// </summary>
        private static IProgramBinFileDownloadTransfer Prepare(IProgramBinFileDownload download, Lanrovel.Model.Device.IDevice device, string file)
        {
            var transfer = download.GetProgramBinFileDownloadTransfer(device);
            download.SetStartStopOptions(transfer, true, true, true, true);
            download.SetValuesToDownload(transfer, file, null);
            return transfer;
        }

        // The loader's bin file job: the module the program loads hands out the download service, whose
        // transfer stops the device, sends the file and brings the device back, on the data transfer manager.
        [Fact]
        public void BinFileGoesToTheDeviceThroughTheLoadedModule()
        {
            TransferEnvironment.Start();
            var download = SystemManager.GetService<IProgramBinFileDownload>();
            var strategy = new BinDownload();
            var device = TransferEnvironment.CreateDevice(strategy);
            // True only because the strategy manager hands this device the BinDownload it was
            // created with.
            Assert.True(download.HasProgramBinFileDownload(device));

            var transfer = Prepare(download, device, TryFile());
            var handler = TransferEnvironment.Run(transfer);

            Assert.True(handler.Successful);
            Assert.Equal(TransferState.Successful, transfer.State);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, strategy.Received);
            // With all start/stop options on, the device is inhibited and stopped before the
            // download and brought back in reverse order after it.
            Assert.Equal(new[] { "controller Inhibit", "application Stopped", "download app.bin", "application Running", "controller Enabled" }, TransferEnvironment.DeviceLog);
            Assert.Equal(new[] { "written" }, handler.Messages);
            Assert.Empty(handler.Errors);
        }

        // The user aborts while the device takes the file: the transfer ends as aborted, not successful.
        [Fact]
        public void AbortDuringTheDownloadIsReportedAsAborted()
        {
            TransferEnvironment.Start();
            var download = SystemManager.GetService<IProgramBinFileDownload>();
            var transfer = Prepare(download, TransferEnvironment.CreateDevice(new BinDownload { AbortedMeanwhile = true }), TryFile());

            Assert.False(TransferEnvironment.Run(transfer).Successful);
            Assert.Equal(TransferState.Aborted, transfer.State);
        }

        // A device without the strategy, or whose strategy has no bin download, is refused with its own
        // message and sent nothing; a download the device refuses still brings the device back.
        [Fact]
        public void RefusedBinFileTransfersReportWhyAndFail()
        {
            TransferEnvironment.Start();
            var download = SystemManager.GetService<IProgramBinFileDownload>();
            var file = TryFile();

            // Created with no strategies, so the strategy manager returns null for any strategy
            // asked of it.
            var none = TransferEnvironment.CreateDevice();
            Assert.False(download.HasProgramBinFileDownload(none));
            var noStrategy = TransferEnvironment.Run(Prepare(download, none, file));
            var unsupported = TransferEnvironment.Run(Prepare(download, TransferEnvironment.CreateDevice(new BinDownload { HasProgramBinFileDownload = false }), file));
            Assert.False(noStrategy.Successful);
            Assert.False(unsupported.Successful);
            Assert.NotEqual(noStrategy.Errors[0], unsupported.Errors[0]);
            // Run clears the log at its start, so this checks only the unsupported device's run.
            Assert.Empty(TransferEnvironment.DeviceLog);

            var refusing = new BinDownload { Accepts = false };
            var transfer = Prepare(download, TransferEnvironment.CreateDevice(refusing), file);
            var refused = TransferEnvironment.Run(transfer);
            Assert.False(refused.Successful);
            Assert.Equal(new[] { "50954" }, refused.Errors);
            Assert.Equal(TransferState.Failed, transfer.State);
            // Even after the refusal, the last device step is enabling the controller again.
            Assert.Equal("controller Enabled", TransferEnvironment.DeviceLog[TransferEnvironment.DeviceLog.Count - 1]);

            // Files are fixed once the transfer ran, and a transfer without any file is not set up.
            Assert.Throws<InvalidOperationException>(() => download.SetValuesToDownload(transfer, file, null));
            // A fresh transfer for the device without strategies, with a null bin file path and an
            // empty second file.
            Assert.Throws<ArgumentNullException>(() => download.SetValuesToDownload(download.GetProgramBinFileDownloadTransfer(none), null, ""));
        }
    }
}
