/*
 * Diff snippet provider for hierarchical properties, initialized with the provider that reads
 * those properties from an object.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualObject
{
    [ReleasedInterface("VisualObject", null, null)]
    public interface IHierarchicalPropertiesDiffSnippetProvider : IDiffGenericSnippetProvider  
    {
        void Initialize(IHierarchicalPropertiesProviderFromObject provider);
    }
}
