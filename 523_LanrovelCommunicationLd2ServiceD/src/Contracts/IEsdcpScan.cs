using System.Threading.Tasks;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Shared.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Contracts
{
    /// <summary>
    /// Finds devices on the Ethernet networks and sets their IPv4 settings (ESDCP over UDP).
    /// </summary>
    public interface IEsdcpScan
    {
        void Configure(IEsdcpConfiguration configuration);

        Task<string[]> FindAllIpAddressesAsync();

        Task<DeviceScanResultExtended> FindAllNetworkSettingsAsync();

        Task SetIpAddressAsync(ISetIpDeviceConfiguration configData);
    }

    /// <summary>
    /// Timeouts in milliseconds. EsdcpScanOption names the adapter to scan ("all" or empty for
    /// every adapter); EsdcpDetectableTypes is a comma separated list of device type prefixes.
    /// </summary>
    public interface IEsdcpConfiguration : ICommunicationConfiguration
    {
        int EsdcpConfigureTimeout { get; }

        string EsdcpDetectableTypes { get; }

        string EsdcpScanOption { get; }

        int EsdcpScanTimeout { get; }
    }
}
