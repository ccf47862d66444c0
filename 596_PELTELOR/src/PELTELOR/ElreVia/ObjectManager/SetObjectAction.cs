/*
 * Replaces the content of one project object with a given new object as an undoable action. The
 * constructor only stores the new object. The first Redo clones the current content into
 * _oldObject and installs a clone of _newObject, and Undo does the reverse, so each call fills one
 * snapshot field and clears the other. Both directions save the open editors first and finish with
 * DoSetObject, and an optional handler can veto Undo through CheckUndo.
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
	/// <summary>
	/// Sets the object instance.
	/// </summary>
	internal class SetObjectAction : AbstractMemoryOptimizableUndoableAction, IUndoableAction2
	{
        /// <summary>
        /// The ObjectManager instance
        /// </summary>
        private readonly ObjectManager _objectMgr;

        private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private SwappedObject _oldObject;
		private SwappedObject _newObject;
		/// <summary>
		/// Optional; null means CheckUndo never blocks.
		/// </summary>
		private readonly UndoSetObjectNotificationHandler _undoNotificationHandler;

		public SetObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, IObject newObject, UndoSetObjectNotificationHandler undoNotificationHandler)
		{
			if (newObject == null) throw new ArgumentNullException(nameof(newObject));
			if (objectMgr == null) throw new ArgumentNullException(nameof(objectMgr));

			_objectMgr = objectMgr;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			SwappedObject.Set(ref _newObject, newObject);
			_undoNotificationHandler = undoNotificationHandler;
		}

		public override string Description
		{
			get
			{
				// The name is read from the project on each call.
				return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "SetObjectAction"), _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name);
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
				SwappedObject.Set(ref _newObject, (IObject)((ICloneable)obj.Object).Clone());

				((MetaObject)obj).ReplaceObject((IObject)((ICloneable)_oldObject.GetObject()).Clone());
				_oldObject = null;
			}
			finally
			{
				if (obj != null)
					_objectMgr.DoSetObject(obj);
			}
			//close editors with same guids, update the other views (like ObjectManagers folders)
			return _objectGuid;
		}

		protected override object DoRedo()
		{
			// This holds because the constructor sets _newObject and each Undo refills it, so Redo
			// must follow either construction or an Undo.
			Debug.Assert(_newObject != null);
            IMetaObject obj = null;
			try
			{
				SaveEditors();

				obj = _objectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				Debug.Assert(obj != null);
				SwappedObject.Set(ref _oldObject, (IObject)((ICloneable)obj.Object).Clone());

				((MetaObject)obj).ReplaceObject((IObject)((ICloneable)_newObject.GetObject()).Clone());
				_newObject = null;
				//close editors with same guids, update the other views (like ObjectManagers folders)

			}
			finally
			{
				// Called for any object fetched with GetObjectToModify, even if the replacement
				// threw.
				if (obj != null)
					_objectMgr.DoSetObject(obj);
			}
			return _objectGuid;
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		private void SaveEditors()
		{
			IEditor[] oEditors = APEnvironment.Engine.EditorManager.GetEditors(_nProjectHandle, _objectGuid);
			Debug.Assert(oEditors != null);
			foreach (IEditor editor in oEditors)
				editor.Save(true);
		}

		public bool CheckUndo()
		{
			// With no handler Undo is always allowed; otherwise the handler decides from the
			// project handle and object guid.
			return _undoNotificationHandler == null || _undoNotificationHandler.Invoke(_nProjectHandle, _objectGuid);
		}

		public bool CheckRedo()
		{
			return true;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if (_oldObject != null)
				yield return _oldObject;
			if (_newObject != null)
				yield return _newObject;
		}

		protected override void Dispose(bool disposing)
		{
			Common.DisposeAndReset(ref _oldObject);
			Common.DisposeAndReset(ref _newObject);
		}
	}
}
