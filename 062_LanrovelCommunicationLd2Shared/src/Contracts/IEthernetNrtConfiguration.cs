/*
 * Carries one timeout setting, exchanged as an ISettings key/value map.
 */
namespace Lanrovel.Communication.Ld2.Shared.Contracts
{
    public interface IEthernetNrtConfiguration : ISettings
    {
        int EsdcpConfigureTimeout { get; set; }
    }
}
