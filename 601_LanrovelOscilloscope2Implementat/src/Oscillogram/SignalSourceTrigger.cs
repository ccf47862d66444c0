/*
 * Trigger settings tied to a signal source. A new trigger starts on a rising edge with
 * TriggerIndex -1, and Clone copies every setting into a new instance.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Triggers on a value of a signal source that need not be recorded in a channel.
    /// </summary>
    internal sealed class SignalSourceTrigger : ISignalSourceTrigger
    {
        internal SignalSourceTrigger()
        {
            TriggerEdge = TriggerEdge.Rising;
            TriggerIndex = -1;
        }

        /// <summary>
        /// Empty text, not null, when no source is set.
        /// </summary>
        public string DisplayText => SignalSource != null ? SignalSource.Name : string.Empty;

        public int Delay { get; set; }

        public int TriggerIndex { get; set; }

        public INumber TriggerValue { get; set; }

        public INumber TriggerSetPointValue { get; set; }

        public TriggerEdge TriggerEdge { get; set; }

        public ISignalSource SignalSource { get; set; }

        public ITrigger Clone()
        {
            // The trigger values and the signal source are the same objects in the clone; only the
            // trigger itself is new, so its settings can be replaced without touching the
            // original.
            return new SignalSourceTrigger
            {
                Delay = Delay,
                TriggerIndex = TriggerIndex,
                TriggerValue = TriggerValue,
                TriggerSetPointValue = TriggerSetPointValue,
                TriggerEdge = TriggerEdge,
                SignalSource = SignalSource
            };
        }
    }
}
