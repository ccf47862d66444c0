/*
 * Builds a two-way lookup between the unique IDs and static IDs of the libraries in a library
 * manager's compact hierarchy. The constructor fills it once, and the two lookup methods read it,
 * returning -1 for any ID not mapped.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    internal class LibraryIdMapping
    {

        private LDictionary<long, long> OldIdByNewId { get; } = new LDictionary<long, long>();
        private LDictionary<long, long> NewIdByOldId { get; } = new LDictionary<long, long>();

        public LibraryIdMapping(ILibManObject9 libman)
        {
            Debug.Assert(libman != null);
            var nodes = libman.GetLibraryHierarchyCompact();
            AddLibManNodesRecursive(nodes);
        }

        /// <summary>
        /// Returns the static ID of an item by its unique ID.
        /// </summary>
        /// <param name="lId">Unique ID of this library</param>
        public long GetStaticIdByUniqueId(long lId)
        {
            return OldIdByNewId.ContainsKey(lId) ? OldIdByNewId[lId] : -1;
        }

        public long GetUniqueIdByStaticId(long lId)
        {
            return NewIdByOldId.ContainsKey(lId) ? NewIdByOldId[lId] : -1;
        }

        /// <summary>
        /// Skips nodes that are not ILibManNode2, have static ID -1 or are already mapped, and
        /// skips their children too. A library that appears several times is therefore expanded
        /// once, and cycles end. Each sibling list is recorded in full before any child list is
        /// visited.
        /// </summary>
        private void AddLibManNodesRecursive(IEnumerable<ILibManNode> nodes)
        {
            var newChildren = new List<ILibManNode2>();
            foreach (var node in nodes.OfType<ILibManNode2>())
            {
                if (node.StaticId != -1 && !OldIdByNewId.ContainsKey(node.Id))
                {
                    OldIdByNewId[node.Id] = node.StaticId;
                    NewIdByOldId[node.StaticId] = node.Id;
                    newChildren.Add(node);
                }
            }

            foreach (var child in newChildren)
            {
                AddLibManNodesRecursive(child.ChildNodes);
            }
        }
    }
}
