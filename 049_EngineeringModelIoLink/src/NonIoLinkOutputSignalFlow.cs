using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Represents the settings that configure the target of a logic-pin.
    /// </summary>
    public class NonIoLinkOutputSignalFlow : NonIoLinkSignalFlow
    {
        /// <summary>
        /// Returns the IIndexParameter instance that identifies the parameter used to select the output signal for the logic-pin.
        /// </summary>
        public IIndexParameter SignalSelectionParameter { get; protected set; }

        /// <summary>
        /// Returns - if the SignalSelectionParameter provides it - the ConfigurationSettingAllowedValue that define the output signal for the logic-pin.
        /// </summary>
        public ConfigurationSettingAllowedValue SignalSelection { get; protected set; }

        /// <summary>
        /// Returns the pin number (==index) the NonIoLinkOutputSignalFlow designates.
        /// </summary>
        public int Pin { get; protected set; }

        /// <summary>
        /// Clones its own instance members and returns a new instance.
        /// </summary>
        /// <returns>A clone of its own instance members.</returns>
        public virtual NonIoLinkOutputSignalFlow GetClone()
        {
            // Derived types must override GetClone to return their own type; otherwise a clone of
            // a subclass comes back as a plain NonIoLinkOutputSignalFlow and loses its extra
            // state.
            NonIoLinkOutputSignalFlow result = new NonIoLinkOutputSignalFlow();
            // Copying goes through the virtual CloneMembers so that subclasses can add their own
            // members to the same clone.
            CloneMembers(result);
            return result;
        }

        /// <summary>
        /// Sets the members of its own instance to the corresponding members of the clone parameter.
        /// <remarks> ATTENTION: The GetClone()-method creates a clone by calling the CloneMembers-method. Please also take care yourself that this CloneMembers-method also clones all it's own instance variables properly.</remarks>
        /// </summary>
        /// <param name="clone">A clone of its own instance.</param>
        protected virtual void CloneMembers(NonIoLinkOutputSignalFlow clone)
        {
            // The parameter reference is shared between original and clone, not copied; only the
            // selection value below is cloned.
            clone.SignalSelectionParameter = this.SignalSelectionParameter;
            // A null selection stays null on the clone, since the parameter does not always
            // provide one.
            clone.SignalSelection = this.SignalSelection?.GetClone();
            clone.Pin = this.Pin;
        }
    }
}
