/*
 * Undoable switch of a content's ConvertedCodeDrawingMode flag: Redo saves the current flag before
 * setting the new one, and Undo restores it.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignUseConvertedCodeAction : IUndoAction
    {
        private bool _bOldValue;
        private bool _bNewValue;
        private RepositoryContent _content;

        public AssignUseConvertedCodeAction(RepositoryContent contentNew, bool bValue)
        {
            if (contentNew == null)
            {
                throw new ArgumentNullException("contentNew");
            }

            this._content = contentNew;
            this._bNewValue = bValue;
        }

        #region IUndoAction Members

        public object Undo()
        {
            // Before any Redo, _bOldValue is still false, the bool default.
            this._content.ConvertedCodeDrawingMode = this._bOldValue;

            return null;
        }

        public object Redo()
        {
            this._bOldValue = this._content.ConvertedCodeDrawingMode;
            this._content.ConvertedCodeDrawingMode = this._bNewValue;

            return null;
        }

        public void Finish()
        {
        }

        #endregion
    }
}
