/*
 * Target identification tags numbered 1 to 10 without gaps.
 */
namespace PELTELOR.ElreVia.OnlineManager
{
    using PELTELOR.ElreVia.Core.Online;

    internal enum DeviceGetTargetIdTags : uint
    {
        Identification = 1,
        DeviceName = 2,
        VendorName = 3,
        NodeName = 4,
        Reply = 5,
        RuntimeVersion = 6,
        Flags = 7,
        NumChannels = 8,
        SerialNumber = 9,
        IpAddrInfo = 10,
    }
}
