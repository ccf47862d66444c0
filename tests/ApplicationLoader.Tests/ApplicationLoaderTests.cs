using System.IO;
using Lanrovel.ApplicationLoader;
using Lanrovel.ApplicationLoader.Resources;
using Xunit;

namespace ApplicationLoader.Tests
{
    public class ApplicationLoaderTests
    {
        // The batch job: the command line as Program hands it over, then the command file, each
        // mistake ending in its code from CommandReturnValues.
        [Fact]
        public void BatchCallsWithMistakesEndInTheirReturnCodes()
        {
            using (var handler = new BatchHandler())
            {
                Assert.Equal(CommandReturnValues.InvalidArguments, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "/BATCH" }));
                Assert.Equal(CommandReturnValues.IPAddressInvalid, handler.Run(new[] { "Lanrovel.ApplicationLoader.exe", "-ethernet", "256.0.0.1", "data.gdc" }));
            }

            var file = Path.Combine(Path.GetTempPath(), "ApplicationLoaderTry.cmd");
            File.WriteAllText(file, "[COMMON]\r\nNumberOfDevices=0\r\n");
            var cmdFile = new CmdFile(new FileInfo(file));
            Assert.False(cmdFile.Check);
            Assert.Equal(CommandReturnValues.NumberOfDevicesOutOfRange, cmdFile.Error);
        }

        // The window: Main opens on its first page, the device selection.
        [Fact]
        public void MainWindowOpensWithItsPages()
        {
            using (var main = new Main(null))
            {
                main.Show();
                Assert.Equal(3, main.Wizard.Navigation.Count);
                Assert.NotNull(main.Wizard.CurrentControl);
            }
        }
    }
}
