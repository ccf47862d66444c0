/*
 * Tests the 9400 add-in as the add-in manager loads it from its own assembly. Shared static Moq
 * doubles stand in for device descriptions, connection states, module slots and description data.
 * The static constructor starts the system manager once and registers those doubles. Each test
 * creates devices through the Device helper, which points the shared mocks at a fresh device
 * instance, then asks the add-in manager for tab descriptions and the add-in for its pages. The
 * GUI tests host a page in a shown form and start a Windows Forms timer before clicking a toolbar
 * button; the timer finds the window the button opened, reads it and closes it.
 */
using System.Linq;
using Lanrovel.AddIn.Device9400;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Device9400.Tests
{
    /// <summary>
    /// The 9400 add-in as the add-in manager finds it in its assembly; device descriptions and
    /// connection states come from Moq doubles.
    /// </summary>
    public class Device9400AddInTests
    {
        /// <summary>
        /// Setups on this mock are keyed on the device instance, and every Mock.Of call yields a
        /// new instance, so each test device keeps its own encoded type even though the mock is
        /// shared.
        /// </summary>
        private static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        private static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();
        private static readonly Mock<IDeviceModuleManager> DeviceModuleManager = new Mock<IDeviceModuleManager>();
        private static readonly Mock<ILxdDescriptionManager> LxdDescriptionManager = new Mock<ILxdDescriptionManager>();
        /// <summary>
        /// DefaultValue.Mock makes members without a setup return nested mocks instead of null, so
        /// parameter lookups made while building pages need no individual setups.
        /// </summary>
        private static readonly Mock<Lanrovel.Engineering.Parameter.Contracts.Services.ICodeParameterManager> ParameterManager = new Mock<Lanrovel.Engineering.Parameter.Contracts.Services.ICodeParameterManager> { DefaultValue = DefaultValue.Mock };

        /// <summary>
        /// Runs once, before the first test. The add-in manager module is added before Startup so
        /// that the assembly holding Device9400AddIn is registered when the manager is built; the
        /// doubles are registered after Startup.
        /// </summary>
        static Device9400AddInTests()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAssembly(typeof(Device9400AddIn).Assembly)));
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ConnectionManager.Object);
            SystemManager.RegisterInstance(DeviceModuleManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            // The same double is registered under IParameterManager too, so a lookup through
            // either interface reaches one object.
            SystemManager.RegisterInstance<Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager>(ParameterManager.Object);
            SystemManager.RegisterInstance(Mock.Of<Lanrovel.Engineering.Action.Contracts.Services.IActionManager>());
            // A nested-mock GCI manager lets the diagnosis pages make connection calls that return
            // mocks rather than null.
            SystemManager.RegisterInstance(new Mock<Lanrovel.Engineering.GciManager.Contracts.Services.IGciManager> { DefaultValue = DefaultValue.Mock }.Object);
            SystemManager.RegisterInstance(LxdDescriptionManager.Object);
        }

        /// <summary>
        /// Returns a new device whose description reports encodedType and whose connection state is
        /// state; Disconnected is the default, which is the offline case the tab tests rely on.
        /// </summary>
        private static IDevice Device(string encodedType, ConnectionState state = ConnectionState.Disconnected)
        {
            var device = Mock.Of<IDevice>();
            // The expression form makes Moq build the Identity mock inside the description, so
            // d.Identity.EncodedType resolves without a separate setup.
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(state);
            return device;
        }

        [Fact]
        public void AddInManagerOffersDiagnosisAndOfflineExtrasButNoUnlicensedSettingsTab()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();

            // Exactly one instance of the add-in must be discovered from the registered assembly.
            Assert.Single(addInManager.AddIns.OfType<Device9400AddIn>());
            // The settings tab needs the licensed function SettingsPage9400, which is not installed here.
            Assert.Equal(new[] { "Lanrovel.9400.Diagnosis", "Lanrovel.9400.Extras" }, addInManager.GetAddInControlDescriptions(Device("E94AMHE0044")).Select(d => d.SystemName));
            // The lowercase type e94amhe0074 yields the same two tabs, showing the type match
            // ignores case; this line checks the display texts rather than the system names.
            Assert.Equal(new[] { "Diagnosis", "Extras" }, addInManager.GetAddInControlDescriptions(Device("e94amhe0074")).Select(d => d.Text));
            // The same axis type when connected loses the Extras tab, so Extras is offered only
            // while the device is offline.
            Assert.Equal(new[] { "Lanrovel.9400.Diagnosis" }, addInManager.GetAddInControlDescriptions(Device("E94AMHE0044", ConnectionState.Connected)).Select(d => d.SystemName));
            // An E84 type is not a 9400, so the add-in contributes no tabs at all.
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("E84AVSCE")));
        }

        [Fact]
        public void DiagnosisTabShowsThePowerSupplyPageOnlyForThePowerSupplyModule()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();
            var powerSupply = Device("E94AFRB");
            var axis = Device("E94AMHE0044");
            var addIn = addInManager.AddIns.OfType<Device9400AddIn>().Single();
            // The description is taken from the axis but used for both devices below, so the page
            // class is chosen by the device passed to GetControl, not by the description.
            var diagnosis = addInManager.GetAddInControlDescriptions(axis).First(d => d.SystemName == "Lanrovel.9400.Diagnosis");

            var powerSupplyPage = addIn.GetControl(diagnosis, powerSupply);
            var axisPage = addIn.GetControl(diagnosis, axis);

            // Assert.IsType checks the exact type: E94AFRB gets the power supply page; the cast on
            // the next line would throw unless that page derives from DiagnosisControl.
            Assert.IsType<DiagnosisControl9400PowerSupply>(powerSupplyPage);
            Assert.Same(powerSupply, ((DiagnosisControl)powerSupplyPage).Device);
            Assert.IsType<DiagnosisControl>(axisPage);
            Assert.Same(diagnosis, axisPage.AddInControlDescription);
            // Both pages are handed back to the add-in that created them.
            addIn.ReleaseAddInControl(powerSupplyPage);
            addIn.ReleaseAddInControl(axisPage);
        }
    
        // The diagnosis tab's Fieldbus button opens the fieldbus dialog of the device: the device's own CAN first, then
        // one tab per fieldbus module in an MXI slot, titled with its slot; a module of another slot type gets none.
        [Fact]
        public void DiagnosisTabOpensTheFieldbusDialogWithATabPerFieldbusModule()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();
            var axis = Device("E94AMHE0044");
            var etherCat = Mock.Of<IDeviceModule>();
            var other = Mock.Of<IDeviceModule>();
            // Both modules below are described as E94AYCET, yet only the one in the MXI9400 slot
            // should get a tab; that shows the slot type, not the module type, decides.
            var mxi1 = Mock.Of<ISlot>(slot => slot.Type == "MXI9400" && slot.Offset == 13000);
            var memory = Mock.Of<ISlot>(slot => slot.Type == "MMI9400" && slot.Offset == 0);
            DeviceModuleManager.Setup(m => m.GetSlots(axis)).Returns(new[] { memory, mxi1 });
            DeviceModuleManager.Setup(m => m.GetDeviceModule(mxi1)).Returns(etherCat);
            DeviceModuleManager.Setup(m => m.GetDeviceModule(memory)).Returns(other);
            DescriptionManager.Setup(m => m.GetDescription(etherCat)).Returns(Mock.Of<IDeviceModuleDescription>(d => d.Identity.EncodedType == "E94AYCET"));
            DescriptionManager.Setup(m => m.GetDescription(other)).Returns(Mock.Of<IDeviceModuleDescription>(d => d.Identity.EncodedType == "E94AYCET"));
            var diagnosis = addInManager.GetAddInControlDescriptions(axis).First(d => d.SystemName == "Lanrovel.9400.Diagnosis");

            // The host form is shown so the page has a window handle before the button is clicked.
            using (var host = new System.Windows.Forms.Form())
            using (var page = (DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, axis))
            {
                host.Controls.Add(page);
                host.Show();
                string[] tabs = null;
                // A Windows Forms timer ticks on the UI thread, so it can only fire while
                // something pumps messages during the synchronous PerformClick, here the window
                // the button opens.
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (sender, e) =>
                {
                    var opened = System.Windows.Forms.Application.OpenForms.OfType<Lanrovel.Gui.DiagnosisControl.DiagnosisExtensionForm>().FirstOrDefault();
                    if (opened == null)
                    {
                        // Until the fieldbus window appears, a tick does nothing and the next tick
                        // tries again.
                        return;
                    }

                    var container = (Lanrovel.Gui.DiagnosisControl.DiagnosisExtensionContainerControl)opened.DiagnosisControl;
                    // The tab titles are the Text of each monitor control, in container order,
                    // which the assertion below compares exactly.
                    tabs = container.MonitorControls.Cast<System.Windows.Forms.Control>().Select(c => c.Text).ToArray();
                    opened.Close();
                };
                timer.Start();
                page.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.Cast<System.Windows.Forms.ToolStripItem>().Single(item => item.Text == "Fieldbus").PerformClick();
                // The timer is disposed once the click returns so it stops polling; if the window
                // was never found, tabs stays null and the assertion fails.
                timer.Dispose();

                Assert.True(page.IOTerminalVisible);
                Assert.Equal(new[] { "CAN", "MXI1 - EtherCAT" }, tabs);
            }
        }
    
        // The diagnosis tab's Logbook button opens the 9400 logbook window for the device; below the engineer level its
        // delete and reset buttons stay off.
        [Fact]
        public void DiagnosisTabOpensTheLogbookWindow()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();
            var axis = Device("E94AMHE0044");
            var diagnosis = addInManager.GetAddInControlDescriptions(axis).First(d => d.SystemName == "Lanrovel.9400.Diagnosis");

            using (var host = new System.Windows.Forms.Form())
            using (var page = (DiagnosisControl)diagnosis.AddIn.GetControl(diagnosis, axis))
            {
                host.Controls.Add(page);
                host.Show();
                System.Windows.Forms.Form opened = null;
                // Starts true so the assertion can pass only if a tick actually found the window
                // and read a disabled delete button.
                bool deleteEnabled = true;
                var timer = new System.Windows.Forms.Timer { Interval = 300 };
                timer.Tick += (sender, e) =>
                {
                    // Any open form other than the host is taken to be the window the Logbook
                    // button opened.
                    opened = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(form => form != host);
                    if (opened != null)
                    {
                        // Find searches all nested children; Single requires exactly one control
                        // with that name.
                        deleteEnabled = opened.Controls.Find("deviceOperationButtonDeleteLogbook", true).Single().Enabled;
                        opened.Close();
                    }
                };
                timer.Start();
                // The finally block stops and disposes the timer even when the click throws.
                try
                {
                    page.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.Cast<System.Windows.Forms.ToolStripItem>().Single(item => item.Text == "Logbook").PerformClick();
                }
                finally
                {
                    timer.Dispose();
                }

                // IsType fails on null, so this also checks that a window was opened at all.
                Assert.IsType<Lanrovel.AddIn.Device9400.Logbook.LogbookControl>(opened);
                Assert.False(deleteEnabled);
            }
        }
    
        // The settings tab's dialog tree (behind the licence, so built as the tab builds it): a PROFIBUS module in the first
        // extension slot adds the fieldbus page with its two process data pages; without a module there is none.
        [Fact]
        public void SettingsTreeHoldsTheFieldbusPageOfTheModuleInTheFirstSlot()
        {
            // Both devices have the same type; only withProfibus gets a slot setup, so GetSlot for
            // the other returns Moq's default null.
            var withProfibus = Device("E94AMHE0044");
            var without = Device("E94AMHE0044");
            var slot = Mock.Of<ISlot>();
            var module = Mock.Of<IDeviceModule>();
            // The settings code is expected to look up the first extension slot by this exact
            // name.
            DeviceModuleManager.Setup(m => m.GetSlot(withProfibus, "Slot_ExtensionModule_1")).Returns(slot);
            DeviceModuleManager.Setup(m => m.GetDeviceModule(slot)).Returns(module);
            // The module's description data is built from real description objects carrying type
            // E94AYCPM, and the description manager returns it for the mocked module.
            var lxdModule = new DorsaVo.LXDDeviceModule(new DorsaVo.LXD());
            // Only the constructor runs here; the reference is not kept.
            new DorsaVo.LXDLanrovelSoftwareIdentification(new DorsaVo.LXDIdentity(lxdModule)) { EncodedType = "E94AYCPM" };
            LxdDescriptionManager.Setup(m => m.GetLxd(module)).Returns(lxdModule);

            // Single requires exactly one page with the fieldbus setup id.
            var fieldbus = Defines.Overview(withProfibus).SubElements.Single(page => page.Id == Defines.PdIdFieldbusSetup);

            Assert.Equal(typeof(Lanrovel.AddIn.Device9400.Settings.FieldbusSetup.ProfibusControl), ((Lanrovel.Gui.ParameterDialogs.ParameterDialogDescription)fieldbus).ParameterDialogType);
            // The two process data pages come in order, 1 to 16 before 17 to 32.
            Assert.Equal(new[] { "Process data 1 to 16", "Process data 17 to 32" }, fieldbus.SubElements.Select(page => page.DisplayName));
            Assert.DoesNotContain(Defines.Overview(without).SubElements, page => page.Id == Defines.PdIdFieldbusSetup);
        }
    }
}
