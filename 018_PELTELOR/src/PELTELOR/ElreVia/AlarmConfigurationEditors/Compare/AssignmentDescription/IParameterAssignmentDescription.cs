/*
 * Notification action description that also selects one parameter by index.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	interface IParameterAssignmentDescription : INotificationActionAssignmentDescription, IAssignmentDescription
	{
		int ParameterIndex { get; }
	}
}
