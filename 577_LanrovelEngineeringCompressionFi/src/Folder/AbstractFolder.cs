using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Compression.FileSystem.Exceptions;

namespace Lanrovel.Engineering.Compression.FileSystem.Folder;

using File = Lanrovel.Engineering.Compression.FileSystem.File.AbstractFile;

/// <summary>
/// Folder abstraction whose copy operations refuse drive roots on disk and wrap copies into a
/// destination in one batch update when it supports batching.
/// </summary>
public abstract class AbstractFolder : FileSystemItem, IDisposable
{
    public abstract AbstractFolder? ParentFolder { get; }

    public abstract File CreateFile(string fileName);
    public abstract File CreateFile(string relativeName, bool replaceIfExists);
    public abstract AbstractFolder CreateFolder(string folderName);
    public abstract File? GetFile(string fileName);
    public abstract IEnumerable<File> GetFiles();
    public abstract IEnumerable<File> GetFiless(bool recursive, params string[] fileFilters);
    public abstract File[] GetFiles(bool recursive, params object[] filters);
    public abstract AbstractFolder? GetFolder(string folderName);
    public abstract IEnumerable<AbstractFolder> GetFolders();
    public abstract AbstractFolder[] GetFolders(bool recursive, params object[] filters);
    public abstract void CopyFilesTo(AbstractFolder destinationFolder);

    public abstract void Delete();
    public abstract void Dispose();
    protected virtual string FolderPath { get; }

    protected AbstractFolder(string path)
    {
        FolderPath = path ?? throw new ArgumentNullException(nameof(path));
    }

    /// <summary>
    /// Trailing separators are trimmed first, so "C:\data\" yields "data" rather than an empty
    /// string.
    /// </summary>
    public virtual string Name => Path.GetFileName(FolderPath.TrimEnd(Path.DirectorySeparatorChar));

    public virtual string FullName => FolderPath;

    public virtual bool IsRoot
    {
        get
        {
            if (string.IsNullOrEmpty(FolderPath)) return false;

            // "C:\" trims to "C:" and "/" trims to an empty string, so the checks below see the
            // trimmed form.
            var trimmed = FolderPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

            // Windows: e.g., "C:" or "C:\"
            if (trimmed.Length == 2 && char.IsLetter(trimmed[0]) && trimmed[1] == ':')
                return true;

            // Unix: "/"
            if (trimmed == "/")
                return true;

            // Path.GetDirectoryName returns null for roots
            return Path.GetDirectoryName(trimmed) == null;
        }
    }

    /// <summary>
    /// Copies all the files in the current directory to another path.
    /// </summary>
    /// <param name="destinationFolder">The destination folder.</param>
    /// <param name="recursive">A value indicating whether copying should be executed recursively.</param>
    /// <param name="replaceExistingFiles">A value indicating whether existing destination files should be replaced.</param>
    public virtual void CopyFilesTo(AbstractFolder destinationFolder, bool recursive = false, bool replaceExistingFiles = false)
    {
        // The root check covers disk folders only; other folder kinds may copy from their top
        // level.
        if (this is DiskFolder && IsRoot)
            throw new ItemIsRootFolderException(this);

        if (destinationFolder == null)
            throw new ArgumentNullException(nameof(destinationFolder));

        if (destinationFolder is DiskFolder && destinationFolder.IsRoot)
            throw new ItemIsRootFolderException(destinationFolder);

        // Auto wrap for destination only, source folder need not implement IBatchUpdateable
        if (destinationFolder is IBatchUpdateable batch)
        {
            batch.BeginUpdate();
            try
            {
                CopyFileToInternal(destinationFolder, recursive, replaceExistingFiles);
            }
            finally
            {
                batch.EndUpdate();
            }
        }
        else
            CopyFileToInternal(destinationFolder, recursive, replaceExistingFiles);
    }

    /// <summary>
    /// Copies all the files in the current directory to another path.
    /// </summary>
    /// <param name="destinationFolder">The destination folder.</param>
    /// <param name="recursive">A value indicating whether copying should be executed recursively.</param>
    /// <param name="replaceExistingFiles">A value indicating whether existing destination files should be replaced.</param>
    private void CopyFileToInternal(AbstractFolder destinationFolder, bool recursive, bool replaceExistingFiles)
    {
        // The checks are repeated here because recursive calls enter this method directly and skip
        // the public entry point.
        if (this is DiskFolder && IsRoot)
            throw new ItemIsRootFolderException(this);

        if (destinationFolder is DiskFolder && destinationFolder.IsRoot)
            throw new ItemIsRootFolderException(destinationFolder);

        if (destinationFolder == null)
            throw new ArgumentNullException(nameof(destinationFolder));

        if (!Exists)
            throw new ItemDoesNotExistException(this);

        // A missing destination is created, so the copy can target a path that does not exist yet.
        if (!destinationFolder.Exists)
            destinationFolder.Create();

        try
        {
            foreach (var file in GetFiles())
            {
                var destName = file.Name;
                var destFile = destinationFolder.GetFile(destName);

                // A null lookup means the provider has no entry, so the file is created; for disk
                // folders GetFile never returns null.
                if (destFile == null)
                {
                    destFile = destinationFolder.CreateFile(destName);
                }
                else
                {
                    // When replaceExistingFiles is false an existing file is kept unchanged and
                    // its source is skipped.
                    if (destFile.Exists)
                    {
                        if (!replaceExistingFiles)
                        {
                            // Skip this file
                            continue;
                        }

                        // delete then recreate
                        destFile.Delete();
                    }
                }

                // Copy content using streams (applies to all providers)
                using var src = file.OpenRead();
                using var dst = destFile.OpenWrite();
                src.CopyTo(dst);
            }

            if (recursive)
            {
                foreach (var sub in GetFolders())
                {
                    var destSub = destinationFolder.GetFolder(sub.Name);
                    destSub ??= destinationFolder.CreateFolder(sub.Name);

                    // Recursion passes true because every nested level must also descend.
                    sub.CopyFileToInternal(destSub, true, replaceExistingFiles);
                }
            }
        }
        catch (IOException ioe)
        {
            throw new FileSystemIOException("Failed to copy files from folder.", ioe);
        }
    }

