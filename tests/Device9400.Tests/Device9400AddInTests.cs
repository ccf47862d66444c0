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
        private static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        private static readonly Mock<IConnectionManager> ConnectionManager = new Mock<IConnectionManager>();

        static Device9400AddInTests()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAssembly(typeof(Device9400AddIn).Assembly)));
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ConnectionManager.Object);
        }

        private static IDevice Device(string encodedType, ConnectionState state = ConnectionState.Disconnected)
        {
            var device = Mock.Of<IDevice>();
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            ConnectionManager.Setup(m => m.GetConnectionState(device)).Returns(state);
            return device;
        }

        [Fact]
        public void AddInManagerOffersDiagnosisAndOfflineExtrasButNoUnlicensedSettingsTab()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();

            Assert.Single(addInManager.AddIns.OfType<Device9400AddIn>());
            // The settings tab needs the licensed function SettingsPage9400, which is not installed here.
            Assert.Equal(new[] { "Lanrovel.9400.Diagnosis", "Lanrovel.9400.Extras" }, addInManager.GetAddInControlDescriptions(Device("E94AMHE0044")).Select(d => d.SystemName));
            Assert.Equal(new[] { "Diagnosis", "Extras" }, addInManager.GetAddInControlDescriptions(Device("e94amhe0074")).Select(d => d.Text));
            Assert.Equal(new[] { "Lanrovel.9400.Diagnosis" }, addInManager.GetAddInControlDescriptions(Device("E94AMHE0044", ConnectionState.Connected)).Select(d => d.SystemName));
            Assert.Empty(addInManager.GetAddInControlDescriptions(Device("E84AVSCE")));
        }

        [Fact]
        public void DiagnosisTabShowsThePowerSupplyPageOnlyForThePowerSupplyModule()
        {
            var addInManager = SystemManager.GetService<IAddInManager>();
            var powerSupply = Device("E94AFRB");
            var axis = Device("E94AMHE0044");
            var addIn = addInManager.AddIns.OfType<Device9400AddIn>().Single();
            var diagnosis = addInManager.GetAddInControlDescriptions(axis).First(d => d.SystemName == "Lanrovel.9400.Diagnosis");

            var powerSupplyPage = addIn.GetControl(diagnosis, powerSupply);
            var axisPage = addIn.GetControl(diagnosis, axis);

            Assert.IsType<DiagnosisControl9400PowerSupply>(powerSupplyPage);
            Assert.Same(powerSupply, ((DiagnosisControl)powerSupplyPage).Device);
            Assert.IsType<DiagnosisControl>(axisPage);
            Assert.Same(diagnosis, axisPage.AddInControlDescription);
            addIn.ReleaseAddInControl(powerSupplyPage);
            addIn.ReleaseAddInControl(axisPage);
        }
    }
}
