using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// The IPackageEngine9 interface provides manipulations on components of subpackages. Especially the source of archives
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine9 : IPackageEngine8
	{
		/// <summary>
		/// Gets the packages for import.
		/// </summary>
		/// <param name="stRootPathSource">The source root path.</param>
		/// <returns>Enumeration of PackageImportContexts</returns>
		IEnumerable<IPackageImportContext> GetPackagesForImport(string stRootPathSource);

        /// <summary>
        /// Gets the selected components from source.
        /// </summary>
        /// <param name="stRootPathSource">The source root path.</param>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        IEnumerable<Int32> GetSelectedComponentsFromSource(string stRootPathSource, IPackageInstallationContext context);

        /// <summary>
        /// Maps target directory ids to directory paths read from the source root, keyed like the
        /// ids given to SetTargetDirectory.
        /// </summary>
        IDictionary<Int32, string> GetTargetDirectoryDefinitionsFromSource(string stRootPathSource, IPackageInstallationContext context);
	}
}
