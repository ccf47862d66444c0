/*
 * Decides which device download servers are offered. When any secure server provider is
 * registered, server URLs and URL checks come from those providers. Otherwise the URLs come from
 * the stored options, where a second options list marks servers as disabled.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.Security.SecurityManager;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceRepository
{
    static internal class DownloadServerHelper
    {
        public static bool IsUsingSecureServer()
        {
            return APEnvironment.SecureServerProviders.Any();
        }

        public static IList<string> GetAvailableDevicesDownloadServers()
        {
            IList<string> urls = new List<string>();

            if (!APEnvironment.SecureServerProviders.Any())
            {
                foreach (var deviceDownloadUrl in OptionsHelper.DevicesDownloadServers)
                {
                    // Option entries that are not strings become null entries, because 'as string'
                    // yields null for them.
                    urls.Add(deviceDownloadUrl as string);
                }
            }
            else
            {
                foreach (var prov in APEnvironment.SecureServerProviders)
                {
                    urls.AddRange(prov.GetServerUrls(ServerUsage.DeviceDownload));
                }
            }

            return urls;
        }

        public static bool CheckDevicesDownloadUri(IDownloadFromServerInfo urlToCheck)
        {
            bool checkUrlOkay = false;

            // Returns true as soon as one provider accepts the address; with no providers
            // registered the result is false.
            foreach (var prov in APEnvironment.SecureServerProviders)
            {
                if (prov.IsValidServerAddress(ServerUsage.DeviceDownload, urlToCheck))
                {
                    checkUrlOkay = true;
                    break;
                }
            }
            return checkUrlOkay;
        }

        internal static bool IsServerActive(string serverUrlToCheck)
        {
            foreach (var disabledServerObj in OptionsHelper.DevicesDownloadDisabledServers)
            {
                string disabledServerUrl = disabledServerObj as string;

                // Matching uses ordinal, case-sensitive equality, so a disabled entry has to be
                // spelled exactly like the URL being checked.
                if (serverUrlToCheck == disabledServerUrl)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
