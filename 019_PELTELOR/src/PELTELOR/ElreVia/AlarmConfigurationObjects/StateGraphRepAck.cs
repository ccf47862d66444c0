using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a StateGraphRepAck.
    /// </summary>
    [TypeGuid("{3DBD0936-4DD5-4744-B633-2B80B612A773}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class StateGraphRepAck : GenericObject2, IAlarmStateGraph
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
        /// Three states without SafeIdle. The transitions below likewise leave out Return.
        /// </summary>
        private static readonly AlarmState[] STATES = new AlarmState[] { AlarmState.Idle, AlarmState.Alarm, AlarmState.SafeAlarm };

        /// <summary>
        /// Gets the transitions. must be defined ascending at the enumeration AlarmStateTransition.
        /// </summary>
        public AlarmStateTransition[] Transitions
        {
            // Returns the shared static array itself. Changing an element affects every
            // StateGraphRepAck.
            get { return TRANSITIONS; }
        }

        private static readonly AlarmStateTransition[] TRANSITIONS = new AlarmStateTransition[] { AlarmStateTransition.TriggerOn, AlarmStateTransition.TriggerOff, AlarmStateTransition.Acknowledge };
        #endregion
    }
}
