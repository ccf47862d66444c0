/*
 * Records a change to the task's event setting as an old and a new string. Undo and Redo each pass
 * one of the two strings to EventChangedUndoRedo and return the editor position it gives back. The
 * performer, not this class, decides which position is reported.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the event property</summary>
	internal sealed class ChangeEventAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// Both strings are kept as given, so null or empty values reach the performer and the
		/// description unchanged.
		/// </summary>
		private string _stEventOld;
		private string _stEventNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing event attribute.</summary>
		/// <param name="stEventOld">Old event.</param>
		/// <param name="stEventNew">New event.</param>
		internal ChangeEventAction(string stEventOld, string stEventNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stEventOld = stEventOld;
			_stEventNew = stEventNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionChangeEvent_Description, _stEventOld, _stEventNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.EventChangedUndoRedo(_stEventOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.EventChangedUndoRedo(_stEventNew);
		}

		#endregion // IActionExchanger implementation
	}
}
