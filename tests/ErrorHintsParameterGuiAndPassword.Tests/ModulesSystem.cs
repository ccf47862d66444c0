using System.Collections.Generic;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Implementations.HelpManager.ErrorHints;
using Lanrovel.Implementations.ParameterGuiManager;
using Lanrovel.Implementations.Password;
using Lanrovel.Model.Device;
using Moq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ErrorHintsParameterGuiAndPassword.Tests
{
    /// <summary>
    /// The engineering system as Initializer.StartEngineeringSystem starts these parts: their
    /// modules added to the SystemManager. The device strategy, description, module repository
    /// and parameter managers are not in this build's reach here: Moq doubles stand in for them.
    /// </summary>
    internal static class ModulesSystem
    {
        public static readonly Mock<IDeviceStrategyManager> DeviceStrategyManager = new Mock<IDeviceStrategyManager>();
        public static readonly Mock<IDescriptionManager> DescriptionManager = new Mock<IDescriptionManager>();
        public static readonly Mock<IModuleRepositoryAccess> ModuleRepositoryAccess = new Mock<IModuleRepositoryAccess>();
        public static readonly Mock<IParameterManager> ParameterManager = new Mock<IParameterManager>();

        static ModulesSystem()
        {
            SystemManager.Initialize()
                .Add(new HelpManagerErrorHintsModule())
                .Add(new ParameterGuiManagerModule())
                .Add(new PasswordModule());
            SystemManager.Startup();
            SystemManager.RegisterInstance(DeviceStrategyManager.Object);
            SystemManager.RegisterInstance(DescriptionManager.Object);
            SystemManager.RegisterInstance(ModuleRepositoryAccess.Object);
            SystemManager.RegisterInstance(ParameterManager.Object);
        }

        public static TService Get<TService>()
        {
            return SystemManager.GetService<TService>();
        }

        /// <summary>A device with the Id and, through the description manager, the encoded type.</summary>
        public static IDevice Device(string id, string encodedType = null)
        {
            var device = new Mock<IDevice>();
            device.Setup(d => d.Id).Returns(id);
            var identity = new Mock<IDescriptionIdentity>();
            identity.Setup(i => i.EncodedType).Returns(encodedType);
            var description = new Mock<IDeviceDescription>();
            description.Setup(d => d.Identity).Returns(identity.Object);
            DescriptionManager.Setup(m => m.GetDescription(device.Object)).Returns(description.Object);
            return device.Object;
        }
    }
}
