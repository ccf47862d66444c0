using System.IO;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Firmware.Contracts.Model;
using Lanrovel.Engineering.Firmware.Contracts.Services;
using Lanrovel.Implementations.Firmware;
using Lanrovel.OSLoader;
using Lanrovel.OSLoader.LocalDownloadStrategies;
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

        // The strategy follows the download connection's elemental part (before '_'): the
        // loader's own strategies for the Soltano transfer, the data medium, SFTP and the
        // controller; what the loader does not override is the firmware provider's choice (none
        // for a plain firmware). Onboard USB is overridden only for iSM firmware.
        [Fact]
        public void DownloadStrategyFollowsTheDownloadConnection()
        {
            SystemManager.LoadImplementations(Folder, ex => { });
            TryCustomization.Register();
            var provider = SystemManager.GetService<IFirmwareProvider>();
            var firmware = Firmware();

            Assert.IsType<FirmwareDownloadFileTransferSoltano>(CommunicationHelper.GetFirmwareDownloadStrategy(firmware, "SoltanoEthernet", provider));
            Assert.IsType<FirmwareDownloadRemovableDataMedia>(CommunicationHelper.GetFirmwareDownloadStrategy(firmware, "RemovableDataMedia_SdCard", provider));
            Assert.IsType<FirmwareDownloadDeviceServer>(CommunicationHelper.GetFirmwareDownloadStrategy(firmware, "SFTP", provider));
            Assert.IsType<FirmwareDownloadToController>(CommunicationHelper.GetFirmwareDownloadStrategy(firmware, "ControllerNew", provider));
            Assert.Null(CommunicationHelper.GetFirmwareDownloadStrategy(firmware, "OnboardUsb", provider));
            Assert.Null(CommunicationHelper.GetFirmwareDownloadStrategy(firmware, "FTP", provider));
        }

        // The data medium: the firmware file is copied into the store path of the medium; a
        // medium that is not there refuses the connection with its error.
        [Fact]
        public void RemovableDataMediaTakesTheFirmwareIntoItsStorePath()
        {
            var medium = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "OSLoaderMedium"));
            var firmware = Firmware();
            using (var strategy = new FirmwareDownloadRemovableDataMedia())
            {
                Assert.False(strategy.Connect(firmware, new DirectoryInfo(Path.Combine(medium.FullName, "missing")), "fw", true, false));
                Assert.Equal((int)FirmwareDownloadError.EDataMediaOrTargetDirNotFound, strategy.LastError);

                Assert.True(strategy.Connect(firmware, medium, "fw", true, false));
                Assert.True(strategy.Download(firmware, null));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(medium.FullName, "fw", "OSLoaderTry.lfw")));
                Assert.Equal(100u, strategy.DownloadProgress);
            }
        }

        // The wizard's page rules: a developer page that does not suit a firmware-less start is
        // left out of the navigation; one that refuses to show is stepped over by Next; choosing
        // a firmware enables the developer pages that suit it.
        [Fact]
        public void WizardLeavesOutAndStepsOverDeveloperPagesThatRefuse()
        {
            SystemManager.LoadImplementations(Folder, ex => { });
            TryCustomization.Register();
            var notSuitable = new DeveloperPage(false, true);
            var hidden = new DeveloperPage(true, false);
            var firmwarePage = new FwTree();
            var preparation = new PreparationCommunication();
            var controller = new MyWizardController(firmwarePage, notSuitable, hidden, preparation);
            using (var wizard = new Lanrovel.Gui.Wizard.Wizard())
            {
                controller.Initialize(wizard);
                Assert.Equal(3, wizard.Navigation.Count);

                controller.Next();
                Assert.Equal(2, wizard.NavigationIndex);
                Assert.Same(preparation.WizardControl, wizard.CurrentControl);

                controller.UpdateDevelopControls(Firmware());
                Assert.True(hidden.Enabled);
                Assert.False(notSuitable.Enabled);
            }

            firmwarePage.Dispose();
            preparation.Dispose();
        }

        // Where Back or Next finds only pages that refuse to show, the wizard stays on the page
        // it shows, and its navigation names that page.
        [Fact]
        public void WizardStaysOnItsPageWhereOnlyRefusingPagesLieAhead()
        {
            SystemManager.LoadImplementations(Folder, ex => { });
            TryCustomization.Register();
            EnvironmentInitialisation.LogFile = new OldStyleLogFile();
            var firmwarePage = new FwTree();
            var preparation = new PreparationCommunication();
            var controller = new MyWizardController(new DeveloperPage(true, false), firmwarePage, preparation, new DeveloperPage(true, false));
            using (var wizard = new Lanrovel.Gui.Wizard.Wizard())
            {
                controller.Initialize(wizard);
                controller.Back();
                Assert.Equal(1, wizard.NavigationIndex);
                Assert.Same(firmwarePage.WizardControl, wizard.CurrentControl);

                controller.Next();
                controller.Next();
                Assert.Equal(2, wizard.NavigationIndex);
                Assert.Same(preparation.WizardControl, wizard.CurrentControl);
            }

            firmwarePage.Dispose();
            preparation.Dispose();
        }
    }
}
