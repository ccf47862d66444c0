using Lanrovel.Engineering.EasyLicense.Contracts.Model;
using Lanrovel.Engineering.EasyLicense.Contracts.Services;
using Microsoft.Practices.Unity;

namespace Lanrovel.Engineering.EasyLicense.Implementations
{
    /// <summary>
    /// Marked as a component so the container creates it and calls StartUp.
    /// </summary>
    [Component]
    internal class LicensedFeatures : ILicensedFeatures, IComponent
    {
        /// <summary>
        /// Returns the number of allowed devices per project
        /// independent from the license level.
        /// </summary>
        public int NumberOfAllowedDevices
        {
            get
            {
                // Any level below Standard, including no license at all, is limited to one device
                // per project.
                if (!LicenseSupplier.HasLicense(LicenseLevel.Standard))
                {
                    // No license or base level.
                    return 1;
                }

                // Standard, advanced or premium license level.
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Returns, if offline devices can be saved for future use
        /// depending on the license level.
        /// </summary>
        public bool CanSaveOfflineDevices
        {
            // Uses the same Standard threshold as the device limit, so both features unlock
            // together.
            get { return LicenseSupplier.HasLicense(LicenseLevel.Standard); }
        }

        /// <summary>
        /// Use the dependency injection container to resolve dependency declarations
        /// on this object.
        /// </summary>
        [Dependency]
        public ILicenseSupplier LicenseSupplier { get; set; }

        /// <summary>
        /// starts the object
        /// </summary>
        public void StartUp()
        {
            // Injection runs only once the system manager is initialized; until then
            // LicenseSupplier stays null and both properties would throw on access.
            if (SystemManager.IsInitialized)
            {
                SystemManager.InjectServices(this);
            }
        }
    }
}
