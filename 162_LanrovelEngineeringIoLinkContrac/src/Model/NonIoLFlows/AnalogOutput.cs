/*
 * Models one analog output signal flow. The constructor fills the base signal-selection parameter,
 * its setting and the pin, then the output-range parameter and its allowed-value setting. GetClone
 * creates an empty instance, and CloneMembers copies the base state before the output-range
 * members.
 */
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
    public class AnalogOutput : NonIoLinkOutputSignalFlow
    {
        private AnalogOutput()
        {
        }

        public AnalogOutput(
        IIndexParameter signalSelectionParameter,
        IIndexParameter outputRangeParameter,
        int pin)
        {
            SignalSelectionParameter = signalSelectionParameter;

            SignalSelection = InitializeConfigurationSettingAllowedValue(signalSelectionParameter, 0);

            Pin = pin;

            OutputRangeParameter = outputRangeParameter;

            OutputRange = InitializeConfigurationSettingAllowedValue(outputRangeParameter, 0);
        }

        public IIndexParameter OutputRangeParameter { get; private set; }

        public ConfigurationSettingAllowedValue OutputRange { get; private set; }

        public override NonIoLinkOutputSignalFlow GetClone()
        {
            var clone = new AnalogOutput();

            CloneMembers(clone);

            return clone;
        }

        protected override void CloneMembers(NonIoLinkOutputSignalFlow clone)
        {
            base.CloneMembers(clone);

            // A target of another type keeps only what base.CloneMembers copied.
            if (!(clone is AnalogOutput analogOutputClone))
            {
                return;
            }

            analogOutputClone.OutputRangeParameter = OutputRangeParameter;

            // The range parameter is shared with the clone; the setting is cloned, or left null
            // when it is null.
            analogOutputClone.OutputRange = OutputRange?.GetClone();
        }
    }
}
