/*
 * Registers MonitorWindowManagerImplementation as the IMonitorWindowManager service in the
 * engineering service container, and Initialize needs no further setup.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.MonitorWindowManager.Contracts.Services;

namespace Lanrovel.Implementations.MonitorWindowManager
{
    /// <summary>
    /// Monitor windows Module
    /// </summary>
    public class MonitorWindowModule : IEngineeringModule
    {
        /// <inheritdoc/>
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IMonitorWindowManager, MonitorWindowManagerImplementation>();
        }

        /// <inheritdoc/>
        public void Initialize()
        {
        }
    }
}
