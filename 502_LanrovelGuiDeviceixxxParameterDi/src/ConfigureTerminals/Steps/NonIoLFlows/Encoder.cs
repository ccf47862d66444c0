using System;
using System.Collections.Generic;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;
using Engineering.Model.IoLink;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkInputSignal.Encoder">signal flow direction object "Encoder input"</see>
    /// </summary>
    [System.CLSCompliant(false)]
    public class Encoder : NonIoLinkInputSignalFlow
    {

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary> 
        private Encoder()
            : base()
        {
        }

        /// <summary>
        /// <see cref="Encoder"/>
        /// </summary>
        /// <param name="incrementsPerRevolutionParameter" >for Assigned function (see <see cref="IncrementsPerRevolution"/> )</param>
        /// <param name="pinsAndSignalSelectionValues">Available terminals and their predefined mapping values (see <see cref="NonIoLinkInputSignalFlow.PinsAndSignalSelectionValues"/> )</param>
        public Encoder(IIndexParameter incrementsPerRevolutionParameter, IDictionary<int, int> pinsAndSignalSelectionValues) : base()
        {
            // IncrementsPerRevolution
            IncrementsPerRevolutionParameter = incrementsPerRevolutionParameter;
            // The increments setting is linear, taking a value within the parameter's range rather
            // than from a list.
            IncrementsPerRevolution = InitializeConfigurationSettingLinearValue(incrementsPerRevolutionParameter);

            // Every pin from the caller is copied into the base map. A null dictionary throws
            // here, and a pin already present in the map makes Add throw.
            foreach (int pin in pinsAndSignalSelectionValues.Keys)
            {
                // The caller's dictionary is copied rather than kept, so later changes to it do
                // not reach this object.
                PinsAndSignalSelectionValues.Add(pin, pinsAndSignalSelectionValues[pin]);
            }
           
        }

        #endregion


        #region IncrementsPerRevolution

        /// <summary>
        /// <see cref="IIndexParameter"/> for IncrementsPerRevolution
        /// </summary>
        public IIndexParameter IncrementsPerRevolutionParameter { get; private set; }

        /// <summary>
        /// <see cref="SignalFlow.NonIoLinkInputSignal.Encoder.IncrementsPerRevolution"/>
        /// </summary>
        public ConfigurationSettingLinearValue IncrementsPerRevolution { get; private set; }

        #endregion

        #region Clone members

        /// <summary>
        /// <see cref="NonIoLinkSignalFlow.GetClone"/>
        /// </summary>
        /// <returns></returns>
        public override NonIoLinkInputSignalFlow GetClone()
        {
            var newObject = new Encoder();
            // The clone starts empty; CloneMembers supplies both the pin map from the base and the
            // increments setting.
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
            // The base copies the pin map first; this override then adds only the increments
            // members.
            base.CloneMembers(clone);

            // A clone of another type receives only the base members.
            var encoder = clone as Encoder;
            if (encoder == null)
            {
                return;
            }

            // The parameter is shared, but the setting is cloned so the clone's value can change
            // independently; null stays null.
            encoder.IncrementsPerRevolutionParameter = this.IncrementsPerRevolutionParameter;
            encoder.IncrementsPerRevolution = this.IncrementsPerRevolution?.GetClone();
        }

        #endregion

    }
}
