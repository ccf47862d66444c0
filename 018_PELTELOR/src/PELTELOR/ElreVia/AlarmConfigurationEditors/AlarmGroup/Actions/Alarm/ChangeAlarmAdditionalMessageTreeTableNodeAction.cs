/*
 * Undoable edit that sets the default text stored in the text list for one additional message of
 * an alarm. CreateAction reads the new text from the edited row adapter. It reads the previous
 * text only when that can be taken from an unchanged stored row. Redo writes the new text while
 * the model's text-list-changed handler is detached, then refreshes the node and focuses the cell.
 * Undo writes the previous text back and refreshes the node. Both do nothing when the alarm is not
 * an IAlarm3 or the text list adapter is unavailable. Both swallow NonEditableTextListException
 * and return the action's EditorPosition.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    internal sealed class ChangeAlarmAdditionalMessageTreeTableNodeAction : AbstractAlarmTreeTableNodeAction, IUndoableAction
    {
        /// <summary>
        /// New default text written by Redo; it stays null when the alarm is not an IAlarm3 or the
        /// value is not a row adapter.
        /// </summary>
        private string _stDefaultText;
        /// <summary>
        /// Number of the message in the alarm that is edited; it is passed unchanged to
        /// GetMessageID and shown in Description.
        /// </summary>
        private int _iWhichMessage;
        private string _stOldMessageID;
        /// <summary>
        /// Text that Undo restores; it is null unless CreateAction found an unchanged stored row
        /// for the old message ID.
        /// </summary>
        private string _stOldDefaultText;

        #region Creation
        /// <summary>
        /// Returns null when the model has no AlarmGroupObjectToModify. Otherwise it returns an
        /// action even when the alarm or value did not match, and in that case both texts are null.
        /// </summary>
        internal static IUndoableAction CreateAction(AlarmTreeTableNode node,
            int iCol,
            int iWhichMessage,
            object value,
            IAlarmGroupObjectModel alarmGroupObjectModel,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
        {
            IUndoableAction action = null;
            string stDefaultText = null;
            string stOldMessageID = null;
            string stOldDefaultText = null;
            IAlarm3 alarm = node.Alarm as IAlarm3;
            if (alarm != null
                && value is ITextListRowAdapter)
            {
                ITextListRowAdapter row = (ITextListRowAdapter)value;
                stOldMessageID = alarm.GetMessageID(iWhichMessage);
                stDefaultText = row.Default;
                // The old text is taken only when the edited row is Modified and the stored row
                // under the same message ID is still Unchanged. The Unchanged state means the
                // stored row still holds the text from before the edit. In every other case the
                // old text stays null.
                if (TextListRowState.Modified == row.State
                    && alarmGroupObjectModel.TextListAdapter.Available)
                {
                    ITextListRowAdapter rowOld =
                        alarmGroupObjectModel.TextListAdapter.GetText(stOldMessageID);
                    if (rowOld != null
                        && TextListRowState.Unchanged == rowOld.State)
                        stOldDefaultText = rowOld.Default;
                }
            }
            if (alarmGroupObjectModel.AlarmGroupObjectToModify != null)
            {
                action = new ChangeAlarmAdditionalMessageTreeTableNodeAction(
                    node,
                    iCol,
                    iWhichMessage,
                    stDefaultText,
                    stOldMessageID,
                    stOldDefaultText,
                    alarmGroupObjectModel,
                    alarmGroupObjectEditorModelListener);
            }
            return action;
        }

        private ChangeAlarmAdditionalMessageTreeTableNodeAction(
            AlarmTreeTableNode node,
            int iCol,
            int iWhichMessage,
            string stDefaultText,
            string stOldMessageID,
            string stOldDefaultText,
            IAlarmGroupObjectModel alarmGroupObjectModel,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)

            : base(node, iCol, alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
        {
            _iWhichMessage = iWhichMessage;
            _stDefaultText = stDefaultText;
            _stOldMessageID = stOldMessageID;
            _stOldDefaultText = stOldDefaultText;
        }
        #endregion Creation

        #region IUndoableAction
        public string Description
        {
            get
            {
                // A null old text is shown as empty in the description, which formats the message
                // number, the old text and the new text.
                string stOld = _stOldDefaultText ?? string.Empty;
                return string.Format(Strings.ChangeAlarmAdditionalMessageTreeTableNodeAction_Description, _iWhichMessage, stOld, _stDefaultText);
            }
        }

        public object Undo()
        {
            try
            {                
                // The message ID is read again from the alarm at undo time rather than taken from
                // the value captured at creation.
                IAlarm3 alarm = _node.Alarm as IAlarm3;
                if (alarm != null
                    && _alarmGroupObjectModel.TextListAdapter.Available)
                {
                    string stMsgID = alarm.GetMessageID(_iWhichMessage);
                    _alarmGroupObjectModel.TextListAdapter.SetText(
                        stMsgID,
                        _stOldDefaultText);
                    // RaiseChanged redraws the edited node so the row shows the restored text.
                    _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
                }
            }
            catch (NonEditableTextListException)
            {
            }
            return this.EditorPosition;
        }

        public object Redo()
        {
            try
            {
                IAlarm3 alarm = _node.Alarm as IAlarm3;
                if (alarm != null
                    && _alarmGroupObjectModel.TextListAdapter.Available)
                {
                    string stMsgID = alarm.GetMessageID(_iWhichMessage);
                    // The text-list-changed handler is detached around SetText so that this write
                    // does not come back through the model as a second edit. It is reattached
                    // whether or not SetText returns normally.
                    _alarmGroupObjectModel.DetachFromTextlistChangedEvent();
                    try
                    {
                        _alarmGroupObjectModel.TextListAdapter.SetText(
                            stMsgID,
                            _stDefaultText);
                    }
                    finally
                    {
                        // Reattaching in finally keeps the model listening to the text list even
                        // when SetText throws.
                        _alarmGroupObjectModel.AttachToTextlistChangedEvent();
                    }
                    _alarmGroupObjectModel.AlarmTreeTableModel.RaiseChanged(_node);
                    // Only Redo moves focus back to the edited cell; Undo just returns the
                    // position.
                    _alarmGroupObjectEditorModelListener.SetFocus(EditorPosition);
                }
            }
            catch (NonEditableTextListException)
            {
            }
            return this.EditorPosition;
        }
        #endregion IUndoableAction
    }
}
