/*
 * Lets the storage editor model drive its view: focus and enabling per EditorPosition, plus the
 * subdirectory, limit kind, circular buffer, record count, size and size unit values.
 */
using System;

using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	/// <summary>
	/// Listener for Events from <see cref="DatabaseFileAlarmStorageObjectEditorModel"/>.
	/// </summary>
	interface IDatabaseFileAlarmStorageObjectEditorModelListener : IAlarmObjectEditorModelListener
	{
		void SetFocus(EditorPosition position);
		void SetEnabled(EditorPosition position, bool bEnable);
		void SubDirectoryChanged(string stSubDirectory);
		void LimitChanged(FileLimit limit);
		void CircularBufferChanged(bool bCircularBuffer);
		void CountRecordsChanged(UInt64 ulCountRecords);
		void StorageSizeChanged(ulong ulSize);
		/// <summary>
		/// Supplies the list of unit choices, kept separate from the selected unit.
		/// </summary>
		void SetStorageSizeUnits(StorageSizeUnit[] units);
		void StorageSizeUnitChanged(StorageSizeUnit unit);
	}

	interface IDatabaseFileAlarmStorageObjectEditorModelListener2 : IDatabaseFileAlarmStorageObjectEditorModelListener, AlarmConfigurationEditors.Common.IAlarmObjectEditorModelListener
	{
		/// <summary>
		/// Listener2 adds a request to reload the editor from the target settings of the given meta
		/// object.
		/// </summary>
		void ReloadEditorWithTargetSettings(PELTELOR.ElreVia.Core.Objects.IMetaObject CurrentMetaObject);
	}

}
