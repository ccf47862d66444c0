/*
 * Removes the latch variable at a chosen index from every alarm of the group as an undoable step.
 * The constructor saves, for each alarm, the expression at that index from the readable group.
 * Redo lowers the count and removes that index from each alarm. Undo raises the count, adds a
 * slot, shifts later values up by one and puts the saved expression back at the index. Both finish
 * by rebuilding the alarms table.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions.ObservationTypes;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions { 
	
	internal sealed class RemoveLatchVariableAction : AbstractAction, IUndoableAction
	{
		private int _iSelectedLatchVarIndex;
		private int _iOldCountLatchVariables;
		private int _iNewCountLatchVariables;
		/// <summary>
		/// One entry per alarm position, with an empty string for alarms that are not IAlarm3.
		/// Values are read from AlarmGroupObjectToRead but restored into the
		/// AlarmGroupObjectToModify alarms, so both must list the alarms in the same order.
		/// </summary>
		private List<String> _lstOldLatchVarValues;
		private readonly AlarmGroupObjectEditorController _alarmGroupObjectEditorController;
		
		internal RemoveLatchVariableAction(AlarmGroupObjectEditorController alarmGroupObjectEditorController, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener, int iSelectedLatchVarIndex)
		: base(alarmGroupObjectEditorController, alarmGroupObjectEditorModelListener) 
		{
			_iSelectedLatchVarIndex = iSelectedLatchVarIndex;
			_iOldCountLatchVariables = alarmGroupObjectEditorController.CountLatchVariables;
			_iNewCountLatchVariables = _iOldCountLatchVariables - 1; // one latch var less than before
			
			_lstOldLatchVarValues = new List<String>();
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToRead.Alarms;
			
			if(null != alarms && alarms.Length > 0) {
				// The controller's previous count is updated only when the group has alarms.
				alarmGroupObjectEditorController.UpdatePrevLatchVarCount();
				for(int i=0; i < alarms.Length; i++) {
					String stLatchVarExpr = String.Empty; 	 
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						stLatchVarExpr = alarm.GetLatchVariable(iSelectedLatchVarIndex);
					}
					_lstOldLatchVarValues.Add(stLatchVarExpr);
				}
			}
			_alarmGroupObjectEditorController = alarmGroupObjectEditorController;
		}

        public string Description {
			get {
				return Strings.RemoveLatchVariableAction_Description;
			}
		}

		public object Undo() {
			_alarmGroupObjectModel.CountLatchVariables = _iOldCountLatchVariables;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						// Adds a slot, then the loop moves each value one index up, going from the
						// top down so no value is overwritten before it is copied. Example: old
						// count 3, selected index 1: j=3 takes the value at 2, j=2 takes the value
						// at 1, and then index 1 gets the saved expression.
						alarm.AddLatchVariable();
						for(int j=_iOldCountLatchVariables; j > _iSelectedLatchVarIndex; j--) {
							alarm.SetLatchVariable(j, alarm.GetLatchVariable(j-1));
						}				
						alarm.SetLatchVariable(_iSelectedLatchVarIndex, _lstOldLatchVarValues[i]);
					}
				}
			}		
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}

		public object Redo() {
			_alarmGroupObjectModel.CountLatchVariables = _iNewCountLatchVariables;
			IAlarm[] alarms = _alarmGroupObjectModel.AlarmGroupObjectToModify.Alarms;
			
			if(null != alarms && alarms.Length > 0) {
				for(int i=0; i < alarms.Length; i++) {					
					IAlarm3 alarm = alarms[i] as IAlarm3;
					if(null != alarm) {
						// Only IAlarm3 alarms lose the entry at the selected index; the count is
						// lowered regardless.
						alarm.RemoveLatchVariable(_iSelectedLatchVarIndex);
					}				
				}
			}	
			_alarmGroupObjectEditorController.CreateAlarmsTableModel(alarms);
			return EditorPosition.AlarmGroup_Undefined;
		}
	};
}
