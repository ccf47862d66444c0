using System;
using System.IO;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageEngine13 interface provides additional methods to load a package manifest without loading and extracting a package
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine13 : IPackageEngine12
	{
		/// <summary>
		/// Loads the package manifest from a compressed package.
		/// </summary>
		/// <param name="compressedStream">The compressed stream.</param>
		/// <param name="bLeaveOpen">if set to <c>true</c> [b leave open].</param>
		/// <returns>The package's manifest</returns>
		IPackageManifest LoadManifestFromCompressedPackage(Stream compressedStream, bool bLeaveOpen);

		/// <summary>
		/// Loads the package manifest from a package that is extracted locally
		/// </summary>
		/// <param name="manifestPath">The manifest file path.</param>
		/// <returns>The package's manifest</returns>
		IPackageManifest LoadManifestFromExtractedPackage(String manifestPath);
	}
}
