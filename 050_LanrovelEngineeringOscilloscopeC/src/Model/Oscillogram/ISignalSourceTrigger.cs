/*
 * A trigger with a value and an edge that watches a signal source directly instead of a channel.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ISignalSourceTrigger : ITriggerWithValue
    {
        ISignalSource SignalSource { get; set; }
    }
}
