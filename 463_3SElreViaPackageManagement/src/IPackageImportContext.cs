using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageImportContext interface provides an installation info for importing packages.
    /// Package import allows importing of packages from CD. That packages should be contained in
    /// special place of the CD-ROM. The package import context is an information about a package
    /// which can be imported.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageImportContext
	{
        /// <summary>
        /// Gets the installation info.
        /// </summary>
        /// <value>The installation info.</value>
		IPackageInstallationInfo5 InstallationInfo{get;}

        /// <summary>
        /// Gets the status of the import operation.
        /// </summary>
        /// <value>The status.</value>
		ImportStatus Status {get;}

        /// <summary>
        /// Gets the reason, why the context has the specified status.
        /// </summary>
        /// <value>The reason.</value>
		string Reason {get;}
	}
}
