using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for a service which counts the runtime variables of a visualization.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationCountVariablesService2 : IVisualizationCountVariablesService
    {
        /// <summary>
        /// Initializes the service. 
        /// </summary>
        /// <param name="vmo">the visualization. This visualization also includes all references e.g. the visualization client.</param>
        /// <param name="countOnlyTags">Flag if the IVisualizationCountVariablesInfo is only applied to the used tags</param>
        void Initialize(IVisualManagerObject vmo, bool countOnlyTags);
    }
}
