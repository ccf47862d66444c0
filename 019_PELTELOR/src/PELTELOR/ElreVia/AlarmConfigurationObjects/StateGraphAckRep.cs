using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a StateGraphAckRep.
    /// </summary>
    [TypeGuid("{F8AB02B9-E5A3-4361-89ED-28BF5F94F252}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class StateGraphAckRep : GenericObject2, IAlarmStateGraph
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
        /// These are the same states and transitions as StateGraphAckRepAck; only the type and its
        /// TypeGuid tell the two graphs apart.
        /// </summary>
        private static readonly AlarmState[] STATES = new AlarmState[] { AlarmState.Idle,  AlarmState.Alarm,  AlarmState.SafeAlarm, AlarmState.SafeIdle};

        /// <summary>
        /// Gets the transitions. must be defined ascending at the enumeration AlarmStateTransition.
        /// </summary>
        public AlarmStateTransition[] Transitions
        {
            // Returns the shared static array itself. Changing an element affects every
            // StateGraphAckRep.
            get { return TRANSITIONS; }
        }

        private static readonly AlarmStateTransition[] TRANSITIONS = new AlarmStateTransition[] { AlarmStateTransition.TriggerOn, AlarmStateTransition.TriggerOff, AlarmStateTransition.Acknowledge, AlarmStateTransition.Return }; 
        #endregion
    }
}
