/*
 * Records the replacement of the entry at an index with a new entry, built once from the given
 * fields including the out-commented flag. The previous entry is captured on the first effective
 * redo so that undo can put it back.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.VarDecl
{
    internal class ReplaceEntryAction : AbstractVarDeclAction
    {
        private ISafetyDeclarationTableEntry _entryNew = null;
        private ISafetyDeclarationTableEntry _entryOld = null;
        private int _nIndex = -1;

        internal ReplaceEntryAction(
            SafetyVarDeclEditor editor,
            int nAtIndex,
            string stScope,
            string stName,
            string stType,
            string stInitialValue,
            string stComment,
            bool bOutCommented,
            bool bIsFirst,
            bool bIsLast)
            : base(editor, bIsFirst, bIsLast)
        {
            this._nIndex = nAtIndex;
            this._entryNew = new SafetyDeclarationTableEntry(stScope, stName, stType, stInitialValue, stComment, bOutCommented);
        }

        protected override void DoUndo()
        {
            // Without a captured old entry, redo never replaced anything, so there is nothing to
            // restore.
            if (this._entryOld != null)
            {
                this._editor.ReplaceEntry(this._nIndex, this._entryOld);
            }
        }

        protected override void DoRedo()
        {
            if (this._entryOld == null)
            {
                this._entryOld = GetEntryAtIndex(this._nIndex);
                // When the index holds no entry, nothing is replaced and _entryOld stays null, so
                // the next redo tries the capture again.
                if (this._entryOld == null)
                {
                    return;
                }
            }
            // The same _entryNew instance is passed on every redo.
            this._editor.ReplaceEntry(this._nIndex, this._entryNew);
        }

        public override string Description
        {
            get { return string.Empty; }
        }
    }
}
