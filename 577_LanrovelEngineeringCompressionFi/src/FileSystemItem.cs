/*
 * Base for file and folder items: subclasses supply existence, creation, copying and root lookup,
 * while this base derives FullName and Name from FilePath and RootFolder from DoRootFolder.
 */
using System.IO;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;

namespace Lanrovel.Engineering.Compression.FileSystem;

public abstract class FileSystemItem
{
    protected abstract AbstractFolder? DoRootFolder { get; }
    public abstract bool Exists { get; }
    public abstract void Create();

    public abstract FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles);

    protected virtual string? FilePath { get; set; }

    public virtual string? GetTempDirPath() => null;

    public virtual AbstractFile? HostFile => null;

    public virtual string? FullName => FilePath;
    /// <summary>
    /// Takes the last path segment, or an empty string when FilePath is null or empty; for example
    /// "a/b.txt" gives "b.txt".
    /// </summary>
    public virtual string Name => !string.IsNullOrEmpty(FilePath) ? Path.GetFileName(FilePath) : string.Empty;
    public virtual AbstractFolder? RootFolder => DoRootFolder;
}
