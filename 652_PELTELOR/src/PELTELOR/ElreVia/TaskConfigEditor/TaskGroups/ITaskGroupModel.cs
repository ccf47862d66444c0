/*
 * Gives access to the read and modify task configuration objects and to the task group table
 * model.
 */
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskGroups
{
	internal interface ITaskGroupModel
	{
		ITaskConfigObject7 TaskConfigToModify { get; }
		ITaskConfigObject7 TaskConfigToRead { get; }
		TaskGroupModel TaskGroupModel { get; }
	}
}
