/*
 * Starts the Lanrovel system manager once, with the identification add-in's assembly registered,
 * and checks what the add-in manager makes of that add-in for different devices. Each device is a
 * Moq object whose description (type code, product name and firmware version) is set up on one
 * shared IDescriptionManager, and every parameter read answers 0. Page builds the add-in's control
 * from a description the test creates itself, so the tests reach the page the add-in builds; the
 * firmware tests read only whether that page is enabled.
 */
using System;
using System.Linq;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.AddOns;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using LoadIdentificationAddIn.GUI;
using Moq;
using System.Windows.Forms;
using Xunit;
using IdentificationAddIn = LoadIdentificationAddIn.AddIn.AddIn;

namespace LoadIdentification.Tests
{
    /// <summary>
    /// The identification add-in as the add-in manager finds it in its assembly. Its page needs the installed
    /// LoadIdentification add-on, which this machine does not have: the check stays in force and the test begins
    /// behind it.
    /// </summary>
    public class LoadIdentificationAddInTests
    {
        /// <summary>
        /// Shared by every test: Device adds one setup per device object, and because each setup
        /// matches its own device instance, the descriptions of earlier devices stay in place.
        /// </summary>
        private static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();

        /// <summary>
        /// A static constructor runs once, so all tests in the class share one started system and
        /// one set of registered managers.
        /// </summary>
        static LoadIdentificationAddInTests()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAssembly(typeof(IdentificationAddIn).Assembly)));
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
            // The drive stand-in: every parameter reads 0.
            var parameterManager = new Mock<IParameterManager> { DefaultValue = DefaultValue.Mock };
            parameterManager.Setup(m => m.Read(It.IsAny<Lanrovel.Engineering.Parameter.Contracts.Model.IParameter>()))
                .Returns(Mock.Of<Lanrovel.Engineering.Parameter.Contracts.Model.IParameterResult>(r => r.ParameterValue.Value == (object)0));
            SystemManager.RegisterInstance(parameterManager.Object);
        }

        private static IDevice Device(string encodedType, string productName = null, int major = 15, int minor = 0)
        {
            var device = Mock.Of<IDevice>();
            // With the defaults the device has firmware 15.0 and no product name.
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(
                Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType && d.ProductName == productName && d.Identity.Version == new Version(major, minor)));
            return device;
        }

        private static IAddInControl Page(IDevice device)
        {
            var addInManager = SystemManager.GetService<IAddInManager>();
            var addIn = addInManager.AddIns.OfType<IdentificationAddIn>().Single();
            var description = addInManager.CreateAddInControlDescription(addIn, "LoadIdentification_AddIn", "Load identification", 10000, null);
            return addIn.GetControl(description, device);
        }

        [Fact]
        public void AddInManagerFindsTheIdentificationAddInWhichOffersNoPageWithoutTheInstalledAddOn()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();

            Assert.Single(addInManager.AddIns.OfType<IdentificationAddIn>());
            Assert.False(AddOnManager.IsInstalled(AddOns.LoadIdentification));
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("E94AFHB0044")));
        }
    

        /// <summary>
        /// Behind the add-on check: the add-in creates the page for a 9400 HighLine; shown, it offers
        /// the 9400's settings and results panels only, with the default settings filled in.
        /// </summary>
        [Fact]
        public void GetControl_9400HighLine_CreatesThePageShowingTheFamilysPanels()
        {
            // Page calls GetControl directly with a description built in the test, so it does not
            // go through the add-in manager's check for the installed add-on.
            var page = (IdentificationControl)Page(Device("E94AFHB0044"));
            using (var form = new Form())
            {
                // The page goes into a shown form first, because a WinForms control reports
                // Visible as false while any parent is hidden.
                form.Controls.Add(page);
                form.Show();
                page.OnShowAddInControl();

                var tabs = (TabControl)page.Controls.Find("IdentTabControl", true).Single();
                Assert.True(page.Enabled);
                // Each tab is selected before its panels are checked, since controls on an
                // unselected tab page report Visible as false.
                tabs.SelectedTab = (TabPage)page.Controls.Find("PageMain", true).Single();
                Assert.True(page.Controls.Find("Results9400", true).Single().Visible);
                Assert.False(page.Controls.Find("Resultsi700", true).Single().Visible);
                tabs.SelectedTab = (TabPage)page.Controls.Find("PageSettings", true).Single();
                Assert.True(page.Controls.Find("Control9400", true).Single().Visible);
                Assert.False(page.Controls.Find("Control8400", true).Single().Visible);
                Assert.Equal("20", page.Controls.Find("txtPrbsAmplitude", true).Single().Text);
            }
        }

        [Fact]
        public void GetControl_9400FirmwareBelow12_GivesADisabledPage()
        {
            // With firmware 11.0 the page is still created, but it is disabled.
            Assert.False(Page(Device("E94AFHB0044", major: 11)).AddInControl.Enabled);
        }

        /// <summary>
        /// Firmware 0.20, the lowest the i750 page supports, gives an enabled page.
        /// </summary>
        [Fact]
        public void GetControl_i750Firmware0_20_GivesAnEnabledPage()
        {
            Assert.True(Page(Device("69075003", "i750", major: 0, minor: 20)).AddInControl.Enabled);
        }
    }
}
