/*
 * Models one digital input signal flow with an inversion setting (allowed values) and a debounce
 * time setting (linear value), each built from its parameter through base helpers. It registers
 * its single pin with the selection value the caller passes. GetClone builds an empty instance
 * through the private constructor, and CloneMembers copies the base state, then shares both
 * parameters and clones both settings.
 */
using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
    [System.CLSCompliant(false)]
    public class DigitalInput : NonIoLinkInputSignalFlow
    {
        /// <summary>
        /// Only GetClone uses this constructor, so every value of a clone comes from CloneMembers.
        /// </summary>
        private DigitalInput()
        {
        }

        public DigitalInput(IIndexParameter inversionParameter, IIndexParameter debounceTimeParameter, int pin, int signalSelectionValue)
        {
            InversionParameter = inversionParameter;

            Inversion = InitializeConfigurationSettingAllowedValue(inversionParameter, 0);

            DebounceTimeParameter = debounceTimeParameter;

            DebounceTime = InitializeConfigurationSettingLinearValue(debounceTimeParameter, 0);

            PinsAndSignalSelectionValues.Add(pin, signalSelectionValue);
        }

        public IIndexParameter InversionParameter { get; private set; }

        public ConfigurationSettingAllowedValue Inversion { get; private set; }

        public IIndexParameter DebounceTimeParameter { get; private set; }

        public ConfigurationSettingLinearValue DebounceTime { get; private set; }

        public override NonIoLinkInputSignalFlow GetClone()
        {
            var clone = new DigitalInput();

            CloneMembers(clone);

            return clone;
        }

        protected override void CloneMembers(NonIoLinkInputSignalFlow clone)
        {
            base.CloneMembers(clone);

            // For a target of another type, only the base members are copied.
            if (!(clone is DigitalInput digitalInputClone))
            {
                return;
            }

            digitalInputClone.InversionParameter = InversionParameter;

            digitalInputClone.Inversion = Inversion?.GetClone();

            digitalInputClone.DebounceTimeParameter = DebounceTimeParameter;

            digitalInputClone.DebounceTime = DebounceTime?.GetClone();
        }
    }
}
