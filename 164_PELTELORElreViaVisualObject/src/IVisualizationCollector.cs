using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Interface for a service which searches for referenced and/or used visualizations in a visualization usage
    /// </summary>
    [ReleasedInterface]
    public interface IVisualizationCollector
    {
        /// <summary>
        /// Initializes the service. 
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="gdApplication">Guid of the application which starts the visualization</param>
        /// <param name="bIncludeReferences">If false the references of the first visu objects are not used</param>
        /// <param name="bCollectDialogsSeparately">If true all dialogs collected by the service in a second list which can be accessed with <b>DialogsToInstantiate</b></param>
        void Initialize(int nProjectHandle, System.Guid gdApplication, bool bIncludeReferences, bool bCollectDialogsSeparately);

        /// <summary>
        /// Provides a IVisualObjectId list generated from a project. 
        /// </summary>
        /// /// <returns> empty list if result is empty or not generated from the project</returns>
        IVisualObjectId[] VisualizationsToInstantiate { get; }

        /// <summary>
        /// List with all dialogs used by the visualizations
        /// </summary>
        /// <returns> empty list if result is empty</returns>
        IVisualObjectId[] DialogsToInstantiate { get; }
    }
}
