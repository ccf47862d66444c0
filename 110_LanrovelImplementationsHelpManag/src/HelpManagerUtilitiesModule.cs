using Lanrovel.Engineering;
using Lanrovel.Engineering.HelpManager.Contracts.Services.Utilities;

namespace Lanrovel.Implementations.HelpManager.Utilities
{
    /// <summary>
    /// implementation of the helpmanager utility as a module
    /// </summary>
    public class HelpManagerUtilitiesModule : IEngineeringModule
    {
        /// <summary>
        /// Adds all services, which this module provide
        /// </summary>
        /// <param name="services">
        /// The helpmanager utility services container.
        /// </param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers the help provider factory as the implementation of IHelpProviderFactory.
            services.Add<IHelpProviderFactory, HelpProviderFactory>(null);
        }

        /// <summary>
        /// init the utility with its module information
        /// </summary>
        public void Initialize()
        {
        }
    }
}
