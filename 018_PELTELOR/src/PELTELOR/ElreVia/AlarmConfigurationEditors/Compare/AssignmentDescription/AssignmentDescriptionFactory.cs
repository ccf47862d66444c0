using PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription.Implementations;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	/// <summary>
	/// factory for <see cref="Implementations.AssignmentDescription"/> objects.
	/// </summary>
	sealed internal class AssignmentDescriptionFactory
	{
		/// <summary>
		/// The singleton instance of this class
		/// </summary>
		static AssignmentDescriptionFactory s_Instance;

		/// <summary>
		/// Gets the singleton instance of this class.
		/// </summary>
		/// <value>Gets the singleton instance of this class.</value>
		internal static AssignmentDescriptionFactory Instance
		{
			get
			{
				// Lazy creation is not locked, so it assumes access from one thread, the UI
				// thread.
				if (s_Instance == null)
				{
					s_Instance = new AssignmentDescriptionFactory();
				}
				return s_Instance;
			}
		}

		/// <summary>
		/// Private c'tor.
		/// </summary>
		private AssignmentDescriptionFactory()
		{
		}

		/// <summary>
		/// Creates an assignment description of type <see cref="IAlarmAssignmentDescription"/>.
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <returns>Instance of an alarm assignment description</returns>
		internal IAlarmAssignmentDescription CreateAlarmAssignmentDescription(int iIndex)
		{
			// Each call returns a new instance; descriptions are never shared between nodes.
			return new AlarmAssignmentDescription(iIndex);
		}

		/// <summary>
		/// Creates an assignment description of type <see cref="ILatchVariableAssignmentDescription"/>
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <param name="iWhichLatchVariable">Index of additional alarm latch variable (>= 3)</param>
		/// <returns>Instance of a latch variable assignment description</returns>
		internal ILatchVariableAssignmentDescription CreateLatchVariableAssignmentDescription(int iIndex, int iWhichLatchVariable)
		{
			// Latch variable numbers passed here are 3 or more; 1 and 2 use the plain alarm
			// description.
			return new LatchVariableAssignmentDescription(iIndex, iWhichLatchVariable);
		}

		/// <summary>
		/// Creates an assignment description of type <see cref="IAlarmStateAssignmentDescription"/>
		/// </summary>
		/// <param name="eAlarmState">An alarm state</param>
		/// <returns>Instance of an alarm state assignment description</returns>
		internal IAlarmStateAssignmentDescription CreateAlarmStateAssignmentDescription(AlarmState eAlarmState)
		{
			// This description holds no alarm index, so it applies to a state and not to one
			// alarm.
			return new AlarmStateAssignmentDescription(eAlarmState);
		}

		/// <summary>
		/// Creates an assignment description of type <see cref="IAlarmStateTransitionAssignmentDescription"/>
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <param name="eAlarmStateTransition">An alarm state transition</param>
		/// <returns>Instance of an alarm state transition assignment description</returns>
		internal IAlarmStateTransitionAssignmentDescription CreateAlarmStateTransitionAssignmentDescription(int iIndex, AlarmStateTransition eAlarmStateTransition)
		{
			// Inherits the alarm index from the notification action description, so it also
			// matches where a notification action description is expected.
			return new AlarmStateTransitionAssignmentDescription(iIndex, eAlarmStateTransition);
		}

		/// <summary>
		/// Creates an assignment description of type <see cref="INotificationActionAssignmentDescription"/>
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <returns>Instance of a notification action assignment description</returns>
		internal INotificationActionAssignmentDescription CreateNotificationActionAssignmentDescription(int iIndex)
		{
			return new NotificationActionAssignmentDescription(iIndex);
		}

		/// <summary>
		/// Creates an assignment description of type <see cref="IParameterAssignmentDescription"/>
		/// </summary>
		/// <param name="iIndex">Index of alarm</param>
		/// <param name="iParameterIndex">Index of notification action parameter</param>
		/// <returns>Instance of a parameter assignment description</returns>
		internal IParameterAssignmentDescription CreateParameterAssignmentDescription(int iIndex, int iParameterIndex)
		{
			// The parameter index is kept apart from the alarm index; both are needed to identify
			// one parameter of one alarm.
			return new ParameterAssignmentDescription(iIndex, iParameterIndex);
		}
	}
}
