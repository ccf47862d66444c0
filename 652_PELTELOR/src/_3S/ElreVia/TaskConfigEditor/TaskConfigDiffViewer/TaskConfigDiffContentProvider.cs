/*
 * Supplies the comparison viewer with two node trees, built the same way from the left and right
 * task configurations. It decides which differences may be accepted and records accepted ones in a
 * modifications table. Events and task groups become list members whose settings are value nodes
 * carrying write-back delegates. When Finish commits with pending changes, the table applies them
 * to the left object checked out for modification, so only the left side is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TaskConfigEditor.TaskConfigDiffViewer
{
    class TaskConfigDiffContentProvider : IDiffGenericContentProvider2
    {
        /// <summary>
        /// One table per provider instance collects accepted value changes, insertions and
        /// deletions until Finish or ResetModifications.
        /// </summary>
        readonly IDiffGenericModificationsTable _changes;

        readonly int _leftProjectHandle;
        readonly Guid _leftObjectGuid;

        readonly int _rightProjectHandle;
        readonly Guid _rightObjectGuid;

        public TaskConfigDiffContentProvider(int leftProjectHandle, Guid leftObjectGuid, int rightProjectHandle, Guid rightObjectGuid)
        {
            _leftProjectHandle = leftProjectHandle;
            _leftObjectGuid = leftObjectGuid;

            _rightProjectHandle = rightProjectHandle;
            _rightObjectGuid = rightObjectGuid;

            _changes = APEnvironment.CreateDiffModificationsTable();
        }

        /// <summary>
        /// Set by the viewer; GetParent needs it, so it must be assigned before insertions or
        /// deletions are checked or accepted.
        /// </summary>
        public IDiffGenericViewer ParentViewer { get; set; }

        public void Finish(bool commit)
        {
            // Nothing is written unless the caller commits and at least one change was accepted.
            if (commit && IsDirty())
            {
                IObject toModify = null;
                try
                {
                    toModify = GetLeftToModify();
                    _changes.AssignModifications(toModify);
                }
                finally
                {
                    // Runs even when AssignModifications throws, so an object obtained for
                    // modification is handed back through SetObject; commit is always true at this
                    // point.
                    if (toModify != null)
                    {
                        APEnvironment.ObjectMgr.SetObject(toModify.MetaObject, commit, this);
                    }
                }
            }
        }

        private IObject GetLeftToModify()
        {
            return APEnvironment.ObjectMgr.GetObjectToModify(_leftProjectHandle, _leftObjectGuid).Object;
        }

        public IDiffGenericNode GetLeftTree()
        {
            return GetTree(_leftProjectHandle, _leftObjectGuid);
        }

        /// <summary>
        /// Wraps a single value node in a label node carrying the setting's caption, so each
        /// setting appears as a caption with its value beneath.
        /// </summary>
        static DiffNodeLabel CreateSetting(string label, object value, bool modifyable, Action<object, object> assign, Func<object, string> toString)
        {
            var setting = new DiffNodeLabel(label);
            setting.AddChild(new DiffNodeValue(value, modifyable, assign, toString));
            return setting;
        }

        /// <summary>
        /// Write-back for one event setting. The parameters arrive as object because they come from
        /// the assign delegate: _taskConfig is the object being modified and _systemEvent is the
        /// event captured from the tree.
        /// </summary>
        private static void SetSysEventProperty(string property, object _taskConfig, object _systemEvent, object value)
        {
            var taskConfig = (ITaskConfigObject4) _taskConfig;
            var sysEvent = (ISysEvent) _systemEvent;

            var list = taskConfig.SystemEventList;
            for (int i = 0; i < list.Count; ++i)
            {
                // Events are matched with IsEqualEvent rather than by reference, because the
                // captured event can belong to the right-hand tree while the list belongs to the
                // left object being modified.
                if (list[i].IsEqualEvent(sysEvent))
                {
                    ReflectionUtils.SetPropertyValue(taskConfig.SystemEventList[i], property, value);
                    // The list is assigned back to SystemEventList so the task configuration
                    // receives the edited list through its setter.
                    taskConfig.SystemEventList = list;
                    return;
                }
            }
            // Reached only when no event matches; nothing is changed then.
            Debug.Fail("Internal error. Can't find SystemEvent to change.");
        }

        private static IDiffGenericNode CreateSysEvents(ITaskConfigObject4 taskConfig)
        {
            var systemEvents = taskConfig.SystemEventList;
            System.Diagnostics.Debug.Assert(systemEvents != null);

            // The adapter factory runs against the object being modified and replaces its
            // SystemEventList with a new List built from the merged array.
            var root = new DiffNodeList<ITaskConfigObject4>(Resources.SystemEvents, o => new GenericListAdapter<ISysEvent, ITaskConfigObject4>(o, (ITaskConfigObject4 toModify, ISysEvent[] list) =>
            {
                toModify.SystemEventList = list.ToList();
            }));

            // Each tuple holds the caption resource, the property name read by reflection, and
            // whether the setting may be taken over from the other side. Identifiers and the
            // parameter version are display-only.
            var settings = new List<Tuple<string, string, bool>>() {
                Tuple.Create(Resources.DiffSysEventName,            "Eventname", true),
                Tuple.Create(Resources.DiffSysEventDescription,     "Description", true),
                Tuple.Create(Resources.DiffSysEventComponentId,     "ComponentId", false),
                Tuple.Create(Resources.DiffSysEventEventId,         "EventId", false),
                Tuple.Create(Resources.DiffSysEventParameterId,     "ParameterId", false),
                Tuple.Create(Resources.DiffSysEventParameterVersion,"ParameterVersion", false),
                Tuple.Create(Resources.DiffSysEventLibrary,         "Library", true),
                Tuple.Create(Resources.DiffSysEventActive,          "Active", true),
                Tuple.Create(Resources.DiffSysEventFunctionToCall,  "FunctionToCallName", true),
                Tuple.Create(Resources.DiffSysEventPosition,        "Position", true),
            };

            foreach (var ev in systemEvents)
            {
                var evNode = new DiffListObjectNode(ev.Eventname, ev);

                foreach (var setting in settings)
                    {
                    // Copying the property name into a local gives each closure its own value, and
                    // ev is captured per iteration. As a result, every assign delegate writes the
                    // setting it was built for.
                    string property = setting.Item2;
                    var prop = ev.GetType().GetProperty(setting.Item2);
                    Debug.Assert(prop != null);
                    var value = prop.GetValue(ev, null);
                    evNode.AddChild(CreateSetting(setting.Item1, value, setting.Item3, (o, v) => SetSysEventProperty(property, o, ev, v), null));

                }

                root.AddChild(evNode);
            }



            return root;
        }

        /// <summary>
        /// Treats two task groups as equal when they are the same reference, or when both are
        /// non-null with the same Groupname. Hash codes come from Groupname, so they agree with
        /// Equals; the object overloads go through an as-cast.
        /// </summary>
        class FlatTaskGroupEqualityComparer : IEqualityComparer<ITaskGroup>, IEqualityComparer<object>
        {
            public static readonly FlatTaskGroupEqualityComparer Instance = new FlatTaskGroupEqualityComparer();

            public bool Equals(object x, object y)
            {
                return this.Equals(x as ITaskGroup, y as ITaskGroup);
            }

            public bool Equals(ITaskGroup x, ITaskGroup y)
            {
                if (x == y)
                    return true;

                if (x == null || y == null)
                    return false;

                return x.Groupname == y.Groupname;
            }

            public int GetHashCode(object obj)
            {
                return GetHashCode((ITaskGroup)obj);
            }

            public int GetHashCode(ITaskGroup obj)
            {
                return obj.Groupname.GetHashCode();
            }
        }

        /// <summary>
        /// Same write-back pattern as for system events, but groups are matched by Groupname and
        /// the edited array is stored back with SetTaskGroups.
        /// </summary>
        private static void SetTaskGroupProperty(string property, object _taskConfig, object _taskGroup, object value)
        {
            var taskConfig = (ITaskConfigObject7)_taskConfig;
            var taskGroup = (ITaskGroup)_taskGroup;

            var list = taskConfig.GetTaskGroups();
            for (int i = 0; i < list.Length; ++i)
            {
                if (list[i].Groupname == taskGroup.Groupname)
                {
                    ReflectionUtils.SetPropertyValue(list[i], property, value);
                    taskConfig.SetTaskGroups(list);
                    return;
                }
            }
            Debug.Fail("Internal error. Can't find TaskGroup to change.");
        }

        private static IDiffGenericNode CreateTaskGroups(ITaskConfigObject7 obj7)
        {
            ITaskGroup[] systemEvents = obj7.GetTaskGroups();

            var root = new DiffNodeList<ITaskConfigObject7>(Resources.TabTaskGroups, o => new GenericListAdapter<ITaskGroup, ITaskConfigObject7>(o, (ITaskConfigObject7 toModify, ITaskGroup[] tasksGroups) => {
                toModify.SetTaskGroups(tasksGroups);
            }));

            // Only Groupname may be taken over from the other side; Editable and DefaultGroup are
            // display-only.
            var settings = new List<Tuple<string, string, bool>>() {
                Tuple.Create(Resources.DiffGroupname,            "Groupname", true),
                Tuple.Create(Resources.DiffEditable,     "Editable", false),
                Tuple.Create(Resources.DiffDefaultGroup,     "DefaultGroup", false),
            };

            foreach (var tg in systemEvents)
            {
                // Each group node is labeled with its Groupname and receives the comparer that
                // equates groups by Groupname alone.
                var evNode = new DiffListObjectNode(
                    tg.Groupname,
                    tg,
                    FlatTaskGroupEqualityComparer.Instance);

                foreach (var setting in settings)
                {
                    string property = setting.Item2;
                    var prop = tg.GetType().GetProperty(setting.Item2);
                    Debug.Assert(prop != null);
                    var value = prop.GetValue(tg, null);
                    evNode.AddChild(CreateSetting(setting.Item1, value, setting.Item3, (o, v) => SetTaskGroupProperty(property, o, tg, v), null));
                }

                //Core extra con convert
                if (tg.Core < 0)
                {
                    evNode.AddChild(CreateSetting(Resources.DiffCore, (TaskConfig.TaskGroupType)tg.Core, true, (o, v) => SetTaskGroupProperty("Core", o, tg, v), o => o.ToString()));
                }
                else
                {
                    evNode.AddChild(CreateSetting(Resources.DiffCore, tg.Core, true, (o, v) => SetTaskGroupProperty("Core", o, tg, v), o => o.ToString()));
                }

                root.AddChild(evNode);
            }

            return root;
        }

        /// <summary>
        /// Reads the object without checking it out, and the root label is the object's name.
        /// Target task strings appear only when the info implements ITargetTaskInfo4. External and
        /// system events appear only when their lists are non-null, and task groups only when the
        /// object implements ITaskConfigObject7.
        /// </summary>
        private static IDiffGenericNode GetTree(int nProjLeft, Guid gdObjLeft)
        {
            var taskConfigMO = APEnvironment.ObjectMgr.GetObjectToRead(nProjLeft, gdObjLeft);
            System.Diagnostics.Debug.Assert(taskConfigMO != null);

            var taskConfig = taskConfigMO.Object as ITaskConfigObject4;

            System.Diagnostics.Debug.Assert(taskConfig != null);
            var root = new DiffNodeLabel(taskConfig.MetaObject.Name);

            ITargetTaskInfo4 iTargetTaskInfo = taskConfig.GetITargetTaskInfo() as ITargetTaskInfo4;
            if (iTargetTaskInfo != null)
            {
                var node = new DiffNodeLabel(Resources.TabnameTaskConfigRoot);
                // Target task entries and external events are plain labels, so their differences
                // are shown but can never be accepted.
                foreach (var attr in TaskConfigEditor.CollectTargetTaskInfoStrings(iTargetTaskInfo))
                {
                    node.AddChild(new DiffNodeLabel(attr));
                }
                root.AddChild(node);
            }

            List<string> externalEvents = taskConfig.ExternalEvents;
            if (externalEvents != null)
            {
                var node = new DiffNodeLabel(Resources.DiffExternalEvents);
                foreach (var ev in externalEvents)
                {
                    node.AddChild(new DiffNodeLabel(ev));
                }
                root.AddChild(node);
            }

            if (taskConfig.SystemEventList != null)
            {
                IDiffGenericNode sysevnode = CreateSysEvents(taskConfig);
                root.AddChild(sysevnode);
            }


            var tc7 = taskConfig as ITaskConfigObject7;
            if (tc7 != null)
            {
                IDiffGenericNode tgn = CreateTaskGroups(tc7);
                root.AddChild(tgn);
            }

            return root;
        }

        public IDiffGenericNode GetRightTree()
        {
            return GetTree(_rightProjectHandle, _rightObjectGuid);
        }

        /// <summary>
        /// Both sides must carry a simple value; a missing side makes this false.
        /// </summary>
        bool IsSimpleValueModification(IDiffGenericNodePair selection)
        {
            System.Diagnostics.Debug.Assert(selection != null);
            return selection.Left is IDiffGenericNodeWithSimpleValue && selection.Right is IDiffGenericNodeWithSimpleValue;
        }

        /// <summary>
        /// A value pair is accepted unless its left node is a non-modifiable DiffNodeValue. A left
        /// label, or both sides present otherwise, is refused. A member missing on the left can be
        /// inserted only if its parent exists on the left, and one missing on the right can be
        /// deleted only if its parent exists on the right.
        /// </summary>
        public bool CanAcceptSingle(IDiffGenericNodePair selection)
        {
            if (IsSimpleValueModification(selection))
            {
                var l = selection.Left as DiffNodeValue;
                return l == null || l.Modifyable;
            }

            if (selection.Left is DiffNodeLabel)
                return false;

            if (selection.Left != null && selection.Right != null)
                return false;

            if (selection.Left == null)
            {
                return GetParent(selection).Left != null;
            }
            else
            {
                return GetParent(selection).Right != null;
            }
        }

        private IDiffGenericNodePair GetParent(IDiffGenericNodePair selection)
        {
            System.Diagnostics.Debug.Assert(selection != null);
            var v = ParentViewer;
            System.Diagnostics.Debug.Assert(v != null);
            return v.GetParentNode(selection);
        }

        private IDiffGenericListNode GetParentListNode(IDiffGenericNodePair selection)
        {
            System.Diagnostics.Debug.Assert(selection != null);
            IDiffGenericNodePair result = GetParent(selection);
            System.Diagnostics.Debug.Assert(result != null);

            IDiffGenericListNode l = result.Left as IDiffGenericListNode;
            System.Diagnostics.Debug.Assert(l != null);
            return l;
        }

        /// <summary>
        /// Order matters: paired list members are checked first and recorded as a value
        /// modification returning true, while a simple value change returns false. A left-only
        /// member is recorded as a deletion from the parent list and a right-only member as an
        /// insertion, both returning true.
        /// </summary>
        public bool AcceptSingle(IDiffGenericNodePair selection)
        {
            System.Diagnostics.Debug.Assert(CanAcceptSingle(selection));

            var l = selection.Left as IDiffGenericListMemberNode;
            var r = selection.Right as IDiffGenericListMemberNode;

            if (l != null && r != null)
            {
                _changes.AcceptValueModification(selection);
                return true;
            }


            if (IsSimpleValueModification(selection))
            {
                _changes.AcceptValueModification(selection);
                return false;
            }

            if (l != null)
            {
                IDiffGenericListNode parent = GetParentListNode(selection);
                _changes.AcceptDeletionFromList(parent, l);
                return true;
            }

            if (r != null)
            {
                IDiffGenericListNode parent = GetParentListNode(selection);
                _changes.AcceptInsertionToList(parent, r);
                return true;
            }

            // Reached only for a selection that none of the cases above match; it breaks into the
            // debugger and reports that nothing was accepted.
            Debugger.Break();
            return false;
        }

        public bool IsDirty()
        {
            return _changes.IsDirty();
        }

        /// <summary>
        /// Requires the table to implement IDiffGenericModificationsTable2 and throws
        /// InvalidOperationException otherwise.
        /// </summary>
        public void ResetModifications()
        {
            var c = _changes as IDiffGenericModificationsTable2;
            if (c == null)
            {
                throw new InvalidOperationException("Requires IDiffGenericModificationsTable2");
            }
            c.Reset();
        }
    }
}
