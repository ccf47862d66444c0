// Written from its callers (no part holds it): the editor of a safety task. Its table lists the application's safety
// programs in call order with their check state and comment (TaskTableModel, SafetyTaskTableNode); the task
// commands move entries, check or uncheck them all and refresh the list through it, and it writes the table back into
// the task object it edits.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Safety;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety.Application
{
    public class SafetyTaskEditor : AbstractSafetyEditor, ISafetyProgramChangedHandler
    {
        private readonly TreeTableView _taskTableView = new TreeTableView();
        private readonly List<SafetyTaskTableNode> _taskTableNodes = new List<SafetyTaskTableNode>();
        private TaskTableModel _model;

        public SafetyTaskEditor()
        {
            _taskTableView.Dock = DockStyle.Fill;
            Controls.Add(_taskTableView);
        }

        /// <summary>The task list's table.</summary>
        public TreeTableView TaskTableView
        {
            get { return _taskTableView; }
        }

        /// <summary>The table's rows in call order.</summary>
        public List<SafetyTaskTableNode> TaskTableNodes
        {
            get { return _taskTableNodes; }
        }

        /// <summary>Commits the changed task; a failure is shown, not thrown, as the other safety editors do.</summary>
        public static void DoCommitObjectChange(SafetyTaskObject taskObj, SafetyTaskObject taskOld)
        {
            try
            {
                taskObj.CommitObjectChange(taskOld);
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message + StringsSafety.ObjOtherCheckManually);
            }
        }

        /// <summary>Whether the editor holds its task for modification.</summary>
        public bool IsObjectToModify()
        {
            return _metaObjectCache != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObjectCache);
        }

        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            base.SetObject(nProjectHandle, objectGuid);
            ReadTableData();
        }

        public override void Reload()
        {
            _metaObjectCache = null;
            ReadTableData();
        }

        /// <summary>Fills the table from the task's list.</summary>
        private void ReadTableData()
        {
            _taskTableNodes.Clear();
            IMetaObject metaObject = GetObjectToRead();
            SafetyTaskObject taskObj = metaObject != null ? metaObject.Object as SafetyTaskObject : null;
            if (taskObj != null)
            {
                foreach (ISafetyTaskListEntry entry in taskObj.TaskListEntries)
                    _taskTableNodes.Add(new SafetyTaskTableNode(entry, this));
            }
            if (_model == null)
            {
                _model = new TaskTableModel(this);
                _taskTableView.Model = _model;
            }
            _model.Refill(null);
        }

        /// <summary>Writes the table's rows, in their order, into the task held for modification.</summary>
        public void WriteTableData()
        {
            IMetaObject metaObject = GetObjectToModify();
            SafetyTaskObject taskObj = metaObject != null ? metaObject.Object as SafetyTaskObject : null;
            if (taskObj == null)
                return;
            List<ISafetyTaskListEntry> entries = new List<ISafetyTaskListEntry>();
            foreach (SafetyTaskTableNode node in _taskTableNodes)
                entries.Add(new SafetyTaskListEntry(node.Checked, node.Program, node.Comment));
            taskObj.TaskListEntries = entries.ToArray();
        }

        /// <summary>Checks or unchecks every row.</summary>
        public void SetAllTaskEntriesCheckState(bool bChecked)
        {
            foreach (SafetyTaskTableNode node in _taskTableNodes)
                node.Checked = bChecked;
            _model.Refill(null);
        }

        /// <summary>Moves the program's row one place up or down; the row's new index (unchanged at either end).</summary>
        public int MoveTaskListEntry(string stProgram, bool bUp)
        {
            int nIndex = _taskTableNodes.FindIndex(n => n.Program == stProgram);
            if (nIndex < 0)
                return -1;
            int nNewIndex = bUp ? nIndex - 1 : nIndex + 1;
            if (nNewIndex < 0 || nNewIndex >= _taskTableNodes.Count)
                return nIndex;
            SafetyTaskTableNode node = _taskTableNodes[nIndex];
            _taskTableNodes.RemoveAt(nIndex);
            _taskTableNodes.Insert(nNewIndex, node);
            _model.Refill(null);
            return nNewIndex;
        }

        /// <summary>Opens the editor of the program in the table's selected row.</summary>
        public void GotoProgramObject(TreeTableView view)
        {
            if (view.SelectedNodes.Count == 0)
                return;
            SafetyTaskTableNode node = view.GetModelNode(view.SelectedNodes[0]) as SafetyTaskTableNode;
            IMetaObject taskMeta = GetObjectToRead();
            if (node == null || taskMeta == null)
                return;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetMetaObjectStub(taskMeta.ProjectHandle, taskMeta.ParentObjectGuid).SubObjectGuids)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(taskMeta.ProjectHandle, guid);
                if (stub.Name == node.Program)
                {
                    APEnvironment.Engine.Frame.OpenEditorView(stub, Guid.Empty, null);
                    return;
                }
            }
        }

        /// <summary>A program was saved: the list follows the application's programs.</summary>
        public void HandleProgramChange()
        {
            IMetaObject metaObject = GetObjectToModify();
            SafetyTaskObject taskObj = metaObject != null ? metaObject.Object as SafetyTaskObject : null;
            if (taskObj == null)
                return;
            taskObj.UpdateTaskListEntries();
            DoCommitObjectChange(taskObj, null);
            Save(true);
            ReadTableData();
        }
    }
}
