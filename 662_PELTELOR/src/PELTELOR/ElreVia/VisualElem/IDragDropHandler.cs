using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Handler for drag'n'drop of string into visual elements.
	/// </summary>
	[ReleasedInterface]
    public interface IDragDropHandler
    {
        /// <summary>
        /// Handles the string <paramref name="stVariable"/> dropped into <paramref name="elem"/>.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="elem">The elem.</param>
        /// <param name="stVariable">The variable.</param>
        /// <returns>The result action</returns>
        IUndoableAction HandleDropped(IEditorView editor, IVisualElem elem, string stVariable);
    }
}
