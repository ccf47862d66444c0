using System;
using System.IO;
using System.Linq;
using Lanrovel.AddIn.Trend;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Strategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Trend.Implementation.Services;
using Lanrovel.Engineering.Trend.Implementation.Strategies;
using Lanrovel.Engineering.Trend.Implementations.Adapters;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using AutomationEntityImage = Lanrovel.Datalogger.Implementations.Adapters.AutomationEntityImage;

namespace Trend.Tests
{
    public class TrendAddInTests
    {
        // The add-in manager as the program starts it finds the trend add-in among the files beside
        // the tests, offers its Trend tab for a device and opens the trend view on it. The view's
        // chart is the datalogger core's WPF control, which Mono cannot load: opening stops there.
        [Fact]
        public void AddInManagerFindsTheTrendAddInAndOpensItsView()
        {
            SystemManager.Initialize().Add(new AddInManagerModule(manager =>
                manager.RegisterAddInFiles(Path.GetDirectoryName(typeof(Session).Assembly.Location))));
            SystemManager.RegisterInstance(new Mock<IConnectionManager>().Object);
            SystemManager.RegisterInstance(new Mock<IDeviceManager>().Object);
            SystemManager.Startup();
            var device = new Mock<IDevice>().Object;

            var addIn = Assert.Single(SystemManager.GetService<IAddInManager>().AddIns.OfType<DataloggerAddIn>());
            var trend = Assert.Single(addIn.GetControlDescriptions(device));
            Assert.Equal("Lanrovel.DataLogger", trend.SystemName);
            Assert.Equal("Trend", trend.Text);
            var exception = Assert.Throws<TypeLoadException>(() => addIn.GetControl(trend, device));
            Assert.Contains("DataloggerControl", exception.Message);
            Assert.Contains("PresentationFramework", exception.Message);
        }

        // A session binds the trend's own services, strategies and adapters to itself.
        [Fact]
        public void SessionResolvesTheTrendServicesStrategiesAndAdapters()
        {
            var context = new AutomationEntityImage(new Mock<IDevice>().Object);
            using (var session = new Session(context, "Datalogger.Strategy", "Datalogger.Adapters.cfg"))
            {
                Assert.IsType<EngineerService>(session.GetSystemService<IEngineerService>());
                Assert.IsType<DataloggerConfigurationStrategy>(session.GetStrategy<IDataLoggerConfigurationStrategy>());
                var controller = session.GetAdapter<IControllerAdapter>();
                Assert.IsType<ControllerAdapter>(controller);
                Assert.Same(session, controller.Session);
                Assert.IsType<Lanrovel.Datalogger.Implementations.Adapters.HostToolAdapter>(session.GetAdapter<IHostToolAdapter>());
            }
        }
    }
}
