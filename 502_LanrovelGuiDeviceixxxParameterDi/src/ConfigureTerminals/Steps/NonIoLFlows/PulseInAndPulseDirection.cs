using System;
using System.Collections.Generic;
using Engineering.Model.IoLink;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkInputSignal.PulseInAndPulseDirection">signal flow direction object "Pulse input and pulse direction"</see>
    /// </summary>
    [System.CLSCompliant(false)]
    public class PulseInAndPulseDirection : NonIoLinkInputSignalFlow
    {
        /// <summary>
        /// This is a separate sorted map from the base PinsAndSignalSelectionValues; only the
        /// private constructor creates it.
        /// </summary>
        public SortedDictionary<int, int> SignalSelectionValues { get; }

        /// <summary>
        /// Default constructor
        /// </summary> 
        private PulseInAndPulseDirection() : base()
        {
            // Only the private constructor creates this map; instances built through the public
            // constructor leave it null.
            SignalSelectionValues = new SortedDictionary<int, int>();
        }

        /// <summary>
        /// <see cref="PulseInAndPulseDirection"/>
        /// </summary>
        /// <param name="pinsAndSignalSelectionValues">Available terminals and their predefined mapping values (see <see cref="NonIoLinkInputSignalFlow.PinsAndSignalSelectionValues"/> )</param>
        public PulseInAndPulseDirection(IDictionary<int, int> pinsAndSignalSelectionValues) 
        {
            // All pins and their values go into the base map. A null argument throws here, and Add
            // throws on a pin already present.
            foreach (int pin in pinsAndSignalSelectionValues.Keys)
            {
                PinsAndSignalSelectionValues.Add(pin, pinsAndSignalSelectionValues[pin]);
            }

        }

        /// <summary>
        /// <see cref="NonIoLinkSignalFlow.GetClone"/>
        /// </summary>
        /// <returns></returns>
        public override NonIoLinkInputSignalFlow GetClone()
        {
            var newObject = new PulseInAndPulseDirection();
            // Cloning goes through the private constructor, so the clone has an empty
            // SignalSelectionValues; the base copies the pin map.
            this.CloneMembers(newObject);

            return newObject;
        }
    }
}
