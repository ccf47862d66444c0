/*
 * Keeps a project-tree view of one project's objects on top of the object manager. It caches one
 * node wrapper per object GUID and sends additions, removals and pastes to the structured view
 * that owns each object. It also writes node sets into object streams for copying. Object-manager
 * events arrive through the Handle* methods, and each becomes a pending change tagged with its
 * event index in two shared queues. RaisePendingChanges flushes those queues right away, or after
 * the undo manager finishes a compound action, undo or redo: it sorts and merges the changes,
 * offers QueryRollback, passes them to the project format and raises the change and transaction
 * events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	internal partial class ProjectStructure :
		IProjectStructure9, IProjectStructure8, IProjectStructure7, IProjectStructure6, IProjectStructure5, IProjectStructure4, IProjectStructure3, IProjectStructure2, IProjectStructure
	{
		/// <summary>
		/// Default archive writer key used by the short CopyToStream overload.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEWRITER = new Guid("{09F6E846-4A4C-42b7-A18A-FC6B591081D8}");
		/// <summary>
		/// Default archive reader key used by the CanPasteFromStream and PasteFromStream overloads
		/// that take no reader GUID.
		/// </summary>
		private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}");
		/// <summary>
		/// The three structured view keys below decide where RemoveNodes and PasteFromStream send
		/// nodes and entries; anything that belongs to another view is silently left out by both.
		/// </summary>
		private static readonly Guid GUID_SVPOUS = new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
		private static readonly Guid GUID_SVDEVICES = new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");
		private static readonly Guid GUID_SVMODULES = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");

		/// <summary>
		/// Reference to the <see cref="Project"/> instance for which this instance is providing the project structure.
		/// </summary>
		private readonly Project _project;

		/// <summary>
		/// Node wrapper cache keyed by object GUID. An entry switches between ExistingPSNode and
		/// RemovedPSNode as objects are removed and added again. RemovedPSNode entries are purged
		/// after a flush that produced transaction changes.
		/// </summary>
		private readonly LDictionary<Guid, AbstractPSNode> _allNodes = new LDictionary<Guid, AbstractPSNode>();

		/// <summary>
		/// Snapshot container for objects about to be modified. It is created lazily on the first
		/// modification request of a transaction. It is committed when the transaction completes,
		/// restored on rollback, and set back to null in both cases.
		/// </summary>
		private ELREVIA.ProjectFormat.ITransactionObjectData _transactionObjectData;
		/// <summary>
		/// Set while snapshots are restored, so the ObjectModified events caused by the restore are
		/// not queued as new changes.
		/// </summary>
		private bool _bDuringContentRollback = false;
		/// <summary>
		/// Set for the whole rollback, so a flush started meanwhile skips project-format
		/// processing.
		/// </summary>
		private bool _bDuringRollback = false;

		/// <summary>
		/// Both queues get the same entries. _pendingChanges feeds Changed and is emptied on every
		/// flush. _pendingChanges2 feeds the transaction events and is emptied only when
		/// RaisePendingChanges is called with true, so it keeps growing across compound actions
		/// that end through HandleUndoMgrAfterEndCompoundAction.
		/// </summary>
		private readonly LList<PSChangePlusEventIndex> _pendingChanges = new LList<PSChangePlusEventIndex>();
		private readonly LList<PSChangePlusEventIndex> _pendingChanges2 = new LList<PSChangePlusEventIndex>();

		internal ProjectStructure(Project project)
		{
			// A project is required because every handle lookup and transaction context comes from
			// it.
			if(project == null)
				throw new ArgumentNullException("project");
			_project = project;
		}

		#region IProjectStructure

		/// <summary>
		/// Every object-manager call here is keyed by this handle. The Handle* methods drop events
		/// whose handle differs.
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _project.Handle;
			}
		}

		/// <summary>
		/// Returns only top-level nodes, meaning nodes with no parent, among all objects in the
		/// project.
		/// </summary>
		public IPSNode[] GetNodes()
		{
			var psNodes = new LList<IPSNode>();
			foreach (var objectGuidUsedInProject in APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle))
			{
				var psNode = this.GetNode(objectGuidUsedInProject);
				if (psNode.ParentNode == null)
					psNodes.Add(psNode);
			}
			return psNodes.ToArray();
		}

		/// <summary>
		/// Returns null for unknown objects and for wrappers marked removed. With bRecursive false,
		/// a nested node also gives null, so a child of a folder is found only with bRecursive
		/// true.
		/// </summary>
		public IPSNode FindNode(Guid objectGuid, bool bRecursive)
		{
			var node = this.GetNode(objectGuid);
			if (node == null || node.IsRemoved)
				return null;
			if (bRecursive || node.ParentNode == null)
				return node;
			return null;
		}

		/// <summary>
		/// Chooses the structured view from the object's type and adds the object inside a
		/// save-critical transaction. It returns the node whose GUID the view reported through
		/// removedObjectGuid, not the added node, or null when that GUID is empty.
		/// </summary>
		public IPSNode AddNode(Guid objectGuid, IObject obj, string stName)
		{
			using (SaveCritical.Xaction())
			{
				Guid removedObjectGuid;
				var structuredView = this.GetStructuredView(obj.GetType());
				structuredView.AddObject(objectGuid, obj, stName, null, false, out removedObjectGuid);
				return removedObjectGuid != Guid.Empty ? FindNode(removedObjectGuid, true) : null;
			}
		}

		/// <summary>
		/// Same as AddNode except for the true flag passed to AddObject.
		/// </summary>
		public IPSNode AddNodeUnchecked(Guid objectGuid, IObject obj, string stName)
		{
			using (SaveCritical.Xaction())
			{
				Guid removedObjectGuid;
				var structuredView = this.GetStructuredView(obj.GetType());
				structuredView.AddObject(objectGuid, obj, stName, null, true, out removedObjectGuid);
				return removedObjectGuid != Guid.Empty ? FindNode(removedObjectGuid, true) : null;
			}
		}

		/// <summary>
		/// Adapts an ObjectWasAddedHandler to the progress-handler form. Only progress reports of
		/// type Added reach the caller's handler.
		/// </summary>
		public IEnumerable<IVirtualPSNodeAdditionResult<TVirtualPSNode>> AddMultipleObjects<TVirtualPSNode>(IEnumerable<IVirtualPSRoot<TVirtualPSNode>> roots, ObjectWasAddedHandler<TVirtualPSNode> additionHandler) where TVirtualPSNode: IVirtualPSNode
		{
			using (SaveCritical.Xaction())
			{
				var progressHandler = new ObjectAdditionProgressHandler<TVirtualPSNode>(
					delegate(TVirtualPSNode virtualPSNode, Guid parentGuid, Guid newGuid, ObjectAdditionProgressType type)
					{
						if (type == ObjectAdditionProgressType.Added)
							additionHandler(virtualPSNode, parentGuid, newGuid);
					});
				return AddMultipleObjects(roots, progressHandler, true, ActionContext.Unspecified);
			}
		}


		/// <summary>
		/// Uses the defaults setPastedObject = true and ActionContext.Unspecified.
		/// </summary>
		public IEnumerable<IVirtualPSNodeAdditionResult<TVirtualPSNode>> AddMultipleObjects<TVirtualPSNode>(IEnumerable<IVirtualPSRoot<TVirtualPSNode>> roots, ObjectAdditionProgressHandler<TVirtualPSNode> additionHandler) where TVirtualPSNode: IVirtualPSNode
		{
			using (SaveCritical.Xaction())
			{
				return AddMultipleObjects(roots, additionHandler, true, ActionContext.Unspecified);
			}
		}

		public IEnumerable<IVirtualPSNodeAdditionResult<TVirtualPSNode>> AddMultipleObjects<TVirtualPSNode>(IEnumerable<IVirtualPSRoot<TVirtualPSNode>> roots, ObjectAdditionProgressHandler<TVirtualPSNode> additionHandler, bool setPastedObject) where TVirtualPSNode: IVirtualPSNode
		{
			using (SaveCritical.Xaction())
			{
				return AddMultipleObjects(roots, additionHandler, setPastedObject, ActionContext.Unspecified);
			}
		}

		/// <summary>
		/// Collects one addition record per virtual node of every root, then sorts the batch and
		/// gives it to the structured view in one call. Each record yields a result with the node
		/// found by its NewGuid, or null when no GUID was set, plus the caller context and any
		/// exceptions. An empty batch returns an empty array without calling the view.
		/// </summary>
		public IEnumerable<IVirtualPSNodeAdditionResult<TVirtualPSNode>> AddMultipleObjects<TVirtualPSNode>(IEnumerable<IVirtualPSRoot<TVirtualPSNode>> roots, ObjectAdditionProgressHandler<TVirtualPSNode> additionHandler, bool setPastedObject, ActionContext context) where TVirtualPSNode: IVirtualPSNode
		{
			using (SaveCritical.Xaction())
			{
				var additionData = new LList<SVMultipleAdditionData<TVirtualPSNode>>();
				foreach (var root in roots)
				{
					AddMultipleRecursively(additionData, null, root.Parent, root.Node, additionHandler, setPastedObject, context);
				}
				if (additionData.Count == 0)
				{
					return new IVirtualPSNodeAdditionResult<TVirtualPSNode>[0];
				}
				// A stable sort puts lower Level first. Siblings are ordered by Index, and records
				// the comparer treats as equal keep their collection order.
				Fun.StableSort(CompareByLevelAndIndex, additionData);
				StructuredView.AddMultipleObjects(additionData, ProjectHandle);
				var result = new LList<IVirtualPSNodeAdditionResult<TVirtualPSNode>>(additionData.Count);
				foreach (var data in additionData)
				{
					IPSNode node = null;
					if (data.NewGuid != Guid.Empty)
						node = FindNode(data.NewGuid, true);
					result.Add(new AdditionResult<TVirtualPSNode>(node, data.CallerContext, data.AdditionException, data.EventExceptions));
				}
				return result;
			}
		}

		/// <summary>
		/// Orders records by Level first. For records with the same parent, explicit indices sort
		/// ascending and come before records with index -1. Example: siblings with indices 2, -1, 0
		/// end up ordered 0, 2, -1. Every other pair compares as 0.
		/// </summary>
		private static int CompareByLevelAndIndex<TVirtualPSNode>(SVMultipleAdditionData<TVirtualPSNode> x, SVMultipleAdditionData<TVirtualPSNode> y)
		{
			var levelComparison = x.Level.CompareTo(y.Level);
			if (levelComparison != 0)
				return levelComparison;
			if(x.HasSameParentAs(y))
			{
				if (x.Index != -1 && y.Index != -1)
					return x.Index.CompareTo(y.Index);
				if (x.Index != -1)
					return -1;
				if (y.Index != -1)
					return 1;
			}
			return 0;
		}

		/// <summary>
		/// Passes Guid.Empty as the second GUID argument to the object manager.
		/// conflictingObjectGuid is whatever that call reports.
		/// </summary>
		public string GetUniqueName(Guid namespaceGuid, string stBaseName, out Guid conflictingObjectGuid)
		{
			return APEnvironment.ObjectMgr.GetUniqueName(ProjectHandle, Guid.Empty, namespaceGuid, stBaseName, out conflictingObjectGuid);
		}

		/// <summary>
		/// Unlike GetNodes, includes nested nodes and skips wrappers marked removed.
		/// </summary>
		public IPSNode[] GetAllNodes()
		{
			var psNodes = new LList<IPSNode>();
			foreach (var objectGuidUsedInProject in APEnvironment.ObjectMgr.GetAllObjects(ProjectHandle))
			{
				var node = GetNode(objectGuidUsedInProject);
				if(!node.IsRemoved)
					psNodes.Add(node);
			}
			return psNodes.ToArray();
		}

		/// <summary>
		/// Every element must be an ExistingPSNode, or ArgumentException is thrown before anything
		/// is removed. Nodes are grouped per structured view. When more than one view is involved,
		/// ExecuteRemoveNodes begins a compound undo action, and the finally block here ends it
		/// even if a Remove call throws.
		/// </summary>
		public void RemoveNodes(IPSNode[] nodes)
		{
			using (SaveCritical.Xaction())
			{
				if (nodes == null)
					throw new ArgumentNullException("nodes");
				var pouSVNodes = new LList<ISVNode>();
				var deviceSVNodes = new LList<ISVNode>();
				var moduleSVNodes = new LList<ISVNode>();
				foreach (var node in nodes)
				{
					if (!(node is ExistingPSNode))
						throw new ArgumentException("One element is of unknown type or not existing any more.");
					PrepareRemoveNodes(node, deviceSVNodes, pouSVNodes, moduleSVNodes);
				}
				try
				{
					ExecuteRemoveNodes(pouSVNodes, deviceSVNodes, moduleSVNodes);
				}
				finally
				{
					// Recomputed from the same lists used in ExecuteRemoveNodes, so
					// EndCompoundAction runs exactly when BeginCompoundAction was called.
					int structuredViewCount = (pouSVNodes.Count > 0 ? 1 : 0) + (deviceSVNodes.Count > 0 ? 1 : 0) + (moduleSVNodes.Count > 0 ? 1 : 0);
					if (structuredViewCount > 1)
						APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle).EndCompoundAction();
				}
			}
		}

		/// <summary>
		/// Makes one Remove call per view that has nodes, in the order POUs, devices, modules, so
		/// each view handles its nodes as a single batch.
		/// </summary>
		private void ExecuteRemoveNodes(LList<ISVNode> pouSVNodes, LList<ISVNode> deviceSVNodes, LList<ISVNode> moduleSVNodes)
		{
			int structuredViewCount = (pouSVNodes.Count > 0 ? 1 : 0) + (deviceSVNodes.Count > 0 ? 1 : 0) + (moduleSVNodes.Count > 0 ? 1 : 0);
			if (structuredViewCount > 1)
				APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle).BeginCompoundAction(string.Empty);
			if (pouSVNodes.Count > 0)
				APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, GUID_SVPOUS).Remove(pouSVNodes.ToArray());
			if (deviceSVNodes.Count > 0)
				APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, GUID_SVDEVICES).Remove(deviceSVNodes.ToArray());
			if (moduleSVNodes.Count > 0)
				APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, GUID_SVMODULES).Remove(moduleSVNodes.ToArray());
		}

		/// <summary>
		/// Note that the device list comes before the POU list in the parameters. A node whose view
		/// matches none of the three keys is dropped.
		/// </summary>
		private void PrepareRemoveNodes(IPSNode node, LList<ISVNode> deviceSVNodes, LList<ISVNode> pouSVNodes, LList<ISVNode> moduleSVNodes)
		{
			var svNode = ((ExistingPSNode)node).GetSVNode();
			if (svNode.StructuredView.StructuredViewGuid == GUID_SVDEVICES)
				deviceSVNodes.Add(svNode);
			else if (svNode.StructuredView.StructuredViewGuid == GUID_SVPOUS)
				pouSVNodes.Add(svNode);
			else if (svNode.StructuredView.StructuredViewGuid == GUID_SVMODULES)
				moduleSVNodes.Add(svNode);
		}

		/// <summary>
		/// Uses the default writer and the environment's current profile, with no progress handler
		/// and no archive reporter.
		/// </summary>
		public void CopyToStream(IPSNode[] nodes, Stream stream, bool bRecursive)
		{
			CopyToStream(nodes, stream, GUID_BINARYARCHIVEWRITER, bRecursive, null);
		}

		public void CopyToStream(IPSNode[] nodes, Stream stream, Guid archiveWriterGuid, bool bRecursive, EventHandler<PSNodeEventArgs> progressHandler)
		{
			var profile = APEnvironment.Profile;
			var profilename = APEnvironment.ProfileName;
			CopyToStream(nodes, stream, archiveWriterGuid, profile, profilename, bRecursive, progressHandler, null);
		}

		/// <summary>
		/// Gathers the nodes, depth-first and with descendants when bRecursive is set. Interception
		/// subscribers may then change the set, and any nodes they add are taken without their
		/// descendants. For each node, the exporting event may carry an exception, which is
		/// rethrown and aborts the copy before anything is written. The stream is written only
		/// after every entry has been added.
		/// </summary>
		public void CopyToStream(IPSNode[] nodes, Stream stream, Guid archiveWriterGuid, Profile profile, string stProfileName, bool bRecursive, EventHandler<PSNodeEventArgs> progressHandler, IArchiveReporter archiveReporter)
		{
			if (nodes == null)
				throw new ArgumentNullException("nodes");
			var nodesToCopy = new LList<IPSNode>();
			var guidsToCopy = new LHashSet<Guid>();
			var nonRootGuids = new LHashSet<Guid>();
			AddNodesToCopy(nodes, bRecursive, nodesToCopy, guidsToCopy, nonRootGuids);
			IPSNode[] newNodes;
			ApplyInterception(nodesToCopy, out newNodes);
			AddNodesToCopy(newNodes, false, nodesToCopy, guidsToCopy, nonRootGuids);
			var objectStream = new ObjectStream(profile, stProfileName);
			foreach (var node in nodesToCopy)
			{
				var args = new ObjectCancelEventArgs(node.ProjectHandle, node.ObjectGuid, node.Index);
				APEnvironment.ObjectMgr.RaiseObjectExporting(this, args);
				if (args.Exception != null) throw args.Exception;
				//
				var isRoot = !nonRootGuids.Contains(node.ObjectGuid);
				var parentGuid = node.ParentNode != null ? node.ParentNode.ObjectGuid : Guid.Empty;
				var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(node.ProjectHandle, node.ObjectGuid);
				// GetPath gives the names of all ancestors, not only those being copied.
				var objectStreamEntry = new ObjectStreamEntry(isRoot, metaObject, parentGuid, GetPath(node));
				objectStream._AddEntry(objectStreamEntry);
				if (progressHandler != null)
					progressHandler(this, new PSNodeEventArgs(node));
				APEnvironment.ObjectMgr.RaiseObjectExported(this, new ObjectEventArgs(node.ProjectHandle, node.ObjectGuid, node.Index));
			}
			objectStream.Write(stream, archiveWriterGuid, archiveReporter);
		}

		/// <summary>
		/// Depth-first walk on an explicit stack. Pushing in reverse order makes the pop order
		/// match the sorted order, so output is pre-order. guidsToCopy drops duplicates, so a node
		/// that is both selected and under another selected node is copied once.
		/// </summary>
		private void AddNodesToCopy(IPSNode[] nodes, bool recursive, LList<IPSNode> nodesToCopy, LHashSet<Guid> guidsToCopy, LHashSet<Guid> nonRootGuids)
		{
			var rootNodes = new SortedPSNodeListAdapter(nodes);
			var nodeStack = new LStack<IPSNode>();
			for (int i = rootNodes.Count - 1; i >= 0; i--)
			{
				nodeStack.Push(rootNodes[i]);
			}
			while (nodeStack.Count > 0)
			{
				var node = nodeStack.Pop();
				if (!guidsToCopy.Contains(node.ObjectGuid))
				{
					nodesToCopy.Add(node);
					guidsToCopy.Add(node.ObjectGuid);
					// Covers the non-recursive second pass: a node added by interception whose
					// parent is already being copied becomes non-root.
					if (node.ParentNode != null && guidsToCopy.Contains(node.ParentNode.ObjectGuid))
						nonRootGuids.Add(node.ObjectGuid);
					if (recursive)
					{
						var childNodes = new SortedPSNodeListAdapter(node.GetNodes());
						for (int i = childNodes.Count - 1; i >= 0; i--)
						{
							nodeStack.Push(childNodes[i]);
							// Marked even when the child was already emitted. If selected child C
							// is popped before its selected parent F, C becomes non-root once F is
							// expanded.
							nonRootGuids.Add(childNodes[i].ObjectGuid);
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises NodesCopying with an editable list of all GUIDs to copy. Nodes whose GUIDs
		/// subscribers removed are dropped from nodesToCopy. GUIDs they added that resolve to
		/// existing nodes are returned in newNodes. Empty input returns an empty array and raises
		/// no event.
		/// </summary>
		private void ApplyInterception(LList<IPSNode> nodesToCopy, out IPSNode[] newNodes)
		{
			newNodes = new IPSNode[0];
			if (nodesToCopy == null || nodesToCopy.Count == 0)
				return;
			var projectHandle = nodesToCopy[0].ProjectHandle;
			var allGuidsToCopy = new LList<Guid>();
			foreach (var node in nodesToCopy)
			{
				allGuidsToCopy.Add(node.ObjectGuid);
			}
			// A copy, so the list subscribers edit can be compared with the original
			// allGuidsToCopy.
			var rootGuidsToCopy = new LList<Guid>(allGuidsToCopy);
			((ISVInterceptionProvider2)APEnvironment.ObjectMgr).RaiseNodesCopying(null, new SVNodesCopyingEventArgs(projectHandle, rootGuidsToCopy));
			// Walks backwards so RemoveAt does not shift the entries still to be checked.
			for (var idx = nodesToCopy.Count - 1; idx >= 0; --idx)
			{
				if (!rootGuidsToCopy.Contains(nodesToCopy[idx].ObjectGuid))
					nodesToCopy.RemoveAt(idx);
			}
			var lNewNodes = new LList<IPSNode>();
			foreach (var guid in rootGuidsToCopy)
			{
				if (!allGuidsToCopy.Contains(guid))
				{
					var newNode = GetNode(guid);
					if (newNode != null)
						lNewNodes.Add(newNode);
				}
			}
			newNodes = lNewNodes.ToArray();
		}

		/// <summary>
		/// Checks readability with the default archive reader.
		/// </summary>
		public bool CanPasteFromStream(Stream stream)
		{
			return CanPasteFromStream(stream, GUID_BINARYARCHIVEREADER);
		}

		public bool CanPasteFromStream(Stream stream, Guid archiveReaderGuid)
		{
			return ObjectStream.CanRead(stream, archiveReaderGuid);
		}

		public void PasteFromStream(Stream stream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler)
		{
			using (SaveCritical.Xaction())
			{
				PasteFromStream(stream, GUID_BINARYARCHIVEREADER, progressHandler, conflictHandler, null);
			}
		}

		public void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			using (SaveCritical.Xaction())
			{
				PasteFromStream(stream, archiveReaderGuid, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.Merge);
			}
		}

		/// <summary>
		/// The whole stream is read into an ObjectStream before anything is pasted.
		/// </summary>
		public void PasteFromStream(Stream stream, Guid archiveReaderGuid, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling pasteFolderHandling)
		{
			using (SaveCritical.Xaction())
			{
				IPSObjectStream objectStream = new ObjectStream();
				objectStream.Read(stream, archiveReaderGuid);
				PasteFromStream(objectStream, progressHandler, conflictHandler, skipHandler, pasteFolderHandling);
			}
		}

		/// <summary>
		/// ChangeStarted and TransactionStarted fire when the first entry enters an empty queue.
		/// Changed, QueryRollback, TransactionCompleted and TransactionAborted fire during
		/// RaisePendingChanges.
		/// </summary>
		public event EventHandler<PSStartEventArgs> ChangeStarted;
		public event EventHandler<PSStartEventArgs> TransactionStarted;
		public event EventHandler<PSChangedEventArgs> Changed;
		public event EventHandler<PSChangedEventArgs> TransactionCompleted;
		public event EventHandler<PSQueryRollbackEventArgs> QueryRollback;
		public event EventHandler<PSAbortEventArgs> TransactionAborted;

		#endregion

		#region internal methods
		
		/// <summary>
		/// An OEM callback can pick the view first, if one is configured and returns a non-empty
		/// GUID. Otherwise the method walks up the parent chain until it reaches a folder or a
		/// top-level object. A folder supplies its own StructuredViewGuid. In all other cases,
		/// including a folder stub whose object is not an IFolderObject, the view comes from the
		/// type of the object where the walk stopped.
		/// </summary>
		internal StructuredView GetStructuredView(Guid objectGuid)
		{
			if ((APEnvironment.Engine as ElreVia.Core.IEngine3).OEMCustomization.HasValue("ObjectManager", "StructuredViewCallback")) {
				Func<int, Guid, Guid> structuredViewCallback = (APEnvironment.Engine
					as IEngine3).OEMCustomization.GetValue("ObjectManager", "StructuredViewCallback")
					as Func<int, Guid, Guid>;
				Guid customStructuredViewGuid = structuredViewCallback?.Invoke(ProjectHandle, objectGuid) ?? Guid.Empty;
				if (customStructuredViewGuid != Guid.Empty) {
					return (StructuredView)APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, customStructuredViewGuid);
				}
			}
			var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objectGuid);
			// Non-folder parents are skipped, so an object under a non-folder parent inside folder
			// F still resolves to F's view.
			while (metaObjectStub.ParentObjectGuid != Guid.Empty
				&& !Typeof.IFolderObject.IsAssignableFrom(metaObjectStub.ObjectType))
			{
				metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, metaObjectStub.ParentObjectGuid);
			}
			if (Typeof.IFolderObject.IsAssignableFrom(metaObjectStub.ObjectType))
			{
				var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
				var folder = metaObject.Object as IFolderObject;
				if (folder != null)
					return (StructuredView)APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, folder.StructuredViewGuid);
			}
			return GetStructuredView(metaObjectStub.ObjectType);
		}

		/// <summary>
		/// Returns the cached wrapper. A cached removed wrapper is replaced by a new ExistingPSNode
		/// when the object manager reports the GUID exists again. A removed wrapper stays as it is
		/// while the object is absent. An uncached GUID gives null when no such object exists;
		/// otherwise a new wrapper is created and cached.
		/// </summary>
		internal AbstractPSNode GetNode(Guid objectGuid)
		{
			AbstractPSNode psNode;
			this._allNodes.TryGetValue(objectGuid, out psNode);
			if (psNode != null)
			{
				if (psNode.IsRemoved && APEnvironment.ObjectMgr.ExistsObject(this.ProjectHandle, objectGuid))
				{
					psNode = new ExistingPSNode(this, objectGuid);
					this._allNodes[objectGuid] = psNode;
				}
				return psNode;
			}
			if (!APEnvironment.ObjectMgr.ExistsObject(this.ProjectHandle, objectGuid))
				return null;
			psNode = new ExistingPSNode(this, objectGuid);
			this._allNodes[objectGuid] = psNode;
			return psNode;
		}

		/// <summary>
		/// Maps the object type to a view through the structured view determinator, treating it as
		/// a root object type.
		/// </summary>
		internal StructuredView GetStructuredView(Type objectType)
		{
			var structuredViewGuid = APEnvironment.StructuredViewDeterminator.GetStructuredViewGuidForRootObjectType(objectType);
			return (StructuredView)APEnvironment.ObjectMgr.GetStructuredView(this.ProjectHandle, structuredViewGuid);
		}

		#endregion

		#region private methods
		
		/// <summary>
		/// Returns ancestor names ordered from the top-level node down, without the node itself.
		/// For C under B under A, the result is ["A", "B"]; a top-level node gives an empty array.
		/// </summary>
		private static string[] GetPath(IPSNode node)
		{
			Debug.Assert(node != null);
			var path = new LList<string>();
			for (var parentNode = node.ParentNode;
				parentNode != null;
				parentNode = parentNode.ParentNode)
			{
				path.Insert(0, parentNode.GetName(true));
			}
			return path.ToArray();
		}

		/// <summary>
		/// Queues the change in both lists and raises each start event when that list goes from
		/// empty to one entry. It flushes right away only when the undo manager is outside any
		/// compound action, undo or redo. Otherwise the matching HandleUndoMgr* handler flushes
		/// later.
		/// </summary>
		private void AddPendingChange(IPSChange change, int nEventIndex)
		{
			var changePlusEventIndex = new PSChangePlusEventIndex(change, nEventIndex);
			this._pendingChanges.Add(changePlusEventIndex);
			if (this._pendingChanges.Count == 1 && ChangeStarted != null)
				ChangeStarted(this, new PSStartEventArgs2(this.ProjectHandle, this._project.TransactionContext));

			this._pendingChanges2.Add(changePlusEventIndex);
			if (this._pendingChanges2.Count == 1 && this.TransactionStarted != null)
				this.TransactionStarted(this, new PSStartEventArgs2(this.ProjectHandle, this._project.TransactionContext));

			var undoManager = APEnvironment.ObjectMgr.GetUndoManager(this.ProjectHandle);
			if (!undoManager.InCompoundAction && !undoManager.InUndo && !undoManager.InRedo)
				this.RaisePendingChanges(true);
		}

		/// <summary>
		/// Clears the pending-removal flags, then merges the Changed queue and raises Changed if
		/// anything is left. With the flag set, it also merges the transaction queue, offers
		/// rollback, hands the raw changes to the project format, finishes the transaction and
		/// purges removed wrappers.
		/// </summary>
		private void RaisePendingChanges(bool bTriggerPendingChanges2)
		{
			this.ResetPendingRemovals();
			var changes = ConsolidateAndClearPendingChanges(this._pendingChanges);
			if (changes.Length > 0 && this.Changed != null)
				this.Changed(this, new PSChangedEventArgs3(this.ProjectHandle, changes, this._project.TransactionContext));

			if (!bTriggerPendingChanges2)
				return;
			// Copied before merging, because merging empties the list. The project format gets the
			// unmerged changes.
			var pendingChangesCopy = new LList<PSChangePlusEventIndex>(this._pendingChanges2);
			var changes2 = ConsolidateAndClearPendingChanges(this._pendingChanges2);
			if (changes2.Length > 0)
			{
				PSChangedEventArgs2 psChangedEventArgs = new PSChangedEventArgs3(this.ProjectHandle, changes2, this._project.TransactionContext);
				var queryRollbackEventArgs = new PSQueryRollbackEventArgs(psChangedEventArgs);
				if (this.QueryRollback != null)
					psChangedEventArgs = RollbackPendingChanges(queryRollbackEventArgs, psChangedEventArgs);
				HandlePendingChanges(pendingChangesCopy, queryRollbackEventArgs);
				HandleTransation(psChangedEventArgs, queryRollbackEventArgs);
				var removedNodes = new LList<Guid>();
				// Keys are gathered first because removing from the dictionary while enumerating
				// it would throw.
				foreach (var kvPair in this._allNodes.Where(kvp => kvp.Value is RemovedPSNode))
				{
					removedNodes.Add(kvPair.Key);
				}
				foreach (var nodeGuid in removedNodes)
				{
					this._allNodes.Remove(nodeGuid);
				}
			}
		}

		/// <summary>
		/// Skipped when rollback was requested, during a rollback, and when the project format
		/// lacks IProjectFormat2. Changes are passed in event-index order.
		/// </summary>
		private void HandlePendingChanges(LList<PSChangePlusEventIndex> pendingChanges, PSQueryRollbackEventArgs args)
		{
			if (args.Rollback || _bDuringRollback)
				return;
			var projectFormat2 = this._project.Format as ELREVIA.ProjectFormat.IProjectFormat2;
			if (projectFormat2 == null)
				return;

			pendingChanges.Sort((change0, change1) => change0.EventIndex - change1.EventIndex);
			var iPSChanges = pendingChanges.Select(p => p.Change).ToArray();
			projectFormat2.ProcessPendingChanges(iPSChanges);
		}

		/// <summary>
		/// Commits the snapshots and drops them, so the next modification request starts a new
		/// container; after a rollback the field is already null. TransactionAborted fires when the
		/// args carry no changes, which is what RollbackPendingChanges returns after a rollback.
		/// </summary>
		private void HandleTransation(PSChangedEventArgs2 changedEventArgs, PSQueryRollbackEventArgs queryRollbackEventArgs)
		{
			if (_transactionObjectData != null)
			{
				this._transactionObjectData.CommitAll();
				this._transactionObjectData = null;
			}
			if (this.TransactionCompleted != null && changedEventArgs.Changes.Length > 0)
				this.TransactionCompleted(this, changedEventArgs);
			if (this.TransactionAborted != null && changedEventArgs.Changes.Length == 0)
				this.TransactionAborted(this, new PSAbortEventArgs(_project.Handle, queryRollbackEventArgs.Rollback));
		}

		/// <summary>
		/// Subscribers may set Rollback. When they do, the last undo action is undone, the stored
		/// snapshots are restored, and empty changed-args are returned so the transaction reports
		/// as aborted. Otherwise the original args come back unchanged.
		/// </summary>
		private PSChangedEventArgs2 RollbackPendingChanges(PSQueryRollbackEventArgs queryRollbackEventArgs, PSChangedEventArgs2 changedEventArgs)
		{
			this.QueryRollback(this, queryRollbackEventArgs);
			if (queryRollbackEventArgs.Rollback)
			{
				try
				{
					this._bDuringRollback = true;
					try
					{
						// Exceptions from Undo are ignored, so restoring the snapshots still runs.
						this._project.UndoManager.Undo();
					}
					catch
					{
					}
					if (this._transactionObjectData != null)
					{
						try
						{
							this._bDuringContentRollback = true;
							this._transactionObjectData.RestoreAll();
							this._transactionObjectData = null;
						}
						finally
						{
							this._bDuringContentRollback = false;
						}
					}
				}
				finally
				{
					this._bDuringRollback = false;
				}
				changedEventArgs = new PSChangedEventArgs3(this.ProjectHandle, new IPSChange[0],
					this._project.TransactionContext);
			}
			return changedEventArgs;
		}

		/// <summary>
		/// Runs at the start of every flush so no removed wrapper keeps its pending flag across
		/// flushes.
		/// </summary>
		private void ResetPendingRemovals()
		{
			foreach (var psNode in this._allNodes.Values.Where(psNode => psNode is RemovedPSNode))
			{
				((RemovedPSNode) psNode).RemovalIsPending = false;
			}
		}

		/// <summary>
		/// Sorts by event index, then merges changes for the same node. Renames keep the first old
		/// name and the last new name, so A→B then B→C becomes A→C. A later Modify replaces the
		/// earlier Modify in its place, and Moves keep the first origin and the last target. A
		/// Remove discards every earlier change of the node, and an Add following a Remove becomes
		/// a Move. A second pass then drops nested Add, Remove and Move changes of the same kind,
		/// and the method empties the input list.
		/// </summary>
		private static IPSChange[] ConsolidateAndClearPendingChanges(LList<PSChangePlusEventIndex> pendingChanges)
		{
			// True only when the customization key exists and its value is true; in that case the
			// nesting filter below is skipped.
			bool fastRemoveNoUndo = (APEnvironment.Engine as ElreVia.Core.IEngine3).OEMCustomization.HasValue("ObjectManager", "FastRemoveNoUndo") && (APEnvironment.Engine as ElreVia.Core.IEngine3).OEMCustomization.GetBoolValue("ObjectManager", "FastRemoveNoUndo");

			pendingChanges.Sort((change0, change1) => change0.EventIndex - change1.EventIndex);
			var changes = new LList<IPSChange>();
			foreach (var change in pendingChanges.Select(change => change.Change))
			{
				switch (change.Action)
				{
					case PSChangeAction.Rename:
						var didFindRenameChange = false;
						for (var index = changes.Count - 1; index >= 0; --index)
						{
							if (changes[index].Action == PSChangeAction.Rename && Equals(changes[index].AffectedNode, change.AffectedNode))
							{
								changes[index] = new PSRename(change.AffectedNode, ((IPSRename)changes[index]).OldName, ((IPSRename)change).NewName);
								didFindRenameChange = true;
								break;
							}
						}
						if (!didFindRenameChange)
							changes.Add(change);
						break;
					case PSChangeAction.Remove:
						for (var index = changes.Count - 1; index >= 0; --index)
						{
							if (Equals(changes[index].AffectedNode, change.AffectedNode))
								changes.RemoveAt(index);
						}
						changes.Add(change);
						break;
					case PSChangeAction.Modify:
						var didFindModifyChange = false;
						for (var index = changes.Count - 1; index >= 0; --index)
						{
							if (changes[index].Action == PSChangeAction.Modify && Equals(changes[index].AffectedNode, change.AffectedNode))
							{
								changes[index] = change;
								didFindModifyChange = true;
								break;
							}
						}
						if (!didFindModifyChange)
							changes.Add(change);
						break;
					case PSChangeAction.Move:
						var didFindMoveChange = false;
						for (var index = changes.Count - 1; index >= 0; --index)
						{
							if (changes[index].Action == PSChangeAction.Move && Equals(changes[index].AffectedNode, change.AffectedNode))
							{
								changes[index] = new PSMove(change.AffectedNode, ((IPSMove)changes[index]).OldParentNode, ((IPSMove)changes[index]).OldIndex, ((IPSMove)change).NewParentNode, ((IPSMove)change).NewIndex);
								didFindMoveChange = true;
								break;
							}
						}
						if (!didFindMoveChange)
							changes.Add(change);
						break;
					case PSChangeAction.Add:
						var addFound = false;
						for (var index = changes.Count - 1; index >= 0; --index)
						{
							if (changes[index].Action == PSChangeAction.Remove &&
								Equals(changes[index].AffectedNode, change.AffectedNode))
							{
								changes[index] = new PSMove(change.AffectedNode, changes[index].AffectedNode.ParentNode, changes[index].AffectedNode.Index, change.AffectedNode.ParentNode, change.AffectedNode.Index);
								addFound = true;
								break;
							}
						}
						if (!addFound)
							changes.Add(change);
						break;
					default:
						changes.Add(change);
						break;
				}
			}
			var filteredChanges = new LList<IPSChange>();
			// Remembers parent lookups across the whole filtering pass, so each node's ParentNode
			// is read at most once.
			var parentNodeCache = new LDictionary<IPSNode, IPSNode>();
			foreach (var iPSChange in changes)
			{
				var psChangeAction = iPSChange.Action;
				switch (psChangeAction)
				{
					case PSChangeAction.Add:
					case PSChangeAction.Remove:
					case PSChangeAction.Move:
						var doAddChange = true;
						if (!fastRemoveNoUndo)
						{
							// Keeps only the outermost change of each kind. Removing folder F and
							// its child C gives just F's removal in either order: if C comes
							// first, it is dropped when F arrives; if F comes first, C is never
							// added.
							for (var idx = filteredChanges.Count - 1; idx >= 0; --idx)
							{
								if (filteredChanges[idx].Action != psChangeAction)
									continue;
								if (IsParentNode(filteredChanges[idx].AffectedNode, iPSChange.AffectedNode, parentNodeCache))
									doAddChange = false;
								else if (IsParentNode(iPSChange.AffectedNode, filteredChanges[idx].AffectedNode, parentNodeCache))
									filteredChanges.RemoveAt(idx);
							}
						}
						if (doAddChange)
						{
							filteredChanges.Add(iPSChange);
						}
						break;
					default:
						filteredChanges.Add(iPSChange);
						break;
				}
			}
			pendingChanges.Clear();
			return filteredChanges.ToArray();
		}

		/// <summary>
		/// True when parentNode is a strict ancestor of childNode, matched with Equals. The walk
		/// starts at the child's parent, so a node is not its own parent. Either argument being
		/// null gives false.
		/// </summary>
		private static bool IsParentNode(IPSNode parentNode, IPSNode childNode, IDictionary<IPSNode, IPSNode> parentNodeCache)
		{
			if (parentNode == null)
				return false;
			if (childNode == null)
				return false;
			IPSNode iPSNode;
			if (!parentNodeCache.TryGetValue(childNode, out iPSNode))
			{
				iPSNode = childNode.ParentNode;
				parentNodeCache[childNode] = iPSNode;
			}
			childNode = iPSNode;
			while (childNode != null)
			{
				if (Equals(parentNode, childNode))
					return true;
				if (!parentNodeCache.TryGetValue(childNode, out iPSNode))
				{
					iPSNode = childNode.ParentNode;
					parentNodeCache[childNode] = iPSNode;
				}
				childNode = iPSNode;
			}
			return false;
		}

		/// <summary>
		/// Each handler below ignores events from other projects.
		/// </summary>
		internal void HandleObjectRenamed(ObjectRenamedEventArgs e, int nEventIndex)
		{
			if (this.ProjectHandle != e.ProjectHandle)
				return;

			IPSNode node = GetNode(e.ObjectGuid);
			AddPendingChange(new PSRename(node, e.OldName, e.NewName), nEventIndex);
		}

		/// <summary>
		/// Expects HandleObjectRemoving2 to have already replaced the wrapper with a RemovedPSNode.
		/// The pending flag is cleared, and the removed object goes with the change.
		/// </summary>
		internal void HandleObjectRemoved(ObjectRemovedEventArgs e, int nEventIndex)
		{
			if (ProjectHandle != e.MetaObject.ProjectHandle)
				return;

			var node = GetNode(e.MetaObject.ObjectGuid) as RemovedPSNode;
			Debug.Assert(node != null);
			node.RemovalIsPending = false;
			AddPendingChange(new PSRemove(node, e.MetaObject.Object), nEventIndex);
		}

		/// <summary>
		/// Swaps an existing wrapper for a RemovedPSNode built from it before the object
		/// disappears. The later removal event and GetNode then find the removed wrapper. Wrappers
		/// that are already removed are left as they are.
		/// </summary>
		internal void HandleObjectRemoving2(ObjectRemovingEventArgs e, int nEventIndex)
		{
			if (ProjectHandle != e.ProjectHandle)
				return;

			var psNode = GetNode(e.ObjectGuid);
			if (psNode is ExistingPSNode)
			{
				psNode = new RemovedPSNode(this, (ExistingPSNode)psNode, true);
				_allNodes[e.ObjectGuid] = psNode;
			}
		}

		/// <summary>
		/// A property change is queued as a Modify with no editor.
		/// </summary>
		internal void HandleObjectPropertyModified(ObjectPropertyModifiedEventArgs e, int nEventIndex)
		{
			if (ProjectHandle != e.ProjectHandle)
				return;

			var node = GetNode(e.ObjectGuid);
			AddPendingChange(new PSModify(node, null), nEventIndex);
		}

		/// <summary>
		/// Resolves the node and both parent GUIDs to wrappers at the time of the event, along with
		/// the old and new indices.
		/// </summary>
		internal void HandleObjectMoved(ObjectMovedEventArgs e, int nEventIndex)
		{
			if (ProjectHandle != e.ProjectHandle)
				return;

			var node = GetNode(e.ObjectGuid);
			var oldParentNode = GetNode(e.OldParentObjectGuid);
			var newParentNode = GetNode(e.NewParentObjectGuid);
			AddPendingChange(new PSMove(node, oldParentNode, e.OldIndex, newParentNode, e.NewIndex), nEventIndex);
		}

		internal void HandleObjectModified(ObjectModifiedEventArgs e, int nEventIndex)
		{
			if(ProjectHandle != e.ProjectHandle)
				return;

			// Modifications caused by restoring snapshots during rollback are not reported.
			if(_bDuringContentRollback)
				return;

			var node = GetNode(e.ObjectGuid);
			AddPendingChange(new PSModify(node, e.Editor), nEventIndex);
		}

		/// <summary>
		/// Creates the snapshot container when needed and stores the object's state before it
		/// changes, so a rollback can restore it.
		/// </summary>
		internal void HandleObjectModificationRequested(ObjectCancelEventArgs e)
		{
			if (ProjectHandle != e.ProjectHandle)
				return;

			if (_transactionObjectData == null)
				_transactionObjectData = _project.CreateTransactionObjectData();

			_transactionObjectData.Store(e.ObjectGuid);
		}

		internal void HandleObjectAdded(ObjectEventArgs e, int nEventIndex)
		{
			if (ProjectHandle != e.ProjectHandle)
				return;

			var psNode = this.GetNode(e.ObjectGuid);
			var removedNode = psNode as RemovedPSNode;
			// Replaces a removed wrapper so the Add change refers to a live node.
			if(removedNode != null)
			{
				psNode = new ExistingPSNode(this, e.ObjectGuid);
				this._allNodes[e.ObjectGuid] = psNode;
			}
			IPastedObject pastedObject = null;
			// Only ObjectAddedEventArgs carries a pasted object; other event args give null.
			if (e is ObjectAddedEventArgs)
				pastedObject = ((ObjectAddedEventArgs)e).PastedObject;
			AddPendingChange(new PSAdd(psNode, pastedObject), nEventIndex);
		}

		/// <summary>
		/// After an undo or redo, both queues are flushed.
		/// </summary>
		internal void HandleUndoMgrActionUndone(UndoEventArgs e)
		{
			RaisePendingChanges(true);
		}

		internal void HandleUndoMgrActionRedone(UndoEventArgs e)
		{
			RaisePendingChanges(true);
		}

		/// <summary>
		/// Flushes only the Changed queue. Transaction changes stay queued until a flush that
		/// includes both queues.
		/// </summary>
		internal void HandleUndoMgrAfterEndCompoundAction(EventArgs e)
		{
			RaisePendingChanges(false);
		}

		internal void HandleUndoMgrAfterEndCompoundAction2(EventArgs e)
		{
			RaisePendingChanges(true);
		}

		#endregion

		#region IProjectStructure2 Members

		public IVirtualPSRoot<TVirtualPSNode> CreateVirtualPSRoot<TVirtualPSNode>(IPSNode parent, TVirtualPSNode node) where TVirtualPSNode: IVirtualPSNode
		{
			return new AdditionRoot<TVirtualPSNode>(parent, node);
		}

		public IVirtualPSNode CreateVirtualPSNode(Guid objectGuid, Type objectType, string stName, IEnumerable<IVirtualPSNode> childNodes, IObject obj, IObjectProperty[] properties)
		{
			return new VirtualPSNode(objectGuid, objectType, stName, childNodes, obj, properties);
		}

		public IPSObjectStream CreateObjectStream()
		{
			return new ObjectStream();
		}

		/// <summary>
		/// Returns true without looking at the stream.
		/// </summary>
		public bool CanPasteFromStream(IPSObjectStream objectStream)
		{
			return true;
		}

		public void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler)
		{
			using (SaveCritical.Xaction())
			{
				PasteFromStream(objectStream, progressHandler, conflictHandler, skipHandler, PasteFolderHandling.Merge);
			}
		}

		/// <summary>
		/// Only an ObjectStream is accepted. Entries are split into one stream per structured view
		/// and pasted in the order POUs, devices, modules. When more than one stream has entries, a
		/// compound undo action wraps all of them and is ended in the finally block even if a paste
		/// throws.
		/// </summary>
		public void PasteFromStream(IPSObjectStream objectStream, EventHandler<PSPasteEventArgs> progressHandler, EventHandler<PSPasteConflictEventArgs> conflictHandler, EventHandler<PSPasteSkipEventArgs> skipHandler, PasteFolderHandling pasteFolderHandling)
		{
			using (SaveCritical.Xaction())
			{
				if (!(objectStream is ObjectStream))
					throw new ArgumentNullException("objectStream");
				var objectStreamPOUs = new ObjectStream();
				var objectStreamDevices = new ObjectStream();
				var objectStreamModules = new ObjectStream();
				ObjectStream targetObjectStream = null;
				for (var i = 0; i < objectStream.EntryCount; i++)
				{
					targetObjectStream = PrepareObjectEntry(objectStream, i, targetObjectStream, objectStreamDevices, objectStreamPOUs, objectStreamModules);
				}
				//NOTE: One action per structured view.
				var structuredViewCount = (objectStreamPOUs.EntryCount > 0 ? 1 : 0) + (objectStreamDevices.EntryCount > 0 ? 1 : 0) + (objectStreamModules.EntryCount > 0 ? 1 : 0);
				try
				{
					if (structuredViewCount > 1)
						APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle).BeginCompoundAction(string.Empty);

					var progressHandlerWrapper = new PasteEventHandlerWrapper(this, progressHandler);
					var conflictHandlerWrapper = new PasteConflictEventHandlerWrapper(this, conflictHandler);
					var skipHandlerWrapper = new PasteSkipEventHandlerWrapper(skipHandler);
					Paste(GUID_SVPOUS, objectStreamPOUs, progressHandlerWrapper, conflictHandlerWrapper, skipHandlerWrapper, pasteFolderHandling);
					Paste(GUID_SVDEVICES, objectStreamDevices, progressHandlerWrapper, conflictHandlerWrapper, skipHandlerWrapper, pasteFolderHandling);
					Paste(GUID_SVMODULES, objectStreamModules, progressHandlerWrapper, conflictHandlerWrapper, skipHandlerWrapper, pasteFolderHandling);
				}
				finally
				{
					if (structuredViewCount > 1)
						APEnvironment.ObjectMgr.GetUndoManager(ProjectHandle).EndCompoundAction();
				}
			}
		}

		/// <summary>
		/// Routing carries over between calls. Each root entry picks the target stream from its
		/// object's type, and the non-root entries after it follow into the same stream. Example:
		/// R1 (devices), c1, R2 (POUs), c2 puts R1 and c1 in devices and R2 and c2 in POUs. Entries
		/// before the first root, or after a root in another view, are dropped.
		/// </summary>
		private ObjectStream PrepareObjectEntry(IPSObjectStream objectStream, int i, ObjectStream targetObjectStream, ObjectStream objectStreamDevices, ObjectStream objectStreamPOUs, ObjectStream objectStreamModules)
		{
			var entry = ((ObjectStream)objectStream)._GetEntry(i);
			if (entry.IsRoot)
			{
				//NOTE: structured view must be determined by meta object type, since structured view GUID may have been corrupted.
				var structuredView = GetStructuredView(entry.Object.GetType());
				if (structuredView.StructuredViewGuid == GUID_SVDEVICES)
					targetObjectStream = objectStreamDevices;
				else if (structuredView.StructuredViewGuid == GUID_SVPOUS)
					targetObjectStream = objectStreamPOUs;
				else if (structuredView.StructuredViewGuid == GUID_SVMODULES)
					targetObjectStream = objectStreamModules;
				else
					targetObjectStream = null;
			}
			if (targetObjectStream != null)
				targetObjectStream._AddEntry(entry);
			return targetObjectStream;
		}

		/// <summary>
		/// Does nothing for an empty stream or for a view that is not a StructuredView. Otherwise
		/// it runs one PasteOperation that calls the wrapped handlers.
		/// </summary>
		private void Paste(Guid structuredViewGuid, ObjectStream objectStream, PasteEventHandlerWrapper progressHandlerWrapper, PasteConflictEventHandlerWrapper conflictHandlerWrapper, PasteSkipEventHandlerWrapper skipHandlerWrapper, PasteFolderHandling pasteFolderHandling)
		{
			if (objectStream.EntryCount == 0)
				return;
			var structuredView = APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, structuredViewGuid) as StructuredView;
			if (structuredView == null)
				return;
			var pasteOperation = new PasteOperation(structuredView, objectStream, null, progressHandlerWrapper.Call, conflictHandlerWrapper.Call, skipHandlerWrapper.Call, pasteFolderHandling);
			pasteOperation.Execute();
		}

		#endregion
	}
}
