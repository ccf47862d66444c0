/*
 * Editor page that deactivates visualizations that are not in the given list of used visualization
 * ids.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{    
    [ReleasedInterface("VisualObject", null, null)]
    public interface IInstantiationEditorPage
    {
        void DeactivateUnusedVisualizations(IList<IVisualObjectId> ListUsedVisus);
    }
}
