/*
 * Undoable toggle of an alarm class's acknowledge-separately flag. Only the new value is stored,
 * and Undo writes its negation. Each direction sets the object, then tells the listener, and
 * returns the matching editor position.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal sealed class ChangeAcknowledgeSeparatelyFlagAction : AbstractAction, IUndoableAction
	{
		private bool _bNewFlag;

		internal ChangeAcknowledgeSeparatelyFlagAction(bool bNewFlag, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._bNewFlag = bNewFlag;
		}

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeAcknowledgeSeparatelyAction_Description, this._bNewFlag);
			}
		}

		/// <summary>
		/// Assumes the flag held the opposite value before the change, since no old value is kept.
		/// </summary>
		public object Undo()
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeSeparately = !this._bNewFlag;
			this._alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(!this._bNewFlag);
			return EditorPosition.AcknowledgeSeparately;
		}

		public object Redo()
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.AcknowledgeSeparately = this._bNewFlag;
			this._alarmClassObjectEditorModelListener.AcknowledgeSeparatelyChanged(this._bNewFlag);
			return EditorPosition.AcknowledgeSeparately;
		}
	}
}
