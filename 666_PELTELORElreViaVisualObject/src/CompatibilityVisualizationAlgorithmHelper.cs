using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The algorithm is compatible to before ElreVia 3.3
	/// </summary>
	[TypeGuid("{47052825-DADB-4503-B0C8-690FF121DABE}")]
    public class CompatibilityVisualizationAlgorithmHelper : VisualizationAlgorithmHelper 
    {

        /// <summary>
        /// Gets the visualization's application by its path name.
        /// </summary>
        /// <param name="stPath">The path name</param>
        /// <param name="iSearchingProjectHandle">Project handle from where the search is performed</param>
        /// <param name="gdSearchingApplication">GUID of the searching application</param>
        /// <param name="iProjectHandle">Out: Project handle where the searched visualization is located</param>
        /// <param name="gdObject">Out: The visualization's GUID</param>
        /// <returns>true if the visualization was found</returns>
        public override bool FindVisualization(string stPath, int iSearchingProjectHandle, Guid gdSearchingApplication, out int iProjectHandle, out Guid gdObject)
        {
            // A null library cache and false for returnAllProjectLibMans give the uncached search.
            return ObjectUtils.FindObject<IVisualObject>(stPath, iSearchingProjectHandle, gdSearchingApplication, null, false, out iProjectHandle, out gdObject);
        }

    }
}
