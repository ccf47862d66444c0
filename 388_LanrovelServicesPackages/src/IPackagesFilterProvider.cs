/*
 * Service contract that supplies package filters by id, as the default or for a reset. It also
 * applies a filter to server packages, together with package group information, and returns the
 * packages that pass.
 */
using System.Collections.Generic;
using DrameTro.Manifest;
using DrameTro.PackageGroups;
using Lanrovel.Engineering;
using Lanrovel.Model.Packages;

namespace Lanrovel.Services.Packages {
    [Service]
    public interface IPackagesFilterProvider {
        IEnumerable<IPackagesFilter> InstallablePackagesFilter { get; }
        IEnumerable<PackageManifest> FilterPackages(IPackagesFilter packagesFilter, IEnumerable<PackageManifest> serverPackages, PackageGroupInformation packageGroupInformation);
        IPackagesFilter GetDefaultFilter();
        IPackagesFilter GetPackagesFilter(string filterId);
        IPackagesFilter GetResetFilter();
    }
}
