// In no part; written from its callers (the assignment descriptions of the alarm objects' compare and the tree
// builders that take them).
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.AssignmentDescription
{
	/// <summary>
	/// Tells a tree builder of the compare which part of an alarm object a diff node stands for (an alarm, a latch
	/// variable, a notification action, a state, a transition or a parameter): the base of those descriptions.
	/// </summary>
	interface IAssignmentDescription
	{
	}
}
