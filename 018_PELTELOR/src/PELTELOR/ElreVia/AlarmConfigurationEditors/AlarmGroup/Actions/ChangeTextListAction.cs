/*
 * Switches the text list assigned to an alarm group as an undoable step. Undo and Redo both go
 * through SetTextList with the old or the new list. SetTextList sets the list on the group and
 * wraps it in a fresh DefaultTextListAdapter for the model. It then passes that adapter and the
 * model's alarm tree table model to the listener.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Textlist;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions {
	internal sealed class ChangeTextListAction : AbstractAction,IUndoableAction {
		private ITextListObject _oldTextList;
		private ITextListObject _newTextList;
		
		internal ChangeTextListAction(ITextListObject oldTextList, ITextListObject newTextList, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		: base (alarmGroupObjectModel, alarmGroupObjectEditorModelListener) {
			_oldTextList = oldTextList;
			_newTextList = newTextList;
		}

        public string Description {
			get {
				// A null text list on either side is shown as "(none)" in the description.
				string oldTextlistName = "(none)";
				string newTextlistName = "(none)";				
				
				if(null != _oldTextList) {
					oldTextlistName = _oldTextList.MetaObject.Name;
				}				
				if(null != _newTextList) {
					newTextlistName = _newTextList.MetaObject.Name;
				}
				
				return String.Format(Strings.ChangeTextListAction_Description, oldTextlistName, newTextlistName);
			}
		}

		public object Undo() {
			return SetTextList(_oldTextList);
		}

		public object Redo() {
			return SetTextList(_newTextList);
		}

        /// <summary>
        /// A null list, which Description allows for, is passed unchanged to the group and into the
        /// new adapter.
        /// </summary>
        private EditorPosition SetTextList(ITextListObject textList) {
			((IAlarmGroupObject2)_alarmGroupObjectModel.AlarmGroupObjectToModify).SetTextList(textList);
			// A new adapter is created on every call, so the model's adapter always wraps the list
			// that was just set on the group.
			DefaultTextListAdapter newTextListAdapter = new DefaultTextListAdapter(textList);				
			_alarmGroupObjectModel.TextListAdapter = newTextListAdapter;
			_alarmGroupObjectEditorModelListener.SetTextListName(newTextListAdapter);
			// The table model is handed over again after the adapter has been replaced.
			_alarmGroupObjectEditorModelListener.SetTableModel(_alarmGroupObjectModel.AlarmTreeTableModel);
            return EditorPosition.AlarmGroup_TextList;
		}
	};
}
