/*
 * Sends one datagram through UdpTransport between two loopback endpoints. The transport must be
 * configured before it hands out endpoints, and it returns the same endpoint object for the same
 * address. The received result carries the data and the sender's port.
 */
using System.Net;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Version2;
using Xunit;

namespace Ld2.Tests
{
    public class UdpTransportTests
    {
        /// <summary>
        /// Minimal configuration with one-second timeouts and keep-alive off; the values only need
        /// to satisfy Configure.
        /// </summary>
        private class Config : ICommunicationConfiguration
        {
            public int ConnectTimeout => 1000;
            public int DisconnectTimeout => 1000;
            public int KeepAliveCycle => 0;
            public int KeepAliveTimeout => 0;
            public int ReceiveTimeout => 1000;
            public int TransmitTimeout => 1000;
            public bool UseKeepAlive => false;
        }

        [Fact]
        public async Task DatagramTravelsBetweenTwoLocalEndpoints()
        {
            using var transport = new UdpTransport();
            // Asking for an endpoint before Configure throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => transport.GetEndpoint(new IPEndPoint(IPAddress.Loopback, 0)));
            transport.Configure(new Config());

            var a = new IPEndPoint(IPAddress.Loopback, FreePort());
            var b = new IPEndPoint(IPAddress.Loopback, FreePort());
            var receiver = transport.GetEndpoint(b);
            // A second request for the same address must return the identical endpoint object, not
            // a new socket.
            Assert.Same(receiver, transport.GetEndpoint(b));

            // The receive starts before the send, and the 200 ms delay gives it time to be
            // listening before the datagram goes out; a is passed to it along with the timeout.
            var receive = receiver.ReceiveAsync(TimeSpan.FromSeconds(5), a);
            await Task.Delay(200);
            await transport.GetEndpoint(a).SendAsync(b, new byte[] { 1, 2, 3 });

            var got = await receive;
            Assert.Equal(new byte[] { 1, 2, 3 }, got.Data);
            // The reported sender port must be a's port, showing the datagram left through a's
            // endpoint.
            Assert.Equal(a.Port, got.Endpoint.Port);
        }

        /// <summary>
        /// Gets a port the OS reports free by binding a TCP listener to port 0, reading the port it
        /// was given and releasing it again.
        /// </summary>
        private static int FreePort()
        {
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
