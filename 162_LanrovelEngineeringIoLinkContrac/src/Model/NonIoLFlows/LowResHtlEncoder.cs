/*
 * Models the LowResHtlEncoder input signal flow in the same shape as Encoder: one
 * increments-per-revolution linear setting built from its parameter, plus a set of pins with their
 * signal selection values. GetClone fills an empty instance through CloneMembers, which copies the
 * base members first, then the shared parameter and a cloned setting.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
    [System.CLSCompliant(false)]
    public class LowResHtlEncoder : NonIoLinkInputSignalFlow
    {
        private LowResHtlEncoder()
        {
        }

        public LowResHtlEncoder(IIndexParameter incrementsPerRevolutionParameter, IDictionary<int, int> pinsAndSignalSelectionValues)
        {
            IncrementsPerRevolutionParameter = incrementsPerRevolutionParameter;

            IncrementsPerRevolution = InitializeConfigurationSettingLinearValue(incrementsPerRevolutionParameter, 0);

            // Pairs are copied one by one into the base map, so later changes to the caller's
            // dictionary have no effect; passing null throws NullReferenceException on Keys.
            foreach (var pin in pinsAndSignalSelectionValues.Keys)
            {
                PinsAndSignalSelectionValues.Add(pin, pinsAndSignalSelectionValues[pin]);
            }
        }

        public IIndexParameter IncrementsPerRevolutionParameter { get; private set; }

        public ConfigurationSettingLinearValue IncrementsPerRevolution { get; private set; }

        public override NonIoLinkInputSignalFlow GetClone()
        {
            var clone = new LowResHtlEncoder();

            CloneMembers(clone);

            return clone;
        }

        protected override void CloneMembers(NonIoLinkInputSignalFlow clone)
        {
            base.CloneMembers(clone);

            // For a target of another type, only the base members are copied.
            if (!(clone is LowResHtlEncoder lowResHtlEncoderClone))
            {
                return;
            }

            lowResHtlEncoderClone.IncrementsPerRevolutionParameter = IncrementsPerRevolutionParameter;

            lowResHtlEncoderClone.IncrementsPerRevolution = IncrementsPerRevolution?.GetClone();
        }
    }
}
