/*
 * Engineering module that registers ApplicationControllerComponent as the IApplicationController
 * service and has nothing to initialize.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationController.Contracts.Services;

namespace Lanrovel.Implementations.ApplicationController
{
    /// <summary>
    /// Module exports the application controller service.
    /// </summary>
    public class ApplicationControllerModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            // The component's constructor reads the name, version and title from the entry
            // assembly.
            services.Add<IApplicationController, ApplicationControllerComponent>();
        }

        public void Initialize()
        {
        }
    }
}
