/*
 * Base class for alarm group undo actions. It holds the alarm group model and the editor listener
 * that derived actions change and notify. It declines every merge request, and it lets subclasses
 * rebuild the model's alarm ID generator from the IDs already in use.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
	
	abstract class AbstractAction
	{
		#region Constructor
		protected AbstractAction(IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
		{
			_alarmGroupObjectModel = alarmGroupObjectModel;
			_alarmGroupObjectEditorModelListener = alarmGroupObjectEditorModelListener;
		}
		#endregion

		#region IUndoableAction members

		public bool Merge(IUndoableAction action)
		{
			return false;
		}

		#endregion

		/// <summary>
		/// Reads the used IDs, resets and restores the generator, then marks each used ID; if the
		/// model has no used IDs (null), nothing is marked after the restore.
		/// </summary>
		protected void UpdateAlarmIDGenerator()
		{
			System.Int64[] ids = _alarmGroupObjectModel.AlreadyUsedAlarmIDs;
			_alarmGroupObjectModel.AlarmIDGenerator.Reset();
			_alarmGroupObjectModel.AlarmIDGenerator.RestoreFromString("-1");
			// update the generator with used IDs such that indices for new alarms don't collide with existing ones
			if (ids != null)
			{
				for (int i = 0; i < ids.Length; i++)
				{
					_alarmGroupObjectModel.AlarmIDGenerator.Use(ids[i]);
				}
			}
		}

		#region State variables

		protected IAlarmGroupObjectModel _alarmGroupObjectModel;

		protected IAlarmGroupObjectEditorModelListener _alarmGroupObjectEditorModelListener;
		#endregion
	}
}
