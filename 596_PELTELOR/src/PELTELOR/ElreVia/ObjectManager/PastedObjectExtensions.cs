/*
 * Helper rules used while pasting objects into the structured view. Acceptable decides whether a
 * pasted object may go under a target, testing a folder through the non-folder objects pasted
 * beneath it. FindMerger looks for an existing sibling able to merge the pasted object.
 * GetUniqueName and CreatePasteConflict query the object manager for a free name and describe a
 * clash. Folders are skipped in each case, and the nearest non-folder ancestor counts as the real
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal static class PastedObjectExtensions
    {
        public static bool IsFolder(this PastedObject pastedObject)
        {
            return pastedObject.Object is IFolderObject;
        }

        public static bool Acceptable(this PastedObject pastedObject, int projectHandle, SVNode targetNode, IEnumerable<PastedObject> allPastedObjects)
        {
            // Targets are normalized to the nearest non-folder ancestor; null means the project's
            // top level.
            targetNode = targetNode.GetNonFolderParent();

            if (pastedObject.IsFolder())
            {
                // A folder is acceptable when every non-folder object pasted under it, through
                // nested folders too, is acceptable; a folder with none is acceptable because All
                // on an empty sequence is true.
                return pastedObject
                    .GetImmediateNonFolderChildren(allPastedObjects)
                    .All(po => po.Acceptable(projectHandle, targetNode, allPastedObjects));
            }

            var targetNodeObjectToRead = targetNode?.GetObjectToRead();
            var targetObject = targetNodeObjectToRead?.Object;
            // Checks the parent relation even when targetObject is null, so the checker also
            // decides on top-level placement.
            if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsParentObject(projectHandle, pastedObject.Object, targetObject))
            {
                return false;
            }

            // The child-side check needs an actual target object, so it is skipped at the top
            // level.
            if (targetObject != null)
            {
                var objectType = pastedObject.Object.GetType();
                var embeddedObjectTypes = pastedObject.Object.EmbeddedObjects?.Select(eo => eo.GetType()).ToArray();
                if (!APEnvironment.ObjectMgr.ObjectRelationshipChecker.AcceptsChildObject(projectHandle, targetObject, objectType, embeddedObjectTypes))
                {
                    return false;
                }
            }

            return true;
        }

        private static IEnumerable<PastedObject> GetImmediateNonFolderChildren(this PastedObject pastedObject, IEnumerable<PastedObject> allPastedObjects)
        {
            return pastedObject.GetImmediateNonFolderChildren(allPastedObjects, new HashSet<Guid>());
        }

        /// <summary>
        /// Lazily yields the pasted objects whose parent is this object, descending into pasted
        /// subfolders in their place. The shared set stops a folder from being expanded twice,
        /// which ends cycles in the parent links.
        /// </summary>
        private static IEnumerable<PastedObject> GetImmediateNonFolderChildren(this PastedObject pastedObject, IEnumerable<PastedObject> allPastedObjects, HashSet<Guid> circularDependencyCheck)
        {
            foreach (var candidate in allPastedObjects)
            {
                if (candidate.ParentSVNodeGuid != pastedObject.ObjectGuid) continue;
                if (candidate.IsFolder())
                {
                    if (!circularDependencyCheck.Add(candidate.ObjectGuid)) continue;

                    foreach (var candidateChild in GetImmediateNonFolderChildren(candidate, allPastedObjects, circularDependencyCheck))
                    {
                        yield return candidateChild;
                    }
                }
                else
                {
                    yield return candidate;
                }
            }
        }

        /// <summary>
        /// Returns the merger from the first node under the nearest non-folder parent (or at the
        /// view's top level) that creates one, or null if none does or there are no children.
        /// </summary>
        public static IObjectMerger FindMerger(this PastedObject pastedObject, StructuredView structuredView, SVNode targetNode)
        {
            if (targetNode != null && targetNode.IsFolder)
            {
                targetNode = targetNode.GetNonFolderParent();
            }
            var nodes = targetNode == null ? structuredView.Children : targetNode.Children;
            if (nodes == null) return null;

            foreach (var node in nodes)
            {
                var nodeObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
                System.Diagnostics.Debug.Assert(nodeObjectStub != null);
                // Checks the type from the metadata stub first, so the full object is read only
                // for mergeable types.
                if (!Typeof.IMergeableObject.IsAssignableFrom(nodeObjectStub.ObjectType)) continue;

                var nodeObject = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid);
                System.Diagnostics.Debug.Assert(nodeObject != null);
                var mergeableObject = nodeObject.Object as IMergeableObject;

                var merger = mergeableObject?.CreateMerger(pastedObject.Object);
                if (merger != null) return merger;
            }

            return null;
        }

        /// <summary>
        /// Names are made unique within the nearest non-folder ancestor, or with Guid.Empty at the
        /// top level; existingObjectGuid comes from the object manager's lookup.
        /// </summary>
        public static string GetUniqueName(this PastedObject pastedObject, int projectHandle, SVNode svNode, out Guid existingObjectGuid)
        {
            if (svNode != null && svNode.IsFolder)
            {
                svNode = svNode.GetNonFolderParent();
            }

            Guid moduleGuid = svNode != null ? svNode.ObjectGuid : Guid.Empty;

            return APEnvironment.ObjectMgr.GetUniqueName(projectHandle, moduleGuid, pastedObject.Object.Namespace, pastedObject.Name, out existingObjectGuid);
        }

        /// <summary>
        /// Builds a conflict pairing the existing object's full name and GUID with the pasted
        /// object's parent, GUID, object, properties and itself.
        /// </summary>
        public static PasteConflict CreatePasteConflict(this PastedObject pastedObject, int projectHandle, Guid existingObjectGuid)
        {
            return new PasteConflict(
                APEnvironment.ObjectMgr.GetFullName(projectHandle, existingObjectGuid),
                existingObjectGuid,
                pastedObject.ParentSVNodeGuid,
                pastedObject.ObjectGuid, pastedObject.Object,
                pastedObject.Properties, pastedObject);
        }
    }
}
