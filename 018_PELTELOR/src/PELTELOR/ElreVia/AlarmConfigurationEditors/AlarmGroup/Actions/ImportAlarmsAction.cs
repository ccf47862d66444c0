/*
 * Replaces a set of alarms and the text list content of an alarm group as one undoable import.
 * PerformChange removes one alarm array from the group and adds the other. It then imports the
 * given text into the controller's text list object and rebuilds the alarms table from the
 * inserted alarms. Redo passes the old alarms, the new alarms and the new text; Undo swaps them
 * and uses the old text.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions { 
	
	internal sealed class ImportAlarmsAction : AbstractAction, IUndoableAction {
		private IAlarm[] _oldAlarms;
		private IAlarm[] _newAlarms;
		private String _stOldTextListContent;
		private String _stNewTextListContent;
		private AlarmGroupObjectEditorController _alarmGroupController;
		
		internal ImportAlarmsAction(IAlarm[] oldAlarms, IAlarm[] newAlarms, String stOldTextListContent, String stNewTextListContent, AlarmGroupObjectEditorController alarmGroupController, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		: base (alarmGroupController, alarmGroupObjectEditorModelListener) {
			_oldAlarms = oldAlarms;
			_newAlarms = newAlarms;
			_stOldTextListContent = stOldTextListContent;
			_stNewTextListContent = stNewTextListContent;
			_alarmGroupController = alarmGroupController;
		}

		private void PerformChange(IAlarm[] alarmsToDelete, IAlarm[] alarmsToInsert, String stTextListContent) {
			// A null array means nothing to remove; the same holds for insertion below.
			if(null != alarmsToDelete) {
				for(int i=0; i < alarmsToDelete.Length; i++) {
					_alarmGroupObjectModel.AlarmGroupObjectToModify.RemoveAlarm(alarmsToDelete[i]);
				}
			} 
			
			if(null != alarmsToInsert) {
				for(int i=0; i < alarmsToInsert.Length; i++) {
					_alarmGroupObjectModel.AlarmGroupObjectToModify.AddAlarm(alarmsToInsert[i]);
				}
			}
			
			// When the controller has no text list object, only the alarms change and the text
			// content is left as it is.
			ITextListObject textListObject = _alarmGroupController.TextListObjectToModify;
			if(null != textListObject) {
				try {
					// The list receives an empty ASCII import first, and then the stored content,
					// in that order.
					textListObject.Import(String.Empty, TextListFileType.Ascii);
					textListObject.Import(stTextListContent, TextListFileType.Ascii);
				} finally {
					// Because this is in a finally block, the meta object is passed to the object
					// manager even if an import throws. The exception still propagates, and the
					// table is then not rebuilt.
					APEnvironment.ObjectMgr.SetObject(textListObject.MetaObject, true, null);
				}
			}
			
			// The table is built from the inserted array only; when nothing is inserted, null is
			// passed on.
			_alarmGroupController.CreateAlarmsTableModel(alarmsToInsert);
		}

        public string Description {
			get {
				return Strings.ImportAlarmsAction_Description;
			}
		}

		public object Undo() {
			PerformChange(_newAlarms, _oldAlarms, _stOldTextListContent);
			return EditorPosition.AlarmGroup_Undefined;
		}

		public object Redo() {
			PerformChange(_oldAlarms, _newAlarms, _stNewTextListContent);
			return EditorPosition.AlarmGroup_Undefined;
		}
	}; 
}
