using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{

    /// <summary>
    /// Interface for a storage containing instantiation information for visualization
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationStorage : IGenericObject, System.ICloneable
    {
        /// <summary>
        /// Tries to find an entry with the given visualization identification in the storage
        /// </summary>
        /// <param name="identification"></param>
        /// <param name="storedEntry">Stored entry corresponding to the identification (null result if no entry is found)</param>
        /// <returns><b>True</b> if an entry is found, <b>false</b> otherwise</returns>
        bool TryGetEntry(IVisualObjectIdentification identification, out IVisualizationClientInstantiationExplicitEntry storedEntry);
        /// <summary>
        /// Creates a new entry with the given visualization identification. If there is already a corresponding entry in the storage
        /// the storage entry is deleted and a newly created entry is added.
        /// </summary>
        /// <param name="identification"></param>
        /// <returns>Corresponding new <see cref="IVisualizationClientInstantiationExplicitEntry"/> object</returns>
        IVisualizationClientInstantiationExplicitEntry CreateAndAddEntry(IVisualObjectIdentification identification);
        /// <summary>
        /// Gets a stored entry by its id
        /// </summary>
        /// <param name="iId"></param>
        /// <returns>Matching <see cref="IVisualizationClientInstantiationExplicitEntry"/> object or null if there is no corresponding entry</returns>
        IVisualizationClientInstantiationExplicitEntry GetEntryById(long iId);
        /// <summary>
        /// Gets the id for all available entries
        /// </summary>
        /// <returns>List of the ids</returns>
        long[] GetEntryIds();
        /// <summary>
        /// Updates the stored entries to the available entries 
        /// </summary>
        void UpdateEntries();
        /// <summary>
        /// States if we should use the default behaviour for the specific visualization usage.
        /// </summary>
        /// <param name="client"></param>
        /// <returns>Flag if we should use the default behaviour for the specific visualization usage</returns>
        bool UseDefaultBehaviourForClient(IVisualizationClientsReference client);
        /// <summary>
        /// Sets if we should use the default behaviour for the specific visualization usage.
        /// </summary>
        /// <param name="client"></param>
        /// <param name="bUseDefault">Flag if we should use the default behaviour for the specific visualization usage</param>
        void SetUseDefaultBehaviourForClient(IVisualizationClientsReference client, bool bUseDefault);
    }
}
