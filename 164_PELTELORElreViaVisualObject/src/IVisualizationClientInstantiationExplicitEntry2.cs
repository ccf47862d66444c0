using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface representing an entry in the visualization instantiation storage. Can specify the number of instances that 
    /// have to be created.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationExplicitEntry2 : IVisualizationClientInstantiationExplicitEntry
    {
        /// <summary>
        /// Represents the number of instances which have to be created for a specific visualization. 
        /// If this visualization is instantiated twice without this explicit entry only the first is used
        /// </summary>
        int NumberOfInstances { get; set; }
    }
}
