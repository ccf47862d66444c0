/*
 * Covers the GCI frame format and the UDP transport on loopback ports: a frame is serialized and
 * parsed back, and a datagram is received only from the sender the receive call expects.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Soltano.Logger.Contracts;
using Soltano.Protocol.Gci;
using Soltano.Protocol.UdpIp;
using Xunit;

namespace Soltano.Tests
{
    [Collection("Soltano")]
    public class ProtocolTests
    {
        private readonly SoltanoEnv _env;
        public ProtocolTests(SoltanoEnv env) => _env = env;

        [Fact]
        public void GciFrameRoundTripKeepsHeaderParametersAndPayload()
        {
            var request = new GciFrame(GciSvcId.ParRD);
            request.SetUshortOfParameter(0, 0, 0x5F37);
            request.SetData(new byte[] { 1, 2, 3 });

            var reply = new GciFrame(request.GetTelegram());
            Assert.Equal((byte)GciSvcId.ParRD, reply.Gsv);
            // Size counts 20 header bytes plus the 3 data bytes, 20 + 3 = 23.
            Assert.Equal(23u, reply.Size);
            Assert.Equal(0x5F37, reply.GetUshortFromParameter(0, 0));
            Assert.Equal(new byte[] { 1, 2, 3 }, reply.GetData());
            // A frame without data returns null, not an empty array.
            Assert.Null(new GciFrame(GciSvcId.KeepAlive).GetData());
        }

        [Fact]
        public void UdpDatagramTravelsOverLoopbackAndForeignSenderIsRejected()
        {
            var udp = new ProtocolUdpIp(null, null, _env.Log, LogCat.LCDEthernet);
            var sender = new IPEndPoint(IPAddress.Loopback, FreePort());
            var receiver = new IPEndPoint(IPAddress.Loopback, FreePort());

            var rx = Task.Run(() => udp.Receive(sender, receiver, 3000));
            // Gives the receiving task time to start waiting before the datagram goes out.
            Task.Delay(300).Wait();
            Assert.True(udp.Transmit(sender, receiver, new byte[] { 0xAA, 0x55 }, 1000).Success);
            var result = rx.Result;
            Assert.True(result.Success);
            Assert.Equal(new byte[] { 0xAA, 0x55 }, result.RxData);

            var other = new IPEndPoint(IPAddress.Loopback, FreePort());
            rx = Task.Run(() => udp.Receive(other, receiver, 3000));
            Task.Delay(300).Wait();
            udp.Transmit(sender, receiver, new byte[] { 1 }, 1000);
            // The datagram comes from sender while the receive waits for other, so it ends with an
            // error code instead of data.
            Assert.Equal(0xDDE11801u, rx.Result.ErrorCode);
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose a free port, which is released again when
            // the client is disposed.
            using (var c = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)c.Client.LocalEndPoint).Port;
        }
    }
}
