/*
 * Adds ErrorTextExportProvider to the engineering services container under IExportProvider when
 * the module registers its services; the empty Initialize leaves nothing to set up afterwards.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ErrorTextsExportManager.Contracts.Services;

namespace Lanrovel.Implementations.ErrorTextsExportManager
{
    /// <summary>
    /// Registers the error text export provider.
    /// </summary>
    public class ErrorTextExportModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<IExportProvider, ErrorTextExportProvider>();
        }

        public void Initialize()
        {
        }
    }
}
