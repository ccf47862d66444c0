/*
 * Event data for a channel state change: the channel, its new state and a client handle, all fixed
 * at construction.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ChannelStateChangeEventArguments : EventArgs
{
    public ChannelStateChangeEventArguments(ChannelHandle channel, ChannelState state, ClientHandle client)
    {
        Channel = channel;
        State = state;
        Client = client;
    }

    public ChannelHandle Channel { get; }

    public ChannelState State { get; }

    public ClientHandle Client { get; }
}
