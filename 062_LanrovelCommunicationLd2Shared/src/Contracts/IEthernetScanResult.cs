/*
 * One device's Ethernet scan result: its name, IP settings as strings, and MAC as bytes, in an
 * ISettings map.
 */
namespace Lanrovel.Communication.Ld2.Shared.Contracts
{
    public interface IEthernetScanResult : ISettings
    {
        string DefaultGateway { get; set; }
        string DeviceName { get; set; }
        string IpAddress { get; set; }
        byte[] MacAddress { get; set; }
        string SubnetMask { get; set; }
    }
}
