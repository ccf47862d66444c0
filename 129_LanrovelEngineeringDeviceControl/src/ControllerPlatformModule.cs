/*
 * Registers this platform's four service implementations against their interfaces in the
 * engineering services container, chaining each Add call on the container.
 */
namespace Lanrovel.Engineering.Device.ControllerPlatform.Implementations {
    using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Services;
    using Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ErrorManagement;
    using Lanrovel.Engineering.Device.ControllerPlatform.Implementations.ModuleHandler;

    public class ControllerPlatformModule : IEngineeringModule {
        public void AddServices(EngineeringServicesContainer services) {
            services
                .Add<IDeviceCommands, DeviceCommands>()
                .Add<IErrorManagement, ErrorManagementComponent>()
                .Add<ILogbookResolver, LogbookResolver>()
                .Add<IModuleHandler, ModuleHandlerComponent>();
        }

        /// <summary>
        /// Left empty because all setup happens through the registrations in AddServices.
        /// </summary>
        public void Initialize() {
        }
    }
}
