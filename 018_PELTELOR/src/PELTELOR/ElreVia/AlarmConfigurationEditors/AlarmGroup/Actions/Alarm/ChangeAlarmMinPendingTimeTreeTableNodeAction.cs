using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    /// <summary>
    /// Undoable <see cref="AbstractAlarmTreeTableNodeAction"/> representing a changed min. pending time of an <see cref="IAlarm"/>.
    /// </summary>
    internal sealed class ChangeAlarmMinPendingTimeTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        #region CreateAction

        /// <summary>
        /// Creates the action for setting a new min. pending time to an alarm.
        /// </summary>
        /// <param name="node">The current node</param>
        /// <param name="iCol">The current column</param>
        /// <param name="value">The new value</param>
        /// <param name="alarmGroupObjectModel">The model containing all neccessary objects</param>
        /// <param name="alarmGroupObjectEditorModelListener">The listener to inform after the action.</param>
        /// <returns>The undoable action for the change or <c>null</c>, if the change had no effect.</returns>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node, int iCol, object value, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction alarmGroupObjectAction = null;
            string stNewMinPendingTime = value as string;
            // node.Alarm must not be null, or this throws before any comparison.
            string stOldMinPendingTime = node.Alarm.MinPendingTime;

            // An action is built only when the values really differ. Null and empty count as the
            // same, so null to "" yields no action, "a" to "a" yields none, and "" to "a" yields
            // one. A value that is not a string becomes null and so counts as empty. The
            // comparison is ordinal and case-sensitive.
            if ((!(string.IsNullOrEmpty(stOldMinPendingTime) && string.IsNullOrEmpty(stNewMinPendingTime))) && (!(!string.IsNullOrEmpty(stOldMinPendingTime) && !string.IsNullOrEmpty(stNewMinPendingTime) && (stNewMinPendingTime.Equals(stOldMinPendingTime)))))
            {
                // if a working copy is existent, create the action
                if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
                {
                    // Without a working copy, null is returned even when the value changed.
                    alarmGroupObjectAction = new ChangeAlarmMinPendingTimeTreeTableNodeAction(node, iCol, stOldMinPendingTime, stNewMinPendingTime, alarmGroupObjectModel, alarmGroupObjectEditorModelListener);
                }
            }
            return alarmGroupObjectAction;
        }

        #endregion //CreateAction

        #region Constructor

        /// <summary>
        /// Private constructor, all parameters must be present.
        /// </summary>
        private ChangeAlarmMinPendingTimeTreeTableNodeAction(AlarmTreeTableNode node, int iCol, string stOldMinPendingTime, string stNewMinPendingTime, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _stNewMinPendingTime = stNewMinPendingTime;
            _stOldMinPendingTime = stOldMinPendingTime;
        }

        #endregion //Constructor

        #region IUndoableAction Interface

        /// <summary>
        /// The description of the action.
        /// </summary>
        public string Description
        {
            get
            {
                // Old value first, then new. A null value is formatted as an empty string.
                string stDescription = string.Format(Strings.ChangeMinPendingTimeAction_Description, _stOldMinPendingTime, _stNewMinPendingTime);
                return stDescription;
            }
        }

        /// <summary>
        /// Reverts the change to the alarms min. pending time.
        /// </summary>
        /// <returns>The position of the change of the tree.</returns>
        public object Undo()
        {
            // Restores the exact old value, which may be null rather than "".
            return SetMinPendingTime(_stOldMinPendingTime);
        }

        /// <summary>
        /// Sets a new min. pending time to the alarm.
        /// </summary>
        /// <returns>The position of the change of the tree.</returns>
        public object Redo()
        {
            return SetMinPendingTime(_stNewMinPendingTime);
        }

        #endregion //IUndoableAction Interface

        #region Private helpers

        /// <summary>
        /// Sets the min. pending time.
        /// </summary>
        /// <param name="stMinPendingTime">The new value.</param>
        /// <returns>The position of the change of the tree.</returns>
        private EditorPosition SetMinPendingTime(string stMinPendingTime)
        {
            // The node's alarm and the working copy's alarm with the same ID are both written so
            // the view and the working copy stay in step.
            _node.Alarm.MinPendingTime = stMinPendingTime;
            _alarmGroupObjectModel.AlarmGroupObjectToModify.GetAlarm(_node.Alarm.ID).MinPendingTime = stMinPendingTime;
            // Raised after both writes so listeners see the new value.
            _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
            // Undo and Redo both report the base class's position of this node and column.
            return EditorPosition;
        }

        #endregion //Private helpers

        #region Private fields

        private string _stNewMinPendingTime;
        private string _stOldMinPendingTime;

        #endregion //Private fields
    }
}
