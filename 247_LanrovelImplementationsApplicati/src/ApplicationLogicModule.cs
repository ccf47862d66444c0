// ReSharper disable once CheckNamespace

namespace Lanrovel.Implementations.ApplicationLogic
{
    using Engineering;
    using Engineering.ApplicationLogic.Contracts.Services;
    using Engineering.Device.Contracts.Services;
    using DeviceList;

    /// <summary>
    /// Service (SOP) module for ApplicationLogic.
    /// </summary>
    public class ApplicationLogicModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            // Each interface is mapped to its implementation in this assembly; Add returns the
            // container, which allows the chained calls.
            services.Add<IApplicationLogic, ApplicationLogicComponent>()
                    .Add<IDeviceDisplayInfoProvider, DeviceDisplayInfoProvider>()
                    .Add<IDeviceLinks, DeviceLinks>()
                    .Add<IDeviceListConfiguration, DeviceListConfiguration>()
                    .Add<IDoubleAxes, DoubleAxes>()
                    .Add<IOfflineFrameFacade, OfflineFrameFacade>()
                    .Add<IOfflineDeviceFacade, OfflineDeviceFacade>();
        }

        public void Initialize()
        {
            // No startup work is needed here; the module's whole effect comes from the
            // registrations in AddServices.
            return;
        }
    }
}
