using PELTELOR.ElreVia.Core.Components;

// The observation kinds and storage file limits that 019's objects implement and no part declares; each kind
// on the base its class derives from (019's ExpressionObservation, HysteresisSupportingObservation). Called
// members only.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [ReleasedInterface]
    public interface IDigitalObservation : IExpressionObservation
    {
        /// <summary>The expression the observed expression is compared with (019's value provider reads it).</summary>
        string ExpressionToCompare { get; set; }
    }

    [ReleasedInterface]
    public interface IUpperLimitObservation : IHysteresisSupportingObservation
    {
    }

    [ReleasedInterface]
    public interface ILowerLimitObservation : IHysteresisSupportingObservation
    {
    }

    [ReleasedInterface]
    public interface IOutOfAreaObservation : IHysteresisSupportingObservation
    {
    }

    [ReleasedInterface]
    public interface IForbiddenAreaObservation : IHysteresisSupportingObservation
    {
    }

    [ReleasedInterface]
    public interface IChangeObservation : IExpressionObservation
    {
    }

    [ReleasedInterface]
    public interface IEventObservation : IObservationType
    {
    }

    [ReleasedInterface]
    public interface IAlarmAPIObservation : IObservationType
    {
    }

    /// <summary>The kinds of limit an alarm storage file keeps to.</summary>
    public enum FileLimit
    {
        NoLimit,
        StorageSizeLimit,
        CountRecordsLimit,
        // The alarm storage editor's (018) names of other versions (aliases).
        FileLimit_None = NoLimit,
        FileLimit_StorageSize = StorageSizeLimit,
        MaxStorageSize = StorageSizeLimit,
        StorageSize = StorageSizeLimit,
        FileLimit_CountRecords = CountRecordsLimit,
        MaxRecordCount = CountRecordsLimit,
        NumberOfRecords = CountRecordsLimit,
    }

    /// <summary>A storage size unit; its value is its size in bytes (the storage check multiplies by 1024 to step up).</summary>
    public enum StorageSizeUnit : long
    {
        Bytes = 1L,
        Kb = 1024L,
        Mb = 1024L * 1024L,
        Gb = 1024L * 1024L * 1024L,
    }

    [ReleasedInterface]
    public interface IFileLimit
    {
        FileLimit Type { get; }
    }

    [ReleasedInterface]
    public interface IStorageSizeLimit : IFileLimit
    {
        ulong Size { get; set; }

        StorageSizeUnit Unit { get; set; }
    }

    [ReleasedInterface]
    public interface ICountRecordsLimit : IFileLimit
    {
        ulong CountRecords { get; set; }
    }
}
