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
    public interface IVisualizationTraceVariableExperimentContext : IVisualizationExprementContext
    {
        /// <summary>
        /// Position of the expression      
        /// </summary>
        EEditorPosition Position { get; }
    }
}
