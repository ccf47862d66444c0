using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Context to receive input action diff generic snippets created from events of its own or of its parents.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface IInputActionFromVisualElemDiffSnippetContext2 : IInputActionFromVisualElemDiffSnippetContext
    {
        /// <summary>
        /// Gets the id of parentelement of element id.
        /// </summary>
        int ParentElementId { get; }
    }
}
