using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all expressions which are retrieved from the user's input.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationComplexInputExpressionTypeNodeContext : IVisualizationElementExprementContext
    {
        /// <summary>
        /// Name of the complex input type
        /// </summary>
        string ComplexInputName { get; }

        /// <summary>
        /// Id of the type node of the property for which the expression is parsed
        /// </summary>
        long TypeNodeId { get; }
    }
}
