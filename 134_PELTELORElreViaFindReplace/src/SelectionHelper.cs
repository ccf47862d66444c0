using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.FindReplace
{
    /// <summary>
    /// Static helper class to get and set the selection in an editor.
    /// In case the editor let depend selection on the selection context, it uses the corresponding interface (type: <see cref="IContextBasedSelection"/>).
    /// Otherwise the selection is got or set ignoring the selection context.
    /// </summary>
    public static class SelectionHelper
    {
        #region Get Selection
        /// <summary>
        /// Gets the current selection of the passed editor.
        /// </summary>
        /// <param name="targetEditor">Editor that let gets its selection.</param>
        /// <param name="nPosition">Position where selection starts.</param>
        /// <param name="nLength">Length of selection.</param>
        /// <param name="context">Context of selection. Optional.</param>
        /// <remarks>If <paramref name="context"/> is not set or if the passed element does not support the interface
        /// <seealso cref="IContextBasedSelection"/>, the selection is got normally.<br />
        /// Otherwise the selection depends on the selection context.</remarks>
        public static void GetSelection(IEditorView targetEditor, out long nPosition, out int nLength, SelectionContext context = SelectionContext.None)
        {
            // Make sure that the selection context is restored (otherwise the selection in the context is lost)
            IContextBasedSelection contextControl = targetEditor as IContextBasedSelection;
            // The context-specific path is used only when the editor implements
            // IContextBasedSelection and a context other than None is given. Otherwise the plain
            // editor selection is read and the context is ignored.
            if (contextControl != null && context != SelectionContext.None)
            {
                contextControl.GetSelection(context, out nPosition, out nLength);
            }
            else
            {
                // Both branches assign the out values, so callers always receive a position and
                // length.
                targetEditor.GetSelection(out nPosition, out nLength);
            }
        }
        #endregion

        #region Select
        /// <summary>
        /// Selects the given range.
        /// </summary>
        /// <param name="targetEditor">Editor that supports to select its content.</param>
        /// <param name="nPosition">Position where selection starts.</param>
        /// <param name="nLength">Length of selection.</param>
        /// <param name="context">Context of selection. Optional.</param>
        /// <remarks>If <paramref name="context"/> is not set or if the passed element does not support the interface
        /// <seealso cref="IContextBasedSelection"/>, passed selection is done normally.<br />
        /// Otherwise the selection depends on the selection context.</remarks>
        public static void Select(IEditorView targetEditor, long nPosition, int nLength, SelectionContext context = SelectionContext.None)
        {
            // Make sure that the selection context is restored (otherwise the selection in the context is lost)
            IContextBasedSelection contextControl = targetEditor as IContextBasedSelection;
            // As with reading, the context is honoured only when the editor supports it and a
            // context other than None is passed. Otherwise the range is selected directly on the
            // editor.
            if (contextControl != null && context != SelectionContext.None)
            {
                contextControl.Select(context, nPosition, nLength);
            }
            else
            {
                targetEditor.Select(nPosition, nLength);
            }
        }
        #endregion
    }
}
