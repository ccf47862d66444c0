/*
 * Registers EasyLicense as the ILicenseSupplier and LicenseManager as the ILicenseManager;
 * Initialize does nothing.
 */
namespace Lanrovel.Engineering.EasyLicense.Implementations
{
    using global::Lanrovel.Engineering.EasyLicense.Contracts.Services;

    public class EasyLicenseModule : IEngineeringModule
    {
        public void AddServices(EngineeringServicesContainer services)
        {
            services.Add<ILicenseSupplier, EasyLicense>()
                    .Add<ILicenseManager, LicenseManager>();
        }

        public void Initialize()
        {
        }
    }
}
