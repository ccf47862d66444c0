/*
 * Trigger on a named system event; it starts with TriggerIndex -1, shows the event name as its
 * text, and Clone copies all three settings into a new instance.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Oscilloscope2.Implementations.Model.Oscillogram
{
    /// <summary>
    /// Triggers on a system event of the device.
    /// </summary>
    internal sealed class SystemEventTrigger : ISystemEventTrigger
    {
        internal SystemEventTrigger()
        {
            TriggerIndex = -1;
        }

        /// <summary>
        /// Empty text, not null, when no event is set.
        /// </summary>
        public string DisplayText => SystemEvent ?? string.Empty;

        public int Delay { get; set; }

        public int TriggerIndex { get; set; }

        public string SystemEvent { get; set; }

        public ITrigger Clone()
        {
            return new SystemEventTrigger { Delay = Delay, TriggerIndex = TriggerIndex, SystemEvent = SystemEvent };
        }
    }
}
