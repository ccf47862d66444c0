/*
 * Contract for mapping tree nodes that stand for instances: their model, assignment from a mapping
 * with tree-building info, and access rights.
 */
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal interface IMappingInstanceNode : IMappingNode
    {
        MappingInstancesModel Model { get; }

        void AssignByMapping(DataSourcesObject.IMappingInstanceBase mapping, VariablesTreeBuildingInfo treeBuildingInfo);

        BrowseAccess AccessRight { get; }
        BrowseAccess MaximalAccessRight { get; }
        bool UpdateByDefault { get; }
    }
}
