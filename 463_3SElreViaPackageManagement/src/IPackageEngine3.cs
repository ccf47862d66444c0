using System;
using System.Collections.Generic;


using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Adds update searching, installation info lookup and profile addition;
	/// BeginSearchForNewPackageUpdates pairs with EndSearchForNewPackageUpdates in the IAsyncResult
	/// pattern, so each Begin result goes to End to obtain the dictionary.
	/// </summary>
	[ReleasedInterface()]
	public interface IPackageEngine3 : IPackageEngine2
	{
	    /// <summary>
	    ///     Automatically search for Updates in the background every 24
	    ///     hours.
	    /// </summary>
        /// <param name="enabled">Indicating if the BackgroundUpdateSearch is enabled</param>
		void AutomaticUpdateSearch(bool enabled);

		/// <summary>
		/// Searches for updates for all installed packages.
		/// </summary>
		/// <returns>A dictionary of update information for each package ID</returns>
		IDictionary<string, IUpdateInfo> SearchForNewPackageUpdates();
	
		/// <summary>
		/// Searches for updates for all installed packages asynchronously.
		/// </summary>
		/// <returns>An IAsyncResult representing the Search for updates process</returns>
		IAsyncResult BeginSearchForNewPackageUpdates();
		
		/// <summary>
		/// Ends the search for updates for all installed packages async.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <returns>A dictionary of update information for each package ID</returns>
		IDictionary<string, IUpdateInfo> EndSearchForNewPackageUpdates(IAsyncResult result);

		/// <summary>
		/// Gets the last installed store package.
		/// </summary>
		/// <returns></returns>
		IPackageInstallationInfo GetLastInstalledStorePackage();

		/// <summary>
		/// Gets the package installation info.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="version">The version.</param>
		/// <returns></returns>
		IPackageInstallationInfo GetPackageInstallationInfo(Guid id, Version version);
		
		/// <summary>
		/// Adds the profile to the installed package.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="profile">The profile.</param>
		/// <returns></returns>
		bool AddProfile(IPackageInstallationContext context, String profile);
	}
}
