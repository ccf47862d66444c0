using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor
{
    /// <summary>
    /// Factory for the renderer and editor of the Visual Element's frame reference property
    /// </summary>
    internal class FrameReferenceRendererEditorFactory : IPropertyViewRendererFactory, IPropertyViewEditorFactory
    {
        #region Implementation of ITreeTableViewEditorFactory

        /// <summary>
        /// Create the editor instance.
        /// </summary>
        public IPropertyViewEditor CreatePropertyViewEditor(System.Guid guid)
        {
            // A new editor is created for each request, unlike the time and font factories which
            // share one instance.
            return new FrameReferenceRendererEditor();
        }
        /// <summary>
        /// Create the renderer instance.
        /// </summary>
        public IPropertyViewRenderer CreatePropertyViewRenderer(System.Guid guid)
        {
            // The same button class serves as both renderer and editor, so the cell looks like the
            // button it edits with.
            return new FrameReferenceRendererEditor();
        }

        #endregion
    }
}
