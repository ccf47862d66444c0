using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanrovel.Engineering.Compression.FileSystem.Exceptions;
using Lanrovel.Engineering.Compression.FileSystem.File;
using Lanrovel.Engineering.Compression.FileSystem.Storage;

namespace Lanrovel.Engineering.Compression.FileSystem.Folder
{
    /// <summary>
    /// In-memory implementation of <see cref="AbstractFolder"/> that represents a folder with files
    /// stored entirely in memory. Each folder contains a collection of <see cref="MemoryFile"/> instances.
    /// Intended for testing or high-performance temporary storage scenarios.
    /// </summary>
    public class MemoryFolder : AbstractFolder
    {
        /// <summary>
        /// Keys compare ordinal ignore-case, so "A.txt" and "a.txt" name the same entry; a second
        /// CreateFile with either spelling replaces the first.
        /// </summary>
        private Dictionary<string, MemoryFile> _files;    // Files collection in memory
        private Dictionary<string, MemoryFolder> _folders; // Subfolders collection in memory
        private MemoryFolder _parent;                               // Parent folder, null if root
        private readonly AbstractFolder _root;                     // Top-level root folder (self if parent == null)
        private bool _exists;                                       // Track existence state
        public string RootName { get; set; }

        #region Constructors

        /// <summary>
        /// Creates a new in-memory folder.
        /// </summary>
        public MemoryFolder() : base(Path.Combine("RamDrive:\\"))
        {
            // Both maps ignore case so lookups agree with MatchesFilter, which also matches
            // case-insensitively.
            _files = new Dictionary<string, MemoryFile>(StringComparer.OrdinalIgnoreCase);
            _folders = new Dictionary<string, MemoryFolder>(StringComparer.OrdinalIgnoreCase);
            _parent = null;
            _exists = true;
            RootName = "RamDrive:\\";
            // Runs after all fields are set, because CopyFrom may overwrite _exists, RootName and
            // _parent with the registered instance's values.
            InitFromStorage(FullName);
        }

        /// <summary>
        /// Creates a folder from its full path; the parent folders are derived from the path.
        /// </summary>
        /// <param name="fullName">Full folder path</param>
        public MemoryFolder(string fullName) : base(fullName)
        {
            // Rejected before anything else, because an empty path would leave RootName empty and
            // register under a meaningless key.
            if (string.IsNullOrWhiteSpace(fullName))
                throw new ArgumentException("Full name must not be empty", nameof(fullName));

            _files = new Dictionary<string, MemoryFile>(StringComparer.OrdinalIgnoreCase);
            _folders = new Dictionary<string, MemoryFolder>(StringComparer.OrdinalIgnoreCase);
            _exists = true;

            // Normalize separators
            string normalized = fullName.Replace('/', '\\').Trim();

            // Split into root + rest
            string[] parts = normalized.Split(new[] { '\\' }, 2, StringSplitOptions.None);

            // Split with a limit of 2 keeps everything after the first separator intact;
            // "RamDrive:\a\b" gives root "RamDrive:" and rest "a\b".
            RootName = parts[0]; // e.g. "C:" or "RamDrive:"
            // A bare root such as "C:" has no separator, so the rest defaults to "\" and the
            // folder becomes a root with no parent.
            string pathAfterRoot = parts.Length > 1 ? parts[1] : "\\";

            // Always start with a backslash after root
            if (!pathAfterRoot.StartsWith("\\"))
                pathAfterRoot = "\\" + pathAfterRoot;

            // If it's just "\" → no parent
            if (pathAfterRoot != "\\")
            {
                // Strip trailing backslash before GetDirectoryName
                string parentPath = Path.GetDirectoryName(pathAfterRoot.TrimEnd('\\'));
                // For a top-level folder such as "\a", GetDirectoryName returns "\" or empty;
                // empty is mapped back to "\" so the parent is the root.
                if (string.IsNullOrEmpty(parentPath))
                    parentPath = "\\";

                // Recursion builds the whole ancestor chain; each ancestor is looked up in or
                // registered with MemoryStorage on the way, so "X:\a\b" creates or reuses "X:\a"
                // and "X:\".
                _parent = new MemoryFolder(RootName + parentPath);
            }
            else
            {
                _parent = null;
            }

            // Registration happens last so the parent chain already exists and is registered
            // before this folder.
            InitFromStorage(FullName);
        }


