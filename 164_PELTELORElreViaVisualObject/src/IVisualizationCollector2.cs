using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for a service which searches for referenced and/or used visualizations in a visualization usage
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationCollector2 : IVisualizationCollector
    {
        /// <summary>
        /// Initializes the service. 
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="gdApplication">Guid of the application which starts the visualization</param>
        /// <param name="nProjectHandleStartVisu">Root project handle</param>
        /// <param name="gdStartVisu">Guid which starts the visualization</param>
        /// <param name="bIncludeReferences">If <c>false</c> the references of the first visu objects are not used</param>
        /// <param name="bCollectDialogsSeparately">If <c>true</c> all dialogs collected by the service in a second list which can be accessed with <b>DialogsToInstantiate</b></param>
        /// <param name="bIncludeRootReferences">If <c>false</c> the visualization manager is used but the references of the visualization manager are not used.</param>
        void Initialize(int nProjectHandle, System.Guid gdApplication, int nProjectHandleStartVisu, System.Guid gdStartVisu, bool bIncludeReferences, bool bCollectDialogsSeparately, bool bIncludeRootReferences);
    }
}
