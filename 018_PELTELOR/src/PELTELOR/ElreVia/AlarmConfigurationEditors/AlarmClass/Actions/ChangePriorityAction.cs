/*
 * Undoable change of an alarm class's priority byte. The old and new priorities are both stored,
 * so Undo and Redo each assign a known value. Each writes the object, then the listener, and
 * returns the priority editor position.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal sealed class ChangePriorityAction : AbstractAction, IUndoableAction
	{
		private byte _byOldPriority;

		private byte _byNewPriority;

		internal ChangePriorityAction(byte byOldPriority, byte byNewPriority, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._byOldPriority = byOldPriority;
			this._byNewPriority = byNewPriority;
		}

		/// <summary>
		/// Formats the old and new priorities into the localized description text.
		/// </summary>
		public string Description
		{
			get
			{
				return string.Format(Strings.ChangePriorityAction_Description, this._byOldPriority, this._byNewPriority);
			}
		}

		/// <summary>
		/// Restores the captured old priority, whatever the object holds at the time of the undo.
		/// </summary>
		public object Undo()
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.Priority = this._byOldPriority;
			this._alarmClassObjectEditorModelListener.PriorityChanged(this._byOldPriority);
			return EditorPosition.Priority;
		}

		public object Redo()
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.Priority = this._byNewPriority;
			this._alarmClassObjectEditorModelListener.PriorityChanged(this._byNewPriority);
			return EditorPosition.Priority;
		}
	}
}
