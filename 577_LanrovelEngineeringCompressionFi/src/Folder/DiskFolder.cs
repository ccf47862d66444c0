/*
 * Implements the folder abstraction on the local disk through a DirectoryInfo built once from the
 * constructor path. Lookups return fresh DiskFolder and DiskFile wrappers around combined paths,
 * so GetFile and GetFolder hand back objects whether or not the item exists, and callers must
 * check Exists. Members that create, delete or copy refuse to act on a filesystem root by throwing
 * ItemIsRootFolderException, and they create this folder on demand before adding children. Copying
 * delegates each file to the file's own CopyTo, and CopyTo also recurses into subfolders by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
using Lanrovel.Engineering.Compression.FileSystem.File;

namespace Lanrovel.Engineering.Compression.FileSystem.Folder;

using File = Lanrovel.Engineering.Compression.FileSystem.File.AbstractFile;

public class DiskFolder : AbstractFolder
{
    /// <summary>
    /// DirectoryInfo caches its state, so Create and Delete call Refresh to keep Exists current.
    /// </summary>
    private readonly DirectoryInfo _directoryInfo;

    public DiskFolder(string path) : base(path)
    {
        _directoryInfo = new DirectoryInfo(path);
        // Also stores the path in FileSystemItem.FilePath, so members resolved through the
        // FileSystemItem base see the same path as FolderPath.
        FilePath = path;
    }

    public override bool Exists => _directoryInfo.Exists;

    protected override AbstractFolder? DoRootFolder
    {
        get
        {
            // Climbs Parent links until none is left; for example C:\a\b yields C:\ and /x/y
            // yields /.
            DirectoryInfo? current = _directoryInfo;
            while (current.Parent != null)
            {
                current = current.Parent;
            }

            return new DiskFolder(current.FullName);
        }
    }

    public override AbstractFolder? ParentFolder
    {
        get
        {
            var parent = _directoryInfo.Parent;
            // A root directory has no Parent, so its ParentFolder is null.
            return parent != null ? new DiskFolder(parent.FullName) : null;
        }
    }

    public override void Create()
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (!Exists)
        {
            try
            {
                // DirectoryInfo.Create also builds any missing intermediate directories. The
                // Refresh that follows makes Exists report true, and an IOException is wrapped in
                // FileSystemIOException.
                _directoryInfo.Create();
                _directoryInfo.Refresh();
            }
            catch (IOException ioe)
            {
                throw new FileSystemIOException("Failed to create folder.", ioe);
            }
        }
    }

    public override File CreateFile(string fileName)
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (!Exists) Create();

        var filePath = Path.Combine(FullName, fileName);
        var file = new DiskFile(filePath);

        try
        {
            // Opening and disposing the write stream creates the file on disk, and the returned
            // DiskFile points at it.
            file.CreateWrite().Dispose();
            return file;
        }
        catch (IOException ioe)
        {

            throw new FileSystemIOException("Failed to create file.", ioe);
        }
    }

    public override File CreateFile(string relativeName, bool replaceIfExists)
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (!Exists) Create();

        var filePath = Path.Combine(FullName, relativeName);
        var file = new DiskFile(filePath);

        // When the file exists and replaceIfExists is false, the existing file is returned
        // untouched. When it is true, the file is deleted and then recreated.
        if (file.Exists)
        {
            if (replaceIfExists)
            {
                file.Delete();
            }
            else
            {
                return (File)file;
            }
        }

        try
        {
            file.CreateWrite().Dispose();
            return file;
        }
        catch (IOException ioe)
        {

            throw new FileSystemIOException("Failed to create file.", ioe);
        }
    }

    public override AbstractFolder CreateFolder(string folderName)
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (!Exists) Create();

        var folderPath = Path.Combine(FullName, folderName);
        var folder = new DiskFolder(folderPath);
        // Create does nothing when the folder already exists, so CreateFolder also returns an
        // existing subfolder; a nested relative name builds the whole chain.
        folder.Create();
        return folder;
    }

    public override File? GetFile(string fileName)
    {
        // There is no existence check, so the result is never null and callers test Exists
        // instead.
        return new DiskFile(Path.Combine(FullName, fileName));
    }

    public override IEnumerable<File> GetFiles()
    {
        if (!Exists) return [];
        // Lists only top-level files. The Select is deferred, so the wrappers are built as the
        // sequence is enumerated.
        return _directoryInfo.GetFiles().Select(fi => new DiskFile(fi.FullName));
    }

    public override IEnumerable<File> GetFiless(bool recursive, params string[] fileFilters)
    {
        // Because this is an iterator, nothing runs until enumeration begins, not even this Exists
        // check.
        if (!Exists)
            yield break;
        var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        var filters = fileFilters is { Length: > 0 } ? fileFilters : ["*"];

        // Each pattern is searched separately, so a file matching two patterns is yielded twice;
        // for example "*.txt" and "a*" both return a.txt.
        foreach (var filter in filters)
        {
            foreach (var filePath in Directory.GetFiles(FolderPath, filter, searchOption))
            {
                yield return new DiskFile(filePath);
            }
        }
    }

    public override File[] GetFiles(bool recursive, params object[] filters)
    {
        if (!Exists) return [];

        var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        // Null entries become "*", and other objects are searched by their ToString text; for
        // example {null, "*.log"} lists every file and then the .log files again.
        string[] filterPatterns = filters is { Length: > 0 }
            ? [.. filters.Select(f => f?.ToString() ?? "*")]
            : ["*"]; // Default to all files

        var results = new List<File>();

        foreach (var filter in filterPatterns)
        {
            foreach (var filePath in Directory.GetFiles(FolderPath, filter, searchOption))
            {
                results.Add(new DiskFile(filePath));
            }
        }

        // Unlike GetFiless, the search runs eagerly and its results are fixed at the time of the
        // call.
        return results.ToArray();
    }

    public override AbstractFolder? GetFolder(string folderName)
    {
        return new DiskFolder(Path.Combine(FullName, folderName));
    }

    public override IEnumerable<AbstractFolder> GetFolders()
    {
        return Exists ? _directoryInfo.GetDirectories().Select(di => new DiskFolder(di.FullName)) : [];
    }

    public override AbstractFolder[] GetFolders(bool recursive, params object[] filters)
    {
        if (!Exists) return [];

        var searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        var directories = new List<AbstractFolder>();

        // With no filters, a single "*" search returns every directory at the chosen depth.
        if (filters == null || filters.Length == 0)
        {
            // 🔹 No filters → return all directories
            foreach (var dir in Directory.GetDirectories(FolderPath, "*", searchOption))
                directories.Add(new DiskFolder(dir));

            return [.. directories];
        }

        // 🔹 Iterate over filters
        foreach (var filterObj in filters)
        {
            switch (filterObj)
            {
                case string pattern:
                    // Strings go straight to Directory.GetDirectories as search patterns.
                    foreach (var dir in Directory.GetDirectories(FolderPath, pattern, searchOption))
                        directories.Add(new DiskFolder(dir));
                    break;

                case Filter customFilter:
                    foreach (var dir in Directory.GetDirectories(FolderPath, "*", searchOption))
                    {
                        // The filter sees every directory and decides per path. isRecursiveCall
                        // carries the recursive flag, so a Recurse-scoped filter admits nothing in
                        // a top-level-only listing.
                        if (customFilter.IsItemMatching(dir, isDirectory: true, isRecursiveCall: recursive))
                            directories.Add(new DiskFolder(dir));
                    }
                    break;

                default:
                    // Any other object is used by its ToString text as a pattern, and null or
                    // blank text is skipped.
                    var patternStr = filterObj?.ToString();
                    if (!string.IsNullOrWhiteSpace(patternStr))
                    {
                        foreach (var dir in Directory.GetDirectories(FolderPath, patternStr, searchOption))
                            directories.Add(new DiskFolder(dir));
                    }
                    break;
            }
        }

        return directories.ToArray();
    }

    public override void CopyFilesTo(AbstractFolder destinationFolder)
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (destinationFolder == null)
            throw new ArgumentNullException(nameof(destinationFolder));

        if (destinationFolder.IsRoot)
            throw new ItemIsRootFolderException(destinationFolder);

        // A missing source folder is silently ignored here. Only top-level files are copied, and
        // any existing destination file is always deleted and replaced.
        if (!Exists) return;

        if (!destinationFolder.Exists) destinationFolder.Create();

        foreach (var file in GetFiles())
        {
            var destFile = destinationFolder.GetFile(file.Name);
            if (destFile?.Exists == true)
                destFile.Delete();
            var destination = destinationFolder.CreateFile(file.Name);
            _ = file.CopyTo(destination, true);
        }
    }

    public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (destinationFolder == null)
            throw new ArgumentNullException(nameof(destinationFolder));

        if (destinationFolder.IsRoot)
            throw new ItemIsRootFolderException(destinationFolder);

        if (!Exists)
            throw new ItemDoesNotExistException(this);

        if (!destinationFolder.Exists) destinationFolder.Create();

        // Copy files
        foreach (var file in GetFiles())
        {
            var destFile = destinationFolder.GetFile(file.Name);
            // An existing destination file with replaceExistingFiles false aborts the copy with
            // ItemAlreadyExistsException, and files copied before it stay in place.
            if (destFile != null && destFile.Exists && !replaceExistingFiles)
                throw new ItemAlreadyExistsException($"Destination file '{destFile.FullName}' already exists and overwrite is false.");

            if (destFile?.Exists == true)
                destFile.Delete();
            var destination = destinationFolder.CreateFile(file.Name);
            _ = file.CopyTo(destination, true);
        }

        // Recursively copy subfolders
        foreach (var folder in GetFolders())
        {
            // Each subfolder is copied into a folder of its own name inside the destination.
            _ = folder.CopyTo(destinationFolder.CreateFolder(folder.Name), replaceExistingFiles);
        }
        // Returns the destination folder itself; this folder's files land directly in it rather
        // than in a new folder named after the source.
        return destinationFolder;
    }

    public override void Delete()
    {
        if (IsRoot)
            throw new ItemIsRootFolderException(this);

        if (!Exists) return;

        // Delete(true) removes all contents recursively, and Refresh then makes Exists report
        // false.
        _directoryInfo.Delete(true);
        _directoryInfo.Refresh();
    }

    /// <summary>
    /// There is nothing to release, because DirectoryInfo needs no disposal.
    /// </summary>
    public override void Dispose()
    {
    }
}
