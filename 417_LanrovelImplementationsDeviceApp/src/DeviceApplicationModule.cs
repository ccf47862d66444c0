namespace Lanrovel.Implementations.DeviceApplication
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.DeviceApplication.Contracts.Services;

    /// <summary>
    /// Implements the <see cref="IEngineeringModule"/> for device application impementations.
    /// </summary>
    public class DeviceApplicationModule : IEngineeringModule
    {
        #region Implementation of IEngineeringModule

        /// <summary>
        /// Add the services of this module.
        /// </summary>
        /// <param name="services">The engineering services container.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers the manager, the shared data service and the ISeriesMotec data service, so
            // the dependency container can resolve each of them through its interface.
            services.Add<IDeviceApplicationData, DeviceApplicationData>(null).
                Add<IDeviceApplicationManager, DeviceApplicationManager>(null).
                Add<IISeriesMotecDeviceApplicationDataService, ISeriesMotecDeviceApplicationDataService>(null);
        }

        /// <summary>
        /// Initialize the services of this module for the startup of this framework.
        /// </summary>
        public void Initialize()
        {
        }

        #endregion
    }
}
