using System.IO;
using System.Linq;
using Lanrovel.ApplicationLoader;
using Lanrovel.ApplicationLoader.Resources;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Xunit;

namespace ApplicationLoader.Tests
{
    public class ApplicationLoaderTests
    {
        // The batch job: the command line as Program hands it over, then the command file. The
        // program loads the implementations beside its exe; here they stand beside the tests.
        [Fact]
        public void BatchRunsACommandFileToItsReturnCode()
        {
            TrySystem.Start();
            var folder = Path.Combine(Path.GetTempPath(), "ApplicationLoaderTry");
            var good = Path.Combine(folder, "good.cmd");
            File.WriteAllText(good, "[COMMON]\r\nNumberOfDevices=1\r\n[DEVICE001]\r\nNodeAddress=EASY TCP/IP.1\r\nIP=127_0_0_1\r\nBinFile=app.bin\r\n");
            var mistake = Path.Combine(folder, "mistake.cmd");
            File.WriteAllText(mistake, "[COMMON]\r\nNumberOfDevices=0\r\n");
            var simulation = Path.Combine(folder, "simulation.cmd");
            File.WriteAllText(simulation, "[COMMON]\r\nNumberOfDevices=1\r\n[DEVICE001]\r\nNodeAddress=Simulation.1\r\nBinFile=app.bin\r\n");
            var log = Path.Combine(folder, "try.log");

            using (var handler = new BatchHandler())
            {
                Assert.Equal(CommandReturnValues.InvalidArguments, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH" }));
                Assert.Equal(CommandReturnValues.IPAddressInvalid, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "-ethernet", "256.0.0.1", "data.gdc" }));

                // No channel publishes the server of the good file here, so its device is not found.
                Assert.Equal(CommandReturnValues.DeviceDoesnotExist, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH", good, log }));
                Assert.Equal(CommandReturnValues.NumberOfDevicesOutOfRange, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH", mistake, log }));

                // A command file names only the bus servers the loader knows; the simulation
                // adapter's channel is none of them.
                Assert.Equal(CommandReturnValues.UnknownCommunicationAddress, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH", simulation, log }));
            }
        }

        // The Ethernet command line builds a command file of one device; the batch reads each
        // of its device settings at index 0.
        [Fact]
        public void EthernetCommandLineGivesEverySettingOfItsDevice()
        {
            var cmdFile = new CmdFile(new BatchLineParserResult { Tag = "ETHERNET", Connection = "127.0.0.1", DataFile = "data.gdc" });

            Assert.True(cmdFile.Check);
            Assert.Equal(0, cmdFile.RebootAfterDownload[0]);
            Assert.Equal(0, cmdFile.DisablePdbIdCheck[0]);
        }

        // The window: Main opens on its first page, the device selection, which identifies the
        // devices behind the channels of the adapters the loader registered. The simulated device
        // answers its type, so the description of the folder names it, and the application logic
        // creates it.
        [Fact]
        public void MainWindowOpensWithItsPagesAndFindsTheSimulatedDevice()
        {
            TrySystem.Start();
            using (var main = new Main(null))
            {
                main.Show();
                Assert.Equal(3, main.Wizard.Navigation.Count);
                var page = Assert.IsType<DeviceSelectionControl>(main.Wizard.CurrentControl);
                Assert.Empty(page.Devices);

                TrySystem.SimulateDevices();
                page.Search();
                var found = Assert.Single(page.Devices);
                Assert.Equal("1", found.Value.Id);
                Assert.Equal("Simulation", found.Value.Channel.Name);
                Assert.Equal("IOFW5TRY", SystemManager.GetService<IDescriptionManager>().GetDescription(found.Key).Identity.EncodedType);
            }
        }

        // The window's download: the simulated device chosen on the first page, a program bin
        // file read by the application data provider on the second; the third page starts its
        // transfer through the data transfer manager and shows the outcome.
        [Fact]
        public void MainWindowDownloadsAProgramBinFileToTheSimulatedDevice()
        {
            TrySystem.Start();
            var bin = Path.Combine(Path.GetTempPath(), "ApplicationLoaderTry", "Conveyor.bin");
            File.WriteAllBytes(bin, new byte[] { 1, 2, 3 });
            using (var main = new Main(null))
            {
                var download = Download(main, bin, out _);

                // The transfer ran on the device; the program bin file service refused it by its
                // own check, for the try device's family ships no download strategy for bin files.
                Assert.True(download.ErrorDuringDownload);
                Assert.Equal(new[] { "The device has no strategy to download a program bin file.", Texts.Error_Unknown }, download.Messages);
            }
        }

        // A parameter file (TryData/Conveyor.gdc) on the same way: read and evaluated against the
        // device by the parameter file manager; for the try device's type (IOFW5..., an inverter)
        // the loader hands the writable values to the parameter set download, whose strategy the
        // description names. The code 9999 the device lacks is left out, and the download succeeds.
        [Fact]
        public void MainWindowDownloadsAParameterFileToTheSimulatedDevice()
        {
            TrySystem.Start();
            using (var main = new Main(null))
            {
                var download = Download(main, Path.Combine(TrySystem.TryData, "Conveyor.gdc"), out IDevice device);

                Assert.False(download.ErrorDuringDownload);
                Assert.Equal(new[] { Texts.Info_ApplicationDownload_Success }, download.Messages);
                var parameters = SystemManager.GetService<IParameterManager>();
                Assert.Equal(1200, parameters.Read(parameters.GetParameter(device, new CodeId(11))).ParameterValue.DeviceValue);
                Assert.Equal((ushort)25, parameters.Read(parameters.GetParameter(device, new CodeId(12))).ParameterValue.DeviceValue);
            }
        }

        // Main's wizard: the simulated device chosen on the first page, the file on the second;
        // the third page starts the download, which ends with the process's outcome.
        private static DownloadControl Download(Main main, string file, out IDevice device)
        {
            main.Show();
            TrySystem.SimulateDevices();
            var devices = Assert.IsType<DeviceSelectionControl>(main.Wizard.CurrentControl);
            devices.Search();
            devices.Select(0);
            device = devices.Devices.First().Key;
            Main.Controller.Next();
            Assert.IsType<FileSelectionControl>(main.Wizard.CurrentControl).LoadFiles(new[] { file });
            Main.Controller.Next();

            var download = Assert.IsType<DownloadControl>(main.Wizard.CurrentControl);
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (!Snapshot(download).Any(m => m == Texts.Error_Unknown || m == Texts.Info_ApplicationDownload_Success) && watch.ElapsedMilliseconds < 10000)
            {
                System.Windows.Forms.Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }

            return download;
        }

        // The transfer thread adds messages while the test polls them; a read that meets an add is tried again.
        private static string[] Snapshot(DownloadControl download)
        {
            while (true)
            {
                try { return download.Messages.ToArray(); }
                catch (System.InvalidOperationException) { }
            }
        }
    }
}
