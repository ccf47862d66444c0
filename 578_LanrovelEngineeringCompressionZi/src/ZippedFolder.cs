/*
 * Exposes a folder inside a zip archive through the AbstractFolder API by reading and rewriting
 * entries of the shared ZipArchive's ProtectedZip. Each instance keeps a normalized '/'-separated
 * entry prefix, and children are found by prefix-matching entry names. A folder can therefore
 * exist as an explicit directory entry or only through the files under it. Create and Delete open
 * an update only when none is already open, so nested calls join an outer update. Many members set
 * ZipArchive.SkipClosing while they work and clear it afterwards only if they set it themselves,
 * so nested calls keep an outer caller's setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Compression.FileSystem;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Folder;
using Lanrovel.Engineering.Compression.Zip.Exceptions;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using ZipException = Lanrovel.Engineering.Compression.Zip.Exceptions.ZipException;
using NameFilter = ICSharpCode.SharpZipLib.Core.NameFilter;

namespace Lanrovel.Engineering.Compression.Zip
{
    public class ZippedFolder : AbstractFolder
    {
        /// <summary>
        /// Entry-name prefix of this folder. It uses '/' separators, has no leading slash and ends
        /// with a slash, or is empty for the archive root. Example: "docs\\img" becomes
        /// "docs/img/".
        /// </summary>
        private readonly string _folderPath;
        /// <summary>
        /// Temp directory passed unchanged to every ZippedFile and ZippedFolder this folder
        /// creates, so all children share it with this folder.
        /// </summary>
        protected readonly string TempDirPath;
        protected ZipArchive ZipArchive { get; set; }
        /// <summary>
        /// A null archive or temp path is rejected. The path is normalized into the '/'-separated
        /// entry prefix.
        /// </summary>
        public ZippedFolder(ZipArchive zipArchive, string path, string tempDirPath)
            : base(path)
        {
            this.ZipArchive = zipArchive ?? throw new ArgumentNullException("zipArchive");
            _folderPath = NormalizeFolderPath(path);
            TempDirPath = tempDirPath ?? throw new ArgumentNullException("tempDirPath");
        }
        /// <summary>
        /// Leaves ZipArchive unassigned, so a derived type must set it through the protected setter
        /// before any member that reads the archive runs.
        /// </summary>
        public ZippedFolder(string path, string tempDirPath)
            : base(path)
        {
            _folderPath = NormalizeFolderPath(path);
            TempDirPath = tempDirPath ?? throw new ArgumentNullException("tempDirPath");
        }
        /// <summary>
        /// The archive object itself serves as the root folder.
        /// </summary>
        protected override AbstractFolder DoRootFolder
        {
            get
            {
                try
                {
                    return this.ZipArchive;
                }
                catch (Exception ex)
                {
                    throw new ZipException("Failed to resolve root folder inside zip.", this.ZipArchive.ZipFile, ex);
                }
            }
        }
        public override bool Exists
        {
            get
            {
                bool alreadySkipped = this.ZipArchive.SkipClosing;
                try
                {
                    // Held while the property reads the archive. The finally block clears it only
                    // if this call was the one that set it.
                    this.ZipArchive.SkipClosing = true;
                    // An explicit directory entry is checked first. Failing that, the root prefix
                    // counts as existing, and so does any prefix that some entry name starts with.
                    // Example: the entry "docs/a.txt" alone makes "docs/" exist.
                    ZipEntry entry = this.ZipArchive.ProtectedZip.GetEntry(_folderPath);
                    if (entry != null && entry.IsDirectory)
                    {
                        return true;
                    }
                    if (string.IsNullOrEmpty(_folderPath))
                    {
                        return true;
                    }
                    // Linear scan over every entry, so the cost grows with archive size.
                    foreach (ZipEntry e in this.ZipArchive.ProtectedZip)
                    {
                        if (e.Name.StartsWith(_folderPath, StringComparison.Ordinal))
                        {
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new ZipException("Failed to check folder existence in zip.", _folderPath, ex);
                }
                finally
                {
                    if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
                }
                return false;
            }
        }
        public override AbstractFolder ParentFolder
        {
            get
            {
                try
                {
                    // The archive root has no parent, so null is returned.
                    if (string.IsNullOrEmpty(_folderPath))
                    {
                        return null;
                    }
                    // Example: "a/b/" trims to "a/b", and its last slash gives the parent "a/".
                    // For "a/" no slash remains after trimming, so the parent is the root with an
                    // empty path.
                    string trimmed = _folderPath.TrimEnd('/');
                    int lastSlash = trimmed.LastIndexOf('/');
                    string parentEntryPath = lastSlash >= 0 ? trimmed.Substring(0, lastSlash + 1) : string.Empty;
                    // Converted to OS separators because the constructor takes an API path;
                    // NormalizeFolderPath turns them back into '/'.
                    string apiPath = parentEntryPath.Replace('/', Path.DirectorySeparatorChar);
                    return new ZippedFolder(this.ZipArchive, apiPath, TempDirPath);
                }
                catch (Exception ex)
                {
                    throw new ZipException("Failed to resolve parent folder inside zip.", _folderPath, ex);
                }
            }
        }
        public override void Create()
        {
            // An update is begun only when none is open. A call made inside an outer update adds
            // to it and leaves commit or abort to whoever began it.
            bool alreadyUpdating = this.ZipArchive.ProtectedZip.IsUpdating;
            if (!alreadyUpdating) this.ZipArchive.ProtectedZip.BeginUpdate();
            try
            {
                string entryPath = _folderPath;
                if (!entryPath.EndsWith("/", StringComparison.Ordinal))
                {
                    entryPath += "/";
                }
                // Skipped when the directory entry already exists, so repeated calls add no
                // duplicate entry.
                if (this.ZipArchive.ProtectedZip.GetEntry(entryPath) == null)
                {
                    ZipEntry dirEntry = new ZipEntry(entryPath)
                    {
                        Size = 0
                    };
                    // A directory entry carries no data, so a zero-length source is supplied.
                    this.ZipArchive.ProtectedZip.Add(new EmptyDataSource(), dirEntry);
                }
                if (!alreadyUpdating) this.ZipArchive.ProtectedZip.CommitUpdate();
            }
            catch (Exception ex)
            {
                // Only an update this call began is aborted; an outer update is left to its owner.
                if (!alreadyUpdating) this.ZipArchive.ProtectedZip.AbortUpdate();
                throw new ZipException("Failed to create folder entry in zip.", _folderPath, ex);
            }
            finally
            {
            }
        }
        public override AbstractFile CreateFile(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) throw new ArgumentException("fileName");
            try
            {
                // Only builds a handle for the entry path. Nothing is written to the archive, and
                // the file need not exist.
                string entryPath = CombineEntryPath(_folderPath, fileName);
                return new ZippedFile(this.ZipArchive, entryPath, TempDirPath);
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to create file inside zip folder.", _folderPath, ex);
            }
        }
        public override AbstractFile CreateFile(string relativeName, bool replaceIfExists)
        {
            if (string.IsNullOrWhiteSpace(relativeName)) throw new ArgumentException("relativeName");
            string entryPath = CombineEntryPath(_folderPath, relativeName);
            // SkipClosing is kept set across the file's Exists, Delete and Create calls.
            ZippedFile file = new ZippedFile(this.ZipArchive, entryPath, TempDirPath);
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                // An existing file is returned untouched unless replaceIfExists is set. In that
                // case it is deleted and then created anew.
                if (file.Exists)
                {
                    if (replaceIfExists)
                    {
                        file.Delete();
                    }
                    else
                    {
                        return file;
                    }
                }
                file.Create();
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to create file inside zip folder.", entryPath, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
            return file;
        }
        public override AbstractFolder CreateFolder(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName)) throw new ArgumentException("folderName");
            try
            {
                string entryPath = CombineEntryPath(_folderPath, folderName);
                if (!entryPath.EndsWith("/", StringComparison.Ordinal))
                {
                    entryPath += "/";
                }
                // Separators are converted to the OS form for the constructor. Create then writes
                // the directory entry at once, so the returned folder exists in the archive.
                string apiPath = entryPath.Replace('/', Path.DirectorySeparatorChar);
                ZippedFolder folder = new ZippedFolder(this.ZipArchive, apiPath, TempDirPath);
                folder.Create();
                return folder;
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to create subfolder inside zip.", this.ZipArchive.ZipFile, ex);
            }
        }
        public override AbstractFile GetFile(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) throw new ArgumentException("fileName");
            try
            {
                string entryPath = CombineEntryPath(_folderPath, fileName);
                // No existence check is made, so the handle may point to an entry that is missing.
                return new ZippedFile(this.ZipArchive, entryPath, TempDirPath);
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to get file from zip folder.", this.ZipArchive.ZipFile, ex);
            }
        }
        public override IEnumerable<AbstractFile> GetFiles()
        {
            // Resolves to the object-filter overload: direct children only, with no filters.
            return GetFiles(false);
        }
        public override IEnumerable<AbstractFile> GetFiless(bool recursive, params string[] fileFilters)
        {
            // Iterator method: the filter cleanup and the archive scan do not run until
            // enumeration begins, and errors surface on the first MoveNext. The scan fills a list
            // before the first yield, so SkipClosing is already restored when the caller gets a
            // file. Blank filters are dropped; if none remain, every file matches.
            string[] filters = (fileFilters ?? Array.Empty<string>()).Where(f => !string.IsNullOrWhiteSpace(f)).ToArray();
            bool isAlreadySkipped = this.ZipArchive.SkipClosing;
            List<AbstractFile> results = new List<AbstractFile>();
            try
            {
                this.ZipArchive.SkipClosing = true;
                foreach (ZipEntry entry in this.ZipArchive.ProtectedZip)
                {
                    if (entry.IsDirectory) continue;
                    if (!IsUnderFolder(entry.Name, _folderPath, recursive)) continue;
                    // Filters are tested against the full entry name, so filter ".txt" matches
                    // "docs/a.txt".
                    if (filters.Length > 0 && !MatchesAnyFilter(entry.Name, filters)) continue;
                    // Entry names are converted to OS separators for the ZippedFile constructor.
                    string apiPath = entry.Name.Replace('/', Path.DirectorySeparatorChar);
                    results.Add(new ZippedFile(this.ZipArchive, apiPath, TempDirPath));
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to enumerate files in zip folder.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!isAlreadySkipped) this.ZipArchive.SkipClosing = false;
            }
            foreach (AbstractFile file in results)
            {
                yield return file;
            }
        }
        public override AbstractFile[] GetFiles(bool recursive, params object[] filters)
        {
            // Filters become strings via ToString, and null or blank ones are dropped. Unlike
            // GetFiless, this overload runs eagerly and returns an array.
            string[] stringFilters = (filters ?? Array.Empty<object>()).Select(f => f?.ToString()).Where(f => !string.IsNullOrWhiteSpace(f)).ToArray();
            List<AbstractFile> results = new List<AbstractFile>();
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                foreach (ZipEntry entry in this.ZipArchive.ProtectedZip)
                {
                    if (entry.IsDirectory) continue;
                    if (!IsUnderFolder(entry.Name, _folderPath, recursive)) continue;
                    if (stringFilters.Length > 0 && !MatchesAnyFilter(entry.Name, stringFilters)) continue;
                    string apiPath = entry.Name.Replace('/', Path.DirectorySeparatorChar);
                    results.Add(new ZippedFile(this.ZipArchive, apiPath, TempDirPath));
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to enumerate files with filters in zip folder.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
            return results.ToArray();
        }
        public override AbstractFolder GetFolder(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName)) throw new ArgumentException("folderName");
            try
            {
                string entryPath = CombineEntryPath(_folderPath, folderName);
                string apiPath = entryPath.Replace('/', Path.DirectorySeparatorChar);
                return new ZippedFolder(this.ZipArchive, apiPath, TempDirPath);
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to get subfolder from zip.", this.ZipArchive.ZipFile, ex);
            }
        }
        public override IEnumerable<AbstractFolder> GetFolders()
        {
            // Lists direct subfolders, including folders only implied by deeper entries. Example
            // for "a/": the entry "a/b/c/d.txt" gives relative path "b/c/d.txt" and first segment
            // "b/", hence "a/b/". The entry "a/x.txt" has no slash and is skipped. Like GetFiless,
            // this is an iterator whose scan runs on first enumeration.
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            bool isAlreadySkipped = this.ZipArchive.SkipClosing;
            List<AbstractFolder> results = new List<AbstractFolder>();
            try
            {
                this.ZipArchive.SkipClosing = true;
                foreach (ZipEntry entry in this.ZipArchive.ProtectedZip)
                {
                    string name = entry.Name;
                    if (!IsUnderFolder(name, _folderPath, true)) continue;
                    string relative = name.Substring(_folderPath.Length);
                    int slashIndex = relative.IndexOf('/');
                    if (slashIndex < 0) continue;
                    string immediate = relative.Substring(0, slashIndex + 1);
                    string subFolderEntryPath = _folderPath + immediate;
                    // The seen set drops subfolders that are reached through several entries.
                    if (!seen.Add(subFolderEntryPath)) continue;
                    string apiPath = subFolderEntryPath.Replace('/', Path.DirectorySeparatorChar);
                    results.Add(new ZippedFolder(this.ZipArchive, apiPath, TempDirPath));
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to enumerate subfolders in zip.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!isAlreadySkipped) this.ZipArchive.SkipClosing = false;
            }
            foreach (AbstractFolder folder in results)
            {
                yield return folder;
            }
        }
        public override void CopyFilesTo(AbstractFolder destinationFolder, bool recursive = false, bool replaceExistingFiles = false)
        {
            if (destinationFolder == null) throw new ArgumentNullException("destinationFolder");
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                // The password exception is caught first and rethrown with a new message, keeping
                // the original as the inner exception. Any other failure, including other
                // ZipExceptions, is wrapped in a ZipException.
                base.CopyFilesTo(destinationFolder, recursive, replaceExistingFiles);
            }
            catch (InvalidDecryptionPasswordException ex)
            {
                throw new InvalidDecryptionPasswordException("The provided DefaultDecryptionPassword is invalid.", ex);
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to copy files to destination folder.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
                // Runs on every exit path after the flag is restored, so it sees the caller's
                // SkipClosing value.
                this.ZipArchive.HandleZipClosing();
            }
        }
        public override void CopyFilesTo(AbstractFolder destinationFolder, bool recursive, bool replaceExistingFiles, params object[] filters)
        {
            if (destinationFolder == null) throw new ArgumentNullException("destinationFolder");
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                // This overload has no password-specific catch, so every failure, including a
                // password error, reaches the caller wrapped in a ZipException.
                base.CopyFilesTo(destinationFolder, recursive, replaceExistingFiles, filters);
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to copy files with filters to destination folder.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
                this.ZipArchive.HandleZipClosing();
            }
        }
        public override AbstractFolder[] GetFolders(bool recursive, params object[] filters)
        {
            HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
            // With no filters given, "*" matches every folder. If filters are given but all are
            // blank, the array is empty and no filtering happens.
            string[] stringFilters = (filters != null && filters.Length > 0) ? filters.Select(f => f?.ToString()).Where(f => !string.IsNullOrWhiteSpace(f)).ToArray() : new[] { "*" };
            List<AbstractFolder> results = new List<AbstractFolder>();
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            // Filled from every entry name by the helper. This set feeds the second pass.
            HashSet<string> allFolderEntryPaths = new HashSet<string>(StringComparer.Ordinal);
            try
            {
                this.ZipArchive.SkipClosing = true;
                foreach (ZipEntry entry in this.ZipArchive.ProtectedZip)
                {
                    // Every entry feeds the helper, file or directory alike, so the second loop
                    // can also report folders that have no directory entry of their own.
                    ZipPathHelpers.AddAllDirsFromEntryName(entry.Name, allFolderEntryPaths);
                    if (!entry.IsDirectory) continue;
                    // Explicit directory entries are handled first. The shared seen set keeps the
                    // second pass from adding them again.
                    if (!IsUnderFolder2(entry.Name, _folderPath, recursive)) continue;
                    AddFolderEntry(entry.Name, seen, stringFilters, results);
                }
                foreach (string scannedFolder in allFolderEntryPaths)
                {
                    if (!IsUnderFolder2(scannedFolder, _folderPath, recursive)) continue;
                    AddFolderEntry(scannedFolder, seen, stringFilters, results);
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to enumerate folders in zip.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
            return results.ToArray();
        }
        /// <summary>
        /// Reduces a path under this folder to the folder path up to its last '/', then dedups it
        /// and filters on that folder's name rather than the full path.
        /// </summary>
        private void AddFolderEntry(
    string name,
    HashSet<string> seen,
    string[] stringFilters,
    List<AbstractFolder> results)
        {
            // Example for "a/": the entry "a/b/c/" gives relative path "b/c/" and subfolder
            // "a/b/c/", which is filtered on the name "c". The folder's own entry "a/" leaves an
            // empty remainder with no slash, so it is skipped.
            string relative = name.Substring(_folderPath.Length);
            int slashIndex = relative.IndexOf('/');
            if (slashIndex < 0) return;
            string immediate = relative.Substring(0, relative.LastIndexOf('/') + 1);
            string subFolderEntryPath = _folderPath + immediate;
            if (!seen.Add(subFolderEntryPath)) return;
            string subFolderName = Path.GetFileName(subFolderEntryPath.TrimEnd('/'));
            // Filters test the folder name, not the full path as GetFiles does.
            if (stringFilters.Length > 0 && !MatchesAnyFilter(subFolderName, stringFilters)) return;
            string apiPath = subFolderEntryPath.Replace('/', Path.DirectorySeparatorChar);
            results.Add(new ZippedFolder(this.ZipArchive, apiPath, TempDirPath));
        }
        public override void CopyFilesTo(AbstractFolder destinationFolder)
        {
            // Copies every file below this folder recursively and recreates subfolders under the
            // destination. Unlike CopyTo, it does not check for existing destination files and
            // does not call HandleZipClosing.
            if (destinationFolder == null) throw new ArgumentNullException("destinationFolder");
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                foreach (AbstractFile file in GetFiles(true))
                {
                    // Example for "docs/": the file "docs/img/a.png" gives "img/a.png". The check
                    // rejects rooted paths and ".." segments, so every file stays inside the
                    // destination.
                    string relativePath = EnsureRelativeEntryPath(GetRelativePath(file.FullName));
                    // Creates any missing intermediate folders and returns the one that receives
                    // the file.
                    AbstractFolder destParent = EnsureDestinationSubfolder(destinationFolder, relativePath);
                    string fileName = Path.GetFileName(relativePath);
                    AbstractFile destFile = destParent.CreateFile(fileName);
                    using (Stream src = file.OpenRead())
                    using (Stream dst = destFile.CreateWrite())
                    {
                        src.CopyTo(dst);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to copy files to destination folder.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
        }
        public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            if (destinationFolder == null) throw new ArgumentNullException("destinationFolder");
            // This check sits before the try, so a missing source throws
            // DirectoryNotFoundException unwrapped. Failures inside the try, including the
            // overwrite IOException, reach the caller as ZipException.
            if (!Exists) throw new DirectoryNotFoundException($"Source folder '{FullName}' does not exist.");
            AbstractFolder destSubfolder;
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                if (!destinationFolder.Exists)
                {
                    destinationFolder.Create();
                }
                // The copy goes into a subfolder named after this folder: copying "docs" into D
                // yields D/docs.
                destSubfolder = destinationFolder.GetFolder(Name);
                if (!destSubfolder.Exists)
                {
                    destSubfolder.Create();
                }
                foreach (AbstractFile file in GetFiles(true))
                {
                    string relativePath = EnsureRelativeEntryPath(GetRelativePath(file.FullName));
                    // Example: "img/a.png" gives parent "img", so the file goes to
                    // D/docs/img/a.png. A top-level file has no parent and goes straight into
                    // destSubfolder.
                    string parentRelative = Path.GetDirectoryName(relativePath);
                    AbstractFolder destParent = string.IsNullOrEmpty(parentRelative) ? destSubfolder : destSubfolder.GetFolder(parentRelative);
                    if (!destParent.Exists)
                    {
                        destParent.Create();
                    }
                    string fileName = Path.GetFileName(relativePath);
                    AbstractFile destFile = destParent.GetFile(fileName);
                    if (destFile.Exists && !replaceExistingFiles) throw new IOException("Destination file '" + destFile.FullName + "' already exists and overwrite is false.");
                    // The existing file is deleted first so the new content replaces it.
                    if (destFile.Exists) destFile.Delete();
                    using (Stream src = file.OpenRead())
                    using (Stream dst = destFile.CreateWrite())
                    {
                        src.CopyTo(dst);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ZipException("Failed to copy folder to destination.", this.ZipArchive.ZipFile, ex);
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
            return destSubfolder;
        }
        public override void Delete()
        {
            // Names are collected first so the archive is not modified while it is being
            // enumerated. The prefix match takes the folder's own entry and everything below it.
            // For the root, the empty prefix matches every entry in the archive.
            List<string> entryPaths = new List<string>();
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                foreach (ZipEntry entry in this.ZipArchive.ProtectedZip)
                {
                    if (entry.Name.StartsWith(_folderPath, StringComparison.Ordinal))
                    {
                        entryPaths.Add(entry.Name);
                    }
                }
                // Nothing matched, so the method returns without opening an update.
                if (entryPaths.Count == 0) return;
                bool alreadyUpdating = this.ZipArchive.ProtectedZip.IsUpdating;
                if (!alreadyUpdating) this.ZipArchive.ProtectedZip.BeginUpdate();
                try
                {
                    foreach (string ep in entryPaths)
                    {
                        // Each entry is looked up again before Delete, and entries already gone
                        // are skipped.
                        ZipEntry entry = this.ZipArchive.ProtectedZip.GetEntry(ep);
                        if (entry != null)
                        {
                            this.ZipArchive.ProtectedZip.Delete(ep);
                        }
                    }
                    if (!alreadyUpdating) this.ZipArchive.ProtectedZip.CommitUpdate();
                }
                catch (Exception ex)
                {
                    if (!alreadyUpdating) this.ZipArchive.ProtectedZip.AbortUpdate();
                    throw new ZipException("Failed to delete folder entries from zip.", this.ZipArchive.ZipFile, ex);
                }
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
        }
        /// <summary>
        /// Holds no resources of its own and does nothing to the shared ZipArchive.
        /// </summary>
        public override void Dispose()
        {
        }
        /// <summary>
        /// Data source for directory entries. Each GetSource call returns a new read-only,
        /// zero-length stream.
        /// </summary>
        private sealed class EmptyDataSource : IStaticDataSource
        {
            public Stream GetSource() => new MemoryStream(Array.Empty<byte>(), writable: false);
        }
        /// <summary>
        /// Examples: "a\\b" becomes "a/b/", "/a/" becomes "a/", and null, "" or "/" become the
        /// empty root prefix.
        /// </summary>
        private static string NormalizeFolderPath(string path)
        {
            string normalized = (path ?? string.Empty).Replace('\\', '/');
            normalized = normalized.TrimStart('/');
            if (normalized.Length == 0) return string.Empty;
            return normalized.EndsWith("/", StringComparison.Ordinal) ? normalized : normalized + "/";
        }
        /// <summary>
        /// Turns backslashes into '/' and drops leading slashes: "a/" with "\\b\\c.txt" gives
        /// "a/b/c.txt". Segments such as ".." and trailing slashes are kept as given.
        /// </summary>
        private static string CombineEntryPath(string folderEntryPath, string name)
        {
            string normalizedName = (name ?? string.Empty).Replace('\\', '/').TrimStart('/');
            return folderEntryPath + normalizedName;
        }
        /// <summary>
        /// Ordinal prefix test. Because prefixes end in '/', "ab/x" is not under "a/". In
        /// non-recursive mode for "a/", the file "a/x.txt" and the directory "a/b/" pass (trimmed
        /// remainders "x.txt" and "b"), while "a/b/x.txt" fails. The root prefix matches every
        /// entry.
        /// </summary>
        private static bool IsUnderFolder(string entryName, string folderEntryPath, bool recursive)
        {
            if (!entryName.StartsWith(folderEntryPath, StringComparison.Ordinal)) return false;
            if (recursive) return true;
            string remainder = entryName.Substring(folderEntryPath.Length);
            remainder = remainder.Trim('/');
            return !remainder.Contains("/");
        }
        /// <summary>
        /// Same test as IsUnderFolder; used by the folder-listing overload.
        /// </summary>
        private static bool IsUnderFolder2(string entryName, string folderEntryPath, bool recursive)
        {
            if (!entryName.StartsWith(folderEntryPath, StringComparison.Ordinal)) return false;
            if (recursive) return true;
            string remainder = entryName.Substring(folderEntryPath.Length);
            remainder = remainder.Trim('/');
            return !remainder.Contains("/");
        }
        /// <summary>
        /// Filters are tried in order, and the first hit returns true. Example: ".txt" and "*.txt"
        /// both match "a/b.TXT" through the case-insensitive suffix checks.
        /// </summary>
        private static bool MatchesAnyFilter(string entryName, string[] filters)
        {
            foreach (var f in filters)
            {
                if (f == "*") return true;
                // Literal suffix match (case-insensitive)
                if (entryName.EndsWith(f, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // Standard path: use SharpZipLib NameFilter for proper wildcard/regex matching
                if (NameFilter.IsValidFilterExpression(f))
                {
                    NameFilter filter = new NameFilter(f);
                    if (filter.IsMatch(entryName))
                    {
                        return true;
                    }
                }
                // Leading wildcard such as "*.txt": match the remaining suffix case-insensitively.
                if (f.StartsWith("*"))
                {
                    // Drops only the leading '*', so "*.txt" leaves ".txt". A lone "*" has already
                    // returned above.
                    string suffix = f.Substring(1);
                    if (entryName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Turns a file's FullName into a path relative to this folder. A name that does not start
        /// with the prefix falls back to the bare file name, which places that file at the
        /// destination root.
        /// </summary>
        private string GetRelativePath(string apiFilePath)
        {
            string normalized = apiFilePath.Replace('\\', '/');
            if (normalized.StartsWith(_folderPath, StringComparison.Ordinal))
            {
                return normalized.Substring(_folderPath.Length);
            }
            return Path.GetFileName(apiFilePath);
        }
        /// <summary>
        /// Rejects rooted paths and any ".." segment, such as "../x.txt" or "a/../../x", with an
        /// IOException.
        /// </summary>
        private static string EnsureRelativeEntryPath(string relativePath)
        {
            string[] segments = relativePath.Replace('\\', '/').Split('/');
            if (Path.IsPathRooted(relativePath) || segments.Any(s => s == ".."))
            {
                throw new IOException("Entry '" + relativePath + "' resolves outside the destination folder.");
            }
            return relativePath;
        }
        /// <summary>
        /// Example: "b/c/d.txt" splits into b, c and d.txt; folders b and c are found or created in
        /// turn, and c is returned. A single segment returns root itself. Empty segments from
        /// doubled slashes are dropped.
        /// </summary>
        private AbstractFolder EnsureDestinationSubfolder(AbstractFolder root, string relativeEntryPath)
        {
            bool alreadySkipped = this.ZipArchive.SkipClosing;
            try
            {
                this.ZipArchive.SkipClosing = true;
                string[] parts = relativeEntryPath.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length <= 1) return root;
                AbstractFolder current = root;
                for (int i = 0; i < parts.Length - 1; i++)
                {
                    string part = parts[i];
                    AbstractFolder next = current.GetFolder(part);
                    if (!next.Exists)
                    {
                        next = current.CreateFolder(part);
                    }
                    current = next;
                }
                return current;
            }
            finally
            {
                if (!alreadySkipped) this.ZipArchive.SkipClosing = false;
            }
        }
    }
}
