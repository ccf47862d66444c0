/*
 * Picks where the library download server list comes from. If any secure server provider is
 * registered, the URLs are gathered from those providers for library download use; otherwise they
 * are read from the saved options. A server counts as active unless its URL appears in the saved
 * list of disabled servers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ELREVIA.Security.SecurityManager;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
    internal static class DownloadServerHelper
    {
        public static bool IsUsingSecureServer()
        {
            return APEnvironment.SecureServerProviders.Any();
        }

		public static IList<string> GetAvailableLibraryDownloadServers()
		{
            IList<string> urls = new List<string>();
            if (APEnvironment.SecureServerProviders.Any())
            {
                foreach (var provider in APEnvironment.SecureServerProviders)
                    urls.AddRange(provider.GetServerUrls(ServerUsage.LibraryDownload));
            }
            else
            {
                foreach (object obj in OptionsHelper.LibraryDownloadServers)
                {
                    urls.Add(obj as string);
                }
            }
            return urls;			
		}

        internal static bool IsServerActive(string serverUrlToCheck)
        {
            foreach (object obj in OptionsHelper.LibraryDownloadDisabledServers)
            {
                var url = obj as string;

                if (serverUrlToCheck == url)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
