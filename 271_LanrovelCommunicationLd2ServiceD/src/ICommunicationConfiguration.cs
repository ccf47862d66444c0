/*
 * Read-only timing settings for a connection: connect, disconnect, receive, transmit and
 * keep-alive timeouts, plus the keep-alive cycle and a switch to turn keep-alive on.
 */
namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface ICommunicationConfiguration
    {
        int ConnectTimeout { get; }
        int DisconnectTimeout { get; }
        int KeepAliveCycle { get; }
        int KeepAliveTimeout { get; }
        int ReceiveTimeout { get; }
        int TransmitTimeout { get; }
        bool UseKeepAlive { get; }
    }
}