    /// <summary>
    /// Copies all the files in the current directory to another path.
    /// </summary>
    /// <param name="destinationFolder">The destination folder.</param>
    /// <param name="recursive">A value indicating whether copying should be executed recursively.</param>
    /// <param name="replaceExistingFiles">A value indicating whether existing destination files should be replaced.</param>
    /// <param name="filters">Filter files by extension, wildcards are acceptable. If null or empty copies every file.</param>
    public virtual void CopyFilesTo(AbstractFolder destinationFolder, bool recursive, bool replaceExistingFiles, params object[] filters)
    {
        if (this is DiskFolder && IsRoot)
            throw new ItemIsRootFolderException(this);

        if (destinationFolder == null)
            throw new ArgumentNullException(nameof(destinationFolder));

        if (destinationFolder is DiskFolder && destinationFolder.IsRoot)
            throw new ItemIsRootFolderException(destinationFolder);

        if (destinationFolder is IBatchUpdateable batch)
        {
            batch.BeginUpdate();
            try
            {
                CopyFileToInternal(destinationFolder, recursive, replaceExistingFiles, filters);
            }
            finally
            {
                batch.EndUpdate();
            }
        }
        else
            CopyFileToInternal(destinationFolder, recursive, replaceExistingFiles, filters);
    }

    /// <summary>
    /// Copies all the files in the current directory to another path.
    /// </summary>
    /// <param name="destinationFolder">The destination folder.</param>
    /// <param name="recursive">A value indicating whether copying should be executed recursively.</param>
    /// <param name="replaceExistingFiles">A value indicating whether existing destination files should be replaced.</param>
    /// <param name="filters">Filter files by extension, wildcards are acceptable. If null or empty copies every file.</param>
    private void CopyFileToInternal(AbstractFolder destinationFolder, bool recursive, bool replaceExistingFiles, object[] filters)
    {
        if (this is DiskFolder && IsRoot)
            throw new ItemIsRootFolderException(this);

        if (destinationFolder is DiskFolder && destinationFolder.IsRoot)
            throw new ItemIsRootFolderException(destinationFolder);

        if (destinationFolder == null)
            throw new ArgumentNullException(nameof(destinationFolder));
            
        if (!Exists)
            throw new ItemDoesNotExistException(this);

        if (!destinationFolder.Exists)
            destinationFolder.Create();

        try
        {
            // Null and blank filters are dropped; an empty array or null falls back to "*". If
            // every entry is blank, the result is an empty array rather than "*".
            var fs = (filters != null && filters.Length > 0
                ? filters.Select(f => f?.ToString())
                         .Where(f => !string.IsNullOrWhiteSpace(f))
                         .ToArray()
                : ["*"]);

            // Filters are passed as patterns to the provider's GetFiles, so their meaning depends
            // on that provider.
            foreach (var file in GetFiles(false, fs))
            {
                var destName = file.Name;
                var destFile = destinationFolder.GetFile(destName);

                if (destFile == null)
                {
                    destFile = destinationFolder.CreateFile(destName);
                }
                else
                {
                    if (destFile.Exists)
                    {
                        if (!replaceExistingFiles)
                        {
                            continue; // skip
                        }
                        destFile.Delete();
                    }
                }

                // Copy content using streams (applies to all providers)
                using var src = file.OpenRead();
                using var dst = destFile.OpenWrite();
                src.CopyTo(dst);
            }

            if (recursive)
            {
                // Only direct child folders are enumerated, without filters, and each one
                // recurses so deeper folders keep their place under their parents.
                foreach (var sub in GetFolders())
                {
                    var destSub = destinationFolder.GetFolder(sub.Name);
                    destSub ??= destinationFolder.CreateFolder(sub.Name);

                    // The cleaned filter array is passed down so every level matches with the same
                    // patterns.
                    sub.CopyFileToInternal(destSub, true, replaceExistingFiles, fs);
                }
            }
        }
        catch (IOException ioe)
        {
            throw new FileSystemIOException("Failed to copy files from folder with filters.", ioe);
        }
    }
}
