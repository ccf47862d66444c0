using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// Download information comes in addition to what the description itself holds.
    /// </summary>
    [ReleasedInterfaceAttribute]
    public interface IDeviceDownloadUrlProvider
    {
        /// <summary>
        /// Provides additional download Urls for the given device and deviceId
        /// </summary>
        /// <param name="deviceIdentification">Identifies the device</param>
        /// <param name="deviceInfo">The device info</param>
        /// <returns>Additional downloadurls and according descriptions</returns>
        IDevicesDownloadInfo[] GetDownloadUrls(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo);
    }
}
