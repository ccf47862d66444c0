using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Base interface for entries corresponding to visualizations. Provides the identification of the visualization
    /// as well as the instantiation behaviour (and number of instances) for the clients. This interface is used for the
    /// automatic entries and the derived explicit entries.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationEntryBase : IGenericObject, System.ICloneable
    {
        /// <summary>
        /// Represents the identification of the primary visualization
        /// </summary>
        IVisualObjectIdentification Visualization { get; }
        /// <summary>
        /// Gets the instantiation behaviour (enabled/disabled) for the given client as well as the number of required instances if enabled
        /// </summary>
        /// <param name="client"></param>
        /// <returns>Instantiation behaviour for the given client</returns>
        VisualizationClientInstantiationBehaviour GetBehaviourForClient(IVisualizationClientsReference client);
        /// <summary>
        /// Sets the instantiation behaviour (enabled/disable) for the given client as well as the number of required instances if enabled
        /// </summary>
        /// <param name="client"></param>
        /// <param name="behaviour"></param>
        void SetBehaviourForClient(IVisualizationClientsReference client, VisualizationClientInstantiationBehaviour behaviour);
    }
}
