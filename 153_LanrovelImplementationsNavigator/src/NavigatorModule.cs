using Lanrovel.Engineering;
using Lanrovel.Implementations.Navigator;
using Lanrovel.Engineering.Navigator.Contracts.Services;

namespace Lanrovel.Implementations.Navigator
{
    /// <summary>
    /// Implementation for the navigator component.
    /// </summary>
    public class NavigatorModule : IEngineeringModule
    {
        /// <summary>
        /// Adds services for navigator implementation.
        /// </summary>
        /// <param name="services">The services.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<INavigator, Navigator>();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
        }

    }
}
