/*
 * Records a change to the task group as an old and a new name. Undo and Redo forward one of the
 * two names to TaskGroupChangedUndoRedo and return the editor position it reports.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the task group property</summary>
	internal sealed class ChangeTaskGroupAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// The names are kept as plain strings; whether a name still matches an existing group is
		/// left to the performer when the action is replayed.
		/// </summary>
		private string _stTaskGroupOld;
		private string _stTaskGroupNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing task group attribute.</summary>
		/// <param name="stTaskGroupOld">Old task group.</param>
		/// <param name="stTaskGroupNew">New task group.</param>
		internal ChangeTaskGroupAction(string stTaskGroupOld, string stTaskGroupNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stTaskGroupOld = stTaskGroupOld;
			_stTaskGroupNew = stTaskGroupNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionChangeTaskGroup_Description, _stTaskGroupOld, _stTaskGroupNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.TaskGroupChangedUndoRedo(_stTaskGroupOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.TaskGroupChangedUndoRedo(_stTaskGroupNew);
		}

		#endregion // IActionExchanger implementation
	}
}
