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

    /// <summary>
    /// Copies the entry of that name into the destination archive under the same name; a source
    /// without it copies nothing.
    /// </summary>
    public static async Task CopyToAsync(this ZipArchive source, ZipArchive destination, string entryName, CancellationToken cancellationToken = default)
    {
        var entry = source.SafeGetEntry(entryName);
        if (entry is null)
            return;
        using var input = entry.Open();
        using var output = destination.CreateEntry(entryName).Open();
        await input.CopyToAsync(output, 81920, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Adds an entry that holds the given bytes.
    /// </summary>
    public static ZipArchiveEntry CreateEntry(this ZipArchive archive, string entryName, byte[] content)
    {
        var entry = archive.CreateEntry(entryName);
        using var stream = entry.Open();
        stream.Write(content, 0, content.Length);
        return entry;
    }

    extension(IPath path)
    {
        /// <summary>
        /// Joins two paths with one separator between them; unlike Combine, a rooted second path
        /// stays below the first.
        /// </summary>
        public string Join(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1)) return path2;
            if (string.IsNullOrEmpty(path2)) return path1;
            var separated = IsSeparator(path1[path1.Length - 1]) || IsSeparator(path2[0]);
            return separated ? path1 + path2 : path1 + path.DirectorySeparatorChar + path2;

            bool IsSeparator(char c) => c == path.DirectorySeparatorChar || c == path.AltDirectorySeparatorChar;
        }
    }

    extension(IFileStreamFactory factory)
    {
        public FileSystemStream Create(string path, FileMode mode) => factory.New(path, mode);
    }
}
