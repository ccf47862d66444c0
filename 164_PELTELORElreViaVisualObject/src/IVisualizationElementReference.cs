using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for code generation information
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationElementReference
    {
        /// <summary>
        /// The visual element that the code generation information refers to.
        /// </summary>
        IVisualElem Element { get; }
    }
}
