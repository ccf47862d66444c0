/*
 * Removes the message at a chosen index from every alarm of the group as an undoable step. The
 * constructor saves, for each alarm position, the message text ID at that index from the readable
 * group. Redo lowers the message count and removes that message from each alarm. Undo raises the
 * count, adds a message, shifts later IDs up and restores the saved ID. Only message IDs are saved
 * and restored; the text list itself is not changed by this action.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions { 
	internal sealed class RemoveMessageAction : AbstractAction, IUndoableAction {
		private int _iSelectedMessageIndex;
		private int _iOldCountMessages;
		private int _iNewCountMessages;
		/// <summary>
		/// Indexed like the Alarms array, with an empty string for alarms that are not IAlarm3. The
		/// IDs are read from AlarmGroupObjectToRead but applied to AlarmGroupObjectToModify, so
		/// both need the same alarm order.
		/// </summary>
		private List<String> _lstOldMessageTextIDs;
		private AlarmGroupObjectEditorController _alarmGroupObjectEditorController;
		
		internal RemoveMessageAction(AlarmGroupObjectEditorController alarmGroupObjectEditorController, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, int iSelectedMessageIndex)
		: base(alarmGroupObjectEditorController, alarmGroupObjectEditorModelListener) 
		{
			_iSelectedMessageIndex = iSelectedMessageIndex;
			_iOldCountMessages = alarmGroupObjectEditorController.CountMessages;
			_iNewCountMessages = _iOldCountMessages - 1;
			
			_lstOldMessageTextIDs = new List<String>();
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToRead.Alarms;
			
			if(null != alarms && alarms.Length > 0) { 
				for(int i=0; i < alarms.Length; i++) {
					String stMessageID = String.Empty;					
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						stMessageID = alarm.GetMessageID(iSelectedMessageIndex);
					}
					_lstOldMessageTextIDs.Add(stMessageID);
				}
			}
			_alarmGroupObjectEditorController = alarmGroupObjectEditorController;
		}

        public string Description {
			get {
				return Strings.RemoveMessageAction_Description;
			}
		}

		public object Undo() {
			_alarmGroupObjectModel.CountMessages = _iOldCountMessages;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if (null != alarm) {
						alarm.AddMessage();
						// Copying from the top down moves each ID before its old slot is
						// overwritten. Example: old count 2, selected index 0: j=2 takes the ID at
						// 1, j=1 takes the ID at 0, and then index 0 gets the saved ID.
						for(int j=_iOldCountMessages; j > _iSelectedMessageIndex; j--) {
							alarm.SetMessageID(j, alarm.GetMessageID(j-1));
						}
						alarm.SetMessageID(_iSelectedMessageIndex, _lstOldMessageTextIDs[i]);			
					}
				}
			}
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}

		public object Redo() {
			_alarmGroupObjectModel.CountMessages = _iNewCountMessages;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						// Later messages keep whatever positions RemoveMessage gives them; Undo
						// relies on shifting them back up by one.
						alarm.RemoveMessage(_iSelectedMessageIndex);
					}
				}
			}	
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}
	};
}
