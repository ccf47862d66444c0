/*
 * Records the insertion of a new entry at a given index. The entry is built once, with the
 * out-commented flag set to false, and the same instance is inserted on each redo. Undo removes
 * the entry at the index stored after the last redo.
 */
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.Safety.VarDecl
{
    internal class InsertEntryAction : AbstractVarDeclAction
    {
        private ISafetyDeclarationTableEntry _entry = null;
        private int _nIndex = -1;

        internal InsertEntryAction(
            SafetyVarDeclEditor editor,
            int nAtIndex,
            string stScope,
            string stName,
            string stType,
            string stInitialValue,
            string stComment,
            bool bIsFirst,
            bool bIsLast)
            : base(editor, bIsFirst, bIsLast)
        {
            this._nIndex = nAtIndex;
            this._entry = new SafetyDeclarationTableEntry(stScope, stName, stType, stInitialValue, stComment, false);
        }

        protected override void DoUndo()
        {
            this._editor.RemoveEntry(this._nIndex);
        }

        protected override void DoRedo()
        {
            this._editor.InsertEntry(this._nIndex, this._entry);
            ISafetyVarDeclObject decl = this._editor.GetVarDeclToRead();
            // An out-of-range index is reset to the last position, so DoUndo later removes the
            // last entry instead of using the invalid index. For example, index 7 on a table that
            // now holds 4 entries becomes 3.
            if (this._nIndex >= decl.TableEntries.Count || this._nIndex < 0)
            {
                this._nIndex = decl.TableEntries.Count - 1;
            }
        }

        public override string Description
        {
            get { return string.Empty; }
        }
    }
}
