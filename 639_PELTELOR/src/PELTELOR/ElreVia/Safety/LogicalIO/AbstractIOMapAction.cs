/*
 * Base class for undoable edits to one row of the safety I/O mapping table. Subclasses supply
 * DoUndo and DoRedo, and this class wraps them in editor transactions so that a compound edit of
 * several steps acts as one transaction. Redo opens the transaction on the first step and closes
 * it on the last. Undo expects the steps in reverse order, so it opens on the last step and closes
 * on the first. GetEntryAtIndex lets subclasses capture a row's current state before they change
 * it.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Safety.LogicalIO
{
    internal abstract class AbstractIOMapAction : IUndoableAction
    {
        #region Members

        private SafetyMappingPage _editor;
        /// <summary>
        /// Marks where this step sits in a compound edit; a single edit passes true for both.
        /// </summary>
        private bool _bIsFirstInCompoundAction = false;
        private bool _bIsLastInCompoundAction = false;

        protected abstract void DoUndo();
        protected abstract void DoRedo();

        #endregion

        #region Constructors

        protected AbstractIOMapAction(SafetyMappingPage editor, bool bIsFirst, bool bIsLast)
        {
            _editor = editor;
            _bIsFirstInCompoundAction = bIsFirst;
            _bIsLastInCompoundAction = bIsLast;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reads the row from the editor's AuxObject and returns a clone of it, or null when
        /// nTabRow is outside 0..Count-1. The cast throws if a table entry is not a
        /// SafetyLogicalIOMappingEntry.
        /// </summary>
        protected ISafetyLogicalIOMappingEntry3 GetEntryAtIndex(int nTabRow)
        {
            ISafetyMappingObject safIOMap = (ISafetyMappingObject)_editor.AuxObject;

            if (nTabRow >= 0 && nTabRow < safIOMap.TableEntries.Count)
            {
                return (ISafetyLogicalIOMappingEntry3)((SafetyLogicalIOMappingEntry)safIOMap.TableEntries[nTabRow]).Clone();
            }
            else
            {
                return null;
            }
        }


        public object Undo()
        {
            if (_bIsLastInCompoundAction)
                _editor.StartTransaction();

            DoUndo();

            if (_bIsFirstInCompoundAction)
                _editor.EndTransaction();

            return null;
        }

        public object Redo()
        {
            if (_bIsFirstInCompoundAction)
                _editor.StartTransaction();

            DoRedo();

            if (_bIsLastInCompoundAction)
                _editor.EndTransaction();

            return null;
        }

        /// <summary>
        /// Always returns false, so these actions never combine with another undo step.
        /// </summary>
        public bool Merge(IUndoableAction action)
        {
            bool bMerged = false;

            return bMerged;
        }
        #endregion

        #region Properties

        protected SafetyMappingPage Editor
        {
            get { return _editor; }
        }

        public abstract string Description { get; }

        #endregion
    }
}
