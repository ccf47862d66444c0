using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all expressions linked to an visual element.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationElementExprementContext : IVisualizationExprementContext
    {
        /// <summary>
        /// Provides reference to the element linked to <see cref="IExprement"/>.
        /// </summary>
        IVisualizationElementReference ElementReference { get; }
    }
}
