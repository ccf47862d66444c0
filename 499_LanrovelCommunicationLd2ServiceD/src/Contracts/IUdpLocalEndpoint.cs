/*
 * Contract for one local UDP endpoint: send a datagram, await one reply from a given remote within
 * a timeout, or gather datagrams for a fixed time.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.UdpIp.Contracts
{
    using System;
    using System.Net;
    using System.Threading.Tasks;

    public interface IUdpLocalEndpoint
    {
        Task<DataReceivedArguments[]>   CollectFixedTime(TimeSpan time);
        Task<DataReceivedArguments>     ReceiveAsync(TimeSpan timeout,IPEndPoint remote);
        Task                            SendAsync(IPEndPoint target, byte[] data);
    }
}
