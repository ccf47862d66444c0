using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Setup.Tests
{
    public class BootstrapperTests
    {
        /// <summary>Each bootstrapper program, started quietly by the bundle host stand-in on the try bundle beside it.</summary>
        [Theory]
        [InlineData("Lanrovel.Setup.Bootstrapper.exe")]
        [InlineData("Lanrovel.Setup.BootstrapperV5.exe")]
        public void BootstrapperInstallsTheTryBundleQuietly(string program)
        {
            var debugLog = Path.Combine(Path.GetTempPath(), "SetupDebugLog.txt");
            File.Delete(debugLog);
            var start = new ProcessStartInfo("mono", $"\"{Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program)}\" -quiet")
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };

            using (var process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(120000));
                Assert.Equal(0, process.ExitCode);
            }

            // Both packages of the try bundle are installed: the log's last step lists them.
            var log = File.ReadAllText(debugLog);
            Assert.Contains("OnStep6InstallationDone", log);
            var done = log.Substring(log.IndexOf("OnStep6InstallationDone"));
            Assert.Contains("PACKAGE DisplayName:\tTools for the try", done);
            Assert.Contains("PACKAGE DisplayName:\tHelp for the try", done);
        }
    }
}
