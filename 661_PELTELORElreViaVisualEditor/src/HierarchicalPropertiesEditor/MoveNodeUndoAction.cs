/*
 * Undo action that moves a node one place among its siblings by removing it and reinserting it at
 * a new index, in both the configuration and the view. Redo moves in the recorded direction and
 * undo in the opposite one. A parent id of -1 inserts at top level.
 */
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
	internal class MoveNodeUndoAction :  AbstractUndoAction
	{
		private readonly bool _xMoveUp;
		private readonly int _iOldIndex;
		private readonly long _lParentId;
		private long _lOldId;

		internal MoveNodeUndoAction(HierarchicalPropertiesEditor editor, long lId, long lParentId, int iOldIndex, bool xMoveUp)
			: base(editor)
		{
			_lOldId = lId;
			_lParentId = lParentId;
			_iOldIndex = iOldIndex;
			_xMoveUp = xMoveUp;
		}

		protected override object DoRedo()
		{
			return _xMoveUp ? MoveUp() : MoveDown();
		}

		protected override object DoUndo()
		{
			return _xMoveUp ? MoveDown() : MoveUp();
		}

		private long MoveUp()
		{
			// With an upward move from index 3, redo targets 2 and undo returns to 3. With a
			// downward move from 3, redo targets 4 and undo returns to 3.
			var iNewIndex = _xMoveUp ? _iOldIndex - 1 : _iOldIndex;
			return MoveTo(iNewIndex);
		}

		private long MoveTo(int newIndex)
		{
			var modifiableConfiguration = GetModifiableConfiguration();
			if (modifiableConfiguration == null)
			{
				return -1L;
			}

			var entry = modifiableConfiguration.GetEntry(_lOldId);
			if (entry != null)
			{
				modifiableConfiguration.RemoveEntry(_lOldId);
				Editor.RemoveNodeFromView(_lOldId);

				long lAssignedId;
				if (_lParentId == -1)
				{
					lAssignedId = modifiableConfiguration.InsertEntry(entry, newIndex);
				}
				else
				{
					lAssignedId = modifiableConfiguration.InsertEntryBelow(entry, _lParentId, newIndex);
				}

				// Keeps the restored id, or else the freshly assigned one, so the next move finds
				// the entry.
				var restoredEntry = modifiableConfiguration.RestoreId(entry, _lOldId);
                Editor.AddNodeBelowToView(entry, _lParentId, newIndex);
				if (restoredEntry != null)
				{
					_lOldId = restoredEntry.Id;
				}
				else
				{
					_lOldId = lAssignedId;
				}
				
				return _lOldId;
			}

			return -1L;
		}

		private long MoveDown()
		{
			var iNewIndex = _xMoveUp ? _iOldIndex : _iOldIndex + 1; 
			return MoveTo(iNewIndex);
		}
	}
}
