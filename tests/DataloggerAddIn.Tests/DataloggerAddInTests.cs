using System.IO;
using System.Linq;
using Lanrovel.AddIn.Datalogger;
using Lanrovel.Datalogger.Implementation.Services;
using Lanrovel.Datalogger.Implementation.Strategies;
using Lanrovel.Datalogger.Implementations.Adapters;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace DataloggerAddIn.Tests
{
    public class DataloggerAddInTests
    {
        // The add-in manager as the program starts it finds the datalogger add-in among the files beside
        // the tests; its Trend tab is offered for a device, and for a selection only while its first
        // device is connected.
        [Fact]
        public void AddInManagerFindsTheDataloggerAndItsTrendTab()
        {
            var connections = new Mock<IConnectionManager>();
            SystemManager.Initialize().Add(new AddInManagerModule(manager =>
                manager.RegisterAddInFiles(Path.GetDirectoryName(typeof(Session).Assembly.Location))));
            SystemManager.RegisterInstance(connections.Object);
            SystemManager.RegisterInstance(new Mock<IDeviceManager>().Object);
            SystemManager.Startup();
            var addInManager = SystemManager.GetService<IAddInManager>();
            var device = new Mock<IDevice>().Object;

            var addIn = Assert.Single(addInManager.AddIns.OfType<Lanrovel.AddIn.Datalogger.DataloggerAddIn>());
            var trend = Assert.Single(addIn.GetControlDescriptions(device));
            Assert.Equal("Lanrovel.DataLogger", trend.SystemName);
            Assert.Equal("Trend", trend.Text);
            Assert.Empty(addIn.GetControlDescriptions(new[] { device }));
            connections.Setup(c => c.GetConnectionState(device)).Returns(ConnectionState.Online);
            Assert.Same(trend, Assert.Single(addIn.GetControlDescriptions(new[] { device })));
        }

        // A session reads its three container configurations beside the add-in: system services and
        // adapters come bound to the session, strategies from the strategy file.
        [Fact]
        public void SessionResolvesFromItsThreeConfigurationFiles()
        {
            var context = new AutomationEntityImage(new Mock<IDevice>().Object);
            using (var session = new Session(context, "Datalogger.Strategy", "Datalogger.Adapters.cfg"))
            {
                var engineer = session.GetSystemService<IEngineerService>();
                Assert.IsType<EngineerService>(engineer);
                Assert.Same(context, session.Context);
                Assert.IsType<DataloggerConfigurationStrategy>(session.GetStrategy<IDataLoggerConfigurationStrategy>());
                var controller = session.GetAdapter<IControllerAdapter>();
                Assert.IsType<ControllerAdapter>(controller);
                Assert.Same(session, controller.Session);
            }
        }
    }
}
