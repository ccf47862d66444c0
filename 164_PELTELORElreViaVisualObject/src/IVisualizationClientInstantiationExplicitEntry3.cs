using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface representing an entry in the visualization instantiation storage. Can specify the number of instances that 
    /// have to be created and the scaling factor (integer in percent).
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationExplicitEntry3 : IVisualizationClientInstantiationExplicitEntry2
    {
        /// <summary>
        /// Represents the scaling factor (integer in percent) that is used for the instance
        /// </summary>
        int ScalingFactor
        { get; set; }
    }
}
