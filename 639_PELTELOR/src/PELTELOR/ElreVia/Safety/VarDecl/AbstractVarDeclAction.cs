/*
 * Base for undoable edits to a safety variable declaration table held by a SafetyVarDeclEditor.
 * Subclasses supply DoUndo and DoRedo, and the base class wraps them in editor transactions so
 * that a run of actions forms one compound step. Redo moves forward, so it opens the transaction
 * at the first action and closes it at the last. Undo moves in reverse, so it opens at the last
 * action and closes at the first. Merge declines every action, so actions are never combined.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.VarDecl
{
    internal abstract class AbstractVarDeclAction : IUndoableAction
    {
        [SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
        protected SafetyVarDeclEditor _editor;
        private bool _bIsFirstInCompoundAction = false;
        private bool _bIsLastInCompoundAction = false;

        protected AbstractVarDeclAction(SafetyVarDeclEditor editor, bool bIsFirst, bool bIsLast)
        {
            this._editor = editor;
            this._bIsFirstInCompoundAction = bIsFirst;
            this._bIsLastInCompoundAction = bIsLast;
        }

        protected ISafetyDeclarationTableEntry GetEntryAtIndex(int nIndex)
        {
            ISafetyVarDeclObject decl = _editor.GetVarDeclToRead();
            // Returns null for an index outside 0..Count-1, for example index 3 on a table of 3
            // entries, and subclasses treat null as nothing to act on.
            return (nIndex >= 0 && nIndex < decl.TableEntries.Count) ? decl.TableEntries[nIndex] : null;
        }

        protected abstract void DoUndo();

        protected abstract void DoRedo();

        public object Undo()
        {
            // A single action passed both flags as true, so it opens and closes its own
            // transaction.
            if (this._bIsLastInCompoundAction)
            {
                this._editor.StartTransaction();
            }
            this.DoUndo();
            if (this._bIsFirstInCompoundAction)
            {
                this._editor.EndTransaction();
            }
            return null;
        }

        public object Redo()
        {
            // A middle action of a compound step has both flags false and runs inside the
            // transaction that the first action opened.
            if (this._bIsFirstInCompoundAction)
            {
                this._editor.StartTransaction();
            }
            this.DoRedo();
            if (this._bIsLastInCompoundAction)
            {
                this._editor.EndTransaction();
            }
            return null;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

        public abstract string Description { get; }
    }
}
