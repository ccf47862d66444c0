using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Implementations.Firmware;
using Lanrovel.OSLoader;
using Xunit;

namespace OSLoader.Tests
{
    public class OSLoaderTests
    {
        private static readonly string Folder = Path.GetDirectoryName(typeof(OSLoaderTests).Assembly.Location);

        // The tests begin behind Program's customization check: the main form is created as
        // Program creates it, with the implementations beside the tests.
        private static Main OpenMain()
        {
            SystemManager.LoadImplementations(Folder, ex => { });
            TryCustomization.Register();
            return new Main();
        }

        private static FirmwareBase Firmware()
        {
            var file = Path.Combine(Path.GetTempPath(), "OSLoaderTry.lfw");
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            return new FirmwareBase { FullFileName = file, ProductFamily = "Simulation", ProductName = "Simulated device" };
        }

        // The wizard: it opens on the firmware selection, the preparation page takes the channel
        // and address of the simulated device, and the connection page connects and downloads by
        // the device's file transfer. The simulated device does not implement writing a file, so
        // the download ends with its answer.
        [Fact]
        public void WizardStepsToTheDownloadWhichEndsWithTheSimulatedDevicesAnswer()
        {
            using (var main = OpenMain())
            {
                main.Show();
                Assert.IsType<SelectFirmwareControl>(main.Entries[0].WizardControl);
                Assert.Equal(0, main.Wizard.NavigationIndex);
                Assert.False(main.Wizard.NextEnabled);

                var firmwarePage = (FwTree)main.Entries[0];
                firmwarePage.Firmware = Firmware();
                firmwarePage.DownloadConnection = "SoltanoEthernet";
                Main.Controller.Next();
                Assert.Equal(1, main.Wizard.NavigationIndex);

                var preparation = (PreparationControl)main.Entries[1].WizardControl;
                var row = preparation.Controls.OfType<System.Windows.Forms.DataGridView>().Single().Rows[0];
                Assert.Equal("Simulation", row.Cells[0].Value);
                Assert.False(main.Wizard.NextEnabled);
                row.Cells[1].Value = "SimulatedDevice";
                Assert.True(main.Wizard.NextEnabled);

                Main.Controller.Next();
                Assert.Equal(2, main.Wizard.NavigationIndex);
                var connect = (ConnectDeviceControl)main.Entries[2].WizardControl;
                var messages = connect.Messages.Cast<string>().ToList();
                Assert.Equal("Connected to SimulatedDevice on Simulation", messages[0]);
                Assert.Equal("Download ended: " + new System.NotImplementedException().Message, messages.Last());
                Assert.True(main.Wizard.NextEnabled);

                // Back releases the device: its connection is closed.
                Main.Controller.Back();
                Assert.Equal(1, main.Wizard.NavigationIndex);
                Assert.Null(CommunicationHelper.GetActiveConnection("Simulation", "SimulatedDevice"));
            }
        }
    }
}
