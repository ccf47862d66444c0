/*
 * Assignment description for a notification action, extended with the alarm state transition it
 * belongs to.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	interface IAlarmStateTransitionAssignmentDescription : INotificationActionAssignmentDescription, IAssignmentDescription
	{
		AlarmStateTransition StateTransition { get; }
	}
}
