/*
 * Runs the Ethernet driver against local peers: GciPeer answers GCI requests over TCP loopback,
 * and a UDP socket on port 3677 answers the driver's discovery scan. StartDriver writes the
 * driver's settings file before creating the driver and checks that Connect fails until Initialize
 * has run, so each test works with a freshly initialized driver.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Soltano.Driver.Common;
using Soltano.Driver.Contracts;
using Soltano.Driver.EthernetNrt;
using Xunit;

namespace Soltano.Tests
{
    [Collection("Soltano")]
    public class DriverEthernetNrtTests
    {
        private readonly SoltanoEnv _env;
        public DriverEthernetNrtTests(SoltanoEnv env) => _env = env;

        private IDriver StartDriver()
        {
            _env.WriteSetting("Soltano.Driver.Ethernet.xml",
                "<Ethernet UsePing=\"0\" UseGciKeepAlive=\"0\" RxTimeoutGCI=\"3000\" ScanTimeout=\"1500\"/>");
            IDriver driver = new DriverEthernetNrt();
            driver.InitLog(_env.Log, _env.Log);
            Assert.Equal(0xDDE11004u, driver.Connect("127.0.0.1:1", "").ErrorCode); // not initialized
            Assert.True(driver.Initialize().Success);
            return driver;
        }

        [Fact]
        public void GciReadWriteAndBlockReadOverTcpLoopback()
        {
            using (var peer = new GciPeer())
            {
                peer.SetString(DriverHelper.Code2Index(200), "E84AYCET");
                peer.SetString(DriverHelper.Code2Index(99), "1.2.0.0");
                // Key 0x5000 << 8 | 1 is index 0x5000, subindex 1; the little-endian bytes 0x34,
                // 0x12 read back as the UI2 value 0x1234.
                peer.Values[0x5000 << 8 | 1] = new byte[] { 0x34, 0x12, 0, 0, 0, 0, 0, 0 };
                var driver = StartDriver();
                var connection = "127.0.0.1:" + peer.Port;
                Assert.True(driver.Connect(connection, "").Success);

                var word = new DrvParameter(connection, 0, 0x5000, 1, (ushort)VTTypes.UI2);
                var dword = new DrvParameter(connection, 0, 0x5001, 0, (ushort)VTTypes.UI4);
                var missing = new DrvParameter(connection, 0, 0x5002, 0, (ushort)VTTypes.UI4);
                Assert.Equal((ushort)0x1234, driver.ReadParameter(word).Value);
                // 70000 does not fit 16 bits, so the parameter is UI4; the peer stores the write
                // under key 0x500100 and serves it again to the block read below.
                Assert.True(driver.WriteParameter(new DrvWriteParameterRequest(dword, 70000u)).Success);
                // 0x5002 was never set, so the peer answers with its unknown-parameter code
                // 0x840E.
                Assert.Equal(0x840Eu, driver.ReadParameter(missing).ErrorCode);

                // Device class E84 reads in blocks: one PAR_ReadBlk with a per-slot error.
                var block = driver.ReadParameters(new[] { word, dword, missing });
                Assert.Equal(new object[] { (ushort)0x1234, 70000u, null }, block.ReadResults.Select(r => r.Value));
                Assert.Equal(0x840Eu, block.ReadResults[2].ErrorCode);
                // One failed slot leaves the block read as a whole successful; the error travels
                // in that slot's result.
                Assert.True(block.Success);
                // Three parameters went out in one request, so the peer counted a single block
                // read.
                Assert.Equal(1, peer.BlockReads);
                driver.Shutdown();
            }
        }

        [Fact]
        public void EsdcpDiscoveryOverLoopbackListsKnownTypesOnly()
        {
            var driver = StartDriver();
            using (var device = new UdpClient(new IPEndPoint(IPAddress.Any, 3677)))
            {
                var answers = Task.Run(() =>
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    var discover = device.Receive(ref from);
                    Assert.Equal(1, discover[19]); // Discover
                    foreach (var name in new[] { "E84AYCET", "X99" })
                    {
                        var reply = Identity(name, new byte[] { 192, 0, 2, (byte)name.Length });
                        device.Send(reply, reply.Length, from);
                    }
                });
                var scan = driver.Scan("127.0.0.1");
                // Wait rethrows any assertion failure of the answering task, wrapped in an
                // AggregateException.
                answers.Wait();
                Assert.True(scan.Success);
                // Only the E84AYCET answer is listed; the X99 device is dropped.
                Assert.Equal(new[] { "192.0.2.8" }, scan.Connections);
            }
            driver.Shutdown();
        }

        private static byte[] Identity(string name, byte[] ip)
        {
            var nameBytes = Encoding.ASCII.GetBytes(name);
            // Two options, each with a 4-byte head whose third byte is the length of what follows:
            // first the name, then the 4-byte address.
            var options = new byte[] { 1, 0, (byte)nameBytes.Length, 1 }.Concat(nameBytes)
                .Concat(new byte[] { 3, 0, 4, 2 }).Concat(ip).ToArray();
            // The options start at byte 54; for "E84AYCET" they take 4 + 8 + 4 + 4 = 20 bytes,
            // giving a 74-byte frame.
            var frame = new byte[54 + options.Length];
            new byte[] { 0xaf, 0xfe, 0xba, 0xff, 2, 0, 0, 1, 2, 3, 4, (byte)name.Length }.CopyTo(frame, 0);
            frame[19] = 2; // Identity
            frame[21] = (byte)options.Length;
            options.CopyTo(frame, 54);
            return frame;
        }
    }
}
