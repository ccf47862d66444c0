namespace Lanrovel.Implementations.Packages.PackagesFilter
{
    using System;

    using Engineering.Lpk.Manifest;

    /// <summary>
    /// Package info
    /// </summary>
    internal class PackageObjectInfo : IComparable
    {
        /// <summary>
        /// Initializes a new instance of the PackageObjectInfo class.
        /// </summary>
        /// <param name="objectVersion">The objectVersion</param>
        /// <param name="packageManifest">The packageManifest.</param>
        public PackageObjectInfo(Version objectVersion, PackageManifest packageManifest)
        {
            ObjectVersion = objectVersion;
            PackageManifest = packageManifest;
        }

        /// <summary>
        /// Gets the object version.
        /// </summary>
        public Version ObjectVersion { get; }

        public PackageManifest PackageManifest { get; }

        /// <summary>
        /// Compares versions.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>Version</returns>
        public int CompareTo(object obj)
        {
            var objectInfo = obj as PackageObjectInfo;

            if (objectInfo != null)
            {
                // Orders by object version only; the manifest plays no part, so two infos with
                // equal versions compare as 0.
                return this.ObjectVersion.CompareTo(objectInfo.ObjectVersion);
            }
            else
            {
                // Any other object, including null, sorts below this instance.
                return 1;
            }
        }
    }
}
