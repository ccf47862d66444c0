using System;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// This interface represents the engine for creating packages. 
	/// </summary>
	/// <remarks>
	/// This PackageEngine15 creates new engine methods and overwrites existing ones. 
	/// </remarks>
	[ReleasedInterface()]
	public interface IPackageEngine15 : IPackageEngine14
	{
		/// <summary>
		/// Gets signature verification data of an installed package.
		/// </summary>
		/// <param name="id">The packages GUID.</param>
		/// <param name="version">The packages version.</param>
		/// <returns>Signature verification data or null if no data has been found.</returns>
		IPackageSignatureData GetPackageSignatureInfo(Guid id, Version version);

		/// <summary>
		/// Creates the context.
		/// </summary>
		/// <param name="package">The PackageDB.</param>
		/// <param name="mode">The mode.</param>
		/// <param name="bHideInUI">if set to <c>true</c> [b hide in UI].</param>
		/// <returns></returns>
		IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUI, string packagePath, string userEnvironmentVariableFile);

        /// <summary>
        /// Gets the installed packages.
        /// </summary>
        /// <param name="rootFolder">The root folder where to search for the installed packages. null indicates the standard package location</param>
        /// <returns></returns>
        IPackageInstallationInfo[] GetInstalledPackages(string rootFolder);

		/// <summary>
		/// Gets the installed package.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="version">The version.</param>
        /// <param name="rootFolder">The root folder where to search for the installed packages. null indicates the standard package location</param>
		/// <returns></returns>
        IPackageInstallationContext GetInstalledPackage(Guid id, Version version, string rootFolder);

		/// <summary>
		/// Uninstalls the specified package.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="bSuppressReferenceInstallation">if set to <c>true</c> [b suppress reference installation].</param>
		/// <param name="rootFolder">The root folder where to search for the installed packages. null indicates the standard package location</param>
        void Uninstall(IPackageInstallationContext context, bool bSuppressReferenceInstallation, string rootFolder);
    }
}
