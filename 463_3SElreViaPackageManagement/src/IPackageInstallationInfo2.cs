using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{

    /// <summary>
	/// The IPackage interface provides access to the package information and the extracted directory
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageInstallationInfo2 : IPackageInstallationInfo
	{
        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>The URL.</value>
		String URL{get; }
        /// <summary>
        /// Gets the store info.
        /// </summary>
        /// <value>The store info.</value>
        IStoreInfo StoreInfo{get;}
        /// <summary>
        /// Gets a value indicating whether [store package].
        /// </summary>
        /// <value><c>true</c> if [store package]; otherwise, <c>false</c>.</value>
        Boolean StorePackage{get;}
        /// <summary>
        /// Gets the update info.
        /// </summary>
        /// <value>The update info.</value>
        IUpdateInfo UpdateInfo{get; }

        /// <summary>
        /// Gets items of installation info about installed plugins.
        /// </summary>
        /// <value>Items of installation info about installed plugins.</value>
        IList<IPluginInfo> PluginInfos{get;}

        /// <summary>
        /// Gets items of installation info about installed libraries.
        /// </summary>
        /// <value>Items of installation info about installed libraries.</value>
        IList<ILibraryInfo> LibraryInfos { get; }
	}
}
