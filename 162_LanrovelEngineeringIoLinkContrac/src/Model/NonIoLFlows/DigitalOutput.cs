/*
 * Models one digital output signal flow. The constructor fills the base signal selection and pin,
 * then pairs each of its own parameters with a setting built by a base helper: an allowed-value
 * setting for inversion and linear-value settings for the switch-off and switch-on delays.
 * GetClone builds an empty instance, and CloneMembers copies the base state, shares the three
 * parameters and clones each setting.
 */
using System;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
    [System.CLSCompliant(false)]
    public class DigitalOutput : NonIoLinkOutputSignalFlow
    {
        private DigitalOutput()
        {
        }

        public DigitalOutput(
        IIndexParameter signalSelectionParameter, 
        IIndexParameter inversionParameter,
        IIndexParameter switchOffDelayParameter, 
        IIndexParameter switchOnDelayParameter,
        int pin)
        {
            SignalSelectionParameter = signalSelectionParameter;

            SignalSelection = InitializeConfigurationSettingAllowedValue(signalSelectionParameter, 0);

            Pin = pin;

            InversionParameter = inversionParameter;

            Inversion = InitializeConfigurationSettingAllowedValue(inversionParameter, 0);

            SwitchOffDelayParameter = switchOffDelayParameter;

            SwitchOffDelay = InitializeConfigurationSettingLinearValue(switchOffDelayParameter, 0);

            SwitchOnDelayParameter = switchOnDelayParameter;

            SwitchOnDelay = InitializeConfigurationSettingLinearValue(switchOnDelayParameter, 0);
        }

        public IIndexParameter InversionParameter { get; private set; }

        public ConfigurationSettingAllowedValue Inversion { get; private set; }

        public IIndexParameter SwitchOffDelayParameter { get; private set; }

        /// <summary>
        /// Unlike the other settings in these flows, both delay settings have public setters, so
        /// they can be replaced after construction without touching their parameters.
        /// </summary>
        public ConfigurationSettingLinearValue SwitchOffDelay { get; set; }

        public IIndexParameter SwitchOnDelayParameter { get; private set; }

        public ConfigurationSettingLinearValue SwitchOnDelay { get; set; }

        public override NonIoLinkOutputSignalFlow GetClone()
        {
            var clone = new DigitalOutput();

            CloneMembers(clone);

            return clone;
        }

        protected override void CloneMembers(NonIoLinkOutputSignalFlow clone)
        {
            base.CloneMembers(clone);

            // For a target of another type, only the base members are copied.
            if (!(clone is DigitalOutput digitalOutputClone))
            {
                return;
            }

            digitalOutputClone.InversionParameter = InversionParameter;

            digitalOutputClone.Inversion = Inversion?.GetClone();

            digitalOutputClone.SwitchOffDelayParameter = SwitchOffDelayParameter;

            // A null setting stays null on the clone; otherwise the clone gets its own copy from
            // GetClone, while the parameter beside it stays shared.
            digitalOutputClone.SwitchOffDelay = SwitchOffDelay?.GetClone();

            digitalOutputClone.SwitchOnDelayParameter = SwitchOnDelayParameter;

            digitalOutputClone.SwitchOnDelay = SwitchOnDelay?.GetClone();
        }
    }
}
