/*
 * Immutable value pairing a client handle with a channel handle; as a struct it compares by field
 * values by default.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;


namespace Lanrovel.Communication.Ld2.Service.Core.EventHub;

public readonly struct ItemValueGroupKey
{
    public ItemValueGroupKey(ClientHandle client, ChannelHandle channel)
    {
        this.Client = client;
        this.Channel = channel;
    }
    public ChannelHandle Channel
    {
        get;
    }
    public ClientHandle Client
    {
        get;
    }
}
