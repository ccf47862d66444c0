/*
 * Checks which configuration and diagnosis pages the SliceIO GUI factory returns for stations and
 * modules built by SliceIOSystem, and shows one page in a form. Each test gets a fresh device with
 * one module from SliceIOSystem.ModuleOfStation, and StationOf looks up the device that holds a
 * module, so the factory's device overloads are tested on the same objects as its module
 * overloads.
 */
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Services;
using Lanrovel.Model.Device;
using Can = Lanrovel.Implementations.SliceIO.Controls.IO1000Can;
using EtherCAT = Lanrovel.Implementations.SliceIO.Controls.IO1000EtherCAT;
using Xunit;

namespace SliceIO.Tests
{
    public class SliceIOGuiTests
    {
        /// <summary>
        /// Resolved from the SystemManager on every use, after SliceIOSystem's static setup has
        /// registered the services.
        /// </summary>
        private static ISliceIOGuiFactory Factory => SystemManager.GetService<ISliceIOGuiFactory>();

        private static IDevice StationOf(IDeviceModule module) => SystemManager.GetService<IDeviceModuleManager>().GetDevice(module);

        /// <summary>
        /// Touching SliceIOSystem here runs its static constructor, which builds the description
        /// folder and starts the system before any test asks for the factory.
        /// </summary>
        static SliceIOGuiTests()
        {
            SliceIOSystem.ModuleOfStation("X130S");
        }

        // SliceIOGuiModule registers the factory; the station's description decides the pages:
        // EtherCAT and CAN stations get their own, a C550 module the EtherCAT module page only.
        [Fact]
        public void FactoryGivesThePagesOfTheStationType()
        {
            var etherCatModule = SliceIOSystem.ModuleOfStation("X130S");
            var canModule = SliceIOSystem.ModuleOfStation("X110S");
            var c550Module = SliceIOSystem.ModuleOfStation("2550E");

            Assert.IsType<EtherCAT.ModuleConfiguration>(Factory.CreateControl(etherCatModule));
            Assert.IsType<EtherCAT.ModulesConfiguration>(Factory.CreateControl(StationOf(etherCatModule)));
            Assert.IsType<Can.ModuleConfiguration>(Factory.CreateControl(canModule));
            Assert.IsType<Can.ModulesConfiguration>(Factory.CreateControl(StationOf(canModule)));
            Assert.IsType<Can.DiagnosisBaseControl>(Factory.CreateDiagnosisControl(StationOf(canModule)));
            Assert.IsType<EtherCAT.ModuleConfiguration>(Factory.CreateControl(c550Module));
            Assert.Null(Factory.CreateControl(StationOf(c550Module)));
            Assert.Null(Factory.CreateDiagnosisControl(StationOf(c550Module)));
        }

        // No device or module gives no page, and so does a device of another type.
        [Fact]
        public void NoPageForNothingOrAnotherDeviceType()
        {
            var otherModule = SliceIOSystem.ModuleOfStation("E94AMHE");

            Assert.Null(Factory.CreateControl((IDevice)null));
            Assert.Null(Factory.CreateControl((IDeviceModule)null));
            Assert.Null(Factory.CreateDiagnosisControl(null));
            // "E94AMHE" is packaged with the same slot list as the SliceIO stations, so it also
            // holds a SliceIO module, yet the factory gives no page for it or its device.
            Assert.Null(Factory.CreateControl(otherModule));
            Assert.Null(Factory.CreateControl(StationOf(otherModule)));
            Assert.Null(Factory.CreateDiagnosisControl(StationOf(otherModule)));
        }

        // The CAN station's diagnosis page, shown in a form, lists the station's module by its slot.
        [Fact]
        public void CanDiagnosisPageListsTheStationsModules()
        {
            var station = StationOf(SliceIOSystem.ModuleOfStation("X110S"));
            var page = Factory.CreateDiagnosisControl(station);
            page.Initialize(null, station);

            using (var form = new Form())
            {
                form.Controls.Add(page.AddInControl);
                form.Show();
                // Exactly one ListView must sit directly in the page's control, and it has one row
                // because ModuleOfStation inserted a single module into a new device.
                var list = Assert.Single(page.AddInControl.Controls.OfType<ListView>());
                var row = Assert.Single(list.Items.Cast<ListViewItem>());
                // The station description's slot template "Module%SlotIndex%" names the first
                // slot, which holds the module, "Module[1]".
                Assert.Equal("Module[1]", row.SubItems[0].Text);
            }
        }
    }
}
