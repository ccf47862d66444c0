/*
 * Models one node of a structured view tree as an object GUID in a project, and passes reads,
 * renames, exports and clipboard work to the global object manager and the owning StructuredView.
 * Folder nodes and plain object nodes are placed differently. A plain object put under a folder
 * gets the nearest non-folder ancestor as its object-manager parent, and its folder placement in
 * the view goes through SetSVFoldersPropertyGuid. Adds, removes and moves run between
 * BeginCompoundAction and an EndCompoundAction in finally, and the public entry points also run
 * inside SaveCritical.Xaction. Moving a folder either re-parents every non-folder descendant or,
 * across views, clones the folder into the target, moves its children there and removes the
 * original. Node identity is the project handle plus the object GUID.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	public partial class SVNode : SVNodeContainer, ISVNode2
	{
		/// <summary>
		/// Throws on a null view and caches folder-ness once, so IsFolder never queries the object
		/// manager again.
		/// </summary>
		internal SVNode(StructuredView structuredView, Guid objectGuid)
		{
			if (structuredView == null)
				throw new ArgumentNullException("structuredView");

			SV = structuredView;
			_objectGuid = objectGuid;

			// Precondition: the object must already exist in the project; the assertion checks
			// this only in debug builds.
			IMetaObjectStub metaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(StructuredView.ProjectHandle, _objectGuid);
			Debug.Assert(metaObjStub != null);

			// Folder-ness is decided by whether the stub's object type implements IFolderObject,
			// as read at construction time.
			_bIsFolder = Typeof.IFolderObject.IsAssignableFrom(metaObjStub.ObjectType);
		}

		#region ISVNode Members

		/// <summary>
		/// Orders by project handle first and then by object GUID. Nodes for the same object in two
		/// views of one project therefore compare equal. A null argument throws, and a non-ISVNode
		/// argument fails the cast.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			ISVNode svNode = (ISVNode)obj;
			int r = StructuredView.ProjectHandle.CompareTo(svNode.StructuredView.ProjectHandle);
			if (r == 0)
				r = ObjectGuid.CompareTo(svNode.ObjectGuid);
			return r;
		}

		/// <summary>
		/// Returns false for null or non-ISVNode values instead of throwing as CompareTo would.
		/// </summary>
		public override bool Equals(object obj)
		{
			ISVNode svNode = obj as ISVNode;
			return svNode != null && CompareTo(svNode) == 0;
		}

		/// <summary>
		/// Combines the same two values CompareTo uses, so nodes that compare equal also hash
		/// equal.
		/// </summary>
		public override int GetHashCode()
		{
			return _objectGuid.GetHashCode() ^ StructuredView.ProjectHandle.GetHashCode();
		}

		public IStructuredView StructuredView 
		{
			get { return SV; }
		}

		public int ProjectHandle 
		{
			get { return SV.ProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public ISVNode Parent
		{
			get { return _parent; }
		}

		/// <summary>
		/// A first assignment, a null that clears the parent, or the same parent again all succeed.
		/// A different non-null parent is refused and the old one is kept; outside debug builds
		/// this refusal is silent.
		/// </summary>
		internal void SetParent(SVNode parent)
		{
			if ((_parent != null) && (parent != null) && ((object)parent != (object)_parent))
			{
				Debug.Fail("This node is already child of another parent.");
				return;
			}
			_parent = parent;
		}

		public String Name 
		{
			get 
			{
				String metaObjectName;
				// The full object is read for its localized name only if it is already loaded;
				// otherwise the stub's stored name is used.
				if (Typeof.IHasLocalizedDisplayName.IsAssignableFrom(ObjectType) && APEnvironment.ObjectMgr.IsObjectLoaded(ProjectHandle, ObjectGuid))
				{					
					IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
					Debug.Assert(obj != null);
					metaObjectName = ((IHasLocalizedDisplayName)obj.Object).LocalizedDisplayName;
				}
				else
				{
					IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
					Debug.Assert(metaObjectStub != null);
					metaObjectName = metaObjectStub.Name;
				}
				return metaObjectName;
			}
		}

		/// <summary>
		/// Unlike IsFolder, this is fetched from the stub on every call.
		/// </summary>
		public Type ObjectType
		{
			get 
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, ObjectGuid);
				Debug.Assert(metaObjectStub != null);
				return metaObjectStub.ObjectType;
			}
		}

		public bool IsFolder
		{
			get { return _bIsFolder; }
		}

		/// <summary>
		/// Discards the resulting GUID; it still runs inside its own SaveCritical transaction.
		/// </summary>
		public void AddObject(Guid objectGuid, IObject obj, String stName, int nIndex)
		{
			using (SaveCritical.Xaction())
			{
				Guid resultObjectGuid;
				AddObject(objectGuid, obj, stName, nIndex, out resultObjectGuid);
			}
		}

		/// <summary>
		/// Forwards as a checked add with no pasted object.
		/// </summary>
		public void AddObject(Guid objectGuid, IObject obj, String stName, int nIndex, out Guid resultObjectGuid)
		{
			using (SaveCritical.Xaction())
			{
				AddObject(objectGuid, obj, stName, nIndex, null, false, out resultObjectGuid);
			}
		}

		/// <summary>
		/// Adds obj under this node in one of three ways, grouped into one undo compound action. It
		/// raises a single node-added event after placement, with the resulting node and the
		/// requested index.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Has to work on IUndoManager and call the IDisposable interface itself.")]
		internal void AddObject(Guid objectGuid, IObject obj, String stName, int nIndex, IPastedObject pastedObject, bool bUnchecked, out Guid resultObjectGuid)
		{
			if (obj == null)
				throw new ArgumentNullException("obj");
			
			IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(SV.ProjectHandle);
			Debug.Assert(undoMgr != null);
			try
			{
				undoMgr.BeginCompoundAction(String.Empty);
				try
				{
					SV.IgnoreObjectForRaiseNodeAddedAndFolderSet(objectGuid);
					ParentInfo dummyParentInfo;
					// Case 1, adding a folder: the folder is stamped with this view's GUID and
					// gets Guid.Empty as its object-manager parent. This node is recorded as its
					// folder parent for this view.
					if (obj is IFolderObject)
					{
						// set SV GUID on the folder
						((IFolderObject2)obj).StructuredViewGuid = StructuredView.StructuredViewGuid;

						dummyParentInfo = new ParentInfo(Guid.Empty);
						// set the parent folder to this SVNode GUID
						dummyParentInfo.SetFolderObjectGuid(SV.StructuredViewGuid, _objectGuid);

						// bUnchecked selects AddObjectUnchecked, which takes no pasted object.
						if (bUnchecked)
							resultObjectGuid = APEnvironment.ObjectMgr.AddObjectUnchecked(SV.ProjectHandle, dummyParentInfo, objectGuid, obj, stName, nIndex);
						else
							resultObjectGuid = APEnvironment.ObjectMgr.AddObject(SV.ProjectHandle, dummyParentInfo, objectGuid, obj, stName, nIndex, pastedObject);

						ISVNode svNode = SV.GetOrCreateNode(resultObjectGuid);
						Debug.Assert(svNode != null);
						SV.SetSVFoldersPropertyGuid(undoMgr, svNode, _objectGuid);
					}
					else
					{
						// Case 2, a plain object under a folder: walk up to the nearest non-folder
						// ancestor and use its GUID as the object-manager parent, or Guid.Empty if
						// every ancestor is a folder. Example: for Device > F1 > F2, adding under
						// F2 gives Device as parent and F2 as the folder.
						if (IsFolder)
						{
							// search for the nearest parent that is not a folder and take its object GUID
							Guid guidFolderObject = Guid.Empty;
							ISVNode svNode = this;
							while ((svNode = svNode.Parent) != null)
							{
								if (!svNode.IsFolder)
								{
									guidFolderObject = svNode.ObjectGuid;
									break;
								}
							}
							dummyParentInfo = new ParentInfo(guidFolderObject);
							dummyParentInfo.SetFolderObjectGuid(SV.StructuredViewGuid, _objectGuid);

							if (bUnchecked)
								resultObjectGuid = APEnvironment.ObjectMgr.AddObjectUnchecked(SV.ProjectHandle, dummyParentInfo, objectGuid, obj, stName, nIndex);
							else
								resultObjectGuid = APEnvironment.ObjectMgr.AddObject(SV.ProjectHandle, dummyParentInfo, objectGuid, obj, stName, nIndex, pastedObject);

							ISVNode svNode2 = SV.GetOrCreateNode(resultObjectGuid);
							Debug.Assert(svNode2 != null);
							SV.SetSVFoldersPropertyGuid(undoMgr, svNode2, _objectGuid);
						}
						else
						{
							// Case 3, a plain object under a plain object: this node is the direct
							// parent and no folder link is set.
							dummyParentInfo = new ParentInfo(_objectGuid);

							if (bUnchecked)
								resultObjectGuid = APEnvironment.ObjectMgr.AddObjectUnchecked(SV.ProjectHandle, dummyParentInfo, objectGuid, obj, stName, nIndex);
							else
								resultObjectGuid = APEnvironment.ObjectMgr.AddObject(SV.ProjectHandle, dummyParentInfo, objectGuid, obj, stName, nIndex, pastedObject);
						}
					}
				}
				finally
				{
					SV.ConsiderObjectForRaiseNodeAddedAndFolderSet(objectGuid);
				}
				// Raised outside the inner finally, so it happens only when the add succeeded.
				SV.RaiseNodeAddedAndFolderSet(new SVNodeEventArgs(SV.GetOrCreateNode(resultObjectGuid), nIndex));
			}
			finally
			{
				// Closes the compound action on every path, including when the add throws after
				// BeginCompoundAction.
				undoMgr.EndCompoundAction();
			}
		}

		public int Index
		{ 
			get 
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(SV.ProjectHandle, _objectGuid);
				Debug.Assert(metaObjectStub != null);
				return metaObjectStub.Index;
			}
		}

		public bool OrderedSubObjects
		{
			get 
			{
				IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(SV.ProjectHandle, _objectGuid);
				Debug.Assert(metaObjectStub != null);
				return metaObjectStub.OrderedSubObjects;
			}
		}

		public void ExportObject(out byte[] metaObjectData, out byte[] objectData)
		{
			APEnvironment.ObjectMgr.ExportObject(SV.ProjectHandle, _objectGuid, out metaObjectData, out objectData);
		}

		public void Remove()
		{
			using (SaveCritical.Xaction())
			{
				Remove(false);
			}
		}

		/// <summary>
		/// Does nothing to the object manager if the object no longer exists, though the compound
		/// action still opens and closes. bUnchecked selects removal without the parent check.
		/// </summary>
		internal void Remove(bool bUnchecked)
		{
			IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(SV.ProjectHandle);
			Debug.Assert(undoMgr != null);
			try
			{
				undoMgr.BeginCompoundAction(String.Empty);
				if (APEnvironment.ObjectMgr.ExistsObject(SV.ProjectHandle, _objectGuid))
				{
					if (bUnchecked)
						APEnvironment.ObjectMgr.RemoveObjectWithoutParentCheck(SV.ProjectHandle, _objectGuid);
					else
						APEnvironment.ObjectMgr.RemoveObject(SV.ProjectHandle, _objectGuid);
				}
			}
			finally
			{
				undoMgr.EndCompoundAction();
			}
		}

		public void Rename(String stNewName)
		{
			using (SaveCritical.Xaction())
			{
				APEnvironment.ObjectMgr.RenameObject(SV.ProjectHandle, _objectGuid, stNewName);
			}
		}

		public IMetaObjectStub GetMetaObjectStub()
		{
			return APEnvironment.ObjectMgr.GetMetaObjectStub(SV.ProjectHandle, _objectGuid);
		}

		public IMetaObject GetObjectToRead()
		{
			return APEnvironment.ObjectMgr.GetObjectToRead(SV.ProjectHandle, _objectGuid);
		}

		public IMetaObject GetObjectToModify()
		{
			return APEnvironment.ObjectMgr.GetObjectToModify(SV.ProjectHandle, _objectGuid);
		}

		/// <summary>
		/// Dispatches on folder-ness of this node and of the target; a null target counts as a
		/// non-folder, meaning the root. The four cases are folder to folder, folder to object or
		/// root, object to folder, and object to object or root.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Has to work on IUndoManager and call the IDisposable interface itself.")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "newParentNode can be null.")]
		public void MoveObject(ISVNode newParentNode, int nNewIndex)
		{
			using (SaveCritical.Xaction())
			{
				IUndoManager undoMgr = APEnvironment.ObjectMgr.GetUndoManager(SV.ProjectHandle);
				Debug.Assert(undoMgr != null);
				try
				{
					undoMgr.BeginCompoundAction(String.Empty);
					if (IsFolder)
					{
						if ((newParentNode != null) && newParentNode.IsFolder)
							MoveFolderToFolder(undoMgr, newParentNode, nNewIndex);
						else
							MoveFolderToObject(undoMgr, newParentNode, nNewIndex);
					}
					else
					{
						if ((newParentNode != null) && newParentNode.IsFolder)
							MoveObjectToFolder(undoMgr, newParentNode, nNewIndex);
						else
							MoveObjectToObject(undoMgr, newParentNode, nNewIndex);
					}
				}
				finally
				{
					undoMgr.EndCompoundAction();
				}
			}
		}

		/// <summary>
		/// A null target moves the object to the root with Guid.Empty. Either way the view's folder
		/// link is cleared afterwards, because the new parent is not a folder.
		/// </summary>
		private void MoveObjectToObject(IUndoManager undoMgr, ISVNode newParentNode, int nNewIndex)
		{
			Debug.Assert(IsFolder == false);
			Debug.Assert((newParentNode == null) || (newParentNode.IsFolder == false));

			if (newParentNode == null)
				APEnvironment.ObjectMgr.MoveObject(ProjectHandle, ObjectGuid, Guid.Empty, nNewIndex);
			else
				APEnvironment.ObjectMgr.MoveObject(ProjectHandle, ObjectGuid, newParentNode.ObjectGuid, nNewIndex);
			SV.SetSVFoldersPropertyGuid(undoMgr, this, Guid.Empty);
		}

		/// <summary>
		/// The walk starts at the target folder's parent. The object-manager parent becomes the
		/// nearest non-folder above the target folder, or the root if there is none. The folder
		/// link is set through the target's view.
		/// </summary>
		private void MoveObjectToFolder(IUndoManager undoMgr, ISVNode newParentNode, int nNewIndex)
		{
			Debug.Assert(IsFolder == false);
			Debug.Assert((newParentNode != null) && (newParentNode.IsFolder));

			ISVNode objectNode = null;
			ISVNode node = newParentNode;
			while ((node = node.Parent) != null)
			{
				if (!node.IsFolder)
				{
					objectNode = node;
					break;
				}
			}
			if (objectNode == null)
				APEnvironment.ObjectMgr.MoveObject(ProjectHandle, ObjectGuid, Guid.Empty, nNewIndex);
			else
				APEnvironment.ObjectMgr.MoveObject(ProjectHandle, ObjectGuid, objectNode.ObjectGuid, nNewIndex);
			((SVNode)newParentNode).SV.SetSVFoldersPropertyGuid(undoMgr, this, newParentNode.ObjectGuid);
		}

		/// <summary>
		/// Within the same view or to the root, the folder itself is not moved in the object
		/// manager. Only its non-folder descendants are re-parented, each with the same nNewIndex,
		/// and then the folder's view link is updated.
		/// </summary>
		private void MoveFolderToObject(IUndoManager undoMgr, ISVNode newParentNode, int nNewIndex)
		{
			Debug.Assert(IsFolder == true);
			Debug.Assert((newParentNode == null) || (newParentNode.IsFolder == false));

			// do not move folder to another structured view
			if ((newParentNode == null) || (newParentNode.StructuredView.StructuredViewGuid == SV.StructuredViewGuid))
			{
				LList<ISVNode> allNodes = new LList<ISVNode>();
				CollectChildObjects(this, allNodes);

				foreach (ISVNode node in allNodes)
				{
					if (newParentNode == null)
						APEnvironment.ObjectMgr.MoveObject(node.ProjectHandle, node.ObjectGuid, Guid.Empty, nNewIndex);
					else
						APEnvironment.ObjectMgr.MoveObject(node.ProjectHandle, node.ObjectGuid, newParentNode.ObjectGuid, nNewIndex);	
				}

				if (newParentNode != null)
					SV.SetSVFoldersPropertyGuid(undoMgr, this, newParentNode.ObjectGuid);
				else
					SV.SetSVFoldersPropertyGuid(undoMgr, this, Guid.Empty);
			}
			else
			{
				// Into another view: clone the folder and restamp it with the target view's GUID,
				// then add it under the target with a new GUID. Each child is moved into the clone
				// before Remove is called on the original folder.
				IFolderObject folderObj = GetObjectToRead().Object.Clone() as IFolderObject;
				Debug.Assert(folderObj != null);
				((IFolderObject2)folderObj).StructuredViewGuid = newParentNode.StructuredView.StructuredViewGuid;

				Guid objectGuid = Guid.NewGuid();
				newParentNode.AddObject(objectGuid, folderObj, Name, nNewIndex);
				ISVNode newParent = newParentNode.StructuredView.GetNode(objectGuid);

				foreach (ISVNode child in Children)
				{
					child.MoveObject(newParent, -1);
				}

				Remove();
			}
		}

		/// <summary>
		/// Within one view, the folder is re-linked and its contents re-parented. Across views, the
		/// folder is recreated in the target view the same way as in MoveFolderToObject.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "newParentNode is a valid folder.")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "newParentNode is a valid folder.")]
		private void MoveFolderToFolder(IUndoManager undoMgr, ISVNode newParentNode, int nNewIndex)
		{
			Debug.Assert(IsFolder);
			Debug.Assert((newParentNode != null) && newParentNode.IsFolder);

			if(newParentNode.StructuredView.StructuredViewGuid == SV.StructuredViewGuid)
			{
				MoveFolderWithinStructuredView(undoMgr, newParentNode, nNewIndex);
			}
			else
			{
				IFolderObject folderObj = GetObjectToRead().Object.Clone() as IFolderObject;
				Debug.Assert(folderObj != null);
				((IFolderObject2)folderObj).StructuredViewGuid = newParentNode.StructuredView.StructuredViewGuid;

				Guid newObjectGuid = Guid.NewGuid();
				newParentNode.AddObject(newObjectGuid, folderObj, Name, nNewIndex);
				ISVNode newParent = newParentNode.StructuredView.GetNode(newObjectGuid);

				foreach (ISVNode child in Children)
				{
					child.MoveObject(newParent, -1);
				}

				Remove();
			}
		}

		/// <summary>
		/// Re-parents every non-folder descendant to the nearest non-folder ancestor of the target
		/// folder, or to the root. It then records the target folder as this folder's parent in the
		/// view. Example: moving F under Device &gt; G re-parents F's plain objects to Device and
		/// links F to G.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "newParentNode is a valid folder.")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "newParentNode is a valid folder.")]
		private void MoveFolderWithinStructuredView(IUndoManager undoMgr, ISVNode newParentNode, int nNewIndex)
		{
			LList<ISVNode> allNodes = new LList<ISVNode>();
			CollectChildObjects(this, allNodes);

			ISVNode objectNode = null;
			ISVNode node = newParentNode;
			while ((node = node.Parent) != null)
			{
				if (! node.IsFolder)
				{
					objectNode = node;
					break;
				}
			}

			foreach (ISVNode node2 in allNodes)
			{
				if (objectNode == null)
					APEnvironment.ObjectMgr.MoveObject(node2.ProjectHandle, node2.ObjectGuid, Guid.Empty, nNewIndex);
				else
					APEnvironment.ObjectMgr.MoveObject(node2.ProjectHandle, node2.ObjectGuid, objectNode.ObjectGuid, nNewIndex);
			}

			SV.SetSVFoldersPropertyGuid(undoMgr, this, newParentNode.ObjectGuid);
		}

		/// <summary>
		/// Depth-first: folders are descended into but not added, while non-folder children are
		/// added and not descended into. Example: F{A, G{B}} yields A, B.
		/// </summary>
		private static void CollectChildObjects(ISVNode node, LList<ISVNode> listToFill)
		{
			Debug.Assert(null != node);
			Debug.Assert(null != listToFill);

			foreach (ISVNode childNode in node.Children)
			{
				if (childNode.IsFolder)
					CollectChildObjects(childNode, listToFill);
				else
					listToFill.Add(childNode);
			}
		}

		/// <summary>
		/// Behaves the same as Rename.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
		[SuppressMessage ("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId="New")]
		[SuppressMessage ("Microsoft.Design", "CA1062:Validate arguments of public methods")]
		[ExcludeFromCodeCoverage]
		public void RenameObject(String stNewName)
		{
			using (SaveCritical.Xaction())
			{
				APEnvironment.ObjectMgr.RenameObject(SV.ProjectHandle, _objectGuid, stNewName);
			}
		}

		public String GetFullName()
		{
			return APEnvironment.ObjectMgr.GetFullName(SV.ProjectHandle, _objectGuid);
		}

		public void CopyToStream(Stream stream)
		{
			// Copies this node alone by wrapping it in a one-element array.
			SV.CopyToStream(new ISVNode[]{this}, stream, true);
		}

		public bool CanPasteFromStream(Stream stream)
		{
			return SV.CanPasteFromStream(this, stream);
		}

		public void PasteFromStream(Stream stream)
		{
			// Pastes with no node handler and no conflict handler.
			SV.PasteFromStream(this, stream, (StructuredViewPasteNodeEventHandler)null, (StructuredViewPasteConflictEventHandler)null);
		}

		#endregion

		/// <summary>
		/// Depth from the parent chain: a node with no parent is 0, and a grandchild of such a node
		/// is 2.
		/// </summary>
		internal int Level
		{
			get
			{
				return (_parent == null) ? 0 : (_parent.Level + 1);
			}
		}

		#region Attributes
		private readonly Guid _objectGuid;
		private readonly bool _bIsFolder;
		/// <summary>
		/// Changed only through SetParent, which guards against re-parenting to a different node.
		/// </summary>
		private SVNode _parent;
		#endregion

	}
}
