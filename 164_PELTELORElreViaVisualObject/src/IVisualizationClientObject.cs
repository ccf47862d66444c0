using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// was previously InternetVisualizationObject
    /// </summary>
    [ReleasedInterface()]
    public interface IVisualizationClientObject : IObject
    {
        /// <summary>
        /// Provides information, if the visualization file needs to be downlaoded on the target.
        /// That is, if there is a dependency between the visualization and the application.
        /// </summary>
        bool RequiresDownloadedVisualization { get; }
    }
}
