using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm {
	/// <summary>
    /// Action, which handles a changed higher priority alarm.
	/// </summary>
	internal sealed class ChangeHigherPrioAlarmTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction {
	
        #region Instance Variables

        private string _stNewHigherPrioAlarm;
        private string _stOldHigherPrioAlarm;

        #endregion // Instance Variables

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="ChangeHigherPrioAlarmTreeTableNodeAction" /> if the given <paramref name="value" /> is an instance of <see cref="IAlarm" />
        /// and the alarm group is modifyable (working copy). 
        /// </summary>
        /// <param name="node">The node with the changed higher priority alarm</param>
        /// <param name="iCol">The column index of the changed higher priority alarm</param>
        /// <param name="value">The new value, should be an instance of <see cref="IAlarm" /></param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        /// <returns>An instance of <see cref="ChangeHigherPrioAlarmTreeTableNodeAction" /> if the given <paramref name="value" /> is an instance of <see cref="IAlarm" />
        /// and the alarm group is modifyable (working copy). Otherwise it returns null.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;

            // A value that is not an IAlarm is read as null, which clears the higher-priority
            // alarm.
            string stNewHigherPrioAlarm = null;
            IAlarm higherPrioAlarm = value as IAlarm;
            if (higherPrioAlarm != null) {
                // Only the alarm ID is stored, not the alarm object.
                stNewHigherPrioAlarm = higherPrioAlarm.ID;
            }

            string stOldHigherPrioAlarm = node.Alarm.HigherPrioAlarm;

            // Null and empty count as equal; IDs are compared exactly, so a change of case counts
            // as a change.
            if ((!string.IsNullOrEmpty(stOldHigherPrioAlarm) && string.IsNullOrEmpty(stNewHigherPrioAlarm)) ||
                (string.IsNullOrEmpty(stOldHigherPrioAlarm) && !string.IsNullOrEmpty(stNewHigherPrioAlarm)) ||
                (!string.IsNullOrEmpty(stOldHigherPrioAlarm) && !string.IsNullOrEmpty(stNewHigherPrioAlarm) && !stNewHigherPrioAlarm.Equals(stOldHigherPrioAlarm))) { // only create action if value changed
                if (alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                    action = new ChangeHigherPrioAlarmTreeTableNodeAction(node, iCol, stOldHigherPrioAlarm, stNewHigherPrioAlarm, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                }
            }

            return action;
        }
		#endregion // Methods 

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="ChangeHigherPrioAlarmTreeTableNodeAction" />
        /// </summary>
        /// <param name="node">The node with the changed higher priority alarm</param>
        /// <param name="iCol">The column index of the changed higher priority alarm</param>
        /// <param name="stOldHigherPrioAlarm">The old value before the change</param>
        /// <param name="stNewHigherPrioAlarm">The new value</param>        
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        private ChangeHigherPrioAlarmTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldHigherPrioAlarm, string stNewHigherPrioAlarm, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {

            _stNewHigherPrioAlarm = stNewHigherPrioAlarm;
            _stOldHigherPrioAlarm = stOldHigherPrioAlarm;
        }

        #endregion // Constructor

        #region IUndoableAction Implementation

        public string Description {
            get {
                return string.Format(Strings.ChangeHigherPrioAlarmAction_Description, _stOldHigherPrioAlarm, _stNewHigherPrioAlarm);
            }
        }

        public object Undo() {
            return SetHigherPrioAlarm(_stOldHigherPrioAlarm);
        }

        public object Redo() {
            return SetHigherPrioAlarm(_stNewHigherPrioAlarm);
        }

        #endregion // IUndoableAction Implementation

        #region Methods

        /// <summary>
        /// Writes the ID to the row and to the working-copy alarm with the same ID, then redraws
        /// the row.
        /// </summary>
        private EditorPosition SetHigherPrioAlarm(string stHigherPrioAlarm) {
            _node.Alarm.HigherPrioAlarm = stHigherPrioAlarm;
            _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID).HigherPrioAlarm = stHigherPrioAlarm;
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            return this.EditorPosition;
        }

		#endregion
	}
}
