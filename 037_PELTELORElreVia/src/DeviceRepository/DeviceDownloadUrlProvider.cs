/*
 * Gathers download locations for one device from every registered URL provider into a single
 * array. Each provider's result is flattened, with a null result treated as empty. Entries that
 * are null or have no URL are dropped, and URLs already seen are removed through
 * DeviceDownloadInfoComparer.
 */
namespace PELTELOR.ElreVia.DeviceRepository
{
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal static class DeviceDownloadUrlProvider
    {
        public static IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo devInfo)
        {
            // Order follows the provider order and then each provider's own order, and Distinct
            // keeps the first entry for each URL. Nulls are filtered before Distinct, so the
            // comparer never sees a null DownloadUrl.
            return
                APEnvironment.DeviceDownloadUrlProviders
                .SelectMany(p => p.GetDownloadUrls(deviceIdentification, devInfo) ?? new IDevicesDownloadInfo[0])
                .Where(i => i != null && i.DownloadUrl != null)
                .Distinct(new DeviceDownloadInfoComparer())
                .ToArray();
        }
    }

    internal class DeviceDownloadInfoComparer : IEqualityComparer<IDevicesDownloadInfo>
    {
        public bool Equals(IDevicesDownloadInfo x, IDevicesDownloadInfo y)
        {
            // Two infos count as the same download when their Uri values are equal, whatever their
            // concrete type.
            return x.DownloadUrl.Equals(y.DownloadUrl);
        }

        public int GetHashCode(IDevicesDownloadInfo obj)
        {
            return obj.DownloadUrl.GetHashCode();
        }
    }
}
