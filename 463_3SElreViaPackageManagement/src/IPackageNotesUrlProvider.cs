using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a service that determines the URL to the release notes of a package at the web.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageNotesUrlProvider
	{
		/// <summary>
		/// Calculates the notes URL.
		/// </summary>
		/// <param name="package">The package.</param>
		/// <param name="proposal">The proposal.</param>
		/// <param name="teaser">if set to <c>true</c> [teaser].</param>
		/// <param name="culture">The culture.</param>
		/// <returns></returns>
		String CalculateNotesUrl(IPackage package, String proposal, Boolean teaser, string culture);
	}

	/// <summary>
	/// A provider of package metadata for a given version constraint.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageProvider
	{
		/// <summary>
		/// Retrieve a package based on a given version constraint.
		/// </summary>
		/// <param name="stringId">The version constraint's Id.</param>
		/// <param name="versionConstraint">The version constraint.</param>
		/// <returns>Filename of the package or null if not found.</returns>
		String GetPackage(String stringId, VersionConstraint versionConstraint);

		/// <summary>
		/// Retrieve a package based on a given version constraint.
		/// </summary>
		/// <param name="stringId">The version constraint's Id.</param>
		/// <param name="versionConstraint">The version constraint.</param>
		/// <param name="directoryPath">The directory path for extraction.</param>
		/// <returns>Filename of the package or null if not found.</returns>
		String GetPackage(String stringId, VersionConstraint versionConstraint, String directoryPath);
	}

	/// <summary>
	/// An IPackageProvider that returns IPackageManifest objects on support.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageProvider2 : IPackageProvider
	{
		/// <summary>
		/// Retrieve a package based on a given version constraint and provide a package manifest if supported.
		/// </summary>
		/// <param name="stringId">The version constraint's Id.</param>
		/// <param name="versionConstraint">The version constraint.</param>
		/// <param name="manifest">A usable manifest of the package.</param>
		/// <param name="directoryPath">The path to which the package should be downloaded.</param>
		/// <returns>Filename of the package or null if not found.</returns>
		String GetPackage(String stringId, VersionConstraint versionConstraint, String directoryPath, out IPackageManifest manifest);
	}
}
