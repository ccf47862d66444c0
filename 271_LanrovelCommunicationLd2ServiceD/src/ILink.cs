/*
 * Contract for one connection to a device: it adds an address, file access, a fingerprint string,
 * connect and keep-alive calls, and events for communication and connection changes to parameter
 * access.
 */
using Lanrovel.Communication.Ld2.Service.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Files;
using System;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface ILink : ILinkCommunication, IDisposable
    {
        event EventHandler<CommunicationOccurredEventArgs> CommunicationOccurred;

        event EventHandler<LinkChangedEventArgs> ConnectionChanged;

        IConnectionAddress Address { get; }

        IFileProtocol FileAccess { get; }
        string Fingerprint { get; }

        Task ConnectAsync();

        Task DoKeepAliveAsync(TimeSpan maxDuration);
    }
}
