namespace Lanrovel.Engineering.GciManager.Contracts.Model
{
    /// <summary>Reports the progress of a GCI file transfer: bytes done, bytes in all, a message.</summary>
    public delegate void NotifyProgress(int current, int max, string message);

    /// <summary>A GCI session with one device; requests on it must be synchronized by the caller.</summary>
    public interface IGciConnection
    {
    }

    public interface IGetFileSizeResult
    {
        uint FileSize { get; }
    }

    public interface IGetLogLineByIndexResult
    {
        uint ErrorCode { get; }
        uint PowerUpTime { get; }
        uint RtcTimestampS { get; }
        ushort RtcTimestampMS { get; }
        byte EventTypeCounter { get; }
    }

    public interface IGetLogTextResult
    {
        string LogText { get; }
    }

    public interface IGetSegmentSizeResult
    {
        uint SegmentSize { get; }
    }

    public interface IGetSizeDirResult
    {
        uint DirectorySize { get; }
        uint FreeSpace { get; }
    }

    public interface IOpenFileResult
    {
        uint FileHandle { get; }
    }

    public interface IReadDirNextResult
    {
        string DirLine { get; }
    }

    public interface IReadDirResult
    {
        string DirText { get; }
    }

    public interface IReadDirStartResult
    {
        uint DirectoryHandle { get; }
        string DirLine { get; }
    }

    public interface IReadFileResult
    {
        byte[] GetData();
    }
}
