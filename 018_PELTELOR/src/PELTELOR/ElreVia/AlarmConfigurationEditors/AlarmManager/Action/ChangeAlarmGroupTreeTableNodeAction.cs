using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmManager.Action
{
    /// <summary>
    ///     Action to change alarm group instance reference.
    /// </summary>
    internal sealed class ChangeAlarmGroupTreeTableNodeAction : AlarmActionsCommon, IUndoableAction
    {
        #region fields
        private readonly IAlarmGroupObject _newAlarmGroupInstance;
        private readonly IAlarmGroupObject _oldAlarmGroupInstance;
        private readonly int _uniqueId;
        private readonly AlarmManagerInstancesEditorController _alarmGroupObjectController;
        private readonly InstanceAlarmEditorPosition _editorPosition;
        #endregion

        /// <summary>
        ///     Creates an action to change the alarm group instance reference of an alarm.
        /// </summary>
        /// <param name="node">The new node.</param>
        /// <param name="iCol">The current column.</param>
        /// <param name="value">The new value to set.</param>
        /// <param name="alarmGroupObjectModel">The alarm group object model.</param>
        /// <returns>The created undoable action; <c>null</c> will be returned if there are no changes necessary.</returns>
        internal static IUndoableAction CreateAction(InstanceAlarmNodeBase node, int iCol, object value, 
            AlarmManagerInstancesEditorController alarmGroupObjectModel)
        {
            IUndoableAction action = null;
            IAlarmGroupObject newAlarmGroup = value as IAlarmGroupObject;
            // Values that are not alarm group objects produce no action.
            if (newAlarmGroup != null)
            {
                IAlarmGroupObject oldAlarmGroup = node.AlarmInstance.GetAlarmGroupInstance(
                    alarmGroupObjectModel.ProjectHandle, alarmGroupObjectModel.ObjectGuid);
                // A null old group always yields an action; an equal group yields null so no undo
                // entry is recorded for a no-op edit.
                if (oldAlarmGroup == null || !newAlarmGroup.Equals(oldAlarmGroup))
                {
                    action = new ChangeAlarmGroupTreeTableNodeAction(node, iCol, oldAlarmGroup,
                                      newAlarmGroup, alarmGroupObjectModel);
                }
            }
            return action;
        }

        /// <summary>
        ///     Creates an action to change the alarm group instance reference of an alarm.
        /// </summary>
        /// <param name="node">The current node.</param>
        /// <param name="iCol">The current column.</param>
        /// <param name="oldAlarmGroup">The old value to set.</param>
        /// <param name="newAlarmGroup">The new value to set.</param>
        /// <param name="alarmGroupObjectModel">The alarm group object model.</param>
        private ChangeAlarmGroupTreeTableNodeAction(InstanceAlarmNodeBase node, int iCol, IAlarmGroupObject oldAlarmGroup,
             IAlarmGroupObject newAlarmGroup, AlarmManagerInstancesEditorController alarmGroupObjectModel)
        {
            _alarmGroupObjectController = alarmGroupObjectModel;
            _newAlarmGroupInstance = newAlarmGroup;
            _oldAlarmGroupInstance = oldAlarmGroup;
            // Only the unique id is stored, not the node, so undo and redo find the current
            // instance and table node even if they were rebuilt in between.
            _uniqueId = node.AlarmInstance.UniqueId;
            _editorPosition = new InstanceAlarmEditorPosition(_uniqueId, iCol);
        }

        #region IUndoableAction Members

        /// <inheritdoc />
        public string Description
        {
            get
            {
                string oldValue = "(none)";
                string newValue = "(none)";
                if (_oldAlarmGroupInstance != null)
                {
                    // Assumes a non-null group still has a meta object; the string "(none)" only
                    // covers a null group.
                    oldValue = _oldAlarmGroupInstance.MetaObject.Name;
                }
                if (_newAlarmGroupInstance != null)
                {
                    newValue = _newAlarmGroupInstance.MetaObject.Name;
                }
                return string.Format(Strings.ChangeAlarmGroupInstanceTreeTableNodeAction_Description, oldValue, newValue);
            }
        }

        /// <inheritdoc />
        public bool Merge(IUndoableAction action)
        {
            // Never merged, so each group change is its own undo step.
            return false;
        }

        /// <inheritdoc />
        public object Redo()
        {
            return SetAlarmGroupInstance(_uniqueId, _newAlarmGroupInstance);
        }

        /// <inheritdoc />
        public object Undo()
        {
            // Undo may set a null group when the alarm had none before.
            return SetAlarmGroupInstance(_uniqueId, _oldAlarmGroupInstance);
        }
        #endregion

        #region helper methods
        /// <summary>
        /// Sets the instance of an alarm group reference.
        /// </summary>
        /// <param name="id">The unique id of the alarm instance to modify.</param>
        /// <param name="alarmGroupInstance">The alarm group instance to set.</param>
        private IInstanceAlarmEditorPosition SetAlarmGroupInstance(int id, IAlarmGroupObject alarmGroupInstance)
        {
            // Changes the alarm configuration being edited; an unknown id is skipped silently.
            _alarmGroupObjectController.AlarmConfigurationObjectToModify.AlarmInstanceManager.FindById(id)?.SetAlarmGroupInstance(alarmGroupInstance);
            InstanceAlarmNodeBase treeTableNode = _alarmGroupObjectController.GetTreeTableNode(id);
            if (treeTableNode != null)
            {
                // The tree node holds its own alarm instance, which is updated as well so the
                // table shows the new group.
                treeTableNode.AlarmInstance.SetAlarmGroupInstance(alarmGroupInstance);
                // Raised only when the row exists in the table; the configuration change above
                // happens either way.
                _alarmGroupObjectController.Model.RaiseChanged(CreateEventArgs(_alarmGroupObjectController.Model, treeTableNode));
            }
            // Returned position (unique id and column) lets the editor return to the edited cell
            // after undo or redo.
            return _editorPosition;
        }
        #endregion
    }
}
