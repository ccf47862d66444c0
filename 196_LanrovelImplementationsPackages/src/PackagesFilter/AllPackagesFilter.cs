/*
 * Supplies the package filter that applies no restriction, so every package stays visible.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.PackageGroups;
using Lanrovel.Implementations.Packages.Properties;

namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    internal class AllPackagesFilter : PackagesFilterBase
    {
        public override string Id
        {
            get { return "0"; }
        }

        public override string Text
        {
            get { return Resources.PackagesFilterAllPackages; }
        }

        public override IEnumerable<PackageManifest> Filter(IEnumerable<PackageManifest> packages, PackageGroupInformation packageGroupInformation)
        {
            // The same enumerable instance is returned unchanged, and the group information is
            // ignored.
            return packages;
        }
    }
}
