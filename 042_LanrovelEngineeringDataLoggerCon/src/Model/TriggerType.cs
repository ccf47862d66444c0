/*
 * ForcedTrigger 0, VariableTrigger 1, ChannelTrigger 2 with aliases; RisingEdge and FallingEdge
 * follow Channel, so they are 3 and 4.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model
{
    public enum TriggerType
    {
        ForcedTrigger,
        VariableTrigger,
        ChannelTrigger,
        ForceTrigger = ForcedTrigger,
        Forced = ForcedTrigger,
        None = ForcedTrigger,
        Variable = VariableTrigger,
        Channel = ChannelTrigger,
        RisingEdge,
        FallingEdge
    }
}
