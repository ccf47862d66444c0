using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Common interface for all expressions linked to a visual element.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationExprementContext 
    {
        // The exprement and whether it was correctly typified stand in IVisualizationExprementInfo, which the checker
        // hands beside the context (IVisualizationChecker.ExprementFound); the contexts hold only the position.
    }
}
