/*
 * Registers LflManager as the ILflManager implementation in the engineering services container;
 * Initialize needs no setup and does nothing.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.LflManagement.Contracts.Services;

namespace Lanrovel.Implementations.LflManagement
{
    public class LflManagementModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<ILflManager, LflManager>();
        }

        public void Initialize()
        {
        }
    }
}
