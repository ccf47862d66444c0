/*
 * Undoable replacement of one mapping row's user comment through the editor. The previous row is
 * captured on the first Redo, and Undo later writes that captured row back.
 */
namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class ReplaceIoMapCommentAction : AbstractIOMapAction
    {
        #region Members

        private SafetyLogicalIOMappingEntry _entryNew;
        private ISafetyLogicalIOMappingEntry3 _entryOld;
        private int _nTabRow;
        private int _nTabCol;

        #endregion


        #region Methods

        internal ReplaceIoMapCommentAction(SafetyMappingPage editor, ISafetyLogicalIOMappingEntry3 entry, int nAtTabRow, int nAtTabCol, bool bIsFirst, bool bIsLast) :
            base(editor, bIsFirst, bIsLast)
        {
            _nTabRow = nAtTabRow;
            _nTabCol = nAtTabCol;
            // Works on a clone, so later changes to the caller's entry do not alter what this
            // action applies.
            _entryNew = (SafetyLogicalIOMappingEntry)((SafetyLogicalIOMappingEntry)entry).Clone();

            // An Id of -1 takes the Id of the row currently at _nTabRow. If that row index is out
            // of range, GetEntryAtIndex returns null and this line throws.
            if (_entryNew.Id == -1)
            {
                _entryNew.Id = GetEntryAtIndex(_nTabRow).Id;
            }
            _entryNew.MappingUserComment = entry.MappingUserComment;
        }

        protected override void DoUndo()
        {
            if (_entryOld != null)
            {
                Editor.ReplaceComment(_nTabRow, _nTabCol, _entryOld);
            }
        }

        protected override void DoRedo()
        {
            // The old state is captured only once, so later Redo calls after an Undo reuse the
            // original snapshot.
            if (_entryOld == null)
            {
                _entryOld = GetEntryAtIndex(_nTabRow);
                if (_entryOld == null)
                {
                    // If the row no longer exists, nothing is applied. _entryOld stays null, so
                    // Undo also does nothing.
                    return;
                }
            }

            Editor.ReplaceComment(_nTabRow, _nTabCol, _entryNew);
        }


        #endregion

        #region Properties

        public override string Description
        {
            get { return string.Empty; }
        }

        #endregion
    }
}
