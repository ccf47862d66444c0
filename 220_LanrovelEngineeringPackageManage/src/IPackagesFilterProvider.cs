namespace Lanrovel.Engineering.PackageManagement.Contracts.Services
{
    using System.Collections.Generic;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.PackageGroups;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;

    /// <summary>
    /// Service interface for the <see cref="PackagesFilterProvider"/>.
    /// </summary>
    [Service]
    public interface IPackagesFilterProvider
    {
        /// <summary>
        /// Gets the installable packages filter.
        /// </summary>
        /// <value>The installable packages filter.</value>
        IEnumerable<ISelectablePackagesFilter> InstallablePackagesFilter { get; }

        /// <summary>
        /// Filters the packages.
        /// </summary>
        /// <param name="packagesFilter">The packages filter.</param>
        /// <param name="serverPackages">The server packages.</param>
        /// <param name="packageGroupInformation">The available packages.</param>
        IEnumerable<PackageManifest> FilterPackages(ISelectablePackagesFilter packagesFilter, IEnumerable<PackageManifest> serverPackages, PackageGroupInformation packageGroupInformation);

        /// <summary>
        /// Determines whether the specified package contains valid product type id and version.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        bool IsValidPackage(PackageManifest packageManifest);

        /// <summary>
        /// Gets the default <see cref="ISelectablePackagesFilter">filter</see>.
        /// </summary>
        ISelectablePackagesFilter GetDefaultFilter();

        /// <summary>
        /// Gets the <see cref="ISelectablePackagesFilter">filter</see> with the specified id.
        /// </summary>
        /// <param name="filterId">The filter id.</param>
        ISelectablePackagesFilter GetPackagesFilter(string filterId);

        /// <summary>
        /// Gets a <see cref="ISelectablePackagesFilter">filter</see> that retrieves and returns every PackageGroup.
        /// </summary>
        ISelectablePackagesFilter GetResetFilter();
    }
}
