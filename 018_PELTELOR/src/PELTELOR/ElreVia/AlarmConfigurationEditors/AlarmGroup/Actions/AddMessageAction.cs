/*
 * Adds one message to every alarm of the group and registers a text ID for it, as an undoable
 * step. The constructor computes, for each alarm position, the additional-text ID of the new
 * message number and records whether the text list already held that ID. Redo adds the message,
 * assigns that ID, and adds the ID to the text list when it was new. Undo removes the message and
 * removes only the IDs that this action itself added. Both then rebuild the alarms table.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions { 
	internal sealed class AddMessageAction : AbstractAction, IUndoableAction {
		private int _iOldCountMessages;
		private int _iNewCountMessages;
		/// <summary>
		/// One entry per alarm, indexed by the alarm's position in the group's Alarms array, so
		/// Undo and Redo rely on the same alarms in the same order.
		/// </summary>
		private String[] _stNewIDs;
		/// <summary>
		/// True where the ID was already in the text list before this action; such IDs are never
		/// added or removed here, so existing texts survive an undo.
		/// </summary>
		private bool[] _bNewIdsAlreadyExist;		
		private AlarmGroupObjectEditorController _alarmGroupObjectEditorController;
		
		internal AddMessageAction(AlarmGroupObjectEditorController alarmGroupObjectEditorController, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		: base(alarmGroupObjectEditorController, alarmGroupObjectEditorModelListener) 
		{
			_iOldCountMessages = alarmGroupObjectEditorController.CountMessages;
			_iNewCountMessages = _iOldCountMessages + 1; // one message more than before
			
			// Alarms is read without a null check, so the group must have a non-null alarm array
			// when the action is built.
			IAlarm[] alarms = alarmGroupObjectEditorController.AlarmGroupObjectToModify.Alarms;
			int iLength = alarms.Length;
			_stNewIDs = new String[iLength];
			_bNewIdsAlreadyExist = new bool[iLength];				
			
			if(iLength > 0) {
				for(int i=0; i < iLength; i++) {
					// Example: with 3 messages before, the new number is 4, and each alarm gets
					// the additional-text ID for message 4.
					String stID = AlarmConfigurationEditors.Common.Utils.GetAdditionalTextID(alarms[i], _iNewCountMessages);
					_stNewIDs[i] = stID;
					_bNewIdsAlreadyExist[i] = alarmGroupObjectEditorController.TextListAdapter.ContainsId(stID);
				}
			}
			_alarmGroupObjectEditorController = alarmGroupObjectEditorController;
		}

        public string Description {
			get {
				return Strings.AddMessageAction_Description;
			}
		}

		public object Undo() {
			_alarmGroupObjectModel.CountMessages = _iOldCountMessages;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						// The removed message is the one at the new count, the number whose ID the
						// constructor computed.
						alarm.RemoveMessage(_iNewCountMessages);
						if(!_bNewIdsAlreadyExist[i]) {
							_alarmGroupObjectModel.TextListAdapter.RemoveId(_stNewIDs[i]);
						}
					}					
				}
			}	
			
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}

		public object Redo() {
			_alarmGroupObjectModel.CountMessages = _iNewCountMessages;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;

			if (null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						alarm.AddMessage();
						alarm.SetMessageID(_iNewCountMessages, _stNewIDs[i]);
					}
					// The ID is registered for each alarm position whose ID was new, whether or
					// not that alarm is an IAlarm3.
					if(!_bNewIdsAlreadyExist[i]) {
						_alarmGroupObjectModel.TextListAdapter.AddId(_stNewIDs[i]);
					}
				}
			}
			
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}
	};
}
