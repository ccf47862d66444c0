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
    /// The engineering system with the add-in manager, the c500 add-ins found in their assembly as the add-in folder's
    /// scan finds them (the device add-in, which its host plug-in (163) also registers, and the motion settings add-in),
    /// the i900 and i750 add-ins as the i9xx device family plug-in (261) does; device descriptions, applications and
    /// parameters come from Moq doubles.
    /// </summary>
    internal static class DeviceSystem
    {
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IIndexParameterManager> ParameterManager = new Mock<IIndexParameterManager>();
        public static readonly Mock<IApplicationManager> ApplicationManager = new Mock<IApplicationManager>();

        static DeviceSystem()
        {
            SystemManager.Initialize()
                .Add(new AddInManagerModule(addInManager =>
                {
                    ((AddInManager)addInManager).RegisterAssembly(typeof(Devicec500AddIn).Assembly);
                    addInManager.RegisterAddIn(new Lanrovel.AddIn.DeviceI900.DeviceI900AddIn()).RegisterAddIn(new Lanrovel.AddIn.DeviceI750.DeviceI750AddIn());
                }));
            SystemManager.Startup();
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
            SystemManager.RegisterInstance<IParameterManager>(ParameterManager.Object);
            SystemManager.RegisterInstance(ApplicationManager.Object);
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
