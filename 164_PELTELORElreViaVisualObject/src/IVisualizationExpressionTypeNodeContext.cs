using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all expressions linked to a property's type node.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationExpressionTypeNodeContext : IVisualizationElementExprementContext
    {
        /// <summary>
        /// Id of the type node of the property for which the expression is parsed
        /// </summary>
        long TypeNodeId { get; }
    }
}
