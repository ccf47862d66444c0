/*
 * Starts the add-in manager the way the program does, with the controller settings add-in loaded
 * from the test output folder. It then checks which devices get the add-in's tab and which view
 * class the add-in builds. Devices are mocks whose encoded type comes from one shared description
 * manager mock.
 */
using System.IO;
using System.Linq;
using Lanrovel.AddIn.I700ControllerSettings;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace I700ControllerSettings.Tests
{
    public class ControllerSettingsAddInTests
    {
        /// <summary>
        /// Shared by every test; each DeviceOfType call adds a setup matched on its own device
        /// object, so several devices can carry different type codes at once.
        /// </summary>
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();

        /// <summary>The add-in manager as the program starts it, registering the add-in files beside the tests.</summary>
        private static IAddInManager StartAddInManager()
        {
            // The module's callback registers the add-in files found in the add-in assembly's
            // folder; the description manager mock is registered before Startup, and the add-in
            // manager service is fetched only after it.
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddInFiles(Path.GetDirectoryName(typeof(ControllerSettingsAddIn).Assembly.Location))));
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.Startup();
            return SystemManager.GetService<IAddInManager>();
        }

        private static IDevice DeviceOfType(string encodedType)
        {
            var device = new Mock<IDevice>().Object;
            var identity = Mock.Of<IDescriptionIdentity>(i => i.EncodedType == encodedType);
            // A device without such a setup gets null from GetDescription under Moq's default
            // behaviour, which the second test relies on for its undescribed device.
            Descriptions.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity == identity));
            return device;
        }

        // An i700 gets the controller settings tab; its view has two axes only for the exact
        // double-axis type code.
        [Fact]
        public void I700GetsTheControllerSettingsViewOfItsAxes()
        {
            var addInManager = StartAddInManager();
            var addIn = Assert.Single(addInManager.AddIns.OfType<ControllerSettingsAddIn>());
            var doubleAxis = DeviceOfType("69070002");
            var singleAxis = DeviceOfType("690700ab");

            var tab = Assert.Single(addInManager.GetAddInControlDescriptions(doubleAxis));
            Assert.Same(addIn, tab.AddIn);
            Assert.Equal("Lanrovel.i700.ControllerSettings", tab.SystemName);
            // Both devices get the very same description object, so one tab serves every i700
            // rather than one tab per device.
            Assert.Same(tab, Assert.Single(addInManager.GetAddInControlDescriptions(singleAxis)));

            var view = Assert.IsType<ControllerSettingsDoubleAxis>(addIn.GetControl(tab, doubleAxis));
            Assert.True(view.IsDoubleAxis);
            Assert.Same(doubleAxis, view.Device);
            var single = Assert.IsType<ControllerSettingsSingleAxis>(addIn.GetControl(tab, singleAxis));
            Assert.False(single.IsDoubleAxis);
            // A longer code that begins with the double-axis code still gets the single-axis view,
            // so the match is on the whole code.
            Assert.IsType<ControllerSettingsSingleAxis>(addIn.GetControl(tab, DeviceOfType("69070002ab")));
            addIn.ReleaseAddInControl(view);
            Assert.True(view.IsDisposed);
        }

        // Other devices, devices without a description and another add-in's tab get nothing.
        [Fact]
        public void OtherDevicesAndOtherTabsGetNoView()
        {
            var addInManager = StartAddInManager();
            var addIn = addInManager.AddIns.OfType<ControllerSettingsAddIn>().Single();
            var i700 = DeviceOfType("69070001");
            var tab = addInManager.GetAddInControlDescriptions(i700).Single();
            var other = DeviceOfType("69075003AB");
            var undescribed = new Mock<IDevice>().Object;

            Assert.Empty(addInManager.GetAddInControlDescriptions(other));
            Assert.Empty(addInManager.GetAddInControlDescriptions(undescribed));
            // GetControl returns null instead of throwing, both for a non-i700 device and for a
            // tab whose AddIn is a different add-in.
            Assert.Null(addIn.GetControl(tab, other));
            Assert.Null(addIn.GetControl(Mock.Of<IAddInControlDescription>(d => d.AddIn == Mock.Of<IAddIn>()), i700));
        }
    }
}
