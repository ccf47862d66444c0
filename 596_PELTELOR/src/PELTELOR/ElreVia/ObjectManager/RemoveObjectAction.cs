/*
 * Removes an object and every descendant found in the project structure as an undoable action that
 * keeps full copies for restoring. The constructor lists the subtree child before parent. For each
 * object it stores a clone of its content and of every property, its parent info, name and index,
 * and whether it is a folder, in RemoveObjectActionEntry records. Redo removes the entries in two
 * passes over that list, the second one wrapped in SetObjectsToBeDeleted. Undo re-adds them in
 * reverse order so parents exist before their children. The entries own the swapped copies and are
 * disposed with the action.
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
	/// Remove an object from the project.
	/// </summary>
	internal class RemoveObjectAction : AbstractMemoryOptimizableUndoableAction
	{
        /// <summary>
        /// The ObjectManager instance
        /// </summary>
        private readonly ObjectManager _objectMgr;

		private readonly int _nProjectHandle;
		/// <summary>
		/// Postfix list with the root as the last entry; never empty, because the root is always
		/// added.
		/// </summary>
		private RemoveObjectActionEntry[] _entries;
		private readonly bool _bCheckParentRelationships;

		public RemoveObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, bool bCheckParentRelationships)
		{
			if (objectMgr == null)
				throw new ArgumentNullException("objectMgr");
            _objectMgr = objectMgr;

            _nProjectHandle = nProjectHandle;
			_bCheckParentRelationships = bCheckParentRelationships;

			LList <Guid> listToDelete = new LList<Guid>();
			CollectObjectsToDelete(_nProjectHandle, objectGuid, listToDelete);

			_entries = new RemoveObjectActionEntry[listToDelete.Count];
			
			for (int i = 0; i < listToDelete.Count; i++)
			{
				IMetaObject obj = _objectMgr.GetObjectToRead(_nProjectHandle, listToDelete[i]);
				Debug.Assert(obj != null);

				// Content and properties are cloned here so Undo restores the state at
				// construction time rather than the live instances.
				IObject oObj = (IObject)((ICloneable)obj.Object).Clone();
				IObjectProperty[] oProperties = obj.Properties;
				Debug.Assert(oProperties != null);
				IObjectProperty[] oClonedProperties = new IObjectProperty[oProperties.Length];

				for (int j = 0; j < oProperties.Length; j++)
				{
					oClonedProperties[j] = (IObjectProperty)((ICloneable)oProperties[j]).Clone();
				}

				IParentInfo parentInfo = objectMgr.CreateParentInfo(_nProjectHandle, listToDelete[i]);

				string stName = obj.Name;
				int nIndex = obj.Index;
				SwappedObject safeObject = null;
				SwappedObject.Set(ref safeObject, oObj);
				
				_entries[i] = new RemoveObjectActionEntry(
					listToDelete[i],
					parentInfo,
					safeObject,
					oClonedProperties,
					stName,
					nIndex,
					oObj is IFolderObject
					);
			}
			Debug.Assert(_entries.Length != 0);
		}

		protected override object DoUndo()
		{
			Debug.Assert(_entries.Length != 0);
			// This reverses the postfix order: for a list A1, A, B, R the objects come back as R,
			// B, A, A1, each parent before its children.
			for (int i = _entries.Length - 1; i >= 0;  i--)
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
            return _entries[_entries.Length - 1].ObjectGuid;
		}

		protected override object DoRedo()
		{
			Debug.Assert(_entries.Length != 0);
			// Stays -1 when every entry is a folder, so in that case no call asks for a
			// parent-relationship check.
			int nLeafIndex = -1;
			//Find the leaf
			for (int i = _entries.Length - 1; i >= 0; i--)
			{
				// The scan starts at the root end, so the last non-folder in the list wins; for A1
				// (non-folder), A (folder), R (folder) that is index 0.
				if (!_entries[i].IsFolder)
				{
					nLeafIndex = i;
					break;
				}
			}

			//remove each object (recreate the case when the user deletes the whole object tree
			// at once, e.g. copied device).
			//this must be done similarly to the way it is done by the UserCommands.DeleteObject
			//i.e. remove the folder last in order not to delete nested non parent folder objects.

			for (int i = 0; i < _entries.Length; i++)
			{
				// The parent-relationship flag is set for at most the one leaf entry, and only
				// when the action was created with it; every call passes the root's guid.
				_objectMgr.DoRemoveObject(
					_nProjectHandle,
					_entries[_entries.Length - 1].ObjectGuid,
					_nProjectHandle,
					_entries[i].ObjectGuid,
					i == nLeafIndex && _bCheckParentRelationships,
					true);

			}

			LDictionary<Guid, object> safeMap = new LDictionary<Guid, object>();
			foreach (RemoveObjectActionEntry e in _entries)
			{
				safeMap[e.ObjectGuid] = null;
			}

			// The second pass runs with every entry guid registered through SetObjectsToBeDeleted.
			// The finally block resets the registration to null even if a removal throws.
			_objectMgr.SetObjectsToBeDeleted(safeMap);

			try
			{
				for (int i = 0; i < _entries.Length; i++)
				{
					_objectMgr.DoRemoveObject(
						_nProjectHandle,
						_entries[_entries.Length - 1].ObjectGuid,
						_nProjectHandle,
						_entries[i].ObjectGuid,
						i == nLeafIndex && _bCheckParentRelationships,
						false);
				}
			}
			finally
			{
				_objectMgr.SetObjectsToBeDeleted(null);
			}

			// Returns the ObjectGuid of the root's parent info.
			return _entries[_entries.Length - 1].ParentInfo.ObjectGuid;
		}

		public override string Description
		{
			get
			{
				Debug.Assert(_entries.Length != 0);
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemoveObjectAction"), _entries[_entries.Length - 1].Name);
			}
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		/// <summary>
		/// Collects object to delete in a postfix order (i.e. child first, then parent).
		/// </summary>
		/// <param name="nProjectHandle">Project handle of the object</param>
		/// <param name="objectGuid">Guid of the object</param>
		/// <param name="listToFill">list to fill</param>
		private void CollectObjectsToDelete(int nProjectHandle, Guid objectGuid, LList<Guid> listToFill)
		{
			Debug.Assert(listToFill != null);
			Debug.Assert(_objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid) != null);
			IPSNode nd = _objectMgr.GetProjectStructure(nProjectHandle).FindNode(objectGuid, true);
			// Children come from the project structure node, not from the object's stub.
			// ConvertAll yields a new array, so sorting it leaves the node's own array untouched.
			Guid[] guids = Array.ConvertAll(nd.GetNodes(), n => n.ObjectGuid);

			Debug.Assert(guids != null);
			Array.Sort(guids, new IndexComparerForObjectGuids(_objectMgr, _nProjectHandle, true));

			foreach (Guid g in guids)
			{
				CollectObjectsToDelete(nProjectHandle, g, listToFill);
			}

			listToFill.Add(objectGuid);
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			// The array is null after Dispose, and then nothing is yielded.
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
					// Each entry disposes its own swapped copy. Clearing the array afterwards
					// keeps a second Dispose from reaching them again.
					entry.Dispose();
				}

				_entries = null;
			}
		}
	}
}
