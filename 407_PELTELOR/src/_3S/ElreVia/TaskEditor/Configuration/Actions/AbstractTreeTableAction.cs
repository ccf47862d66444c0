using System;
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Base for actions on the POU table; their undo and redo return a position that packs row and
	/// column into the flags.
	/// </summary>
	internal abstract class AbstractTreeTableAction : AbstractAction
	{
		internal AbstractTreeTableAction(ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer) : base(taskConfigUndoRedoPerformer)
		{

		}

		/// <summary>
		/// Combines the control flag with row and column shifted by the offset constants. The shift
		/// is done on Int64, so the column reaches bit 48.
		/// </summary>
		protected EEditorPosition GetEditorPosition(int iRowIndex, int iColIndex, EEditorPosition eAffectedControl)
		{
			EEditorPosition eRowIndexEditorPosition = (EEditorPosition)((Int64)iRowIndex << EditorPositionBitshiftConstants.iRowIndexMaskOffset);
			EEditorPosition eColIndexEditorPosition = (EEditorPosition)((Int64)iColIndex << EditorPositionBitshiftConstants.iColIndexMaskOffset);

			return eAffectedControl | eRowIndexEditorPosition | eColIndexEditorPosition;
		}

	}
}
