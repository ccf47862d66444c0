using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Interface specifying that the action requires visualizations - e.g. animation with frames
    /// but the difference here is: a visualization can be references with parameters then! see Key + value
    /// of the parameter pair collection
    /// </summary>
    [ReleasedInterface]
    public interface IInputActionReferencesVisualizationsWithParameters : IInputActionReferencesVisualizations
    {
        /// <summary>
        /// Return visualization names with parameter specification
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> Parameters
        {
            // Key is the visualization name and value the parameter; a name can appear more than
            // once, so this is not a dictionary.
            get;
        }
    }
}
