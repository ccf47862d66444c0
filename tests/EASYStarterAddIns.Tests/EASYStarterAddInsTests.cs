using System.IO;
using System.Linq;
using Lanrovel.AddIn.EASYStarter.DeviceI750;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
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

        /// <summary>The add-in manager as the program starts it, registering the add-in files beside the tests.</summary>
        private IAddInManager StartAddInManager()
        {
            SystemManager.Initialize().Add(new AddInManagerModule(manager => manager.RegisterAddInFiles(Path.GetDirectoryName(typeof(DeviceI750EASYStarterAddIn).Assembly.Location))));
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
    }
}
