using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all expressions retrieved from the user's input.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationVariabaleWithConversionExprementContext : IVisualizationExprementContext
    {
        /// <summary>
        /// Id of the type node of the property for which the expression is parsed
        /// </summary>
        long TypeNodeId { get; }
        /// <summary>
        /// Variable and its conversion, parsed for the type node given by TypeNodeId.
        /// </summary>
        IVariableWithConversion VarWithConversion { get; }
        /// <summary>
        /// Element the variable belongs to.
        /// </summary>
        IVisualizationElementReference ElementReference { get; }
    }
}
