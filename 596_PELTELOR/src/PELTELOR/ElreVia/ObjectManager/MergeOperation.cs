/*
 * Performs a merge as a paste variant that never creates a new folder from the source. A root
 * entry that names a parent is placed under the node found by walking its name path from the
 * view's top level, or at the top level when that walk fails. A non-root entry keeps its recorded
 * parent GUID.
 */
using System;
using System.CodeDom.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal class MergeOperation : AbstractPasteOrMergeOperation
    {
        public MergeOperation(StructuredView structuredView, ObjectStream objectStream,
            StructuredViewPasteNodeEventHandler progressHandler, StructuredViewPasteConflictEventHandler conflictHandler,
            StructuredViewPasteSkipEventHandler skipHandler)
            : base(structuredView, objectStream, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.NewFolderNeverSource)
        {
            // empty
        }

        protected override Guid GetNewParentObjectGuid(ISVObjectStreamEntry entry)
        {
            // A root entry with a parent GUID is resolved by names rather than by that GUID.
            if (entry.IsRoot
                && entry.ParentSVNodeGuid != Guid.Empty)
            {
                var parentByName = GetParentNodeByName(entry);
                // Guid.Empty here means the entry goes to the view's top level.
                return parentByName == null ? Guid.Empty : parentByName.ObjectGuid;
            }

            return entry.IsRoot ? Guid.Empty : entry.ParentSVNodeGuid;
        }

        protected override void EditPastedObjectsByPastingEvent()
        {
          
        }

        /// <summary>
        /// Follows entry.Path one name per level, starting at the view's children and taking the
        /// first child whose name matches exactly. For example, path {"A","B"} finds top-level A,
        /// then B under A; if B is missing the result is null. An empty path also yields null.
        /// </summary>
        private ISVNode GetParentNodeByName(ISVObjectStreamEntry entry)
        {
            string[] nodePath = entry.Path;
            ISVNode parentByName = null;
            foreach (string nodeToFind in nodePath)
            {
                ISVNode[] nodes;
                bool found = false;
                if (parentByName == null)
                {
                    nodes = _structuredView.Children;
                } else
                {
                    nodes = parentByName.Children;
                }
                if (nodes != null)
                {
                    foreach (ISVNode node in nodes)
                    {
                        if (node.Name == nodeToFind)
                        {
                            found = true;
                            parentByName = node;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    return null;
                }
            }
            return parentByName;
        }
    }
}
