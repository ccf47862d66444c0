/*
 * Records a change to the task type, keeping the old and the new KindOfTask value. Undo and Redo
 * pass one of the two to TaskTypeChangedUndoRedo and return the editor position it reports, so any
 * follow-up the performer does for the new type happens inside that call.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the task type property</summary>
	internal sealed class ChangeTaskTypeAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private KindOfTask _taskTypeOld;
		private KindOfTask _taskTypeNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing task type attribute.</summary>
		/// <param name="taskTypeOld">Old task type.</param>
		/// <param name="taskTypeNew">New task type.</param>
		internal ChangeTaskTypeAction(KindOfTask taskTypeOld, KindOfTask taskTypeNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_taskTypeOld = taskTypeOld;
			_taskTypeNew = taskTypeNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				// string.Format writes each KindOfTask value by its enum name, or by its number if
				// the value matches no named member.
				return string.Format(Strings.ActionChangeTaskType_Description, _taskTypeOld, _taskTypeNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.TaskTypeChangedUndoRedo(_taskTypeOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.TaskTypeChangedUndoRedo(_taskTypeNew);
		}

		#endregion // IActionExchanger implementation
	}
}
