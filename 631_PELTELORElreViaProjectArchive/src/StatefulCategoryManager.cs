/*
 * Keeps one category per GUID: Add stores the first category registered under a GUID and returns
 * false, leaving it unchanged, for any later one; TryGet looks a category up by GUID.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ProjectArchive
{
    internal class StatefulCategoryManager
    {
        readonly LDictionary<Guid, IProjectArchiveCategory> _statefulCategories = new LDictionary<Guid, IProjectArchiveCategory>();

        public Boolean Add(Guid guid, IProjectArchiveCategory category)
        {
            if (!_statefulCategories.ContainsKey(guid))
            {
                _statefulCategories.Add(guid, category);
                return true;
            }
            return false;
        }

        public Boolean TryGet(Guid guid, out IProjectArchiveCategory category)
        {
            return _statefulCategories.TryGetValue(guid, out category);
        }
    }
}
