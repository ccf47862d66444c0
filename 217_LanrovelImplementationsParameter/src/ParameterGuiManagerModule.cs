using Lanrovel.Engineering;
using Lanrovel.Engineering.ParameterGuiManager.Contracts.Services;

namespace Lanrovel.Implementations.ParameterGuiManager
{
    /// <summary>
    /// Defines a ParameterGuiManager module that is used by the Engineering Framework to register it's services
    /// </summary>
    public class ParameterGuiManagerModule : IEngineeringModule
    {
        /// <summary>
        /// Implements the IEngineeringModule.AddServices(..) method
        /// </summary>
        /// <param name="services">The services container to register the services of this module at</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Maps the contract to this component, so requests for IParameterGuiManager resolve to
            // ParameterGuiManagerComponent.
            services.Add<IParameterGuiManager, ParameterGuiManagerComponent>();
        }

        /// <summary>
        /// Implements the IEngineeringModule.Initialize() method
        /// </summary>
        public void Initialize()
        {
        }
    }
}
