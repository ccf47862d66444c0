using PELTELOR.ElreVia.Core.Components;
using System;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Provides general methods for managing text lists.
    /// This should be used to allow mark the visualizations containing references to a changed textlist
    /// as modified and to update the referenced text IDs.
    /// It is not the counterpart of TextlistProvider, because it has no corresponding textlist access.
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationTextlistService
    {
        /// <summary>
        /// Update the referenced text IDs in the visualizations.
        /// </summary>
        void UpdateTextIds(int projectHandle, Guid applicationGuid);
    }
}
