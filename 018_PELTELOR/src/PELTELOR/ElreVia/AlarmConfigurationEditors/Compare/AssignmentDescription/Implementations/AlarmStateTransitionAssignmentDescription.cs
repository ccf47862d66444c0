using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// <see cref="IAlarmStateTransitionAssignmentDescription"/> implementation
	/// </summary>
	sealed internal class AlarmStateTransitionAssignmentDescription : NotificationActionAssignmentDescription, IAlarmStateTransitionAssignmentDescription
	{
		/// <summary>
		/// Alarm state transition
		/// </summary>
		private AlarmStateTransition _eAlarmStateTransition;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <param name="eAlarmStateTransition">Alarm state transition</param>
		internal AlarmStateTransitionAssignmentDescription(int iIndex, AlarmStateTransition eAlarmStateTransition)
			: base(iIndex)
		{
			// The alarm index is held by the base class; only the transition is stored here.
			_eAlarmStateTransition = eAlarmStateTransition;
		}


		/// <summary>
		/// Alarm state transition
		/// </summary>
		/// <value>Alarm state transition</value>
		public AlarmStateTransition StateTransition
		{
			get { return _eAlarmStateTransition; }
		}
	}
}
