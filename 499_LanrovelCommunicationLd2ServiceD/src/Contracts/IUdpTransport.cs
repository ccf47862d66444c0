/*
 * Contract for a disposable factory that, once configured, hands out and closes local UDP
 * endpoints keyed by their local socket address.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts
{
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using System;
    using System.Net;

    public interface IUdpTransport : IDisposable
    {
        void              CloseEndpoint(EndPoint local);
        void              Configure(ICommunicationConfiguration config);
        IUdpLocalEndpoint GetEndpoint(EndPoint local);
    }
}
