/*
 * Keeps one UdpLocalEndpoint per local address in a concurrent dictionary, creating it on first
 * request with send and receive timeouts read in milliseconds from the configuration. Configure
 * must run before GetEndpoint; closing an endpoint removes and disposes it, and disposing the
 * transport disposes every cached endpoint.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Version2
{
    using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
    using Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts;
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Net;

    public class UdpTransport : IUdpTransport
    {
        private readonly ConcurrentDictionary<EndPoint,UdpLocalEndpoint> dic;
        private ICommunicationConfiguration config;
        private bool isDisposed;

        public UdpTransport()
        {
            dic = new();
        }

        public void CloseEndpoint(EndPoint local)
        {
            // An address with no cached endpoint is ignored.
            if (dic.TryRemove(local, out var e))
            {
                e.Dispose();
            }
        }

        public void Configure(ICommunicationConfiguration configuration)
        {
            // Only endpoints created afterwards use the new timeouts; cached ones keep those they
            // were built with.
            config = configuration;
        }

        public void Dispose()
        {
            isDisposed = true;
            // Values are copied to a list first, then each endpoint is disposed before the
            // dictionary is emptied.
            dic.Values.ToList().ForEach(e=>e.Dispose());
            dic.Clear();
        }

        public IUdpLocalEndpoint GetEndpoint(EndPoint local)
        {
            if (config == null)
            {
                throw new InvalidOperationException("This instance needs to be configured");
            }
            if (isDisposed) throw new ObjectDisposedException("UdpTransport");
                // Under contention the factory can run more than once, but only one stored
                // instance is returned to every caller.
                return dic.GetOrAdd(local, l => new UdpLocalEndpoint(l,TimeSpan.FromMilliseconds(config.TransmitTimeout), TimeSpan.FromMilliseconds(config.ReceiveTimeout)));
        }
    }
}
