using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface of the action for replacing elements.
    /// </summary>
    [ReleasedInterface]
    public interface IElementReplacementAction : IUndoableAction
    {
        /// <summary>
        /// Initializes the replacement action.
        /// </summary>
        /// <param name="moVisu">The visu manager meta object.</param>
        /// <param name="collElemsToDelete">The elements to delete.</param>
        /// <param name="collElemsToInsert">The elements to insert.</param>
        void Initialize(IMetaObject moVisu, ICollection<IVisualElem> collElemsToDelete, ICollection<IVisualElem> collElemsToInsert);

        /// <summary>
        /// Gets the number of visual elements to replace.
        /// </summary>
        /// <value>The number of element replacements.</value>
        int CountReplacements
        {
            // Counts replacements, not the sum of deleted and inserted elements, so the two
            // collections passed to Initialize need not have equal sizes.
            get;
        }
    }
}
