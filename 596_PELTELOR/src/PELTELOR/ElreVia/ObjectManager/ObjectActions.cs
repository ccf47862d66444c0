// Written from their callers (the object manager and the project structure of this part): the undoable actions
// that add, rename and move objects, the addition of several objects at once, the adding of virtual nodes with
// their children, and the storing of an object that an undo or redo step changed.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManager.Utilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ObjectManager
{
	public partial class ObjectManager
	{
		/// <summary>Stores an object that an undo or redo step changed, with a new time stamp.</summary>
		internal void DoSetObject(IMetaObject metaObject)
		{
			DoSetObject(metaObject, true, -1, null);
		}

		/// <summary>Removes the object (and what hangs below it) as a removal from the project would: the checks first, then the removal.</summary>
		internal void DoRemoveAddedObject(int nProjectHandle, Guid objectGuid)
		{
			DoRemoveObject(nProjectHandle, objectGuid, nProjectHandle, objectGuid, false, true);
			DoRemoveObject(nProjectHandle, objectGuid, nProjectHandle, objectGuid, false, false);
		}
	}

	internal partial class ProjectStructure
	{
		/// <summary>Collects the virtual node and its children, parents before children, for one addition.</summary>
		private void AddMultipleRecursively<TVirtualPSNode>(LList<SVMultipleAdditionData<TVirtualPSNode>> additionData,
			SVMultipleAdditionData<TVirtualPSNode> parent, IPSNode parentNode, TVirtualPSNode node,
			ObjectAdditionProgressHandler<TVirtualPSNode> additionHandler, bool setPastedObject, ActionContext context)
			where TVirtualPSNode : IVirtualPSNode
		{
			StructuredView structuredView = parent != null ? parent.StructuredView : GetStructuredView(node.ObjectType);
			SVNode parentSVNode = parent == null && parentNode != null ? (SVNode)structuredView.GetNode(parentNode.ObjectGuid) : null;
			IVirtualPSNode2 content = node as IVirtualPSNode2;
			var data = new SVMultipleAdditionData<TVirtualPSNode>(parent, node.ObjectGuid, node.Name, node.ObjectType,
				() => content?.GetObject(), () => content?.GetProperties() ?? new IObjectProperty[0], parentSVNode, -1,
				structuredView, node, additionHandler, setPastedObject, context);
			additionData.Add(data);
			foreach (IVirtualPSNode child in node.ChildNodes ?? Enumerable.Empty<IVirtualPSNode>())
				AddMultipleRecursively(additionData, data, null, (TVirtualPSNode)child, additionHandler, setPastedObject, context);
		}
	}

	/// <summary>Adds one object; undo removes it again (or gives a merge target its former object back).</summary>
	internal class AddObjectAction : AbstractMemoryOptimizableUndoableAction
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly ParentInfo _parentInfo;
		private readonly string _stName;
		private readonly int _nIndex;
		private readonly bool _bNoChecks;
		private readonly IPastedObject _pastedObject;
		private Guid _objectGuid;
		private SwappedObject _object;
		private IObjectProperty[] _properties;
		private SwappedObject _mergeTargetOriginal;

		public AddObjectAction(ObjectManager objectMgr, int nProjectHandle, ParentInfo parentInfo, Guid objectGuid, IObject obj,
			string stName, int nIndex, bool bNoChecks, IPastedObject pastedObject)
		{
			_objectMgr = objectMgr ?? throw new ArgumentNullException(nameof(objectMgr));
			if (obj == null)
				throw new ArgumentNullException(nameof(obj));
			_nProjectHandle = nProjectHandle;
			_parentInfo = parentInfo;
			_objectGuid = objectGuid;
			_stName = stName;
			_nIndex = nIndex;
			_bNoChecks = bNoChecks;
			_pastedObject = pastedObject;
			SwappedObject.Set(ref _object, obj);
		}

		/// <summary>The object the new one was merged into; Guid.Empty where it was added.</summary>
		public Guid MergeTarget { get; private set; }

		public override string Description
		{
			get { return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "AddObjectAction"), _stName); }
		}

		protected override object DoRedo()
		{
			// The first run adds the object handed in; a redo adds a copy of it as it was when undone.
			IObject obj = _object.GetObject();
			AddObjectParameter p = new AddObjectParameter(_nProjectHandle, _parentInfo, _objectGuid, _stName, _nIndex, _bNoChecks);
			Guid newObjectGuid = _objectMgr.DoAddObject(p, obj, _properties, _pastedObject, out Guid mergeTarget, out IObject mergeTargetOriginal);
			MergeTarget = mergeTarget;
			if (mergeTarget != Guid.Empty)
			{
				SwappedObject.Set(ref _mergeTargetOriginal, mergeTargetOriginal);
				return mergeTarget;
			}
			_objectGuid = newObjectGuid;
			return newObjectGuid;
		}

		protected override object DoUndo()
		{
			if (MergeTarget != Guid.Empty)
			{
				IMetaObject target = _objectMgr.GetObjectToModify(_nProjectHandle, MergeTarget);
				((MetaObject)target).ReplaceObject(_mergeTargetOriginal.GetObject());
				_objectMgr.DoSetObject(target);
				return MergeTarget;
			}
			IMetaObject added = _objectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			SwappedObject.Set(ref _object, (IObject)((ICloneable)added.Object).Clone());
			_properties = added.Properties.Select(property => (IObjectProperty)((ICloneable)property).Clone()).ToArray();
			_objectMgr.DoRemoveAddedObject(_nProjectHandle, _objectGuid);
			return _parentInfo.ObjectGuid;
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			if (_object != null)
				yield return _object;
			if (_mergeTargetOriginal != null)
				yield return _mergeTargetOriginal;
		}

		protected override void Dispose(bool disposing)
		{
			Common.DisposeAndReset(ref _object);
			Common.DisposeAndReset(ref _mergeTargetOriginal);
		}
	}

	/// <summary>Renames an object; undo gives it its old name back.</summary>
	internal class RenameObjectAction : AbstractMemoryOptimizableUndoableAction
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly string _stOldName;
		private readonly string _stNewName;

		public RenameObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, string stNewName)
		{
			_objectMgr = objectMgr ?? throw new ArgumentNullException(nameof(objectMgr));
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_stOldName = objectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).Name;
			_stNewName = stNewName;
		}

		public override string Description
		{
			get { return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "RenameObjectAction"), _stOldName); }
		}

		protected override object DoRedo()
		{
			_objectMgr.DoRenameObject(_nProjectHandle, _objectGuid, _stNewName);
			return _objectGuid;
		}

		protected override object DoUndo()
		{
			_objectMgr.DoRenameObject(_nProjectHandle, _objectGuid, _stOldName);
			return _objectGuid;
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			yield break;
		}

		protected override void Dispose(bool disposing)
		{
		}
	}

	/// <summary>Moves an object below another parent; undo moves it back to its old parent and place.</summary>
	internal class MoveObjectAction : AbstractMemoryOptimizableUndoableAction
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly Guid _objectGuid;
		private readonly Guid _oldParentObjectGuid;
		private readonly int _nOldIndex;
		private readonly Guid _newParentObjectGuid;
		private readonly int _nNewIndex;

		public MoveObjectAction(ObjectManager objectMgr, int nProjectHandle, Guid objectGuid, Guid newParentObjectGuid, int nNewIndex)
		{
			_objectMgr = objectMgr ?? throw new ArgumentNullException(nameof(objectMgr));
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			IMetaObject metaObject = objectMgr.GetObjectToRead(nProjectHandle, objectGuid);
			_oldParentObjectGuid = metaObject.ParentObjectGuid;
			_nOldIndex = metaObject.Index;
			_newParentObjectGuid = newParentObjectGuid;
			_nNewIndex = nNewIndex;
		}

		public override string Description
		{
			get { return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "MoveObjectAction"), _objectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name); }
		}

		protected override object DoRedo()
		{
			_objectMgr.DoMoveObject(_nProjectHandle, _objectGuid, _newParentObjectGuid, _nNewIndex, false, false, out _, out _);
			return _objectGuid;
		}

		protected override object DoUndo()
		{
			// The object stood there before: the way back is not checked again.
			_objectMgr.DoMoveObject(_nProjectHandle, _objectGuid, _oldParentObjectGuid, _nOldIndex, true, false, out _, out _);
			return _objectGuid;
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			yield break;
		}

		protected override void Dispose(bool disposing)
		{
		}
	}

	/// <summary>
	/// Adds several objects in one step, parents before children: first all objects, then the child lists of
	/// their parents, then the events of each; every object hears what became of it. Undo removes the added
	/// objects again, children first.
	/// </summary>
	internal class AddMultipleObjectsAction<TMultipleAdditionData> : AbstractMemoryOptimizableUndoableAction
		where TMultipleAdditionData : IMultipleAdditionData
	{
		private readonly ObjectManager _objectMgr;
		private readonly int _nProjectHandle;
		private readonly ICollection<TMultipleAdditionData> _data;
		private readonly LList<Guid> _addedObjectGuids = new LList<Guid>();

		public AddMultipleObjectsAction(ObjectManager objectMgr, int nProjectHandle, ICollection<TMultipleAdditionData> data)
		{
			_objectMgr = objectMgr ?? throw new ArgumentNullException(nameof(objectMgr));
			_nProjectHandle = nProjectHandle;
			_data = data ?? throw new ArgumentNullException(nameof(data));
		}

		public override string Description
		{
			get { return string.Format(APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "AddObjectAction"), string.Join(", ", _data.Select(d => d.Name))); }
		}

		protected override object DoRedo()
		{
			_addedObjectGuids.Clear();
			var added = new LList<KeyValuePair<TMultipleAdditionData, Guid>>();
			foreach (TMultipleAdditionData data in _data)
			{
				try
				{
					IObjectProperty[] properties = data.GetProperties();
					Guid newObjectGuid = _objectMgr.DoAddObjectWithoutOnObjectAdded(_nProjectHandle, data.GetParentInfo(), data.ExpectedGuid,
						data.GetObject(), data.Name, data.Index, false, properties, data.PastedObject, out Guid mergeTarget, out _);
					if (mergeTarget != Guid.Empty)
					{
						data.WasMerged(mergeTarget);
						continue;
					}
					_addedObjectGuids.Add(newObjectGuid);
					added.Add(new KeyValuePair<TMultipleAdditionData, Guid>(data, newObjectGuid));
					data.WasAdded(newObjectGuid);
				}
				catch (Exception ex)
				{
					data.ExceptionDuringAddition(ex);
				}
			}
			var events = new LList<KeyValuePair<ObjectAddedEventArgs, int>>();
			foreach (var entry in added)
			{
				IObjectProperty[] properties = entry.Key.GetProperties();
				ObjectAddedEventArgs e = _objectMgr.DoAddObjectHandleChildAttition(_nProjectHandle, entry.Key.Index, entry.Key.PastedObject,
					Guid.Empty, entry.Value, properties != null && properties.Any(), out int nEventIndex);
				events.Add(new KeyValuePair<ObjectAddedEventArgs, int>(e, nEventIndex));
				entry.Key.ChildrenAdded();
			}
			for (int i = 0; i < added.Count; i++)
			{
				added[i].Key.Loaded();
				try
				{
					if (events[i].Key != null)
						_objectMgr.DoAddObjectCallOnObjectAdded(events[i].Key, events[i].Value);
				}
				catch (Exception ex)
				{
					added[i].Key.ExceptionDuringEvent(ex);
				}
				added[i].Key.EventsCalled();
			}
			return _addedObjectGuids.Count > 0 ? _addedObjectGuids[0] : Guid.Empty;
		}

		protected override object DoUndo()
		{
			for (int i = _addedObjectGuids.Count - 1; i >= 0; i--)
			{
				if (_objectMgr.ExistsObject(_nProjectHandle, _addedObjectGuids[i]))
					_objectMgr.DoRemoveAddedObject(_nProjectHandle, _addedObjectGuids[i]);
			}
			return Guid.Empty;
		}

		protected override bool DoMerge(IUndoableAction action)
		{
			return false;
		}

		protected override IEnumerable<SwappedObject> GetSwappedObjects()
		{
			yield break;
		}

		protected override void Dispose(bool disposing)
		{
		}
	}
}
