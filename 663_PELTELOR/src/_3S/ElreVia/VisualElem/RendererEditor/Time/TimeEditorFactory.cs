using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Time
{
    /// <summary>
    /// When a PropertyViewNode (row) in the Visual Element's properties is edited, the corresponding
    /// IPropertyViewEditorFactory is asked for the editor of the row/node. 
    /// </summary>
    internal sealed class TimeEditorFactory : IPropertyViewEditorFactory
    {
        /// <summary>
        /// One editor instance is shared by every row this factory serves, so edits must keep no
        /// per-row state in it.
        /// </summary>
        private TimeTreeTableViewEditor _editor;

        /// <summary>
        /// Creates the factory and its editor.
        /// </summary>
        public TimeEditorFactory(bool bMicroseconds)
        {
            // TreeTableViewEditor implements IPropertyViewEditor, AcceptEdit does not raise any visualization changed events.
            _editor = new TimeTreeTableViewEditor(bMicroseconds);
        }

        #region IPropertyViewEditorFactory Members
        
        /// <summary>
        /// The guid is ignored; every request gets the same shared editor.
        /// </summary>
        public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
        {
            return _editor;
        }

        #endregion
    }
}
