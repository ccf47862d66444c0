/*
 * Records a change to the task priority as an old and a new string. Undo passes the old text and
 * Redo the new text to PriorityChangedUndoRedo, and each returns the editor position that method
 * gives back.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the priority property</summary>
	internal sealed class ChangePriorityAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// The priority is kept as text, so no range check or parsing happens here; the performer
		/// receives the text exactly as it was captured.
		/// </summary>
		private string _stPriorityOld;
		private string _stPriorityNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing priority attribute.</summary>
		/// <param name="stPriorityOld">Old priority.</param>
		/// <param name="stPriorityNew">New priority.</param>
		internal ChangePriorityAction(string stPriorityOld, string stPriorityNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stPriorityOld = stPriorityOld;
			_stPriorityNew = stPriorityNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionChangePriority_Description, _stPriorityOld, _stPriorityNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.PriorityChangedUndoRedo(_stPriorityOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.PriorityChangedUndoRedo(_stPriorityNew);
		}

		#endregion // IActionExchanger implementation
	}
}
