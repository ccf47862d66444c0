/*
 * Device link between an offline and an online device: the base link's Device1 is exposed as the
 * offline device and Device2 as the online one, and the shared-description flag is fixed at
 * construction.
 */
using Lanrovel.Engineering;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ApplicationLogic
{
    internal class OfflineOnlineDeviceLink : DeviceLink
    {
        public OfflineOnlineDeviceLink(IDevice offlineDevice, IDevice onlineDevice, bool useSharedDeviceDescription = false)
            : base(offlineDevice, onlineDevice)
        {
            UseSharedDeviceDescription = useSharedDeviceDescription;
        }

        public IDevice OfflineDevice => Device1;

        public IDevice OnlineDevice => Device2;

        public bool UseSharedDeviceDescription { get; }
    }
}
