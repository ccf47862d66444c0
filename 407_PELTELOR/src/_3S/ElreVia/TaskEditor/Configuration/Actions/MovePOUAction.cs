/*
 * Records moving a POU call from one table position to another. Redo moves it from the old
 * position to the new one, and Undo moves it back by swapping the two arguments. Each returns the
 * row where the call sits afterwards, under the POUs flag with column 0.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of moving POU call</summary>
	internal sealed class MovePOUAction : AbstractTreeTableAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private int _iPositionOld;
		private int _iPositionNew;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for moving POU call.</summary>
		/// <param name="iPositionOld">Old position in table.</param>
		/// <param name="iPositionNew">New position in table.</param>
		internal MovePOUAction(int iPositionOld, int iPositionNew, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_iPositionOld = iPositionOld;
			_iPositionNew = iPositionNew;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionMovePOU_Description, _iPositionOld, _iPositionNew);
			}
		}

		public object Undo()
		{
			// Example: for a move from row 2 to row 4, Redo calls MovePOUUndoRedo(2, 4) and
			// reports row 4, and Undo calls MovePOUUndoRedo(4, 2) and reports row 2.
			_taskConfigUndoRedoPerformer.MovePOUUndoRedo(_iPositionNew, _iPositionOld);
			return GetEditorPosition(_iPositionOld, 0, EEditorPosition.POUs);
		}

		public object Redo()
		{
			_taskConfigUndoRedoPerformer.MovePOUUndoRedo(_iPositionOld, _iPositionNew);
			return GetEditorPosition(_iPositionNew, 0, EEditorPosition.POUs);
		}

		#endregion // IActionExchanger implementation
	}
}
