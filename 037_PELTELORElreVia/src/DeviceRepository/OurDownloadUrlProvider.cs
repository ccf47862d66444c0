/*
 * Builds the download locations for one device from the configured download servers. Each
 * non-blank server gets a URL of the form server/Type/Id/Version, and only active servers whose
 * URL parses are kept. Duplicates are removed by URL, and in secure mode any URL the server check
 * rejects is dropped. The results are DevicesDownloadInfo objects, which DevicesDownloadManager
 * recognizes and turns into device.zip requests.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using System;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;
    using ELREVIA.Security.SecurityManager;
    using System.Collections.Generic;
    using System.Linq;

    [TypeGuid("{E37BA526-A5BD-471F-A259-622870774F6C}")]
    public class OurDownloadUrlProvider : IDeviceDownloadUrlProvider
    {
        public IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
        {
            LList<IDevicesDownloadInfo> urls = new LList<IDevicesDownloadInfo>();
            IList<string> servers = DownloadServerHelper.GetAvailableDevicesDownloadServers();
            for (int i = 0; i < servers.Count; ++i)
            {
                string server = servers[i];
                if (string.IsNullOrWhiteSpace(server))
                {
                    continue;
                }

                string stUrl = string.Format("{0}/{1}/{2}/{3}",
                    server.TrimEnd('\\', '/'),
                    deviceIdentification.Type,
                    deviceIdentification.Id,
                    deviceIdentification.Version);

                // A URL that does not parse is skipped quietly, and so is one from an inactive
                // server.
                try
                {
                    Uri uriDeviceDownloadRequest = new Uri(stUrl);
                    if (DownloadServerHelper.IsServerActive(server))
                    {
                        urls?.Add(new DevicesDownloadInfo(uriDeviceDownloadRequest));
                    }
                }
                catch
                {
                }
            }

            // Keeps the first entry for each distinct URL, in server order.
            List<IDevicesDownloadInfo> lstRetDiD = urls.Distinct(new DeviceDownloadInfoComparer()).ToList();

            // When security is enabled, we will not allow any server that is not approved.
            if (DownloadServerHelper.IsUsingSecureServer())
            {
                // Each candidate is checked in secure mode; every DevicesDownloadInfo implements
                // IDownloadFromServerInfo, so the cast yields the same object.
                foreach (IDevicesDownloadInfo diDUrl in urls)
                {
                    if (!DownloadServerHelper.CheckDevicesDownloadUri(diDUrl as IDownloadFromServerInfo))
                    {
                        lstRetDiD.Remove(diDUrl);
                    }
                }
            }
            return lstRetDiD.ToArray();
        }
    }

    /// <summary>
    /// Holds one URL fixed at construction; this concrete type marks a location that still needs
    /// "device.zip" appended before download.
    /// </summary>
    internal class DevicesDownloadInfo : IDevicesDownloadInfo, ELREVIA.Security.SecurityManager.IDownloadFromServerInfo
    {
        #region Construction and Initialization
        public DevicesDownloadInfo(Uri downloadUrl)
        {
            DownloadUrl = downloadUrl;
        }
        #endregion

        #region IDevicesDownloadInfo Members
        public Uri DownloadUrl { get; }
        #endregion

    }
}
