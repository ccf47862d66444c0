/*
 * Runs an ESDCP broadcast scan over an in-memory network. The network keeps the frame the scan
 * sends and returns two identity frames from CollectFixedTime, both built with the same frame
 * helper. The test decodes the kept frame to check its command, then expects one device with its
 * name, IP address and subnet mask.
 */
using System.Net;
using System.Text;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp;
using Lanrovel.Communication.Ld2.Service.Driver.Scan.Esdcp.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts;
using Lanrovel.Communication.Ld2.Shared.Contracts;
using Lanrovel.Logging;
using Xunit;

namespace Ld2.Tests
{
    public class EsdcpScanTests
    {
        [Fact]
        public async Task BroadcastScanListsTheKnownDevicesThatAnswer()
        {
            var network = new Network();
            using var scan = new EsdcpScan(network, new NoLog());
            scan.Configure(new Config());

            var found = (await scan.FindAllNetworkSettingsAsync()).ScanResultsPerDevice.Cast<IEthernetScanResult>().ToArray();

            // The kept frame is parsed from Constants.HeaderSize onward; its command must be
            // Discover.
            Assert.Equal(EsdcpCommand.Discover, new EsdcpAnswer(network.Sent, Constants.HeaderSize, EsdcpCommand.Discover).Command);
            // Two devices answer, yet only the E94AMHE entry is listed.
            var device = Assert.Single(found);
            Assert.Equal("E94AMHE", device.DeviceName);
            Assert.Equal("10.0.0.17", device.IpAddress);
            Assert.Equal("255.255.255.0", device.SubnetMask);
        }

        private static byte[] Identity(string name, byte[] ip) => SendHelper.BuildFrame(EsdcpCommand.Identity, new byte[] { 1, 2, 3, 4, 5, 6 },
            new EsdcpOption(EsdcpOpt.DeviceName, EsdcpType.String, Encoding.UTF8.GetBytes(name)),
            new EsdcpOption(EsdcpOpt.IpAddress, EsdcpType.Ipv4, ip),
            new EsdcpOption(EsdcpOpt.NetMask, EsdcpType.Ipv4, new byte[] { 255, 255, 255, 0 }),
            new EsdcpOption(EsdcpOpt.GatewayAddress, EsdcpType.Ipv4, new byte[] { 10, 0, 0, 1 }));

        /// <summary>The network: records the broadcast and answers with a known and an unknown device.</summary>
        private class Network : IUdpTransport, IUdpLocalEndpoint
        {
            /// <summary>
            /// Holds the last frame sent; a later send overwrites it.
            /// </summary>
            public byte[] Sent;
            public void CloseEndpoint(EndPoint local) { }
            public void Configure(ICommunicationConfiguration config) { }
            public void Dispose() { }
            public IUdpLocalEndpoint GetEndpoint(EndPoint local) => this;
            public Task<DataReceivedArguments> ReceiveAsync(TimeSpan timeout, IPEndPoint remote) => throw new NotSupportedException();
            public Task SendAsync(IPEndPoint target, byte[] data)
            {
                Sent = data;
                return Task.CompletedTask;
            }

            /// <summary>
            /// Waits the full time given before answering, then returns both frames as coming from
            /// loopback port 3677.
            /// </summary>
            public async Task<DataReceivedArguments[]> CollectFixedTime(TimeSpan time)
            {
                await Task.Delay(time);
                var from = new IPEndPoint(IPAddress.Loopback, 3677);
                return new[] { new DataReceivedArguments(from, Identity("E94AMHE", new byte[] { 10, 0, 0, 17 })), new DataReceivedArguments(from, Identity("XY1", new byte[] { 10, 0, 0, 18 })) };
            }
        }

        private class Config : IEsdcpConfiguration
        {
            /// <summary>
            /// Fixed values: the scan sees scan option "all", an empty list of detectable types and
            /// a scan timeout of 50.
            /// </summary>
            public int EsdcpConfigureTimeout => 100;
            public string EsdcpDetectableTypes => "";
            public string EsdcpScanOption => "all";
            public int EsdcpScanTimeout => 50;
            public int ConnectTimeout => 100;
            public int DisconnectTimeout => 100;
            public int KeepAliveCycle => 100;
            public int KeepAliveTimeout => 100;
            public int ReceiveTimeout => 100;
            public int TransmitTimeout => 100;
            public bool UseKeepAlive => false;
        }
    }
}
