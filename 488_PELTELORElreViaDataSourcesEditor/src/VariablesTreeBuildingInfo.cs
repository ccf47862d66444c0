/*
 * Builds a case-insensitive lookup from mapping-type name to mapping type, and keeps the mapping
 * instances and the full type sequence for callers.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.DataSourcesEditor
{
    internal class VariablesTreeBuildingInfo
    {
        internal VariablesTreeBuildingInfo(IMappingInstances mapping, IEnumerable<IMappingTypeBase> allMappings)
        {
            _mapping = mapping;
            _allMappings = allMappings;

            // The sequence is enumerated here once, and AllMappings later hands out the same
            // sequence.
            foreach(IMappingTypeBase mappingType in allMappings)
            {

                // Names that differ only in case count as duplicates, so the first one wins. For
                // example, with "Int" then "INT", the second is skipped.
                if (!_mappingTypes.ContainsKey(mappingType.Name))
                {
                    _mappingTypes.Add(mappingType.Name, mappingType);
                }
            }
        }

        #region Variables

        private readonly IMappingInstances _mapping;

        private readonly IEnumerable<IMappingTypeBase> _allMappings;

        private readonly Dictionary<string, IMappingTypeBase> _mappingTypes = new Dictionary<string, IMappingTypeBase>(System.StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Properties

        internal IMappingInstances Mapping
        {
            get { return _mapping; }
        }

        #endregion

        #region Miscellaneous

        internal IEnumerable<IMappingTypeBase> AllMappings
        {
            get { return _allMappings; }
        }

        internal IMappingTypeBase GetMappingIfExisting(string name)
        {
            IMappingTypeBase result;
            
            // If the name is not found, result stays null; a null name makes Dictionary throw
            // ArgumentNullException.
            _mappingTypes.TryGetValue(name, out result);

            return result;
        }
        #endregion
    }
}
