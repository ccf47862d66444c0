using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Provides some helper methods for package item factories.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageManagerExtensionHelper
	{
		/// <summary>
		/// Enumerates the supported cultures.
		/// </summary>
		/// <remarks>
		/// The supported cultures are found by checking each installed resource dll.
		/// </remarks>
		/// <returns>An enumeration of supported cultures.</returns>
		IEnumerable<CultureInfo> EnumerateSupportedCultures();

		/// <summary>
		/// Creates an IPath instance.
		/// </summary>
		/// <param name="extractedLocalPath">The extracted local path.</param>
		/// <param name="checkExistence">if set to <c>true</c> then it is checked
		/// whether the designated file exists and if so creates the archive path.</param>
		/// <returns>An IPath instance.</returns>
		IPath CreatePath(String extractedLocalPath, Boolean checkExistence);

		/// <summary>
		/// Creates an IPath instance.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="package">The actual package.</param>
		/// <returns>An IPath instance.</returns>
		IPath CreatePath(XmlElement element, IPackage package);

		/// <summary>
		/// Calculates the directory checksum.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		String CalculateDirectoryChecksum(String path);
	}
}
