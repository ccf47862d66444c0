/*
 * Base for undoable changes to one value of an alarm's observation type, reached through a tree
 * table node. Subclasses decide in DetermineOldAndNewValue whether a change applies, and they keep
 * the old and new values. Undo and Redo write the chosen value into the node's alarm and into the
 * group's alarm with the same ID. They then raise a change on the node and notify the listener.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes
{
    internal abstract class AbstractObservationTypeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        /// <summary>
        /// Type of the node's observation, captured at construction. It is assigned after
        /// DetermineOldAndNewValue, so that override cannot read it.
        /// </summary>
        protected ObservationType _observationType;

        public abstract string Description
        {
            get;
        }

        /// <summary>
        /// Returning false makes Undo and Redo do nothing but return EditorPosition.
        /// </summary>
        protected abstract bool DetermineOldAndNewValue(IObservationType observationType, object value);

        protected abstract void SetValue(IAlarm alarm, object value);

        protected abstract object OldValue
        {
            get;
        }

        protected abstract object NewValue
        {
            get;
        }

        protected abstract void NotifyPresentationLayer(IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, object value);

        internal AbstractObservationTypeAction(AlarmTreeTableNode node, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, 1, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            // This virtual call runs the subclass override before the subclass constructor body,
            // so overrides must not depend on anything that body sets.
            _bUndoRedoPossible = DetermineOldAndNewValue(node.Alarm.ObservationType, value);
            _observationType = node.Alarm.ObservationType.Type;
        }

        public object Undo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarm alarmInTreeTable = _node.Alarm;
                // The alarm shown in the tree table and the alarm found in the group by the same
                // ID both receive the value, keeping the table and the group in step.
                IAlarm alarmAlarmGroup = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(alarmInTreeTable.ID);
                object oldValue = OldValue;
                
                SetValue(alarmInTreeTable, oldValue);
                SetValue(alarmAlarmGroup, oldValue);

                // The node is refreshed first, and then the listener gets the value that was just
                // written.
                _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
                NotifyPresentationLayer(_alarmGroupObjectEditorModelListener, oldValue);
            }
            
            return EditorPosition;
        }

        public object Redo()
        {
            if (_bUndoRedoPossible)
            {
                IAlarm alarmInTreeTable = _node.Alarm;
				IAlarm alarmAlarmGroup = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(alarmInTreeTable.ID);
                object newValue = NewValue;

                SetValue(alarmInTreeTable, newValue);
                SetValue(alarmAlarmGroup, newValue);

                // Same order as in Undo, with the new value.
                _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
                NotifyPresentationLayer(_alarmGroupObjectEditorModelListener, newValue);
            }
            
            return EditorPosition;
        }
    }
}
