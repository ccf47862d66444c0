/*
 * Holds the selectable filters fixed at construction and applies the customization filter before
 * the selected one. Default, reset and Id lookups scan the list in order and return the first
 * match or null.
 */
namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    using System.Collections.Generic;
    using System.Linq;

    using Engineering;
    using Engineering.Customization.Contracts.Services;
    using Engineering.Lpk.Manifest;
    using Engineering.PackageDictionaries.PackageGroups;
    using Engineering.PackageManagement.Contracts.Model;
    using Engineering.PackageManagement.Contracts.Services;
    using System;

    /// <summary>
    /// Provider for packages filter.
    /// </summary>
    [Component]
    internal class PackagesFilterProvider : IPackagesFilterProvider
    {
        /// <summary>
        /// One instance serves every call; it reads the customization service each time, so current
        /// settings apply.
        /// </summary>
        private readonly CustomizationFilter customizationFilter = new CustomizationFilter();

        /// <summary>
        /// Initializes a new instance of the <see cref="PackagesFilterProvider" /> class.
        /// </summary>
        public PackagesFilterProvider()
        {
            // List order decides lookups because each scan returns the first match. The
            // all-packages filter is the reset filter and the newest filter is the default.
            this.InstallablePackagesFilter = new List<ISelectablePackagesFilter>
            {
                new AllPackagesFilter { IsResetFilter = true },
                new NewestPackagesFilter { IsDefault = true },
                new NewerPackagesFilter()
            };
        }

        /// <summary>
        /// Gets the installable packages filter.
        /// </summary>
        public IEnumerable<ISelectablePackagesFilter> InstallablePackagesFilter { get; }

        public IEnumerable<PackageManifest> FilterPackages(ISelectablePackagesFilter packagesFilter, IEnumerable<PackageManifest> serverPackages, PackageGroupInformation packageGroupInformation)
        {
            if (packagesFilter == null)
            {
                throw new ArgumentNullException(nameof(packagesFilter));
            }
            // The company restriction comes first, so the selected filter only sees permitted
            // packages.
            var filteredPackages = this.customizationFilter.Filter(serverPackages, packageGroupInformation);

            return packagesFilter.Filter(filteredPackages, packageGroupInformation);
        }

        /// <summary>
        /// True when the single manifest survives the customization filter, which is always the
        /// case when company-only mode is off. Group information is not needed there, so null is
        /// passed.
        /// </summary>
        public bool IsValidPackage(PackageManifest packageManifest)
        {
            // Company specific packages
            return this.customizationFilter.Filter(new List<PackageManifest> { packageManifest }, null).Any();
        }

        public ISelectablePackagesFilter GetDefaultFilter()
        {
            foreach (var filter in InstallablePackagesFilter)
            {
                if (filter.IsDefault)
                {
                    return filter;
                }
            }

            // Reached only when no filter is flagged as default.
            return null;
        }

        public ISelectablePackagesFilter GetPackagesFilter(string filterId)
        {
            // A null or empty Id returns null without scanning.
            if (string.IsNullOrEmpty(filterId))
            {
                return null;
            }

            foreach (var filter in InstallablePackagesFilter)
            {
                // Ordinal string comparison against fixed Ids such as "1" for newest and "2" for
                // newer.
                if (filter.Id == filterId)
                {
                    return filter;
                }
            }

            return null;
        }

        public ISelectablePackagesFilter GetResetFilter()
        {
            foreach (var filter in InstallablePackagesFilter)
            {
                if (filter.IsResetFilter)
                {
                    return filter;
                }
            }

            // Reached only when no filter is flagged as reset.
            return null;
        }
    }
}
