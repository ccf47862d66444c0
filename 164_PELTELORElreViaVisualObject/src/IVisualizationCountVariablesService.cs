using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for a service which counts the runtime variables of a visualization.
    /// </summary>
    [ReleasedInterface]    
    public interface IVisualizationCountVariablesService
    {
        /// <summary>
        /// Initializes the service. 
        /// </summary>
        /// <param name="vmo">the visualization. This visualization also includes all references e.g. the visualization client.</param>
        void Initialize(IVisualManagerObject vmo);

        /// <summary>
        /// Execute the count service. The service counts the variables which are more than 50 byte and the service counts 
        /// tags which are more than 50 byte.
        /// </summary>
        /// <returns>
        /// The service forwards the results of the service in an UsedVariablesInfo object.
        /// Please consider that this implementation <b>does not</b> take the pointer variables into account.
        /// If you want to add this feature, please take a look at PRS 3S4243.
        /// </returns>
        IUsedVariablesInfo CountVisualizationVariables();
    }
}
