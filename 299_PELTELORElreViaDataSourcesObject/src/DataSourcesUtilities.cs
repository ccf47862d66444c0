/*
 * Builds a copy of a structured mapping type that also holds the members inherited along its
 * base-type chain, and lists the mapping type names that structured types use as members. Base
 * types are resolved by name in the supplied collection, where the first match wins, so an unknown
 * name ends the chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DataSourcesObject
{
    [TypeGuid("{F88DE1D4-815F-4AE9-9158-06DE098C7C5A}")]
    public class DataSourcesUtilities : IDataSourcesUtilities
    {
        public DataSourcesUtilities()
        {
        }

        public IMappingTypeStructured CreateMappingTypeWithBaseVariables(IMappingTypeStructured2 structuredType, IEnumerable<IMappingTypeBase> mappingTypes)
        {
            return CreateMappingTypeWithBaseVariablesStatic(structuredType, mappingTypes);
        }

        public static IMappingTypeStructured CreateMappingTypeWithBaseVariablesStatic(IMappingTypeStructured2 structuredType, IEnumerable<IMappingTypeBase> mappingTypes)
        {
            // The input type stays unchanged; the inherited mappings go into this clone.
            IMappingTypeStructured2 clone = ((ICloneable)structuredType).Clone() as IMappingTypeStructured2;

            IMappingTypeStructured2 currentparent = GetMappingTypeByName(structuredType.BaseType, mappingTypes) as IMappingTypeStructured2;
            while (currentparent != null)
            {
                // Each ancestor's mappings are inserted from position 0 in their own order, so
                // more distant ancestors land in front: C with base B (b1, b2), where B has base A
                // (a1), gives a1, b1, b2, then C's own mappings.
                int index = 0;
                foreach (IMappingInstanceBase mapping in currentparent.Mappings.Mappings)
                {
                    clone.Mappings.InsertMapping(((ICloneable)mapping).Clone() as IMappingInstanceBase, index++);
                }

                // A base type that is missing, or that is not IMappingTypeStructured2, ends the
                // walk.
                currentparent = GetMappingTypeByName(currentparent.BaseType, mappingTypes) as IMappingTypeStructured2;
            }
            return clone;

        }

        private static IMappingTypeBase GetMappingTypeByName(string stMappingTypeName, IEnumerable<IMappingTypeBase> mappingTypes)
        {
            return mappingTypes.FirstOrDefault(mapping => mapping.Name == stMappingTypeName);
        }

        /// <summary>
        /// get a list with the names of all mapping types used  in all of the mapping type names of the given mappings
        /// </summary>
        public IEnumerable<string> GetUsedMappingTypes(IEnumerable<IMappingTypeBase> mappingTypes)
        {
            List<string> usedTypes = new List<string>();

            foreach (IMappingTypeBase type in mappingTypes)
            {
                if (type is IMappingTypeStructured)
                {
                    foreach (IMappingInstanceBase mapping in (type as IMappingTypeStructured).Mappings.Mappings)
                    {
                        // Each name is kept once, in the order it is first met; types that are not
                        // structured add nothing.
                        if (!usedTypes.Contains(mapping.MappingTypeName))
                        {
                            usedTypes.Add(mapping.MappingTypeName);
                        }
                    }
                }
            }
            return usedTypes;
        }
    }
}
