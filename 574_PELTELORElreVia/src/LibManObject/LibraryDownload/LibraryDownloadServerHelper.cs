using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject.LibraryDownload
{
	internal static class LibraryDownloadServerHelper
	{
		/// <summary>
		/// Checks if one of the AP Security Server providers defines some servers
		/// </summary>
		/// <returns>True: servers are defined, false: no servers defined</returns>
		public static bool IsUsingSecureServer()
		{
			// Any registered provider counts, even one that returns no server URLs.
			return APEnvironment.SecureServerProviders.Any();
		}

		/// <summary>
		/// Gets all available download servers, either the one configured by the administrator (IsUsingSecureServer == true) or the ones configured by the user
		/// </summary>
		/// <returns>A list of server names, may be empty, but is never NULL.</returns>
		public static IList<string> GetAvailableLibraryDownloadServers()
		{
			// Provider servers replace the user-configured list entirely; the two lists are never
			// merged.
			IList<string> ret = new List<string>();

			if (IsUsingSecureServer())
			{
				foreach (var provider in APEnvironment.SecureServerProviders)
				{
					var list = provider.GetServerUrls(ServerUsage.LibraryDownload);
					ret.AddRange(list);
				}
			}
			else
			{
				var list = LibraryDownloadOptionsHelper.LibraryDownloadServers;
				foreach (object line in list)
				{
					// Entries that are not strings are added as null.
					ret.Add(line as string);
				}
			}

			return ret;
		}

		/// <summary>
		/// Checks if the given library download server URI complies with URI rules
		/// </summary>
		/// <param name="urlToCheck">The URL to test</param>
		/// <returns>True if URL is OK, false if not</returns>
		public static bool CheckLibraryDownloadUri(IDownloadFromServerInfo urlToCheck)
		{
			// Valid when at least one provider accepts the address; with no providers the result
			// is always false.
			bool isOk = false;
			foreach (var provider in APEnvironment.SecureServerProviders)
			{
				if (provider.IsValidServerAddress(ServerUsage.LibraryDownload, urlToCheck))
				{
					isOk = true;
					break;
				}
			}

			return isOk;
		}

		/// <summary>
		/// A server is active unless its URL is exactly on the disabled list; the comparison is
		/// ordinal and case-sensitive.
		/// </summary>
		internal static bool IsServerActive(string serverUrlToCheck)
		{
			foreach (object entry in LibraryDownloadOptionsHelper.LibraryDownloadDisabledServers)
			{
				string disabledUrl = entry as string;
				if (serverUrlToCheck == disabledUrl)
				{
					return false;
				}
			}

			return true;
		}
	}
}
