using System.Threading.Channels;
using Lanrovel.AdapterProtocol.gRPC.Generated;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Communication.Ld2.Server.Services;


/// <summary>
///     Data structure where each client will have his own pipes.
/// </summary>
public class Pipes : IDisposable
{
    /// <summary>
    /// Limit per pipe, so each client can buffer up to 3 × 10,000 queued messages.
    /// </summary>
    private const int ChannelSize = 10_000;

    /// <summary>
    /// Lazy with default thread safety means concurrent first readers still share one channel per
    /// pipe.
    /// </summary>
    private readonly Lazy<Channel<ChannelStateResponse>> channelChangedPipe;
    private readonly Lazy<Channel<ConnectionOpenCloseResponse>> connectionChangedPipe;

    private readonly Lazy<Channel<ItemDataChangeResponse>> dataChangedPipe;

    private readonly ClientHandle handle;
    private readonly ILog log;
    private readonly Action<ClientHandle> onDropCallback;

    public Pipes(Action<ClientHandle> onDropCallback, ClientHandle handle, ILog log)
    {
        this.log = log;
        this.handle = handle;
        this.onDropCallback = onDropCallback;

        //data changed channel with drop-write option when buffer is full, so the drop callback fires
        dataChangedPipe =
            new Lazy<Channel<ItemDataChangeResponse>>(() => Channel.CreateBounded<ItemDataChangeResponse>(
                new BoundedChannelOptions(ChannelSize) { FullMode = BoundedChannelFullMode.DropWrite }, _ => OnDrop()));
        channelChangedPipe =
            new Lazy<Channel<ChannelStateResponse>>(() => Channel.CreateBounded<ChannelStateResponse>(
                new BoundedChannelOptions(ChannelSize) { FullMode = BoundedChannelFullMode.DropWrite }, _ => OnDrop()));
        connectionChangedPipe =
            new Lazy<Channel<ConnectionOpenCloseResponse>>(() => Channel.CreateBounded<ConnectionOpenCloseResponse>(
                new BoundedChannelOptions(ChannelSize) { FullMode = BoundedChannelFullMode.DropWrite }, _ => OnDrop()));

        log.Info(this).Text(TextData.PipesInstanceCreated, ChannelSize).Write();
    }

    public Channel<ChannelStateResponse> ChannelChangedPipe => channelChangedPipe.Value;
    public Channel<ConnectionOpenCloseResponse> ConnectionChangedPipe => connectionChangedPipe.Value;
    public Channel<ItemDataChangeResponse> DataChangedPipe => dataChangedPipe.Value;

    public void Dispose()
    {
        log.Info(this).Text(TextData.PipesShutdown).Write();
        // Reading Value here creates any pipe never used, so all three writers get completed. A
        // second Dispose completes already-completed writers, which throws.
        ChannelChangedPipe.Writer.Complete();
        ConnectionChangedPipe.Writer.Complete();
        DataChangedPipe.Writer.Complete();
    }

    public override string ToString()
    {
        // The hash code tells apart log lines from different Pipes instances made for the same
        // handle.
        return string.Format(TextData.ToStringPipes, handle, GetHashCode());
    }

    /// <summary>
    ///     Pipe has a limited capacity to prevent OOM exceptions. If a client is unable to read his or hers queue it will be
    ///     overflow at some point.
    ///     When the pipe is out of space we do a client drop (unregister).
    ///     This is a tradeoff to dropping data packets.
    /// </summary>
    private void OnDrop()
    {
        log.Warning(this).Text(TextData.PipesOverflow, ChannelSize).Write();
        onDropCallback.Invoke(handle);
    }
}
