using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// PackageManager engine to provide several methods to load and install packages
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine7 : IPackageEngine6
	{
		/// <summary>
		/// Creates the installation context.
		/// </summary>
		/// <param name="package">The PackageDB.</param>
		/// <param name="mode">The mode.</param>
		/// <param name="bHideInUI">if set to <c>true</c> [b hide in UI].</param>
		/// <param name="packagePath">The package path.</param>
		/// <returns></returns>
		IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode,
			bool bHideInUI, string packagePath);

		/// <summary>
		/// Creates the installation context.
		/// </summary>
		/// <param name="package">The package.</param>
		/// <param name="packagePath">The package path.</param>
		/// <returns></returns>
		IPackageInstallationContext CreateContext(IPackage package, string packagePath);
	}
}
