/*
 * Builds undoable edits of the flag that says whether an alarm instance's alarms are created.
 * CreateAction accepts only a bool that differs from the current flag. The constructor keeps both
 * values with the instance's unique id and the edited column. Redo and Undo call SetCreate, which
 * writes the flag into the instance found by id in the configuration to modify and into the
 * matching tree table node's instance, then raises a change on the model for that node.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action
{
    /// <summary>
    ///     Action to change whether the alarms of an alarm instance are created (written from the instance editor's
    ///     calls, as the alarm group reference's action).
    /// </summary>
    internal sealed class ChangeCreateTreeTableNodeAction : AlarmActionsCommon, IUndoableAction
    {
        private readonly bool _bNewCreate;
        private readonly bool _bOldCreate;
        /// <summary>
        /// Kept as an id so each Undo or Redo looks up the instance and node afresh.
        /// </summary>
        private readonly int _uniqueId;
        private readonly AlarmManagerInstancesEditorController _controller;
        private readonly InstanceAlarmEditorPosition _editorPosition;

        /// <summary>
        ///     Creates the action; <c>null</c> if the value is no flag or the flag does not change.
        /// </summary>
        internal static IUndoableAction CreateAction(InstanceAlarmNodeBase node, int iCol, object value,
            AlarmManagerInstancesEditorController controller)
        {
            // A value that is not a bool, or one equal to the current flag (for example true when
            // CreateAlarm is already true), yields null and no undo step.
            if (!(value is bool) || (bool)value == node.AlarmInstance.CreateAlarm)
                return null;
            return new ChangeCreateTreeTableNodeAction(node, iCol, node.AlarmInstance.CreateAlarm, (bool)value, controller);
        }

        private ChangeCreateTreeTableNodeAction(InstanceAlarmNodeBase node, int iCol, bool bOldCreate, bool bNewCreate,
            AlarmManagerInstancesEditorController controller)
        {
            _controller = controller;
            _bOldCreate = bOldCreate;
            _bNewCreate = bNewCreate;
            _uniqueId = node.AlarmInstance.UniqueId;
            _editorPosition = new InstanceAlarmEditorPosition(_uniqueId, iCol);
        }

        public string Description
        {
            // Reads, for example, "False -> True", since a bool formats as False or True.
            get { return string.Format("{0} -> {1}", _bOldCreate, _bNewCreate); }
        }

        public bool Merge(IUndoableAction action)
        {
            // Never merges, so each toggle stays its own undo step.
            return false;
        }

        public object Redo()
        {
            return SetCreate(_bNewCreate);
        }

        public object Undo()
        {
            return SetCreate(_bOldCreate);
        }

        private IInstanceAlarmEditorPosition SetCreate(bool bCreate)
        {
            // Either lookup may return null, and each write is skipped on its own; only a node
            // that was found raises the change.
            var alarmInstance = _controller.AlarmConfigurationObjectToModify.AlarmInstanceManager.FindById(_uniqueId);
            if (alarmInstance != null)
                alarmInstance.CreateAlarm = bCreate;
            InstanceAlarmNodeBase treeTableNode = _controller.GetTreeTableNode(_uniqueId);
            if (treeTableNode != null)
            {
                treeTableNode.AlarmInstance.CreateAlarm = bCreate;
                _controller.Model.RaiseChanged(CreateEventArgs(_controller.Model, treeTableNode));
            }
            // Returns the position of the edited cell to the caller of Redo or Undo.
            return _editorPosition;
        }
    }
}
