using System;
using Engineering.Model.IoLink;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkOutputSignal.DigitalOutput"/>
    /// </summary>
    [System.CLSCompliant(false)]
    public class DigitalOutput : NonIoLinkOutputSignalFlow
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

        #region Switch-off Delay

        /// <summary>
        /// <see cref="IIndexParameter"/> for Switch-off Delay
        /// </summary>
        public IIndexParameter SwitchOffDelayParameter { get; private set; }

        /// <summary>
        /// "Switch-off Delay" 
        /// <para>
        /// Defines the minimum time, in seconds, from the execution of the command to turn the signal off until it is physically turned off.
        /// </para>
        /// </summary>
        public ConfigurationSettingLinearValue SwitchOffDelay { get; set; }

        #endregion

        #region Switch-on Delay

        /// <summary>
        /// <see cref="IIndexParameter"/> for Switch-on Delay
        /// </summary>
        public IIndexParameter SwitchOnDelayParameter { get; private set; }

        /// <summary>
        /// "Switch-on Delay" 
        /// <para>
        /// Defines the minimum time, in seconds, from the execution of the command to turn the signal on until it is physically turned on.
        /// </para>
        /// </summary>
        public ConfigurationSettingLinearValue SwitchOnDelay { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary> 
        private DigitalOutput()
            : base()
        {
        }


        /// <summary>
        /// <see cref="DigitalOutput"/>
        /// </summary>
        /// <param name="signalSelectionParameter">for Assigned function (see <see cref="NonIoLinkSignalFlow.SignalSelectionParameter"/>)</param>
        /// <param name="inversionParameter">for Assigned function (see <see cref="InversionParameter"/>)</param>
        /// <param name="switchOffDelayParameter">for Assigned function (see <see cref="SwitchOffDelayParameter"/>)</param>
        /// <param name="switchOnDelayParameter">for Assigned function (see <see cref="SwitchOnDelayParameter"/>)</param>
        /// <param name="pin">Terminal pin number this signal flow is assigned to. <see cref="NonIoLinkSignalFlow.Pin"/></param>
        public DigitalOutput(IIndexParameter signalSelectionParameter, IIndexParameter inversionParameter, IIndexParameter switchOffDelayParameter, IIndexParameter switchOnDelayParameter, int pin)
            : base()
        {
            // Signal selection 
            SignalSelectionParameter = signalSelectionParameter;
            // Outputs choose their function through an allowed-value selection, whereas inputs get
            // a fixed pin-to-value mapping.
            SignalSelection = InitializeConfigurationSettingAllowedValue(signalSelectionParameter);
            // An output is bound to exactly one pin, unlike inputs, which keep a pin map.
            Pin = pin;

            // Inversion
            InversionParameter = inversionParameter;
            // The second argument is 0, matching DigitalInput, so both directions start inversion
            // the same way.
            Inversion = InitializeConfigurationSettingAllowedValue(inversionParameter, 0);

            // Switch-off Delay
            SwitchOffDelayParameter = switchOffDelayParameter;
            // SwitchOffDelay and SwitchOnDelay have public setters, unlike the other settings, so
            // callers can replace them after construction.
            SwitchOffDelay = InitializeConfigurationSettingLinearValue(switchOffDelayParameter);

            // Switch-on Delay
            SwitchOnDelayParameter = switchOnDelayParameter;
            SwitchOnDelay = InitializeConfigurationSettingLinearValue(switchOnDelayParameter);
        }

        #endregion

        #region Clone members

        /// <summary>
        /// <see cref="NonIoLinkSignalFlow.GetClone"/>
        /// </summary>
        /// <returns></returns>
        public override NonIoLinkOutputSignalFlow GetClone()
        {
            var newObject = new DigitalOutput();
            // The private parameterless constructor leaves every member unset; CloneMembers must
            // fill them all.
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
        protected override void CloneMembers(NonIoLinkOutputSignalFlow clone)
        {
            // The base call comes first so SignalSelection and Pin are copied before the
            // output-specific settings.
            base.CloneMembers(clone);

            // A clone of another type receives only the base members.
            var digitalOutput = clone as DigitalOutput;
            if (digitalOutput == null)
            {
                return;
            }


            // The parameter references are shared; each setting is cloned separately so the
            // clone's delays and inversion can be edited on their own.
            digitalOutput.InversionParameter = this.InversionParameter;
            digitalOutput.Inversion = this.Inversion?.GetClone();

            digitalOutput.SwitchOffDelayParameter = this.SwitchOffDelayParameter;
            // A null delay is copied as null rather than throwing.
            digitalOutput.SwitchOffDelay = this.SwitchOffDelay?.GetClone();

            digitalOutput.SwitchOnDelayParameter = this.SwitchOnDelayParameter;
            digitalOutput.SwitchOnDelay = this.SwitchOnDelay?.GetClone();
        }

        #endregion
    }
}
