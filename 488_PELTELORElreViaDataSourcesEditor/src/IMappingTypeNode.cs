/*
 * Mapping node for a type; it is filled from an IMappingTypeBase and reports whether its type name
 * has been set.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal interface IMappingTypeNode : IMappingNode
    {
        #region Data

        MappingTypesModel Model { get; }

        #endregion

        #region Methods

        void AssignByMapping(IMappingTypeBase mapping);

        #endregion
        bool MappingTypeNameSet { get; }

    }
}
