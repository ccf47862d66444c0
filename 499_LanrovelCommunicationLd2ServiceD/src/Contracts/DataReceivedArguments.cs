/*
 * Pairs a received UDP datagram's payload bytes with the sender's endpoint, both set once in the
 * constructor and exposed read-only.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts
{
    using System.Net;
    using System.Net.Sockets;

    public class DataReceivedArguments
    {
        public DataReceivedArguments(IPEndPoint endpoint,byte[] data)
        {
            Endpoint = endpoint;
            Data     = data;
        }
        public byte[]     Data { get; }
        public IPEndPoint Endpoint { get; }
    }
}
