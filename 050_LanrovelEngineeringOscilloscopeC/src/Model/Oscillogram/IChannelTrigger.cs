/*
 * A trigger with a value and an edge that watches one channel through TriggerChannel.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface IChannelTrigger : ITriggerWithValue
    {
        IChannel TriggerChannel { get; set; }
    }
}
