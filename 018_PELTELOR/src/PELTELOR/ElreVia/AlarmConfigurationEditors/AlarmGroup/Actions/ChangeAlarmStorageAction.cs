/*
 * Undoable change of an alarm group's storage link between an old and a new storage object, either
 * of which may be null. Undo and Redo mirror each other: they write one storage into the group
 * being modified, report it to the listener, call StorageObjectNotFound with null, and return the
 * data storage link editor position.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.Actions
{
	#region class ChangeAlarmStorageAction

	/// <summary>
	/// IUndoableCommand class used to change the alarm storage of an alarm group
	/// </summary>
	internal sealed class ChangeAlarmStorageAction : AbstractAction, IUndoableAction
	{
		#region #region constructor

		/// <summary>
		/// Change the storage link if an AlarmGroup
		/// </summary>
		/// <remarks>Either param may be null, as may the storage of the model</remarks>
		internal ChangeAlarmStorageAction(IAlarmStorageObject oldAlarmStorage, IAlarmStorageObject newAlarmStorage, IAlarmGroupObjectModel alarmGroupObjectModel, IAlarmGroupObjectEditorModelListener alarmGroupObjectEditorModelListener)
			: base(alarmGroupObjectModel, alarmGroupObjectEditorModelListener)
		{
			_oldAlarmStorage = oldAlarmStorage;
			_newAlarmStorage = newAlarmStorage;
		}

		#endregion

		#region #region public interface

		#region #region IUndoableCommand interface implementation

		#region Properties

		public string Description
		{
			get
			{
				// A null storage appears as "(none)", so moving from no storage to one named S
				// formats the description with "(none)" and S.
				string oldstorage = "(none)";
				string newstorage = "(none)";
				if (_oldAlarmStorage != null)
					oldstorage = _oldAlarmStorage.MetaObject.Name;
				if (_newAlarmStorage != null)
					newstorage = _newAlarmStorage.MetaObject.Name;
				return string.Format(Strings.ChangeAlarmStorageAction_Description, oldstorage, newstorage);
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Puts back the storage captured at construction, which may be null and so removes the
		/// link.
		/// </summary>
		public object Undo()
		{
			_alarmGroupObjectModel.AlarmGroupObjectToModify.SetAlarmStorage(_oldAlarmStorage);
			_alarmGroupObjectEditorModelListener.StorageObjectChanged(_oldAlarmStorage);
			// Called after StorageObjectChanged in both Undo and Redo, always with null, so both
			// directions leave the listener in the same state.
			_alarmGroupObjectEditorModelListener.StorageObjectNotFound(null);
			return EditorPosition.DataStorateLink;
		}
		public object Redo()
		{
			_alarmGroupObjectModel.AlarmGroupObjectToModify.SetAlarmStorage(_newAlarmStorage);
			_alarmGroupObjectEditorModelListener.StorageObjectChanged(_newAlarmStorage);
			_alarmGroupObjectEditorModelListener.StorageObjectNotFound(null);
			return EditorPosition.DataStorateLink;
		}
		#endregion
		#endregion
		#endregion interface

		#region #region private members
		#region #region state variables

		/// <summary>
		/// Both are set once in the constructor and never changed, so repeated Undo/Redo cycles
		/// switch between the same two values.
		/// </summary>
		IAlarmStorageObject _oldAlarmStorage;
		IAlarmStorageObject _newAlarmStorage;

		#endregion
		#endregion
	}
	#endregion
}
