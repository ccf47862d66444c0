/*
 * Carries the version of the described object together with the package's id and version, all
 * three fixed at construction. The group link can be passed to the longer constructor or set later
 * from inside the assembly, and stays null with the shorter one.
 */
using System;

namespace DrameTro.PackageGroups
{
    public class PackageObject
    {
        public PackageObject(Version objectVersion, Guid packageId, Version packageVersion, PackageGroup packageGroup)
        {
            this.ObjectVersion = objectVersion;
            this.PackageId = packageId;
            this.PackageVersion = packageVersion;
            this.PackageGroup = packageGroup;
        }

        public PackageObject(Version objectVersion, Guid packageId, Version packageVersion)
        {
            this.ObjectVersion = objectVersion;
            this.PackageId = packageId;
            this.PackageVersion = packageVersion;
        }

        public Version ObjectVersion { get; }

        public PackageGroup PackageGroup { get; internal set; }

        public Guid PackageId { get; }

        public Version PackageVersion { get; }
    }
}
