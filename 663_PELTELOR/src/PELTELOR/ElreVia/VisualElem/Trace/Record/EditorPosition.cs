/*
 * Identifies each control of the record settings so that model callbacks such as SetEnabled,
 * SetVisible, ShowError and ShowWarning can address it.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Record
{
    public enum EditorPosition
        : int
    {
        /// <summary>
        /// Zero; the later members follow in declaration order.
        /// </summary>
        Undefined,
        Task,
        Trigger,
        TriggerVariable,
        TriggerEdge,
        PostTrigger,
        TriggerLevel,
        RecordCondition,
        PersistentRecord,
        CopyFromTrace,
        TrendStorage,
        AppearanceSetting,
        AdditionalRuntimeBufferForNMilliseconds,
        EveryNCycles,
        IntervalTaskPriority,
        TrendStorageStoreEveryNMilliseconds,
        MaxNumberOfVariables,
        IntervalValueAndUnit,
        TrendStorageLimitNumberOfRecords,
        TrendStorageLimitStorageSize,
        TrendMeasureSlowdownFactor
    }
}
