using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations
{
	/// <summary>
	/// concrete instance of <see cref="IAlarmStateAssignmentDescription"/>
	/// </summary>
	internal class AlarmStateAssignmentDescription : IAlarmStateAssignmentDescription
	{
		/// <summary>
		/// Alarm state
		/// </summary>
		private AlarmState _eAlarmState;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="eAlarmState">Alarm state</param>
		internal AlarmStateAssignmentDescription(AlarmState eAlarmState)
		{
			// Holds no alarm index, so two descriptions with the same state cannot be told apart
			// by alarm.
			_eAlarmState = eAlarmState;
		}

		/// <summary>
		/// Alarm state
		/// </summary>
		public AlarmState State
		{
			get { return _eAlarmState; }
		}
	}
}
