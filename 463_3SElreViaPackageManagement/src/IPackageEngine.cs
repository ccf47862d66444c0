using System;
using System.IO;

using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Root engine contract; later numbered interfaces each derive from the previous one, so a
	/// newer engine still serves callers written against an older one.
	/// </summary>
	[ReleasedInterface]
	public interface IPackageEngine
	{
		/// <summary>
		/// Loads a package from a compressed archive stream.
		/// </summary>
		IPackage LoadCompressedPackage(Stream stream);
		/// <summary>
		/// Loads a package already extracted under stBaseDir; the stream is read together with that
		/// directory.
		/// </summary>
		IPackage LoadExtractedPackage(Stream stream, string stBaseDir);

		/// <summary>
		/// Creates the installation context that install and uninstall calls take.
		/// </summary>
		IPackageInstallationContext CreateContext(IPackage package);

		/// <summary>
		/// Returns installation info for every installed package.
		/// </summary>
		IPackageInstallationInfo[] GetInstalledPackages();
		/// <summary>
		/// Looks up one installed package by id and version.
		/// </summary>
		IPackageInstallationContext GetInstalledPackage(Guid id, Version version);

		/// <summary>
		/// Installs a package
		/// </summary>
		/// <param name="context"></param>
		/// <returns>true, if installation was successful</returns>
		bool Install(IPackageInstallationContext context);

		/// <summary>
		/// Uninstalls the specified package.
		/// </summary>
		/// <param name="context">The context.</param>
		void Uninstall(IPackageInstallationContext context);
	}
}
