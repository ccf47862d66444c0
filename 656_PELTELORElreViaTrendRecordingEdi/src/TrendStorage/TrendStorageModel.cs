/*
 * Calls the trend storage model makes to its view: it pushes the byte and uint settings, the file
 * limit, the record count, the size and the unit choices, and it sets focus on or enables controls
 * identified by EditorPosition.
 */
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage {
    internal interface ITrendStorageConfigModelListener {
        void ShowMaxNumberOfVariables(byte byMaxNumberOfVariables);
        void ShowStoreEveryNMilliseconds(uint uiStoreEveryNMilliseconds);
        void SetFocus(EditorPosition position);
        void SetEnabled(EditorPosition position, bool bEnable);
        void LimitChanged(FileLimit limit);
        void CountRecordsChanged(ulong ulCountRecords);
        void StorageSizeChanged(ulong ulSize);
        void SetStorageSizeUnits(StorageSizeUnit[] units);
        void StorageSizeUnitChanged(StorageSizeUnit unit);
    }

    /// <summary>
    /// Identifies individual controls of the storage-limit editor; Undefined is the default zero
    /// value.
    /// </summary>
    public enum EditorPosition {
        Undefined,
        NoLimit,
        CountRecords,
        CountRecordsValue,
        MaximumStorageValue,
        MaximumStorage,
        MaximumStorageUnit,
    };
}
