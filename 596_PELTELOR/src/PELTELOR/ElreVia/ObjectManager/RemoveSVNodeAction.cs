/*
 * Removes a structured-view node and all nodes beneath it as an undoable action that keeps full
 * copies for restoring. The constructor collects the nodes' object guids child before parent,
 * walking the sorted children from last to first. It snapshots each object's content, properties,
 * parent info, name, index and folder flag into RemoveObjectActionEntry records. Redo removes
 * every entry in two passes and decides the parent-relationship checks from the structured view
 * captured at construction. Undo re-adds, in reverse order, only those objects that no longer
 * exist.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ObjectManager.Utilities;


namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Remove a SVNode from the project.
	/// </summary>
	internal class RemoveSVNodeAction : AbstractMemoryOptimizableUndoableAction
	{
        /// <summary>
        /// The ObjectManager instance
        /// </summary>
        private readonly ObjectManager _objectMgr;

		private readonly int _nProjectHandle;
		private RemoveObjectActionEntry[] _entries;
		/// <summary>
		/// Structured view the node belonged to; Redo asks each entry's parent info for its folder
		/// in this view.
		/// </summary>
		private readonly Guid _structuredViewGuid;

		public RemoveSVNodeAction(ObjectManager objectMgr, ISVNode svNode)
		{
			if (svNode == null)
				throw new ArgumentNullException("svNode");
			if (objectMgr == null)
				throw new ArgumentNullException("objectMgr");
            _objectMgr = objectMgr;

            _nProjectHandle = svNode.ProjectHandle;
			_structuredViewGuid = svNode.StructuredView.StructuredViewGuid;

			LList<Guid> listToDelete = new LList<Guid>();
			CollectObjectsToDelete(svNode, listToDelete);

			_entries = new RemoveObjectActionEntry[listToDelete.Count];
			
			for (int i = 0; i < listToDelete.Count; i++)
			{
				IMetaObject obj = _objectMgr.GetObjectToRead(svNode.ProjectHandle, listToDelete[i]);
				Debug.Assert(obj != null);

				IObject oObj = (IObject)((ICloneable)obj.Object).Clone();
				IObjectProperty[] oProperties = obj.Properties;
				Debug.Assert(oProperties != null);
				IObjectProperty[] oClonedProperties = new IObjectProperty[oProperties.Length];

				for (int j = 0; j < oProperties.Length; j++)
				{
					oClonedProperties[j] = (IObjectProperty)((ICloneable)oProperties[j]).Clone();
				}

				IParentInfo parentInfo = objectMgr.CreateParentInfo(svNode.ProjectHandle, listToDelete[i]);

				string stName = obj.Name;
				int nIndex = obj.Index;
				SwappedObject safeObj = null;
				SwappedObject.Set(ref safeObj, oObj);
				
				_entries[i] = new RemoveObjectActionEntry(
					listToDelete[i],
					parentInfo,
					safeObj,
					oClonedProperties,
					stName,
					nIndex,
					oObj is IFolderObject
					);
			}
			Debug.Assert(_entries.Length != 0);
		}

		public override string Description
		{
			get
			{
				Debug.Assert(_entries.Length != 0);
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemoveObjectAction"), _entries[_entries.Length - 1].Name);
			}
		}

		protected override object DoUndo()
		{
			Debug.Assert(_entries.Length != 0);
			for (int i = _entries.Length - 1; i >= 0;  i--)
			{
				// Objects still present in the project are skipped, so only those that were
				// removed are added back.
				if (!_objectMgr.ExistsObject(_nProjectHandle, _entries[i].ObjectGuid))
				{
					AddObjectParameter param = new AddObjectParameter(
						_nProjectHandle,
						_entries[i].ParentInfo,
						_entries[i].ObjectGuid,
						_entries[i].Name,
						_entries[i].Index,
						true
						);

					_objectMgr.DoAddObject(
						param, 
						_entries[i].Object.GetObject(), 
						_entries[i].Properties, 
						null,
						out _,
						out _
					);
				}
			}
			return _entries[_entries.Length - 1].ObjectGuid;
		}

		protected override object DoRedo()
		{
			Debug.Assert(_entries.Length != 0);
			int nProjectHandle = _nProjectHandle;
			Guid guid = _entries[_entries.Length - 1].ObjectGuid;
			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
			Debug.Assert(stub != null);
			// The root's type decides whether children inside it need a parent check; for a
			// non-folder root, no child gets one.
			bool bIsFolder = Typeof.IFolderObject.IsAssignableFrom(stub.ObjectType);

			for (int i = 0; i < _entries.Length - 1; i++)
			{
				bool bCheckParent = false;
				// For a folder root, a child is checked only when its folder in this structured
				// view is the root itself, i.e. a direct member. Entries in other folders, or with
				// no parent info, pass false.
				if (bIsFolder 
					&& _entries[i].ParentInfo != null
					&& (_entries[i].ParentInfo.GetFolderObjectGuid(_structuredViewGuid) == guid))
					bCheckParent = true;
				_objectMgr.DoRemoveObject(
					nProjectHandle,
					guid,
					_nProjectHandle,
					_entries[i].ObjectGuid,
					bCheckParent,
					true);

			}
			// The root is always removed last and always with the parent check, whatever its type.
			_objectMgr.DoRemoveObject(
				nProjectHandle,
				guid,
				_nProjectHandle,
				_entries[_entries.Length - 1].ObjectGuid,
				true,
				true);

			LDictionary<Guid, object> safeMap = new LDictionary<Guid, object>();
			foreach (RemoveObjectActionEntry e in _entries)
			{
				safeMap[e.ObjectGuid] = null;
			}

			// The second pass runs with all entry guids registered through SetObjectsToBeDeleted.
			// The finally block clears the registration after the return value is computed, or
			// when a removal throws.
			_objectMgr.SetObjectsToBeDeleted(safeMap);

			try
			{
				for (int i = 0; i < _entries.Length - 1; i++)
				{
					// In this pass no child asks for the parent check, unlike in the first pass.
					_objectMgr.DoRemoveObject(
						nProjectHandle,
						guid,
						_nProjectHandle,
						_entries[i].ObjectGuid,
						false,
						false);

				}
				_objectMgr.DoRemoveObject(
					nProjectHandle,
					guid,
					_nProjectHandle,
					_entries[_entries.Length - 1].ObjectGuid,
					true,
					false);
				// Returns the ObjectGuid of the root's parent info.
				return _entries[_entries.Length - 1].ParentInfo.ObjectGuid;
			}
			finally
			{
				_objectMgr.SetObjectsToBeDeleted(null);
			}
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		private void CollectObjectsToDelete(ISVNode node, LList<Guid> listToFill)
		{
			Debug.Assert(node != null);
			Debug.Assert(listToFill != null);

			SortedSVNodeListAdapter nodes = new SortedSVNodeListAdapter(node.Children);
			// Children are visited from the last sorted position to the first, so with sorted
			// children X, Y the list reads Y's subtree, X's subtree, then the node.
			for (int i = nodes.Count - 1; i >= 0; i--)
				CollectObjectsToDelete(nodes[i], listToFill);

			listToFill.Add(node.ObjectGuid);
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if (_entries != null)
			{
				foreach (var entry in _entries)
				{
					foreach (var obj in entry.GetSwappedObjects())
					{
						yield return obj;
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (_entries != null)
			{
				foreach (var entry in _entries)
				{
					entry.Dispose();
				}

				_entries = null;
			}
		} 
	}
}
