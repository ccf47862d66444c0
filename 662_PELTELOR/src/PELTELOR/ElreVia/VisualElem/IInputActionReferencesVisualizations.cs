using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface specifying that the action requires visualizations - e.g. animation with frames
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionReferencesVisualizations
    {
        /// <summary>
        /// The names of the used visualizations
        /// </summary>
        string[] ReferencedVisuNames
        {
            // Names only; IInputActionReferencesVisualizationsWithParameters adds the parameters
            // for each name.
            get;
        }
    }
}