        /// <summary>
        /// Indicates whether this folder is the root folder in the in-memory folder tree.
        /// </summary>
        public override bool IsRoot => _parent == null;

        /// <summary>
        /// Creates a folder from a root name and a path below that root.
        /// </summary>
        /// <param name="rootName">Name of the root the folder belongs to.</param>
        /// <param name="fullPath">Path of the folder below the root.</param>
        public MemoryFolder(string rootName, string fullPath) : base(Path.Combine(rootName, fullPath))
        {
            _files = new Dictionary<string, MemoryFile>(StringComparer.OrdinalIgnoreCase);
            _folders = new Dictionary<string, MemoryFolder>(StringComparer.OrdinalIgnoreCase);
            _exists = true;

            RootName = rootName;

            // Only an empty path or a single separator counts as root; anything else gets a parent
            // derived from the path.
            if (!string.IsNullOrEmpty(fullPath) && fullPath != "\\" && fullPath != "/")
            {
                string parentPath = Path.GetDirectoryName(fullPath.TrimEnd('\\', '/'));
                // An empty parent path ends the recursion on the next call, which takes the root
                // branch.
                if (string.IsNullOrEmpty(parentPath)) parentPath = string.Empty;

                // Each level builds its parent with the same rootName, so the chain ends at a root
                // whose key is Path.Combine(rootName, "").
                _parent = new MemoryFolder(rootName, parentPath);
            }
            else
            {
                _parent = null; // This is a root
            }

            // The key is rebuilt with Path.Combine, so it matches keys made by this constructor
            // but not necessarily those made from a single full path with different separators.
            InitFromStorage(Path.Combine(rootName, fullPath));
        }

        /// <summary>
        /// Initializes this <see cref="MemoryFolder"/> instance with contents from the global
        /// <see cref="MemoryStorage"/> singleton, if the folder already exists in the storage.
        /// </summary>
        /// <param name="folderKey">
        /// The unique storage key identifying the folder within <see cref="MemoryStorage"/>.  
        /// Typically, this is the fully qualified folder path.
        /// </param>
        /// <remarks>
        /// - If the folder exists in the storage, its files and subfolders are copied into this instance,
        /// providing a reference or snapshot of the persisted folder state.  
        /// - If the folder does not exist in the storage, the current instance is registered as the
        /// authoritative folder for the given key.  
        /// - This method ensures consistency between in-memory folder instances and the central
        /// <see cref="MemoryStorage"/> cache, preventing duplicate or conflicting folder representations.
        /// </remarks>
        private void InitFromStorage(string folderKey)
        {
            // A folder already registered under this key is the one whose contents are mirrored;
            // otherwise this instance becomes the registered one for later lookups.
            var existing = MemoryStorage.TryGetFolder(folderKey);
            if (existing != null)
            {
                // Share the stored instance’s contents
                CopyFrom(existing);
            }
            else
            {
                // First time → register this folder in storage
                MemoryStorage.RegisterFolder(folderKey, this);
            }
        }


        /// <summary>
        /// Returns the root folder of the in-memory folder tree.
        /// </summary>
        protected override AbstractFolder DoRootFolder => _parent == null ? this : _parent.DoRootFolder;
        #endregion


        #region Properties

        /// <summary>
        /// Gets whether this folder exists.
        /// </summary>
        public override bool Exists => _exists;

        /// <summary>
        /// Gets the parent folder, or null if this is the root folder.
        /// </summary>
        public override AbstractFolder ParentFolder => _parent;
        #endregion


        #region Core Methods

        /// <summary>
        /// Marks this folder as existing. No physical storage is used for in-memory folders.
        /// </summary>
        public override void Create()
        {
            _exists = true;
        }

        /// <summary>
        /// Creates a new in-memory file with the specified name.
        /// </summary>
        /// <param name="fileName">The name of the file to create.</param>
        /// <returns>An <see cref="AbstractFile"/> representing the in-memory file.</returns>
        public override AbstractFile CreateFile(string fileName)
        {
            if (!Exists) Create();

            // Any existing entry with the same name is silently replaced; use the overload with
            // replaceIfExists to refuse duplicates.
            var file = new MemoryFile((AbstractFolder)this, fileName);
            _files[fileName] = file;
            return file;
        }

