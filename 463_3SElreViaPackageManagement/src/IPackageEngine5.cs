using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds UAC-aware install and uninstall paths; SupportsUAC and DoesPackageDBRequireElevation
	/// let a caller decide whether to use them before calling.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine5 : IPackageEngine4
	{
		/// <summary>
		/// Gets whether the handling of UAC required 
		/// </summary>
		/// <returns></returns>
		bool SupportsUAC();

		/// <summary>
		/// UACs the aware install.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="packageFile">The package file.</param>
		bool UACAwareInstall(IPackageInstallationContext context, string packageFile);

		/// <summary>
		/// Uninstalls the specified package.
		/// </summary>
		/// <param name="context">The context.</param>
		void UACAwareUninstall(IPackageInstallationContext context);

		/// <summary>
		/// Determines whether package db requires elevation.
		/// </summary>
		/// <returns>
		///     <c>true</c> if [package db requires elevation]; otherwise, <c>false</c>.
		/// </returns>
		bool DoesPackageDBRequireElevation();

		/// <summary>
		/// Creates the installation context.
		/// </summary>
		/// <param name="package">The PackageDB.</param>
		/// <param name="mode">The Installation Mode.</param>
		/// <param name="bHideInUI">if set to <c>true</c> [b hide in UI].</param>
		/// <returns></returns>
		IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI);

		/// <summary>
		/// Executes the post install actions.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		bool ExecutePostInstallActions(IPackageInstallationContext context);
	}
}
