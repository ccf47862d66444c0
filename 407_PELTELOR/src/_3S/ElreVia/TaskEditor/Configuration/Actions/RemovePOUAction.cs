/*
 * Records removing one POU call by keeping its table position and the removed object. Redo removes
 * the entry at that position again. Undo gives the kept object back to InsertPOU at the same
 * position, rather than adding a call by name as the add actions do.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of removing POU call</summary>
	internal sealed class RemovePOUAction : AbstractTreeTableAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		private int _iPosition;
		private IPouObject _pouToRemove;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for removing POU call.</summary>
		/// <param name="iPosition">Position in table.</param>
		/// <param name="pouToRemove">POU.</param>
		internal RemovePOUAction(int iPosition, IPouObject pouToRemove, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_iPosition = iPosition;
			_pouToRemove = pouToRemove;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				// The POU object itself is the first format argument, so the text shows whatever
				// its ToString returns.
				return string.Format(Strings.ActionRemovePOU_Description, _pouToRemove, _iPosition);
			}
		}

		public object Undo()
		{
			_taskConfigUndoRedoPerformer.InsertPOU(_iPosition, _pouToRemove);
			return GetEditorPosition(_iPosition, 0, EEditorPosition.POUs);
		}

		public object Redo()
		{
			_taskConfigUndoRedoPerformer.RemovePOURedo(_iPosition);
			return GetEditorPosition(_iPosition, 0, EEditorPosition.POUs);
		}

		#endregion // IActionExchanger implementation
	}
}