        /// <summary>
        /// Creates a new in-memory file with the specified name, optionally overwriting an existing file.
        /// </summary>
        /// <param name="relativeName">Relative file name.</param>
        /// <param name="replaceIfExists">If true, overwrite an existing file.</param>
        /// <returns>An <see cref="AbstractFile"/> representing the in-memory file.</returns>
        public override AbstractFile CreateFile(string relativeName, bool replaceIfExists)
        {
            if (!Exists) Create();

            // Lookup ignores case, so a name differing only in case counts as existing.
            if (_files.TryGetValue(relativeName, out var existingFile))
            {
                if (replaceIfExists)
                {
                    var newFile = new MemoryFile((AbstractFolder)this, relativeName);
                    _files[relativeName] = newFile;
                    return newFile;
                }
                else
                {
                    // Nothing is changed when overwrite is refused; the existing file stays in
                    // place.
                    throw new Exceptions.ItemAlreadyExistsException($"File '{relativeName}' already exists and overwrite not allowed.");
                }
            }

            var file = new MemoryFile((AbstractFolder)this, relativeName);
            _files[relativeName] = file;
            return file;
        }

        /// <summary>
        /// Creates a subfolder (in-memory) with the specified name.
        /// </summary>
        /// <param name="folderName">The name of the subfolder to create.</param>
        /// <returns>An <see cref="AbstractFolder"/> representing the in-memory subfolder.</returns>
        public override AbstractFolder CreateFolder(string folderName)
        {
            if (!Exists) Create();

            if (string.IsNullOrWhiteSpace(folderName))
                throw new ArgumentException(nameof(folderName));

            // The subfolder is built from its full path, which derives a fresh parent chain and
            // registers it in MemoryStorage under that path.
            string fullPath = Path.Combine(FolderPath, folderName);
            var folder = new MemoryFolder(fullPath);
            folder._parent = this;
            folder.Create();

            // Stored under the name as given; a later call with the same name in any case replaces
            // the entry.
            _folders[folderName] = folder;
            return folder;
        }

        /// <summary>
        /// Gets a file in this folder by name. Returns null if the file does not exist.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <returns>An <see cref="AbstractFile"/> or null if not found.</returns>
        public override AbstractFile GetFile(string fileName)
        {
            // Unlike GetFiles(), lookups on a deleted folder throw rather than return empty.
            if (!Exists) throw new ItemDoesNotExistException(this);
            return _files.TryGetValue(fileName, out var file) ? file : null;
        }

        /// <summary>
        /// Returns all <see cref="AbstractFile"/> objects directly within this folder.
        /// </summary>
        public override IEnumerable<AbstractFile> GetFiles()
        {
            // A deleted folder yields an empty sequence instead of throwing, unlike the other
            // listing methods.
            return _exists ? _files.Values : Enumerable.Empty<AbstractFile>();
        }


        /// <summary>
        /// Gets all files in this folder, optionally including subfolders, filtered by the specified patterns.
        /// </summary>
        public override IEnumerable<AbstractFile> GetFiless(bool recursive, params string[] fileFilters)
        {
            if (!Exists) throw new ItemDoesNotExistException(this);

            // No filters means match everything, the same as a single "*".
            var filters = (fileFilters == null || fileFilters.Length == 0) ? new[] { "*" } : fileFilters;

            foreach (var file in _files.Values)
            {
                // A file is yielded if any one filter matches it.
                if (filters.Any(filter => MatchesFilter(file.Name, filter)))
                    yield return file;
            }

            // Files of this folder come first, then each subfolder's files depth-first.
            if (recursive)
            {
                foreach (var folder in _folders.Values)
                {
                    foreach (var file in folder.GetFiles(true, filters))
                        yield return file;
                }
            }
        }

