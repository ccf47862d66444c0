using System;
using Iodd.ApplicationConfiguration;
using Engineering.Model.IoLink;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkInputSignal.DigitalInput">signal flow direction object "digital input"</see>
    /// </summary>
    [System.CLSCompliant(false)]
    public class DigitalInput : NonIoLinkInputSignalFlow
    {
        #region Inversion

        /// <summary>
        /// <see cref="IIndexParameter"/> for Inversion
        /// </summary>
        public IIndexParameter InversionParameter { get; private set; }

        /// <summary>
        /// "Inversion" 
        /// <para>
        /// Indicates whether the digital signal is inverted or not inverted
        /// </para>
        /// </summary>
        public ConfigurationSettingAllowedValue Inversion { get; private set; }

        #endregion

        #region Debounce Time

        /// <summary>
        /// <see cref="IIndexParameter"/> for Debounce Time
        /// </summary>
        public IIndexParameter DebounceTimeParameter { get; private set; }

        /// <summary>
        /// "Debounce Time"
        /// <para>
        /// Defines the filtering of switching contacts this allows compensating contact bounces of
        /// switches and contacts in case of too “soft” switch-on of bounced contacts they are ignored
        /// </para>
        /// </summary>
        public ConfigurationSettingLinearValue DebounceTime { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary> 
        private DigitalInput()
            : base()
        {
        }


        /// <summary>
        /// <see cref="DigitalInput"/>
        /// </summary>
        /// <param name="inversionParameter">for Assigned function (see <see cref="InversionParameter"/>)</param>
        /// <param name="debounceTimeParameter">for Assigned function (see <see cref="DebounceTimeParameter"/>)</param>
        /// <param name="pin">Terminal pin number this signal flow is assigned to. <see cref="NonIoLinkSignalFlow.Pin"/></param>
        /// <param name="signalSelectionValue">Assigned Fix mapping value (see <see cref="NonIoLinkInputSignalFlow.PinsAndSignalSelectionValues"/> )</param>
        public DigitalInput(IIndexParameter inversionParameter, IIndexParameter debounceTimeParameter, int pin, int signalSelectionValue)
            : base()
        {
            // Inversion
            InversionParameter = inversionParameter;
            // The second argument is passed as 0 here, while output signal selection uses the
            // single-argument overload, so inversion settings start from an explicit value rather
            // than the overload's default.
            Inversion = InitializeConfigurationSettingAllowedValue(inversionParameter, 0);

            // Debounce Time
            DebounceTimeParameter = debounceTimeParameter;
            // Debounce time is a linear (ranged) setting, not a list of allowed values, so it uses
            // the linear initializer.
            DebounceTime = InitializeConfigurationSettingLinearValue(debounceTimeParameter);

            // PinsAndSignalSelectionValues   
            PinsAndSignalSelectionValues.Add(pin, signalSelectionValue);
        }

        #endregion

        #region Clone members

        /// <summary>
        /// <see cref="NonIoLinkSignalFlow.GetClone"/>
        /// </summary>
        /// <returns></returns>
        public override NonIoLinkInputSignalFlow GetClone()
        {
            var newObject = new DigitalInput();
            // The private parameterless constructor leaves every member unset; CloneMembers must
            // fill them all, otherwise the clone carries null settings.
            this.CloneMembers(newObject);

            return newObject;
        }

        /// <summary>
        /// <see cref="GetClone"/>
        /// <para>
        /// Clones all members and passes the result to the <paramref name="clone"/> object.
        /// This stores all the data previously only configured as default.
        /// </para>
        /// </summary>
        /// <param name="clone"></param>
        protected override void CloneMembers(NonIoLinkInputSignalFlow clone)
        {
            // The base call runs first so shared members, such as the pin map, are copied before
            // the subclass adds its own.
            base.CloneMembers(clone);

            // If clone is not a DigitalInput, only the base members are copied and the subclass
            // settings are silently skipped.
            var digitalInput = clone as DigitalInput;
            if (digitalInput == null)
            {
                return;
            }


            // The parameter reference is shared with the clone, while the setting object is cloned
            // so edits in one copy do not change the other.
            digitalInput.InversionParameter = this.InversionParameter;
            // A null setting stays null in the clone instead of throwing.
            digitalInput.Inversion = this.Inversion?.GetClone();

            digitalInput.DebounceTimeParameter = this.DebounceTimeParameter;
            digitalInput.DebounceTime = this.DebounceTime?.GetClone();
        }

        #endregion
    }
}
