using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a StateGraphAckRepAck.
    /// </summary>
    [TypeGuid("{344C2697-6E18-4110-A787-2FC23F140AE6}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class StateGraphAckRepAck : GenericObject2, IAlarmStateGraph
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
        /// These are the same states and transitions as StateGraphAckRep; only the type and its
        /// TypeGuid tell the two graphs apart.
        /// </summary>
        private static readonly AlarmState[] STATES = new AlarmState[] { AlarmState.Idle,  AlarmState.Alarm,  AlarmState.SafeAlarm, AlarmState.SafeIdle};

        /// <summary>
        /// Gets the transitions. must be defined ascending at the enumeration AlarmStateTransition.
        /// </summary>
        public AlarmStateTransition[] Transitions
        {
            // Returns the shared static array itself. Changing an element affects every
            // StateGraphAckRepAck.
            get { return TRANSITIONS; }
        }

        private static readonly AlarmStateTransition[] TRANSITIONS = new AlarmStateTransition[] { AlarmStateTransition.TriggerOn, AlarmStateTransition.TriggerOff, AlarmStateTransition.Acknowledge, AlarmStateTransition.Return };

        #endregion
    }
}
