using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Provides properties for the baseDir
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationContext6 : IPackageInstallationContext5
	{
		/// <summary>
		/// Gets or sets the package path. This path is the path to extracted base
		/// directory. It can be empty if the package should be installed out of
		/// an archive.
		/// </summary>
		/// <value>The package path.</value>
        string PackagePath{get;}
        /// <summary>
        /// Hash of the package the context was created for.
        /// </summary>
        string PackageHash{get;}

	}
}
