/*
 * Applies an IObjectMerger to a target object as an undoable action, then swaps object contents
 * for later undo and redo. The first Redo clones the target into _oldObject and then runs the
 * merger with the stored source object. Undo and every later Redo instead save the open editors,
 * clone the current contents into the opposite snapshot field, put the other snapshot into the
 * object with ReplaceObject and clear that field. After each Undo or Redo, exactly one of
 * _oldObject and _newObject is set. The snapshots live in SwappedObject wrappers, which the
 * memory-optimizing base class reaches through GetSwappedObjects.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.ObjectManager.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core; //Resources

namespace PELTELOR.ElreVia.ObjectManager
{
	internal class MergeObjectAction : AbstractMemoryOptimizableUndoableAction
	{
        /// <summary>
        /// The ObjectManager instance
        /// </summary>
        private readonly ObjectManager _objectMgr;

        private readonly IObjectMerger _merger;
		/// <summary>
		/// Source object handed to the merger on the first Redo; it is only released by Dispose.
		/// </summary>
		private SwappedObject _sourceObject;
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private SwappedObject _oldObject;
		private SwappedObject _newObject;

		public MergeObjectAction(ObjectManager objectMgr, IObjectMerger merger, IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid)
		{
			if (sourceObject == null)
				throw new ArgumentNullException("sourceObject");
			if (objectMgr == null)
				throw new ArgumentNullException("objectMgr");
			if (merger == null)
				throw new ArgumentNullException("merger");

			_objectMgr = objectMgr;
			_merger = merger;
			SwappedObject.Set(ref _sourceObject, sourceObject);
			_nProjectHandle = nTargetProjectHandle;
			_objectGuid = targetObjectGuid;
		}

		public override string Description
		{
			get
			{
				// The name is looked up from the project each time Description is read, not
				// stored.
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "MergeObjectAction"), _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name);
			}
		}

		protected override object DoUndo()
		{
			Debug.Assert(_oldObject != null);
            IMetaObject obj = null;
			try
			{
				SaveEditors();

				obj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				Debug.Assert(obj != null);
				// Snapshot of the merged state, which the next Redo restores instead of running
				// the merger again.
				SwappedObject.Set(ref _newObject, (IObject)((ICloneable)obj.Object).Clone());

				((MetaObject)obj).ReplaceObject(_oldObject.GetObject());
				_oldObject = null;
			}
			finally
			{
				// Runs whenever GetObjectToModify returned an object, even if cloning or
				// ReplaceObject threw.
				if (obj != null)
					_objectMgr.DoSetObject(obj);//redo calls DoSetObject, do the same in Undo
			}
			//close editors with same guids, update the other views (like ObjectManagers folders)
			return _objectGuid;
		}

		protected override object DoRedo()
		{
            IMetaObject obj = null;
            // _newObject is null before the first Redo, while each later Redo follows an Undo that
            // filled it.
            if (_newObject == null) //1. redo
            {
                obj = _objectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                Debug.Assert(obj != null);
                SwappedObject.Set(ref _oldObject, (IObject)((ICloneable)obj.Object).Clone());

                // Unlike the restore branch, this one calls neither SaveEditors nor DoSetObject;
                // only the merger acts on the target.
                _merger.Merge(_sourceObject.GetObject(), _nProjectHandle, _objectGuid);
            }
            else //2. redo
			{
                try
                {
                    SaveEditors();

                    obj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                    Debug.Assert(obj != null);
                    SwappedObject.Set(ref _oldObject, (IObject)((ICloneable)obj.Object).Clone());

                    ((MetaObject)obj).ReplaceObject(_newObject.GetObject());

                    _newObject = null;
                    //close editors with same guids, update the other views (like ObjectManagers folders)
                }
                finally
                {
                    if (obj != null)
                        _objectMgr.DoSetObject(obj);//undo calls DoSetObject, do the same in Redo
                }
            }
			return _objectGuid;
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		private void SaveEditors()
		{
			// Calls Save(true) on every editor open on the target, before its contents are cloned
			// and replaced.
			IEditor[] oEditors = APEnvironment.Engine.EditorManager.GetEditors(_nProjectHandle, _objectGuid);
			Debug.Assert(oEditors != null);
			foreach (IEditor editor in oEditors)
				editor.Save(true);
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if (_sourceObject != null)
				yield return _sourceObject;
			if (_oldObject != null)
				yield return _oldObject;
			if (_newObject != null)
				yield return _newObject;
		}

		protected override void Dispose(bool disposing)
		{
			Common.DisposeAndReset(ref _sourceObject);
			Common.DisposeAndReset(ref _oldObject);
			Common.DisposeAndReset(ref _newObject);
		}
	}
}
