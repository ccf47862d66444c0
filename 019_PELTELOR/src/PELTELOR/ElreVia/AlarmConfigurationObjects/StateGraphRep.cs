using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a StateGraphRep.
    /// </summary>
    [TypeGuid("{94098865-3C75-4692-A632-89D78E96D150}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class StateGraphRep : GenericObject2, IAlarmStateGraph
    {
        /// <summary>
        /// Gets the states. must be defined ascending at the enumeration AlarmState.
        /// </summary>
        #region IAlarmStateGraph Members

        public AlarmState[] States
        {
            // Returns the shared static array itself, not a copy. Writing into it changes the
            // states of every instance.
            get { return STATES; }
        }

        /// <summary>
        /// Only Idle and Alarm. The transitions below have no Acknowledge, so this graph has no
        /// acknowledgement step.
        /// </summary>
        private static readonly AlarmState[] STATES = new AlarmState[] { AlarmState.Idle, AlarmState.Alarm };

        /// <summary>
        /// Gets the transitions. must be defined ascending at the enumeration AlarmStateTransition.
        /// </summary>
        public AlarmStateTransition[] Transitions
        {
            // Returns the shared static array itself. Changing an element affects every
            // StateGraphRep.
            get { return TRANSITIONS; }
        }

        private static readonly AlarmStateTransition[] TRANSITIONS = new AlarmStateTransition[] { AlarmStateTransition.TriggerOn, AlarmStateTransition.TriggerOff };
        #endregion
    }
}
