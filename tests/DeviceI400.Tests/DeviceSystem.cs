/*
 * Sets up one engineering system per test process, shared by all i400 tests. The static
 * constructor starts SystemManager with the add-in and device application builder modules, then
 * registers the Moq mocks held in the public fields. Device and Parameter add setups to those
 * shared mocks keyed by the device instance, so each test adds its own device without disturbing
 * another's.
 */
using Lanrovel.AddIn.Devicei400;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceI400.Tests
{
    /// <summary>
    /// The engineering system with the add-in manager, the i400 add-in registered with it; device
    /// descriptions, parameters, configuration and controller state come from Moq doubles.
    /// </summary>
    internal static class DeviceSystem
    {
        /// <summary>
        /// The mocks are static and shared by every test class, which is why parallel test runs are
        /// switched off for the assembly.
        /// </summary>
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IIndexParameterManager> ParameterManager = new Mock<IIndexParameterManager>();
        public static readonly Mock<IConfiguration> Configuration = new Mock<IConfiguration>();
        public static readonly Mock<IControllerState> ControllerState = new Mock<IControllerState>();

        static DeviceSystem()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAddIn(new Devicei400AddIn())))
                .Add(new Lanrovel.Implementations.DeviceApplicationBuilder.DeviceApplicationBuilderModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            // The same mock is registered a second time under IParameterManager, so services
            // asking for either interface reach the one whose setups the tests make.
            SystemManager.RegisterInstance<IParameterManager>(ParameterManager.Object);
            SystemManager.RegisterInstance(Configuration.Object);
            SystemManager.RegisterInstance(ControllerState.Object);
        }

        public static IDevice Device(string encodedType)
        {
            // A new device instance on every call; the description setup matches this instance
            // only.
            var device = Mock.Of<IDevice>();
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            return device;
        }

        public static IIndexParameter Parameter(IDevice device, int index, int subIndex)
        {
            // Values are typed as ushort, and the parameter can be found both by index and
            // subindex and by IndexId.
            var parameter = Mock.Of<IIndexParameter>(p => p.Id == new IndexId(index, subIndex) && p.Index == index && p.SubIndex == subIndex && p.ValueDataType == typeof(ushort));
            ParameterManager.Setup(m => m.GetIndexParameter(device, index, subIndex)).Returns(parameter);
            ParameterManager.Setup(m => m.GetParameter(device, new IndexId(index, subIndex))).Returns(parameter);
            return parameter;
        }
    }
}
