/*
 * A trigger that tests against TriggerValue and TriggerSetPointValue using a TriggerEdge
 * condition.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram
{
    public interface ITriggerWithValue : ITrigger
    {
        INumber TriggerValue { get; set; }
        INumber TriggerSetPointValue { get; set; }
        TriggerEdge TriggerEdge { get; set; }
    }
}
