/*
 * Checks that the device scan of the final install jobs does not report a device folder as added
 * when the record file already lists it.
 */
using System.IO;
using Lanrovel.Setup.CliCaller;
using Lanrovel.Setup.Plcd.FinalJobs.CustomActions;
using Xunit;

namespace Setup.Tests
{
    public class FinalJobsTests
    {
        [Fact]
        public void ADeviceRecordedBeforeTheInstallIsNotTakenForAnAddedOne()
        {
            var root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            var devices = Path.Combine(root, "Devices");
            var record = Path.Combine(root, "InstalledDevices.txt");
            Directory.CreateDirectory(Path.Combine(devices, "4097", "0000 000a"));
            try
            {
                // DirectoryEntry builds the record row from the same two folder names created
                // above.
                File.WriteAllLines(record, new[] { new DirectoryEntry("4097", "0000 000a").FileRow });

                Assert.Empty(RemoveUnwantedDevicesAction.GetAddedDevices(new ConsoleLogger(), devices, record));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
