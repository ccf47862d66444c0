using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// The IPackage interface provides access to the package information and the extracted directory
    /// </summary>
    [ReleasedInterface()]
    public interface IPackageInstallationInfo6 : IPackageInstallationInfo5
    {
        /// <summary>
        /// Identifier used for strong-named packages, alongside the Guid Id.
        /// </summary>
        string Id2 { get; }

        /// <summary>
        /// The package references recorded for the installed package.
        /// </summary>
        IEnumerable<IReferenceInformation> ReferencedPackages
        {
            // Read-only; the references come from the installed package.
            get;
        }
    }
}
