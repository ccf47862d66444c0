/*
 * Undoable edit that sends the whole row to the editor's ReplaceEntryAndComment. It copies the
 * mapping fields, user comment and description onto a clone of the given entry, and it captures
 * the row's previous state on the first Redo so Undo can restore it through the same editor call.
 */
namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class ReplaceIoMapEntryAndCommentAction : AbstractIOMapAction
    {

        #region Members

        private SafetyLogicalIOMappingEntry _entryNew;
        private ISafetyLogicalIOMappingEntry3 _entryOld;
        private int _nTabRow;
        private int _nTabCol;

        #endregion

        #region Methods

        internal ReplaceIoMapEntryAndCommentAction(SafetyMappingPage editor, ISafetyLogicalIOMappingEntry3 entry, int nAtTabRow, int nAtTabCol, bool bIsFirst, bool bIsLast) :
            base(editor, bIsFirst, bIsLast)
        {
            _nTabRow = nAtTabRow;
            _nTabCol = nAtTabCol;
            // The clone keeps this action independent of later changes to the caller's entry.
            _entryNew = (SafetyLogicalIOMappingEntry)((SafetyLogicalIOMappingEntry)entry).Clone();

            // An Id of -1 takes the Id of the row currently at _nTabRow. If the row index is out
            // of range, GetEntryAtIndex returns null and this line throws.
            if (_entryNew.Id == -1)
            {
                _entryNew.Id = GetEntryAtIndex(_nTabRow).Id;
            }
            _entryNew.MappingVariable = entry.MappingVariable;
            _entryNew.MappingChannel = entry.MappingChannel;
            _entryNew.MappingType = entry.MappingType;
            _entryNew.MappingUnit = entry.MappingUnit;
            _entryNew.MappingUserComment = entry.MappingUserComment;
            _entryNew.MappingComment = entry.MappingComment;
        }

        protected override void DoUndo()
        {
            if (_entryOld != null)
            {
                Editor.ReplaceEntryAndComment(_nTabRow, _nTabCol, _entryOld);
            }
        }

        protected override void DoRedo()
        {
            // The snapshot is taken once, on the first Redo, and reused by every later Undo and
            // Redo.
            if (_entryOld == null)
            {
                _entryOld = GetEntryAtIndex(_nTabRow);
                if (_entryOld == null)
                {
                    // Without a row at _nTabRow nothing is applied, and Undo stays a no-op because
                    // _entryOld remains null.
                    return;
                }
            }

            Editor.ReplaceEntryAndComment(_nTabRow, _nTabCol, _entryNew);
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
