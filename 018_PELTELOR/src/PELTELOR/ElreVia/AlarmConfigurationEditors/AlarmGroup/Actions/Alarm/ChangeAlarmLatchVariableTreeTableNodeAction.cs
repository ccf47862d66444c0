using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm {
    /// <summary>
    /// Action, which handles a changed value of a latch variable.
    /// </summary>
    internal sealed class ChangeAlarmLatchVariableTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction {

        #region Instance Variables

        private string _stNewLatchVariable;
        private string _stOldLatchVariable;
        /// <summary>
        /// Which latch variable is meant, counted from 1.
        /// </summary>
        private byte _byWhichLatchVar;

        #endregion // Instance Variables

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmLatchVariableTreeTableNodeAction" /> if the given <paramref name="value" /> is a string
        /// and the alarm group is modifyable (working copy). 
        /// </summary>
        /// <param name="node">The node with the changed latch variable value</param>
        /// <param name="iCol">The column index of the changed latch variable value</param>
        /// <param name="value">The new value, should be a string</param>
        /// <param name="byWhichLatchVar">A flag which tells which value is changed (1 - LatchVariable1, 2 - LatchVariable2)</param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        /// <returns>An instance of <see cref="ChangeAlarmLatchVariableTreeTableNodeAction" /> if the given <paramref name="value" /> is a string
        /// and the alarm group is modifyable (working copy). Otherwise it returns null.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, byte byWhichLatchVar, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;

            string stNewLatchVariable = value as string;
            string stOldLatchVariable = null;
            bool bHasVariable = true;

            IAlarm3 alarm3 = node.Alarm as IAlarm3;
            // Alarms without IAlarm3 know only the variables 1 and 2; any other number yields no
            // action.
            if (alarm3 == null) {
                switch (byWhichLatchVar) {
                    case 1:
                        stOldLatchVariable = node.Alarm.LatchVariable1;
                        break;
                    case 2:
                        stOldLatchVariable = node.Alarm.LatchVariable2;
                        break;
                    default:
                        bHasVariable = false;
                        break;
                }
            } else if (byWhichLatchVar <= alarm3.CountLatchVariables) {
                stOldLatchVariable = alarm3.GetLatchVariable(byWhichLatchVar);
            } else {
                bHasVariable = false;
            }

            if (bHasVariable) {
                // Null and empty count as equal; only a real change with a working copy yields an
                // action.
                if ((!string.IsNullOrEmpty(stOldLatchVariable) && string.IsNullOrEmpty(stNewLatchVariable)) ||
                (string.IsNullOrEmpty(stOldLatchVariable) && !string.IsNullOrEmpty(stNewLatchVariable)) ||
                (!string.IsNullOrEmpty(stOldLatchVariable) && !string.IsNullOrEmpty(stNewLatchVariable) && !stNewLatchVariable.Equals(stOldLatchVariable))) { // only create action if value changed
                    if (alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                        action = new ChangeAlarmLatchVariableTreeTableNodeAction(node, iCol, stOldLatchVariable, stNewLatchVariable, byWhichLatchVar, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                    }
                }
            }

            return action;
        }
        #endregion // Methods 

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmLatchVariableTreeTableNodeAction" />
        /// </summary>
        /// <param name="node">The node with the changed latch variable value</param>
        /// <param name="iCol">The column index of the changed latch variable value</param>
        /// <param name="stOldLatchVariable">The old value before the change</param>
        /// <param name="stNewLatchVariable">The new value</param>        
        /// <param name="byWhichLatchVar">A flag which tells which value is changed (1 - LatchVariable1, 2 - LatchVariable2)</param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        private ChangeAlarmLatchVariableTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldLatchVariable, string stNewLatchVariable, byte byWhichLatchVar, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {

            _stNewLatchVariable = stNewLatchVariable;
            _stOldLatchVariable = stOldLatchVariable;
            _byWhichLatchVar = byWhichLatchVar;
        }

        #endregion // Constructor

        #region IUndoableAction Implementation

        public string Description {
            get {
                return string.Format(Strings.ChangeAlarmLatchVariableAction_Description, _byWhichLatchVar, _stOldLatchVariable, _stNewLatchVariable);
            }
        }

        public object Undo() {
            return SetLatchVariable(_stOldLatchVariable);
        }

        public object Redo() {
            return SetLatchVariable(_stNewLatchVariable);
        }

        #endregion // IUndoableAction Implementation

        #region Methods

        private EditorPosition SetLatchVariable(string stLatchVariable) {
            SetLatchVariable(stLatchVariable, _node.Alarm);
            IAlarm alarm = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);
            SetLatchVariable(stLatchVariable, alarm);
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);

            return this.EditorPosition;
        }

        /// <summary>
        /// Without IAlarm3 any number other than 1 or 2 writes nothing.
        /// </summary>
        private void SetLatchVariable(string stLatchVariable, IAlarm alarm) {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 == null) {
                switch (_byWhichLatchVar) {
                    case 1:
                        alarm.LatchVariable1 = stLatchVariable;
                        break;
                    case 2:
                        alarm.LatchVariable2 = stLatchVariable;
                        break;
                }
            } else {
                alarm3.SetLatchVariable(_byWhichLatchVar, stLatchVariable);
            }
        }

        #endregion
    }
}
