using Lanrovel.Engineering;
using Lanrovel.Engineering.ZenmeTo.Contracts.Services;

namespace Lanrovel.Implementations.ZenmeTo
{
    /// <summary>
    /// The module provides the implementation of the <see cref="IZenmeTo" />.
    /// </summary>
    public class ZenmeToModule : IEngineeringModule
    {
        /// <summary>
        /// Adds the <see cref="IZenmeTo" /> to the container.
        /// </summary>
        /// <param name="services">The list of services.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers the service under its interface. StartUp is invoked at container start and
            // hooks each program's change event.
            services.Add<IZenmeTo, ZenmeTo>();              
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void Initialize()
        {
            // we do not need to initialize anything 
        }
    }
}
