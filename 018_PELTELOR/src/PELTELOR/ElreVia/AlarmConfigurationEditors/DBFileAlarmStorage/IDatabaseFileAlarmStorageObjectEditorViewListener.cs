/*
 * Reports user edits to the storage subdirectory, limit kind, record count, size and size unit, on
 * top of the common editor view callbacks.
 */
using System;
using PELTELOR.ElreVia.AlarmConfigurationEditors.Common;

using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.DBFileAlarmStorage
{
	/// <summary>
	/// Listener for events from <see cref="DatabaseFileAlarmStorageObjectEditorView"/>.
	/// </summary>
	interface IDatabaseFileAlarmStorageObjectEditorViewListener : IAlarmObjectEditorViewListener
	{
		void SubDirectoryChanged(string stSubDirectory);
		void LimitChanged(FileLimit limit);
		void CountRecordsChanged(UInt64 ulCountRecords);
		void StorageSizeChanged(ulong ulSize);
		void StorageSizeUnitChanged(StorageSizeUnit unit);
	}
}
