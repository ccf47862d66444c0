/*
 * Passes each cache notification on to every handler subscribed to the matching event. It returns
 * one task that completes when all the handlers' tasks have completed, or a task that is already
 * complete when nobody subscribed. Dispose removes all subscribers.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Lanrovel.Communication.Ld2.Service.Core.EventHub;

/// <summary>
/// Hands the cache's notifications on to the subscribers of its events (the message service).
/// </summary>
public class PushMessages : IPushMessages
{
    public event Func<ClientHandle, ChannelHandle, ChannelState, Task>? ChannelChange;

    public event Func<ClientHandle, ChannelHandle, ConnectionHandle, ConnectionState, Task>? ConnectionChange;

    public event Func<ClientHandle, ChannelHandle, IEnumerable<ItemValueWithHandle>, Task>? DataChange;

    /// <summary>
    /// After this, notifications call no handler and return completed tasks.
    /// </summary>
    public void Dispose()
    {
        ChannelChange = null;
        ConnectionChange = null;
        DataChange = null;
    }

    public Task NotifyChannelChange(ClientHandle client, ChannelHandle channel, ChannelState state) =>
        Raise(ChannelChange, h => h(client, channel, state));

    public Task NotifyConnectionChange(ClientHandle client, ChannelHandle channel, ConnectionHandle handle, bool isOpen, bool isExchangedDevice = false) =>
        Raise(ConnectionChange, h => h(client, channel, handle, new ConnectionState(isOpen, isExchangedDevice)));

    /// <summary>
    /// The single value is wrapped in a one-element array to fit the event's list parameter.
    /// </summary>
    public Task NotifyDataChange(ClientHandle client, ChannelHandle channel, ItemValueWithHandle value) =>
        Raise(DataChange, h => h(client, channel, new[] { value }));

    /// <summary>
    /// Each handler in the invocation list is called on its own, so all of their tasks are awaited
    /// together. Invoking the multicast delegate directly would return only the last handler's
    /// task. A handler that throws before returning its task makes the exception leave Raise.
    /// </summary>
    private static Task Raise<T>(T? handlers, Func<T, Task> call) where T : Delegate =>
        handlers == null
            ? Task.CompletedTask
            : Task.WhenAll(handlers.GetInvocationList().Cast<T>().Select(call));
}
