/*
 * Undoable change of an alarm class's auto-reset-digital-alarms setting. Unlike the flag actions,
 * it stores both the old and new values, and both directions go through one helper. The helper
 * writes the object, notifies the listener, and returns the fixed editor position.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal class ChangeAutoResetDigitalAlarmsAction : AbstractAction, IUndoableAction
	{
		private readonly bool _newValue;

		private readonly bool _oldValue;

		internal ChangeAutoResetDigitalAlarmsAction(bool oldValue, bool newValue, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._newValue = newValue;
			this._oldValue = oldValue;
		}

		/// <summary>
		/// Private property that shadows the enum type's name inside this class; it always yields
		/// the auto-reset position.
		/// </summary>
		private EditorPosition EditorPosition
		{
			get
			{
				return EditorPosition.AutoResetDigitalAlarms;
			}
		}

		/// <summary>
		/// Shared by Undo and Redo, which differ only in the value passed in.
		/// </summary>
		private EditorPosition HelpUndoRedo(bool toAssign)
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.AutoResetDigitalAlarms = toAssign;
			this._alarmClassObjectEditorModelListener.AutoResetDigitalAlarmsChanged(toAssign);
			return this.EditorPosition;
		}

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeAutoResetDigitalAlarmsAction_Description, this._newValue);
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
