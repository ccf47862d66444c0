/*
 * Immutable pair of a channel's mode and the kind of event that brought it about.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class ChannelState
{
    public ChannelState(ChannelStateType mode, ChannelStateChangeEventType eventType)
    {
        Mode = mode;
        EventType = eventType;
    }

    public ChannelStateType Mode { get; }

    public ChannelStateChangeEventType EventType { get; }
}
