/*
 * Calls that the trend storage view makes to its model: initialize, save, and one call for each
 * edited value, where the interval and variable count arrive as raw text.
 */
using System;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage {
    internal interface ITrendStorageConfigViewListener {
        void Initialize();

        void SaveChanges();

        void MaxNumberOfVariablesChanged(String stMaxNumberOfVariables);

        void StoreEveryNMillisecondsChanged(String stStoreEveryNMilliseconds);

        void LimitChanged(FileLimit limit);

        void CountRecordsChanged(ulong ulCountRecords);

        void StorageSizeChanged(ulong ulSize);

        void StorageSizeUnitChanged(StorageSizeUnit unit);
    }
}
