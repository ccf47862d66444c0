/*
 * Assignment description tied to a single AlarmState value.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	interface IAlarmStateAssignmentDescription : IAssignmentDescription
	{
		AlarmState State { get; }
	}
}
