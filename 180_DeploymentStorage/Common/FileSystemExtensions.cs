using System.IO.Abstractions;
using System.IO.Compression;

namespace Deployment.Common;

/// <summary>
/// File system and archive calls that tolerate what is already there or already gone.
/// </summary>
public static class FileSystemExtensions
{
    /// <summary>
    /// Creates the directory and its parents; an existing directory is left as it is.
    /// </summary>
    public static void SafeDirectoryCreate(this IFileSystem fileSystem, string path)
    {
        if (!fileSystem.Directory.Exists(path))
            fileSystem.Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Deletes the directory with all its content; a missing directory is no error.
    /// </summary>
    public static void SafeDirectoryDelete(this IFileSystem fileSystem, string path)
    {
        if (fileSystem.Directory.Exists(path))
            fileSystem.Directory.Delete(path, true);
    }

    /// <summary>
    /// Deletes the file; a missing file is no error.
    /// </summary>
    public static void SafeFileDelete(this IFileSystem fileSystem, string path)
    {
        if (fileSystem.File.Exists(path))
            fileSystem.File.Delete(path);
    }

    /// <summary>
    /// Lists the subdirectories; a missing directory has none.
    /// </summary>
    public static IEnumerable<string> SafeEnumerateDirectories(this IFileSystem fileSystem, string path, string searchPattern, SearchOption searchOption)
        => fileSystem.Directory.Exists(path)
            ? fileSystem.Directory.EnumerateDirectories(path, searchPattern, searchOption)
            : Enumerable.Empty<string>();

    /// <summary>
    /// Lists the files; a missing directory has none.
    /// </summary>
    public static IEnumerable<string> SafeEnumerateFiles(this IFileSystem fileSystem, string path, string searchPattern, SearchOption searchOption)
        => fileSystem.Directory.Exists(path)
            ? fileSystem.Directory.EnumerateFiles(path, searchPattern, searchOption)
            : Enumerable.Empty<string>();

    /// <summary>
    /// Finds an entry by its full name, also when the archive was written with backslashes;
    /// null when there is none.
    /// </summary>
    public static ZipArchiveEntry? SafeGetEntry(this ZipArchive archive, string entryName)
        => archive.GetEntry(entryName)
           ?? archive.Entries.FirstOrDefault(e => e.FullName.Replace('\\', '/') == entryName.Replace('\\', '/'));
}
