using System.Threading;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Server.Services;

/// <summary>
/// Hands out the handles of the server's clients (written from its caller, MessageService.Ping):
/// a client that pings without a handle gets a new one, never 0, which stands for none.
/// </summary>
public class ClientHandleFactory
{
    private int lastHandle;

    public ClientHandle MakeNewClientHandle() => new ClientHandle(Interlocked.Increment(ref lastHandle));
}
