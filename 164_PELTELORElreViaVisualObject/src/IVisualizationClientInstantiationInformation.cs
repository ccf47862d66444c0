using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Service providing information about the visualization instantiation
    /// </summary>        
    [ReleasedInterface]
    public interface IVisualizationClientInstantiationInformation
    {
        /// <summary>
        /// Order of active visualization returned is determined by the client (not by this service).
        /// If called for an unsorted set of visualization entries, only entries assigned to the client will be found, but the list may not be ordered. 
        /// If called for a sorted set of visualization entries, the ordering only applies to visualization which are referenced by the client.
        /// If no entries are stored or the specific client could not be found, the list of active visualizations is empty.
        /// </summary>
        ICollection<IVisualObjectId> GetActiveVisualizationsForClient(int nProjectHandle, System.Guid gdVisualizationClient);
    }
}
