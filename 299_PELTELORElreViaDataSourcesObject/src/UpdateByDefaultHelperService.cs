/*
 * Marks every configured item of a data source object, including all nested members, for update by
 * default when its provider settings ask for it. Paths are built from the top-level mappings
 * downward, joining local variable names with dots, by recursing through structured mapping types
 * that are looked up by name on the object's mapping.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    [TypeGuid("cccccccc-a6dc-4fda-8fd5-618cc2981ea3")]
    public class UpdateByDefaultHelperService : IUpdateByDefaultHelperService
    {
        public void SetUpdateAlwaysActive(IDataSourceObject dso)
        {
            //first check, if the provider settings are inn the right format, needed because of plugin migration
            if (dso.ProviderSettings is IProviderSettings3 settings)
            {
                // Settings of any other type, or this flag being false, leave the object
                // unchanged.
                bool bAlwaysActive = settings.UpdateAlwaysActiveByDefault;
                if (bAlwaysActive)
                {
                    foreach (var path in CollectAllPathsToConfiguredItemsIncludingSubpaths(dso))
                    {
                        dso.AddUpdateByDefault(path);
                    }
                }
            }

        }

        private static IEnumerable<string> CollectAllPathsToConfiguredItemsIncludingSubpaths(IDataSourceObject dso)
        {
            LList<string> retVal = new LList<string>();
            foreach (IMappingInstanceBase mappingInstance in dso.Mapping.ToplevelMappings.Mappings)
            {
                string stVarName = mappingInstance.LocalVariableName;
                string stVarType = mappingInstance.MappingTypeName;
                retVal.AddRange(CollectChildren(dso, stVarType, stVarName));
            }

            return retVal;
        }

        private static IEnumerable<string> CollectChildren(IDataSourceObject dso, string stTypeName, string stPath)
        {
            LList<string> retVal = new LList<string>();
            // A node's own path comes before its children's, so a top-level motor whose type has a
            // member speed yields motor, then motor.speed.
            retVal.Add(stPath);

            IMappingTypeStructured mappingType = dso.Mapping.GetMappingTypeByName(stTypeName) as IMappingTypeStructured;

            // A type name that is not found, or whose type is not structured, also ends the
            // recursion here.
            if(mappingType == null)
            {
                //we have no children!
                return retVal;
            }

            //we have children, so get them and recursively add children of children
            foreach (IMappingInstanceBase mappingInstance in mappingType.Mappings.Mappings)
            {
                string stVarName = mappingInstance.LocalVariableName;
                string stVarType = mappingInstance.MappingTypeName;
                // The child's type name drives the next lookup, while the path grows by one dotted
                // segment per level.
                retVal.AddRange(CollectChildren(dso, stVarType, stPath + "." + stVarName));
            }

            return retVal;
        }

    }
}
