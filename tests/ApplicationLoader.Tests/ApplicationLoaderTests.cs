using System.IO;
using Lanrovel.ApplicationLoader;
using Lanrovel.ApplicationLoader.Resources;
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
            Lanrovel.Engineering.SystemManager.LoadImplementations(System.IO.Path.GetDirectoryName(typeof(ApplicationLoader.Tests.TestFolder).Assembly.Location), ex => { });
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ApplicationLoaderTry")).FullName;
            var good = Path.Combine(folder, "good.cmd");
            File.WriteAllText(good, "[COMMON]\r\nNumberOfDevices=1\r\n[DEVICE001]\r\nNodeAddress=EASY TCP/IP.1\r\nIP=127_0_0_1\r\nBinFile=app.bin\r\n");
            var mistake = Path.Combine(folder, "mistake.cmd");
            File.WriteAllText(mistake, "[COMMON]\r\nNumberOfDevices=0\r\n");
            var log = Path.Combine(folder, "try.log");

            using (var handler = new BatchHandler())
            {
                Assert.Equal(CommandReturnValues.InvalidArguments, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH" }));
                Assert.Equal(CommandReturnValues.IPAddressInvalid, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "-ethernet", "256.0.0.1", "data.gdc" }));

                // No channel publishes the server of the good file here, so its device is not found.
                Assert.Equal(CommandReturnValues.DeviceDoesnotExist, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH", good, log }));
                Assert.Equal(CommandReturnValues.NumberOfDevicesOutOfRange, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH", mistake, log }));
            }
        }

        // The window: Main opens on its first page, the device selection.
        [Fact]
        public void MainWindowOpensWithItsPages()
        {
            // Under the test host the exe's folder is the SDK's: the implementations lie beside the tests.
            Lanrovel.Engineering.SystemManager.LoadImplementations(System.IO.Path.GetDirectoryName(typeof(ApplicationLoader.Tests.TestFolder).Assembly.Location), ex => { });
            Lanrovel.Engineering.SystemManager.Startup();
            using (var main = new Main(null))
            {
                main.Show();
                Assert.Equal(3, main.Wizard.Navigation.Count);
                Assert.NotNull(main.Wizard.CurrentControl);
            }
        }
    }
}
