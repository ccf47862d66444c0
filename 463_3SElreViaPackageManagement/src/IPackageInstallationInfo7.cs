using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// The IPackage interface provides access to the package information and the extracted directory
    /// </summary>
    [ReleasedInterface()]
    public interface IPackageInstallationInfo7 : IPackageInstallationInfo6
    {
        /// <summary>
        /// Gets the tags of a package.
        /// </summary>
        /// <value>The tags of the package.</value>
        string Tags { get; }

        /// <summary>
        /// Gets the version of the ElreVia line that this package is made for.
        /// </summary>
        /// <value>The version of the ElreVia line that this package is made for.</value>
        Version LanguageModelVersion { get; }
    }
}
