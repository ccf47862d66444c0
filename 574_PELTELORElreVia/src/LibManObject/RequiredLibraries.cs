using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Groups requirements by placeholder or display name. Each group merges the requests from all
    /// objects that reference it.
    /// </summary>
    internal class RequiredLibraries
    {
        internal RequiredLibraries()
        {
            _htRequiredLibrariesConsolidated = new Dictionary<int, ConsolidatedRequiredLibrary>();
        }

        /// <summary>
        /// Adds the given RequiredLibrary to the dictionary. The method returns true if 
        /// this is the first RequiredLibrary with the same identifier
        /// </summary>
        internal bool AddRequiredLibrary(RequiredLibrary requiredLibrary)
        {
            bool ret = true;
            // The key is only a hash of the name, so two names with the same hash share one group.
            // Represents then filters out the library that does not match, so it is not stored.
            int key = ConsolidatedRequiredLibrary.GetHashtableKey(requiredLibrary);
            if (_htRequiredLibrariesConsolidated.TryGetValue(key, out var consolidatedRequiredLibrary))
            {
                ret = false;
            }
            else
            {
                consolidatedRequiredLibrary = new ConsolidatedRequiredLibrary(requiredLibrary);
                _htRequiredLibrariesConsolidated[key] = consolidatedRequiredLibrary;
            }

            // Runs for new and existing groups alike; for an existing group it merges references
            // into a matching entry.
            consolidatedRequiredLibrary.AddRequiredLibrary(requiredLibrary);

            return ret;
        }

        /// <summary>
        /// Removes the given RequiredLibrary from the dictionary. The method returns true if 
        /// this was the last RequiredLibrary with the same identifier
        /// </summary>
        internal bool RemoveRequiredLibrary(RequiredLibrary requiredLibrary)
        {
            int key = ConsolidatedRequiredLibrary.GetHashtableKey(requiredLibrary);
            if (_htRequiredLibrariesConsolidated.TryGetValue(key, out var consolidatedRequiredLibrary))
            {
                bool ret = consolidatedRequiredLibrary.RemoveRequiredLibrary(requiredLibrary);
                if (ret)
                {
                    // The group is dropped once its last library loses its last reference.
                    _htRequiredLibrariesConsolidated.Remove(key);
                }

                return ret;
            }

            return false;
        }

        /// <summary>
        /// Markiert dasjenige IRequiredLibrary Objekt, das den selben Placeholder benötigt wie das als Parameter
        /// übergebene, als Pinned. Existiert das IRequiredLibrary mit dem selben Placeholder nicht, wird gar nichts gemacht.
        /// </summary>
        internal void MarkAsPinned(IRequiredPlaceholderLibrary requiredPlaceholderLibrary)
        {
            if (requiredPlaceholderLibrary != null)
            {
                MarkAsPinned(requiredPlaceholderLibrary.Placeholder);
            }
        }

        /// <summary>
        /// Markiert dasjenige IRequiredLibrary Objekt, das die selbe DisplayName benötigt wie das als Parameter
        /// übergebene, als Pinned. Existiert das IRequiredLibrary mit dem selben Placeholder nicht, wird gar nichts gemacht.
        /// </summary>
        internal void MarkAsPinned(IRequiredInterfaceLibrary requiredInterfaceLibrary)
        {
            if (requiredInterfaceLibrary != null)
            {
                MarkAsPinned(requiredInterfaceLibrary.DisplayName);
            }
        }

        /// <summary>
        /// Markiert dasjenige IRequiredLibrary Objekt als Pinned, das den Placeholder- bzw. Bibliothekstitle benötigt,
        /// der als Parameter übergeben wird. Existiert das IRequiredLibrary mit dem selben Placeholder nicht, wird gar nichts gemacht.
        /// </summary>
        internal void MarkAsPinned(string stPlaceholderName)
        {
            int key = ConsolidatedRequiredLibrary.GetHashtableKey(stPlaceholderName);
            if (_htRequiredLibrariesConsolidated.TryGetValue(key, out var crl))
            {
                crl.MarkAsPinned(stPlaceholderName);
            }
        }

        /// <summary>
        /// True when any requirement in any group is referenced by this object Guid.
        /// </summary>
        internal bool ContainsReference(Guid guid)
        {
            foreach (var ret in _htRequiredLibrariesConsolidated.Values)
            {
                if (ret.ContainsReference(guid))
                {
                    return true;
                }
            }

            return false;
        }

        internal IEnumerable<RequiredLibrary> RequiredLibs
        {
            get
            {
                // Für jeden Eintrag wird die höchste verwendete Version gesucht und zurückgegeben.
                return _htRequiredLibrariesConsolidated.Values.Select(crl => crl.GetConsolidatedRequiredLibrary());
            }
        }

        private readonly Dictionary<int, ConsolidatedRequiredLibrary> _htRequiredLibrariesConsolidated;
    }
}
