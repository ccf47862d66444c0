using Lanrovel.AddIn.Devicec500;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.AddInManagement;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceC500.Tests
{
    /// <summary>
    /// The engineering system with the add-in manager, the c500 add-in registered as its host plug-in
    /// (163) registers it, the i900 and i750 add-ins as the i9xx device family plug-in (261) does; device descriptions and parameters come from Moq doubles.
    /// </summary>
    internal static class DeviceSystem
    {
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IIndexParameterManager> ParameterManager = new Mock<IIndexParameterManager>();

        static DeviceSystem()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager => addInManager.RegisterAddIn(new Devicec500AddIn()).RegisterAddIn(new Lanrovel.AddIn.DeviceI900.DeviceI900AddIn()).RegisterAddIn(new Lanrovel.AddIn.DeviceI750.DeviceI750AddIn())));
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance<IParameterManager>(ParameterManager.Object);
        }

        public static IDevice Device(string encodedType)
        {
            var device = Mock.Of<IDevice>();
            DescriptionManager.Setup(m => m.GetDescription(device)).Returns(Mock.Of<IDeviceDescription>(d => d.Identity.EncodedType == encodedType));
            return device;
        }

        public static IIndexParameter Parameter(IDevice device, int index, int subIndex)
        {
            var parameter = Mock.Of<IIndexParameter>(p => p.Id == new IndexId(index, subIndex) && p.Index == index && p.SubIndex == subIndex);
            ParameterManager.Setup(m => m.GetIndexParameter(device, index, subIndex)).Returns(parameter);
            ParameterManager.Setup(m => m.GetParameter(device, new IndexId(index, subIndex))).Returns(parameter);
            return parameter;
        }
    }
}
