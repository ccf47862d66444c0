/*
 * Changes the instance-for-alarm-definition string of an alarm group template as an undoable step.
 * The constructor stores the old and new strings. Undo and Redo write one of them into the edited
 * group, tell the listener the value changed, and return AlarmGroup_InstanceForAlarmDefinition as
 * the editor position.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;
using PELTELOR.ElreVia.Core.Objects;
			
namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions {
    internal sealed class ChangeInstanceForAlarmDefinitionAction : AbstractAction,IUndoableAction {
        private readonly string _stOldInstanceForAlarmDefinition;

        private readonly string _stNewInstanceForAlarmDefinition;

        internal ChangeInstanceForAlarmDefinitionAction(string stOldInstanceForAlarmDefinition, string stNewInstanceForAlarmDefinition, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		: base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {
			_stOldInstanceForAlarmDefinition = stOldInstanceForAlarmDefinition;
			_stNewInstanceForAlarmDefinition = stNewInstanceForAlarmDefinition;
		}

        public string Description {
			get {
				// The old value is inserted first and the new value second into the format string.
				return String.Format(Strings.ChangeInstanceForAlarmDefinitionAlarmGroupAction_Description, _stOldInstanceForAlarmDefinition, _stNewInstanceForAlarmDefinition);
			}
		}

        /// <summary>
        /// The direct cast requires the edited group to implement IAlarmGroupTemplateObject;
        /// otherwise an InvalidCastException is thrown and the listener is not notified.
        /// </summary>
        public object Undo() {
			((IAlarmGroupTemplateObject)_alarmGroupObjectModel.AlarmGroupObjectToModify).InstanceForAlarmDefinition = _stOldInstanceForAlarmDefinition;
			_alarmGroupObjectEditorModelListener.InstanceForAlarmDefinitionChanged(_stOldInstanceForAlarmDefinition);
            return EditorPosition.AlarmGroup_InstanceForAlarmDefinition;
		}

		/// <summary>
		/// Mirror of Undo with the new string, so repeated Undo and Redo just alternate between the
		/// two stored values.
		/// </summary>
		public object Redo() {
			((IAlarmGroupTemplateObject)_alarmGroupObjectModel.AlarmGroupObjectToModify).InstanceForAlarmDefinition = _stNewInstanceForAlarmDefinition;
			_alarmGroupObjectEditorModelListener.InstanceForAlarmDefinitionChanged(_stNewInstanceForAlarmDefinition);
            return EditorPosition.AlarmGroup_InstanceForAlarmDefinition;
		}
	};
}
