/*
 * Pushes channel, connection and data notifications to a client. Each Notify method has a matching
 * event whose handlers return a Task, so raising code can await its subscribers.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles
{
    public interface IPushMessages: IDisposable
    {
        event Func<ClientHandle, ChannelHandle, ChannelState, Task>? ChannelChange;
        event Func<ClientHandle, ChannelHandle, ConnectionHandle, ConnectionState, Task>? ConnectionChange;
        event Func<ClientHandle, ChannelHandle, IEnumerable<ItemValueWithHandle>, Task>? DataChange;

        Task NotifyChannelChange(ClientHandle client, ChannelHandle channel, ChannelState state);
        /// <summary>
        /// isExchangedDevice defaults to false, so callers pass it only when a redundant device
        /// opened the connection.
        /// </summary>
        Task NotifyConnectionChange(ClientHandle client, ChannelHandle channel, ConnectionHandle handle, bool isOpen, bool isExchangedDevice = false);
        Task NotifyDataChange(ClientHandle client, ChannelHandle channel, ItemValueWithHandle value);
    }
}
