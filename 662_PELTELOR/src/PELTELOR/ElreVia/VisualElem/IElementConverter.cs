using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface to define element conversions on visu elements.
    /// Concrete instances could be registered via Plugin Extension Declaration with extension point "PELTELOR.ElreVia.VisualElem/ElementConverter".
    /// </summary>
    [ReleasedInterface]
    public interface IElementConverter
    {
        /// <summary>
        /// Replaces the <paramref name="visualElemList">visual elements</paramref> of the visu manager <paramref name="moVisu"/>.
        /// </summary>
        /// <param name="moVisu">Visu manager.</param>
        /// <param name="visualElemList">Visual elements to replace.</param>
        /// <returns>Undoable action.</returns>
        IUndoableAction ReplaceElements(IMetaObject moVisu, IVisualElemList visualElemList);
    }
}
