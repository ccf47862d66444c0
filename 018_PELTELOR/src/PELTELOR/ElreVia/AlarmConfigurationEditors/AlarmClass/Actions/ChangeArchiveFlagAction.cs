/*
 * Undoable toggle of an alarm class's archiving flag. Only the new value is kept, and Undo applies
 * its negation. Both directions update the object before the listener and return the archiving
 * editor position.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.AlarmConfigurationObjects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal sealed class ChangeArchiveFlagAction : AbstractAction, IUndoableAction
	{
		private bool _bNewFlag;

		internal ChangeArchiveFlagAction(bool bNewFlag, IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener) : base(alarmClassObjectModel, alarmClassObjectEditorModelListener)
		{
			this._bNewFlag = bNewFlag;
		}

		public string Description
		{
			get
			{
				return string.Format(Strings.ChangeArchiveFlagAction_Description, this._bNewFlag);
			}
		}

		/// <summary>
		/// Undo restores !_bNewFlag, which is correct only if the action was created for an actual
		/// toggle.
		/// </summary>
		public object Undo()
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.Archiving = !this._bNewFlag;
			this._alarmClassObjectEditorModelListener.ArchivingChanged(!this._bNewFlag);
			return EditorPosition.Archiving;
		}

		public object Redo()
		{
			this._alarmClassObjectModel.AlarmClassObjectToModify.Archiving = this._bNewFlag;
			this._alarmClassObjectEditorModelListener.ArchivingChanged(this._bNewFlag);
			return EditorPosition.Archiving;
		}
	}
}
