/*
 * Holds, for each project handle, the set of object GUIDs currently marked as explicitly excluded
 * from build. ExcludeFromBuildCacheObjectOnly adds, removes and checks entries, and drops a
 * project's whole set when the project closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;

namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// This is a cache for all loaded objects, that are explicitly excluded from build inside a project
    /// </summary>
    internal class ExcludedFromBuildDictionaryIntern
    {
        public bool Contains(int projectHandle, Guid objectGuid)
        {
            LHashSet<Guid> objectSet;
            // A project that has no entry counts as not containing the GUID.
            return _dict.TryGetValue(projectHandle, out objectSet) && objectSet.Contains(objectGuid);
        }

        public void RemoveProject(int projectHandle)
        {
            if (_dict.ContainsKey(projectHandle))
            {
                _dict.Remove(projectHandle);
            }
        }

        public void Add(int projectHandle, Guid objectGuid)
        {
            LHashSet<Guid> objectSet;
            // The set is created on the first add for a project. Assigning an existing set back to
            // its own key leaves it unchanged.
            if (!_dict.TryGetValue(projectHandle, out objectSet))
            {
                objectSet = new LHashSet<Guid>();
            }

            _dict[projectHandle] = objectSet;
            objectSet.Add(objectGuid);
        }

        public void Remove(int projectHandle, Guid objectGuid)
        {
            LHashSet<Guid> objectSet;
            // Removing from an unknown project does nothing, and an emptied set stays in place
            // until RemoveProject.
            if (!_dict.TryGetValue(projectHandle, out objectSet))
            {
                return;
            }

            objectSet.Remove(objectGuid);
        }

        private readonly LDictionary<int, LHashSet<Guid>> _dict = new LDictionary<int, LHashSet<Guid>>();
    }
}
