using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm {
	/// <summary>
    /// Action, which handles a changed value of an alarm on delay time or off delay time respectively.
	/// </summary>
	internal sealed class ChangeAlarmDelayTimeTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction {
	
        #region Instance Variables

        private readonly string _stNewDelayTime;
        private readonly string _stOldDelayTime;
        /// <summary>
        /// Chooses between the on delay, stored as MinPendingTime, and the off delay.
        /// </summary>
        private readonly bool _bIsOnDelayTime;

        #endregion // Instance Variables

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmDelayTimeTreeTableNodeAction" /> if the given <paramref name="value" /> is a string
        /// and the alarm group is modifyable (working copy). 
        /// </summary>
        /// <param name="node">The node with the changed alarm delay time value</param>
        /// <param name="iCol">The column index of the changed alarm delay time value</param>
        /// <param name="value">The new value, should be a string</param>
        /// <param name="bIsOnDelayTime">True if the delay time is the on delay time, false if it is the off delay time</param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        /// <returns>An instance of <see cref="ChangeAlarmDelayTimeTreeTableNodeAction" /> if the given <paramref name="value" /> is a string
        /// and the alarm group is modifyable (working copy). Otherwise it returns null.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, bool bIsOnDelayTime, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;

            string stNewDelayTime = value as string;
            string stOldDelayTime = null;

            if (bIsOnDelayTime) {
                stOldDelayTime = node.Alarm.MinPendingTime;
            } else {
                // Alarms without IAlarm5 have no off delay; the old value then counts as null, so
                // any non-empty entry creates an action.
                IAlarm5 alarm5 = node.Alarm as IAlarm5;
                if (alarm5 != null) {
                    stOldDelayTime = alarm5.OffDelayTime;
                }
            }

            if (IsCreateUndoableAction(stNewDelayTime, stOldDelayTime, alarmGroupObjectModel)) {
                action = new ChangeAlarmDelayTimeTreeTableNodeAction(node, iCol, stOldDelayTime, stNewDelayTime, bIsOnDelayTime, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
            }

            return action;
        }
		#endregion // Methods 

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmDelayTimeTreeTableNodeAction" />
        /// </summary>
        /// <param name="node">The node with the changed alarm delay time value</param>
        /// <param name="iCol">The column index of the changed alarm delay time value</param>
        /// <param name="stOldDelayTime">The old value before the change</param>
        /// <param name="stNewDelayTime">The new value</param>        
        /// <param name="bIsOnDelayTime">True if the delay time is the on delay time, false if it is the off delay time</param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        private ChangeAlarmDelayTimeTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldDelayTime, string stNewDelayTime, bool bIsOnDelayTime, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {

            _stNewDelayTime = stNewDelayTime;
            _stOldDelayTime = stOldDelayTime;
            _bIsOnDelayTime = bIsOnDelayTime;
        }

        /// <summary>
        /// Null and empty count as equal; any other difference, including case, is a change. Also
        /// false when there is no working copy.
        /// </summary>
        private static bool IsCreateUndoableAction(string stNewMinPendingTime, string stOldMinPendingTime, IAlarmGroupObjectModel alarmGroupObjectModel) {
            if ((!string.IsNullOrEmpty(stOldMinPendingTime) && string.IsNullOrEmpty(stNewMinPendingTime)) ||
                (string.IsNullOrEmpty(stOldMinPendingTime) && !string.IsNullOrEmpty(stNewMinPendingTime)) ||
                (!string.IsNullOrEmpty(stOldMinPendingTime) && !string.IsNullOrEmpty(stNewMinPendingTime) && !stNewMinPendingTime.Equals(stOldMinPendingTime))) { // only create action if value changed
                if (alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                    return true;
                }
            }

            return false;
        }

        #endregion // Constructor

        #region IUndoableAction Implementation

        public string Description {
            get {
                // The same description text is used for the on and the off delay.
                return string.Format(Strings.ChangeMinPendingTimeAction_Description, _stOldDelayTime, _stNewDelayTime);
            }
        }

        public object Undo() {
            return SetDelayTime(_stOldDelayTime);
        }

        public object Redo() {
            return SetDelayTime(_stNewDelayTime);
        }

        #endregion // IUndoableAction Implementation

        #region Methods

        private EditorPosition SetDelayTime(string stDelayTime) {
            IAlarm alarm = _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID);

            if (_bIsOnDelayTime) {
                _node.Alarm.MinPendingTime = stDelayTime;
                alarm.MinPendingTime = stDelayTime;
            } else {
                // The row and the working copy are cast separately; each one that lacks IAlarm5 is
                // skipped without error.
                IAlarm5 alarm5 = _node.Alarm as IAlarm5;
                if (alarm5 != null) alarm5.OffDelayTime = stDelayTime;

                IAlarm5 changedAlarm = alarm as IAlarm5;
                if (changedAlarm != null) changedAlarm.OffDelayTime = stDelayTime;
            }

            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            return this.EditorPosition;
        }

		#endregion
	}
}
