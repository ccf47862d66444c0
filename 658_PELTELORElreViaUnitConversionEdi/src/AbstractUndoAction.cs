/*
 * A base class that every undo action of the editor can build on. It holds the
 * UnitConversionEditor the action works on and rejects null when the action is built. Undo and
 * Redo pass straight to the abstract DoUndo and DoRedo that subclasses provide. By default it
 * reports a fixed description and refuses to merge with other actions.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.UnitConversionEditor
{
    public abstract class AbstractUndoAction:
        IUndoableAction
    {
        private UnitConversionEditor _editor;

        protected AbstractUndoAction(
            UnitConversionEditor editor)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            _editor = editor;
        }

        #region IUndoableAction

        public virtual string Description
        {
            get
            {
                return "NoDescription";
            }
        }

        public virtual object Undo()
        {
            return DoUndo();
        }
        public virtual object Redo()
        {
            return DoRedo();
        }

        /// <summary>
        /// Returning false means the undo manager keeps every action of this kind as its own entry,
        /// unless a subclass overrides Merge.
        /// </summary>
        public virtual bool Merge(IUndoableAction action)
        {
            return false;
        }
        #endregion

        protected abstract object DoUndo();
        protected abstract object DoRedo();

        protected UnitConversionEditor Editor
        {
            get
            {
                return _editor;
            }
        }

    }
}
