namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    using System.Collections.Generic;
    using System.Linq;

    using Engineering;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.PackageGroups;
    using Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Filters packages, based on customization, e.g. use only company specific packages
    /// </summary>
    internal class CustomizationFilter : IPackagesFilter
    {
        /// <summary>
        /// Filters the specified packages.
        /// </summary>
        /// <param name="packages">The packages to filter.</param>
        /// <param name="packageGroupInformation"></param>
        /// <returns>The filtered packages.</returns>
        public IEnumerable<PackageManifest> Filter(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation)
        {
            // With no customization service, or no package-manager settings, the input passes
            // through unchanged.
            var customization = SystemManager.GetService<Engineering.Customization.Contracts.Services.ICustomization>();
            if (customization?.PackageManager == null || !customization.PackageManager.UseOnlyCompanySpecificPackages)
            {
                // The same sequence is returned here, not a copy, so a lazy query is still
                // enumerated later by the caller.
                return packages;
            }

            // Return only company specific packages
            return packages.Where(packageManifest => string.Equals(customization.CompanyName, packageManifest.Company, System.StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
