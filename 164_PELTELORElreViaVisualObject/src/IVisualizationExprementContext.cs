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
        /// <summary>
        /// Exprement
        /// </summary> 
        IExprement Exprement { get; }
        /// <summary>
        /// Contains true if the exprement has been correctly typified, otherwise false
        /// </summary>
        bool CorrectlyTypified { get; }
    }
}
