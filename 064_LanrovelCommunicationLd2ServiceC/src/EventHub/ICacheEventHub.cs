using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Contracts.EventHub;

/// <summary>
/// Queues environment events for sending them to all online config servers. Only one event hub is required for
/// all event source providers configured on the same channel.
/// </summary>
public interface ICacheEventHub: IDisposable
{
    /// <summary>
    ///  Queues items that representing the value or the quality of an item in a group by a client.
    /// </summary>
    /// <param name="client">the handle of the client for quick access</param>
    /// <param name="item">the handle of the item for quick access</param>
    /// <param name="value">the new item value, quality and timestamp for the cached item</param>
    Task EnqueueDataChangedEvent(ClientHandle client, ItemHandle item, ItemValueChangedData value);

    /// <summary>
    /// for internal initialization only
    /// </summary>
    /// <param name="resolveChannelCallback"></param>
    void Initialize(Func<ChannelHandle,IChannelCacheEntry> resolveChannelCallback);

    /// <summary>
    /// raises a change of the channel
    /// </summary>
    Task RaiseChannelChangedAsync(ChannelStateChangeEventArguments e);
    
    /// <summary>
    /// Queues a change in the connection status
    /// </summary>
    /// <param name="channel">the handle of the channel for quick access</param>
    /// <param name="handle">the handle of the connection for quick access</param>
    /// <param name="isOpen">the connection state</param>
    /// <param name="isExchangedDevice">a redundant modem was used to open this connection</param>
    void RaiseConnectionChanged(ChannelHandle channel, ConnectionHandle handle, bool isOpen, bool isExchangedDevice);

    /// <summary>
    /// Used to queue exception occurring during sending of event to the clients end points.
    /// </summary>
    /// <param name="e">The exception that was raised</param>
    void RaiseError(Exception e);
}
