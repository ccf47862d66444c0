using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Transport.TcpIp
{
    /// <summary>
    ///     Defines a contract for configuring TCP/IP communication including timeouts and ping settings.
    /// </summary>
    public interface ITcpIpConfiguration : ICommunicationConfiguration
    {
        /// <summary>
        ///     Gets the timeout in milliseconds for the ping request.
        /// </summary>
        int PingTimeout { get; }

        /// <summary>
        ///     Gets a value indicating whether to use a ping request to the destination before opening a connection.
        /// </summary>
        bool UsePing { get; }
    }
}
