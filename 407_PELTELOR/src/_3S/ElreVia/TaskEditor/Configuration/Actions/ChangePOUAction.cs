/*
 * Records renaming the POU called at a table position, keeping the old and the new name. Undo and
 * Redo call ChangePOUCallUndoRedo with the same position and one of the two names. Both report
 * that row with column 0 under the POUs flag.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing POU call</summary>
	internal sealed class ChangePOUAction : AbstractTreeTableAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private int _iPosition;
		private string _stOldName;
		private string _stNewName;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for change POU call.</summary>
		/// <param name="iPosition">Position in table.</param>
		/// <param name="stOldName">Old name of POU.</param>
		/// <param name="stNewName">New name of POU.</param>
		internal ChangePOUAction(int iPosition, string stOldName, string stNewName, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_iPosition = iPosition;
			_stOldName = stOldName;
			_stNewName = stNewName;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionChangePOU_Description, _iPosition, _stOldName, _stNewName);
			}
		}

		public object Undo()
		{
			_taskConfigUndoRedoPerformer.ChangePOUCallUndoRedo(_iPosition, _stOldName);
			// For position 3, the result is the POUs flag ORed with 3 shifted by the row offset
			// constant and 0 shifted by the column offset, so the column part adds no bits.
			return GetEditorPosition(_iPosition, 0, EEditorPosition.POUs);
		}

		public object Redo()
		{
			_taskConfigUndoRedoPerformer.ChangePOUCallUndoRedo(_iPosition, _stNewName);
			return GetEditorPosition(_iPosition, 0, EEditorPosition.POUs);
		}

		#endregion // IActionExchanger implementation
	}
}
