/*
 * Immutable result types for file system access on a device: directory listings, directory and
 * file sizes, and the start and part messages of chunked file reads and writes. A read or write
 * start gives a FileHandle and a hash name, and each FilePartContent then carries a slice of data,
 * its hash, its start offset in the file and a flag for the final part.
 */
namespace Lanrovel.Communication.Ld2.Service.Contracts.Handles;

public class DirectoryContentEntry
{
    public DirectoryContentEntry(string name, bool isFile, long size)
    {
        Name = name;
        IsFile = isFile;
        Size = size;
    }

    public string Name { get; }

    public bool IsFile { get; }

    public long Size { get; }
}

public class DirectoryContent
{
    public DirectoryContent(string rawData, DirectoryContentEntry[] entries)
    {
        RawData = rawData;
        Entries = entries;
    }

    /// <summary>
    /// Keeps the unparsed listing text next to the Entries array.
    /// </summary>
    public string RawData { get; }

    public DirectoryContentEntry[] Entries { get; }
}

public class DirectorySizeResult
{
    public DirectorySizeResult(string path, long totalFree, long usedInDirectory)
    {
        Path = path;
        TotalFree = totalFree;
        UsedInDirectory = usedInDirectory;
    }

    public string Path { get; }

    public long TotalFree { get; }

    public long UsedInDirectory { get; }
}

public class FileSizeResult
{
    public FileSizeResult(string path, long size)
    {
        Path = path;
        Size = size;
    }

    public string Path { get; }

    public long Size { get; }
}

public class FileReadStartContent
{
    public FileReadStartContent(FileHandle handle, string hashName, long size, DateTime time)
    {
        Handle = handle;
        HashName = hashName;
        Size = size;
        Time = time;
    }

    public FileHandle Handle { get; }

    public string HashName { get; }

    public long Size { get; }

    public DateTime Time { get; }
}

public class FileWriteStartContent
{
    public FileWriteStartContent(FileHandle handle, string hashName)
    {
        Handle = handle;
        HashName = hashName;
    }

    public FileHandle Handle { get; }

    public string HashName { get; }
}

public class FilePartContent
{
    public FilePartContent(byte[] data, byte[] hash, long startPosition, bool isLast)
    {
        Data = data;
        Hash = hash;
        StartPosition = startPosition;
        IsLast = isLast;
    }

    public byte[] Data { get; }

    public byte[] Hash { get; }

    /// <summary>
    /// Offset of Data's first byte within the whole file, so each part has a known place in the
    /// file.
    /// </summary>
    public long StartPosition { get; }

    public bool IsLast { get; }
}
