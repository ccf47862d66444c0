/*
 * Shared base for the undo actions: it stores the performer that applies each change, and its
 * Merge returns false for every action.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	internal abstract class AbstractAction
	{
		protected ITaskConfigUndoRedoPerformer _taskConfigUndoRedoPerformer;

		internal AbstractAction(ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
		{
			_taskConfigUndoRedoPerformer = taskConfigUndoRedoPerformer;
		}

		public bool Merge(IUndoableAction action)
		{
			return false;
		}

	}
}
