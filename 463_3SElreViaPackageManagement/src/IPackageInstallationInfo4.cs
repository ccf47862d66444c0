using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// The IPackage interface provides access to the package information and the extracted directory
    /// </summary>
    [ReleasedInterface()]
    public interface IPackageInstallationInfo4 : IPackageInstallationInfo3
    {
        /// <summary>
        /// Build identifier of the installed package, matching IPackage5.Build.
        /// </summary>
        string Build { get; }
    }
}
