/*
 * Pairs the object version taken from a package with the package Id and version, and optionally
 * with the group it belongs to.
 */
using System;

namespace Lanrovel.Engineering.PackageDictionaries.PackageGroups
{
    public class PackageObject
    {
        public PackageObject(Version objectVersion, Guid packageId, Version packageVersion, PackageGroup packageGroup)
        {
            ObjectVersion = objectVersion;
            PackageId = packageId;
            PackageVersion = packageVersion;
            PackageGroup = packageGroup;
        }

        /// <summary>
        /// Leaves PackageGroup null. Code in this assembly can set it later through the internal
        /// setter.
        /// </summary>
        public PackageObject(Version objectVersion, Guid packageId, Version packageVersion)
        {
            ObjectVersion = objectVersion;
            PackageId = packageId;
            PackageVersion = packageVersion;
        }

        public Version ObjectVersion { get; }

        public PackageGroup PackageGroup { get; internal set; }

        public Guid PackageId { get; }

        public Version PackageVersion { get; }
    }
}
