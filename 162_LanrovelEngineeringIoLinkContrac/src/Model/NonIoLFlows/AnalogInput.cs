/*
 * Models one analog input signal flow. The constructor keeps the input-range parameter, builds its
 * allowed-value setting through the base helper, registers one pin and keeps the caller's
 * destination map. GetClone fills an empty instance through CloneMembers, which copies the base
 * state first.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model.NonIoLFlows
{
    public class AnalogInput : NonIoLinkInputSignalFlow
    {
        private AnalogInput()
        {
        }

        public AnalogInput(
        IIndexParameter inputRangeParameter, 
        int pin,
        IDictionary<IParameter, int> destinationCandidatesAndSelectionValues)
        {
            InputRangeParameter = inputRangeParameter;

            InputRange = InitializeConfigurationSettingAllowedValue(inputRangeParameter, 0);

            // The pin is registered with int.MinValue as its selection value; unlike DigitalInput,
            // no selection value is passed in.
            PinsAndSignalSelectionValues.Add(pin, int.MinValue);

            // The caller's dictionary is stored by reference, so later changes the caller makes to
            // it show up here.
            DestinationCandidatesAndSelectionValues = destinationCandidatesAndSelectionValues;
        }

        public IIndexParameter InputRangeParameter { get; private set; }

        public ConfigurationSettingAllowedValue InputRange { get; private set; }

        public IDictionary<IParameter, int> DestinationCandidatesAndSelectionValues { get; private set; }

        public override NonIoLinkInputSignalFlow GetClone()
        {
            var clone = new AnalogInput();

            CloneMembers(clone);

            return clone;
        }

        protected override void CloneMembers(NonIoLinkInputSignalFlow clone)
        {
            base.CloneMembers(clone);

            // A target of another type receives only the base members.
            if (!(clone is AnalogInput analogInputClone))
            {
                return;
            }

            analogInputClone.InputRangeParameter = InputRangeParameter;

            // The parameter is shared with the clone; the setting is replaced by its own GetClone
            // result, or stays null.
            analogInputClone.InputRange = InputRange?.GetClone();

            // A null source map leaves the clone's map null, because the private constructor never
            // sets it; otherwise the clone gets a new dictionary with the same pairs and the same
            // IParameter keys.
            if (DestinationCandidatesAndSelectionValues == null)
            {
                return;
            }

            analogInputClone.DestinationCandidatesAndSelectionValues = new Dictionary<IParameter, int>();

            foreach (var key in DestinationCandidatesAndSelectionValues)
            {
                analogInputClone.DestinationCandidatesAndSelectionValues.Add(key);
            }
        }
    }
}