        /// <summary>
        /// Gets an array of all files in this folder, optionally including subfolders, filtered by the specified patterns.
        /// </summary>
        public override AbstractFile[] GetFiles(bool recursive, params object[] filters)
        {
            if (!Exists) throw new ItemDoesNotExistException(this);

            // A null entry in the filter list is treated as "*", so it matches every file.
            var filterStrings = (filters == null || filters.Length == 0)
                                ? new[] { "*" }
                                : filters.Select(f => f?.ToString() ?? "*").ToArray();

            var result = new List<AbstractFile>();
            foreach (var file in _files.Values)
            {
                if (filterStrings.Any(filter => MatchesFilter(file.Name, filter)))
                    result.Add(file);
            }

            if (recursive)
            {
                foreach (var folder in _folders.Values)
                    result.AddRange(folder.GetFiles(true, filterStrings));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Wildcards: "*" matches any run of characters, "?" exactly one; all other characters are
        /// literal and the whole name must match, ignoring case. "*.TXT" matches "a.txt" but not
        /// "a.txt.bak".
        /// </summary>
        private bool MatchesFilter(string fileName, string filter)
        {
            // A file with an empty name cannot be matched and causes an exception instead of a
            // false result.
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentNullException(nameof(fileName));
            if (string.IsNullOrEmpty(filter)) throw new ArgumentException("Filter must not be empty.", nameof(filter));

            // Escape first so characters like "." and "+" stay literal, then turn the escaped "\*"
            // and "\?" back into regex wildcards.
            var pattern = "^" +
                          System.Text.RegularExpressions.Regex.Escape(filter)
                                             .Replace("\\*", ".*")
                                             .Replace("\\?", ".") +
                          "$";

            // The pattern is anchored with ^ and $, so "a*" does not match "ba".
            return System.Text.RegularExpressions.Regex.IsMatch(
                fileName,
                pattern,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        }


        /// <summary>
        /// Gets a subfolder by name. Returns null if it does not exist.
        /// </summary>
        public override AbstractFolder GetFolder(string folderName)
        {
            if (!Exists) throw new ItemDoesNotExistException(this);
            return _folders.TryGetValue(folderName, out var folder) ? folder : null;
        }

        /// <summary>
        /// Returns all direct subfolders of this folder.
        /// </summary>
        public override IEnumerable<AbstractFolder> GetFolders()
        {
            if (!Exists) throw new ItemDoesNotExistException(this);
            return _folders.Values;
        }


        /// <summary>
        /// Gets all matching subfolders, optionally searching recursively
        /// </summary>
        /// <param name="recursive">If true, subfolders of subfolders are searched as well.</param>
        /// <param name="filters">Wildcard strings or <see cref="Filter"/> instances; none matches all folders.</param>
        /// <returns>The matching folders.</returns>
        public override AbstractFolder[] GetFolders(bool recursive, params object[] filters)
        {
            if (!Exists) throw new ItemDoesNotExistException(this);

            var result = new List<AbstractFolder>();

            // Recursion happens for every subfolder whether or not it matched, so a non-matching
            // folder can still contribute matching descendants.
            foreach (var folder in _folders.Values)
            {
                // Determine whether the folder matches any of the provided filters
                bool matchesFilters = filters == null || filters.Length == 0;

                if (!matchesFilters)
                {
                    foreach (var filter in filters)
                    {
                        // String filters are tested against the folder's full path, not its name,
                        // so "sub" alone only matches a folder whose whole path is "sub"; use
                        // "*\sub".
                        if (filter is string s)
                        {
                            // Simple string wildcard match
                            if (MatchesFilter(folder.FullName, s))
                            {
                                matchesFilters = true;
                                break;
                            }
                        }
                        else if (filter is Filter f)
                        {
                            // Leverage the Filter class for directories
                            if (f.IsItemMatching(folder.FullName, true, false))
                            {
                                matchesFilters = true;
                                break;
                            }
                        }
                    }
                }

                // Order is parent before its descendants, depth-first.
                if (matchesFilters)
                    result.Add(folder);

                if (recursive)
                    result.AddRange(folder.GetFolders(true, filters));
            }

            return result.ToArray();
        }


        /// <summary>
        /// Copies all files from this folder into a destination folder.
        /// </summary>
        /// <param name="destinationFolder">The destination folder.</param>
        public override void CopyFilesTo(AbstractFolder destinationFolder)
        {
            // Only direct files are copied; subfolders are not included.
            if (!Exists) throw new ItemDoesNotExistException(this);
            if (destinationFolder == null) throw new ArgumentNullException(nameof(destinationFolder));
            if (!destinationFolder.Exists) destinationFolder.Create();

            foreach (var file in GetFiles())
            {
                // The single-argument CreateFile is used, so the destination's own rules decide
                // whether a same-named file is replaced.
                var destFile = destinationFolder.CreateFile(file.Name);
                using (var source = file.OpenRead())
                using (var dest = destFile.OpenWrite())
                    source.CopyTo(dest);
            }
        }

        /// <summary>
        /// Deletes this folder and all contents from memory.
        /// </summary>
        public override void Delete()
        {
            // Children are deleted before the maps are cleared so each file and subfolder gets its
            // own Delete call.
            foreach (var file in _files.Values) file.Delete();
            _files.Clear();

            foreach (var folder in _folders.Values) folder.Delete();
            _folders.Clear();

            // The folder stays registered in MemoryStorage; only Dispose and the finalizer remove
            // the key.
            _exists = false;
        }

        /// <summary>
        /// Copies this folder and its contents into the destination folder.
        /// </summary>
        public override FileSystemItem CopyTo(AbstractFolder destinationFolder, bool replaceExistingFiles)
        {
            // Checks happen before anything is created, so a missing source leaves the destination
            // untouched.
            if (!Exists) throw new ItemDoesNotExistException(this);
            if (destinationFolder == null) throw new ArgumentNullException(nameof(destinationFolder));
            if (!destinationFolder.Exists) destinationFolder.Create();

            // The copy keeps this folder's Name under the destination.
            var newFolder = destinationFolder.CreateFolder(Name);
            if (!newFolder.Exists) newFolder.Create();

            foreach (var file in GetFiles())
            {
                var destFile = newFolder.GetFile(file.Name);
                if (destFile != null)
                {
                    // With overwrite refused, the copy stops at the first clash; files copied
                    // before it remain.
                    if (destFile.Exists && !replaceExistingFiles)
                        throw new ItemAlreadyExistsException($"Destination file '{destFile.FullName}' already exists and overwrite is false.");
                    if (destFile.Exists)
                        destFile.Delete();
                }
                destFile = newFolder.CreateFile(file.Name);

                // CreateWrite is used so the new file starts empty before the source bytes go in.
                using (var source = file.OpenRead())
                using (var dest = destFile.CreateWrite())
                    source.CopyTo(dest);
            }

            // Subfolders are copied after the files, recursing with the same overwrite rule.
            foreach (var subFolder in GetFolders())
                subFolder.CopyTo(newFolder, replaceExistingFiles);

            return newFolder;
        }

        /// <summary>
        /// Disposes this folder and its contents.
        /// </summary>
        public override void Dispose()
        {
            // Children are disposed before the maps are cleared, so every nested file and folder
            // is reached.
            foreach (var file in _files.Values) file.Dispose();
            foreach (var folder in _folders.Values) folder.Dispose();

            _files.Clear();
            _folders.Clear();
            _exists = false;
            // Removes only this folder's key; descendants remove their own keys through their own
            // Dispose calls.
            MemoryStorage.RemoveFolder(FullName);
        }
        #endregion

        ~MemoryFolder()
        {
            // Runs on the finalizer thread, so MemoryStorage.RemoveFolder can be called
            // concurrently with normal code.
            if (ReferenceEquals(MemoryStorage.TryGetFolder(FullName), this))
                MemoryStorage.RemoveFolder(FullName);   // cleanup on GC/finalize
        }



        /// <summary>
        /// Populates the current <see cref="MemoryFolder"/> instance with the contents
        /// (files and subfolders) of an existing <see cref="MemoryFolder"/> instance.
        /// </summary>
        /// <param name="existing">
        /// The source <see cref="MemoryFolder"/> instance from which to copy the file
        /// and subfolder references.
        /// </param>
        /// <remarks>
        /// - Copies all <see cref="MemoryFile"/> and <see cref="MemoryFolder"/> references
        /// from the existing folder into this instance.  
        /// - Ensures that the current folder mirrors the structure and contents of the
        /// existing folder stored in <see cref="MemoryStorage"/>.  
        /// - This method is typically used when linking a newly constructed
        /// <see cref="MemoryFolder"/> instance with its authoritative representation
        /// in the storage.
        /// </remarks>
        private void CopyFrom(MemoryFolder existing)
        {
            // The maps themselves are shared, so both instances hold the same MemoryFile and
            // MemoryFolder objects and later additions through either reach the other.
            _files = existing._files;
            _folders = existing._folders;

            _exists = existing._exists;
            RootName = existing.RootName;
            // The parent is replaced with the registered instance's parent, discarding the one
            // built from the path in the constructor.
            _parent = existing._parent;
        }
    }
}
