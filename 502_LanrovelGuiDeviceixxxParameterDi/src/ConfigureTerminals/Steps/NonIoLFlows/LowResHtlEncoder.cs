using System;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;
using Engineering.Model.IoLink;
using System.Collections.Generic;

namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.ConfigureTerminals.Steps.NonIoLFlows
{
    /// <summary>
    /// A class for representing the <see cref="SignalFlow.NonIoLinkInputSignal.LowResHtlEncoder">signal flow direction object "Low resolution HTL encoder input"</see>
    /// </summary>
    [System.CLSCompliant(false)]
    public class LowResHtlEncoder : NonIoLinkInputSignalFlow
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary> 
        private LowResHtlEncoder()
            : base()
        {
        }

        /// <summary>
        /// <see cref="LowResHtlEncoder"/>
        /// </summary>
        /// <param name="incrementsPerRevolutionParameter" >for Assigned function (see <see cref="IncrementsPerRevolution"/> )</param>
        /// <param name="pinsAndSignalSelectionValues">Available terminals and their predefined mapping values (see <see cref="NonIoLinkInputSignalFlow.PinsAndSignalSelectionValues"/> )</param>
        public LowResHtlEncoder(IIndexParameter incrementsPerRevolutionParameter, IDictionary<int, int> pinsAndSignalSelectionValues) : base()
        {
            // IncrementsPerRevolution
            IncrementsPerRevolutionParameter = incrementsPerRevolutionParameter;
            // The increments setting is linear, taking a value within the parameter's range rather
            // than from a list.
            IncrementsPerRevolution = InitializeConfigurationSettingLinearValue(incrementsPerRevolutionParameter);
            
            // Every pin from the caller is copied into the base map. A null dictionary throws
            // here, and a duplicate pin already in the map makes Add throw.
            foreach (int pin in pinsAndSignalSelectionValues.Keys)
            {
                // Copying entries, rather than keeping the caller's dictionary, keeps this
                // object's map apart from later changes to it.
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
        /// <see cref="SignalFlow.NonIoLinkInputSignal.LowResHtlEncoder.IncrementsPerRevolution"/>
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
            var newObject = new LowResHtlEncoder();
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
            var encoder = clone as LowResHtlEncoder;
            if (encoder == null)
            {
                return;
            }

            // The parameter is shared and the setting cloned so that edits stay local to each
            // copy; null stays null.
            encoder.IncrementsPerRevolutionParameter = this.IncrementsPerRevolutionParameter;
            encoder.IncrementsPerRevolution = this.IncrementsPerRevolution?.GetClone();
        }

        #endregion
    }
}
