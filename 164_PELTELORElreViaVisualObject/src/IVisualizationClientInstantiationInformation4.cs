using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Service providing information about the visualization instantiation
    /// </summary>        
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationInformation4 : IVisualizationClientInstantiationInformation3
    {
        /// <summary>
        /// Gets the numbers of instances for each visualization referenced by the specific visualization client.
        /// If called for an unsorted set of visualization entries, the check happens on visualization basis: 
        /// If there is an explicit entry in the instantiation storage containing the visualization, 
        /// we store the intended number of instances from the explicit entry, otherwise one instance.
        /// If called for a sorted set of visualization entries, 
        /// we store the number of instances specified in the particular entries for the given client
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="gdVisualizationClient">guid of the referenced visualization client</param>
        /// <returns>Dictionary with the visualization as key and the number of instances as value.</returns>
        Dictionary<IVisualObjectId, int> GetNumbersOfInstances(int nProjectHandle, System.Guid gdVisualizationClient);
    }
}
