using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Service providing information about the visualization instantiation
    /// </summary>        
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationInformation5 : IVisualizationClientInstantiationInformation4
    {
        /// <summary>
        /// Gets the scaling factors for each visualization referenced by the specific visualization client.
        /// If called for an unsorted set of visualization entries, the check happens on visualization basis: 
        /// If there is an explicit entry in the instantiation storage containing the visualization, 
        /// we store the stored scaling factor from the explicit entry, otherwise 0.
        /// If called for a sorted set of visualization entries, 
        /// we store the scaling factors specified in the particular entries for the given client
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="gdVisualizationClient">guid of the referenced visualization client</param>
        /// <returns>Dictionary with the visualization as key and the scaling factor as value.</returns>
        Dictionary<IVisualObjectId, int> GetScalingFactors(int nProjectHandle, System.Guid gdVisualizationClient);
    }
}
