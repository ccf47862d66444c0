/*
 * Models an encoder input signal flow with an increments-per-revolution setting and any number of
 * pins. The setting is a linear value built from its parameter, and each pin carries its own
 * signal selection value. GetClone creates an empty instance, and CloneMembers copies the base
 * state, then shares the parameter and clones the setting.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
    [System.CLSCompliant(false)]
    public class Encoder : NonIoLinkInputSignalFlow
    {
        private Encoder()
        {
        }

        public Encoder(IIndexParameter incrementsPerRevolutionParameter, IDictionary<int, int> pinsAndSignalSelectionValues)
        {
            IncrementsPerRevolutionParameter = incrementsPerRevolutionParameter;

            IncrementsPerRevolution = InitializeConfigurationSettingLinearValue(incrementsPerRevolutionParameter, 0);

            // Each pair is copied into the base map; the caller's dictionary is not kept. For
            // example, {3: 1, 4: 2} registers pins 3 and 4 with values 1 and 2. A null dictionary
            // throws NullReferenceException here.
            foreach (var pin in pinsAndSignalSelectionValues.Keys)
            {
                PinsAndSignalSelectionValues.Add(pin, pinsAndSignalSelectionValues[pin]);
            }
        }

        public IIndexParameter IncrementsPerRevolutionParameter { get; private set; }

        public ConfigurationSettingLinearValue IncrementsPerRevolution { get; private set; }

        public override NonIoLinkInputSignalFlow GetClone()
        {
            var clone = new Encoder();

            CloneMembers(clone);

            return clone;
        }

        protected override void CloneMembers(NonIoLinkInputSignalFlow clone)
        {
            base.CloneMembers(clone);

            if (!(clone is Encoder encoderClone))
            {
                return;
            }

            encoderClone.IncrementsPerRevolutionParameter = IncrementsPerRevolutionParameter;

            encoderClone.IncrementsPerRevolution = IncrementsPerRevolution?.GetClone();
        }
    }
}
