/*
 * Alarm assignment description that also picks one latch variable by number.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	interface ILatchVariableAssignmentDescription : IAlarmAssignmentDescription, IAssignmentDescription
	{
		int WhichLatchVariable { get; }
	}
}
