/*
 * A new IP address, subnet mask and gateway as raw bytes, keyed by the device's MAC address.
 */
namespace Lanrovel.Communication.Ld2.Shared.Contracts
{
    public interface ISetIpDeviceConfiguration : ISettings
    {
        byte[] KeyMacAddress { get; set; }
        byte[] ValueGateway { get; set; }
        byte[] ValueIpAddress { get; set; }
        byte[] ValueSubnetMask { get; set; }
    }
}
