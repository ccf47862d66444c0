using System.Collections.Concurrent;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Server.Services;


/// <summary>
///     Single point to store volatile state of <see cref="MessageService" />.
/// </summary>
public class MessageServiceState
{
    /// <summary>
    /// Both maps are concurrent because they are shared state read and changed from separate calls.
    /// Removing a handle from one map leaves the other untouched, so callers keep them in step.
    /// </summary>
    public ConcurrentDictionary<string, ClientHandle> ClientHandles { get; } = new();
    public ConcurrentDictionary<ClientHandle, Pipes> Pipes { get; } = new();
}
