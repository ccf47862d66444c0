/*
 * Sort direction states: Unknown, ascending or descending.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor.SystemEvents
{
	internal enum SortState
	{
		Unknown,
		Ascending,
		Descending
	}
}
