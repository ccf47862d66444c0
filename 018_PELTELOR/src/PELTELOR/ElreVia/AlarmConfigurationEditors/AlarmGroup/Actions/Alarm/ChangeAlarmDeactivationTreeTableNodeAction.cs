using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm {
	/// <summary>
    /// Action, which handles a changed value of an alarm deactivation (expression).
	/// </summary>
	internal sealed class ChangeAlarmDeactivationTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction {
	
        #region Instance Variables

        private string _stNewDeactivation;
        private string _stOldDeactivation;

        #endregion // Instance Variables

        #region Methods

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmDeactivationTreeTableNodeAction" /> if the given <paramref name="value" /> is a string
        /// and the alarm group is modifyable (working copy). 
        /// </summary>
        /// <param name="node">The node with the changed alarm deactivation (expression) value</param>
        /// <param name="iCol">The column index of the changed alarm deactivation (expression) value</param>
        /// <param name="value">The new value, should be a string</param>
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        /// <returns>An instance of <see cref="ChangeAlarmDeactivationTreeTableNodeAction" /> if the given <paramref name="value" /> is a string
        /// and the alarm group is modifyable (working copy). Otherwise it returns null.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;

            string stNewDeactivation = value as string;
            string stOldDeactivation = node.Alarm.Deactivation;

            // Null and empty count as the same value, so switching between them creates no action;
            // any other difference, including case, does.
            if ((!string.IsNullOrEmpty(stOldDeactivation) && string.IsNullOrEmpty(stNewDeactivation)) ||
                (string.IsNullOrEmpty(stOldDeactivation) && !string.IsNullOrEmpty(stNewDeactivation)) ||
                (!string.IsNullOrEmpty(stOldDeactivation) && !string.IsNullOrEmpty(stNewDeactivation) && !stNewDeactivation.Equals(stOldDeactivation))) { // only create action if value changed
                // Without a working copy there is nothing to write to, so no action is made even
                // for a real change.
                if (alarmGroupObjectModel.AlarmGroupObjectToModify != null) {
                    action = new ChangeAlarmDeactivationTreeTableNodeAction(node, iCol, stOldDeactivation, stNewDeactivation, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                }
            }

            return action;
        }
		#endregion // Methods 

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="ChangeAlarmDeactivationTreeTableNodeAction" />
        /// </summary>
        /// <param name="node">The node with the changed alarm deactivation (expression) value</param>
        /// <param name="iCol">The column index of the changed alarm deactivation (expression) value</param>
        /// <param name="stOldDeactivation">The old value before the change</param>
        /// <param name="stNewDeactivation">The new value</param>        
        /// <param name="alarmGroupObjectModel">The model containing the alarm group</param>
        /// <param name="alarmGroupObjectEditorModelListener">An instance of <see cref="IAlarmGroupObjectEditorModelListener" /></param>
        private ChangeAlarmDeactivationTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldDeactivation, string stNewDeactivation, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {

            _stNewDeactivation = stNewDeactivation;
            _stOldDeactivation = stOldDeactivation;
        }

        #endregion // Constructor

        #region IUndoableAction Implementation

        public string Description {
            get {
                // Old and new are formatted as they are, so a null or empty side shows as blank
                // text.
                return string.Format(Strings.ChangeAlarmDeactivationTreeTableNodeAction_Description, _stOldDeactivation, _stNewDeactivation);
            }
        }

        public object Undo() {
            return SetDeactivation(_stOldDeactivation);
        }

        public object Redo() {
            return SetDeactivation(_stNewDeactivation);
        }

        #endregion // IUndoableAction Implementation

        #region Methods

        /// <summary>
        /// Undo and redo both pass through here, each writing the row's alarm and then the working
        /// copy's alarm with the same ID before the row is redrawn.
        /// </summary>
        private EditorPosition SetDeactivation(string stDeactivation) {
            _node.Alarm.Deactivation = stDeactivation;
            _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID).Deactivation = stDeactivation;
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            return this.EditorPosition;
        }

		#endregion
	}
}
