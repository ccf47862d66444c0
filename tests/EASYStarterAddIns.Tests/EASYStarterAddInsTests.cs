using System.IO;
using System.Linq;
using Lanrovel.AddIn.EASYStarter.DeviceI500;
using Lanrovel.AddIn.EASYStarter.DeviceI700;
using Lanrovel.AddIn.EASYStarter.DeviceI700.Extras;
using Lanrovel.AddIn.EASYStarter.DeviceI750;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Model;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace EASYStarterAddIns.Tests
{
    public class EASYStarterAddInsTests
    {
        // One manager for the whole run: the encoded type equators keep the first one they are handed.
        private static readonly Mock<IDescriptionManager> Descriptions = new Mock<IDescriptionManager>();

        private readonly Mock<IConnectionManager> connections = new Mock<IConnectionManager>();

        /// <summary>
        /// The add-in manager as the program starts it, registering the add-in files beside the
        /// tests. Under Mono the types of the i700, i500 and i750 add-in files cannot all be loaded (their
        /// WPF views need PresentationFramework), so the scan skips those files; their add-ins are
        /// then registered by instance.
        /// </summary>
        private IAddInManager StartAddInManager()
        {
            SystemManager.Initialize().Add(new AddInManagerModule(manager =>
            {
                manager.RegisterAddInFiles(Path.GetDirectoryName(typeof(DeviceI750EASYStarterAddIn).Assembly.Location));
                if (!manager.AddIns.OfType<DeviceI700EASYStarterAddIn>().Any())
                {
                    manager.RegisterAddIn(new DeviceI700EASYStarterAddIn()).RegisterAddIn(new DeviceI500EASYStarterAddIn());
                }
                if (!manager.AddIns.OfType<DeviceI750EASYStarterAddIn>().Any())
                {
                    manager.RegisterAddIn(new DeviceI750EASYStarterAddIn());
                }
            }));
            SystemManager.RegisterInstance(Descriptions.Object);
            SystemManager.RegisterInstance(connections.Object);
            SystemManager.Startup();
            return SystemManager.GetService<IAddInManager>();
        }

        private static IDevice DeviceOfType(string encodedType)
        {
            var device = new Mock<IDevice>().Object;
            var identity = new Mock<IDescriptionIdentity>();
            identity.Setup(i => i.EncodedType).Returns(encodedType);
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity).Returns(identity.Object);
            Descriptions.Setup(m => m.GetDescription(device)).Returns(description.Object);
            return device;
        }

        // The i750 add-in offers its Extras tab for an offline i750 only: not for another device,
        // not while the i750 is connected.
        [Fact]
        public void I750AddInGivesTheExtrasTabOfAnOfflineI750()
        {
            var addInManager = StartAddInManager();
            var i750 = DeviceOfType("69075003AB");
            var other = DeviceOfType("E84AVSC");
            var addIn = Assert.Single(addInManager.AddIns.OfType<DeviceI750EASYStarterAddIn>());

            var extras = Assert.Single(addInManager.GetAddInControlDescriptions(i750));
            Assert.Same(addIn, extras.AddIn);
            Assert.Equal("Lanrovel.i750.Extras", extras.SystemName);
            Assert.Same(extras, Assert.Single(addInManager.GetAddInControlDescriptions(i750)));
            Assert.Empty(addInManager.GetAddInControlDescriptions(other));
            connections.Setup(c => c.GetConnectionState(i750)).Returns(ConnectionState.Online);
            Assert.Empty(addInManager.GetAddInControlDescriptions(i750));
        }

        // The i700 add-in offers its Extras tab for an offline i700 only, and its start-up registers
        // the function strategies that give the i700 its description status.
        [Fact]
        public void I700AddInGivesTheExtrasTabAndTheDescriptionStatusOfAnI700()
        {
            var addInManager = StartAddInManager();
            var i700 = DeviceOfType("69070002AB");
            var other = DeviceOfType("IOFW51A");

            var extras = Assert.Single(addInManager.GetAddInControlDescriptions(i700));
            Assert.IsType<DeviceI700EASYStarterAddIn>(extras.AddIn);
            Assert.Equal("Lanrovel.i700.Extras", extras.SystemName);
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(other), description => description.AddIn is DeviceI700EASYStarterAddIn);
            var status = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(i700);
            Assert.Empty(status.WarningSections);
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(other));
            connections.Setup(c => c.GetConnectionState(i700)).Returns(ConnectionState.Online);
            Assert.Empty(addInManager.GetAddInControlDescriptions(i700));
        }

        // The i700 extras view model shows the device's stored edit password and writes each
        // change straight to the device.
        [Fact]
        public void I700ExtrasWriteTheEditPasswordThrough()
        {
            StartAddInManager();
            var device = DeviceOfType("69070002AB");
            var safety = new Mock<ISafetyManager>();
            safety.Setup(s => s.GetEditPassword(device)).Returns("stored");
            safety.Setup(s => s.HasParameterisedSafetyOption(device, HostApplication.Any)).Returns(true);
            SystemManager.RegisterInstance(safety.Object);

            var extras = new ExtrasI700ViewModel(device);
            Assert.Equal("stored", extras.EditPassword.Text);
            Assert.True(extras.HasSafety);
            extras.EditPassword.Text = "changed";

            safety.Verify(s => s.SetEditPassword(device, "changed"));
        }

        // The i500 add-in offers its Extras tab for an offline i500 only.
        [Fact]
        public void I500AddInGivesTheExtrasTabOfAnOfflineI500()
        {
            var addInManager = StartAddInManager();
            var i500 = DeviceOfType("IOFW51A");
            var other = DeviceOfType("69075003AB");

            // 307's i500 add-in (its logbook page) lies in the same folder; the Extras tab is this add-in's one.
            var extras = Assert.Single(addInManager.GetAddInControlDescriptions(i500), description => description.AddIn is DeviceI500EASYStarterAddIn);
            Assert.Equal("Lanrovel.i500.Extras", extras.SystemName);
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(other), description => description.AddIn is DeviceI500EASYStarterAddIn);
            connections.Setup(c => c.GetConnectionState(i500)).Returns(ConnectionState.Online);
            Assert.DoesNotContain(addInManager.GetAddInControlDescriptions(i500), description => description.AddIn is DeviceI500EASYStarterAddIn);
        }
    }
}
