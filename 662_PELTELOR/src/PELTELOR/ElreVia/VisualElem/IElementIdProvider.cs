using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Provides the id of an element.
    /// </summary>
    [ReleasedInterface]
    public interface IElementIdProvider
    {
        /// <summary>
        /// Gets the element id.
        /// </summary>
        /// <value>The element id.</value>
        string ElementId
        {
            // Read-only, so a caller cannot assign an element id through this interface.
            get;
        }
    }
}
