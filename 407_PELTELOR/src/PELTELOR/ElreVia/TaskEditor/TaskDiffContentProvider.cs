/*
 * Builds two comparison trees for a task object, one from each of two projects, and writes
 * accepted differences back into the left task. GetTree reads a task and creates label nodes, leaf
 * value nodes, and list nodes for its POUs and each parameter list. Every value node carries an
 * assign delegate that writes a chosen value into an object being modified. The viewer asks
 * CanAcceptSingle and then calls AcceptSingle for a selected pair, and these record value changes,
 * list insertions or deletions in a modifications table. Finish with commit then fetches the left
 * task for modification, applies the table and stores it. Parent lookups go through ParentViewer,
 * so it must be set before one-sided list entries are checked or accepted.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.TaskEditor
{
	class TaskDiffContentProvider : IDiffGenericContentProvider2
	{
		#region implementation of IDiffGenericContentProvider2

		/// <summary>
		/// Set from outside; GetParent asks this viewer for the pair above a selection, and a null
		/// viewer fails its assertion and then the call on it.
		/// </summary>
		public IDiffGenericViewer ParentViewer { get { return parent; } set { parent = value; } }
		private IDiffGenericViewer parent = null;
		/// <summary>
		/// Collects every accepted modification until Finish; it is created once per provider and
		/// emptied only through ResetModifications.
		/// </summary>
		private readonly IDiffGenericModificationsTable changes;
		private readonly int leftProjectHandle;
		private readonly Guid leftObjectGuid;
		private readonly int rightProjectHandle;
		private readonly Guid rightObjectGuid;

		public TaskDiffContentProvider(
			int leftProjectHandle, Guid leftObjectGuid,
			int rightProjectHandle, Guid rightObjectGuid
		)
		{
			this.leftProjectHandle = leftProjectHandle;
			this.leftObjectGuid = leftObjectGuid;
			this.rightProjectHandle = rightProjectHandle;
			this.rightObjectGuid = rightObjectGuid;
			changes = APEnvironment.CreateDiffModificationsTable();
		}


		/// <summary>
		/// Nothing is written unless commit is true and at least one change was accepted; on cancel
		/// or with no changes the left object is never fetched for modification.
		/// </summary>
		public void Finish(bool commit)
		{
			if (commit && IsDirty())
			{
				IObject targetObject = null;
				// The finally stores the fetched object back even when AssignModifications throws,
				// but only if fetching it succeeded.
				try
				{
					targetObject = GetLeftToModify();
					changes.AssignModifications(targetObject);
				}
				finally
				{
					if (targetObject != null)
						APEnvironment.ObjectMgr.SetObject(targetObject.MetaObject, commit, this);
				}
			}
		}


		private IObject GetLeftToModify()
		{
			// Only the left side is ever opened for modification; the right project is only read.
			return APEnvironment.ObjectMgr.GetObjectToModify(leftProjectHandle, leftObjectGuid).Object;
		}

		public IDiffGenericNode GetLeftTree()
		{
			return GetTree(leftProjectHandle, leftObjectGuid);
		}

		/// <summary>
		/// Follows a dotted path one property at a time, for example "Watchdog.Time" reads
		/// o.Watchdog and recurses with "Time" on that value. At the last part, value is converted
		/// to the property's type with Convert.ChangeType before it is set.
		/// </summary>
		private static void SetPropertyValue(object o, string property, object value)
		{
			var propertyParts = property.Split('.');
			var member = o.GetType().GetProperty(propertyParts[0]);
			Debug.Assert(member != null);

			if (propertyParts.Length == 1)
			{
				member.SetValue(o, Convert.ChangeType(value, member.PropertyType), null);
			}
			else
			{
				SetPropertyValue(member.GetValue(o, null), string.Join(".", propertyParts.Skip(1).ToArray()), value);
			}
		}

		/// <summary>
		/// Wraps one value in a captioned label so that both trees show the same caption with the
		/// value as its only child.
		/// </summary>
		private static DiffNodeLabel CreateSetting(string label, object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
		{
			var setting = new DiffNodeLabel(label);
			setting.AddChild(new DiffNodeValue(value, modifyable, assign, toString));
			return setting;
		}

		private static IDiffGenericNode CreateSettingWithModifyableProperty(string label, string property, object value)
		{
			return CreatePropertySetting(label, property, value, true);
		}

		/// <summary>
		/// The assign lambda captures the property path, so applying a value later writes through
		/// SetPropertyValue into whatever object the table passes in; display uses the value's
		/// ToString.
		/// </summary>
		private static IDiffGenericNode CreatePropertySetting(string label, string property, object value, bool modifyable)
		{
			return CreateSetting(label, value, modifyable, (o, v) => SetPropertyValue(o, property, v), o => o.ToString());
		}

		/// <summary>
		/// Finds the POU in the edited task whose Id equals the Id of the POU this node was built
		/// from, and sets the property only on the first such match; with no match nothing changes.
		/// </summary>
		private static void SetPOUPropetyValue(string property, object _taskObject, object _pouObject, object value)
		{
			ITaskObject taskObject = (ITaskObject)_taskObject;
			IPouObject pouObject = (IPouObject)_pouObject;

			for (int i = 0; i < taskObject.POUs.Count; i++)
			{
				if (taskObject.POUs[i].Id == pouObject.Id)
				{
					SetPropertyValue(taskObject.POUs[i], property, value);
					break;
				}
			}
		}

		private static IDiffGenericNode CreatePOUListNode(ITaskObject obj)
		{
			// The adapter factory is called with the edited object when list changes are applied,
			// so insertions and deletions act on its POU list, not on the list read here.
			var listPou = new DiffNodeList(Strings.DiffPOUs, o => new GenericListAdapter<IPouObjectList, IPouObject>(((ITaskObject)o).POUs));

			foreach (IPouObject pouObject in obj.POUs)
			{
				var pouNode = new DiffListPOUNode(pouObject.Name, pouObject);

				// Each lambda reads pouNode.Object, the POU this tree was built from, to find its
				// counterpart in the edited task. A null formatter selects DiffNodeValue's default
				// display with the empty-value text.
				pouNode.AddChild(CreateSetting(Strings.DiffPOUName, pouObject.Name, true, (o, v) => SetPOUPropetyValue("Name", o, pouNode.Object, v), null));
				pouNode.AddChild(CreateSetting(Strings.DiffPOUId, pouObject.Id, true, (o, v) => SetPOUPropetyValue("Id", o, pouNode.Object, v), null));
				pouNode.AddChild(CreateSetting(Strings.DiffPOUComment, pouObject.Comment, true, (o, v) => SetPOUPropetyValue("Comment", o, pouNode.Object, v), null));

				listPou.AddChild(pouNode);
			}

			return listPou;
		}

		private static IDiffGenericNode CreateParameterList(ITaskObject obj, ParameterType type)
		{
			// The switch chooses three things together: the list read from this task, a factory
			// opening the same list on the edited task, and the caption for the list node.
			string FirstDiffLabel = null;

			Func<IObject, IDiffGenericListModificationAdapter> funcAdapter = null;
			IParamInstanceList paramlist = null;

			switch (type)
			{
				case ParameterType.CustomParameters: paramlist = obj.CustomParameters;
					funcAdapter = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).CustomParameters);
					FirstDiffLabel = Strings.DiffCustomParameters;
					break;
				case ParameterType.EventParameters: paramlist = obj.EventParameters;
					funcAdapter = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).EventParameters);
					FirstDiffLabel = Strings.DiffEventParameters;
					break;
				case ParameterType.IntervalParameters: paramlist = obj.IntervalParameters;
					funcAdapter = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).IntervalParameters);
					FirstDiffLabel = Strings.DiffIntervalParameters;
					break;
				case ParameterType.ExternalEventParameters: paramlist = obj.ExternalEventParameters;
					funcAdapter = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).ExternalEventParameters);
					FirstDiffLabel = Strings.DiffExternalEventParameters;
					break;
				case ParameterType.FreewheelingParameters: paramlist = obj.FreewheelingParameters;
					funcAdapter = o => new GenericListAdapter<IParamInstanceList, IParamInstance>(((ITaskObject)o).FreewheelingParameters);
					FirstDiffLabel = Strings.DiffFreewheelingParameters;
					break;
				// An unhandled enum value is only reported in debug builds; the caption, factory
				// and list then stay null.
				default: Debug.Fail(string.Format("Unknown parameter '{0}'!", Enum.GetName(typeof(ParameterType), type))); break;
			}

			var listEntry = new DiffNodeList(FirstDiffLabel, funcAdapter);
			foreach (IParamInstance param in paramlist)
			{
				// Parameter entries are paired across the trees through IParamInstance.Equals, as
				// DiffListObjectNode compares its wrapped objects.
				var objNode = new DiffListObjectNode(param.Name, param);
				// Parameter values are shown but marked not modifyable, so they can only be taken
				// over by copying a whole list entry. The value is shown with the default
				// display.
				objNode.AddChild(CreateSetting(param.Name, param.Value, false, (o, v) => ((IParamInstance)o).Value = (string)v, null));
				listEntry.AddChild(objNode);
			}

			return listEntry;
		}

		private static IDiffGenericNode GetTree(int nProjLeft, Guid gdObjLeft)
		{
			// Both sides are built by this same method, so matching captions produce trees of the
			// same shape for the viewer to compare.
			IMetaObject tasksleft = APEnvironment.ObjectMgr.GetObjectToRead(nProjLeft, gdObjLeft);
			Debug.Assert(tasksleft != null);

			var taskObject = tasksleft.Object as ITaskObject5;
			Debug.Assert(taskObject != null);

			var result = new DiffNodeLabel(taskObject.Name);

			// The task GUID is shown but has no assign delegate and is not modifiable, so
			// CanAcceptSingle refuses it.
			result.AddChild(CreateSetting(Strings.DiffTaskGuid, taskObject.TaskGuid, false, null, null));

			// The kind is cast straight to KindOfTask on assignment and shown through
			// Common.KindofTaskToString instead of the raw enum name.
			result.AddChild(CreateSetting(Strings.DiffType, taskObject.KindOf, true,
				(o, v) => ((ITaskObject)o).KindOf = (KindOfTask)v, o => Common.KindofTaskToString((KindOfTask)o)));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffPriority, "Priority", taskObject.Priority));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffUnit, "IntervalUnit", taskObject.IntervalUnit));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffInterval, "Interval", taskObject.Interval));
			// A negative core number is shown as a TaskGroupType value and a non-negative one as
			// the plain number; either way it is converted back to Core's property type when
			// assigned.
			if (taskObject.Core < 0)
				result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffCore, "Core", (TaskGroupType)taskObject.Core));
			else
				result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffCore, "Core", taskObject.Core));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffTaskGroup, "TaskGroup", taskObject.TaskGroup));
			var watchdog = new DiffNodeLabel(Strings.DiffWatchdog);
			// Without a watchdog the label is still added, but it stays empty.
			if (taskObject.Watchdog != null)
			{
				// Turning the watchdog off also clears its time, unit and sensitivity to empty
				// strings on the edited task.
				watchdog.AddChild(CreateSetting(Strings.DiffEnabled, taskObject.Watchdog.Enabled, true, (o, v) =>
				{
					var editedTask = o as ITaskObject;
					editedTask.Watchdog.Enabled = (bool)v;
					if (!editedTask.Watchdog.Enabled)
					{
						editedTask.Watchdog.Time = "";
						editedTask.Watchdog.TimeUnit = "";
						editedTask.Watchdog.Sensitivity = "";
					}
				}, o => o.ToString()));
				watchdog.AddChild(CreatePropertySetting(Strings.DiffWatchdogTime, "Watchdog.Time", taskObject.Watchdog.Time, true));
				watchdog.AddChild(CreatePropertySetting(Strings.DiffWatchdogTimeUnit, "Watchdog.TimeUnit", taskObject.Watchdog.TimeUnit, true));
				watchdog.AddChild(CreatePropertySetting(Strings.DiffWatchdogSensitivity, "Watchdog.Sensitivity", taskObject.Watchdog.Sensitivity, true));
			}
			result.AddChild(watchdog);
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffTaskTypeEvent, "Event", taskObject.Event));
			result.AddChild(CreateSettingWithModifyableProperty(Strings.DiffTaskTypeExternal, "ExternalEvent", taskObject.ExternalEvent));
			
			result.AddChild(CreatePOUListNode(taskObject));

			// Adds one list node for every ParameterType value, including lists that are empty.
			foreach (ParameterType paramType in Enum.GetValues(typeof(ParameterType)))
				result.AddChild(CreateParameterList(taskObject, paramType));

			return result;
		}


		public IDiffGenericNode GetRightTree()
		{
			return GetTree(rightProjectHandle, rightObjectGuid);
		}


		/// <summary>
		/// True only when both sides are leaf values. A one-sided selection has a null side and
		/// never counts.
		/// </summary>
		private bool IsSimpleValueModification(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);
			return (selection.Left is IDiffGenericNodeWithSimpleValue && selection.Right is IDiffGenericNodeWithSimpleValue);
		}

		/// <summary>
		/// Plain values may be taken over unless the left value is marked not modifyable. Labels
		/// and pairs present on both sides are refused. A one-sided entry needs its parent on the
		/// receiving side: an entry only on the right (Left null) can be inserted only if the
		/// parent has a left list, and an entry only on the left can be deleted only if the parent
		/// exists on the right.
		/// </summary>
		public bool CanAcceptSingle(IDiffGenericNodePair selection)
		{
			if (IsSimpleValueModification(selection))
			{
				var node = selection.Left as DiffNodeValue;
				return node == null || node.Modifyable;
			}
			else if (selection.Left is DiffNodeLabel)
			{
				return false;
			}
			else if (selection.Left != null && selection.Right != null)
			{
				return false;
			}
			else if (selection.Left == null)
			{
				return (GetParent(selection).Left != null);
			}
			else
			{
				return (GetParent(selection).Right != null);
			}
		}

		private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);
			var cp = ParentViewer;
			Debug.Assert(cp != null);
			return cp.GetParentNode(selection);
		}

		/// <summary>
		/// Insertions and deletions always go into the left list, so the parent's left node is
		/// expected to be a list node.
		/// </summary>
		private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
		{
			Debug.Assert(selection != null);
			var parent = GetParent(selection);
			Debug.Assert(parent != null);
			var result = parent.Left as IDiffGenericListNode;
			Debug.Assert(result != null);
			return result;
		}

		/// <summary>
		/// Returns true when a list entry was handled, whether paired, removed or added. Plain
		/// values and unexpected shapes return false.
		/// </summary>
		public bool AcceptSingle(IDiffGenericNodePair selection)
		{
			Debug.Assert(CanAcceptSingle(selection));
			var removed = selection.Left as IDiffGenericListMemberNode;
			var added = selection.Right as IDiffGenericListMemberNode;

			// A list entry present on both sides is recorded as a value modification of the whole
			// entry, not as a delete plus insert.
			if (removed != null && added != null)
			{
				changes.AcceptValueModification(selection);
				return true;
			}
			else if (IsSimpleValueModification(selection))
			{
				changes.AcceptValueModification(selection);
				return false;
			}
			else if (removed != null)
			{
				var list = GetParentListNode(selection);
				changes.AcceptDeletionFromList(list, removed);
				return true;
			}
			else if (added != null)
			{
				var list = GetParentListNode(selection);
				changes.AcceptInsertionToList(list, added);
				return true;
			}
			else
			{
				// Stops in an attached debugger for a selection shape that CanAcceptSingle should
				// already have refused.
				Debugger.Break();
				return false;
			}
		}

		public bool IsDirty()
		{
			return changes.IsDirty();
		}

		/// <summary>
		/// Resetting needs the extended table interface, and throws if the environment's table does
		/// not implement it.
		/// </summary>
		public void ResetModifications()
		{
			var changes2 = changes as IDiffGenericModificationsTable2;
			if (changes2 == null)
				throw new InvalidOperationException("Requires IDiffGenericModificationsTable2");
			changes2.Reset();
		}
		#endregion
	}

	/// <summary>
	/// Leaf holding one side's value, with a flag saying whether it may be taken over and the
	/// delegate that writes it into an edited object.
	/// </summary>
	class DiffNodeValue : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
	{
		private readonly Func<object, string> _toString;
		private readonly object _value;
		private readonly bool _modifyable;
		private readonly Action<object, object> _assign;

		public DiffNodeValue(object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
		{
			_value = value;
			_toString = toString;
			_modifyable = modifyable;
			_assign = assign;
		}

		public IList<IDiffGenericNode> ChildNodes { get { return new IDiffGenericNode[0]; } }

		/// <summary>
		/// A null value on the other node matches only a null here; otherwise the other value's
		/// Equals decides. For example boxed 5 matches boxed 5, and any non-value node never
		/// matches.
		/// </summary>
		public bool EqualsFlat(IDiffGenericNode other)
		{
			var val = other as DiffNodeValue;
			if (val != null && val.Value == null)
			{
				return _value == null;
			}
			else
			{
				return val != null && val.Value.Equals(_value);
			}
		}

		public Icon Icon { get { return null; } }

		/// <summary>
		/// A custom formatter is used as is. Without one, a null or whitespace value, such as an
		/// empty watchdog time, is shown as the empty-value text.
		/// </summary>
		public string GetString()
		{
			if (_toString != null)
				return _toString(_value);

			var str = _value != null ? _value.ToString() : null;
			if (string.IsNullOrWhiteSpace(str))
				str = Strings.DiffValueEmpty;
			return str;
		}

		/// <summary>
		/// Nodes without an assign delegate, like the task GUID, ignore the assignment.
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			if (_assign != null)
				_assign(modifiableObject, value);
		}

		public object Value { get { return _value; } }

		public bool Modifyable { get { return _modifyable; } }
	}

	/// <summary>
	/// Captioned inner node. Labels pair up across the trees purely by equal caption text.
	/// </summary>
	class DiffNodeLabel : IDiffGenericNode
	{
		private Utilities.LList<IDiffGenericNode> _children;
		private readonly string _label;

		public DiffNodeLabel(string label)
		{
			_children = new Utilities.LList<IDiffGenericNode>();
			_label = label;
		}

		public IList<IDiffGenericNode> ChildNodes { get { return _children; } }

		public bool EqualsFlat(IDiffGenericNode other)
		{
			var label = other as DiffNodeLabel;
			return (label != null) && (label.GetString() == _label);
		}

		public string GetString()
		{
			return _label;
		}

		public Icon Icon { get { return null; } }

		internal void AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null);
			_children.Add(node);
		}
	}

	/// <summary>
	/// Tree node for one list entry, wrapping the entry object; its virtual index starts at -1
	/// until it is assigned.
	/// </summary>
	class DiffListObjectNode : IDiffGenericListMemberNode
	{
		private int _virtualIndex;
		private object _object;
		private string _name;
		private Utilities.LList<IDiffGenericNode> _children;

		public DiffListObjectNode(string name, object o)
		{
			_virtualIndex = -1;
			_name = name;
			_object = o;
			_children = new Utilities.LList<IDiffGenericNode>();
		}

		public object Object { get { return _object; } }

		/// <summary>
		/// Entries pair up when their wrapped objects are equal by Equals.
		/// </summary>
		public virtual bool EqualsFlat(IDiffGenericNode other)
		{
			var obj = other as DiffListObjectNode;
			return _object.Equals(obj.Object);
		}

		public int VirtualIndex
		{
			get
			{
				return _virtualIndex;
			}
			set
			{
				_virtualIndex = value;
			}
		}

		public IList<IDiffGenericNode> ChildNodes { get { return _children; } }

		public Icon Icon { get { return null; } }

		public string GetString()
		{
			return _name;
		}

		internal void AddChild(IDiffGenericNode node)
		{
			Debug.Assert(node != null);
			_children.Add(node);
		}

		/// <summary>
		/// Whole list entries are moved through the list adapter, never assigned as values, so both
		/// value members throw.
		/// </summary>
		public void AssignValue(IObject modifiableObject, object value)
		{
			throw new NotSupportedException();
		}

		public object Value
		{
			get { throw new NotSupportedException(); }
		}
	}

	/// <summary>
	/// POU entries pair up by name instead of by object equality, so POUs with the same name on
	/// both sides are matched even when they are different instances.
	/// </summary>
	class DiffListPOUNode : DiffListObjectNode
	{
		public DiffListPOUNode(string name, IPouObject o) : base(name, o)
		{
		}

		public override bool EqualsFlat(IDiffGenericNode other)
		{
			var obj = other as DiffListPOUNode;
			if (obj == null)
				return false;

			return obj.GetString() == GetString();
		}
	}

	class DiffNodeList : IDiffGenericListNode
	{
		private string _label;
		private Utilities.LList<IDiffGenericNode> _children;
		private Func<IObject, IDiffGenericListModificationAdapter> _adapterFunc;

		public DiffNodeList(string label, Func<IObject, IDiffGenericListModificationAdapter> adapterFunc)
		{
			_label = label;
			_children = new Utilities.LList<IDiffGenericNode>();
			_adapterFunc = adapterFunc;
		}

		/// <summary>
		/// Creates the environment's list modification algorithm, opens an adapter on the edited
		/// object through the stored factory, and lets the algorithm apply the accepted insertions
		/// and deletions to it.
		/// </summary>
		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
		{
			var alg = APEnvironment.CreateDiffGenericListModification();
			var adapter = _adapterFunc(obj);
			alg.ExecuteListModifications(adapter, this, insertions, deletions);
		}

		public IList<IDiffGenericNode> ChildNodes { get { return _children; } }

		public bool EqualsFlat(IDiffGenericNode other)
		{
			var list = other as DiffNodeList;
			return (list != null) && (list.GetString() == GetString());

		}

		public Icon Icon { get { return null; } }

		public string GetString()
		{
			return _label;
		}

		internal void AddChild(IDiffGenericNode node)
		{
			this._children.Add(node);
		}
	}

	/// <summary>
	/// Gives the list modification algorithm access to a non-generic IList whose items are all
	/// T_ELEMENT; the constructor's debug check casts every item to confirm this.
	/// </summary>
	class GenericListAdapter<T_LIST, T_ELEMENT> : IDiffGenericListModificationAdapter
		where T_LIST : System.Collections.IList
		where T_ELEMENT : class
	{
		private T_LIST _list;

		public GenericListAdapter(T_LIST objects)
		{
			Debug.Assert(objects != null);
			Debug.Assert(objects.OfType<T_ELEMENT>().Count() == objects.Count);  // cast all items
			_list = objects;
		}

		/// <summary>
		/// Maps a tree entry back to the object it wraps, so the algorithm works with the real list
		/// items.
		/// </summary>
		object IDiffGenericListModificationAdapter.MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
		{
			var node = listMember as DiffListObjectNode;
			Debug.Assert(node != null);
			var result = node.Object as T_ELEMENT;
			Debug.Assert(result != null);
			return result;
		}

		/// <summary>
		/// Rebuilds the list from scratch: it clears it, then adds each resulting entry either as a
		/// plain value or as the object wrapped by a kept entry node. The final order therefore
		/// equals the order of resultingList, and entries of any other kind are skipped after a
		/// debug failure.
		/// </summary>
		void IDiffGenericListModificationAdapter.AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
		{
			_list.Clear();
			foreach (IDiffGenericListModificationAssignmentBase m in resultingList)
			{
				var value = m as IDiffGenericListModificationAssignmentValue;
				var lmodif = m as IDiffGenericListModificationAssignmentListMember;
				if (value != null)
				{
					_list.Add(value.Value);
				}
				else if (lmodif != null)
				{
					var node = lmodif.ListMember as DiffListObjectNode;
					Debug.Assert(node != null);
					var remain = node.Object as T_ELEMENT;
					Debug.Assert(remain != null);
					_list.Add(remain);
				}
				else
				{
					Debug.Fail("Internal error");
				}
			}
		}
	}
}
