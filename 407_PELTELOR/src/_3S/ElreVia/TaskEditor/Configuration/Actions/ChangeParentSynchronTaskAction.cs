/*
 * Records a change to the parent task setting, stored as an old and a new string. Undo and Redo
 * pass one of the two strings to ParentApplicationTaskChangedUndoRedo and return the editor
 * position it produces.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing the parent application/synchronous task property</summary>
	internal sealed class ChangeParentSynchronTaskAction : AbstractAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// The strings are stored as given, so an empty or null parent name reaches both the
		/// performer and the description unchanged.
		/// </summary>
		private string _stParentSynchronTaskOld;
		private string _stParentSynchronTaskNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for changing parent synchron task attribute.</summary>
		/// <param name="stParentSynchronTaskOld">Old value.</param>
		/// <param name="stParentSynchronTaskNew">New value.</param>
		internal ChangeParentSynchronTaskAction(string stParentSynchronTaskOld, string stParentSynchronTaskNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_stParentSynchronTaskOld = stParentSynchronTaskOld;
			_stParentSynchronTaskNew = stParentSynchronTaskNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				// The format arguments follow the constructor's old-then-new order, so the text
				// reads from the earlier value to the later one whichever direction is being
				// applied.
				return string.Format(Strings.ActionChangeParentSynchronTask_Description, _stParentSynchronTaskOld, _stParentSynchronTaskNew);
			}
		}

		public object Undo()
		{
			return _taskConfigUndoRedoPerformer.ParentApplicationTaskChangedUndoRedo(_stParentSynchronTaskOld);
		}

		public object Redo()
		{
			return _taskConfigUndoRedoPerformer.ParentApplicationTaskChangedUndoRedo(_stParentSynchronTaskNew);
		}

		#endregion // IActionExchanger implementation
	}
}
