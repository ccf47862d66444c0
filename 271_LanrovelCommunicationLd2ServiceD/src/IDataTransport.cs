/*
 * Contract for a frame-level transport: connect, send and receive raw byte frames with a timeout,
 * disconnect, and report changes of State through ConnectionChanged.
 */
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using System;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Driver.Contracts
{
    public interface IDataTransport : IDisposable
    {
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionChanged;
        ConnectionState State { get; }
        Task DisconnectAsync();
        Task<ReadFrameResult> ReceiveFrameAsync(int bufferSize, int timeout);
        Task<WriteFrameResult> TransmitFrameAsync(byte[] data, int timeout);
        Task<bool> TryConnectAsync();
    }
}
