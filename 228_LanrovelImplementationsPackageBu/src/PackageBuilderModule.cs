namespace Lanrovel.Implementations.PackageBuilder
{
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.PackageBuilder.Contracts.Services;

    /// <summary>
    /// Registers the package builder with the engineering kernel; Initialize does nothing.
    /// </summary>
    public class PackageBuilderModule : IEngineeringModule
    {
        /// <summary>
        /// Adds services to the engineering kernel system.
        /// </summary>
        /// <param name="services">Container to which services should be added.</param>
        public void AddServices(EngineeringServicesContainer services)
        {
            // Binds IPackageBuilder to PackageBuilder, so consumers resolving the interface get
            // this implementation.
            services.Add<IPackageBuilder, PackageBuilder>();
        }

        /// <summary>
        /// Initializes the implementation module.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
