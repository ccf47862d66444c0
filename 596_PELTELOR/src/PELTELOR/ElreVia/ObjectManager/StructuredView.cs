#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>Represents a structured view of objects.</summary>
    public partial class StructuredView : SVNodeContainer, IStructuredView7, IStructuredView6, IStructuredView5, IStructuredView4,
        IStructuredView3, IStructuredView2, IStructuredView, IEarlyStructuredViewEvents
    {
        /// <summary>
        /// The two guids below pick the binary archive format that the overloads without an
        /// explicit writer or reader guid use. Copy and paste must agree on the format, so change
        /// the writer and the reader together.
        /// </summary>
        private static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");
        private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");

        private Guid _structuredViewGuid;

        private readonly int _nProjectHandle;

        /// <summary>Caches all nodes of this structured view by object guid. Filled on demand.</summary>
        private readonly LDictionary<Guid, SVNode> _nodes = new LDictionary<Guid, SVNode>();

        /// <summary>If set to <c>true</c>, IMetaObject.PropertyModified events will be ignored.</summary>
        private bool _bIgnoreObjectPropertyModified;

        #region Events

        private readonly LDictionary<Guid, object> _objectsToIgnoreForRaiseNodeAddedAndFolderSet =
            new LDictionary<Guid, object>();
        
        #endregion

        internal StructuredView(Guid structuredViewGuid, int nProjectHandle)
        {
            // SV is set to this view itself because the view is the root container of its own node
            // tree.
            SV = this;
            _structuredViewGuid = structuredViewGuid;
            _nProjectHandle = nProjectHandle;
        }

        #region IStructuredView implementation

        /// <summary>Gets the guid of this structured view.</summary>
        /// <value>The guid of this structured view.</value>
        /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IStructuredView.StructuredViewGuid"/>
        public Guid StructuredViewGuid { get { return _structuredViewGuid; } }

        /// <summary>Gets the project handle this structured view belongs to.</summary>
        /// <value>The project handle this structured view belongs to.</value>
        /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IStructuredView.ProjectHandle"/>
        public int ProjectHandle { get { return _nProjectHandle; } }

        /// <summary>Gets a single node by its object guid. Note that the node does not have to be a direct child of this structured view.</summary>
        /// <param name="objectGuid">The object guid.</param>
        /// <returns>The node or <c>null</c> if there is no node with the specified object guid.</returns>
        /// <seealso cref="PELTELOR.ElreVia.Core.Objects.IStructuredView.GetNode"/>
        public ISVNode GetNode(Guid objectGuid)
        {
            SVNode sv_node;
            // This only looks up the cache and never creates a node, so it returns null for an
            // object that has no node in this view yet.
            _nodes.TryGetValue(objectGuid, out sv_node);
            return sv_node;
        }
        /// <summary>
        /// Returns the cached node for the guid. If there is none, it creates one and caches it, so
        /// later calls for the same guid get the same instance. Nothing checks that the object
        /// exists, so a node can be created for a guid that is not yet in the tree.
        /// </summary>
        internal ISVNode GetOrCreateNode(Guid objectGuid)
        {
            SVNode sv_node;
            _nodes.TryGetValue(objectGuid, out sv_node);
            if (sv_node == null)
            {
                sv_node = new SVNode(this, objectGuid);
                _nodes[objectGuid] = sv_node;
            }
            return sv_node;
        }

        /// <summary>
        /// Adds an object to this structured view at the last index.
        /// </summary>
        /// <param name="objectGuid">The object guid of the added object.</param>
        /// <param name="obj">The object.</param>
        /// <param name="stName">The name of the added object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="obj"/> is <c>null</c>.</exception>        
        public void AddObject(Guid objectGuid, IObject obj, string stName)
        {
            // Runs inside a save-critical transaction and discards the resulting guid. Callers
            // that need the guid the object manager assigned must use the internal overload.
            using (SaveCritical.Xaction())
            {
                Guid resultGuid;
                AddObject(objectGuid, obj, stName, null, false, out resultGuid);
            }
        }
        /// <summary>
        /// Adds the object at the project root. A folder is first tied to this view, and once added
        /// its folders property is set to the root. Only after both steps is NodeAddedAndFolderSet
        /// raised, and it is raised exactly once. Everything is wrapped in one compound undo
        /// action, so a single undo reverts the add together with the property change.
        /// </summary>
        internal void AddObject(Guid objectGuid, IObject obj, string stName,
            IPastedObject pastedObject, bool bUnchecked, out Guid resultObjectGuid)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(_nProjectHandle);
            System.Diagnostics.Debug.Assert(undoMgr != null);
            try
            {
                // The compound action must be open before the object is added so that the add and
                // the folders-property action are undone as a unit. EndCompoundAction in the outer
                // finally keeps the pair balanced even if the add throws.
                undoMgr.BeginCompoundAction(String.Empty);

                // Since .NET 4 (.3) we need to explicitly say which folder we want an object to be added to.
                IFolderObject newFolder = obj as IFolderObject;
                if(newFolder != null)
                {
                    // This has to be set before the object manager adds the folder.
                    // HandleObjectAdded, which runs during the add, skips folders whose
                    // StructuredViewGuid does not match this view, so a folder not tied here would
                    // get no node.
                    ((IFolderObject2)newFolder).StructuredViewGuid = _structuredViewGuid; // add this new folder in this SV!
                }

                // During the call of ObjectMgr.AddObject the folder node is
                // not available in Structured View!
                try
                {
                    // The object manager raises ObjectAdded during the add, while the folders
                    // property is not set yet. Marking the guid as ignored keeps HandleObjectAdded
                    // from raising NodeAddedAndFolderSet too early. It still raises NodeAdded.
                    IgnoreObjectForRaiseNodeAddedAndFolderSet(objectGuid);

                    // With an empty parent guid the object is placed at the project root. An index
                    // of -1 is passed to the object manager in both branches below.
                    ParentInfo parentInfo = new ParentInfo(Guid.Empty);
                    // Now add the folder object and set the folder property to <project root>
                    if (bUnchecked)
                    {
                        resultObjectGuid = APEnvironment.ObjectMgr.AddObjectUnchecked(_nProjectHandle,
                            parentInfo, objectGuid, obj, stName, -1);
                    }
                    else
                    {
                        resultObjectGuid = APEnvironment.ObjectMgr.AddObject(_nProjectHandle,
                            parentInfo, objectGuid, obj, stName, -1, pastedObject);
                    }
                    // set property of doc root folder...!
                    if (obj is IFolderObject)
                    {
                        ISVNode newFolderNode = GetOrCreateNode(resultObjectGuid);
                        System.Diagnostics.Debug.Assert(newFolderNode != null);
                        {
                            // The folders property of a newly added folder points to the root
                            // (empty guid) of this view. The action is recorded in the open
                            // compound action.
                            SetSVFoldersPropertyGuid(undoMgr, newFolderNode, Guid.Empty);
                        }
                    }
                }
                finally
                {
                    // The guid is always removed from the ignore list, even when the add throws.
                    // Otherwise a later add of the same guid would never raise
                    // NodeAddedAndFolderSet.
                    ConsiderObjectForRaiseNodeAddedAndFolderSet(objectGuid);
                }

                // now all is set and events could be raised
                OnNodeAddedAndFolderSet(new SVNodeEventArgs(GetOrCreateNode(resultObjectGuid), -1));
            }
            finally
            {
                undoMgr.EndCompoundAction();
            }
        }

        /// <remarks>
        /// If the GUIDs of the added objects are preset, then two objects must not belong to the same category (e.g. two POUs).
        /// If a preset GUID is not specified, then SV.ObjectAdded must not be called yet in the same transaction.
        /// This restriction is a result of a limitation of the undo mechanism of object manager.
        /// </remarks>
        internal static void AddMultipleObjects<TCallerContext>(LList<SVMultipleAdditionData<TCallerContext>> dataToAdd, int nProjectHandle)
        {
            if(dataToAdd == null)
            {
                throw new ArgumentNullException("dataToAdd");
            }
            if(dataToAdd.Count == 0)
            {
                return;
            }

            IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(nProjectHandle);
            System.Diagnostics.Debug.Assert(undoMgr != null);
            try
            {
                undoMgr.BeginCompoundAction(String.Empty);
                try
                {
                    foreach(SVMultipleAdditionData<TCallerContext> data in dataToAdd)
                    {
                        // Each expected guid is ignored in its own view while the batch is added,
                        // so no view raises NodeAddedAndFolderSet before the folder properties
                        // have been set.
                        data.StructuredView.IgnoreObjectForRaiseNodeAddedAndFolderSet(data.ExpectedGuid);
                    }
                    APEnvironment.ObjectMgr.AddMultipleObjects(nProjectHandle, dataToAdd);
                }
                finally
                {
                    foreach(SVMultipleAdditionData<TCallerContext> data in dataToAdd)
                    {
                        // The guids are released in a finally block so that a failing batch leaves
                        // no guid permanently ignored.
                        data.StructuredView.ConsiderObjectForRaiseNodeAddedAndFolderSet(data.ExpectedGuid);
                    }
                }
                foreach(SVMultipleAdditionData<TCallerContext> data in dataToAdd)
                {
                    // An empty NewGuid marks an entry that was not added, so no event is raised
                    // for it. This loop runs only after every ignore has been cleared.
                    if(data.NewGuid != Guid.Empty)
                    {
                        SVNodeEventArgs nodeData = new SVNodeEventArgs(data.StructuredView.GetNode(data.NewGuid), -1);
                        data.StructuredView.OnNodeAddedAndFolderSet(nodeData);
                    }
                }
            }
            finally
            {
                undoMgr.EndCompoundAction();
            }
        }
        /// <summary>
        /// Sets the folders property only when the added node or its parent is a folder. In any
        /// other case the node keeps the position the object manager gave it.
        /// </summary>
        internal void HandleMultipleObjectAddition<TCallerContext>(SVMultipleAdditionData<TCallerContext> data)
        {
            ISVNode addedNode = GetOrCreateNode(data.NewGuid);
            ISVNode parentNode = data.GetSVParentNode();
            if(addedNode.IsFolder || (parentNode != null && parentNode.IsFolder))
            {
                IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(_nProjectHandle);
                // Set the guid of the parent folder node (if the parent is not set to the Empty Guid)
                if(parentNode != null)
                {
                    // A parent that is a folder is recorded as the parent in this view. Without a
                    // parent, the folders property points to the root (empty guid). The action
                    // goes into the project's undo manager.
                    SetSVFoldersPropertyGuid(undoMgr, addedNode, parentNode.ObjectGuid);
                }
                else
                {
                    SetSVFoldersPropertyGuid(undoMgr, addedNode, Guid.Empty);
                }
            }
        }

        /// <summary>Removes one or more nodes (folders or objects) from this structured view.</summary>
        /// <param name="nodes">The nodes to remove.</param>
        public void Remove(ISVNode[] nodes)
        {
            using (SaveCritical.Xaction())
            {
                // The null check is inside the transaction, so a null argument still opens and
                // closes it.
                if (nodes == null)
                {
                    throw new ArgumentNullException("nodes");
                }

                try
                {
                    APEnvironment.ObjectMgr.GetUndoManager(_nProjectHandle).BeginCompoundAction(String.Empty);

                    SortedSVNodeListAdapter adaptedNodes = new SortedSVNodeListAdapter(nodes);
                    // Handle node removing interceptions
                    SVNodesRemovingEventArgs args = new SVNodesRemovingEventArgs(adaptedNodes.ToArrayList());
                    ((ISVInterceptionProvider)APEnvironment.ObjectMgr).RaiseNodesRemoving(this, args);

                    // Add additional nodes and accumulated nodes to the deletion list
                    LDictionary<Guid, ISVNode> nodesToDelete = new LDictionary<Guid, ISVNode>();
                    // Add the source nodes and all subnodes to the deletion list
                    foreach (ISVNode node in args.SVNodesToDelete)
                    {
                        // Each selected node is added together with all of its descendants. Keying
                        // by guid removes duplicates, for example when a folder and one of its
                        // children are both selected.
                        CollectAllNodes(node, nodesToDelete);
                    }
                    // Remove all folders who have an ancestor in this list
                    SortedSVNodeListAdapter sortedNodesToDelete = new SortedSVNodeListAdapter(nodesToDelete.Values);
                    // The loop runs backwards because RemoveAt shifts the later items. A node
                    // whose parent is also being deleted is dropped, since removing the parent
                    // removes it as well. Only the topmost nodes of each selected subtree are
                    // left. Example: with folder F and its child C selected, only F remains.
                    for (int i = sortedNodesToDelete.Count - 1; i >= 0; i--)
                    {
                        ISVNode node = sortedNodesToDelete[i];
                        if (node.Parent != null && nodesToDelete.ContainsKey(node.Parent.ObjectGuid))
                        {
                            nodesToDelete.Remove(node.ObjectGuid);
                            sortedNodesToDelete.RemoveAt(i);
                        }
                    }

                    // Remove the nodes - in the reverse order, the nodes were collected!
                    for (int i = sortedNodesToDelete.Count - 1; i >= 0; i--)
                    {
                        ISVNode currentNode = sortedNodesToDelete[i];
                        APEnvironment.ObjectMgr.RemoveSVNode(currentNode);
                    }
                }
                finally
                {
                    // The undo manager is fetched again rather than kept in a variable. It must be
                    // the same instance the compound action was begun on, or the begin and end
                    // calls would not pair up.
                    APEnvironment.ObjectMgr.GetUndoManager(_nProjectHandle).EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Copies a collection of nodes to a stream in such a way that the nodes
        /// can be pasted to one or more structured views using the read method.
        /// The read/write method pair can be used to copy and paste single nodes,
        /// to copy a node structure from one project to another and to create a backup
        /// of the project. The target project must have the same profile as the
        /// source project.
        /// </summary>
        /// <param name="nodes">The nodes to copy.</param>
        /// <param name="stream">The stream where the information will be stored.</param>
        /// <param name="archiveWriterGuid">The guid of the archive writer that should be used to create the stream.</param>
        /// <param name="bRecursive">Indicates whether all child nodes of the specified nodes should be stored (recursively) as well.</param>
        /// <param name="progressHandler">An optional progress handler that can return a cancel flag if the process should be cancelled.</param>
        /// <exception cref="ArgumentNullException"><paramref name="nodes"/> is <c>null</c>.</exception>
        public void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, bool bRecursive,
            StructuredViewCopyNodeEventHandler progressHandler)
        {
            // Uses the current environment's profile, so the stream can only be pasted into a
            // project with the same profile.
            Profile profile = APEnvironment.Profile;
            string stProfileName = APEnvironment.ProfileName;
            CopyToStream(nodes, stream, archiveWriterGuid, profile, stProfileName, bRecursive, progressHandler, null);
        }
        /// <summary>
        /// Copies a collection of nodes to a stream.
        /// </summary>
        /// <remarks>
        /// "Copying nodes" denotes copying the associated objects, not the nodes themselves.
        /// </remarks>
        /// <param name="nodes">The nodes to copy.</param>
        /// <param name="stream">The stream where the information is to be stored.</param>
        /// <param name="archiveWriterGuid">The guid of the archive writer that should be used to create the stream.</param>
        /// <param name="profile">The profile used to save the objects.</param>
        /// <param name="stProfileName">The full name of the profile.</param>
        /// <param name="bRecursive">If set to <see langword="true" />, all child nodes of the specified nodes are stored (recursively) as well.</param>
        /// <param name="progressHandler">An optional progress handler that can return a cancel flag if the process should be cancelled.</param>
        /// <param name="archiveReporter">An optional archive reporter.</param>
        /// <exception cref="ArgumentNullException"><paramref name="nodes"/> is <see langword="null" />.</exception>
        public void CopyToStream(ISVNode[] nodes, Stream stream, Guid archiveWriterGuid, Profile profile,
            string stProfileName, bool bRecursive, StructuredViewCopyNodeEventHandler progressHandler,
            IArchiveReporter archiveReporter)
        {
            // Collects the nodes to copy, lets interceptors change that set, then writes one entry
            // per node. Each entry holds the object, its parent guid, its path of parent names,
            // and whether it is a root of the copied set. The exporting and exported events are
            // raised around each node.
            if (nodes == null)
            {
                throw new ArgumentNullException("nodes");
            }

            LList<ISVNode> nodesToCopy = new LList<ISVNode>();
            LHashSet<Guid> guidsToCopy = new LHashSet<Guid>(); // a list to remove double entries
            LHashSet<Guid> nonRootGuids = new LHashSet<Guid>(); // to check if SV-folders property needs to be checked later
            // The first pass may descend into child nodes. The nodes that interceptors add in the
            // second pass are added without their children. The shared sets keep a node from being
            // added twice across both passes.
            AddNodesToCopy(nodes, bRecursive, nodesToCopy, guidsToCopy, nonRootGuids);

            // Interception
            ISVNode[] newNodes;
            ApplyInterception(nodesToCopy, out newNodes);
            AddNodesToCopy(newNodes, false, nodesToCopy, guidsToCopy, nonRootGuids);

            // Actual copying of object
            ObjectStream objectStream = new ObjectStream(profile, stProfileName);
            foreach (ISVNode node in nodesToCopy)
            {
                ObjectCancelEventArgs oce = new ObjectCancelEventArgs(node.ProjectHandle, node.ObjectGuid, node.Index);
                APEnvironment.ObjectMgr.RaiseObjectExporting(this, oce);
                if (oce.Exception != null)
                {
                    // An exporting handler can abort the whole copy by setting an exception.
                    // Entries already collected are never written, because Write only runs after
                    // the loop.
                    throw oce.Exception;
                }

                // A node is a root when its parent was not copied with it. On paste, root entries
                // are placed under the destination node, while the other entries keep their copied
                // parent.
                bool bIsRoot = !nonRootGuids.Contains(node.ObjectGuid);
                Guid parentGuid = node.Parent != null ? node.Parent.ObjectGuid : Guid.Empty;
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid);
                ObjectStreamEntry entry = new ObjectStreamEntry(bIsRoot, mo, parentGuid, GetPath(node));
                objectStream._AddEntry(entry);

                if (progressHandler != null)
                {
                    progressHandler(this, new StructuredViewCopyNodeEventArgs(node));
                }

                APEnvironment.ObjectMgr.RaiseObjectExported(this, new ObjectEventArgs(node.ProjectHandle, node.ObjectGuid, node.Index));
            }

            objectStream.Write(stream, archiveWriterGuid, archiveReporter);
        }
        /// <summary>
        /// Walks the nodes depth first in sorted order, using an explicit stack instead of
        /// recursion. Nodes are pushed in reverse so that they pop in ascending order. Example:
        /// sorted [A, B] with A's children [A1, A2] gives the order A, A1, A2, B when recursive.
        /// </summary>
        private void AddNodesToCopy(ISVNode[] nodes, bool recursive, LList<ISVNode> nodesToCopy,
            LHashSet<Guid> guidsToCopy, LHashSet<Guid> nonRootGuids)
        {
            SortedSVNodeListAdapter sortedNodes = new SortedSVNodeListAdapter(nodes);
            LStack<ISVNode> nodesToCheck = new LStack<ISVNode>();
            for (int i = sortedNodes.Count - 1; i >= 0; i--)
            {
                nodesToCheck.Push(sortedNodes[i]);
            }
            while (nodesToCheck.Count > 0)
            {
                ISVNode node = nodesToCheck.Pop();
                // A guid that is already in the set is skipped, so a node reached both directly
                // and as a descendant is written only once.
                if (guidsToCopy.Contains(node.ObjectGuid))
                {
                    continue;
                }
                nodesToCopy.Add(node);
                guidsToCopy.Add(node.ObjectGuid);
                // This covers a node whose parent was copied in an earlier step, for example when
                // both were passed in directly without recursion.
                if (node.Parent != null && guidsToCopy.Contains(node.Parent.ObjectGuid))
                {
                    nonRootGuids.Add(node.ObjectGuid);
                }


                if (!recursive)
                {
                    continue;
                }
                SortedSVNodeListAdapter sortedChildren = new SortedSVNodeListAdapter(node.Children);
                for (int i = sortedChildren.Count - 1; i >= 0; i--)
                {
                    nodesToCheck.Push(sortedChildren[i]);
                    // Children reached through recursion are always non-root, because their parent
                    // is being copied too.
                    nonRootGuids.Add(sortedChildren[i].ObjectGuid);
                }
            }
        }
        /// <summary>
        /// Lets interceptors edit the list of guids to copy. Nodes whose guids were removed are
        /// dropped from nodesToCopy. Guids that were added come back as newNodes. An empty or null
        /// list returns an empty array without raising the event.
        /// </summary>
        private void ApplyInterception(LList<ISVNode> nodesToCopy, out ISVNode[] newNodes)
        {
            newNodes = new ISVNode[0];

            if (nodesToCopy == null || nodesToCopy.Count == 0)
            {
                return;
            }

            // The project handle of the first node stands for the whole list.
            int nProjectHandle = nodesToCopy[0].ProjectHandle;
            LList<Guid> copiedGuids = new LList<Guid>();
            foreach (ISVNode node in nodesToCopy)
            {
                copiedGuids.Add(node.ObjectGuid);
            }
            // A copy is passed so that, after the handlers run, copiedGuids can be compared
            // against what they changed.
            LList<Guid> additionalGuids = new LList<Guid>(copiedGuids);
            // Handle interceptions
            ((ISVInterceptionProvider2)APEnvironment.ObjectMgr).RaiseNodesCopying((IStructuredView)null,
                new SVNodesCopyingEventArgs(nProjectHandle, additionalGuids));

            // The loop runs backwards so that RemoveAt does not skip items.
            for (int i = nodesToCopy.Count - 1; i >= 0; i--)
            {
                if (!additionalGuids.Contains(nodesToCopy[i].ObjectGuid))
                {
                    nodesToCopy.RemoveAt(i);
                }
            }

            LList<ISVNode> copiedNodes = new LList<ISVNode>();
            foreach (Guid g in additionalGuids)
            {
                if(copiedGuids.Contains(g))
                {
                    continue;
                }
                // Added guids are resolved only in this view. A guid that has no node here is
                // silently left out of the copy.
                ISVNode node = GetNode(g);
                if(node != null)
                {
                    copiedNodes.Add(node);
                }
            }
            newNodes = copiedNodes.ToArray();
        }

        /// <summary>
        /// Copies a collection of nodes to a stream.
        /// </summary>
        /// <remarks>
        /// "Copying nodes" denotes copying the associated objects, not the nodes themselves.
        /// </remarks>
        /// <param name="nodes">The nodes to copy.</param>
        /// <param name="stream">The stream where the information is to be stored.</param>
        /// <param name="bRecursive">If set to <see langword="true" />, all child nodes of the specified nodes are stored (recursively) as well.</param>
        /// <exception cref="ArgumentNullException"><paramref name="nodes"/> is <see langword="null" />.</exception>
        public void CopyToStream(ISVNode[] nodes, Stream stream, bool bRecursive)
        {
            CopyToStream(nodes, stream, GUID_BINARYARCHIVEWRITER, bRecursive, null);
        }

        /// <summary>
        /// Determines whether a given byte buffer can be read into this structured view.
        /// </summary>
        /// <param name="destNode"><param ref="PELTELOR.ElreVia.Core.Objects.ISVNode"/> where the objects should be pasted to</param>
        /// <param name="stream"><param ref="System.IO.Stream"/> containing the buffer</param>
        /// <param name="archiveReaderGuid">The guid of the archive reader that should be used to read the stream.</param>
        /// <returns><see langword="true" /> if the information read-stream can be read into this structured view; <see langword="false" /> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null" />.</exception>
        public bool CanPasteFromStream(ISVNode destNode, Stream stream, Guid archiveReaderGuid)
        {
            // Only checks whether the reader can read the stream. destNode is not taken into
            // account.
            return ObjectStream.CanRead(stream, archiveReaderGuid);
        }
        /// <summary>
        /// Determines whether a given byte buffer can be read into this structured view.
        /// </summary>
        /// <param name="destNode"><param ref="PELTELOR.ElreVia.Core.Objects.ISVNode"/> where the objects should be pasted to</param>
        /// <param name="stream"><param ref="System.IO.Stream"/> containing the buffer</param>
        /// <returns><see langword="true" /> if the information read-stream can be read into this structured view; <see langword="false" /> otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="stream"/> is <see langword="null" />.</exception>
        public bool CanPasteFromStream(ISVNode destNode, Stream stream)
        {
            return CanPasteFromStream(destNode, stream, GUID_BINARYARCHIVEREADER);
        }

        /// <summary>
        /// 	<para >Reads node information from a stream and pastes it as child nodes to a given node in this structured view.</para>
        /// </summary>
        /// <param name="destNode">The destination node in this structured view.</param>
        /// <param name="stream">The source stream containing the persistent node information.</param>
        /// <param name="archiveReaderGuid">The guid of the archive reader that should be used to read the stream.</param>
        /// <param name="progressHandler">Allows to track progress.</param>
        /// <param name="conflictHandler">Allows handling of conflicts.</param>
        /// <param name="skipHandler">Allows handling of skip event.</param>
        /// <remarks>
        /// 	<para >The source stream is the first parameter of this method to reflect the copy&paste semantics: The order of destination node and source stream in this method is equal to the order in <see cref="CopyToStream(ISVNode[], Stream, bool)"/>.</para>
        /// </remarks>
        /// <exception cref="ArgumentException"><paramref name="destNode"/> is not a node of this structured view.</exception>
        /// <exception cref="ArgumentNullException">at least one param is <see langword="null" />. </exception>
        public void PasteFromStream(ISVNode destNode, Stream stream, Guid archiveReaderGuid,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler)
        {
            using (SaveCritical.Xaction())
            {
                // The stream is read completely before the paste starts, so a read error leaves
                // the view unchanged.
                ObjectStream objectStream = new ObjectStream();
                objectStream.Read(stream, archiveReaderGuid);
                PasteOperation paste = new PasteOperation(this, objectStream, destNode, progressHandler, conflictHandler,
                    skipHandler, PasteFolderHandling.CreateUnderlyingChildFolder);
                paste.Execute();
            }
        }

        /// <summary>
        /// 	<para >Reads node information from a stream and pastes it as child nodes to a given node in this structured view.This method can not be used to pasta Nodes of the StructuredView Type SublevelSV.</para>
        /// </summary>
        /// <param name="destNode">The destination node in this structured view.</param>
        /// <param name="stream">The source stream containing the persistent node information.</param>
        /// <param name="archiveReaderGuid">The guid of the archive reader that should be used to read the stream.</param>
        /// <param name="progressHandler">Allows to track progress.</param>
        /// <param name="conflictHandler">Allows handling of conflicts.</param>
        /// <param name="skipHandler">Allows handling of skip event.</param>
        /// <param name="pasteFolderHandling">Indicates how folders from the other project should be pasted: If they should be pasted only as their underlying objects or together with an underlying folder.</param>
        /// <remarks>
        /// 	<para >The source stream is the first parameter of this method to reflect the copy&paste semantics: The order of destination node and source stream in this method is equal to the order in <see cref="CopyToStream(ISVNode[], Stream, bool)"/>. Use <see cref="MergeFromStream(Stream, Guid, StructuredViewPasteNodeEventHandler, StructuredViewPasteConflictEventHandler, StructuredViewPasteSkipEventHandler)"/> for e.g. merge behavior known from V2.</para>
        /// </remarks>
        /// <exception cref="ArgumentException"><paramref name="destNode"/> is not a node of this structured view.</exception>
        /// <exception cref="ArgumentNullException">at least one param is <see langword="null" />. </exception>
        public void PasteFromStream(ISVNode destNode, Stream stream, Guid archiveReaderGuid,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler,
            StructuredViewPasteSkipEventHandler skipHandler, PasteFolderHandling pasteFolderHandling)
        {
            using (SaveCritical.Xaction())
            {
                ObjectStream objectStream = new ObjectStream();
                objectStream.Read(stream, archiveReaderGuid);
                PasteOperation paste = new PasteOperation(this, objectStream, destNode, progressHandler, conflictHandler,
                    skipHandler, pasteFolderHandling);
                paste.Execute();
            }
        }
        /// <summary>
        /// 	<para >Reads node information from a stream and pastes it as child nodes to a given node in this structured view.</para>
        /// </summary>
        /// <param name="destNode">The destination node in this structured view.</param>
        /// <param name="stream">The source stream containing the persistent node information.</param>
        /// <param name="progressHandler">Allows to track progress.</param>
        /// <param name="conflictHandler">Allows handling of conflicts.</param>
        /// <remarks>
        /// 	<para >The source stream is the first parameter of this method to reflect the copy&paste semantics: The order of destination node and source stream in this method is equal to the order in <see cref="CopyToStream(ISVNode[], Stream, bool)"/>.</para>
        /// </remarks>
        /// <exception cref="ArgumentException"><paramref name="destNode"/> is not a node of this structured view.</exception>
        /// <exception cref="ArgumentNullException">at least one param is <see langword="null" />. </exception>
        public void PasteFromStream(ISVNode destNode, Stream stream, StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler)
        {
            using (SaveCritical.Xaction())
            {
                // There is no skip handler here. The call goes to the overload that uses the
                // default folder handling.
                PasteFromStream(destNode, stream, GUID_BINARYARCHIVEREADER, progressHandler, conflictHandler, null);
            }
        }
        /// <summary>
        /// Merges node information from a stream to a given node in this structured view.
        /// This means that all indices of the source are taken into account when arranging
        /// the destination nodes.
        /// </summary>
        /// <param name="stream">The source stream containing the persistent node information.</param>
        /// <param name="archiveReaderGuid">The guid of the archive reader that should be used to read the stream.</param>
        /// <param name="progressHandler">Allows to track progress.</param>
        /// <param name="conflictHandler">Allows handling of conflicts.</param>
        /// <param name="skipHandler">Allows handling of skip event.</param>
        /// <exception cref="ArgumentNullException">at least one param is <see langword="null" />. </exception>
        public void MergeFromStream(Stream stream, Guid archiveReaderGuid,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler)
        {
            using (SaveCritical.Xaction())
            {
                ObjectStream objectStream = new ObjectStream();
                objectStream.Read(stream, archiveReaderGuid);
                // Unlike paste, a merge has no destination node. The placement comes from the
                // indices recorded in the stream.
                MergeOperation merge = new MergeOperation(this, objectStream, progressHandler, conflictHandler, skipHandler);
                merge.Execute();
            }
        }

        /// <summary>
        /// Merges node information from a stream to a given node in this structured view.
        /// This means that all indices of the source are taken into account when arranging
        /// the destination nodes.
        /// </summary>
        /// <param name="stream">The source stream containing the persistent node information.</param>
        /// <param name="progressHandler">Allows to track progress.</param>
        /// <param name="conflictHandler">Allows handling of conflicts.</param>
        /// <exception cref="ArgumentNullException">at least one param is <see langword="null" />. </exception>
        public void MergeFromStream(Stream stream, StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler)
        {
            using (SaveCritical.Xaction())
            {
                MergeFromStream(stream, GUID_BINARYARCHIVEREADER, progressHandler, conflictHandler, null);
            }
        }
        #endregion

        /// <summary>
        /// Throws away all nodes and builds the tree again from every object in the project.
        /// Objects can come in any order, and RebuildNode creates missing parents on demand.
        /// </summary>
        internal void Rebuild()
        {
            ClearNodes();
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(_nProjectHandle);
            System.Diagnostics.Debug.Assert(guids != null);
            foreach (Guid guid in guids)
            {
                RebuildNode(guid);
            }
        }
        /// <summary>
        /// Creates the node for the guid if it does not exist yet, with its parents first. A folder
        /// gets a node only if it belongs to this view, while every other object always gets one.
        /// The return value can be null, for example for a folder of another view.
        /// </summary>
        private SVNode RebuildNode(Guid objectGuid)
        {
            if (!_nodes.ContainsKey(objectGuid))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, objectGuid);
                System.Diagnostics.Debug.Assert(mos != null);
                bool bCreateNode = false;
                if (Typeof.IFolderObject.IsAssignableFrom(mos.ObjectType))
                {
                    // A folder's view can only be seen on the loaded object, not on the stub, so
                    // the object is read here.
                    IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead        (_nProjectHandle, objectGuid);
                    System.Diagnostics.Debug.Assert(mo != null);
                    bCreateNode = ((IFolderObject)mo.Object).StructuredViewGuid == _structuredViewGuid;
                }
                else
                {
                    bCreateNode = true;
                }

                if (bCreateNode)
                {
                    RebuildAndInsertNode(objectGuid, mos);
                } 
            }
            return (SVNode) GetNode(objectGuid);
        }

        /// <summary>
        /// The parent comes from this view's folders property if one is set. Otherwise it is the
        /// object's parent in the object manager. An empty guid means the node belongs at the root.
        /// </summary>
        private void RebuildAndInsertNode(Guid objectGuid, IMetaObjectStub mos)
        {
            SVFoldersProperty sf = mos.GetProperty(SVFoldersProperty.TypeGuid) as SVFoldersProperty;
            Guid parentGuid = Guid.Empty;
            if (sf != null)
            {
                parentGuid = sf.GetParentObject(_structuredViewGuid);
            }
            if (parentGuid == Guid.Empty)
            {
                parentGuid = mos.ParentObjectGuid;
            }

            SVNode parentNode;
            if (parentGuid != Guid.Empty)
            {
                _nodes.TryGetValue(parentGuid, out parentNode);
                if (parentNode == null)
                {
                    try
                    {
                        // The parent is built recursively when it has not been seen yet. This only
                        // terminates if the parent chain contains no cycle.
                        parentNode = RebuildNode(parentGuid);
                    }
                    catch
                    {
                        // If the parent cannot be rebuilt, the child is placed at the root instead
                        // of being lost. The same happens when the parent is a folder of another
                        // view, since RebuildNode then returns null.
                        parentNode = null;
                    }
                }
            }
            else
            {
                parentNode = null;
            }

            if (parentNode == null)
            {
                AddNode(objectGuid);
                return;
            }
            parentNode.AddNode(objectGuid);
        }
        /// <summary>
        /// The action is applied at once through Redo. It is recorded only when an undo manager is
        /// passed, so passing null makes the change permanent and not undoable.
        /// </summary>
        internal void SetSVFoldersPropertyGuid(IUndoManager undoMgr, ISVNode node, Guid guid)
        {
            if(node == null)
            {
                throw new ArgumentNullException("node");
            }

            SetSVFoldersPropertyGuidAction action = new SetSVFoldersPropertyGuidAction(APEnvironment.ObjectMgr, node.ProjectHandle, node.ObjectGuid, StructuredViewGuid, guid);
            action.Redo(); // execute
            if(undoMgr != null)
            {
                undoMgr.AddAction(action);
            }
        }
        /// <summary>
        /// Works out the parent in this view the same way as RebuildAndInsertNode. One difference:
        /// if a folders property exists but has no entry for this view, the node counts as a root,
        /// and the object manager's parent is not used. Returns null for the root.
        /// </summary>
        private SVNode GetParentNode(Guid objectGuid)
        {
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, objectGuid);
            System.Diagnostics.Debug.Assert(mos != null);
            SVFoldersProperty sp = mos.GetProperty(SVFoldersProperty.TypeGuid) as SVFoldersProperty;
            if(sp != null)
            {
                Guid parentGuid = sp.GetParentObject(_structuredViewGuid);
                if(parentGuid != Guid.Empty)
                {
                    return (SVNode)GetOrCreateNode(parentGuid);
                }
                return null;
            }

            if(mos.ParentObjectGuid != Guid.Empty)
            {
                return (SVNode)GetOrCreateNode(mos.ParentObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// Builds the names of the node's ancestors, from the root down, without the node's own
        /// name. Example: a node C under folder B under folder A gives ["A", "B"]. A root node
        /// gives an empty array.
        /// </summary>
        private static string[] GetPath(ISVNode node)
        {
            System.Diagnostics.Debug.Assert(node != null);

            LList<string> path = new LList<string>();
            for (ISVNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                path.Add(parent.Name);
            }
            path.Reverse();
            return path.ToArray();
        }

        /// <summary>
        /// Events from other projects are ignored. A folder that belongs to another view gets no
        /// node here.
        /// </summary>
        internal void HandleObjectAdded(ObjectEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            if(e.ProjectHandle == _nProjectHandle)
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                System.Diagnostics.Debug.Assert(mo != null);

                if(Typeof.IFolderObject.IsAssignableFrom(mo.Object.GetType()))
                {
                    if (((IFolderObject)mo.Object).StructuredViewGuid != _structuredViewGuid)
                    {
                        return;
                    }
                }
                SVNode parentNode = GetParentNode(e.ObjectGuid);

                if(parentNode != null)
                {
                    parentNode.AddNode(e.ObjectGuid);
                }
                else
                {
                    AddNode(e.ObjectGuid);
                }

                // NodeAdded is always raised. NodeAddedAndFolderSet is raised only when no
                // AddObject or AddMultipleObjects call is handling this guid, because those raise
                // it themselves once the folder property is set.
                OnNodeAdded(new SVNodeEventArgs(GetOrCreateNode(e.ObjectGuid), e.Index));

                if(!IsObjectIgnoredForRaiseNodeAddedAndFolderSet(e.ObjectGuid))
                {
                    OnNodeAddedAndFolderSet(new SVNodeEventArgs(GetOrCreateNode(e.ObjectGuid), e.Index));
                }
            }
        }
        /// <summary>
        /// Forwards the object manager's adding event to this view's NodeAdding handlers. If a
        /// handler sets an exception, the add is cancelled, unless the object manager has already
        /// cancelled it.
        /// </summary>
        internal void HandleObjectAdding(ObjectAddingEventArgs e, IParentInfo parentInfo)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            if(parentInfo == null)
            {
                throw new ArgumentNullException("parentInfo");
            }

            if(e.ProjectHandle == _nProjectHandle)
            {
                Guid folderSourceGuid = parentInfo.GetFolderObjectGuid(_structuredViewGuid);

                IPastedObject pastedObject = null;
                ObjectAddingEventArgs2 extData = e as ObjectAddingEventArgs2;
                if (extData != null)
                {
                    pastedObject = extData.PastedObject;
                }

                SVNodeAddingEventArgs2 ex = new SVNodeAddingEventArgs2(e.ProjectHandle, parentInfo.ObjectGuid, folderSourceGuid, parentInfo, e.Object, e.Name, e.Index, pastedObject, e.Exception);
                OnNodeAdding(ex);

                if(ex.Exception != null)
                {
                    // This event handler raises an exception - pass it to object manager
                    if(e.Exception == null)
                    {
                        ObjectAddingEventArgs4 eEx = e as ObjectAddingEventArgs4;
                        // With a forced cancellation the whole operation is cancelled. Otherwise
                        // only this object is refused, and the error is shown in the usual way.
                        if(eEx != null && ex.ForcedCancellation) // In this case the user cancels the complete action
                        {
                            eEx.Cancel(ex.Exception, true);
                        }
                        else // In this case the default ouput (showing the error message) will remain
                        {
                            e.Cancel(ex.Exception);
                        }
                    }
                }
            }
        }

        internal void HandleObjectLoaded(ObjectEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            SVNode node = (SVNode)GetNode(e.ObjectGuid);
            if(node != null)
            {
                OnNodeLoaded(new SVNodeEventArgs(node, e.Index));
            }
        }
        internal void HandleObjectModified(ObjectModifiedEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            SVNode node = (SVNode)GetNode(e.ObjectGuid);
            if(node != null)
            {
                OnNodeModified(new SVNodeModifiedEventArgs(node, e.Editor));
            }
        }
        internal void HandleObjectMoved(ObjectMovedEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            // Moves the node to its new object manager parent. The view-specific parent is cleared
            // first so that the object manager parent applies.
            SVNode nodeToMove = GetNode(e.ObjectGuid) as SVNode;
            if(nodeToMove != null)
            {
                // Note that we set the _SVFoldersProperty property in advance, which causes OnNodePropertyModified to be called first!

                SVNode oldParent = (SVNode)nodeToMove.Parent;
                SVNode newParent = e.NewParentObjectGuid != Guid.Empty ? GetOrCreateNode(e.NewParentObjectGuid) as SVNode : null;
                try
                {
                    // Clearing the folders property raises a property-modified event. The flag
                    // keeps HandleObjectPropertyModified from treating that event as a second
                    // move. It is reset in finally so that later property changes are handled
                    // again.
                    _bIgnoreObjectPropertyModified = true;
                    SetSVFoldersPropertyGuid(null, nodeToMove, Guid.Empty);
                }
                finally
                {
                    _bIgnoreObjectPropertyModified = false;
                }

                if(oldParent != null)
                {
                    oldParent.RemoveNode(e.ObjectGuid);
                }
                else
                {
                    RemoveNode(e.ObjectGuid);
                }
                if(newParent != null)
                {
                    newParent.AddNode(e.ObjectGuid);
                }
                else
                {
                    AddNode(e.ObjectGuid);
                }
                // OnNodeMoved is raised only after the node has been taken out of its old parent
                // and added to the new one.
                OnNodeMoved(new SVNodeMovedEventArgs(nodeToMove, oldParent, newParent, e.OldIndex, e.NewIndex));
            }
        }
        internal void HandleObjectPropertyModified(ObjectPropertyModifiedEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            SVNode node = GetNode(e.ObjectGuid) as SVNode;
            if(node != null)
            {
                if(!_bIgnoreObjectPropertyModified)
                {
                    // If the SV folders property was added/removed, we need a move operation as well
                    Guid propertyGuid;
                    // The type guid comes from the old property if there is one, else from the new
                    // one. This way adding, removing and replacing the folders property are all
                    // recognised.
                    if(e.OldProperty != null)
                    {
                        propertyGuid = TypeGuidAttribute.FromObject(e.OldProperty).Guid;
                    }
                    else if(e.NewProperty != null)
                    {
                        propertyGuid = TypeGuidAttribute.FromObject(e.NewProperty).Guid;
                    }
                    else
                    {
                        propertyGuid = Guid.Empty;
                    }
                    if(propertyGuid == SVFoldersProperty.TypeGuid)
                    {
                        SVFoldersProperty newProp = e.NewProperty as SVFoldersProperty;
                        Guid parentGuid = Guid.Empty;
                        if(newProp != null)
                        {
                            parentGuid = newProp.GetParentObject(_structuredViewGuid);
                        }

                        // The old parent is worked out again from the stub. Because the property
                        // is already updated when this event arrives, this may already give the
                        // new parent, in which case no move happens.
                        SVNode oldParent = GetParentNode(e.ObjectGuid);
                        SVNode newParent = parentGuid != Guid.Empty ? GetOrCreateNode(parentGuid) as SVNode : null;

                        // The indices reported are those of the parents, not of the node, and they
                        // are -1 for the root.
                        int nOldIndex = oldParent != null ? oldParent.Index : -1;
                        int nNewIndex = newParent != null ? newParent.Index : -1;

                        if(oldParent != newParent)
                        {
                            if(oldParent != null)
                            {
                                oldParent.RemoveNode(e.ObjectGuid);
                            }
                            else
                            {
                                RemoveNode(e.ObjectGuid);
                            }
                            if(newParent != null)
                            {
                                newParent.AddNode(e.ObjectGuid);
                            }
                            else
                            {
                                AddNode(e.ObjectGuid);
                            }

                            System.Diagnostics.Debug.Assert(node != null);
                            OnNodeMoved(new SVNodeMovedEventArgs(node, oldParent, newParent, nOldIndex, nNewIndex));
                        }
                    }
                }
                // NodePropertyModified is always raised, even when the change was ignored as part
                // of a move.
                OnNodePropertyModified(new SVNodePropertyModifiedEventArgs(node, e.OldProperty, e.NewProperty));
            }
        }
        internal void HandleObjectRemoved(ObjectRemovedEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            SVNode nodeToRemove = GetNode(e.MetaObject.ObjectGuid) as SVNode;
            if(nodeToRemove != null)
            {
                // The children of a folder are removed before the folder itself, while the node is
                // still in the cache and attached to the tree.
                if(nodeToRemove.IsFolder)
                {
                    foreach(ISVNode child in nodeToRemove.Children)
                    {
                        child.Remove();
                    }
                }

                SVNode parent = nodeToRemove.Parent as SVNode;
                if(parent != null)
                {
                    parent.RemoveNode(e.MetaObject.ObjectGuid);
                }
                else
                {
                    RemoveNode(e.MetaObject.ObjectGuid);
                }

                // The cache entry goes only after the node has left the tree. GetNode then returns
                // null for it, and re-adding the same guid creates a new node.
                _nodes.Remove(e.MetaObject.ObjectGuid);

                LList<ISVNode> folders = new LList<ISVNode>();
                // Folder nodes still left below the removed node are removed as well. The list is
                // collected first so the tree is not changed while it is being walked.
                CollectFolderNodes(nodeToRemove, folders);
                foreach(ISVNode currentNode in folders)
                {
                    currentNode.Remove();
                }
                OnNodeRemoved(new SVNodeEventArgs(nodeToRemove, -1));
            }
        }
        /// <summary>
        /// Collects every folder below the node, at any depth, in pre-order. The node itself is not
        /// included.
        /// </summary>
        private void CollectFolderNodes(ISVNode node, LList<ISVNode> listToFill)
        {
            System.Diagnostics.Debug.Assert(node != null);
            System.Diagnostics.Debug.Assert(listToFill != null);
            ISVNode[] childNodes = node.Children;
            System.Diagnostics.Debug.Assert(childNodes != null);
            foreach(ISVNode childNode in childNodes)
            {
                if(childNode.IsFolder)
                {
                    listToFill.Add(childNode);
                }
                CollectFolderNodes(childNode, listToFill);
            }
        }
        /// <summary>
        /// Records the node and all of its descendants by guid. Any node already present is
        /// overwritten, so duplicates are harmless.
        /// </summary>
        private void CollectAllNodes(ISVNode node, LDictionary<Guid, ISVNode> dictToFill)
        {
            System.Diagnostics.Debug.Assert(node != null);
            System.Diagnostics.Debug.Assert(dictToFill != null);
            dictToFill[node.ObjectGuid] = node;
            ISVNode[] childNodes = node.Children;
            System.Diagnostics.Debug.Assert(childNodes != null);
            foreach(ISVNode childNode in childNodes)
            {
                CollectAllNodes(childNode, dictToFill);
            }
        }
        internal void HandleObjectRenamed(ObjectRenamedEventArgs e)
        {
            if(e == null)
            {
                throw new ArgumentNullException("e");
            }
            SVNode node = GetNode(e.ObjectGuid) as SVNode;
            if(node != null)
            {
                OnNodeRenamed(new SVNodeRenamedEventArgs(node, e.OldName, e.NewName));
            }
        }

        #region Events

        #region Delegate caches

        internal void RaiseNodeAddedAndFolderSet(SVNodeEventArgs e)
        {
            OnNodeAddedAndFolderSet(e);
        }

        private WeakMulticastDelegate _ehNodeAdded;
        private WeakMulticastDelegate _ehNodeAddedAndFolderSet;
        private WeakMulticastDelegate _ehNodeRemoved;
        private WeakMulticastDelegate _ehNodeLoaded;
        private WeakMulticastDelegate _ehNodeModified;
        private WeakMulticastDelegate _ehNodeRenamed;
        private WeakMulticastDelegate _ehNodeMoved;
        private WeakMulticastDelegate _ehNodePropertyModified;
        private WeakMulticastDelegate _ehNodeAdding;

        /// <summary>
        /// Each On method raises the E event first and then the weak subscribers. NodeAdding has no
        /// E event.
        /// </summary>
        protected virtual void OnNodeAdded(SVNodeEventArgs e)
        {
            OnENodeAdded(e);
            if(_ehNodeAdded != null)
            {
                _ehNodeAdded.Invoke(this, e);
            }
        }
        protected virtual void OnNodeAddedAndFolderSet(SVNodeEventArgs e)
        {
            OnENodeAddedAndFolderSet(e);
            if(_ehNodeAddedAndFolderSet != null)
            {
                _ehNodeAddedAndFolderSet.Invoke(this, e);
            }
        }

        protected virtual void OnNodeRemoved(SVNodeEventArgs e)
        {
            OnENodeRemoved(e);
            if(_ehNodeRemoved != null)
            {
                _ehNodeRemoved.Invoke(this, e);
            }
        }

        protected virtual void OnNodeLoaded(SVNodeEventArgs e)
        {
            OnENodeLoaded(e);
            if(_ehNodeLoaded != null)
            {
                _ehNodeLoaded.Invoke(this, e);
            }
        }
        protected virtual void OnNodeModified(SVNodeModifiedEventArgs e)
        {
            OnENodeModified(e);
            if(_ehNodeModified != null)
            {
                _ehNodeModified.Invoke(this, e);
            }
        }
        protected virtual void OnNodeRenamed(SVNodeRenamedEventArgs e)
        {
            OnENodeRenamed(e);
            if(_ehNodeRenamed != null)
            {
                _ehNodeRenamed.Invoke(this, e);
            }
        }
        protected virtual void OnNodeMoved(SVNodeMovedEventArgs e)
        {
            OnENodeMoved(e);
            if(_ehNodeMoved != null)
            {
                _ehNodeMoved.Invoke(this, e);
            }
        }
        protected virtual void OnNodePropertyModified(SVNodePropertyModifiedEventArgs e)
        {
            OnENodePropertyModified(e);
            if(_ehNodePropertyModified != null)
            {
                _ehNodePropertyModified.Invoke(this, e);
            }
        }
        protected virtual void OnNodeAdding(SVNodeAddingEventArgs e)
        {
            if(_ehNodeAdding != null)
            {
                _ehNodeAdding.Invoke(this, e);
            }
        }
        #endregion

        #region Cached events

        public event SVNodeEventHandler NodeAdded
        {
            add
            {
                // CombineUnique adds each handler only once, so subscribing twice still leads to a
                // single call. The weak delegate does not keep the subscriber alive.
                _ehNodeAdded = WeakMulticastDelegate.CombineUnique(_ehNodeAdded, value);
            }
            remove
            {
                _ehNodeAdded = WeakMulticastDelegate.Remove(_ehNodeAdded, value);
            }
        }
        public event SVNodeEventHandler NodeAddedAndFolderSet
        {
            add
            {
                _ehNodeAddedAndFolderSet = WeakMulticastDelegate.CombineUnique(_ehNodeAddedAndFolderSet, value);
            }
            remove
            {
                _ehNodeAddedAndFolderSet = WeakMulticastDelegate.Remove(_ehNodeAddedAndFolderSet, value);
            }
        }
        public event SVNodeEventHandler NodeRemoved
        {
            add
            {
                _ehNodeRemoved = WeakMulticastDelegate.CombineUnique(_ehNodeRemoved, value);
            }
            remove
            {
                _ehNodeRemoved = WeakMulticastDelegate.Remove(_ehNodeRemoved, value);
            }
        }
        public event SVNodeEventHandler NodeLoaded
        {
            add
            {
                _ehNodeLoaded = WeakMulticastDelegate.CombineUnique(_ehNodeLoaded, value);
            }
            remove
            {
                _ehNodeLoaded = WeakMulticastDelegate.Remove(_ehNodeLoaded, value);
            }
        }
        public event SVNodeModifiedEventHandler NodeModified
        {
            add
            {
                _ehNodeModified = WeakMulticastDelegate.CombineUnique(_ehNodeModified, value);
            }
            remove
            {
                _ehNodeModified = WeakMulticastDelegate.Remove(_ehNodeModified, value);
            }
        }
        public event SVNodeRenamedEventHandler NodeRenamed
        {
            add
            {
                _ehNodeRenamed = WeakMulticastDelegate.CombineUnique(_ehNodeRenamed, value);
            }
            remove
            {
                _ehNodeRenamed = WeakMulticastDelegate.Remove(_ehNodeRenamed, value);
            }
        }
        public event SVNodeMovedEventHandler NodeMoved
        {
            add
            {
                _ehNodeMoved = WeakMulticastDelegate.CombineUnique(_ehNodeMoved, value);
            }
            remove
            {
                _ehNodeMoved = WeakMulticastDelegate.Remove(_ehNodeMoved, value);
            }
        }
        public event SVNodePropertyModifiedEventHandler NodePropertyModified
        {
            add
            {
                _ehNodePropertyModified = WeakMulticastDelegate.CombineUnique(_ehNodePropertyModified, value);
            }
            remove
            {
                _ehNodePropertyModified = WeakMulticastDelegate.Remove(_ehNodePropertyModified, value);
            }
        }
        public event EventHandler<SVNodeAddingEventArgs> NodeAdding
        {
            add
            {
                _ehNodeAdding = WeakMulticastDelegate.CombineUnique(_ehNodeAdding, value);
            }
            remove
            {
                _ehNodeAdding = WeakMulticastDelegate.Remove(_ehNodeAdding, value);
            }
        }
        #endregion

        #region Ignored objects

        /// <summary>
        /// Adds an object guid to the list of ignored objects.
        /// </summary>
        /// <param name="objectGuid">The object guid.</param>
        internal void IgnoreObjectForRaiseNodeAddedAndFolderSet(Guid objectGuid)
        {
            // The dictionary is used as a set, so the value does not matter. Ignoring a guid twice
            // and then considering it once clears it.
            _objectsToIgnoreForRaiseNodeAddedAndFolderSet[objectGuid] = null;
        }
        /// <summary>
        /// Removes an object guid from the list of ignored objects if it is part of the list (in this case the object might be part of a compound action).
        /// </summary>
        /// <param name="objectGuid">The object guid.</param>
        internal void ConsiderObjectForRaiseNodeAddedAndFolderSet(Guid objectGuid)
        {
            _objectsToIgnoreForRaiseNodeAddedAndFolderSet.Remove(objectGuid);
        }
        private bool IsObjectIgnoredForRaiseNodeAddedAndFolderSet(Guid objectGuid)
        {
            return _objectsToIgnoreForRaiseNodeAddedAndFolderSet.ContainsKey(objectGuid);
        }
        #endregion

        #endregion

        #region IStructuredView2 Members

        public ISVObjectStream CreateObjectStream()
        {
            return new ObjectStream();
        }

        /// <summary>
        /// Always returns true, whatever the stream holds or the destination is.
        /// </summary>
        public bool CanPasteFromStream(ISVNode destNode, ISVObjectStream objectStream)
        {
            return true;
        }

        public void PasteFromStream(ISVNode destNode, ISVObjectStream objectStream,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler)
        {
            using (SaveCritical.Xaction())
            {
                // Only ObjectStream instances made by CreateObjectStream can be pasted.
                ObjectStream castedObjectStream = objectStream as ObjectStream;
                if (castedObjectStream == null)
                {
                    throw new ArgumentNullException("objectStream");
                }
                PasteOperation paste = new PasteOperation(this, castedObjectStream, destNode, progressHandler,
                    conflictHandler, skipHandler, PasteFolderHandling.CreateUnderlyingChildFolder);
                paste.Execute();
            }
        }

        public void PasteFromStream(ISVNode destNode, ISVObjectStream objectStream,
            StructuredViewPasteNodeEventHandler progressHandler,
            StructuredViewPasteConflictEventHandler conflictHandler, StructuredViewPasteSkipEventHandler skipHandler,
            PasteFolderHandling pasteFolderHandling)
        {
            using (SaveCritical.Xaction())
            {
                ObjectStream castedObjectStream = objectStream as ObjectStream;
                if (castedObjectStream == null)
                {
                    throw new ArgumentNullException("objectStream");
                }
                PasteOperation paste = new PasteOperation(this, castedObjectStream, destNode, progressHandler,
                    conflictHandler, skipHandler, pasteFolderHandling);
                paste.Execute();
            }
        }

        #region Events

        /// <summary>Occurs after an ISVNode has been added to this IStructuredView.
        /// This event is especially suited for setting a node icon depending on the object type, which can then remain
        /// constant until the node gets removed.
        /// </summary>
        public event SVNodeEventHandler ENodeAdded;
        /// <summary>Occurs before an ISVNode is removed from this IStructuredView.</summary>
        public event SVNodeEventHandler ENodeRemoved;
        /// <summary>Occurs after an ISVNode has been loaded; i.e. this ISVNode belongs to an ObjectManager-Object which could be
        /// read from the relevant StorageProvider(s).
        /// For folders this event is not raised.
        /// For <see cref="PELTELOR.ElreVia.Core.Objects.ISVNode.IsSystemObject">system objects</see> this event is not raised on startup.
        /// </summary>
        public event SVNodeEventHandler ENodeLoaded;
        /// <summary>Occurs after an ISVNode has been modified. The node was modified by means of a specific
        /// object editor.</summary>
        public event SVNodeModifiedEventHandler ENodeModified;
        /// <summary>Occurs after an ISVNode has been renamed. The new name is already set when this event arises.</summary>
        public event SVNodeRenamedEventHandler ENodeRenamed;
        /// <summary>Occurs after an ISVNode has been moved in this IStructuredView. The node may has moved orthogonally to
        /// its siblings or, for folders, also amongst its siblings. In the first case the event is raised because the
        /// user has unchecked objects. This is a new feature since V3 and provides the object design with a new way
        /// to organize objects more arbitrarily; e.g. in folders which are supposed to be related to a package.
        /// <example>E.g. lets assume the nodes of type SpecialPOU should by default reside in an appropriate folder; but the users
        /// do have the possibility to uncheck them and to move them as they want, in which case SpecialPOUs may be scattered over
        /// different locations.</example>
        /// <para>We strongly encourage all object designers to follow the new design loose; in particular if ObjectProvider and ObjectManager
        /// are included in the object design.</para>
        /// </summary>
        public event SVNodeMovedEventHandler ENodeMoved;
        /// <summary>Occurs after a meta property of an ISVNode has been modified or added or removed.
        /// <para>If <see cref="PELTELOR.ElreVia.Core.Objects.SVNodePropertyModifiedEventArgs.OldProperty"/> is
        /// <see langword="null"/> then the property was added before. If <see cref="PELTELOR.ElreVia.Core.Objects.SVNodePropertyModifiedEventArgs.NewProperty"/>
        /// is <see langword="null"/> the property was removed before. In other cases, an existing property has been modified;
        /// i.e. <see cref="PELTELOR.ElreVia.Core.Objects.SVNodePropertyModifiedEventArgs.OldProperty"/> refers to the old property and
        /// <see cref="PELTELOR.ElreVia.Core.Objects.SVNodePropertyModifiedEventArgs.NewProperty"/> points to the new instead.</para>
        /// <para>When this event occurs, ISVNode.Properties is already updated.</para>
        /// <para>For compatibility: With V2.X, there was only one more fundamental possibility to modify properties;
        /// i.e. to replace the whole property list for an object. In this case this event was raised with a null argument,
        /// or it was not raised at all. This has been changed with V3. (There is a new way to modify properties: Previously
        /// a property had to be completely recreated to be modified. Since V3 it is possible to edit single property variables
        /// in a stream-based operation. But this does not have an impact on SVNodeModifiedEventArgs.)</para>
        /// </summary>
        /// <seealso cref="PELTELOR.ElreVia.Core.Objects.SVNodePropertyModifiedEventArgs.OldProperty"/>
        /// <seealso cref="PELTELOR.ElreVia.Core.Objects.SVNodePropertyModifiedEventArgs.NewProperty"/>
        public event SVNodePropertyModifiedEventHandler ENodePropertyModified;
        /// <summary>Occurs after an ISVNode has been added to this IStructuredView and its folder has been set.</summary>
        public event SVNodeEventHandler ENodeAddedAndFolderSet;
        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_ADDED event.</summary>
        /// <param name="e">SVNodeEventArgs containing information about the event.</param>
        protected virtual void OnENodeAdded(SVNodeEventArgs e)
        {
            if (ENodeAdded != null)
            {
                ENodeAdded(this, e);
            }
        }

        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_REMOVED event.</summary>
        /// <param name="e">SVNodeEventArgs containing information about the event.</param>
        protected virtual void OnENodeRemoved(SVNodeEventArgs e)
        {
            if (ENodeRemoved != null)
            {
                ENodeRemoved(this, e);
            }
        }

        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_LOADED event.</summary>
        /// <param name="e">SVNodeEventArgs containing information about the event.</param>
        protected virtual void OnENodeLoaded(SVNodeEventArgs e)
        {
            if (ENodeLoaded != null)
            {
                ENodeLoaded(this, e);
            }
        }
        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_MODIFIED event.</summary>
        /// <param name="e">SVNodeModifiedEventArgs containing information about the event.</param>
        protected virtual void OnENodeModified(SVNodeModifiedEventArgs e)
        {
            if (ENodeModified != null)
            {
                ENodeModified(this, e);
            }
        }

        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_RENAMED event.</summary>
        /// <param name="e">SVNodeRenamedEventArgs containing information about the event.</param>
        protected virtual void OnENodeRenamed(SVNodeRenamedEventArgs e)
        {
            if (ENodeRenamed != null)
            {
                ENodeRenamed(this, e);
            }
        }

        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_MOVED event.</summary>
        /// <param name="e">SVNodeMovedEventArgs containing information about the event.</param>
        protected virtual void OnENodeMoved(SVNodeMovedEventArgs e)
        {
            if (ENodeMoved != null)
            {
                ENodeMoved(this, e);
            }
        }

        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_PROPERY_MODIFIED event.</summary>
        /// <param name="e">SVNodePropertyModifiedEventArgs containing information about the event.</param>
        protected virtual void OnENodePropertyModified(SVNodePropertyModifiedEventArgs e)
        {
            if (ENodePropertyModified != null)
            {
                ENodePropertyModified(this, e);
            }
        }

        /// <summary>Raises the EVENT_ISTRUCTUREDVIEW_NODE_ADDED_EX event.</summary>
        /// <param name="e">SVNodeEventArgs containing information about the event.</param>
        protected virtual void OnENodeAddedAndFolderSet(SVNodeEventArgs e)
        {
            if (ENodeAddedAndFolderSet != null)
            {
                ENodeAddedAndFolderSet(this, e);
            }
        }

        #endregion

        #endregion
    }
}
