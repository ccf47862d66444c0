/*
 * Tracks, for each application of the primary project, the set of library display names that its
 * library manager resolves. Each change to that set becomes a queued LibrarySetChangedEventArgs
 * holding the added, removed and current libraries. HandlePendingLibraryChanges later drops events
 * of closed projects, merges the rest per project and application, and passes them to the
 * LibraryLoader. The class also finds open library projects by canonical path, caches one file
 * reference per such path, and unloads library projects, removing their language model when no
 * other open project shares the Id.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using LibManEditor;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.External;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VersionCompatibilityManager;

    /// <summary>
    /// Tracks libraries that are used by applications
    /// </summary>
    public class LibrariesPerApplicationTable
    {
        /// <summary>
        /// The loader receives the merged library set change events.
        /// </summary>
        private readonly LibraryLoader _libraryLoader;

        private static IEnumerable<IProject> GetAllLibraryProjects()
        {
            return APEnvironment.Engine.Projects.Projects.Where(IsLibraryProject);
        }

        /// <summary>
        /// Both source libraries and compiled libraries count as library projects.
        /// </summary>
        private static bool IsLibraryProject(IProject proj)
        {
            return proj.HasAttribute(ProjectAttributes.Library)
                   || proj.HasAttribute(ProjectAttributes.CompiledLibrary);
        }

        /// <summary>
        /// Both the given path and each project path are canonicalized before comparing, so
        /// differently written paths to the same file match. The first matching project wins.
        /// </summary>
        private static IProject TryGetProjectByPath(string path)
        {
            path = Common.CanonicalizePath(path);
            return GetAllLibraryProjects().FirstOrDefault(proj => Common.CanonicalizePath(proj.Path) == path);
        }

        /// <summary>
        /// Creates the libraries per application table
        /// </summary>
        /// <param name="libraryLoader">Instance of <see cref="LibraryLoader"/></param>
        public LibrariesPerApplicationTable(LibraryLoader libraryLoader)
        {
            _libraryLoader = libraryLoader;
        }

        /// <summary>
        /// Keyed by application object GUID only. Each value is the set of library display names
        /// last seen for that application.
        /// </summary>
        private readonly LDictionary<Guid, HashSet<string>> _librariesPerApplication = new LDictionary<Guid, HashSet<string>>();
        /// <summary>
        /// Filled by UpdateLibrariesPerApplication and RemoveLibrariesPerApplication. Nothing is
        /// sent to the loader until HandlePendingLibraryChanges drains this queue.
        /// </summary>
        private readonly LQueue<LibrarySetChangedEventArgs> _pendingLibrarySetChangeEvents = new LQueue<LibrarySetChangedEventArgs>();

        private void OnLibrarySetChanged(LibrarySetChangedEventArgs e)
        {
            _libraryLoader.OnLibrarySetChanged(e);
        }

        /// <summary>
        /// Remove reduntant events from _pendingLibrarySetChangeEvents 
        /// </summary>
        public void HandlePendingLibraryChanges()
        {
            if (_pendingLibrarySetChangeEvents.Count != 0)
            {
                var merger = new LibSetChangeEventMerger();
                while (_pendingLibrarySetChangeEvents.Count != 0)
                {
                    LibrarySetChangedEventArgs tempArgs = _pendingLibrarySetChangeEvents.Dequeue();
                    // Events of projects that are no longer open are dropped instead of being
                    // merged.
                    if (APEnvironment.Engine.Projects.GetProjectByHandle(tempArgs.ProjectHandle) != null)
                    {
                        merger.Add(tempArgs);
                    }
                }

                // At most one merged event per project handle and application GUID is passed on.
                foreach (LibrarySetChangedEventArgs tempArgs in merger.GetMergedArgs())
                {
                    OnLibrarySetChanged(tempArgs);
                }
            }
        }

        /// <summary>
        /// Folds several events for the same project and application into one net change.
        /// </summary>
        private sealed class LibSetChangeEventMerger
        {
            private readonly LDictionary<Tuple<int, Guid>, LibrarySetChangedEventArgs> m_dict = new LDictionary<Tuple<int, Guid>, LibrarySetChangedEventArgs>();

            public void Add(LibrarySetChangedEventArgs evArgs)
            {
                var key = new Tuple<int, Guid>(evArgs.ProjectHandle, evArgs.AppObjectGuid);
                // The first event for a key is stored as it is, and later ones are merged into it.
                if (m_dict.TryGetValue(key, out var existing))
                {
                    m_dict[key] = Merge(existing, evArgs);
                }
                else
                {
                    m_dict.Add(key, evArgs);
                }
            }

            public IEnumerable<LibrarySetChangedEventArgs> GetMergedArgs()
            {
                return m_dict.Values;
            }

            /// <summary>
            /// Changes that undo each other cancel out. Example: old added {A}, removed {B}; new
            /// added {B, C}, removed {A}. B is taken out of removed, C is added and A is taken out
            /// of added, so the result adds only C and removes nothing. The currently used
            /// libraries come from the newer event.
            /// </summary>
            private static LibrarySetChangedEventArgs Merge(LibrarySetChangedEventArgs evArgsOld, LibrarySetChangedEventArgs evArgsNew)
            {
                Debug.Assert(evArgsOld.ProjectHandle == evArgsNew.ProjectHandle && evArgsOld.AppObjectGuid == evArgsNew.AppObjectGuid);

                var added = new LHashSet<string>(evArgsOld.AddedLibraries);
                var removed = new LHashSet<string>(evArgsOld.RemovedLibraries);

                foreach (string library in evArgsNew.AddedLibraries)
                {
                    Debug.Assert(!added.Contains(library));
                    if (!removed.Remove(library))
                    {
                        added.Add(library);
                    }
                }

                foreach (string library in evArgsNew.RemovedLibraries)
                {
                    Debug.Assert(!removed.Contains(library));
                    if (!added.Remove(library))
                    {
                        removed.Add(library);
                    }
                }

                return new LibrarySetChangedEventArgs(evArgsOld.ProjectHandle, evArgsOld.AppObjectGuid, added.ToArray(), removed.ToArray(), evArgsNew.CurrentlyUsedLibraries);
            }
        }

        /// <summary>
        /// Only library managers of the primary project are tracked. Calls for other projects, or
        /// calls made without a meta object or without a primary project, do nothing.
        /// </summary>
        internal void UpdateLibrariesPerApplication(ILibraryResolutionContext ctx, ILibManObject lmo)
        {
            HashSet<string> oldSet;
            if (lmo?.MetaObject == null)
            {
                return;
            }

            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                return;
            }

            int projectHandle = lmo.MetaObject.ProjectHandle;
            if (projectHandle != APEnvironment.Engine.Projects.PrimaryProject.Handle)
            {
                return;
            }

            // The application is the libman object's parent object. The set is rebuilt from every
            // library the object lists, leaving out items whose managed library cannot be
            // resolved.
            Guid appObjectGuid = lmo.MetaObject.ParentObjectGuid;
            var newSet = new HashSet<string>();
            foreach (ILibManItem item in lmo.GetAllLibraries(true))
            {
                string displayName = item.GetManagedLibrary(ctx)?.DisplayName;
                if (displayName != null)
                    newSet.Add(displayName);
            }

            // Example: old set {A, B} and new set {B, C} give added [C], removed [A] and current
            // [B, C]. An application seen for the first time is compared against an empty set, so
            // all of its libraries count as added.
            _librariesPerApplication.TryGetValue(appObjectGuid, out oldSet);
            if (oldSet == null)
                oldSet = new HashSet<string>();
            _librariesPerApplication[appObjectGuid] = newSet;

            string[] added = newSet.Where(lib => !oldSet.Contains(lib)).ToArray();
            string[] removed = oldSet.Where(lib => !newSet.Contains(lib)).ToArray();

            // An event is queued even when both added and removed are empty.
            var args = new LibrarySetChangedEventArgs(projectHandle, appObjectGuid, added, removed, _librariesPerApplication[appObjectGuid].ToArray());
            _pendingLibrarySetChangeEvents.Enqueue(args);
        }

        /// <summary>
        /// Removes an application object from the libraries per application table
        /// </summary>
        /// <param name="projectHandle">Handle of the owning project</param>
        /// <param name="appObjectGuid">Object guid of the application</param>
        public void RemoveLibrariesPerApplication(int projectHandle, Guid appObjectGuid)
        {
            _librariesPerApplication.TryGetValue(appObjectGuid, out var set);
            _librariesPerApplication.Remove(appObjectGuid);
            // An application with no recorded libraries produces no event; otherwise all of its
            // libraries are reported as removed.
            if (set == null || set.Count == 0)
            {
                return;
            }

            var args = new LibrarySetChangedEventArgs(projectHandle, appObjectGuid, Array.Empty<string>(), set.ToArray(), Array.Empty<string>());
            _pendingLibrarySetChangeEvents.Enqueue(args);
        }

        private readonly LDictionary<string, IFileReference> _fileReferences = new LDictionary<string, IFileReference>();

        /// <summary>
        /// Gets the file reference of a compiled library
        /// </summary>
        /// <param name="stPath">File name of the library</param>
        /// <returns>File reference or null if library is unknown</returns>
        public IFileReference GetFileReference(string stPath)
        {
            if (stPath == null)
            {
                throw new ArgumentNullException(nameof(stPath));
            }
            stPath = Common.CanonicalizePath(stPath);

            // Only paths of open library projects get a reference. A reference is created once per
            // canonical path and cached; a null result is not cached, so the next call tries
            // again.
            if (TryGetProjectByPath(stPath) != null)
            {
                if (!_fileReferences.TryGetValue(stPath, out var value))
                {
                    value = CreateFileReference(stPath);
                    if (value != null)
                        _fileReferences[stPath] = value;
                }
                return value;
            }
            return null;
        }

        private static IFileReference CreateFileReference(string stPath)
        {
            // Managers that implement IFileReferenceManager2 are asked through
            // TryCreateExternalFile, and its out value is discarded; other managers use
            // CreateExternalFile.
            var fileReferenceManager2 = APEnvironment.Engine.FileReferenceManager as IFileReferenceManager2;
            if (fileReferenceManager2 != null)
            {
                return fileReferenceManager2.TryCreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null, out _);
            }

            return APEnvironment.Engine.FileReferenceManager.CreateExternalFile(Guid.Empty, stPath, -1, Guid.Empty, false, Guid.Empty, null);
        }

        /// <summary>
        /// Gets the project handle of an already loaded compiled library
        /// </summary>
        /// <param name="stPath">File name of the library</param>
        /// <returns>Project handle or -1 if not found</returns>
        public int GetProjectHandle(string stPath)
        {
            if (stPath == null)
            {
                throw new ArgumentNullException(nameof(stPath));
            }
            stPath = Common.CanonicalizePath(stPath);

            IProject proj = TryGetProjectByPath(stPath);
            // -1 means that no open library project has this path.
            return proj?.Handle ?? -1;
        }

        /// <summary>
        /// Checks if library is already loaded
        /// </summary>
        /// <param name="stPath">interprocess-unique representation of library path</param>
        public bool AlreadyLoaded(string stPath)
        {
            return GetProjectHandle(stPath) != -1;
        }

        /// <summary>
        /// Adds to table
        /// </summary>
        /// <param name="stPath">interprocess-unique representation of library path</param>
        public void AddToTable(string stPath)
        {
            // Creates a fresh reference and stores it under stPath as given, replacing any earlier
            // entry.
            _fileReferences[stPath] = CreateFileReference(stPath);
        }

        private void Remove(string stPath)
        {
            // The reference is disposed before its entry is removed.
            if (_fileReferences.TryGetValue(stPath, out var value))
            {
                value?.Dispose();
                _fileReferences.Remove(stPath);
            }
        }

        /// <summary>
        /// Clears the LMM pool
        /// </summary>
        public void Clear()
        {
            // Pending events are dropped without being passed on, and every cached file reference
            // is disposed.
            _pendingLibrarySetChangeEvents.Clear();

            foreach (IFileReference link in _fileReferences.Values)
            {
                link?.Dispose();
            }
            _fileReferences.Clear();
        }

        /// <summary>
        /// Checks if a library is already open
        /// </summary>
        /// <param name="title">Library title to be checked</param>
        /// <param name="company">Library company to be checked</param>
        /// <returns>True if open</returns>
        public bool LibraryIsOpen(string title, string company)
        {
            foreach (IProject proj in GetAllLibraryProjects())
            {
                // Projects are matched by the title and company parsed from their Id, ignoring
                // case and version. Projects whose Id does not parse are skipped.
                if (InternalDisplayNameParser.ParseDisplayName(proj.Id, out string otherTitle, out _, out string otherCompany))
                {
                    if (string.Equals(title, otherTitle, StringComparison.OrdinalIgnoreCase)
                        && string.Equals(company, otherCompany, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the set of all loaded libraries that are not used by the specified project
        /// </summary>
        /// <param name="nProjectHandle">handle of the project</param>
        /// <returns>set of unused libraries</returns>
        internal IEnumerable<string> GetUnusedLibrariesOfProject(int nProjectHandle)
        {
            // Returns an empty result while the unbound placeholder service is in an update stage,
            // and for any project other than the primary one.
            if (APEnvironment.UnboundPlaceholderService.UpdateStage != UpdateEnvironmentStage.Unknown)
            {
                return Array.Empty<string>();
            }

            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj == null || proj.Handle != nProjectHandle)
            {
                return Array.Empty<string>();
            }

            // Dependency paths and library project paths are both canonicalized so that they
            // compare equal. Except also removes duplicate paths from the result.
            IEnumerable<string> libsPaths = ManagedLibraryDependency.GetDependencies(new LibraryResolutionContext(), nProjectHandle)
                .Select(Common.CanonicalizePath);

            return GetAllLibraryProjects()
                .Select(projLib => Common.CanonicalizePath(projLib.Path))
                .Except(libsPaths)
                .ToArray();
        }

        internal void UnloadLibrary(string stPath)
        {
            stPath = Common.CanonicalizePath(stPath);
            Debug.Assert(stPath != null);

            IProject proj = TryGetProjectByPath(stPath);
            if (proj != null)
            {
                // The language model is removed before the project is closed, so the count of
                // projects with this Id still includes the one being unloaded. The file reference
                // is dropped even if no project was found.
                RemoveLanguageModelOfProjectIfUnused(proj.Id);
                proj.Close();
            }
            Remove(stPath);
        }

        /// <summary>
        /// The count includes the project that is about to close, so a value of 1 means no other
        /// open project shares the Id.
        /// </summary>
        private static void RemoveLanguageModelOfProjectIfUnused(string projectId)
        {
            // We must keep the LM, if the project is used twice (but actually loaded only once)
            if (APEnvironment.Engine.Projects.Projects.Count(p => p.Id == projectId) <= 1)
            {
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfProject(projectId);
            }
        }
    }
}
