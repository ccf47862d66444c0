/*
 * Lists the menu commands that the task configuration editor distinguishes.
 */
namespace PELTELOR.ElreVia.TaskConfigEditor
{
	internal enum EMenuAction
	{
		Undefined,
		Reset,
		ChangeCycleTimePeriodResolution,
	}
}
