/*
 * Records a change to a POU call's comment by keeping the table position together with the old and
 * new text. Undo and Redo both go through CommentChangedUndoRedo and differ only in which text
 * they pass. Both return an editor position on the POUs flag at that row with column 1.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskEditor.Configuration.Actions
{
	/// <summary>
	/// Class for undo/redo of changing comment</summary>
	internal sealed class ChangeCommentAction : AbstractTreeTableAction, IUndoableAction
	{
		#region -----+----- fields -----+-----

		/// <summary>
		/// Row of the POU call in the table; it is used both for the performer call and as the row
		/// of the returned editor position.
		/// </summary>
		private int _iPosition;
		private string _stOldComment;
		private string _stNewComment;

		#endregion // fields

		#region -----+----- constructors -----+-----

		/// <summary>
		/// Constructor for change comment.</summary>
		/// <param name="iPosition">Position in table.</param>
		/// <param name="stOldComment">Old comment.</param>
		/// <param name="stNewComment">New comment.</param>
		internal ChangeCommentAction(int iPosition, string stOldComment, string stNewComment, ITaskConfigUndoRedoPerformer taskConfigUndoRedoPerformer)
			: base(taskConfigUndoRedoPerformer)
		{
			_iPosition = iPosition;
			_stOldComment = stOldComment;
			_stNewComment = stNewComment;
		}

		#endregion // constructors

		#region -----+----- IActionExchanger implementation -----+-----

		public string Description
		{
			get
			{
				return string.Format(Strings.ActionCommentPOU_Description, _iPosition, _stOldComment, _stNewComment);
			}
		}

		public object Undo()
		{
			_taskConfigUndoRedoPerformer.CommentChangedUndoRedo(_iPosition, _stOldComment);
			// This action reports column 1, while the add, change, move and remove actions report
			// column 0 for their row.
			return GetEditorPosition(_iPosition, 1, EEditorPosition.POUs);
		}

		public object Redo()
		{
			_taskConfigUndoRedoPerformer.CommentChangedUndoRedo(_iPosition, _stNewComment);
			return GetEditorPosition(_iPosition, 1, EEditorPosition.POUs);
		}

		#endregion // IActionExchanger implementation
	}
}
