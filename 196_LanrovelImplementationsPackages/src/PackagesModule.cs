/*
 * Registers the package services with the engineering container and, once initialization runs,
 * lets a caller-supplied callback add package strategies to the shared strategy manager.
 */
namespace Lanrovel.Implementations.Packages
{
    using System;
    using Engineering;
    using Engineering.PackageManagement.Contracts.Services;

    public class PackagesModule : IEngineeringModule
    {
        private readonly Action<IPackageStrategyManager> registerPackageStrategies;
        /// <summary>
        /// Created in AddServices and registered as the container's IPackageStrategyManager
        /// instance. Initialize hands this same object to the callback, so AddServices must run
        /// first or the callback receives null.
        /// </summary>
        private PackageStrategyManager packageStrategyManager;

        public PackagesModule(Action<IPackageStrategyManager> registerPackageStrategies = null)
        {
            this.registerPackageStrategies = registerPackageStrategies;
        }

        public void AddServices(EngineeringServicesContainer services)
        {
            this.packageStrategyManager = new PackageStrategyManager();
            services.Add<IHashValues, HashValues>()
                .Add<IModuleRepository, ModuleRepository>()
                .Add<IModuleRepositoryAccess, ModuleRepositoryAccess>()
                .Add<IOfflinePackages, PackagesAttributes>()
                .Add<IPackageManager, PackageManager>()
                .Add<IPackageRepository, PackageRepository>()
                .Add<IPackagesFilterProvider, PackagesFilter.PackagesFilterProvider>()
                .Add<IPackageStrategyManager, PackageStrategyManager>(this.packageStrategyManager)
                .Add<IPackagesRestrictions, PackagesAttributes>()
                .Add<ISafetyDevices, PackagesAttributes>()
                .Add<IRepositoryView, RepositoryView>();
        }

        public void Initialize()
        {
            // Nothing happens without a callback; strategies it registers go into the static
            // registry shared by every PackageStrategyManager.
            this.registerPackageStrategies?.Invoke(this.packageStrategyManager);
        }
    }
}
