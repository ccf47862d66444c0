using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// Provides additional functions to generated visualization instances.
    /// Derived from IGeneratedVisualizationInstance
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IGeneratedVisualizationInstance2)]
    public interface IGeneratedVisualizationInstance2 : IGeneratedVisualizationInstance 
    {
        /// <summary>
        /// Get (or create) the current visualization client data.
        /// </summary>
        /// <returns>Visualization client data</returns>
        IVisuStructClientData CreateOrGetClient();
    }
}
