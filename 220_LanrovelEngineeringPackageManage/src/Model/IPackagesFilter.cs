/*
 * Narrows a sequence of package manifests to those the filter keeps, with the package group
 * information given for the choice.
 */
namespace Lanrovel.Engineering.PackageManagement.Contracts.Model
{
    using System.Collections.Generic;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.PackageGroups;

    public interface IPackagesFilter
    {
        IEnumerable<PackageManifest> Filter(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation);
    }
}
