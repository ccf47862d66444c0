/*
 * Holds three helpers for moving tree nodes and objects around inside a structured view.
 * SortedSVNodeListAdapter takes a snapshot of nodes and reorders it so shallower levels come first
 * and siblings follow their index. PastedObject carries one pasted object's original and current
 * GUIDs, name and properties, and can remap GUIDs in place. SVMultipleAdditionData tracks one item
 * of a nested batch addition: it links to its parent item or parent node, works out where the
 * object should be attached, caches the object and its properties, and reports progress to an
 * upstream handler. It also exposes itself as a read-only IPastedObject.
 */
using System;
using System.Collections;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.ObjectManager
{
	/// <summary>
	/// Wraps each node with its level, sibling index and input position, then sorts the wrappers
	/// once in the constructor. Count, the indexer, RemoveAt and ToArrayList then work on that
	/// sorted order.
	/// </summary>
	internal class SortedSVNodeListAdapter
	{
		public SortedSVNodeListAdapter(IEnumerable<ISVNode> nodes)
			: this((IEnumerable)nodes)
		{
		}

		public SortedSVNodeListAdapter(IEnumerable nodes)
		{
			// A null sequence leaves the adapter empty rather than throwing.
			if (nodes == null)
				return;

			int nPos = 0;
			LDictionary<Guid, SVNodeAndPosition> sorting = new LDictionary<Guid, SVNodeAndPosition>();
			foreach (ISVNode node in nodes)
			{
				SVNodeAndPosition nap = new SVNodeAndPosition(node, nPos);
				_list.Add(nap);
				nPos++;

				// If two nodes share an ObjectGuid, both stay in _list but only the later one can
				// be found as a parent.
				sorting[node.ObjectGuid] = nap;
			}

			// Parent links are resolved only after every node is wrapped, so order in the input
			// does not matter; a node whose parent is not in the input keeps a null Parent
			// wrapper.
			foreach (SVNodeAndPosition nap in _list)
			{
				if (nap.Node.Parent != null)
				{
					SVNodeAndPosition parent;
					sorting.TryGetValue(nap.Node.Parent.ObjectGuid, out parent);
					if (parent != null)
						nap.Parent = parent;
				}
			}

			// Ordering comes from SVNodeAndPosition.CompareTo.
			_list.Sort();
		}

		/// <summary>
		/// Returns the nodes in sorted order, not in input order.
		/// </summary>
		public ArrayList ToArrayList()
		{
			ArrayList al = new ArrayList();
			foreach (SVNodeAndPosition nap in _list)
				al.Add(nap.Node);
			return al;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		public ISVNode this[int index]
		{
			get { return _list[index].Node; }
		}

		public void RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

		private readonly LList<SVNodeAndPosition> _list = new LList<SVNodeAndPosition>();

		#region SVNodeAndPosition class

		/// <summary>
		/// The sort key for one node. Position is the node's place in the input sequence and breaks
		/// ties between siblings that have no index. Parent points to the wrapper of the node's
		/// parent when that parent was also in the input.
		/// </summary>
		private class SVNodeAndPosition : IComparable<SVNodeAndPosition>
		{
			public ISVNode Node { get; private set; }
			public int Index { get; private set; }
			public int Level { get; private set; }
			public int Position { get; private set; }
			public SVNodeAndPosition Parent { get; set; }

			public SVNodeAndPosition(ISVNode node, int position)
			{
				Node = node;
				Index = node.Index;
				// Nodes that are not SVNode all count as level 0 and sort ahead of deeper SVNodes.
				Level = node is SVNode ? ((SVNode)node).Level : 0;
				Position = position;
			}

			/// <summary>
			/// Sorts by level first: level 1 against level 2 gives -1, so shallower nodes come
			/// first. Siblings with the same parent GUID sort by Index: 3 against 5 gives -2. A
			/// negative Index sorts ahead of any set index, and two negative indexes fall back to
			/// input position. Nodes with different parents are ordered by comparing their parent
			/// wrappers recursively, so children follow the order of their parents. A node without
			/// a parent wrapper sorts before one that has one. If both lack a parent wrapper, or
			/// the parents compare equal, the result is 0.
			/// </summary>
			public int CompareTo(SVNodeAndPosition other)
			{
				if (this == other) return 0;

				if (Level != other.Level)
				{
					return Level - other.Level;
				}

				// Parentless nodes map to Guid.Empty, so all top-level nodes on the same level are
				// treated as siblings.
				Guid parentGuid = Node.Parent != null ? Node.Parent.ObjectGuid : Guid.Empty;
				Guid otherParentGuid = other.Node.Parent != null ? other.Node.Parent.ObjectGuid : Guid.Empty;

				if (parentGuid == otherParentGuid)
				{
					if (Index < 0 && other.Index < 0) return Position - other.Position;
					if (Index < 0) return -1;
					if (other.Index < 0) return 1;
					return Index - other.Index;
				}
				else if (Parent != null && other.Parent != null)
				{
					int nParentResult = Parent.CompareTo(other.Parent);
					if (nParentResult != 0)
						return nParentResult;
				}
				else if (Parent == null && other.Parent != null)
				{
					return -1;
				}
				else if (Parent != null && other.Parent == null)
				{
					return 1;
				}
				return 0;
			}
		}
		#endregion
	}

	/// <summary>
	/// The Old GUIDs are captured once in the constructor, so later ReplaceGuid calls or
	/// ParentSVNodeGuid assignments change only the current values; OldObjectGuid and
	/// OldParentSVNodeGuid keep reporting the originals.
	/// </summary>
	internal class PastedObject : IPastedObject3
	{
		public PastedObject (Guid parentSVNodeGuid, Guid srcParentSVNodeGuid, int iSrcChildIndex, Guid objectGuid, IObject obj, string stName, IObjectProperty[] properties, ActionContext actionContext)
		{
			_parentSVNodeGuid = parentSVNodeGuid;
			_oldParentSVNodeGuid = _parentSVNodeGuid;
			_objectGuid = objectGuid;
			_oldObjectGuid = _objectGuid;
			_obj = obj;
			_stName = stName;
			_stNameNew = stName;
			_properties = properties;
			// -1 means no paste position has been assigned yet.
			_nPastePosition = -1;
			_srcParentSVNodeGuid = srcParentSVNodeGuid;
			_iSrcChildIndex = iSrcChildIndex;
			_actionContext = actionContext;
		}

		/// <summary>
		/// Remaps one GUID wherever this object refers to it. The parent GUID and the object GUID
		/// are each replaced on an exact match. In every SVFoldersProperty, each structured view's
		/// parent-object entry is also replaced when it matches. Example: with object GUID G1,
		/// ReplaceGuid(G1, G2) makes ObjectGuid G2 while OldObjectGuid stays G1.
		/// </summary>
		public void ReplaceGuid(Guid oldGuid, Guid newGuid)
		{
			if (_parentSVNodeGuid == oldGuid)
				_parentSVNodeGuid = newGuid;
			if (_objectGuid == oldGuid)
				_objectGuid = newGuid;

			// Only SVFoldersProperty instances are examined; other property types are left
			// untouched.
			foreach (SVFoldersProperty p in _properties.OfType<SVFoldersProperty>())
			{
				Guid[] a = p.StructuredViews;
				Debug.Assert(a != null);
				foreach (Guid g in a)
				{
					if (p.GetParentObject(g) == oldGuid)
						p.SetParentObject(g, newGuid);
				}
			}
		}

		#region IPastedObject2 Members
		public Guid OldParentSVNodeGuid { get { return _oldParentSVNodeGuid; } }
		public Guid ParentSVNodeGuid { get { return _parentSVNodeGuid; } set { _parentSVNodeGuid = value; } }
		public Guid OldObjectGuid { get { return _oldObjectGuid; } }
		public Guid ObjectGuid { get { return _objectGuid; } }
		public int PastePosition { get { return _nPastePosition; } set { _nPastePosition = value; } }
		public IObject Object { get { return _obj; } set { _obj = value; } }

		public string Name { get { return _stNameNew; } }
		public void ChangeName(string stNewName) { _stNameNew = stNewName; }

		public IObjectProperty[] Properties { get { return _properties; } }

		/// <summary>
		/// The comparison ignores case, so renaming "Foo" to "foo" does not count as a change.
		/// </summary>
		public bool NameChanged
		{
			get { int a = String.Compare(_stName, _stNameNew, true); return a != 0; }
		}

		public Guid SrcParentSVNodeGuid { get { return _srcParentSVNodeGuid; } }
		public int SrcChildIndex { get { return _iSrcChildIndex; } }

		/// <summary>
		/// Builds a new array without every property whose TypeGuid equals gdProperty; if none
		/// match, the array is replaced by an equal copy.
		/// </summary>
		public void RemoveProperty(Guid gdProperty)
		{
			LList<IObjectProperty> refList = new LList<IObjectProperty>();
			foreach (IObjectProperty prop in _properties)
			{
				if (gdProperty == TypeGuidAttribute.FromObject(prop).Guid)
					continue;
				refList.Add(prop);
			}
			_properties = refList.ToArray();
		}
		#endregion

		#region IPastedObject3 Members

		public ActionContext ActionContext
		{
			get { return _actionContext; }
		}

		#endregion

		#region Members
		private Guid _oldParentSVNodeGuid;
		private Guid _parentSVNodeGuid;
		private Guid _oldObjectGuid;
		private Guid _objectGuid;
		private IObject _obj;
		private readonly string _stName;
		private string _stNameNew;
		private IObjectProperty[] _properties;
		private int _nPastePosition;

		private Guid _srcParentSVNodeGuid;
		private readonly int _iSrcChildIndex;
		private readonly ActionContext _actionContext;
		#endregion
	}

	internal partial class SVMultipleAdditionData<TCallerContext> : IMultipleAdditionData, IPastedObject3, IPastedObject2, IPastedObject
	{
		/// <summary>
		/// The batch item this one is nested under. Only one of _parent and _parentNode is given at
		/// construction, as the constructor asserts.
		/// </summary>
		private readonly SVMultipleAdditionData<TCallerContext> _parent;
		private SVNode _parentNode;
		private readonly int _iIndex;
		private readonly int _iLevel;
		private readonly Guid _expectedGuid;

		private readonly string _name;
		private readonly Type _objectType;
		private readonly Func<IObject> _getObject;
		private readonly Func<IObjectProperty[]> _getProperties;
		private readonly IPastedObject _pastedObject;
		private readonly ActionContext _actionContext;

		/// <summary>
		/// Stays Guid.Empty until WasAdded or WasMerged records the GUID the object actually
		/// received.
		/// </summary>
		private Guid _newGuid;
		private bool _merged;
		private bool _added;

		private readonly StructuredView _structuredView;
		private readonly TCallerContext _callerContext;
		private readonly ObjectAdditionProgressHandler<TCallerContext> _upstreamHandler;
		private Exception _additionException;
		private LList<Exception> _eventExceptions;

		/// <summary>
		/// Caches filled on first access, so each factory delegate runs only once as long as it
		/// returns non-null.
		/// </summary>
		private IObject _cachedObject;
		private IObjectProperty[] _cachedProperties;

		/// <summary>
		/// Level is one more than the parent item's or parent node's level, and 0 when neither is
		/// given. With setPastedObject, PastedObject is callerContext if it implements
		/// IPastedObject, otherwise this item; without it, PastedObject is null.
		/// </summary>
		public SVMultipleAdditionData(SVMultipleAdditionData<TCallerContext> parent, Guid expectedGuid,
			string stName, Type objectType, Func<IObject> getObject, Func<IObjectProperty[]> getProperties, SVNode parentNode,
			int iIndex, StructuredView structuredView, TCallerContext callerContext,
			ObjectAdditionProgressHandler<TCallerContext> upstreamHandler, bool setPastedObject, ActionContext actionContext)
		{
			Debug.Assert(parent == null || parentNode == null);

			_parent = parent;

			if (parent != null)
				_iLevel = parent.Level + 1;
			else if (parentNode != null)
				_iLevel = parentNode.Level + 1;

			_parentNode = parentNode;
			_iIndex = iIndex;
			_expectedGuid = expectedGuid;
			_name = stName;
			_objectType = objectType;
			_getObject = getObject;
			_getProperties = getProperties;
			_pastedObject = (setPastedObject) ? callerContext as IPastedObject ?? this : null;
			_actionContext = actionContext;

			_structuredView = structuredView;
			_callerContext = callerContext;
			_upstreamHandler = upstreamHandler;
		}

		internal int Level
		{
			get { return _iLevel; }
		}

		internal TCallerContext CallerContext
		{
			get { return _callerContext; }
		}

		internal StructuredView StructuredView
		{
			get { return _structuredView; }
		}

		/// <summary>
		/// Turns a parent batch item into its tree node by looking up the parent's NewGuid in the
		/// structured view, so it must run only after the parent was added or merged. The node is
		/// stored in _parentNode. From then on, the getters that check _parentNode first use the
		/// resolved node, and HasSameParentAs compares the node too.
		/// </summary>
		internal ISVNode GetSVParentNode()
		{
			if (_parentNode == null && _parent != null)
			{
				Debug.Assert(_parent._newGuid != Guid.Empty);
				_parentNode = (SVNode) StructuredView.GetNode(_parent._newGuid);
				Debug.Assert(_parentNode != null);
			}

			return _parentNode;
		}

		/// <summary>
		/// Finds the node the object should hang under. If the parent item failed, an
		/// InvalidOperationException is thrown that wraps the parent's exception. A folder object
		/// gets Guid.Empty. Otherwise folder items and folder nodes are skipped going upward, and
		/// the first non-folder one supplies the GUID. Example: item C under folder item F under
		/// item P gives P's NewGuid. The finally block then records F's NewGuid as the folder for
		/// this structured view.
		/// </summary>
		public ParentInfo GetParentInfo()
		{
			ParentInfo retInfo = null;
			try
			{
				if (_parent != null && _parent.AdditionException != null)
				{
					throw new InvalidOperationException(string.Format(
						APEnvironment.Engine.ResourceManager.GetString(Typeof.Strings, "CannotAddObjectBecauseParentFailed"),
						_parent.AdditionException.Message), _parent.AdditionException);
				}

				if (Typeof.IFolderObject.IsAssignableFrom(_objectType))
				{
					retInfo = new ParentInfo(Guid.Empty);
					return retInfo;
				}

				SVMultipleAdditionData<TCallerContext> potentialParent = _parent;
				ISVNode potentialParentNode = _parentNode;

				// While climbing folder items, potentialParentNode takes each skipped item's
				// _parentNode, so the node walk below starts where the batch chain ends.
				while (potentialParent != null && Typeof.IFolderObject.IsAssignableFrom(potentialParent.ObjectType))
				{
					potentialParentNode = potentialParent._parentNode;
					potentialParent = potentialParent._parent;
				}

				Debug.Assert(potentialParent == null || !Typeof.IFolderObject.IsAssignableFrom(potentialParent.ObjectType));

				if (potentialParent != null)
				{
					retInfo = new ParentInfo(potentialParent._newGuid);
					return retInfo;
				}

				while (potentialParentNode != null && potentialParentNode.IsFolder)
				{
					potentialParentNode = potentialParentNode.Parent;
				}

				if (potentialParentNode != null)
				{
					retInfo = new ParentInfo(potentialParentNode.ObjectGuid);
					return retInfo;
				}

				retInfo = new ParentInfo(Guid.Empty);
				return retInfo;
			}
			finally
			{
				// Runs after a return as well as after a throw; after a throw retInfo is still
				// null, so nothing is recorded.
				if (retInfo != null && _parent != null && Typeof.IFolderObject.IsAssignableFrom(_parent.ObjectType))
				{
					retInfo.SetFolderObjectGuid(_structuredView.StructuredViewGuid, _parent.NewGuid);
				}
			}
		}

		public Guid ExpectedGuid
		{
			get { return _expectedGuid; }
		}

		public string Name
		{
			get { return _name; }
		}

		public Type ObjectType
		{
			get { return _objectType; }
		}

		/// <summary>
		/// A folder object is stamped with this structured view's GUID when first created, before
		/// anyone else sees it.
		/// </summary>
		public IObject GetObject()
		{
			if (_cachedObject == null)
			{
				_cachedObject = _getObject();

				if (_cachedObject is IFolderObject)
				{
					((IFolderObject2)_cachedObject).StructuredViewGuid = StructuredView.StructuredViewGuid;
				}
			}

			return _cachedObject;
		}

		public IObjectProperty[] GetProperties()
		{
			if (_cachedProperties == null)
				_cachedProperties = _getProperties();
			return _cachedProperties;
		}

		public IPastedObject PastedObject
		{
			get { return _pastedObject; }
		}

		public ActionContext ActionContext
		{
			get { return _actionContext; }
		}

		internal Guid NewGuid
		{
			get { return _newGuid; }
			private set { _newGuid = value; }
		}

		internal bool Merged
		{
			get { return _merged; }
			private set { _merged = value; }
		}

		internal bool Added
		{
			get { return _added; }
			private set { _added = value; }
		}

		/// <summary>
		/// Reports progress with the parent GUID, taken from the parent item's NewGuid, else the
		/// parent node's GUID, else Guid.Empty. Handler exceptions are collected through
		/// ExceptionDuringEvent instead of being propagated, so one failing handler does not stop
		/// the batch.
		/// </summary>
		private void CallUpstreamHandler(ObjectAdditionProgressType type)
		{
			if (_upstreamHandler != null)
			{
				try
				{
					_upstreamHandler(CallerContext, _parent != null ? _parent._newGuid : (_parentNode != null ? _parentNode.ObjectGuid : Guid.Empty), NewGuid, type);
				}
				catch (Exception ex)
				{
					ExceptionDuringEvent(ex);
				}
			}
		}

		/// <summary>
		/// Added and Merged are set as a pair so they never both hold; NewGuid is set before the
		/// handler runs, so the handler sees it.
		/// </summary>
		public void WasAdded(Guid actualGuid)
		{
			Debug.Assert(actualGuid != Guid.Empty);
			Added = true;
			Merged = false;
			NewGuid = actualGuid;
			CallUpstreamHandler(ObjectAdditionProgressType.Added);
		}

		public void WasMerged(Guid mergeTarget)
		{
			Debug.Assert(mergeTarget != Guid.Empty);
			Added = false;
			Merged = true;
			NewGuid = mergeTarget;
			CallUpstreamHandler(ObjectAdditionProgressType.Merged);
		}

		public void ChildrenAdded()
		{
			CallUpstreamHandler(ObjectAdditionProgressType.ChildrenAdded);
		}

		public void Loaded()
		{
			CallUpstreamHandler(ObjectAdditionProgressType.Loaded);
		}

		/// <summary>
		/// Expected at most once per item. Child items check this value in GetParentInfo and refuse
		/// to attach.
		/// </summary>
		public void ExceptionDuringAddition(Exception ex)
		{
			Debug.Assert(_additionException == null);
			_additionException = ex;
		}

		public void ExceptionDuringEvent(Exception ex)
		{
			if (_eventExceptions == null)
				_eventExceptions = new LList<Exception>();
			_eventExceptions.Add(ex);
		}

		/// <summary>
		/// A shared empty array keeps EventExceptions non-null when no event failed.
		/// </summary>
		private static readonly IList<Exception> NO_EXCEPTIONS = new Exception[0];
		internal Exception AdditionException { get { return _additionException; } }
		internal ICollection<Exception> EventExceptions { get { return (_eventExceptions as IList<Exception>) ?? NO_EXCEPTIONS; } }

		public int Index { get { return _iIndex; } }

		/// <summary>
		/// The structured view handles the addition before the upstream handler is told that events
		/// were called.
		/// </summary>
		public void EventsCalled()
		{
			StructuredView.HandleMultipleObjectAddition(this);
			CallUpstreamHandler(ObjectAdditionProgressType.EventsCalled);
		}

		/// <summary>
		/// Compares references, so two items count as siblings only when they share the same parent
		/// item object and the same parent node object.
		/// </summary>
		internal bool HasSameParentAs(SVMultipleAdditionData<TCallerContext> y)
		{
			return _parent == y._parent && _parentNode == y._parentNode;
		}

		/// <summary>
		/// The IPastedObject members that would change name, parent, position, instance or
		/// properties all throw, because a batch item's values are fixed at construction.
		/// </summary>
		void IPastedObject2.ChangeName(string stNewName)
		{
			throw new InvalidOperationException("Name change not allowed for AddMultipleObjects");
		}
		/// <summary>
		/// Uses the parent item's expected GUID, the source side, while
		/// IPastedObject2.ParentSVNodeGuid uses the parent's NewGuid, the target side.
		/// </summary>
		Guid IPastedObject2.SrcParentSVNodeGuid
		{
			get { return _parent != null ? _parent._expectedGuid : (_parentNode != null ? _parentNode.ObjectGuid : Guid.Empty); }
		}

		int IPastedObject2.SrcChildIndex
		{
			get { return _iIndex; }
		}

		void IPastedObject3.RemoveProperty(Guid gdProperty)
		{
			throw new InvalidOperationException("Property change not allowed for AddMultipleObjects");
		}

		/// <summary>
		/// ObjectGuid is the GUID actually assigned, or empty before WasAdded or WasMerged;
		/// OldObjectGuid is the expected GUID given at construction.
		/// </summary>
		Guid IPastedObject.ObjectGuid
		{
			get { return _newGuid; }
		}

		Guid IPastedObject.OldObjectGuid
		{
			get { return _expectedGuid; }
		}

		Guid IPastedObject2.ParentSVNodeGuid
		{
			get
			{
				if (_parentNode != null)
					return _parentNode.ObjectGuid;

				if (_parent != null)
					return _parent._newGuid;

				return Guid.Empty;
			}

			set { throw new InvalidOperationException("Parent change not allowed for AddMultipleObjects"); }
		}

		Guid IPastedObject3.OldParentSVNodeGuid
		{
			get
			{
				if (_parentNode != null)
					return _parentNode.ObjectGuid;

				if (_parent != null)
					return _parent._expectedGuid;

				return Guid.Empty;
			}
		}

		/// <summary>
		/// The paste position is the item's index among its siblings in the batch.
		/// </summary>
		int IPastedObject2.PastePosition
		{
			get { return _iIndex; }
			set { throw new InvalidOperationException("Position change not allowed for AddMultipleObjects"); }
		}

		IObject IPastedObject.Object
		{
			get { return GetObject(); }
			set { throw new InvalidOperationException("Instance change not allowed for AddMultipleObjects"); }
		}

		string IPastedObject2.Name
		{
			get { return _name; }
		}

		IObjectProperty[] IPastedObject3.Properties
		{
			get { return GetProperties(); }
		}
	}
}
