/*
 * Returns the hierarchical properties that belong to a given object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface IHierarchicalPropertiesProviderFromObject
    {
        IHierarchicalProperties GetHierarchicalProperties(IObject obj);
    }
}
