/*
 * Changes the folder that one object is assigned to in one structured view, as an undoable action
 * over its SVFoldersProperty. The constructor reads the current folder guid through Get, and Undo
 * and Redo both go through Set with the old or the new guid. The action has an empty description
 * and never merges.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectManager
{
    /// <summary>
    /// Sets <see cref="SVFoldersProperty"/> folder guids.
    /// </summary>
    internal class SetSVFoldersPropertyGuidAction : IUndoableAction
    {
        /// <summary>
        /// The ObjectManager instance
        /// </summary>
        private readonly ObjectManager _objectMgr;

        private readonly int _nProjectHandle;
        private readonly Guid _objectGuid;
        private readonly Guid _structuredViewGuid;
        private readonly Guid _oldFolderGuid;
        private readonly Guid _newFolderGuid;

        public SetSVFoldersPropertyGuidAction(
            ObjectManager objectMgr, 
            int nProjectHandle, 
            Guid objectGuid, 
            Guid structuredViewGuid, 
            Guid folderGuid)
        {
            _objectMgr = objectMgr ?? throw new ArgumentNullException(nameof(objectMgr));

            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _structuredViewGuid = structuredViewGuid;
            _newFolderGuid = folderGuid;

            // Read before any change; Guid.Empty when the object has no SVFoldersProperty.
            _oldFolderGuid = Get();
        }

        public string Description => string.Empty;

        public object Undo()
        {
            Set(_oldFolderGuid);
            return _objectGuid;
        }

     
        public object Redo()
        {
            Set(_newFolderGuid);
            return _objectGuid;
        }

        public bool Merge(IUndoableAction action)
        {
            return false;
        }

       

        private void Set(Guid guid)
        {
            IMetaObject obj = null;
            try
            {
                obj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                Debug.Assert(obj != null);

                SVFoldersProperty p = obj.GetProperty(SVFoldersProperty.TypeGuid) as SVFoldersProperty;
                // An object without the property gets a fresh one, which is attached only if
                // SetParentObject below returns true.
                if (p == null)
                    p = new SVFoldersProperty();

                // When SetParentObject returns false, the whole SVFoldersProperty is removed from
                // the object instead of stored.
                if (p.SetParentObject(_structuredViewGuid, guid))
                    obj.AddProperty(p);
                else
                    obj.RemoveProperty(SVFoldersProperty.TypeGuid);
            }
            finally
            {
                // Runs whenever the object was fetched for modification, even if updating the
                // property threw.
                if (obj != null)
                    _objectMgr.DoSetObject(obj); //redo calls DoSetObject, do the same in Undo
            }
            
        }

        private Guid Get()
        {
            IMetaObject obj = _objectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            Debug.Assert(obj != null);
            SVFoldersProperty p = obj.GetProperty(SVFoldersProperty.TypeGuid) as SVFoldersProperty;
            return p?.GetParentObject(_structuredViewGuid) ?? Guid.Empty;
        }


    }
}
