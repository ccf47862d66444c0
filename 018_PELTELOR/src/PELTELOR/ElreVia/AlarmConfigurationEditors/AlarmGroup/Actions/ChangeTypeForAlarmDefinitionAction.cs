/*
 * Changes the type-for-alarm-definition string of an alarm group template as an undoable step. The
 * old and new strings are fixed at construction. Undo and Redo write one of them into the edited
 * group through a cast to IAlarmGroupTemplateObject, report it through
 * TypeForAlarmDefinitionChanged, and return AlarmGroup_TypeForAlarmDefinition.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core.Objects;			

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions {
    internal sealed class ChangeTypeForAlarmDefinitionAction : AbstractAction, IUndoableAction {
        private readonly string _stOldTypeForAlarmDefinition;

        private readonly string _stNewTypeForAlarmDefinition;

        internal ChangeTypeForAlarmDefinitionAction(string stOldTypeForAlarmDefinition, string stNewTypeForAlarmDefinition, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		: base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {
			_stOldTypeForAlarmDefinition = stOldTypeForAlarmDefinition;
			_stNewTypeForAlarmDefinition = stNewTypeForAlarmDefinition;
		}
        
        public string Description {
			get {
				// Formats the description with the old type first and the new type second.
				return String.Format(Strings.ChangeTypeForAlarmDefinitionAlarmGroupAction_Description, _stOldTypeForAlarmDefinition, _stNewTypeForAlarmDefinition);
			}
		}
        
        /// <summary>
        /// The direct cast throws InvalidCastException if the edited group is not an
        /// IAlarmGroupTemplateObject, before the listener is called.
        /// </summary>
        public object Undo() {
			((IAlarmGroupTemplateObject)_alarmGroupObjectModel.AlarmGroupObjectToModify).TypeForAlarmDefinition = _stOldTypeForAlarmDefinition;
			_alarmGroupObjectEditorModelListener.TypeForAlarmDefinitionChanged(_stOldTypeForAlarmDefinition);
            return EditorPosition.AlarmGroup_TypeForAlarmDefinition;
		}
		
		public object Redo() {
			((IAlarmGroupTemplateObject)_alarmGroupObjectModel.AlarmGroupObjectToModify).TypeForAlarmDefinition = _stNewTypeForAlarmDefinition;
			_alarmGroupObjectEditorModelListener.TypeForAlarmDefinitionChanged(_stNewTypeForAlarmDefinition);
            return EditorPosition.AlarmGroup_TypeForAlarmDefinition;
		}
	};
	
}
