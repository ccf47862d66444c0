/*
 * Base for the alarm class editor's undoable actions: it holds the object model that an action
 * changes and the listener it tells, and declines to merge with any other action.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmClass.Actions
{
	internal abstract class AbstractAction
	{
		protected IAlarmClassObjectModel _alarmClassObjectModel;

		protected IAlarmClassObjectEditorModelListener _alarmClassObjectEditorModelListener;

		protected AbstractAction(IAlarmClassObjectModel alarmClassObjectModel, IAlarmClassObjectEditorModelListener alarmClassObjectEditorModelListener)
		{
			this._alarmClassObjectModel = alarmClassObjectModel;
			this._alarmClassObjectEditorModelListener = alarmClassObjectEditorModelListener;
		}

		/// <summary>
		/// Returns false for every argument, so this action never combines with another one.
		/// </summary>
		public bool Merge(IUndoableAction action)
		{
			return false;
		}
	}
}
