/*
 * Undoable replacement of a whole mapping row through the editor's ReplaceEntry. It copies the
 * variable, channel, type, unit, user comment and description from the given entry onto a clone,
 * and it captures the row's previous state on the first Redo so Undo can write it back.
 */
namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal class ReplaceIoMapEntryAction : AbstractIOMapAction
    {
        #region Members

        private SafetyLogicalIOMappingEntry _entryNew;
        private ISafetyLogicalIOMappingEntry3 _entryOld;
        private int _nTabRow;
        private int _nTabCol;

        #endregion

        #region Methods

        internal ReplaceIoMapEntryAction(SafetyMappingPage editor, ISafetyLogicalIOMappingEntry3 entry, int nAtTabRow, int nAtTabCol, bool bIsFirst, bool bIsLast) :
            base(editor, bIsFirst, bIsLast)
        {
            _nTabRow = nAtTabRow;
            _nTabCol = nAtTabCol;
            // The clone decouples this action from later changes to the caller's entry.
            _entryNew = (SafetyLogicalIOMappingEntry)((SafetyLogicalIOMappingEntry)entry).Clone();

            // An Id of -1 takes the Id of the row currently at _nTabRow. An out-of-range row makes
            // GetEntryAtIndex return null, and this line then throws.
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
                Editor.ReplaceEntry(_nTabRow, _nTabCol, _entryOld);
            }
        }

        protected override void DoRedo()
        {
            // The snapshot is taken only on the first Redo, so later Redo calls after an Undo
            // reuse it.
            if (_entryOld == null)
            {
                _entryOld = GetEntryAtIndex(_nTabRow);
                if (_entryOld == null)
                {
                    // A missing row means nothing is applied. _entryOld stays null, so Undo does
                    // nothing either.
                    return;
                }
            }

            Editor.ReplaceEntry(_nTabRow, _nTabCol, _entryNew);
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
