using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Context to receive input action diff generic snippets created from events of its own or of its parents.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
	public interface IInputActionFromVisualElemDiffSnippetContext : IDiffGenericSnippetContext
    {
        /// <summary>
        /// Gets the element id.
        /// </summary>
        int ElementId { get; }

        /// <summary>
        /// Gets the event no.
        /// </summary>
        int EventNr { get; }

        /// <summary>
        /// Gets the action no.
        /// </summary>
        int ActionNr { get; }
    }

}
