using System;
using Engineering.Model.IoLink;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkOutputSignal.PulseOut">signal flow direction object "Pulse output"</see>
    /// </summary>
    [System.CLSCompliant(false)]
    public class PulseOut : NonIoLinkOutputSignalFlow
    {
        /// <summary>
        /// Default constructor
        /// </summary> 
        private PulseOut()
            : base()
        {
        }

        /// <summary>
        /// <see cref="PulseOut"/>
        /// </summary>
        /// <param name="signalSelectionParameter">for Assigned function (see <see cref="NonIoLinkSignalFlow.SignalSelectionParameter"/>)</param>
        /// <param name="pin">Terminal pin number this signal flow is assigned to. <see cref="NonIoLinkSignalFlow.Pin"/></param>
        public PulseOut(IIndexParameter signalSelectionParameter, int pin) : base()
        {
            // A pulse output chooses its function through an allowed-value selection, as a digital
            // output does, but has no inversion or delays.
            SignalSelectionParameter = signalSelectionParameter;
            SignalSelection = InitializeConfigurationSettingAllowedValue(signalSelectionParameter);
            // A pulse output is bound to exactly one pin.
            Pin = pin;
        }

        /// <summary>
        /// <see cref="NonIoLinkSignalFlow.GetClone"/>
        /// </summary>
        /// <returns></returns>
        public override NonIoLinkOutputSignalFlow GetClone()
        {
            var newObject = new PulseOut();
            // The class adds no members, so the base CloneMembers copies the selection and the
            // pin.
            this.CloneMembers(newObject);

            return newObject;
        }
    }
}
