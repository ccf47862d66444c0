using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.ProjectFormat;

namespace ELREVIA.Storages
{
    [TypeGuid("BB1046B2-ECB6-4C62-A054-3C84DCB66626")]
    public class FileSystemStorage : IStorage2
    {
        /// <summary>
        /// Gets the directory separator.
        /// </summary>
        /// <value>
        /// The directory separator.
        /// </value>
        public char DirectorySeparator => '\\';

        /// <summary>
        /// Gets the storage entry for a given URL.
        /// </summary>
        /// <param name="path">The path represented with an URI.</param>
        /// <returns>Null if entry does not exist.</returns>
        public StorageEntry GetStorageEntry(Uri path)
        {
            // The local path is used for every file-system call, so only file URIs map to real
            // paths here.
            var path2 = path.LocalPath;
            try
            {
                // Files are checked before directories; a path that is neither yields null rather
                // than an exception.
                if (LongPathFile.Exists(path2))
                {
                    return StorageEntryForFile(path);
                }

                return LongPathDirectory.Exists(path2) ? StorageEntryForDirectory(path) : null;
            }
            catch (PathTooLongException)
            {
                // Rethrown unchanged so callers can still tell an over-long path apart from other
                // failures, which are all wrapped as IOException.
                throw;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes the file.
        /// </summary>
        /// <param name="url">The URL to the file to write.</param>
        /// <param name="content">Tha Content of the file.</param>
        /// <returns>Storage info of the written file.</returns>
        public StorageEntry WriteFile(Uri url, byte[] content)
        {
            try
            {
                // Missing parent folders are created first, so writing to a new subfolder does not
                // fail.
                CreateDirectoryIfNotExist(url);
                // FileMode.Create truncates an existing file, so the old content is lost even if
                // the write below fails partway through.
                using (var authFileStream = LongPathFile.Open(url.LocalPath, FileMode.Create, FileAccess.Write, FileShare.Read, 4096, 0))
                {
                    authFileStream.Write(content, 0, content.Length);
                }

                // The entry is built from the file on disk after the stream is closed, so the
                // write time reflects this write.
                var fileInfo = new FileInfo(url.LocalPath);
                var fileAttributes = LongPathFile.GetAttributes(url.LocalPath);

                return new StorageEntry(url, fileInfo.Name, FileEntryType.File, LongPathFile.GetLastWriteTime(url.LocalPath), fileAttributes.HasFlag(FileAttributes.ReadOnly), true);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Opens the writes a transactional file for writing non blocking usage.
        /// </summary>
        /// <param name="url">The URL of the file to write.</param>
        /// <param name="bufferSize">The buffer size.</param>
        /// <returns>The opend file.</returns>
        public ITransactionalStream OpenWriteFile(Uri url, int bufferSize = 4096)
        {
            try
            {
                CreateDirectoryIfNotExist(url);
                // Checked after the parent folders are created, so a URL naming an existing folder
                // is rejected before any stream is opened.
                if (LongPathDirectory.Exists(url.LocalPath))
                {
                    throw new ArgumentException("url is a directory");
                }

                // Ownership of the returned stream passes to the caller, who has to commit or
                // dispose it.
                var transactionalFileStream = new TransactionalFileStream(url.LocalPath, bufferSize);
                return transactionalFileStream;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes multiple the files.
        /// </summary>
        /// <param name="urlsAndContent">The collection of system.tuples that contains the file path and its content</param>
        /// <returns>The storage infos of the written files.</returns>
        public IEnumerable<StorageEntry> WriteFiles(IEnumerable<Tuple<Uri, byte[]>> urlsAndContent)
        {
            try
            {
                var storageEntries = new List<StorageEntry>();
                // Files are written one by one with no rollback; if one fails, the earlier files
                // stay written and the collected entries are discarded.
                foreach (var tuple in urlsAndContent)
                {
                    storageEntries.Add(WriteFile(tuple.Item1, tuple.Item2));
                }

                return storageEntries;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Writes multiple the files non blocking.
        /// </summary>
        /// <param name="urls">Urls of the files to write.</param>
        /// <param name="bufferSize">Size of the buffer.</param>
        /// <returns>The opened files</returns>
        public IEnumerable<ITransactionalStream> OpenWriteFiles(IEnumerable<Uri> urls, int bufferSize = 4096)
        {
            try
            {
                var storageEntries = new List<ITransactionalStream>();
                // If one open fails, streams that were already opened are not disposed by this
                // method and the list holding them is lost.
                foreach (var url in urls)
                {
                    storageEntries.Add(OpenWriteFile(url, bufferSize));
                }

                return storageEntries;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Opens the file for reading access.
        /// </summary>
        /// <param name="url">The URL of the file to open for reading.</param>
        /// <returns>The stream and file content.</returns>
        public Stream OpenReadFile(Uri url)
        {
            try
            {
                // The whole file is copied into memory so the file handle is released before
                // returning; large files cost matching memory.
                var chunkedMemoryStream = new ChunkedMemoryStream();
                // FileShare.None makes the read fail if another process holds the file open, and
                // blocks other openers while copying.
                var fileStream = LongPathFile.Open(url.LocalPath, FileMode.Open, FileAccess.Read, FileShare.None, 1024);
                using (fileStream)
                {
                    fileStream.CopyTo(chunkedMemoryStream);
                    fileStream.Flush();
                }

                // Rewound so the caller reads from the start rather than from the end of the
                // copied data.
                chunkedMemoryStream.Position = 0;
                return chunkedMemoryStream;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Opens the files for reading access.
        /// </summary>
        /// <param name="urls">URLs of the files to open for reading.</param>
        /// <returns>A list of all open files</returns>
        public IEnumerable<Stream> OpenReadFiles(IEnumerable<Uri> urls)
        {
            try
            {
                var storageEntries = new List<Stream>();
                foreach (var url in urls)
                {
                    storageEntries.Add(OpenReadFile(url));
                }

                return storageEntries;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Moves the file from one location in the storage to another.
        /// </summary>
        /// <param name="oldUrl">The old URL.</param>
        /// <param name="newUrl">The new URL.</param>
        /// <returns>The entry for the moved file.</returns>
        public StorageEntry MoveFile(Uri oldUrl, Uri newUrl)
        {
            try
            {
                // Fails if the target already exists, since no overwrite flag is passed.
                LongPathFile.Move(oldUrl.LocalPath, newUrl.LocalPath);

                return StorageEntryForFile(newUrl);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Moves multiple files from one locations in the storage to another.
        /// </summary>
        /// <param name="oldAndNewUrls">An enumeration of environments containing a system.tuple of <code>OldUrl</code> and <code>NewUrl</code>.</param>
        /// <returns>The entry for the moved file.</returns>
        public IEnumerable<StorageEntry> MoveFiles(IEnumerable<Tuple<Uri, Uri>> oldAndNewUrls)
        {
            try
            {
                var storageEntries = new List<StorageEntry>();
                foreach (var tuple in oldAndNewUrls)
                {
                    storageEntries.Add(MoveFile(tuple.Item1, tuple.Item2));
                }

                return storageEntries;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Moves the directory from one location in the storage to another.
        /// </summary>
        /// <param name="oldUrl">The old URL.</param>
        /// <param name="newUrl">The new URL.</param>
        /// <returns>The entry for the moved file.</returns>
        public StorageEntry MoveDirectory(Uri oldUrl, Uri newUrl)
        {
            try
            {
                // The directory is moved through the file move call on its path.
                LongPathFile.Move(oldUrl.LocalPath, newUrl.LocalPath);
                return StorageEntryForDirectory(newUrl);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Moves directories from one location in the storage to another.
        /// </summary>
        /// <param name="oldAndNewUrls">An enumeration of system.tuples containing the source- and the destination-url.</param>
        /// <returns>The entry for the moved file.</returns>
        public IEnumerable<StorageEntry> MoveDirectories(IEnumerable<Tuple<Uri, Uri>> oldAndNewUrls)
        {
            try
            {
                var storageEntries = new List<StorageEntry>();
                foreach (var tuple in oldAndNewUrls)
                {
                    storageEntries.Add(MoveDirectory(tuple.Item1, tuple.Item2));
                }

                return storageEntries;
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Copies the source URL to the destination URL.
        /// </summary>
        /// <param name="sourceUrl">The source URL. This has to be a file within this storage.</param>
        /// <param name="destinationUrl">The destination URL. This has to within this storage.</param>
        /// <param name="overwrite">if set to <c>true</c> to overwrite existing files .</param>
        /// <returns>Storage entry of the new file.</returns>
        public StorageEntry CopyFile(Uri sourceUrl, Uri destinationUrl, bool overwrite = false)
        {
            // No IOException wrapping here, so callers see the library's original exception types.
            LongPathFile.Copy(sourceUrl.LocalPath, destinationUrl.LocalPath, overwrite);
            return StorageEntryForFile(destinationUrl);
        }

        /// <summary>
        /// Copies the source URls to the destination URLs.
        /// </summary>
        /// <param name="sourceAndDestinationUrls">A enumeration of system.tuples with source- and destination url.</param>
        /// <param name="overwrite">if set to <c>true</c> to overwrite existing files .</param>
        /// <returns>Storage entries of the new files.</returns>
        public IEnumerable<StorageEntry> CopyFiles(IEnumerable<Tuple<Uri, Uri>> sourceAndDestinationUrls, bool overwrite = false)
        {
            var storageEntries = new List<StorageEntry>();

            foreach (var tuple in sourceAndDestinationUrls)
            {
                storageEntries.Add(CopyFile(tuple.Item1, tuple.Item2, overwrite));
            }

            return storageEntries;
        }

        /// <summary>
        /// Determines whether a file with the specified path exists within this storage..
        /// </summary>
        /// <param name="url">The path to the file.</param>
        /// <returns>
        ///   <c>true</c> if the a file exists at the specified URL; otherwise, <c>false</c>.
        /// </returns>
        public bool ExistsFile(Uri url)
        {
            try
            {
                return LongPathFile.Exists(url.LocalPath);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Determines whether files with the specified paths exists within this storage.
        /// </summary>
        /// <param name="urls">The paths to the files.</param>
        /// <returns>
        /// List with results based on the input order
        /// </returns>
        public IEnumerable<bool> ExistFiles(IEnumerable<Uri> urls)
        {
            var storageEntryExist = new List<bool>();

            foreach (var url in urls)
            {
                storageEntryExist.Add(ExistsFile(url));
            }

            return storageEntryExist;
        }

        /// <summary>
        /// Deletes the specified file.
        /// </summary>
        /// <param name="url">The path of the file to delete.</param>
        public void DeleteFile(Uri url)
        {
            var filePath = url.LocalPath;
            // Up to 10 attempts 250 ms apart, about 2.5 seconds in all, to ride out a file briefly
            // held by another process.
            for (int i = 0; i < 10; i++)
            {
                if (LongPathFile.Exists(filePath))
                    LongPathFile.Delete(filePath);

                // If the file still exists after all attempts, the method returns without
                // throwing, so callers cannot tell from it that the delete failed.
                if (!LongPathFile.Exists(filePath))
                    return;

                Thread.Sleep(250);
            }
        }

        /// <summary>
        /// Deletes the specified files.
        /// </summary>
        /// <param name="urls">Urls of the files to delete.</param>
        /// <returns>
        /// An list with the deletion result.
        /// </returns>
        public IEnumerable<bool> DeleteFiles(IEnumerable<Uri> urls)
        {
            var result = new List<bool>();

            foreach (var url in urls)
            {
                var fileExisted = false;
                try
                {
                    // Returns false both for a file that did not exist and for any failure during
                    // the check or delete; no exception escapes.
                    if (ExistsFile(url))
                    {
                        DeleteFile(url);
                        // Set after DeleteFile returns, so true means only that the file existed
                        // and no exception was thrown, not that it is gone.
                        fileExisted = true;
                    }
                }
                catch
                {
                    fileExisted = false;
                }

                result.Add(fileExisted);
            }

            return result;
        }

        /// <summary>
        /// Determines whether a directory with the specified path exists within this storage.
        /// </summary>
        /// <param name="url">The path of the directory.</param>
        /// <returns>
        ///   <c>true</c> if the directory exists at the specified URL; otherwise, <c>false</c>.
        /// </returns>
        public bool ExistsDirectory(Uri url)
        {
            try
            {
                // Any failure, including an invalid path, is reported as "does not exist" instead
                // of being thrown.
                return LongPathDirectory.Exists(url.LocalPath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates a new directory in this storage.
        /// </summary>
        /// <param name="url">The path to the directory.</param>
        public void CreateDirectory(Uri url)
        {
            try
            {
                LongPathDirectory.CreateDirectory(url.LocalPath);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Deletes the directory an all its content.
        /// </summary>
        /// <param name="url">The path to the directory.</param>
        public void DeleteDirectory(Uri url)
        {
            try
            {
                // Recursive delete of the folder and everything in it.
                LongPathDirectory.Delete(url.LocalPath, true, false);
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Deletes the directories an all its content.
        /// </summary>
        /// <param name="urls">The urls of the directories.</param>
        public void DeleteDirectories(IEnumerable<Uri> urls)
        {
            // Stops at the first failure; folders listed after it are left untouched.
            foreach (var url in urls)
            {
                DeleteDirectory(url);
            }
        }

        /// <summary>
        /// Deletes all empty sub-directories from all levels recursively.
        /// The directory itself will not be deleted.
        /// </summary>
        /// <param name="urlParentDirectory">The url of the parent directory.</param>
        public void DeleteEmptySubDirectoriesRecursively(Uri urlParentDirectory)
        {
            // Only direct children are examined; a child is deleted whole when no file exists
            // anywhere beneath it, so nested empty folders go with it. A child that holds files
            // keeps its empty subfolders.
            foreach (var directory in LongPathDirectory.EnumerateDirectories(urlParentDirectory.LocalPath, null, SearchOption.TopDirectoryOnly))
            {
                if (!LongPathDirectory.EnumerateFiles(directory, null, SearchOption.AllDirectories).Any())
                    LongPathDirectory.Delete(directory, true);
            }
        }

        /// <summary>
        /// Gets the name of the directory.
        /// </summary>
        /// <param name="url">URL of the file.</param>
        /// <returns>The directory name.</returns>
        public Uri GetDirectoryName(Uri url)
        {
            try
            {
                // The directory name is returned as an absolute URI; for a root path with no
                // parent the Uri constructor fails, and that failure is wrapped as IOException.
                return new Uri(LongPath.GetDirectoryName(url.LocalPath));
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the directory names.
        /// </summary>
        /// <param name="urls">The urls.</param>
        /// <returns>An list with the directory names</returns>
        public IEnumerable<Uri> GetDirectoryNames(IEnumerable<Uri> urls)
        {
            var directoryName = new List<Uri>();

            foreach (var url in urls)
            {
                 directoryName.Add(GetDirectoryName(url));
            }

            return directoryName;
        }

        /// <summary>
        /// Gets the root path.
        /// </summary>
        /// <param name="url">The URL of the file.</param>
        /// <returns>The root path uf the given path</returns>
        public Uri GetPathRoot(Uri url)
        {
            try
            {
                return new Uri(LongPath.GetPathRoot(url.LocalPath));
            }
            catch (Exception ex)
            {
                throw new IOException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets all first level paths within a directory.
        /// </summary>
        /// <param name="sourceDir">The source dir.</param>
        /// <param name="asRelativePaths">if set to <c>true</c> all paths will be relative. Otherwise absolute.</param>
        /// <returns>All first level paths of the directory</returns>
        public IEnumerable<Uri> GetPaths(Uri sourceDir, bool asRelativePaths)
        {
            // Reading attributes also makes a missing path throw here, before any listing.
            var attributes = LongPathFile.GetAttributes(sourceDir.LocalPath);
            if (!attributes.HasFlag(FileAttributes.Directory))
            {
                throw new ArgumentException("sourceDir is not a directory");
            }

            if (!sourceDir.AbsolutePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                sourceDir = new Uri(sourceDir + Path.AltDirectorySeparatorChar.ToString());
            }

            // ReSharper disable once PossibleNullReferenceException
            var paths = LongPathDirectory.EnumerateFileSystemEntries(sourceDir.LocalPath, null, SearchOption.TopDirectoryOnly)
                                     .Select(x => new Uri(x));

            // The listing is lazy, so the enumeration runs when the caller iterates, not inside
            // this method.
            if (asRelativePaths)
            {
                return paths.Select(sourceDir.MakeRelativeUri);
            }

            return paths;
        }

        /// <summary>
        /// Creates the directory if not exist.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <param name="createParentDirectories">if set to <c>true</c> it credits all directories in the path if they don't exist.</param>
        private void CreateDirectoryIfNotExist(Uri url, bool createParentDirectories = true)
        {
            // ReSharper disable once AssignNullToNotNullAttribute
            var fileInfo = new FileInfo(url.LocalPath);
            // The file's parent folder is what gets created, not the URL itself, so a URL naming a
            // folder creates only that folder's parent.
            if (!LongPathDirectory.Exists(fileInfo.DirectoryName))
            {
                LongPathDirectory.CreateDirectory(fileInfo.DirectoryName, createParentDirectories);
            }
        }

        /// <summary>
        /// Result a file storage entry with the given <paramref name="uriPath" /> as URI.
        /// </summary>
        /// <param name="uriPath">Path as Uri.</param>
        /// <returns>The file storage entry.</returns>
        private StorageEntry StorageEntryForFile(Uri uriPath)
        {
            var fileAttributes = LongPathFile.GetAttributes(uriPath.LocalPath);

            return new StorageEntry(
                uriPath,
                LongPath.GetFileName(uriPath.LocalPath),
                FileEntryType.File,
                LongPathFile.GetLastWriteTime(uriPath.LocalPath),
                fileAttributes.HasFlag(FileAttributes.ReadOnly),
                true);
        }

        /// <summary>
        /// Result a directory storage entry with the given <paramref name="uriPath" /> as URI.
        /// </summary>
        /// <param name="uriPath">Path as Uri.</param>
        /// <returns>The directory storage entry.</returns>
        private StorageEntry StorageEntryForDirectory(Uri uriPath)
        {
            // Directory attributes come from the long-path call, while the name and write time
            // come from DirectoryInfo.
            var fileAttributes = LongPathDirectory.GetAttributes(uriPath.LocalPath);
            var directoryInfo = new DirectoryInfo(uriPath.LocalPath);

            return new StorageEntry(
                uriPath,
                // ReSharper disable once PossibleNullReferenceException
                directoryInfo.Name,
                FileEntryType.Directory,
                directoryInfo.LastWriteTime,
                fileAttributes.HasFlag(FileAttributes.ReadOnly),
                true);
        }

        /// <summary>
        /// Gets the value if a file is marked as read only.
        /// </summary>
        /// <param name="url">The URL of the file.</param>
        /// <param name="canBeChanged">Determines if the read only state can be changed.</param>
        /// <returns>True, if the file is read only. Otherwise false.</returns>
        public bool IsReadOnly(Uri url, out bool canBeChanged)
        {
            // Defaults to true so the out value is set even when the lookup fails.
            canBeChanged = true;
            try
            {
                // A missing path makes the entry null, so the dereference below throws and ends in
                // the catch, reporting false.
                var entry = GetStorageEntry(url);
                canBeChanged = entry.ReadOnlyCanBeChanged;

                return entry.ReadOnly;
            }
            catch
            {
                // Any failure, including a missing entry, is reported as not read-only.
                return false;
            }
        }

        /// <summary>
        /// Sets the file to read only or normal.
        /// </summary>
        /// <param name="url">The URL of file.</param>
        /// <param name="readOnly">If set to <c>true</c>, the file is set to read only. Otherwise to normal.</param>
        public void SetReadOnly(Uri url, bool readOnly)
        {
            var entry = GetStorageEntry(url);

            // A missing path is silently ignored.
            if (entry == null)
                return;

            if (!entry.ReadOnlyCanBeChanged)
                throw new NotSupportedException("Storage does not support changing the read only state.");

            // Only the ReadOnly bit is changed; other attributes are kept by reading them first.
            if (readOnly)
                LongPathFile.SetAttributes(url.LocalPath, LongPathFile.GetAttributes(url.LocalPath) | FileAttributes.ReadOnly);
            else
                LongPathFile.SetAttributes(url.LocalPath, LongPathFile.GetAttributes(url.LocalPath) & ~FileAttributes.ReadOnly);
        }
    }
}
