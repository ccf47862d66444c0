/*
 * Adds one latch variable to every alarm of the group as an undoable step. The constructor only
 * records the current count and that count plus one. Redo sets the model's count to the higher
 * value and adds a latch variable to each alarm. Undo restores the old count and removes the latch
 * variable identified by the new count. Both then let the controller update its previous
 * latch-variable count and rebuild the alarms table from the group's alarms.
 */
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions { 
	internal sealed class AddLatchVariableAction : AbstractAction, IUndoableAction
	{
		/// <summary>
		/// Count read from the controller when the action is built; Undo writes it back into the
		/// model.
		/// </summary>
		private int _iOldCountLatchVariables;
		private int _iNewCountLatchVariables;
		/// <summary>
		/// Kept separately because Undo and Redo call controller methods (UpdatePrevLatchVarCount,
		/// CreateAlarmsTableModel) that the inherited model field is not used for.
		/// </summary>
		private AlarmGroupObjectEditorController _alarmGroupObjectEditorController;
		
		internal AddLatchVariableAction(AlarmGroupObjectEditorController alarmGroupObjectEditorController, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		: base(alarmGroupObjectEditorController, alarmGroupObjectEditorModelListener) 
		{
			_iOldCountLatchVariables = alarmGroupObjectEditorController.CountLatchVariables;
			_iNewCountLatchVariables = _iOldCountLatchVariables + 1; // one latch var more than before
			_alarmGroupObjectEditorController = alarmGroupObjectEditorController;
		}

        public string Description {
			get {
				return Strings.AddLatchVariableAction_Description;
			}
		}

		public object Undo() {
			_alarmGroupObjectModel.CountLatchVariables = _iOldCountLatchVariables;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			// Only alarms that implement IAlarm3 are changed. With a null or empty array nothing
			// is removed, but the count is still set and the table is still rebuilt.
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						alarm.RemoveLatchVariable(_iNewCountLatchVariables);
					}					
				}
			}			
			_alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
			
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}

		public object Redo() {
			_alarmGroupObjectModel.CountLatchVariables = _iNewCountLatchVariables;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			// Same guard as in Undo: non-IAlarm3 alarms keep their latch variables unchanged.
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						alarm.AddLatchVariable();
					}					
				}
			}	
			_alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
			
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}
	};
}
