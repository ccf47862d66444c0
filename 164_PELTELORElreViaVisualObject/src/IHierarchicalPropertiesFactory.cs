/*
 * Creates the hierarchical properties data model and its node kinds: property, root, description
 * and named standard property entries.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHierarchicalPropertiesFactory
	{
        IHierarchicalProperties CreateHierarchicalPropertiesDataModel();
        IHierarchicalPropertyNode CreatePropertyEntry();
        IHierarchicalRootNode CreateRootEntry();
        IHierarchicalDescriptionNode CreateDescriptionEntry();
        IHierarchicalStandardPropertyNode CreateStandardPropertyEntry(string stName);

    }
}
