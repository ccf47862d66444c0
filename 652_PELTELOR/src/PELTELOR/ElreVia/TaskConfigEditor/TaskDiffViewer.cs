/*
 * Builds a side-by-side comparison of two task configuration objects for a generic diff view, and
 * writes accepted differences into the left object. The factory matches task configuration types
 * and links a content provider to a view from APEnvironment. The provider turns each side's object
 * into a tree of label, value, list and list-member nodes. In that tree, system events become list
 * members, and their settings carry delegates that write back by reflection. Accepted changes are
 * collected in a modifications table and applied only in Finish, to a modifiable copy of the left
 * object. A task deployment record and a column comparer for variable usage nodes are also
 * declared here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TaskConfigEditor
{
    /// <summary>
    /// Factory identified by a fixed type GUID. It supplies a generic diff view whose content comes
    /// from TaskConfigDiffContentProvider.
    /// </summary>
    [TypeGuid("{903298DD-49A9-4C4F-9FBA-A0BEA7785F56}")]
    internal class TaskDiffViewerFactory : IEmbeddedDiffViewerFactory
    {
        /// <summary>
        /// Accepts only types implementing ITaskConfigObject4 with no embedded types, where a null
        /// array counts as none. For example, a matching type with new Type[0] returns true, and a
        /// null objectType returns false.
        /// </summary>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return (objectType != null) &&
                    typeof(ITaskConfigObject4).IsAssignableFrom(objectType) &&
                    (embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);
        }

        /// <summary>
        /// The provider constructor only stores the handles and GUIDs. No object is read until
        /// GetLeftTree or GetRightTree builds a tree.
        /// </summary>
        public IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
        {
            var f = APEnvironment.CreateGenericDiffView();
            var testContent = new TaskConfigDiffContentProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
            f.Initialize(testContent, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
            return f;
        }
    }

    /// <summary>
    /// Trees for both sides are built by the same GetTree routine, so nodes line up by label.
    /// Accept queries rely on the parent viewer. Only the left object is ever written, and only in
    /// Finish.
    /// </summary>
    internal class TaskConfigDiffContentProvider : IDiffGenericContentProvider
    {
        /// <summary>
        /// Receives accepted value changes and list insertions or deletions. IsDirty reports
        /// whether it holds any, and Finish assigns them to the left object.
        /// </summary>
        private readonly IDiffGenericModificationsTable _changes;
        /// <summary>
        /// Must be set before accept queries reach one-sided selections, because GetParent asserts
        /// on it and asks it for the enclosing pair.
        /// </summary>
        private IDiffGenericViewer _parent;

        public TaskConfigDiffContentProvider(int leftProjectHandle, Guid leftObjectGuid, int rightProjectHandle, Guid rightObjectGuid)
        {
            _leftProjectHandle = leftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _rightProjectHandle = rightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
            _changes = APEnvironment.CreateDiffModificationsTable();
        }

        public IDiffGenericViewer ParentViewer
        {
            set { _parent = value; }
            get { return _parent; }
        }

        /// <summary>
        /// Does nothing unless commit is true and changes are pending. The finally block passes the
        /// object back through SetObject whenever it was obtained, even if AssignModifications
        /// throws.
        /// </summary>
        public void Finish(bool commit)
        {
            if (commit && IsDirty()) {
                IObject obj = null;
                try {
                    obj = GetLeftToModify();
                    _changes.AssignModifications(obj);
                } finally {
                    if (obj != null) {
                        APEnvironment.ObjectMgr.SetObject(obj.MetaObject, commit, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the left object for modification. The right object is only ever opened for
        /// reading, in GetTree.
        /// </summary>
        private IObject GetLeftToModify()
        {
            return APEnvironment.ObjectMgr.GetObjectToModify(_leftProjectHandle, _leftObjectGuid).Object;
        }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_leftProjectHandle, _leftObjectGuid);
        }

        /// <summary>
        /// Walks a dotted property path on the runtime type of each object along the way. For
        /// "A.B", the value of A is read and B is then set on it. A single segment such as
        /// "Position" converts the value with Convert.ChangeType to the property's type and assigns
        /// it.
        /// </summary>
        private static void SetPropertyValue(object o, string property, object value)
        {
            var parts = property.Split('.');
            var pi = o.GetType().GetProperty((string)parts[0]);
            Debug.Assert(pi != null);
            if (parts.Length == 1) {
                pi.SetValue(o, Convert.ChangeType(value, pi.PropertyType), null);
                return;
            }
            SetPropertyValue(pi.GetValue(o, null), string.Join(".", parts.Skip(1).ToArray()), value);
        }

        /// <summary>
        /// The label text is what gets matched between the two sides. The single value child
        /// carries the data, the modifyable flag and the write-back delegate.
        /// </summary>
        private static DiffNodeLabel CreateSetting(string label, object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
        {
            var setting = new DiffNodeLabel(label);
            setting.AddChild(new DiffNodeValue(value, modifyable, assign, toString));
            return setting;
        }

        /// <summary>
        /// The target event is located in the given configuration with IsEqualEvent, not by
        /// reference, because the event captured when the tree was built need not be the same
        /// instance. The list is then assigned back through the SystemEventList setter.
        /// </summary>
        private static void SetSysEventProperty(string property, object _taskConfig, object _systemEvent, object value)
        {
            var taskConfig = (ITaskConfigObject4)_taskConfig;
            var systemEvent = (ISysEvent)_systemEvent;
            var sysEvents = taskConfig.SystemEventList;
            var idx = -1;
            for (var i = 0; i < sysEvents.Count; i++) {
                if (sysEvents[i].IsEqualEvent(systemEvent)) {
                    idx = i;
                    break;
                }
            }
            // With no match, idx stays -1, and only this debug assertion reports it.
            Debug.Assert(idx >= 0, "Internal error. Can't find SystemEvent to change.");
            SetPropertyValue(taskConfig.SystemEventList[idx], property, value);
            taskConfig.SystemEventList = sysEvents;
        }

        /// <summary>
        /// Each entry holds a display label, a property path and a modifyable flag. The
        /// three-argument Add lets the collection initializer below use three-element braces.
        /// </summary>
        internal class SysEventProps : List<Tuple<string, string, bool>>
        {
            public void Add(string label, string property, bool modifyable)
            {
                base.Add(new Tuple<string, string, bool>(label, property, modifyable));
            }
        }

        /// <summary>
        /// Each system event becomes a list member named by its Eventname. It gets one label/value
        /// child per entry in names, with the value read by reflection. The list node's adapter
        /// factory casts the object it is later given to ITaskConfigObject4.
        /// </summary>
        private static IDiffGenericNode CreateSysEvents(ITaskConfigObject4 taskConfig)
        {
            var list = taskConfig.SystemEventList;
            Debug.Assert(list != null);
            var res = new DiffNodeList(Resources.SystemEvents, o => new SystemEventAdapter((ITaskConfigObject4)o));
            // Entries marked false (ComponentId, EventId, ParameterId and ParameterVersion) yield
            // values that CanAcceptSingle refuses to accept.
            var names = new SysEventProps {
                    { Resources.DiffSysEventName, "Eventname",  true},
                    { Resources.DiffSysEventDescription, "Description", true},
                    { Resources.DiffSysEventComponentId, "ComponentId", false},
                    { Resources.DiffSysEventEventId, "EventId", false},
                    { Resources.DiffSysEventParameterId, "ParameterId", false},
                    { Resources.DiffSysEventParameterVersion, "ParameterVersion", false},
                    { Resources.DiffSysEventLibrary, "Library", true},
                    { Resources.DiffSysEventActive, "Active", true},
                    { Resources.DiffSysEventFunctionToCall, "FunctionToCallName", true},
                    { Resources.DiffSysEventPosition, "Position", true},
            };
            foreach (var sysEvent in list) {
                var resSysEvent = new DiffListObjectNode(sysEvent.Eventname, sysEvent);
                foreach (var x in names) {
                    // Copied into a local so that each assign delegate captures its own property
                    // name, alongside the event it belongs to.
                    var property = x.Item2;
                    var pi = sysEvent.GetType().GetProperty(x.Item2);
                    Debug.Assert(pi != null);
                    var value = pi.GetValue(sysEvent, null);
                    // No formatter is passed, so DiffNodeValue.GetString falls back to ToString
                    // for display.
                    var resValue = CreateSetting(x.Item1, value, x.Item3, (o, v) => SetSysEventProperty(property, o, sysEvent, v), null);
                    resSysEvent.AddChild(resValue);
                }
                res.AddChild(resSysEvent);
            }
            return res;
        }

        /// <summary>
        /// The root is labelled with the object's name. Target task info, external events and
        /// system events are added only when the underlying data is non-null, so a side lacking one
        /// simply has no such child.
        /// </summary>
        private static IDiffGenericNode GetTree(int nProjLeft, Guid gdObjLeft)
        {
            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjLeft, gdObjLeft);
            Debug.Assert(metaObject != null);
            var taskConfig = metaObject.Object as ITaskConfigObject4;
            Debug.Assert(taskConfig != null);
            var label = new DiffNodeLabel(taskConfig.MetaObject.Name);
            var taskInfo = taskConfig.GetITargetTaskInfo() as ITargetTaskInfo4;
            if (taskInfo != null) {
                var rootInfo = new DiffNodeLabel(Resources.TabnameTaskConfigRoot);
                foreach (var info in TaskConfigEditor.CollectTargetTaskInfoStrings(taskInfo)) {
                    rootInfo.AddChild(new DiffNodeLabel(info));
                }
                label.AddChild(rootInfo);
            }
            var extern_ = taskConfig.ExternalEvents;
            if (extern_ != null) {
                var extNode = new DiffNodeLabel(Resources.DiffExternalEvents);
                foreach (var name in extern_) {
                    extNode.AddChild(new DiffNodeLabel(name));
                }
                label.AddChild(extNode);
            }
            if (taskConfig.SystemEventList != null) {
                label.AddChild(CreateSysEvents(taskConfig));
            }
            return label;
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_rightProjectHandle, _rightObjectGuid);
        }

        /// <summary>
        /// True only when both sides are simple value nodes. A one-sided pair never counts as a
        /// value modification.
        /// </summary>
        private bool IsSimpleValueModification(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null);
            return (selection.Left is IDiffGenericNodeWithSimpleValue) &&
                    (selection.Right is IDiffGenericNodeWithSimpleValue);
        }

        /// <summary>
        /// Checks run in order. Simple values are accepted unless the left node is a DiffNodeValue
        /// marked not modifyable. Labels and other two-sided pairs are refused. A right-only item
        /// (an insertion) needs a left-side parent, and a left-only item (a deletion) needs a
        /// right-side parent.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (IsSimpleValueModification(selection)) {
                var dv = selection.Left as DiffNodeValue;
                return dv == null || dv.Modifyable;
            }

            if (selection.Left is DiffNodeLabel) {
                return false;
            }

            if (selection.Left != null && selection.Right != null) {
                return false;
            }

            if (selection.Left == null) {
                return GetParent(selection).Left != null;
            }
            return GetParent(selection).Right != null;
        }

        /// <summary>
        /// Asks the viewer for the pair that encloses the selection. The result feeds the one-sided
        /// checks above and GetParentListNode.
        /// </summary>
        private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null);
            var parentView = ParentViewer;
            Debug.Assert(parentView != null);
            var parent = parentView.GetParentNode(selection);
            return parent;
        }

        /// <summary>
        /// The parent's left node must be the list, because insertions and deletions are recorded
        /// against the left list.
        /// </summary>
        private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
        {
            Debug.Assert(selection != null);
            var parent = GetParent(selection);
            Debug.Assert(parent != null);
            var listNode = parent.Left as IDiffGenericListNode;
            Debug.Assert(listNode != null);
            return listNode;
        }

        /// <summary>
        /// Paired list members are checked first and recorded as value modifications. Plain simple
        /// values follow, then left-only members as deletions and right-only members as insertions.
        /// The list-member cases return true and simple values return false.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            Debug.Assert(CanAcceptSingle(selection));
            var selLeft = selection.Left as IDiffGenericListMemberNode;
            var selRight = selection.Right as IDiffGenericListMemberNode;
            if (selLeft != null && selRight != null) {
                _changes.AcceptValueModification(selection);
                return true;
            }
            if (IsSimpleValueModification(selection)) {
                _changes.AcceptValueModification(selection);
                return false;
            }
            if (selLeft != null) {
                var parent = GetParentListNode(selection);
                _changes.AcceptDeletionFromList(parent, selLeft);
                return true;
            }
            if (selRight != null) {
                var parent = GetParentListNode(selection);
                _changes.AcceptInsertionToList(parent, selRight);
                return true;
            }
            // Reached only when no case above matched; it stops in the debugger and reports false.
            Debugger.Break();
            return false;
        }

        public bool IsDirty()
        {
            return _changes.IsDirty();
        }

        /// <summary>
        /// These four fields identify the compared objects. Only the left pair is reopened for
        /// writing in Finish.
        /// </summary>
        private readonly Guid _leftObjectGuid;
        private readonly int _leftProjectHandle;
        private readonly Guid _rightObjectGuid;
        private readonly int _rightProjectHandle;
    }

    /// <summary>
    /// Leaf node for one setting value. Its assign delegate, if any, performs the write when a
    /// change is applied.
    /// </summary>
    internal class DiffNodeValue : IDiffGenericNode, IDiffGenericNodeWithSimpleValue
    {
        private readonly Action<object, object> _assign;
        private readonly bool _modifyable;
        private readonly Func<object, string> _toString;
        private readonly object _value;

        public DiffNodeValue(object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
        {
            _value = value;
            _toString = toString;
            _modifyable = modifyable;
            _assign = assign;
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return new IDiffGenericNode[0]; }
        }

        /// <summary>
        /// Compares stored values with Equals, and a null value equals only null. For example,
        /// boxed 5 equals boxed 5, but 5 does not equal "5".
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other)
        {
            var n = other as DiffNodeValue;
            if (n == null) {
                return false;
            }
            if (n.Value == null) {
                return _value == null;
            }
            return n.Value.Equals(_value);
        }

        public Icon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// A supplied formatter wins. Otherwise a null, empty or whitespace-only value, such as "
        /// ", is shown as Resources.DiffValueEmpty.
        /// </summary>
        public string GetString()
        {
            if (_toString != null) {
                return _toString(_value);
            }
            var s = _value != null ? _value.ToString() : null;
            if (string.IsNullOrWhiteSpace(s)) {
                s = Resources.DiffValueEmpty;
            }
            return s;
        }

        /// <summary>
        /// Without a delegate this is a no-op. For system event settings the delegate routes to
        /// SetSysEventProperty.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            if (_assign != null) {
                _assign(modifiableObject, value);
            }
        }

        public object Value
        {
            get { return _value; }
        }

        public bool Modifyable
        {
            get { return _modifyable; }
        }
    }

    /// <summary>
    /// Structural node whose flat equality depends only on its text, never on its children.
    /// </summary>
    internal class DiffNodeLabel : IDiffGenericNode
    {
        private readonly LList<IDiffGenericNode> _children;
        private readonly string _label;

        public DiffNodeLabel(string label)
        {
            _children = new LList<IDiffGenericNode>();
            _label = label;
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        /// <summary>
        /// Ordinal comparison with ==, so labels differing only in case do not match.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other)
        {
            var dln = other as DiffNodeLabel;
            if (dln == null) {
                return false;
            }
            return dln.GetString() == _label;
        }

        public string GetString()
        {
            return _label;
        }

        public Icon Icon
        {
            get { return null; }
        }

        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null);
            _children.Add(node);
        }
    }

    /// <summary>
    /// List member wrapping a domain object. VirtualIndex starts at -1 and is settable from
    /// outside.
    /// </summary>
    internal class DiffListObjectNode : IDiffGenericListMemberNode
    {
        private readonly LList<IDiffGenericNode> _children;
        private readonly string _name;

        private readonly object _object;

        public DiffListObjectNode(string name, object o)
        {
            VirtualIndex = -1;
            _name = name;
            _object = o;
            _children = new LList<IDiffGenericNode>();
        }

        public object Object
        {
            get { return _object; }
        }

		public bool EqualsFlat(IDiffGenericNode other)
		{
			var otherNode = other as DiffListObjectNode;
			if (otherNode == null) {
				return false;
			}
			// Both the displayed name and the wrapped object must be equal. Two events with the
			// same name but unequal objects therefore do not pair.
			return otherNode.GetString().Equals(_name) && _object.Equals(otherNode.Object);
		}

        public int VirtualIndex { get; set; }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public Icon Icon
        {
            get { return null; }
        }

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
        /// Both value members throw NotSupportedException, because a list member carries no single
        /// value of its own.
        /// </summary>
        public void AssignValue(IObject modifiableObject, object value)
        {
            throw new NotSupportedException();
        }

        public object Value { get { throw new NotSupportedException(); } }
    }

    /// <summary>
    /// List container whose adapter factory is applied to the modifiable object when insertions and
    /// deletions are executed.
    /// </summary>
    internal class DiffNodeList : IDiffGenericListNode
    {
        private readonly Func<IObject, IDiffGenericListModificationAdapter> _adapterFunc;
        private readonly LList<IDiffGenericNode> _children;
        private readonly string _label;

        public DiffNodeList(string label, Func<IObject, IDiffGenericListModificationAdapter> adapterFunc)
        {
            _label = label;
            _children = new LList<IDiffGenericNode>();
            _adapterFunc = adapterFunc;
        }

        /// <summary>
        /// Builds the adapter for the given object, then lets the generic list-modification
        /// algorithm apply the insertions and deletions. This node serves as the original list.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions,
                IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            var alg = APEnvironment.CreateDiffGenericListModification();
            var adapter = _adapterFunc(obj);
            alg.ExecuteListModifications(adapter, this, insertions, deletions);
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        /// <summary>
        /// Matches by label only, so the two sides' system event lists pair up regardless of their
        /// contents.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other)
        {
            var otherList = other as DiffNodeList;
            if (otherList == null) {
                return false;
            }
            return otherList.GetString() == GetString();
        }

        public Icon Icon
        {
            get { return null; }
        }

        public string GetString()
        {
            return _label;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }
    }

    /// <summary>
    /// Translates between list-member nodes and ISysEvent values, and writes the resulting event
    /// list into the captured configuration.
    /// </summary>
    internal class SystemEventAdapter : IDiffGenericListModificationAdapter
    {
        private readonly ITaskConfigObject4 _taskConfig;

        public SystemEventAdapter(ITaskConfigObject4 taskConfig)
        {
            _taskConfig = taskConfig;
        }

        /// <summary>
        /// Unwraps the ISysEvent held by a DiffListObjectNode. Any other node type fails the debug
        /// assertions.
        /// </summary>
        object IDiffGenericListModificationAdapter.MapOriginalListMemberToContent(IDiffGenericListMemberNode listMember)
        {
            var objectNode = listMember as DiffListObjectNode;
            Debug.Assert(objectNode != null);
            var sysEvent = objectNode.Object as ISysEvent;
            Debug.Assert(sysEvent != null);
            return sysEvent;
        }

        /// <summary>
        /// Rebuilds the whole list in the order given. Value entries are cast directly, and
        /// list-member entries are unwrapped from their node. The result replaces SystemEventList
        /// in one assignment.
        /// </summary>
        void IDiffGenericListModificationAdapter.AssignListContent(IEnumerable<IDiffGenericListModificationAssignmentBase> resultingList)
        {
            var sysEvents = new LList<ISysEvent>();
            foreach (var member in resultingList) {
                var val = member as IDiffGenericListModificationAssignmentValue;
                var lm = member as IDiffGenericListModificationAssignmentListMember;
                if (val != null) {
                    sysEvents.Add((ISysEvent)val.Value);
                } else if (lm != null) {
                    var obj = lm.ListMember as DiffListObjectNode;
                    Debug.Assert(obj != null);
                    var sysEvent = obj.Object as ISysEvent;
                    Debug.Assert(sysEvent != null);
                    sysEvents.Add(sysEvent);
                } else {
                    Debug.Fail("Internal error");
                }
            }
            _taskConfig.SystemEventList = sysEvents.ToList();
        }
    }

    /// <summary>
    /// Task id with read and write flags. The id is fixed by the constructor, while the flags stay
    /// writable.
    /// </summary>
    public class TaskDeployment
    {
        private bool _bRead;
        private bool _bWrite;
        private byte _byTaskId = 255;

        public TaskDeployment(byte byTaskId, bool bRead, bool bWrite)
        {
            _byTaskId = byTaskId;
            _bRead = bRead;
            _bWrite = bWrite;
        }

        public byte TaskId { get { return _byTaskId; } }
        public bool Read { get { return _bRead; } set { _bRead = value; } }
        public bool Write { get { return _bWrite; } set { _bWrite = value; } }
    }

    /// <summary>
    ///     This class is responsible for comparing two variable usage nodes based
    ///     on the value of a given column.
    /// </summary>
    internal class VariableUsageColumnComparer : System.Collections.IComparer
    {
        private bool _bAscending = true;
        private int _iColumn = -1;

        public VariableUsageColumnComparer(int iColumnIndex, bool bAscending)
        {
            _iColumn = iColumnIndex;
            _bAscending = bAscending;
        }

        #region IComparer Members

        /// <summary>
        /// The same reference returns 0 without reading any column. Otherwise both column strings
        /// are compared with String.CompareTo, and descending order swaps the operands. For
        /// example, "a" versus "b" gives a negative result ascending and a positive one descending.
        /// </summary>
        public int Compare(object o1, object o2)
        {
            if (o1 == o2) {
                return 0;
            }
            var item1 = (VariableUsageNode)o1;
            var item2 = (VariableUsageNode)o2;
            var val1 = (string)item1.GetValue(_iColumn);
            var val2 = (string)item2.GetValue(_iColumn);
            if (_bAscending) {
                return val1.CompareTo(val2);
            }
            return val2.CompareTo(val1);
        }
        #endregion
    }
}
