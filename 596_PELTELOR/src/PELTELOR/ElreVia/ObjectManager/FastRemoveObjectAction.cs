/*
 * Removes an object together with its whole subtree from a project as one undoable step, without
 * keeping copies of the removed objects' contents. The constructor walks the subtree once and
 * records each object's guid, parent info and name in an entry array, child before parent, whose
 * last element is always the root that was asked for. Redo then calls ObjectManager.DoRemoveObject
 * twice per entry: one full pass with the final argument true, then one with false, each pass
 * handling the descendants before the root. Description and the value Redo returns both come from
 * the root entry.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core; //Resources
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
    internal class FastRemoveObjectAction : IUndoableAction
    {
        /// <summary>
        /// The ObjectManager instance
        /// </summary>
        private readonly ObjectManager _objectMgr;

        private readonly int _projectHandle;
        /// <summary>
        /// Postfix order from CollectObjectsToDelete, with descendants first and the root last;
        /// never empty, because the root is always added.
        /// </summary>
        private readonly FastRemoveObjectActionEntry[] _entries;
        /// <summary>
        /// Passed to DoRemoveObject only for the root entry; every other entry is removed with
        /// false.
        /// </summary>
        private readonly bool _checkParentRelationships;

        public FastRemoveObjectAction(ObjectManager objectMgr, int projectHandle, Guid objectGuid, bool checkParentRelationships)
        {
            _objectMgr = objectMgr ?? throw new ArgumentNullException("objectMgr");

            _projectHandle = projectHandle;
            _checkParentRelationships = checkParentRelationships;

            LList<Guid> listToDelete = new LList<Guid>();
            CollectObjectsToDelete(_projectHandle, objectGuid, listToDelete);

            _entries = new FastRemoveObjectActionEntry[listToDelete.Count];
            for (int i = 0; i < listToDelete.Count; i++)
            {
                IMetaObjectStub obj = objectMgr.GetMetaObjectStub(_projectHandle, listToDelete[i]);
                Debug.Assert(obj != null);

                IParentInfo parentInfo = objectMgr.CreateParentInfo(_projectHandle, listToDelete[i]);

                // Names are captured now, while the objects still exist, so Description can still
                // name the root after Redo has removed it.
                string stName = obj.Name;

                _entries[i] = new FastRemoveObjectActionEntry(
                    listToDelete[i],
                    parentInfo,
                    stName
                    );
            }
            Debug.Assert(_entries.Length != 0);
        }

        public string Description
        {
            get
            {
                Debug.Assert(_entries.Length != 0);
                return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RemoveObjectAction"), _entries[_entries.Length - 1].Name);
            }
        }

        public object Undo()
        {
            return null;
        }

        public object Redo()
        {
            Debug.Assert(_entries.Length != 0);
            //remove each object (recreate the case when the user deletes the whole object tree
            // at once, e.g. copied device).
            //this must be done similarly to the way it is done by the UserCommands.DeleteObject
            //i.e. remove the folder last in order not to delete nested non parent folder objects.
            int projectHandle = _projectHandle;
            // Every removal call gets the root's guid as its second argument, whichever entry it
            // removes.
            Guid objectGuid = _entries[_entries.Length - 1].ObjectGuid;
            for (int i = 0; i < _entries.Length - 1; i++)
            {
                _objectMgr.DoRemoveObject(
                    projectHandle,
                    objectGuid,
                    _projectHandle,
                    _entries[i].ObjectGuid,
                    false,
                    true);

            }
            // In each pass the root is removed after all of its descendants, and this is the only
            // call that honours _checkParentRelationships.
            _objectMgr.DoRemoveObject(
                projectHandle,
                objectGuid,
                _projectHandle,
                _entries[_entries.Length - 1].ObjectGuid,
                _checkParentRelationships,
                true);

            // The second pass uses the same order with the final argument false, and starts only
            // after the first pass has handled every entry.
            for (int i = 0; i < _entries.Length - 1; i++)
            {
                _objectMgr.DoRemoveObject(
                    projectHandle,
                    objectGuid,
                    _projectHandle,
                    _entries[i].ObjectGuid,
                    false,
                    false);

            }
            _objectMgr.DoRemoveObject(
                projectHandle,
                objectGuid,
                _projectHandle,
                _entries[_entries.Length - 1].ObjectGuid,
                _checkParentRelationships,
                false);
            // Returns the ObjectGuid of the root's parent info, captured in the constructor.
            return _entries[_entries.Length - 1].ParentInfo.ObjectGuid;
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

            IMetaObjectStub obj = _objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            Debug.Assert(obj != null);
            Guid[] guids = obj.SubObjectGuids;
            Debug.Assert(guids != null);
            // Siblings are sorted with IndexComparerForObjectGuids before recursing. For a root R
            // with children A (holding A1) and B, sorted as A then B, the list becomes A1, A, B,
            // R.
            Array.Sort(guids, new IndexComparerForObjectGuids(_objectMgr, _projectHandle, true));

            foreach (Guid g in guids)
            {
                CollectObjectsToDelete(nProjectHandle, g, listToFill);
            }

            listToFill.Add(objectGuid);
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }
    }
}
