/*
 * Undoable insertion, as by pasting, of a set of alarms into the edited alarm group at one row
 * position. Their texts are copied from a source text list into the group's own text list. The
 * constructor changes the given alarms in place: it gives them IDs that are free in the target
 * list and derives new additional message IDs from those IDs. It keeps the old IDs so the texts
 * can be found in the source list. It also compares the latch variable and message counts of the
 * first existing alarm and the first pasted alarm to work out how many columns must be added or
 * removed. Redo adjusts the columns, then inserts the rows and their text entries. Undo removes
 * the rows and text entries, then reverts the column changes. Both rebuild the controller's alarms
 * table model after EndUpdate.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.Alarm
{
    internal sealed class InsertAlarmTreeTableNodeAction : AbstractAction, IUndoableAction
    {
        /// <summary>
        /// One record per inserted alarm, in the order of the alarms array.
        /// </summary>
        private InsertedAlarm[] _alarmsToInsert;
        /// <summary>
        /// List that the texts are read from under the old IDs; it is the group's own adapter when
        /// no text list is given.
        /// </summary>
        private ITextListAdapter _textListAdapterSource;
        /// <summary>
        /// The group's text list, which receives the new IDs and texts.
        /// </summary>
        private ITextListAdapter _textListAdapterTarget;
        private int _iInsertPosition;
        /// <summary>
        /// When set, Undo selects the insert position and Redo selects the row after the inserted
        /// block.
        /// </summary>
        private bool _bExactlyOneRowSelected;
        /// <summary>
        /// Latch variables to add to every existing alarm when the pasted alarms have more; this is
        /// zero otherwise.
        /// </summary>
        private int _iCountLatchVarsToAddInExistingAlarms;
        /// <summary>
        /// Latch variables to add to each pasted alarm when the existing alarms have more; this is
        /// zero otherwise.
        /// </summary>
        private int _iCountLatchVarsToAddInPastedAlarms;
        /// <summary>
        /// Messages to add to each pasted alarm when the group's alarms have more; this is zero
        /// otherwise.
        /// </summary>
        private int _iCountMessageColumnsToAddInPastedAlarms;
        /// <summary>
        /// Messages to remove from each pasted alarm. This can be zero or negative, and only a
        /// positive value is acted on.
        /// </summary>
        private int _iCountMessageColumnsToDeleteInPastedAlarms;
        private AlarmGroupObjectEditorController _alarmGroupObjectEditorController;

        #region Creation
        internal InsertAlarmTreeTableNodeAction(
            IAlarm[] alarms,
            ITextListObject textList,
            int iInsertPosition,
            bool bExactlyOneRowSelected,
            bool bDetermineNewIDs,
            AlarmGroupObjectEditorController alarmGroupObjectEditorController,
            IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)

            : base(alarmGroupObjectEditorController, alarmGroupObjectEditorModelListener)
        {
            _alarmGroupObjectEditorController = alarmGroupObjectEditorController;
            _iInsertPosition = iInsertPosition;
            _bExactlyOneRowSelected = bExactlyOneRowSelected;
            // Without a given text list, the texts are copied within the group's own list.
            if (textList == null)
                _textListAdapterSource = this._alarmGroupObjectModel.TextListAdapter;
            else
                _textListAdapterSource = new DefaultTextListAdapter(textList, true);
            _textListAdapterTarget = this._alarmGroupObjectModel.TextListAdapter;
            int iCountAlarmsToInsert = alarms.Length;
            if (!bDetermineNewIDs)
            {
                // Fresh IDs are forced as soon as one incoming ID already exists in the target
                // list, and the scan then stops.
                for (int i = 0; !bDetermineNewIDs && i < iCountAlarmsToInsert; i++)
                {
                    // to paste into other alarm object or after deleting is a must
                    bDetermineNewIDs = _textListAdapterTarget.ContainsId(alarms[i].ID);
                }
            }
            AlarmGroupObjectEditorController controller = alarmGroupObjectEditorController;
            this._alarmsToInsert = new InsertedAlarm[iCountAlarmsToInsert];
            for (int i = 0; i < iCountAlarmsToInsert; i++)
            {
                AlarmTreeTableNode node = new AlarmTreeTableNode(controller.AlarmTreeTableModel, alarmGroupObjectEditorModelListener);
                _alarmsToInsert[i] = new InsertedAlarm(node);
                node.Alarm = alarms[i];
                string stAlarmID;
                if (bDetermineNewIDs)
                    stAlarmID = string.Empty + controller.AlarmIDGenerator.GetNext(true);
                else
                    stAlarmID = alarms[i].ID;
                // Even a generated or kept ID is replaced until the target list does not contain
                // it. Example: if ID 5 is taken, GetNext is called again until it yields an unused
                // one.
                while (_textListAdapterTarget.ContainsId(stAlarmID))
                    stAlarmID = string.Empty + controller.AlarmIDGenerator.GetNext(true);
                // The old ID is saved before it is overwritten, because Redo reads the alarm's
                // text from the source list under that ID.
                _alarmsToInsert[i].OldID = alarms[i].ID;
                alarms[i].ID = stAlarmID;
                IAlarm2 alarm2 = alarms[i] as IAlarm2;
                // Pasted alarms that implement IAlarm2 have InternalID reset to 0.
                if (alarm2 != null)
                    alarm2.InternalID = 0;
                IAlarm3 alarm3 = alarms[i] as IAlarm3;
                if (alarm3 != null)
                {
                    int iCountAlarmMessages = alarm3.CountMessages;
                    // Message 1 uses the alarm ID itself as its text ID (see Redo), so only
                    // messages 2 to CountMessages get IDs of their own. For each of those, the old
                    // ID is kept and a new ID is derived from the new alarm ID.
                    if (1 < iCountAlarmMessages)
                    {
                        for (int j = 2; j <= iCountAlarmMessages; j++)
                        {
                            string stMessageID = alarm3.GetMessageID(j);
                            this._alarmsToInsert[i].SetOldAdditionalTextID(j, stMessageID);
                            stMessageID = AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(stAlarmID, j);
                            alarm3.SetMessageID(j, stMessageID);
                        }
                    }
                }
            }
            #region Count if # of columns need to be adapted
            // The defaults of 2 latch variables and 1 message apply when the group is empty or its
            // first alarm is not an IAlarm3.
            int iCountLatchVars = 2;
            int iCountMessages = 1;
            IAlarm[] alarmsExisting = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            if (alarmsExisting != null
                && 0 < alarmsExisting.Length)
            {
                // Only the first existing alarm is taken as the group's column layout.
                IAlarm3 alarm3 = alarmsExisting[0] as IAlarm3;
                if (alarm3 != null)
                {
                    iCountLatchVars = alarm3.CountLatchVariables;
                    iCountMessages = alarm3.CountMessages;
                }
            }
            int iCountLatchVarsPasted = 2;
            int iCountMessagesPasted = 1;
            if (0 < this._alarmsToInsert.Length)
            {
                // alle Alarme der Selection sollten die gleiche Anzahl
                // Columns/Variablen haben, wir nehmen der Einfachheit nur
                // den ersten der Alarme
                IAlarm3 alarm3 = this._alarmsToInsert[0].NodeToInsert.Alarm as IAlarm3;
                if (alarm3 != null)
                {
                    iCountLatchVarsPasted = alarm3.CountLatchVariables;
                    iCountMessagesPasted = alarm3.CountMessages;
                }
            }
            // Example: with 2 existing and 4 pasted latch variables, 2 are added to each existing
            // alarm; with 4 existing and 2 pasted, 2 are added to each pasted alarm.
            if (iCountLatchVars < iCountLatchVarsPasted)
                _iCountLatchVarsToAddInExistingAlarms = iCountLatchVarsPasted - iCountLatchVars;
            else if (iCountLatchVars > iCountLatchVarsPasted)
                _iCountLatchVarsToAddInPastedAlarms = iCountLatchVars - iCountLatchVarsPasted;
            // Example: with 3 existing messages and 1 pasted, the add count is 2 and the delete
            // count is 1 - 3 = -2, so it is ignored. With 1 existing and 3 pasted, the add count
            // stays 0 and the delete count is 2.
            if (iCountMessages > iCountMessagesPasted)
                _iCountMessageColumnsToAddInPastedAlarms = iCountMessages - iCountMessagesPasted;
            _iCountMessageColumnsToDeleteInPastedAlarms = iCountMessagesPasted - iCountMessages;
            #endregion Count if # of columns need to be adapted
        }
        #endregion Creation

        #region IUndoableAction
        public string Description
        {
            get { return Strings.InsertAlarmTreeTableNodeAction_Description; }
        }

        public object Undo()
        {
            AlarmTreeTableModel model = _alarmGroupObjectModel.AlarmTreeTableModel;
            IAlarm[] alarmsExisting = null;
            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(model);
                // Text list changes are bracketed by BeginModify/EndModify only when the adapter
                // implements ITextListAdapter2.
                ITextListAdapter2 textListAdapter2 = _textListAdapterTarget as ITextListAdapter2;
                if (textListAdapter2 != null)
                    textListAdapter2.BeginModify();
                // Redo placed the rows as one contiguous block at _iInsertPosition. Deleting at
                // that same position once per alarm removes the whole block, because each deletion
                // moves the next inserted row up.
                int i = _alarmsToInsert.Length;
                for (int j = 0; j < i; j++)
                {
                    model.DeleteRow(_iInsertPosition);
                    this._alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(_alarmsToInsert[j].NodeToInsert.Alarm);
                    // The main text is removed under the alarm's new ID, and the additional texts
                    // under their derived IDs.
                    _textListAdapterTarget.RemoveId(_alarmsToInsert[j].NodeToInsert.Alarm.ID);
                    IAlarm3 alarm3 = _alarmsToInsert[j].NodeToInsert.Alarm as IAlarm3;
                    if (alarm3 != null)
                    {
                        int iCountMessages = alarm3.CountMessages;
                        if (1 < iCountMessages)
                        {
                            for (int k = 2; k <= iCountMessages; k++)
                            {
                                string stMessageID = alarm3.GetMessageID(k);
                                _textListAdapterTarget.RemoveId(stMessageID);
                            }
                        }
                    }
                }
                ITextListAdapter2 textListAdapter2_2 = _textListAdapterTarget as ITextListAdapter2;
                if (textListAdapter2_2 != null)
                    textListAdapter2_2.EndModify(true);
                if (_bExactlyOneRowSelected)
                    this._alarmGroupObjectModel.SelectedAlarmsChanged(new int[] { _iInsertPosition });

                // The ID generator is updated after the inserted alarms have left the group.
                this.UpdateAlarmIDGenerator();
                #region change #of latch variables
                // This reverses Redo's message adjustment. Messages Redo added are removed again,
                // and messages it removed are added back with IDs rebuilt by AddMessages.
                if (0 < _iCountMessageColumnsToAddInPastedAlarms)
                {
                    for (int k = 0; k < _alarmsToInsert.Length; k++)
                        RemoveMessages(
                            _alarmsToInsert[k].NodeToInsert.Alarm,
                            _iCountMessageColumnsToAddInPastedAlarms);
                }
                else if (0 < _iCountMessageColumnsToDeleteInPastedAlarms)
                {
                    for (int k = 0; k < _alarmsToInsert.Length; k++)
                        AddMessages(
                            _alarmsToInsert[k].NodeToInsert.Alarm,
                            _iCountMessageColumnsToDeleteInPastedAlarms);
                }
                // Latch variables added to existing alarms are removed from all alarms now in the
                // group; otherwise those added to the pasted alarms are removed.
                if (0 < _iCountLatchVarsToAddInExistingAlarms)
                {
                    alarmsExisting = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
                    if (alarmsExisting != null
                        && 0 < alarmsExisting.Length)
                    {
                        for (int k = 0; k < alarmsExisting.Length; k++)
                            RemoveLatchVariables(
                                alarmsExisting[k],
                                _iCountLatchVarsToAddInExistingAlarms);
                    }
                }
                else if (0 < _iCountLatchVarsToAddInPastedAlarms)
                {
                    for (int k = 0; k < _alarmsToInsert.Length; k++)
                        RemoveLatchVariables(
                            _alarmsToInsert[k].NodeToInsert.Alarm,
                            _iCountLatchVarsToAddInPastedAlarms);
                }
                #endregion change #of latch variables
            }
            finally
            {
                _alarmGroupObjectEditorModelListener.EndUpdate(model);
            }
            // The alarms table model is rebuilt from the group's alarms after the update bracket
            // is closed.
            alarmsExisting = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            this._alarmGroupObjectEditorController.CreateAlarmsTableModel(alarmsExisting);
            return EditorPosition.Default;
        }

        public object Redo()
        {
            AlarmTreeTableModel model = _alarmGroupObjectModel.AlarmTreeTableModel;
            IAlarm[] alarmsExisting = null;
            try
            {
                _alarmGroupObjectEditorModelListener.BeginUpdate(model);
                #region change #of latch variables
                // Columns are adapted before the rows are inserted, so the pasted alarms join the
                // group with a matching message and latch variable layout.
                if (0 < _iCountMessageColumnsToDeleteInPastedAlarms)
                {
                    for (int k = 0; k < _alarmsToInsert.Length; k++)
                        RemoveMessages(
                            _alarmsToInsert[k].NodeToInsert.Alarm,
                            _iCountMessageColumnsToDeleteInPastedAlarms);
                }
                else if (0 < _iCountMessageColumnsToAddInPastedAlarms)
                {
                    for (int k = 0; k < _alarmsToInsert.Length; k++)
                        AddMessages(
                            _alarmsToInsert[k].NodeToInsert.Alarm,
                            _iCountMessageColumnsToAddInPastedAlarms);
                }
                if (0 < _iCountLatchVarsToAddInExistingAlarms)
                {
                    alarmsExisting = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
                    if (alarmsExisting != null
                        && 0 < alarmsExisting.Length)
                    {
                        for (int k = 0; k < alarmsExisting.Length; k++)
                            AddLatchVariables(
                                alarmsExisting[k],
                                _iCountLatchVarsToAddInExistingAlarms);
                    }
                }
                else if (0 < _iCountLatchVarsToAddInPastedAlarms)
                {
                    for (int k = 0; k < _alarmsToInsert.Length; k++)
                        AddLatchVariables(
                            _alarmsToInsert[k].NodeToInsert.Alarm,
                            _iCountLatchVarsToAddInPastedAlarms);
                }
                #endregion change #of latch variables
                ITextListAdapter2 textListAdapter2 = _textListAdapterTarget as ITextListAdapter2;
                if (textListAdapter2 != null)
                    textListAdapter2.BeginModify();
                int i = _alarmsToInsert.Length;
                // Alarms are inserted from last to first at one position so the final order
                // matches the array. With A and B at row 3, B goes in first and is then pushed to
                // row 4 by A.
                for (int j = i - 1; j >= 0; j--)
                {
                    model.InsertRow(_alarmsToInsert[j].NodeToInsert, _iInsertPosition);
                    this._alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(_alarmsToInsert[j].NodeToInsert.Alarm);
                    string stMessageID = _alarmsToInsert[j].NodeToInsert.Alarm.ID;
                    // The new main text ID is registered, then filled with the source text stored
                    // under the alarm's old ID.
                    _textListAdapterTarget.AddId(stMessageID);
                    ITextListRowAdapter row = _textListAdapterSource.GetText(_alarmsToInsert[j].OldID);
                    _textListAdapterTarget.SetText(stMessageID, row.Default);
                    IAlarm3 alarm3 = _alarmsToInsert[j].NodeToInsert.Alarm as IAlarm3;
                    if (alarm3 != null)
                    {
                        int iCountMessages = alarm3.CountMessages;
                        if (1 < iCountMessages)
                        {
                            for (int k = 2; k <= iCountMessages; k++)
                            {
                                stMessageID = alarm3.GetMessageID(k);
                                string stOldMessageID = _alarmsToInsert[j].GetOldAdditionalTextID(k);
                                _textListAdapterTarget.AddId(stMessageID);
                                // Messages that AddMessages created in this Redo have no old ID
                                // recorded. Their IDs are registered with no text copied.
                                if (stOldMessageID != null)
                                {
                                    row = _textListAdapterSource.GetText(stOldMessageID);
                                    _textListAdapterTarget.SetText(stMessageID, row.Default);
                                }
                            }
                        }
                    }
                }
                ITextListAdapter2 textListAdapter2_2 = _textListAdapterTarget as ITextListAdapter2;
                if (textListAdapter2_2 != null)
                    textListAdapter2_2.EndModify(true);
                if (_bExactlyOneRowSelected)
                    this._alarmGroupObjectModel.SelectedAlarmsChanged(new int[] { _iInsertPosition + i });

                this.UpdateAlarmIDGenerator();
            }
            finally
            {
                _alarmGroupObjectEditorModelListener.EndUpdate(model);
            }
            alarmsExisting = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
            this._alarmGroupObjectEditorController.CreateAlarmsTableModel(alarmsExisting);
            return EditorPosition.Default;
        }
        #endregion IUndoableAction

        /// <summary>
        /// Appends messages one at a time. Each new message is the last one, so its index equals
        /// CountMessages, and its ID is derived from the alarm and that index. Alarms that are not
        /// IAlarm3 are left unchanged.
        /// </summary>
        private void AddMessages(IAlarm alarm, int iCountMessagesToAdd)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountMessagesToAdd; i++)
                {
                    alarm3.AddMessage();
                    int iAdditionalTextColumnIndex = alarm3.CountMessages;
                    string stMessageID = AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(alarm, iAdditionalTextColumnIndex);
                    alarm3.SetMessageID(iAdditionalTextColumnIndex, stMessageID);
                }
            }
        }

        /// <summary>
        /// Appends latch variables to IAlarm3 alarms only.
        /// </summary>
        private void AddLatchVariables(IAlarm alarm, int iCountLatchVariablesToAdd)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountLatchVariablesToAdd; i++)
                    alarm3.AddLatchVariable();
            }
        }

        /// <summary>
        /// Always removes the last message, passing CountMessages as a 1-based index, which undoes
        /// the appends made by AddMessages.
        /// </summary>
        private void RemoveMessages(IAlarm alarm, int iCountMessagesToRemove)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountMessagesToRemove; ++i)
                    alarm3.RemoveMessage(alarm3.CountMessages);
            }
        }

        /// <summary>
        /// Removes latch variables from the end, passing CountLatchVariables as a 1-based index
        /// each time.
        /// </summary>
        private void RemoveLatchVariables(IAlarm alarm, int iCountLatchVariablesToRemove)
        {
            IAlarm3 alarm3 = alarm as IAlarm3;
            if (alarm3 != null)
            {
                for (int i = 0; i < iCountLatchVariablesToRemove; ++i)
                    alarm3.RemoveLatchVariable(alarm3.CountLatchVariables);
            }
        }

        /// <summary>
        /// Holds the node for one inserted alarm together with the IDs the alarm had before the
        /// constructor renamed it.
        /// </summary>
        private class InsertedAlarm
        {
            private AlarmTreeTableNode _nodeToInsert;
            private string _stOldID;
            // key: iMessageColumnIndex: value: string ID
            private Dictionary<int, string> _htAdditionalMessageIDs;

            internal InsertedAlarm(AlarmTreeTableNode nodeToInsert)
            {
                _nodeToInsert = nodeToInsert;
                _htAdditionalMessageIDs = new Dictionary<int, string>();
            }

            internal AlarmTreeTableNode NodeToInsert { get { return _nodeToInsert; } }
            internal string OldID { get { return _stOldID; } set { _stOldID = value; } }

            internal void SetOldAdditionalTextID(int iWhichMessage, string stID)
            {
                // Dictionary.Add throws on a repeated message index; the constructor records each
                // index once per alarm.
                this._htAdditionalMessageIDs.Add(iWhichMessage, stID);
            }

            internal string GetOldAdditionalTextID(int iWhichMessage)
            {
                // Returns null for message indices that were never recorded, such as messages
                // added after construction.
                string stOldID = null;
                this._htAdditionalMessageIDs.TryGetValue(iWhichMessage, out stOldID);
                return stOldID;
            }
        }
    }
}
