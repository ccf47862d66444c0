/*
 * Extends a revision-control selection so that an external file object and the embedded file
 * object it refers to are selected or deselected together. VerifySelection chooses, per action,
 * which selection lists to extend and whether partners must be dirty, feeds them through
 * ExtendSelection, and requests each partner node found. ExtendSelection looks in two directions:
 * from an external file to the embedded file named by its FileId among the root's direct children,
 * and from an embedded file to an external file whose FileId equals its name, searched through
 * nested containers. Names are compared case-insensitively, so FileId "Recipe.csv" matches an
 * embedded object named "RECIPE.CSV".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Compatibility;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RevisionControlHooks;
using System.Diagnostics;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.Compatibility.Collections;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.ExternalFileObject
{
    [TypeGuid("202374DE-8303-429C-86FC-C2470E7FCBF3")]
    public class ExternalFileObjectSelectionVerificationHook : IRcsSelectionVerificationHook
    {
        public const bool SVN_402_SUPPORTS_UPDATE = true;

        public void VerifySelection(IRcsSelectionVerificationArgs args)
        {
            // Check-in and update work on local state (bRemote false), so a partner is only pulled
            // in or dropped when it has local changes.
            if (args.Action == RcsSelectionVerificationAction.CheckIn || args.Action == RcsSelectionVerificationAction.Update)
            {
                foreach (var pair in ExtendSelection(args.UserWantsToSelect.Concat(args.HooksWantToSelect), false))
                {
                    args.RequestSelection(pair.Key, pair.Value, Strings.SvnSelectionResolutionHook_ExternalFile);
                }
                foreach (var pair in ExtendSelection(args.UserWantsToDeSelect.Concat(args.HooksWantToDeSelect), false))
                {
                    args.RequestDeSelection(pair.Key, pair.Value, Strings.SvnSelectionResolutionHook_ExternalFile);
                }
            }
            else if (args.Action == RcsSelectionVerificationAction.UpdateCallback)
            {
                // The direct cast throws InvalidCastException if the args do not also implement
                // the URL-and-revision interface.
                var argsWithUrl = (IRcsSelectionVerificationArgsWithUrlAndRevision)args;
                foreach (var pair in ExtendSelection(argsWithUrl.UserWantsToSelect.Concat(argsWithUrl.HooksWantToSelect), true))
                {
                    // Key is the partner node found and Value the node originally selected, so the
                    // partner's own base revision is preferred and the selected node's is the
                    // fallback; the URL is always the partner's.
                    var revision = pair.Key.BaseRevisionID;
                    if (string.IsNullOrEmpty(revision))
                    {
                        revision = pair.Value.BaseRevisionID;
                    }
                    argsWithUrl.RequestSelection(pair.Key, pair.Value, Strings.SvnSelectionResolutionHook_ExternalFile, pair.Key.Url, revision);
                }
            }
            else if (args.Action == RcsSelectionVerificationAction.Revert)
            {
                // Revert extends only the selection, and remotely, so partners are added whether
                // or not they are dirty.
                foreach (var pair in ExtendSelection(args.UserWantsToSelect.Concat(args.HooksWantToSelect), true))
                {
                    args.RequestSelection(pair.Key, pair.Value, Strings.SvnSelectionResolutionHook_ExternalFile);
                }
            }
        }

        /// <summary>
        /// Returns pairs of (partner node, selected node). With bRemote true the dirty flag of the
        /// partner is ignored. Duplicates in the input are not removed, so a node wanted by both
        /// the user and a hook can yield the same pair twice.
        /// </summary>
        private static IEnumerable<KeyValuePair<IRcsVirtualProjectNode, IRcsVirtualProjectNode>> ExtendSelection(IEnumerable<IRcsVirtualProjectNode> selection, bool bRemote)
        {
            var result = new List<KeyValuePair<IRcsVirtualProjectNode, IRcsVirtualProjectNode>>();
            foreach (var nodeFile in selection)
            {
                try
                {
                    if (!nodeFile.NodeType.HasFlag(VirtualProjectNodeType.Virtual))
                    {
                        continue;
                    }
                    // A node may itself carry the object data or expose it through its partial
                    // object data node; the current type and object are preferred over the base
                    // ones.
                    IRcsVirtualObjectDataNode objectDataFile = (nodeFile as IRcsVirtualObjectDataNode) ?? nodeFile.PartialObjectDataNode;
                    if (objectDataFile == null)
                    {
                        continue;
                    }
                    var typeFile = objectDataFile.ObjectType ?? objectDataFile.BaseObjectType;
                    if (typeFile == null)
                    {
                        continue;
                    }
                    if (typeof(ExternalFileObject).IsAssignableFrom(typeFile))
                    {
                        var fileObj = (objectDataFile.Object ?? objectDataFile.BaseObject) as ExternalFileObject;
                        if (fileObj == null)
                        {
                            continue;
                        }
                        string embeddedObjectName = fileObj.FileId;
                        if (string.IsNullOrEmpty(embeddedObjectName))
                        {
                            continue;
                        }
                        var rootNode = nodeFile.RootNode;
                        if (rootNode == null)
                        {
                            continue;
                        }
                        // Only the root's direct children are checked here, unlike the
                        // embedded-file branch below, which descends into containers.
                        foreach (var child in rootNode.ChildNodes)
                        {
                            if (child.NodeType.HasFlag(VirtualProjectNodeType.Virtual))
                            {
                                IRcsVirtualObjectDataNode objectDataEmbedded = (child as IRcsVirtualObjectDataNode) ?? child.PartialObjectDataNode;
                                if (objectDataEmbedded == null)
                                {
                                    continue;
                                }
                                var typeEmbedded = objectDataEmbedded.ObjectType ?? objectDataEmbedded.BaseObjectType;
                                if (typeEmbedded == null)
                                {
                                    continue;
                                }
                                if (typeof(IEmbeddedFileObject).IsAssignableFrom(typeEmbedded) && string.Compare(embeddedObjectName, objectDataEmbedded.Name, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    // A matching but clean child is skipped without stopping the
                                    // loop; the break means at most one partner is added per
                                    // selected node.
                                    if (bRemote || child.IsDirty)
                                    {
                                        result.Add(new KeyValuePair<IRcsVirtualProjectNode, IRcsVirtualProjectNode>(objectDataEmbedded, nodeFile));
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if (typeof(IEmbeddedFileObject).IsAssignableFrom(typeFile))
                    {
                        // The reverse direction: find the external file that references this
                        // embedded file by name.
                        var rootNode = nodeFile.RootNode;
                        if (rootNode == null)
                        {
                            continue;
                        }
                        string fileReference = objectDataFile.Name;
                        if (string.IsNullOrEmpty(fileReference))
                        {
                            continue;
                        }
                        // Breadth-first search starting at the root's children; only folder,
                        // device, application and PLC logic objects are descended into, and other
                        // types are leaf nodes.
                        Queue<IRcsVirtualProjectNode> queue = new Queue<IRcsVirtualProjectNode>(rootNode.ChildNodes);
                        while (queue.Count>0)
                        {
                            var child = queue.Dequeue();
                            if (child.NodeType.HasFlag(VirtualProjectNodeType.Virtual))
                            {
                                IRcsVirtualObjectDataNode objectDataRef = (child as IRcsVirtualObjectDataNode) ?? child.PartialObjectDataNode;
                                if (objectDataRef == null)
                                {
                                    continue;
                                }
                                var typeRef = objectDataRef.ObjectType ?? objectDataRef.BaseObjectType;
                                if (typeRef == null)
                                {
                                    continue;
                                }
                                if (typeof(IFolderObject).IsAssignableFrom(typeRef) || typeof(IDeviceObject).IsAssignableFrom(typeRef) || typeof(IApplicationObject).IsAssignableFrom(typeRef) || typeof(IPlcLogicObject).IsAssignableFrom(typeRef))
                                {
                                    foreach (var nextChild in objectDataRef.ChildNodes)
                                    {
                                        queue.Enqueue(nextChild);
                                    }
                                }
                                else if (typeof(ExternalFileObject).IsAssignableFrom(typeRef))
                                {
                                    var fileObj = (objectDataRef.Object ?? objectDataRef.BaseObject) as ExternalFileObject;
                                    // Here the dirty test uses the object data node, whereas the
                                    // branch above tests the child node itself.
                                    if (fileObj != null && (bRemote || objectDataRef.IsDirty))
                                    {
                                        string referenceFileName = fileObj.FileId;
                                        if (!string.IsNullOrEmpty(referenceFileName) && string.Compare(fileReference, referenceFileName, StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            result.Add(new KeyValuePair<IRcsVirtualProjectNode, IRcsVirtualProjectNode>(objectDataRef, nodeFile));
                                            // Leaves the whole search, so the first matching
                                            // external file in breadth-first order wins.
                                            break;
                                        }
                                    }
				                }
                            }
                        }
                    }
				}
				catch(Exception ex)
                {
                    // A failure on one selected node is only traced; that node contributes nothing
                    // and the remaining nodes are still processed.
                    System.Diagnostics.Trace.WriteLine("ExternalFileObjectSelectionVerificationHook: " + ex);
                }
            }
            return result;
        }
    }
}
