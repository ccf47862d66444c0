using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{       
    /// <summary>
    /// Interface for a service to search for the referenced visualizations in a visualization usage
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationReferenceSearcher
    {
        /// <summary>
        /// Provides a IVisualObjectId list containing information about found visualization objects.
        /// </summary>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="gdApplication">the GUID of the application</param>
        /// <param name="nProjectHandleStartVisu">project handle of the start visualizaiton</param>
        /// <param name="gdStartVisu">the start visualization</param>
        /// <returns>empty list if result is empty</returns>                
        IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, System.Guid gdApplication, int nProjectHandleStartVisu, System.Guid gdStartVisu);
    }

    /// <summary>
    /// Interface for a service to search for the referenced visualizations in a visualization usage
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationReferenceSearcher2 : IVisualizationReferenceSearcher
    {
        /// <summary>
        /// Provides a IVisualObjectId list containing information about found visualization objects.
        /// </summary>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="gdApplication">the GUID of the application</param>
        /// <param name="nProjectHandleStartVisu">project handle of the start visualizaiton</param>
        /// <param name="gdStartVisu">the start visualization</param>
        /// <param name="bIgnoreLibraries">if true only visualizations of the project are considered, literally this parameter is not interpreted</param>
        /// <returns>empty list if result is empty</returns>                
        IVisualObjectId[] GetReferencedVisualizations(int nProjectHandle, System.Guid gdApplication, int nProjectHandleStartVisu, System.Guid gdStartVisu, bool bIgnoreLibraries);
    }
}
