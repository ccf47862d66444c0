using Lanrovel.Engineering;
using Lanrovel.Engineering.Configuration.Contracts.Services;

namespace Lanrovel.Implementations.Configuration
{
    /// <summary>
    /// Module exports services.
    /// </summary>
    public class ConfigurationModule : IEngineeringModule
    {
        #region Methods - Public

        /// <summary>
        /// Adds services
        /// </summary>
        /// <param name="services">The services.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Registers Configuration as the implementation behind IConfiguration.
            services.Add<IConfiguration, Lanrovel.Implementations.Configuration.Configuration>();
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void Initialize()
        {
        }
        #endregion
    }
}
