using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// Represents a StateGraphAck.
    /// </summary>
    [TypeGuid("{5EAED812-117F-4787-B681-2E3609946C27}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class StateGraphAck : GenericObject2, IAlarmStateGraph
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
        /// Only Idle and Alarm. Unlike StateGraphRep, the transitions pair TriggerOn with
        /// Acknowledge instead of TriggerOff.
        /// </summary>
        private static readonly AlarmState[] STATES = new AlarmState[] { AlarmState.Idle, AlarmState.Alarm};

        /// <summary>
        /// Gets the transitions. must be defined ascending at the enumeration AlarmStateTransition.
        /// </summary>
        public AlarmStateTransition[] Transitions
        {
            // Returns the shared static array itself. Changing an element affects every
            // StateGraphAck.
            get { return TRANSITIONS; }
        }

        private static readonly AlarmStateTransition[] TRANSITIONS = new AlarmStateTransition[] { AlarmStateTransition.TriggerOn, AlarmStateTransition.Acknowledge};
        #endregion
    }
}
