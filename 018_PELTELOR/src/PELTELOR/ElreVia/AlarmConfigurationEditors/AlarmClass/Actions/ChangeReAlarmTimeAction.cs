/*
 * Undoable change of an alarm class's re-alarm time, held as a string. Both values are stored, and
 * Undo and Redo share one helper. The helper writes the object, notifies the listener and re-runs
 * the error check.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal class ChangeReAlarmTimeAction : AbstractAction, IUndoableAction
	{
		private readonly string _newValue;

		private readonly string _oldValue;

		internal ChangeReAlarmTimeAction(string oldValue, string newValue, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._newValue = newValue;
			this._oldValue = oldValue;
		}

		private EditorPosition EditorPosition
		{
			get
			{
				return EditorPosition.ReAlarmTime;
			}
		}

		/// <summary>
		/// CheckErrors runs after the new time is stored, so validation sees the value just
		/// assigned, whether undoing or redoing.
		/// </summary>
		private EditorPosition HelpUndoRedo(string toAssign)
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.ReAlarmTime = toAssign;
			this._alarmClassObjectEditorModelListener.ReAlarmTimeChanged(toAssign);
			this._alarmClassObjectModel.CheckErrors();
			return this.EditorPosition;
		}

		public string Description
		{
			get
			{
				// Only the new value appears in the description, not the old one.
				return string.Format(Strings.ChangeReAlarmTimeAction_Description, this._newValue);
			}
		}

		public object Undo()
		{
			return this.HelpUndoRedo(this._oldValue);
		}

		public object Redo()
		{
			return this.HelpUndoRedo(this._newValue);
		}
	}
}
