/*
 * Records the removal of the entry at an index. The entry is captured on the first effective redo
 * so that undo can insert it again at the same index.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.VarDecl
{
    internal class RemoveEntryAction : AbstractVarDeclAction
    {
        private ISafetyDeclarationTableEntry _entryOld = null;
        private int _nIndex = -1;

        internal RemoveEntryAction(SafetyVarDeclEditor editor, int nIndex, bool bIsFirst, bool bIsLast)
            : base(editor, bIsFirst, bIsLast)
        {
            this._nIndex = nIndex;
        }

        protected override void DoUndo()
        {
            if (this._entryOld != null)
            {
                this._editor.InsertEntry(this._nIndex, this._entryOld);
            }
        }

        protected override void DoRedo()
        {
            // The entry is read only while none is held, so later redos remove at the index
            // without reading it again.
            if (this._entryOld == null)
            {
                this._entryOld = this.GetEntryAtIndex(this._nIndex);
            }
            // When the index holds no entry, nothing is removed. DoUndo then finds _entryOld null
            // and inserts nothing.
            if (this._entryOld == null)
            {
                return;
            }
            this._editor.RemoveEntry(this._nIndex);
        }

        public override string Description
        {
            get { return string.Empty; }
        }
    }
}
