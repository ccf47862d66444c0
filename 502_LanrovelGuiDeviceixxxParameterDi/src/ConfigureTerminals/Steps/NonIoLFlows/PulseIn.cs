using System;
using Engineering.Model.IoLink;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkInputSignal.PulseIn">signal flow direction object "Pulse input"</see>
    /// </summary>
    [System.CLSCompliant(false)]
    public class PulseIn : NonIoLinkInputSignalFlow
    {
        /// <summary>
        /// Default constructor
        /// </summary> 
        private PulseIn()
            : base()
        {
        }

        /// <summary>
        /// <see cref="PulseIn"/>
        /// </summary>
        /// <param name="pin">Terminal pin number this signal flow is assigned to. <see cref="NonIoLinkSignalFlow.Pin"/></param>
        /// <param name="signalSelectionValue">Assigned Fix mapping value <see cref="NonIoLinkInputSignalFlow.PinsAndSignalSelectionValues"/></param>
        public PulseIn(int pin, int signalSelectionValue) : base()
        {            
            // A pulse input has no settings of its own; its whole state is this single fixed pin
            // mapping.
            PinsAndSignalSelectionValues.Add(pin, signalSelectionValue);
        }

        /// <summary>
        /// <see cref="NonIoLinkSignalFlow.GetClone"/>
        /// </summary>
        /// <returns></returns>
        public override NonIoLinkInputSignalFlow GetClone()
        {
            var newObject = new PulseIn();
            // The class adds no members, so the base CloneMembers copies everything needed.
            this.CloneMembers(newObject);

            return newObject;
        }
    }
}
