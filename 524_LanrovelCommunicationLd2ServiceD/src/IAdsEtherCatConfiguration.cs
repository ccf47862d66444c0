/*
 * Extends the shared communication configuration contract with the port settings this ADS EtherCAT
 * transport needs.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;


namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.AdsEtherCat
{
    public interface IAdsEtherCatConfiguration : ICommunicationConfiguration
    {
        uint AdsRouterExternalPort { get; }

        int LoopbackPort { get; }

        int UdpRequestPort { get; }
    }
}
