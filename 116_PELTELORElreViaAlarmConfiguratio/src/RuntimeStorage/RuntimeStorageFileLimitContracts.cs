using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectCompare;

// The storage file limit contracts of namespace PELTELOR.ElreVia.RuntimeStorage, which no part declares: one copy
// for the alarm storage (019, 018) and the trend recording (657, 656), written from their implementers and callers.
// The enums carry the names of the several versions that call them, as aliases of one value each. Called members only.
namespace PELTELOR.ElreVia.RuntimeStorage
{
    /// <summary>The kinds of limit a storage file keeps to (the trend recording reads 0 to SizeLimited from its
    /// target settings, so SizeLimited is the last).</summary>
    public enum FileLimit
    {
        NoLimit = 0, None = 0, Unlimited = 0, FileLimit_None = 0,
        CountRecordsLimited = 1, RecordCount = 1, Records = 1, CountRecords = 1, CountRecordsLimit = 1,
        FileLimit_CountRecords = 1, MaxRecordCount = 1, NumberOfRecords = 1,
        SizeLimited = 2, StorageSize = 2, DataSize = 2, Size = 2, StorageSizeLimit = 2,
        FileLimit_StorageSize = 2, MaxStorageSize = 2,
        // The trend elements' (663) names.
        eFILELIMIT_NONE = 0, FileLimitNone = 0,
        eFILELIMIT_RECORDS = 1, FileLimitMaxRecordCount = 1,
        eFILELIMIT_SIZE = 2, FileLimitMaxStorageSize = 2,
    }

    /// <summary>A storage size unit; its value is its size in bytes (the storage checks multiply by 1024 to step up,
    /// the alarm storage view multiplies a size by it).</summary>
    [TypeGuid("{7063A5B8-E170-4A19-967F-4DD73D032B70}")]
    public enum StorageSizeUnit : long
    {
        Bytes = 1L, Byte = 1L,
        KB = 1024L, Kb = 1024L,
        MB = 1024L * 1024L, Mb = 1024L * 1024L,
        GB = 1024L * 1024L * 1024L, Gb = 1024L * 1024L * 1024L,
        TB = 1024L * 1024L * 1024L * 1024L,
        // The trend elements' (663) names.
        eSTORAGESIZEUNIT_BYTE = Bytes,
        eSTORAGESIZEUNIT_KB = KB, StorageSizeUnitKibiByte = KB,
        eSTORAGESIZEUNIT_MB = MB,
        eSTORAGESIZEUNIT_GB = GB,
    }

    [ReleasedInterface]
    public interface IFileLimit : IGenericObject
    {
        FileLimit Type { get; }
    }

    [ReleasedInterface]
    public interface ICountRecordsLimit : IFileLimit
    {
        ulong CountRecords { get; set; }
    }

    [ReleasedInterface]
    public interface IStorageSizeLimit : IFileLimit
    {
        ulong Size { get; set; }

        StorageSizeUnit Unit { get; set; }
    }

    /// <summary>The snippet context of a storage limit in a project compare: the limit the snippet shows (the trend
    /// recording and alarm storage compares hand it to the file limit's snippet provider).</summary>
    [ReleasedInterface]
    public interface IFileLimitDiffGenericSnippetContext : IDiffGenericSnippetContext
    {
        IFileLimit FileLimit { get; set; }
    }

    /// <summary>A compare's content provider of an object that holds a storage limit: reads and sets that limit on the
    /// object being merged.</summary>
    [ReleasedInterface]
    public interface IFileLimitDiffGenericContentProvider : IDiffGenericContentProviderBase
    {
        IFileLimit GetFileLimit(IObject modifiableObject);

        void SetFileLimit(IObject modifiableObject, IFileLimit fileLimit);
    }
}
